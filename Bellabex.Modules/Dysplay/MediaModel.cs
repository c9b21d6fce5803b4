/*
 * Describes a media item by its content type and two paths, one for the full media and one for its
 * thumbnail. None of its setters raises change notifications.
 */
using Dymbrary.Models;

namespace Bellabex.Modules.Dysplay {
    public class MediaModel {
        /// <summary>
        /// The content type defaults to the JPEG image type until a caller sets ContentType. Both
        /// paths start out null.
        /// </summary>
        private MimeType m_contentType = EMimeType.Image_jpeg;
        private string _thumbnailMediaPath;

        public MimeType ContentType {
            get { return m_contentType; }
            set { m_contentType = value; }
        }

        private string _mediaPath;
        public string ThumbnailMediaPath {
            get {
                return _thumbnailMediaPath;
            }

            set {
                _thumbnailMediaPath = value;
            }
        }

        public string MediaPath {
            get {
                return _mediaPath;
            }

            set {
                _mediaPath = value;
            }
        }
    }
}
