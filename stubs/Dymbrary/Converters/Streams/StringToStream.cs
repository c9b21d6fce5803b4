// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System.IO;
using System.Text;

namespace Dymbrary.Converters.Streams
{
    public static class StringToStream
    {
        /// <summary>
        /// The UTF-8 bytes of the text, positioned at the start.
        /// </summary>
        public static Stream GenerateStreamFromString(string text)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }
    }
}
