/*
 * Hosts the snow weather widget. The imported view model becomes the DataContext, and its property
 * changes are turned into visual states of LayoutRoot on the UI thread. A ten-second timer keeps
 * asking the view model to refresh on a worker task until it reports IsLoaded. Loading starts the
 * timer and the first update. Each DataContext change moves the PropertyChanged subscription from
 * the old model to the new one and applies the states at once.
 */
using Dymbrary.Extensions;
using Dymbrary.ViewModels;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Bellabex.Modules.SnowWeather
{
    [Export]
    public partial class SnowWeatherView : UserControl
    {
        /// <summary>
        /// Created in the constructor and started on Loaded; RefreshWeather stops it once the view
        /// model is loaded.
        /// </summary>
        private readonly DispatcherTimer _refreshWeatherDispatcherTimer;

        public SnowWeatherView()
        {
            InitializeComponent();

            Loaded += OnLoaded;
            DataContextChanged += OnDataContextChanged;

            _refreshWeatherDispatcherTimer = new DispatcherTimer();
            _refreshWeatherDispatcherTimer.Tick += RefreshWeather;
            // The arguments are days, hours, minutes and seconds, so the timer ticks every 10
            // seconds.
            _refreshWeatherDispatcherTimer.Interval = new TimeSpan(0, 0, 0, 10);
        }

        /// <summary>
        /// Goes through DataContext, so setting it raises DataContextChanged. Getting it yields
        /// null when the DataContext is anything other than a SnowWeatherViewModel.
        /// </summary>
        [Import]
        public SnowWeatherViewModel ViewModel
        {
            get { return DataContext as SnowWeatherViewModel; }
            set { DataContext = value; }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Queued at Render priority rather than run inline; the first update is requested with
            // new default parameters.
            Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                _refreshWeatherDispatcherTimer.Start();
                ViewModel.UpdateModule(new SnowWeatherUpdateParameters());
            }));
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unhooks from the previous model so its changes no longer drive this view.
            var oldViewModel = e.OldValue as INotifyPropertyChanged;
            if (oldViewModel != null)
                oldViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            if (ViewModel == null)
                return;
            ViewModel.PropertyChanged += OnViewModelPropertyChanged;
            ShowStates();
        }

        /// <summary>
        /// Refreshes run on worker threads, so the states are set on the UI thread.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(ShowStates));
        }

        /// <summary>
        /// Puts every visual state group in the state the view model holds; the DetailsPanel state
        /// stands for EWidgetState.WeatherDetailsPanel, and a highlighted button shows its TouchUp state.
        /// </summary>
        private void ShowStates()
        {
            var viewModel = ViewModel;
            if (viewModel == null)
                return;
            VisualStateManager.GoToElementState(LayoutRoot, viewModel.WidgetState == EWidgetState.WeatherDetailsPanel ? "DetailsPanel" : viewModel.WidgetState.ToString(), true);
            VisualStateManager.GoToElementState(LayoutRoot, viewModel.IsLoaded ? "LoadedState" : "LoadingState", true);
            GoToButtonState("InfoButton", viewModel.InfoButtonState);
            GoToButtonState("WeatherButton", viewModel.WeatherButtonState);
            GoToButtonState("SnowButton", viewModel.SnowButtonState);
            // Unlike the other buttons, the close button shows CloseButtonTouchDown when its state
            // is MouseOver.
            VisualStateManager.GoToElementState(LayoutRoot, viewModel.CloseButtonState == EButtonState.MouseOver ? "CloseButtonTouchDown" : "CloseButtonNormal", true);
        }

        private void GoToButtonState(string button, EButtonState state)
        {
            // A state name is the button name plus a suffix: InfoButton with MouseOver gives
            // InfoButtonTouchUp, and any other state gives InfoButtonNormal.
            VisualStateManager.GoToElementState(LayoutRoot, button + (state == EButtonState.MouseOver ? "TouchUp" : "Normal"), true);
        }

        /// <summary>
        /// A button's Tag holds the command to run when the pointer leaves it.
        /// </summary>
        private void OnButtonLeave(object sender, MouseEventArgs e)
        {
            // Runs with a null parameter; a Tag that is not an ICommand is ignored.
            var command = ((FrameworkElement)sender).Tag as ICommand;
            if (command != null)
                command.Execute(null);
        }

        private void RefreshWeather(object sender, EventArgs eventArgs)
        {
            // Expects ViewModel to be set by the time the timer ticks. While it is not loaded,
            // each tick starts a new worker task without waiting for earlier ones.
            if (!ViewModel.IsLoaded)
                Task.Factory.StartNew(ViewModel.RefreshWeather);
            else
                _refreshWeatherDispatcherTimer.Stop();
        }
    }
}
