using System.ComponentModel.Composition;
using System;
using System.Windows.Controls;
using System.Windows.Input;


namespace Bellabex.Modules.PdfReader.View
{
    /// <summary>
    /// Logique d'interaction pour BookReader.xaml
    /// </summary>
    [Export]
    public partial class BookReader : UserControl
    {
        public Bellabex.Modules.PdfReader.ViewModel.BookReaderViewModel ViewModel
        {
            get { return DataContext as Bellabex.Modules.PdfReader.ViewModel.BookReaderViewModel; }
            set { DataContext = value; }
        }

        public BookReader()
        {
            InitializeComponent();
        }

        private void NextPdf_TouchDown(object sender, TouchEventArgs e)
        {
            AnimateNext();
            // Handled, so WPF does not promote the touch to a mouse-down that turns again.
            e.Handled = true;
        }

        /// <summary>
        /// Touch and mouse both call this. The flip animation runs for 1000 ms and starts only
        /// below Items.Count.
        /// </summary>
        private void AnimateNext()
        {
            if (myBook.CurrentSheetIndex < myBook.Items.Count)
            {
                myBook.AnimateToNextPage(false, 1000);
            }
        }

        private void PreviousPdf_TouchDown(object sender, TouchEventArgs e)
        {
            AnimatePrevious();
            // Handled, so WPF does not promote the touch to a mouse-down that turns again.
            e.Handled = true;
        }

        /// <summary>
        /// Index 0 is the first sheet, so there is no flip back from it.
        /// </summary>
        private void AnimatePrevious()
        {
            if (myBook.CurrentSheetIndex > 0)
            {
                myBook.AnimateToPreviousPage(true, 1000);
            }
        }

        private void PreviousPdf_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnimatePrevious();
        }

        private void NextPdf_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnimateNext();
        }

    }
}
