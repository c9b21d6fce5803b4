/*
 * Code-behind for the splash window. It exposes its view model through DataContext and lets the
 * window be dragged by the element named Draggable. Each time a bound text block's target updates,
 * it fades that element out and back in. A flag drops any update that arrives while the one-second
 * fade is still running.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Bellabex.Modules.SplashScreen.Models;

namespace Bellabex.Modules.SplashScreen.Views
{
    /// <summary>
    /// Logique d'interaction pour SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen
    {
        public ISplashScreenViewModel ViewModel
        {
            get => DataContext as ISplashScreenViewModel;
            set => DataContext = value;
        }

        public SplashScreen()
        {
            InitializeComponent();
            // DragMove works only while the left button is down.
            Draggable.MouseDown += (s, args) => { if (args.LeftButton == System.Windows.Input.MouseButtonState.Pressed) DragMove(); };
        }

        /// <summary>
        /// True from Begin until about one second later, which covers the 0.5 s fade out plus the
        /// 0.5 s fade in starting at 0.5 s.
        /// </summary>
        private bool _animating;

        private void TextBlock_OnTargetUpdated(object sender, DataTransferEventArgs e)
        {
            if (_animating) return;
            // FillBehavior.Stop returns opacity to its base value when each animation ends, so
            // nothing stays held at 0 or 1.
            var opac = new DoubleAnimation(1, 0, TimeSpan.FromSeconds(.5), FillBehavior.Stop);
            var opacBack = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(.5), FillBehavior.Stop)
            {
                BeginTime = TimeSpan.FromSeconds(0.5)
            };
            var sb = new Storyboard();
            Storyboard.SetTarget(opac, sender as FrameworkElement);
            Storyboard.SetTargetProperty(opac, new PropertyPath("(UIElement.Opacity)"));
            sb.Children.Add(opac);

            Storyboard.SetTarget(opacBack, sender as FrameworkElement);
            Storyboard.SetTargetProperty(opacBack, new PropertyPath("(UIElement.Opacity)"));
            sb.Children.Add(opacBack);

            // Cleanup runs through the dispatcher because it touches the storyboard's children,
            // which belong to the UI thread.
            sb.Completed += (s, args) =>
            {
                this.Dispatcher.InvokeAsync(() =>
                {
                    if (sb.Children != null)
                    {
                        sb.Children.Remove(opac);
                        sb.Children.Remove(opacBack);
                    }
                    sb.Stop();
                    sb = null;
                });
            };
            // The reset runs on a thread-pool continuation, not the UI thread, one second after
            // the animation starts.
            System.Threading.Tasks.Task.Delay(1000).ContinueWith(task => _animating = false);

            sb.Begin();
            _animating = true;
        }
    }
}
