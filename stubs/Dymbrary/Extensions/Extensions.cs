// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Dymbrary.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// A manipulation that moved less than this many pixels is a tap.
        /// </summary>
        public const double TapTolerance = 10;

        public static bool IsTap(this ManipulationDelta delta)
        {
            return delta.Translation.Length < TapTolerance;
        }

        public static bool ScreenPointInControl(this FrameworkElement element, Point screenPoint)
        {
            var point = element.PointFromScreen(screenPoint);
            return point.X >= 0 && point.Y >= 0 && point.X <= element.ActualWidth && point.Y <= element.ActualHeight;
        }

        /// <summary>
        /// Bounds of the item's container within the list's items panel, which is the scroll
        /// viewer's content; null while the container is not generated.
        /// </summary>
        public static Rect? ListBoxItemBoundsFromObject(this object item, ListBox listBox)
        {
            var container = listBox.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
            var panel = container == null ? null : VisualTreeHelper.GetParent(container) as Visual;
            if (panel == null)
                return null;
            return container.TransformToAncestor(panel).TransformBounds(new Rect(0, 0, container.ActualWidth, container.ActualHeight));
        }
    }
}
