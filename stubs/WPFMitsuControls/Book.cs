// Small working replacement for WPFMitsuControls.Book, which the package registry does not serve:
// it shows one sheet, two pages side by side, and moves sheet by sheet without the page-curl effect.
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace WPFMitsuControls
{
    public class Book : ItemsControl
    {
        public static readonly DependencyProperty CurrentSheetIndexProperty =
            DependencyProperty.Register("CurrentSheetIndex", typeof(int), typeof(Book), new PropertyMetadata(0, (d, e) => ((Book)d).ShowSheet()));

        private static readonly DependencyProperty LeftPageProperty =
            DependencyProperty.Register("LeftPage", typeof(object), typeof(Book));

        private static readonly DependencyProperty RightPageProperty =
            DependencyProperty.Register("RightPage", typeof(object), typeof(Book));

        public int CurrentSheetIndex
        {
            get { return (int)GetValue(CurrentSheetIndexProperty); }
            set { SetValue(CurrentSheetIndexProperty, value); }
        }

        private int SheetCount => (Items.Count + 1) / 2;

        public Book()
        {
            var sheet = new FrameworkElementFactory(typeof(UniformGrid));
            sheet.SetValue(UniformGrid.RowsProperty, 1);
            sheet.SetValue(UniformGrid.ColumnsProperty, 2);
            sheet.AppendChild(Page(LeftPageProperty));
            sheet.AppendChild(Page(RightPageProperty));
            Template = new ControlTemplate(typeof(Book)) { VisualTree = sheet };
        }

        private static FrameworkElementFactory Page(DependencyProperty page)
        {
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetBinding(ContentPresenter.ContentProperty, new Binding(page.Name) { RelativeSource = RelativeSource.TemplatedParent });
            return presenter;
        }

        /// <summary>
        /// The animation arguments are kept for callers; the sheet changes at once.
        /// </summary>
        public void AnimateToNextPage(bool fromTop, int duration)
        {
            if (CurrentSheetIndex < SheetCount - 1)
                CurrentSheetIndex++;
        }

        public void AnimateToPreviousPage(bool fromTop, int duration)
        {
            if (CurrentSheetIndex > 0)
                CurrentSheetIndex--;
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            CurrentSheetIndex = Math.Max(0, Math.Min(CurrentSheetIndex, SheetCount - 1));
            ShowSheet();
        }

        private void ShowSheet()
        {
            var left = CurrentSheetIndex * 2;
            SetValue(LeftPageProperty, left < Items.Count ? Items[left] : null);
            SetValue(RightPageProperty, left + 1 < Items.Count ? Items[left + 1] : null);
        }
    }
}
