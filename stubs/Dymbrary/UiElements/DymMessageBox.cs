// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System.Windows;

namespace Dymbrary.UiElements
{
    public static class DymMessageBox
    {
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton buttons)
        {
            return MessageBox.Show(text, caption, buttons);
        }
    }
}
