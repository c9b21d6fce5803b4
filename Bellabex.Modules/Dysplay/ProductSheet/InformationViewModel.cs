/*
 * Holds a product's per-language HTML description and name, chooses the entry for the current
 * locale, and builds a bitmap and a FlowDocument only when asked. Image and HtmlDocument return
 * DependencyProperty.UnsetValue until InstantiateProperty builds the object, caches it behind a
 * weak reference and posts a property-changed notification on the caller's synchronization
 * context. A locale change picks the text again, drops the cached document and raises
 * HtmlDocument, so the next request rebuilds it from the new HTML. Because both caches are weak, a
 * collected object is rebuilt by the next InstantiateProperty call for that property.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using Dymbrary.Converters.Async;
using Dymbrary.Converters.Html;
using Dymbrary.Converters.Streams;
using Dymbrary.Localization;
using Dymbrary.Models;
using Dymbrary.Utils;
using Dymbrary.ViewModels;
using Bellabex.Resources;

namespace Bellabex.Modules.Dysplay.ProductSheet
{
    public class InformationViewModel : BaseViewModel, IDysplayModule, IHtmlTextModule, IInstantiateProperty
    {
        /// <summary>
        /// Weak, so the garbage collector may reclaim the bitmap, and the Image getter then reports
        /// UnsetValue until it is built again.
        /// </summary>
        private readonly WeakReference _weakImage = new WeakReference(null);
        private readonly WeakReference _weakHtml = new WeakReference(null);

        private string _name;

        /// <summary>
        /// Holds HTML markup, not a path: InstantiateProperty passes it straight to the
        /// HTML-to-XAML converter.
        /// </summary>
        public string HtmlFile
        {
            get => _htmlFile;
            set
            {
                _htmlFile = value;
                OnPropertyChanged("HtmlFile");
            }
        }

        public string ProductName
        {
            get => _productName;
            set
            {
                _productName = value;
                OnPropertyChanged("ProductName");
            }
        }

        public Dictionary<ELanguage, string> HtmlDescriptions { get; set; }
        public Dictionary<ELanguage, string> ProductNames { get; set; }

        private string _htmlFile;

        private string _productName;

        private string _imagePath;

        private StreamGeometry _icon;

        #region Properties

        /// <summary>
        /// UnsetValue tells the binding there is no value yet; a binding that calls
        /// InstantiateProperty("Image") fills the cache and then gets a notification.
        /// </summary>
        public object Image => _weakImage.Target ?? DependencyProperty.UnsetValue;

        public object HtmlDocument => _weakHtml.Target ?? DependencyProperty.UnsetValue;

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public StreamGeometry Icon
        {
            get => _icon;
            set
            {
                _icon = value;
                OnPropertyChanged("Icon");
            }
        }

        #endregion

        public InformationViewModel(Dictionary<ELanguage, string> htmlDescriptions, Dictionary<ELanguage, string> productNames, string descriptionImagePath)
        {
            _imagePath = descriptionImagePath;

            HtmlDescriptions = htmlDescriptions;

            ProductNames = productNames;

            ELanguage lang;

            // If the locale name does not parse, HtmlFile and ProductName stay null. A language
            // missing from a dictionary falls back to French, and if French is missing too the
            // indexer throws KeyNotFoundException.
            if (ELanguageExtensions.TryParse(ResourceManagerService.CurrentLocale.Name, out lang))
            {
                HtmlFile = HtmlDescriptions.ContainsKey(lang) ? HtmlDescriptions[lang] : HtmlDescriptions[ELanguage.French];
                ProductName = ProductNames.ContainsKey(lang) ? ProductNames[lang] : ProductNames[ELanguage.French];
            }

            Name = Dysplay.Modules_Description;

            Icon = Application.Current.FindResource(new ComponentResourceKey(typeof(InformationView), "InformationsMenuIcon")) as StreamGeometry;

            // The static event holds a reference to this instance as long as the handler stays
            // attached.
            ResourceManagerService.LocaleChanged += OnLocaleChanged;
        }

        private void OnLocaleChanged(object s, LocaleChangedEventArgs e)
        {
            Name = Dysplay.Modules_Description;

            ELanguage lang;

            if(ELanguageExtensions.TryParse(e.NewLocale.Name, out lang))
            { 
                HtmlFile = HtmlDescriptions.ContainsKey(lang) ? HtmlDescriptions[lang] : HtmlDescriptions[ELanguage.French];
                ProductName = ProductNames.ContainsKey(lang) ? ProductNames[lang] : ProductNames[ELanguage.French];
                // Only the document depends on the language, so the bitmap cache is kept. Clearing
                // the document and raising HtmlDocument makes the binding read UnsetValue and ask
                // for a rebuild from the new HtmlFile.
                _weakHtml.Target = null;
                OnPropertyChanged("HtmlDocument");
            }
        }

        public void InstantiateProperty(string propertyName, CultureInfo culture, SynchronizationContext callbackExecutionContext)
        {
            switch (propertyName)
            {
                case "Image":
                    // The bitmap is built on whichever thread calls this. Passing it as Post's
                    // state keeps it strongly reachable until the notification runs, so it cannot
                    // be collected before the binding reads Image.
                    callbackExecutionContext.Post(o => OnPropertyChanged(propertyName), _weakImage.Target ?? (_weakImage.Target = Images.GetBitmap(_imagePath)));
                    break;
                case "HtmlDocument":
                    // FlowDocument is a dispatcher-bound object, so parsing runs synchronously on
                    // the UI thread and the document belongs to that thread. The calling thread
                    // blocks until it is done.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // A document that is still alive is reused; only a missing or collected
                        // one is converted again.
                        if (_weakHtml.Target == null)
                        {                            
                            using (Stream stream = StringToStream.GenerateStreamFromString(HtmlToXamlConverter.ConvertHtmlToXaml(HtmlFile, true)))
                            {
                                FlowDocument document = (FlowDocument)XamlReader.Load(stream);
                                document.FontFamily = new FontFamily("Script MT  Bold");
                                _weakHtml.Target = document;
                            }
                        }
                        // As with the image, the state argument holds the document until the
                        // property-changed callback has run.
                        callbackExecutionContext.Post(o => OnPropertyChanged(propertyName), _weakHtml.Target);
                    });                    
                    break;
            }
        }
    }
}
