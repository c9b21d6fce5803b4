/*
 * Lookless control styled by the default style keyed by its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellabex.Modules.Weather
{
    public class ForecastWeather : Control
    {
        static ForecastWeather()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ForecastWeather),
                new FrameworkPropertyMetadata(typeof(ForecastWeather)));
        }
    }
}
