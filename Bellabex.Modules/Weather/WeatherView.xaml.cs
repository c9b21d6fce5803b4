/*
 * MEF-exported weather control whose imported view model becomes its DataContext. On load it sets
 * the mode and requests current conditions for a fixed location.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Dymbrary.Localization;
using Bellabex.Resources;

namespace Bellabex.Modules.Weather
{
    [Export]
    public class WeatherView : Control
    {
        static WeatherView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WeatherView),
                new FrameworkPropertyMetadata(typeof(WeatherView)));
        }

        /// <summary>
        /// MEF sets this on composition; before that, DataContext is not a WeatherViewModel and the
        /// getter returns null.
        /// </summary>
        [Import]
        public WeatherViewModel ViewModel
        {
            get => DataContext as WeatherViewModel;
            set => DataContext = value;
        }

        public WeatherView()
        {
            ResourceManagerService.RegisterManager("WeatherResources", WeatherResources.ResourceManager, true);
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Loaded can fire again each time the control rejoins the tree, which repeats the request.
        /// A null ViewModel throws here.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel.Mode = EWeatherMode.Hotely;

            ViewModel.GetCurrentConditions("lyon");
        }
    }
}
