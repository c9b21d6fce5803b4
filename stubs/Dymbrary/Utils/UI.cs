// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Dymbrary.Utils
{
    /// <summary>
    /// Visual-tree and animation helpers.
    /// </summary>
    public static class UI
    {
        /// <summary>
        /// The first descendant of type T, depth first, or null.
        /// </summary>
        public static T GetChildOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element == null)
                return null;
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                var result = child as T ?? GetChildOfType<T>(child);
                if (result != null)
                    return result;
            }
            return null;
        }

        /// <summary>
        /// Animates the transform "to", which target already renders, from the position of "from"
        /// to its own, then calls completed. The animation lets go at its end, so later changes to
        /// "to" show.
        /// </summary>
        public static void AnimateTranslation(this TranslateTransform from, TranslateTransform to, double seconds, IEasingFunction easing, UIElement target, Action completed)
        {
            var duration = new Duration(TimeSpan.FromSeconds(seconds));
            var x = new DoubleAnimation(from.X, to.X, duration, FillBehavior.Stop) { EasingFunction = easing };
            var y = new DoubleAnimation(from.Y, to.Y, duration, FillBehavior.Stop) { EasingFunction = easing };
            x.Completed += (s, e) => completed?.Invoke();
            to.BeginAnimation(TranslateTransform.XProperty, x);
            to.BeginAnimation(TranslateTransform.YProperty, y);
        }
    }
}
