/*
 * Control with no code of its own; the default style keyed to Arrow defines its look.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellabex.Modules.PdfReader.View
{
    public class Arrow : Control
    {
        static Arrow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Arrow), new FrameworkPropertyMetadata(typeof(Arrow)));
        }
    }
}
