using System.Windows;
using System.Windows.Controls;

namespace Bellabex.Modules.Dysplay.ProductSheet {
    /// <summary>
    /// Templated product-sheet page; its type also keys the page's menu icon in the theme.
    /// </summary>
    public class MailView : Control {
        public MailViewModel ViewModel { get { return DataContext as MailViewModel; } set { DataContext = value; } }

        static MailView() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MailView), new FrameworkPropertyMetadata(typeof(MailView)));
        }
    }
}
