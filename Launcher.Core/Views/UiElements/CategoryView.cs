using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Dymbrary.UiElements.Panels;
using Dymbrary.Utils;
using Launcher.Core.DataManagers;
using Launcher.Core.Models;
using Launcher.Core.ViewModels;

namespace Launcher.Core.Views.UiElements
{
    /// <summary>
    /// One category: its name and its program tiles in a horizontal LoopPanel, which the main
    /// window's strategy scrolls through the LoopPanel_On* handlers. The tile centred when a scroll
    /// ends becomes the current program.
    /// </summary>
    public class CategoryView : Control
    {
        #region Properties

        /// <summary>
        /// Set by the strategies while a gesture has moved past the tap tolerance.
        /// </summary>
        public bool HasMoved { get; set; }

        public CategoryViewModel ViewModel { get { return DataContext as CategoryViewModel; } set { DataContext = value; } }

        public LoopPanel LoopPanel { get; private set; }

        public ItemsControl ApplicationsItemsControl { get; private set; }

        #endregion

        private UIElement _previousApplication;
        private UIElement _nextApplication;

        static CategoryView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CategoryView), new FrameworkPropertyMetadata(typeof(CategoryView)));
        }

        public CategoryView()
        {
            DataContextChanged += OnDataContextChanged;
            OnClick(this, e => OnTileTapped(e.OriginalSource));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            ApplicationsItemsControl = Template.FindName("ApplicationsItemsControl", this) as ItemsControl;
            _previousApplication = Template.FindName("PreviousApplication", this) as UIElement;
            if (_previousApplication != null)
                OnClick(_previousApplication, e => Navigate(EDirection.LEFT, e));
            _nextApplication = Template.FindName("NextApplication", this) as UIElement;
            if (_nextApplication != null)
                OnClick(_nextApplication, e => Navigate(EDirection.RIGHT, e));

            // The panel exists once the items control has generated its template.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
            {
                LoopPanel = ApplicationsItemsControl.GetChildOfType<LoopPanel>();
                if (LoopPanel != null)
                    LoopPanel.Offset = CurrentOffset();
            }));
        }

        #region LoopPanel manipulation

        public void LoopPanel_OnManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            if (LoopPanel == null)
                return;
            // Takes over from a running snap where it stands.
            var offset = LoopPanel.Offset;
            LoopPanel.BeginAnimation(LoopPanel.OffsetProperty, null);
            LoopPanel.Offset = offset;
        }

        public void LoopPanel_OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            var length = TileLength();
            if (length > 0)
                LoopPanel.Offset -= e.DeltaManipulation.Translation.X / length;
        }

        public void LoopPanel_OnManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
        {
            e.TranslationBehavior.DesiredDeceleration = 10.0 * 96.0 / (1000.0 * 1000.0);
        }

        /// <summary>
        /// Snaps to the nearest tile, makes it the current program and lets the category re-arm its
        /// touch command.
        /// </summary>
        public void LoopPanel_OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            var viewModel = ViewModel;
            if (LoopPanel == null || viewModel == null || viewModel.Applications.Count == 0)
                return;
            var nearest = Math.Round(LoopPanel.Offset - 0.5);
            var count = viewModel.Applications.Count;
            var index = (int)(((nearest % count) + count) % count);
            AnimateTo(nearest + 0.5);
            viewModel.CurrentApplication = viewModel.Applications[index];
            viewModel.SelectionChangedCommand.Execute(null);
        }

        #endregion

        /// <summary>
        /// A click of a real mouse: a mouse event promoted from a touch is left out, because the
        /// main window hands touch taps to Tap, so one tap acts once.
        /// </summary>
        private static void OnClick(UIElement element, Action<RoutedEventArgs> action)
        {
            element.MouseLeftButtonUp += (sender, e) =>
            {
                if (e.StylusDevice == null)
                    action(e);
            };
        }

        /// <summary>
        /// A touch tap that the main window found on this category: an arrow navigates, a tile
        /// outside Line mode runs its command.
        /// </summary>
        public void Tap(DependencyObject source, RoutedEventArgs e)
        {
            for (var element = source as Visual; element != null && element != this; element = VisualTreeHelper.GetParent(element) as Visual)
            {
                if (element == _previousApplication || element == _nextApplication)
                {
                    Navigate(element == _previousApplication ? EDirection.LEFT : EDirection.RIGHT, e);
                    return;
                }
            }
            OnTileTapped(source);
        }

        private void Navigate(EDirection direction, RoutedEventArgs e)
        {
            if (ViewModel == null || ViewModel.Applications.Count == 0)
                return;
            ViewModel.OnApplicationNavigation(direction);
            ViewModel.SelectionChangedCommand.Execute(null);
            e.Handled = true;
        }

        /// <summary>
        /// Outside Line mode, where the strategy handles taps, a tapped tile runs its own command.
        /// </summary>
        private void OnTileTapped(object source)
        {
            if (GlobalSettings.Instance.DisplayMode == EDisplayMode.Line)
                return;
            var application = (source as FrameworkElement)?.DataContext as ApplicationViewModel;
            if (application != null)
                application.GridTouchUpCommand.Execute(null);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldViewModel = e.OldValue as CategoryViewModel;
            if (oldViewModel != null)
                oldViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            if (ViewModel != null)
                ViewModel.PropertyChanged += OnViewModelPropertyChanged;
        }

        /// <summary>
        /// A current program chosen elsewhere, by the arrows for one, is scrolled to the centre.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentApplication" && LoopPanel != null)
                Dispatcher.BeginInvoke(new Action(() => AnimateTo(CurrentOffset())));
        }

        /// <summary>
        /// The offset that centres the current program, in the turn of the loop nearest to the
        /// panel's offset.
        /// </summary>
        private double CurrentOffset()
        {
            var viewModel = ViewModel;
            var index = viewModel == null ? -1 : viewModel.Applications.IndexOf(viewModel.CurrentApplication);
            if (index < 0)
                return 0.5;
            var count = viewModel.Applications.Count;
            var current = LoopPanel == null ? 0 : LoopPanel.Offset;
            return index + 0.5 + Math.Round((current - index - 0.5) / count) * count;
        }

        private void AnimateTo(double offset)
        {
            var animation = new DoubleAnimation(LoopPanel.Offset, offset, new Duration(TimeSpan.FromSeconds(0.3)), FillBehavior.Stop)
            {
                EasingFunction = new QuarticEase { EasingMode = EasingMode.EaseOut }
            };
            LoopPanel.BeginAnimation(LoopPanel.OffsetProperty, animation);
            LoopPanel.Offset = offset;
        }

        private double TileLength()
        {
            return LoopPanel == null || LoopPanel.Children.Count == 0 ? 0 : LoopPanel.Children[0].RenderSize.Width;
        }
    }
}
