/*
 * A gallery view model for PDF media. It keeps the base list and selection logic but shows the PDF
 * name and icon. It adds a command that publishes the display event for the media passed as the
 * command parameter.
 */
using Dymbrary.Localization;
using Prism.Commands;
using Prism.Events;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Bellabex.Modules.Dysplay.ProductSheet
{
    public class PdfViewModel : GalleryViewModel
    {
        public ICommand PdfStartCommand { get; set; }

        public PdfViewModel(List<MediaModel> medias) : base(medias)
        {
            PdfStartCommand = new DelegateCommand<MediaModel>(OnPdfStart);
            Name = Dysplay.Modules_Pdf;
            Icon = Application.Current.FindResource(new ComponentResourceKey(typeof(GalleryView), "PdfMenuIcon")) as StreamGeometry;
        }

        private void OnPdfStart(MediaModel obj)
        {
            if (_eventAggregator != null)
                _eventAggregator.GetEvent<Events.DisplayImageEvent>().Publish(new Events.DisplayImageEventArgs { Sender = this, Media = obj });
        }

        /// <summary>
        /// Overrides the base handler, which would otherwise put the gallery name back after a
        /// locale change.
        /// </summary>
        protected override void OnLocaleChanged(object s, LocaleChangedEventArgs e)
        {
            Name = Dysplay.Modules_Pdf;
        }
    }
}
