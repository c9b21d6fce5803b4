using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Dymbrary.ViewModels;
using System.Xml.Linq;

namespace Bellabex.Modules.Horoscope.Model
{
    /// <summary>
    /// The zodiac sign model corresponds to a day horoscopus obtain from an rss feed.
    /// </summary>
    public class ZodiacSign : BaseViewModel
    {
        /// <summary>
        /// Represents the tags we can collect from the XML structure.
        /// </summary>
        const string DESCRIPTION_TAG = "description", TITLE_TAG = "title", LINK_TAG = "link";

        /// <summary>
        /// The zodiac sign type;
        /// </summary>
        private EZodiacSign _eZodiacSign;

        /// <summary>
        /// The zodiac title.
        /// </summary>
        private string _title;

        /// <summary>
        /// The zodiac link.
        /// </summary>
        private string _link;

        /// <summary>
        /// The zodiac description.
        /// </summary>
        private string _description;

        /// <summary>
        /// Gets or sets the title of this zodiac sign.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        
        /// <summary>
        /// Gets or sets the link of this zodiac sign.
        /// </summary>
        /// <value>
        /// The link.
        /// </value>
        public string Link
        {
            get { return _link; }
            set { _link = value; }
        }

        /// <summary>
        /// Gets or sets the description of this zodiac sign.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get { return _description; }
            set
            {
                // Only Description raises change notification; Title, Link and Sign do not, so a
                // view bound to them will not refresh if they are set after binding.
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Gets or sets the zodiac sign.
        /// </summary>
        /// <value>
        /// The sign.
        /// </value>
        public EZodiacSign Sign
        { 
            get { return _eZodiacSign; }
            set {  _eZodiacSign = value; }
        }

        /// <summary>
        /// Gets the date of this zodiac sign to display.
        /// </summary>
        /// <value>
        /// The date.
        /// </value>
        public string Date
        {
            // Computed on every read from Sign, and Sign raises no notification, so a bound view
            // keeps the range shown when it first read it.
            get { return GetDate(); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZodiacSign"/> class.
        /// </summary>
        /// <param name="rssFeed">The RSS feed.</param>
        public ZodiacSign(XElement rssFeed)
        {
            // Elements are looked up without a namespace, so this only matches feed items whose
            // description, title and link carry no XML namespace; an absent element leaves the
            // field empty rather than null.
            _description = TryGetXmlValue(rssFeed.Element(DESCRIPTION_TAG));
            _title = TryGetXmlValue(rssFeed.Element(TITLE_TAG));
            _link = TryGetXmlValue(rssFeed.Element(LINK_TAG));
        }

        /// <summary>
        /// Tries to get the value of the XML element we are searching for.
        /// </summary>
        /// <param name="element">The XML element.</param>
        /// <returns>
        /// The value of the XML element, it may be empty if the element doesn't exist.
        /// </returns>
        private string TryGetXmlValue(XElement element)
        {
            if (element != null)
            {
                var specialChar = new[] { '<' };
                // Keeps only the text before the first '<', so any markup embedded in the value
                // and everything after it is dropped. A value starting with '<' yields an empty
                // string, and one with no '<' is returned whole.
                var s = element.Value.Split(specialChar)[0];
                return s;
            }

            return string.Empty;
        }

        /// <summary>
        /// <see cref="System.Object.ToString"/>
        /// </summary>
        public override string ToString()
        {
            var description = new System.Text.StringBuilder();
            // Reads the backing field for the description but the properties for title and link;
            // both give the same value here.
            description.Append("Descritpion: "); description.Append(_description); description.Append("\n");
            description.Append("Title: "); description.Append(Title); description.Append("\n");
            description.Append("Link: "); description.Append(Link); description.Append("\n");

            return description.ToString();
        }

        /// <summary>
        /// Gets the date of this zodiac sign.
        /// </summary>
        /// <returns>The date in a formatted string to display it</returns>
        public string GetDate()
        {
            // Ranges are day/month. Capricorn is the only one that wraps the year end, and its
            // string lacks the space before the dash that the others have.
            switch (Sign)
            {
                case EZodiacSign.Aries:
                    return "21/03 - 20/04";
                case EZodiacSign.Taurus:
                    return "21/04 - 21/05";

                case EZodiacSign.Gemini:
                    return "22/05 - 21/06";

                case EZodiacSign.Cancer:
                    return "22/06 - 22/07";

                case EZodiacSign.Leo:
                    return "23/07 - 22/08";

                case EZodiacSign.Virgo:
                    return "23/08 - 23/09";

                case EZodiacSign.Libra:
                    return "24/09 - 23/10";

                case EZodiacSign.Scorpius:
                    return "24/10 - 22/11";

                case EZodiacSign.Sagittarius:
                    return "23/11 - 21/12";

                case EZodiacSign.Capricorn:
                    return "22/12- 20/01";

                case EZodiacSign.Aquarius:
                    return "21/01 - 19/02";

                case EZodiacSign.Pisces:
                    return "20/02 - 20/03";
            }

            // Reached for any Sign value not listed, including an unset default if the enum's zero
            // is not one of the twelve signs.
            return "";
        }
    }
}
