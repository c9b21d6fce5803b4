using System.Windows.Controls;

namespace Bellabex.Modules.Webbrowser
{
    /// <summary>
    /// Interaction logic for BrowserButton.xaml
    /// </summary>
    public partial class BrowserButton : UserControl
    {
        /// <summary>
        /// The code-behind only loads the XAML.
        /// </summary>
        public BrowserButton()
        {
            InitializeComponent();
        }
    }
}
