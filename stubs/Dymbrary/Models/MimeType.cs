// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
namespace Dymbrary.Models
{
    public enum EMimeType
    {
        Image_jpeg,
        Video_mp4,
        Application_pdf
    }

    /// <summary>
    /// A media content type.
    /// </summary>
    public class MimeType
    {
        public EMimeType Type { get; private set; }

        public MimeType(EMimeType type)
        {
            Type = type;
        }

        public static implicit operator MimeType(EMimeType type)
        {
            return new MimeType(type);
        }
    }
}
