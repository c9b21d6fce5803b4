using System.Windows.Controls;

namespace Bellabex.Modules.SnowWeather
{
    /// <summary>
    /// Interaction logic for Loader.xaml
    /// </summary>
    public partial class Loader : UserControl
    {
        public Loader()
        {
            InitializeComponent();
        }
    }
}
