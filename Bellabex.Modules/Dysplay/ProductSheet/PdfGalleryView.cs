/*
 * A templated control that looks up its default style by its own type and exposes its data context
 * as a PdfViewModel.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellabex.Modules.Dysplay.ProductSheet {
    public class PdfGalleryView : Control {
       

        public PdfViewModel ViewModel { get { return DataContext as PdfViewModel; } set { DataContext = value; } }

        static PdfGalleryView() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PdfGalleryView), new FrameworkPropertyMetadata(typeof(PdfGalleryView)));
        }
    }
}
