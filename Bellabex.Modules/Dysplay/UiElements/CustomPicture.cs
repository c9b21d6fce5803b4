/*
 * Extends Picture with one string dependency property, CustomSource, which defaults to null and
 * can be set or bound from XAML like any dependency property.
 */
using Dymbrary.View;
using System.Windows;

namespace Bellabex.Modules.Dysplay.UiElements {
    public class CustomPicture : Picture {

        public static readonly DependencyProperty CustomSourceProperty =
            DependencyProperty.Register("CustomSource", typeof(string), typeof(CustomPicture), new PropertyMetadata(null));

        public string CustomSource
        {
            get { return (string)GetValue(CustomSourceProperty); }
            set { SetValue(CustomSourceProperty, value); }
        }
    }
}
