/*
 * Adds two writable double dependency properties to a ScrollViewer so that animations and bindings
 * can drive its read-only scroll offsets. Setting either one through the property system runs a
 * static change callback that scrolls to the new value. The CLR getters return the actual offset
 * rather than the stored value.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellabex.Modules.Dysplay
{
    public class AnimatedScrollViewer : ScrollViewer
    {
        public static readonly DependencyProperty MyOffsetProperty =
            DependencyProperty.Register("MyOffset", typeof(double), typeof(AnimatedScrollViewer), new PropertyMetadata(onChanged));

        public static readonly DependencyProperty MyVerticalOffsetProperty =
            DependencyProperty.Register("MyVerticalOffset", typeof(double), typeof(AnimatedScrollViewer), new PropertyMetadata(onVerticalChanged));

        public double MyOffset
        {
            get
            {
                return (double)GetValue(ScrollViewer.HorizontalOffsetProperty);
            }
            set
            {
                // The CLR setter only scrolls and does not store the dependency value. Callbacks
                // therefore fire only for values set through the property system, and only when
                // that value changes.
                ScrollToHorizontalOffset(value);
            }
        }

        private static void onChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var scrollViewer = (AnimatedScrollViewer)d;
            scrollViewer.MyOffset = (double)e.NewValue;
        }
        
        public double MyVerticalOffset
        {
            get
            {
                return (double)GetValue(ScrollViewer.VerticalOffsetProperty);
            }
            set
            {
                ScrollToVerticalOffset(value);
            }
        }

        private static void onVerticalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var scrollViewer = (AnimatedScrollViewer)d;
            scrollViewer.MyVerticalOffset = (double)e.NewValue;
        }
    }
}
