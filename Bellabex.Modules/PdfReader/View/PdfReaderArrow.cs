/*
 * Control with no code of its own; its look comes from the default style keyed to PdfReaderArrow.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellabex.Modules.PdfReader.View
{
    public class PdfReaderArrow : Control
    {
        static PdfReaderArrow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PdfReaderArrow), new FrameworkPropertyMetadata(typeof(PdfReaderArrow)));
        }
    }
}
