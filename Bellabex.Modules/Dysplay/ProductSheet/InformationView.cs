using System.Windows;
using System.Windows.Controls;

namespace Bellabex.Modules.Dysplay.ProductSheet {
    /// <summary>
    /// Templated product-sheet page; its type also keys the page's menu icon in the theme.
    /// </summary>
    public class InformationView : Control {
        public InformationViewModel ViewModel { get { return DataContext as InformationViewModel; } set { DataContext = value; } }

        static InformationView() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InformationView), new FrameworkPropertyMetadata(typeof(InformationView)));
        }
    }
}
