// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dymbrary.UiElements.Panels
{
    /// <summary>
    /// Lays its children one after another in an endless loop along Orientation. Every child takes
    /// the largest child's length; child i is centred when Offset is i + 0.5, plus any whole number
    /// of turns of the loop.
    /// </summary>
    public class LoopPanel : Panel
    {
        public static readonly DependencyProperty OffsetProperty =
            DependencyProperty.Register("Offset", typeof(double), typeof(LoopPanel), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(LoopPanel), new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public double Offset
        {
            get { return (double)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public LoopPanel()
        {
            ClipToBounds = true;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var horizontal = Orientation == Orientation.Horizontal;
            var childAvailable = horizontal ? new Size(double.PositiveInfinity, availableSize.Height) : new Size(availableSize.Width, double.PositiveInfinity);
            var desired = new Size();
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(childAvailable);
                desired.Width = Math.Max(desired.Width, child.DesiredSize.Width);
                desired.Height = Math.Max(desired.Height, child.DesiredSize.Height);
            }
            return new Size(double.IsInfinity(availableSize.Width) ? desired.Width : availableSize.Width,
                double.IsInfinity(availableSize.Height) ? desired.Height : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var count = InternalChildren.Count;
            var horizontal = Orientation == Orientation.Horizontal;
            var length = 0d;
            foreach (UIElement child in InternalChildren)
                length = Math.Max(length, horizontal ? child.DesiredSize.Width : child.DesiredSize.Height);

            var centre = (horizontal ? finalSize.Width : finalSize.Height) / 2;
            for (var i = 0; i < count; i++)
            {
                // Distance, in items, from the centred position to child i, folded into one turn
                // of the loop around the centre.
                var distance = i + 0.5 - Offset;
                distance -= Math.Floor(distance / count + 0.5) * count;
                var start = centre + distance * length - length / 2;
                InternalChildren[i].Arrange(horizontal
                    ? new Rect(start, 0, length, finalSize.Height)
                    : new Rect(0, start, finalSize.Width, length));
            }
            return finalSize;
        }
    }
}
