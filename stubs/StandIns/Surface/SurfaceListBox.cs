// Stand-in for the Microsoft Surface SDK's SurfaceListBox (not served by the package registry): a
// plain ListBox under the Surface XAML namespace.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/surface/2008", "Microsoft.Surface.Presentation.Controls")]

namespace Microsoft.Surface.Presentation.Controls
{
    public class SurfaceListBox : ListBox
    {
    }
}
