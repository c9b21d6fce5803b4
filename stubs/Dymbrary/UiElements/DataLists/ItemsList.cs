// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dymbrary.UiElements.DataLists
{
    /// <summary>
    /// A touch list; it keeps the ListBox look, whose template holds a ScrollViewer. A touch or a
    /// click selects its item on release, and that release is handled, so what lies behind the
    /// item (the ScrollViewer for one) does not take it as a tap on the empty list.
    /// </summary>
    public class ItemsList : ListBox
    {
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            SelectOnRelease(e);
        }

        protected override void OnPreviewTouchUp(TouchEventArgs e)
        {
            base.OnPreviewTouchUp(e);
            SelectOnRelease(e);
        }

        private void SelectOnRelease(RoutedEventArgs e)
        {
            var container = ContainerFromElement(e.OriginalSource as DependencyObject) as ListBoxItem;
            if (container == null)
                return;
            SelectedItem = ItemContainerGenerator.ItemFromContainer(container);
            e.Handled = true;
        }
    }
}
