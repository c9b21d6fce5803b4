namespace Bellabex.Modules.Horoscope
{
    using System.Collections.ObjectModel;
    using System.Text;
    using System;
    using Bellabex.Modules.Horoscope.Model;

    /// <summary>
    /// All Horoscopes for a day.
    /// </summary>
    public class DailyHoroscope
    {
        /// <summary>
        /// The constructor creates an empty sign list, so ZodiacSigns is never null unless set to
        /// null.
        /// </summary>
        private EHoroscopeStatus _horoscopeStatus;

        private DateTime _horoscopeDate;

        private ObservableCollection<ZodiacSign> _zodiacSigns;

        public DailyHoroscope()
        {
            _zodiacSigns = new ObservableCollection<ZodiacSign>();
        }

        /// <summary>
        /// Gets or sets the zodiac signs.
        /// </summary>
        /// <value>
        /// The zodiac signs.
        /// </value>
        public ObservableCollection<ZodiacSign> ZodiacSigns
        {
            get { return _zodiacSigns; }
            set { _zodiacSigns = value; }
        }

        /// <summary>
        /// Gets or sets the horoscope status.
        /// </summary>
        /// <value>
        /// The horoscope status.
        /// </value>
        public EHoroscopeStatus HoroscopeStatus
        {
            get { return _horoscopeStatus; }
            set { _horoscopeStatus = value; }
        }

        /// <summary>
        /// Gets or sets the horoscope date.
        /// </summary>
        /// <value>
        /// The horoscope date.
        /// </value>
        public DateTime HoroscopeDate
        {
            get { return _horoscopeDate; }
            set { _horoscopeDate = value; }
        }

        /// <summary>
        /// Values are appended with no separators, so the text serves for debugging only.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("Date");
            sb.Append(_horoscopeDate);
            foreach (var zodiacSign in _zodiacSigns)
            {
                sb.Append(zodiacSign);
            }
            return sb.ToString();
        }
    }
}
