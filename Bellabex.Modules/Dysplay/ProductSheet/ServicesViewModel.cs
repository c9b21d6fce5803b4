/*
 * Shows a localized title and HTML feature text, and builds a FlowDocument from that text only on
 * request. The constructor and the locale handler pick HtmlFile and Title for the language,
 * falling back to French. InstantiateProperty converts HtmlFile to XAML on the UI thread, keeps
 * the document through a weak reference, and posts a HtmlDocument change to the caller's context.
 * A locale change drops the document so that the next request rebuilds it.
 */
namespace Bellabex.Modules.Dysplay.ProductSheet
{
    using System;
    using Dymbrary.Converters.Async;
    using Dymbrary.Converters.Html;
    using Dymbrary.Converters.Streams;
    using Dymbrary.Localization;
    using Dymbrary.ViewModels;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows;
    using System.Windows.Markup;
    using Dymbrary.Models;
    using System.Windows.Media;

    public class ServicesViewModel : BaseViewModel, IDysplayModule, IHtmlTextModule, IInstantiateProperty
    {
        public Dictionary<ELanguage, string> Titles { get; set; }

        private string _htmlFile;
        public string HtmlFile
        {
            get { return _htmlFile; }
            // HasFeatures is derived from HtmlFile, so its change is raised here too.
            set { _htmlFile = value; OnPropertyChanged("HtmlFile"); OnPropertyChanged("HasFeatures"); }
        }

        private WeakReference _weakHtml = new WeakReference(null);
        public object HtmlDocument
        {
            // Until the document is built, or after the collector reclaims it, this returns
            // UnsetValue, which a binding treats as having no value.
            get { return _weakHtml.Target ?? DependencyProperty.UnsetValue; }
        }

        public Dictionary<ELanguage, string> HtmlDescriptions { get; set; }

        public Dictionary<ELanguage, string> ProductNames { get; set; }

        public bool HasFeatures
        {
            // False for null, empty or whitespace text, as when the locale did not parse or the
            // chosen entry is blank.
            get { return !string.IsNullOrWhiteSpace(HtmlFile); }
        }

        #region IDysplayModule Members

        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        private StreamGeometry _icon;
        public StreamGeometry Icon
        {
            get { return _icon; }
            set { _icon = value; OnPropertyChanged("Icon"); }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged("Title"); }
        }
        #endregion

        public ServicesViewModel(Dictionary<ELanguage, string> htmlFeatures, Dictionary<ELanguage, string> titles)
        {
            Titles = titles;
            HtmlDescriptions = htmlFeatures;
            Name = Dysplay.Modules_Features;
            Icon = Application.Current.FindResource(new ComponentResourceKey(typeof(ServicesView), "DetailsMenuIcon")) as StreamGeometry;

            ELanguage language;
            if (Dymbrary.Models.ELanguageExtensions.TryParse(ResourceManagerService.CurrentLocale.Name, out language))
                HtmlFile = HtmlDescriptions.ContainsKey(language) ? HtmlDescriptions[language] : HtmlDescriptions[ELanguage.French];

            // Parsed a second time for the title. A language missing from Titles falls back to
            // French, and a missing French title throws KeyNotFoundException.
            if (Dymbrary.Models.ELanguageExtensions.TryParse(ResourceManagerService.CurrentLocale.Name, out language))
                Title = Titles.ContainsKey(language) ? Titles[language] : Titles[ELanguage.French];

            ResourceManagerService.LocaleChanged += OnLocaleChanged;
        }

        private void OnLocaleChanged(object s, LocaleChangedEventArgs e)
        {
            Name = Dysplay.Modules_Features;

            ELanguage language;
            if (Dymbrary.Models.ELanguageExtensions.TryParse(e.NewLocale.Name, out language))
            {
                HtmlFile = HtmlDescriptions.ContainsKey(language) ? HtmlDescriptions[language] : HtmlDescriptions[ELanguage.French];
                Title = Titles.ContainsKey(language) ? Titles[language] : Titles[ELanguage.French];

                // Clearing the cache before raising the change makes the next request rebuild the
                // document in the new language instead of returning the old one.
                _weakHtml.Target = null;
                OnPropertyChanged("HtmlDocument");
            }
        }

        public void InstantiateProperty(string propertyName, System.Globalization.CultureInfo culture, SynchronizationContext callbackExecutionContext)
        {
            switch (propertyName)
            {
                case "HtmlDocument":
                    // Invoke runs synchronously on the UI thread, so the FlowDocument is created
                    // there. It is built only when no cached one survives.
                    Application.Current.Dispatcher.Invoke(delegate
                   {
                       if (_weakHtml.Target == null)
                       {
                           using (var fs = StringToStream.GenerateStreamFromString(HtmlToXamlConverter.ConvertHtmlToXaml(HtmlFile, true)))
                           {
                               _weakHtml.Target = (System.Windows.Documents.FlowDocument)XamlReader.Load(fs);
                           }
                       }
                       // Passing the document as the post state holds a strong reference to it, so
                       // it cannot be collected before the notification runs.
                       callbackExecutionContext.Post(o => OnPropertyChanged(propertyName), _weakHtml.Target);
                   });
                    break;
            }
        }
    }
}
