/*
 * Loads the day's horoscope from an RSS feed, or from a per-language XML cache in the temp folder,
 * into one DailyHoroscope object whose signs are assigned by item position. GetHoroscope() loads
 * lazily: it tries today's French cache first, then the feed when a connection exists. After a
 * download, a background task writes French, English and Spanish cache files. UpdateModule forces
 * a fresh download and caches synchronously. Only after it first completes do locale changes swap
 * in descriptions from the cache file for the new language.
 */
namespace Bellabex.Modules.Horoscope
{
    using System;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using Dymbrary.Localization;
    using Dymbrary.Models;
    using Dymbrary.Utils;
    using Dymbrary.ViewModels;
    using Bellabex.Modules.Horoscope.Model;

    /// <summary>
    /// Exported through MEF so the composition container can supply it.
    /// </summary>
    [Export]
    public class HoroscopeViewModel : BaseViewModel, IModuleViewModel, IUpdatableModule<HoroscopeUpdateParameters>, IUpdatableModule
    {
        private const string DESCRIPTION_TAG = "description";
        private const string MAIN_TAG = "channel";
        private const string SIGN_TAG = "item";
        private const string DATE_TAG = "pubDate";
        /// <summary>
        /// Cache files live in this folder under Path.GetTempPath(), named by today's date and the
        /// language as yyyyMMdd-fr, yyyyMMdd-en or yyyyMMdd-es.
        /// </summary>
        private const string TEMP_FOLDER = @"\Bellabex\Hotelly\Horoscope";
        /// <summary>
        /// One instance for the object's lifetime: GetHoroscope() returns it, and each load clears
        /// and refills its ZodiacSigns rather than replacing it.
        /// </summary>
        private DailyHoroscope _dailyHoroscope;
        private readonly string urlRessFeed = "http://www.astrocenter.fr/fr/feeds/rss-horoscope-jour.aspx?";

        private ZodiacSign _selectedZodiacSign;

        private Locale _currentCulture;

        public Locale CurrentCulture
        {
            get { return _currentCulture; }
            set { _currentCulture = value; OnPropertyChanged("CurrentCulture"); }
        }

        /// <summary>
        /// Set only by UpdateModule, which also clears it while running, so locale changes are
        /// ignored before the first update and during any update.
        /// </summary>
        private bool _isInitialized;

        [ImportingConstructor]
        public HoroscopeViewModel()
        {
            _dailyHoroscope = new DailyHoroscope
            {
                HoroscopeStatus = EHoroscopeStatus.Unavailable
            };

            ResourceManagerService.LocaleChanged += OnLocaleChanged;
            CurrentCulture = ResourceManagerService.CurrentLocale;
        }

        private void OnLocaleChanged(object sender, LocaleChangedEventArgs e)
        {
            if (!_isInitialized) return;
            ELanguage language;
            var parsed = Dymbrary.Models.ELanguageExtensions.TryParse(e.NewLocale.Name, out language);
            // Reads the cached file for today and the new language, such as "20240101-en"; without
            // that file the descriptions stay as they are.
            var cacheFile = Path.GetTempPath() + @"\Bellabex\Hotelly\Horoscope\" + DateTime.Now.ToString("yyyyMMdd") + "-" + language.ToString().ToLower();
            if (parsed && File.Exists(cacheFile))
                GetDescription(XElement.Load(cacheFile));
        }

        public ZodiacSign SelectedZodiacSign
        {
            get { return _selectedZodiacSign; }
            set { _selectedZodiacSign = value; OnPropertyChanged("SelectedZodiacSign"); }
        }

        public DailyHoroscope GetHoroscope()
        {
            // Unavailable triggers a load on every call, so an offline start is retried on the
            // next request. Downloaded or Cached returns the existing object.
            if (_dailyHoroscope == null || _dailyHoroscope.HoroscopeStatus == EHoroscopeStatus.Unavailable)
            {
                Load();
            }
            return _dailyHoroscope;
        }

