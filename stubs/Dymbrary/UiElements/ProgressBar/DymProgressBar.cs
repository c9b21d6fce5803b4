// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
namespace Dymbrary.UiElements.ProgressBar
{
    public class DymProgressBar : System.Windows.Controls.ProgressBar
    {
    }
}
