// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System;
using System.Windows.Media.Imaging;

namespace Dymbrary.Utils
{
    public static class Images
    {
        /// <summary>
        /// Loads the whole file now and freezes the bitmap, so any thread may use it.
        /// </summary>
        public static BitmapImage GetBitmap(string path)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }
    }
}