        private void Load()
        {
            // Only the French cache is checked, and the file name carries today's date, so files
            // from earlier days are never read.
            if (File.Exists(Path.GetTempPath() + @"\Bellabex\Hotelly\Horoscope\" + DateTime.Now.ToString("yyyyMMdd") + "-fr"))
            {
                GetHoroscope(XElement.Load(Path.GetTempPath() + @"\Bellabex\Hotelly\Horoscope\" + DateTime.Now.ToString("yyyyMMdd") + "-fr"));
                _dailyHoroscope.HoroscopeStatus = EHoroscopeStatus.Cached;

                return;
            }

            if (!Common.CheckForInternetConnection())
            {
                _dailyHoroscope.HoroscopeStatus = EHoroscopeStatus.Unavailable;
                return;
            }

            // Downloads the feed synchronously. A network or XML error is not caught here and
            // reaches the caller.
            var reader = XElement.Load(urlRessFeed);

            // The signs are filled first, because the caching loops read ZodiacSigns by index;
            // the caching then runs in the background.
            GetHoroscope(reader);
            Task.Run(() => CachingHoroscope(reader));

            // The status becomes Downloaded while the background caching may still be running.
            _dailyHoroscope.HoroscopeStatus = EHoroscopeStatus.Downloaded;
        }

        private void CachingHoroscope(XElement reader)
        {
            // Deleting the whole folder removes earlier days' files. After that the French file
            // cannot exist, so the folder is recreated before the writers open files in it.
            if (Directory.Exists(Path.GetTempPath() + TEMP_FOLDER))
            {
                Directory.Delete(Path.GetTempPath() + TEMP_FOLDER, true);
            }

            if (!File.Exists(Path.GetTempPath() + @"\Bellabex\Hotelly\Horoscope\" + DateTime.Now.ToString("yyyyMMdd") + "-fr"))
            {
                Directory.CreateDirectory(Path.GetTempPath() + TEMP_FOLDER);
            }

            var size = reader.Descendants(MAIN_TAG).Elements(SIGN_TAG).Count();
            var items = reader.Descendants(MAIN_TAG).Elements(SIGN_TAG).ToList();
            // The same element is edited in place and saved three times, so after the method its
            // descriptions hold the Spanish text.
            for (var i = 0; i < size; i++)
            {
                items[i].Element(DESCRIPTION_TAG).Value = _dailyHoroscope.ZodiacSigns[i].Description;
            }
            using (TextWriter fr = new StreamWriter(Path.GetTempPath() + @"\Bellabex\Hotelly\Horoscope\" + DateTime.Now.ToString("yyyyMMdd") + "-fr", false))
            {
                fr.WriteLine(reader);
                fr.Close();
            }

            for (var i = 0; i < size; i++)
            {
                // Each language costs one translation call per item, using the sign's current
                // description as the French source.
                items[i].Element(DESCRIPTION_TAG).Value = Dymbrary.Utils.Translator.TranslateText(_dailyHoroscope.ZodiacSigns[i].Description, ELanguage.French, ELanguage.English);
            }
            using (TextWriter eng = new StreamWriter(Path.GetTempPath() + @"\Bellabex\Hotelly\Horoscope\" + DateTime.Now.ToString("yyyyMMdd") + "-en", false))
            {
                eng.WriteLine(reader);
                eng.Close();
            }

            for (var i = 0; i < size; i++)
            {
                items[i].Element(DESCRIPTION_TAG).Value = Dymbrary.Utils.Translator.TranslateText(_dailyHoroscope.ZodiacSigns[i].Description, ELanguage.French, ELanguage.Spanish);
            }
            using (TextWriter esp = new StreamWriter(Path.GetTempPath() + @"\Bellabex\Hotelly\Horoscope\" + DateTime.Now.ToString("yyyyMMdd") + "-es", false))
            {
                esp.WriteLine(reader);
                esp.Close();
            }
        }

        /// <summary>
        /// Only the first pubDate is used. The signs replace those of an earlier load.
        /// </summary>
        private void GetHoroscope(XElement reader)
        {
            var dates = reader.Descendants(DATE_TAG);
            foreach (var date in dates)
            {
                // DateTime.Parse uses the current culture and throws FormatException on text it
                // cannot read, which ends the load.
                _dailyHoroscope.HoroscopeDate = DateTime.Parse(date.Value);
                break;
            }
            var size = reader.Descendants(MAIN_TAG).Elements(SIGN_TAG).Count();
            var items = reader.Descendants(MAIN_TAG).Elements(SIGN_TAG).ToList();
            _dailyHoroscope.ZodiacSigns.Clear();
            for (var i = 0; i < size; i++)
            {
                // The sign comes from the item's position: item 0 is Aries and item 11 is Pisces.
                var zodiacSign = new ZodiacSign(items[i])
                {
                    Sign = GetZodiacSign(i)
                };
                _dailyHoroscope.ZodiacSigns.Add(zodiacSign);
            }
        }
        /// <summary>
        /// Changes descriptions in place by index, keeping the sign objects and therefore the
        /// current selection. A file with more items than ZodiacSigns throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void GetDescription(XElement reader)
        {
            var dates = reader.Descendants(DATE_TAG);
            foreach (var date in dates)
            {
                _dailyHoroscope.HoroscopeDate = DateTime.Parse(date.Value);
                break;
            }
            var size = reader.Descendants(MAIN_TAG).Elements(SIGN_TAG).Count();
            var items = reader.Descendants(MAIN_TAG).Elements(SIGN_TAG).ToList();
            for (var i = 0; i < size; i++)
            {
                _dailyHoroscope.ZodiacSigns[i].Description = items[i].Element(DESCRIPTION_TAG).Value;
            }

        }

        /// <summary>
        /// Index 7 returns Scorpius. Any index outside 0 to 11 returns Aries, so a thirteenth item
        /// becomes a second Aries.
        /// </summary>
        private EZodiacSign GetZodiacSign(int id)
        {
            switch (id)
            {
                case 0:
                    return EZodiacSign.Aries;
                case 1:
                    return EZodiacSign.Taurus;
                case 2:
                    return EZodiacSign.Gemini;
                case 3:
                    return EZodiacSign.Cancer;
                case 4:
                    return EZodiacSign.Leo;
                case 5:
                    return EZodiacSign.Virgo;
                case 6:
                    return EZodiacSign.Libra;
                case 7:
                    return EZodiacSign.Scorpius;
                case 8:
                    return EZodiacSign.Sagittarius;
                case 9:
                    return EZodiacSign.Capricorn;
                case 10:
                    return EZodiacSign.Aquarius;
                case 11:
                    return EZodiacSign.Pisces;
                default:
                    return EZodiacSign.Aries;
            }
        }

        /// <summary>
        /// Called when [zodiac selection]. Set the selected zodiac sign.
        /// </summary>
        public void OnZodiacSelection(EZodiacSign currentSign)
        {
            // The first sign with a matching value wins. With no match, the selection stays as it
            // was.
            foreach (var item in _dailyHoroscope.ZodiacSigns)
            {
                if (item.Sign != currentSign) continue;
                SelectedZodiacSign = item;
                return;
            }
        }

        /// <summary>
        /// Runs on the calling thread, translations included. args is not read, the result is null,
        /// and HoroscopeStatus is left unchanged. If the download throws, _isInitialized stays
        /// false.
        /// </summary>
        public UpdateError UpdateModule(HoroscopeUpdateParameters args = null)
        {
            _isInitialized = false;
            var reader = XElement.Load(urlRessFeed);
            GetHoroscope(reader);
            // The selected sign is taken again from the new list, so it shows the new text.
            if (SelectedZodiacSign != null)
                OnZodiacSelection(SelectedZodiacSign.Sign);
            CachingHoroscope(reader);
            _isInitialized = true;
            return null;
        }
    }
}
