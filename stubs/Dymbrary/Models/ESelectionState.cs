// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
namespace Dymbrary.Models
{
    public enum ESelectionState
    {
        Normal,
        Selected,
        NotSelected
    }
}
