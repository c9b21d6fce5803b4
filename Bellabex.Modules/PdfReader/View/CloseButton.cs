/*
 * Control with no code of its own; its look comes from the default style keyed to CloseButton.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellabex.Modules.PdfReader.View
{
    public class CloseButton : Control
    {
        static CloseButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CloseButton), new FrameworkPropertyMetadata(typeof(CloseButton)));
        }
    }
}
