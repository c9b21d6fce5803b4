using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Dymbrary.Extensions;
using Launcher.Core.DataManagers;
using Launcher.Core.Events;
using Launcher.Core.Helpers;
using Launcher.Core.Strategies;
using Launcher.Core.ViewModels.MainScreens;
using Launcher.Core.Views.MainScreens;
using Launcher.Core.Views.UiElements;

namespace Launcher.Core.Views
{
    /// <summary>
    /// The launcher's main window: the categories, moved by the strategy of the display mode, the
    /// arrows, the settings button and the popups.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly IManipulationStrategy _strategy;
        private readonly DispatcherTimer _popupTimer = new DispatcherTimer();
        private readonly Brush _popupBackground;
        private bool _strategyStarted;

        public LauncherViewModel ViewModel
        {
            get { return DataContext as LauncherViewModel; }
            set { DataContext = value; }
        }

        public MainWindow()
        {
            InitializeComponent();
            ViewModel = new LauncherViewModel();
            _popupBackground = PopupBorder.Background;

            switch (GlobalSettings.Instance.DisplayMode)
            {
                case EDisplayMode.Grid:
                    _strategy = new GridManipulationStrategy();
                    break;
                case EDisplayMode.Hotely:
                    _strategy = new HotelyManipulationStrategy();
                    break;
                default:
                    _strategy = new LineManipulationStrategy();
                    break;
            }
            if (GlobalSettings.Instance.DisplayMode != EDisplayMode.Line)
                CategoriesControl.ItemsPanel = (ItemsPanelTemplate)FindResource("HorizontalCategories");
            _strategy.CheckArrowRequested += (s, e) => UpdateArrows();

            _popupTimer.Tick += (s, e) =>
            {
                _popupTimer.Stop();
                MessagePopup.IsOpen = false;
            };
            LauncherAggregator.Instance.GetEvent<PopupEvent>().Subscribe(args => Dispatcher.BeginInvoke(new Action(() => ShowPopup(args))));

            // The strategy needs the category containers, which exist once the window is laid out.
            Loaded += (s, e) => Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(ShowCategories));
        }

        /// <summary>
        /// Gives each category its first program as current when it has none yet or its current one
        /// left it in the settings, then sets the strategy on the categories and scrolls to the
        /// current one.
        /// </summary>
        private void ShowCategories()
        {
            foreach (var category in ViewModel.Categories)
            {
                category.Initialize();
                if (!category.Applications.Contains(category.CurrentApplication))
                    category.CurrentApplication = category.Applications.Count > 0 ? category.Applications[0] : null;
            }
            _strategyStarted = ViewModel.Categories.Count > 0;
            if (!_strategyStarted)
            {
                UpdateArrows();
                return;
            }
            if (!ViewModel.Categories.Contains(ViewModel.CurrentCategory))
                ViewModel.CurrentCategory = ViewModel.Categories[0];
            _strategy.Initialize(ViewModel, CategoriesControl);
            // Without the current category's container the strategy sets nothing up, and takes no
            // gesture until a later ShowCategories finds it.
            _strategyStarted = _strategy.IsInitialized;
            if (_strategyStarted)
                _strategy.ScrollToIndex(ViewModel.Categories.IndexOf(ViewModel.CurrentCategory));
            else
                UpdateArrows();
        }

        private void UpdateArrows()
        {
            var index = ViewModel.Categories.IndexOf(ViewModel.CurrentCategory);
            PreviousButton.Visibility = _strategyStarted && index > 0 ? Visibility.Visible : Visibility.Collapsed;
            NextButton.Visibility = _strategyStarted && index < ViewModel.Categories.Count - 1 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ShowPopup(PopupEventArgs args)
        {
            PopupText.Text = args.Message;
            PopupBorder.Background = args.Background ?? _popupBackground;
            MessagePopup.IsOpen = true;
            _popupTimer.Stop();
            _popupTimer.Interval = TimeSpan.FromSeconds(args.ActiveTime);
            _popupTimer.Start();
        }

        private void PreviousButton_OnClick(object sender, RoutedEventArgs e)
        {
            _strategy.ScrollToIndex(ViewModel.Categories.IndexOf(ViewModel.CurrentCategory) - 1);
        }

        private void NextButton_OnClick(object sender, RoutedEventArgs e)
        {
            _strategy.ScrollToIndex(ViewModel.Categories.IndexOf(ViewModel.CurrentCategory) + 1);
        }

        private void SettingsButton_OnClick(object sender, RoutedEventArgs e)
        {
            new SettingsWindow { Owner = this }.ShowDialog();
            // After the categories' containers follow the changes.
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(ShowCategories));
        }

        #region Manipulation

        private void Stage_OnManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            if (_strategyStarted)
                _strategy.ManipulationStarting(e);
        }

        private void Stage_OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            if (_strategyStarted)
                _strategy.ManipulationDelta(e);
        }

        private void Stage_OnManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
        {
            if (_strategyStarted)
                _strategy.ManipulationInertia(e);
        }

        /// <summary>
        /// WPF captures each touch to the stage for its manipulation, so a tap on a category's
        /// arrow or tile is found here, at the manipulation's origin.
        /// </summary>
        private void Stage_OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            if (_strategyStarted)
                _strategy.ManipulationCompleted(e);
            if (!e.TotalManipulation.IsTap())
                return;
            var origin = ((UIElement)e.ManipulationContainer).TranslatePoint(e.ManipulationOrigin, Stage);
            var source = Stage.InputHitTest(origin) as Visual;
            var element = source;
            while (element != null && !(element is CategoryView))
                element = VisualTreeHelper.GetParent(element) as Visual;
            (element as CategoryView)?.Tap(source, e);
        }

        #endregion
    }
}
