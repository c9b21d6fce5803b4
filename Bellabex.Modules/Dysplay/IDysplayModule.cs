using System.Windows.Media;

namespace Bellabex.Modules.Dysplay
{
    /// <summary>
    /// A page of the product sheet, with the name and icon of its menu entry.
    /// </summary>
    public interface IDysplayModule
    {
        string Name { get; set; }

        StreamGeometry Icon { get; set; }
    }
}
