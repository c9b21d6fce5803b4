using Dymbrary.Extensions;
using Dymbrary.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Bellabex.Modules.SnowWeather
{
    [Export]
    public partial class SnowWeatherView : UserControl
    {
        private readonly DispatcherTimer _refreshWeatherDispatcherTimer;

        public SnowWeatherView()
        {
            InitializeComponent();

            Loaded += OnLoaded;

            _refreshWeatherDispatcherTimer = new DispatcherTimer();
            _refreshWeatherDispatcherTimer.Tick += RefreshWeather;
            // Polls every 10 seconds until the view model reports IsLoaded.
            _refreshWeatherDispatcherTimer.Interval = new TimeSpan(0, 0, 0, 10);
        }

        [Import]
        public SnowWeatherViewModel ViewModel
        {
            get { return DataContext as SnowWeatherViewModel; }
            set { DataContext = value; }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Queued at Render priority so the timer start and first update run after the Loaded
            // handler has returned, not inside it.
            Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                _refreshWeatherDispatcherTimer.Start();
                ViewModel.UpdateModule(new SnowWeatherUpdateParameters());
            }));
        }

        private void RefreshWeather(object sender, EventArgs eventArgs)
        {
            // Each tick before loading finishes starts a refresh on a worker thread. A refresh
            // slower than 10 seconds can overlap the next one.
            if (!ViewModel.IsLoaded)
                Task.Factory.StartNew(ViewModel.RefreshWeather);
            else
                _refreshWeatherDispatcherTimer.Stop();
        }
    }
}
