/*
 * User control exposing a label text and a solid foreground brush as dependency properties, so its
 * XAML can bind to them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Bellabex.Modules.SplashScreen.Views
{
    /// <summary>
    /// Logique d'interaction pour SplashScreenButton.xaml
    /// </summary>
    public partial class SplashScreenButton : UserControl
    {
        /// <summary>
        /// Plain registration with no metadata, so the default value is null and changes raise no
        /// callback.
        /// </summary>
        public static readonly DependencyProperty LabelContentProperty =
            DependencyProperty.Register("LabelContent", typeof(string), typeof(SplashScreenButton));
        public string LabelContent
        {
            set => SetValue(LabelContentProperty, value);
            get => (string)GetValue(LabelContentProperty);
        }

        public static readonly DependencyProperty ForegroundProperty =
            DependencyProperty.Register("Foreground", typeof(SolidColorBrush), typeof(SplashScreenButton));
        /// <summary>
        /// `new` hides Control.Foreground with a separate property typed as SolidColorBrush. Code
        /// that refers to this control as a Control reads and writes the inherited property
        /// instead.
        /// </summary>
        public new SolidColorBrush Foreground
        {
            set => SetValue(ForegroundProperty, value);
            get => (SolidColorBrush)GetValue(ForegroundProperty);
        }

        public SplashScreenButton()
        {
            InitializeComponent();
        }
    }
}
