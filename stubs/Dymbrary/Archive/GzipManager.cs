// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System.IO.Compression;

namespace Dymbrary.Archive
{
    public static class GzipManager
    {
        /// <summary>
        /// Extracts every entry of the zip archive into folder, replacing files already there.
        /// </summary>
        public static void ExtractZipFile(string archive, string folder)
        {
            ZipFile.ExtractToDirectory(archive, folder, true);
        }
    }
}
