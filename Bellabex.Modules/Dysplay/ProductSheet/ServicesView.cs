using System.Windows;
using System.Windows.Controls;

namespace Bellabex.Modules.Dysplay.ProductSheet {
    /// <summary>
    /// Templated product-sheet page; its type also keys the page's menu icon in the theme.
    /// </summary>
    public class ServicesView : Control {
        public ServicesViewModel ViewModel { get { return DataContext as ServicesViewModel; } set { DataContext = value; } }

        static ServicesView() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ServicesView), new FrameworkPropertyMetadata(typeof(ServicesView)));
        }
    }
}
