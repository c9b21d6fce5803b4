/*
 * A scroll bar that behaves like the stock one but looks up a default style keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Bellabex.Modules.Dysplay
{
    public class DymScrollBar : ScrollBar
    {
        static DymScrollBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DymScrollBar), new FrameworkPropertyMetadata(typeof(DymScrollBar)));
        }

        public DymScrollBar()
        {
        }
    }
}
