using System.Windows;
using System.Windows.Controls;

namespace Bellabex.Modules.Dysplay.ProductSheet {
    /// <summary>
    /// Templated product-sheet page; its type also keys the page's menu icon in the theme.
    /// </summary>
    public class MapView : Control {
        public MapViewModel ViewModel { get { return DataContext as MapViewModel; } set { DataContext = value; } }

        static MapView() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MapView), new FrameworkPropertyMetadata(typeof(MapView)));
        }
    }
}
