// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System.Windows.Controls;

namespace Dymbrary.View
{
    public class Picture : Image
    {
    }
}
