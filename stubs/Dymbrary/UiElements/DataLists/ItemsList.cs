// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System.Windows.Controls;

namespace Dymbrary.UiElements.DataLists
{
    /// <summary>
    /// A touch list; it keeps the ListBox look, whose template holds a ScrollViewer.
    /// </summary>
    public class ItemsList : ListBox
    {
    }
}
