using System.Windows.Controls;

namespace Bellabex.Modules.SnowWeather
{
    /// <summary>
    /// Interaction logic for ForecastItem.xaml
    /// </summary>
    public partial class ForecastItem : UserControl
    {
        public ForecastItem()
        {
            InitializeComponent();
        }
    }
}
