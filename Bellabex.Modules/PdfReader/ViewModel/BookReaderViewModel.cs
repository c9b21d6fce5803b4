/*
 * Holds the pages of an image book as WPF Image elements, along with the size the reader should
 * take. Loading walks a list of file paths and wraps each decodable image in a uniformly stretched
 * Image with high-quality scaling. Each page is added to Pages and sets the reader size from its
 * pixels, and a change notification is raised at the end.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Dymbrary.ViewModels;

namespace Bellabex.Modules.PdfReader.ViewModel
{
    public class BookReaderViewModel : BaseViewModel
    {
        #region fields

        private double _bookReaderWidth;
        private double _bookReaderHeight;

        /// <summary>
        /// The constructor creates this empty; loading appends to it, so repeated loads add pages
        /// after earlier ones.
        /// </summary>
        private ObservableCollection<Image> _pages; 

        #endregion

        #region properties

        public ObservableCollection<Image> Pages
        {
            get { return _pages;}
            set
            {
                _pages = value;
                OnPropertyChanged("Pages");
            }
        }

        public double BookReaderWidth
        {
            get { return _bookReaderWidth; }
            set
            {
                _bookReaderWidth = value;
                OnPropertyChanged("BookReaderWidth");
            }
        }

        public double BookReaderHeight
        {
            get { return _bookReaderHeight; }
            set
            {
                _bookReaderHeight = value;
                OnPropertyChanged("BookReaderHeight");
            }
        }

        #endregion

        public BookReaderViewModel()
        {
            Pages = new ObservableCollection<Image>();
        }

        #region methods

        /// <summary>
        /// Takes every file directly in the folder, in the order Directory.GetFiles returns them,
        /// and loads from the first.
        /// </summary>
        public void PopulateReader(string pathFile)
        {
            String[] imageFiles = Directory.GetFiles(pathFile);
            PopulateReader(imageFiles, 0);
        }

        /// <summary>
        /// Entries before start are skipped, and so are files that are not images. A start at or
        /// past the array length adds no pages and leaves the size unchanged.
        /// </summary>
        public void PopulateReader(String[] pathFiles, int start)
        {
            for (int i = start; i < pathFiles.Length; i++)
            {
                var uri = new Uri(pathFiles[i]);
                BitmapImage bitmapImage;
                // BitmapImage throws NotSupportedException for a file it cannot decode, and that
                // file is skipped.
                try { bitmapImage = new BitmapImage(uri); }
                catch (NotSupportedException) { continue; }

                var image = new Image
                {
                    Source = bitmapImage,
                    Stretch = Stretch.Uniform
                };

                // Width doubles the page's pixel width, capped at 1920: 800 px gives 1600, and
                // 1200 px gives 1920. Height is capped at 900. Each loaded page overwrites both
                // values, so the last image decides the size.
                BookReaderWidth = bitmapImage.PixelWidth * 2 > 1920 ? 1920 : bitmapImage.PixelWidth * 2;
                BookReaderHeight = bitmapImage.PixelHeight > 900 ? 900 : bitmapImage.PixelHeight;

                RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.HighQuality);
                RenderOptions.SetEdgeMode(image, EdgeMode.Aliased);
                //add image
                Pages.Add(image);
            }

            OnPropertyChanged("");
        } 
        #endregion
    }
}
