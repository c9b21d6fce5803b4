/*
 * Downloads weather for a location as XML and turns it into a current-conditions WeatherModel and
 * a collection of forecast WeatherModels. It also keeps their localized texts in step with locale
 * changes. UpdateModule records the location and icon mode, then calls GetCurrentConditions, which
 * loads the feed synchronously on the calling thread and converts the readings to metric strings.
 * Collection changes go through the application dispatcher. Today's forecast row is copied into
 * CurrentWeather and then removed, so ForecastWeathers ends up holding only the following days.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using Dymbrary.Extensions;
using Dymbrary.Localization;
using Dymbrary.ViewModels;
using Bellabex.Resources;

namespace Bellabex.Modules.Weather
{
    [Export]
    public class WeatherViewModel : BaseViewModel, IUpdatableModule<WeatherUpdateParameters>
    {
        #region Fields

        /// <summary>
        /// Replaced with a new empty collection at the start of every load, then filled on the UI
        /// thread.
        /// </summary>
        private ObservableCollection<WeatherModel> _forecastWeathers;
        private WeatherModel _currentWeather;
        private string _lastLocation;

        #endregion

        #region Properties

        public ObservableCollection<WeatherModel> ForecastWeathers
        {
            get { return _forecastWeathers; }
            set
            {
                _forecastWeathers = value;
                OnPropertyChanged(() => ForecastWeathers);
            }
        }

        public WeatherModel CurrentWeather
        {
            get { return _currentWeather; }
            set
            {
                _currentWeather = value;
                OnPropertyChanged(() => CurrentWeather);
            }
        }

        public string LastLocation
        {
            get { return _lastLocation; }
            set
            {
                _lastLocation = value;
                OnPropertyChanged(() => LastLocation);
            }
        }

        /// <summary>
        /// Chooses the icon set in ResolveIcon, so it must be set before a load for the icons to
        /// follow it.
        /// </summary>
        public EWeatherMode Mode { get; set; }

        /// <summary>
        /// Address of the weather feed; {0} is the escaped location.
        /// </summary>
        public static string FeedUrl { get; set; } = "https://query.yahooapis.com/v1/public/yql?q=select%20*%20from%20weather.forecast%20where%20woeid%20in%20(select%20woeid%20from%20geo.places(1)%20where%20text%3D%22{0}%22)&format=xml&env=store%3A%2F%2Fdatatables.org%2Falltableswithkeys";

        #endregion

        /// <summary>
        /// Subscribes to the service's static LocaleChanged event so existing models are relabelled
        /// when the locale changes.
        /// </summary>
        [ImportingConstructor]
        public WeatherViewModel()
        {
            ResourceManagerService.LocaleChanged += OnLocaleChanged;
        }

        void OnLocaleChanged(object sender, Dymbrary.Localization.LocaleChangedEventArgs e)
        {
            if (CurrentWeather != null)
            {
                // The condition text comes from the resource named Code_ plus the stored condition
                // code, for example Code_32, looked up in CultureInfo.CurrentCulture.
                CurrentWeather.Condition = WeatherResources.ResourceManager.GetObject("Code_" + CurrentWeather.ConditionCode, CultureInfo.CurrentCulture).ToString();
                CurrentWeather.DayOfWeek = DateTime.Now.ToString("dddd", CultureInfo.CurrentCulture);
                // Capitalizes only the first letter, so "lundi" becomes "Lundi"; this requires a
                // non-empty day name.
                CurrentWeather.DayOfWeek = char.ToUpper(CurrentWeather.DayOfWeek[0]) + CurrentWeather.DayOfWeek.Substring(1);
            }

            if (ForecastWeathers != null)
            {
                // Today's row was removed after loading, so the first remaining row is tomorrow;
                // that is why the date is advanced before each use.
                var ladate = DateTime.Now;
                foreach (var forecastWeather in ForecastWeathers)
                {
                    ladate = ladate.AddDays(1);
                    forecastWeather.DayOfWeek = ladate.ToString("dddd", CultureInfo.CurrentCulture);
                    forecastWeather.DayOfWeek = forecastWeather.DayOfWeek.Substring(0, 3).ToUpper();
                    forecastWeather.CurrentCulture = e.NewLocale;
                }
            }
        }

        public void GetCurrentConditions(string location)
        {
            LastLocation = location;
            // Quotes are removed because FeedUrl places {0} inside quoted text. The rest is then
            // percent-escaped, so New York becomes New%20York.
            location = Uri.EscapeDataString(location.Replace("\"", string.Empty));
            ForecastWeathers = new ObservableCollection<WeatherModel>();

            // get yahoo xml document
            string url = String.Format(FeedUrl, location);
            // A blocking network load on the calling thread; a download or parse failure reaches
            // the caller as an exception.
            var xDoc = XDocument.Load(url);
            var weatherNamespace = (XNamespace)"http://xml.weather.yahoo.com/ns/rss/1.0";

            // get city, condition...
            var xLocation = xDoc.Descendants(weatherNamespace + "location").FirstOrDefault();
            var xCondition = xDoc.Descendants(weatherNamespace + "condition").FirstOrDefault();
            var xAtmosphere = xDoc.Descendants(weatherNamespace + "atmosphere").FirstOrDefault();
            var xWind = xDoc.Descendants(weatherNamespace + "wind").FirstOrDefault();
            var xItem = xDoc.Descendants("item").FirstOrDefault();

            var xForecastItems = xItem.Descendants(weatherNamespace + "forecast").ToList();

            // get location
            string city = xLocation.Attribute("city").Value;

            // set todayforecast data
            CurrentWeather = new WeatherModel
            {
                City = city,
                DayOfWeek = DateTime.Now.ToString("dddd", CultureInfo.CurrentCulture),
                Humidity = xAtmosphere.Attribute("humidity").Value + "%",
                Icon = ResolveIcon(xCondition.Attribute("code").Value),
                ConditionCode = xCondition.Attribute("code").Value
            };

            // Readings are parsed with en-US number rules so a '.' decimal point works under any
            // user culture; a value that does not parse becomes "N/A". Pressure is scaled and
            // floored: 30 gives Math.Floor(1015.92) = 1015 mb.
            double pressure;
            CurrentWeather.Pressure = double.TryParse(xAtmosphere.Attribute("pressure").Value, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out pressure) ? Math.Floor(pressure * 33.8638866667) + " mb" : "N/A";

            // Fahrenheit to Celsius, floored: 50 gives 10°. An input of 31 gives Math.Floor(-0.56)
            // = -1°, because flooring rounds toward negative infinity.
            double chill;
            CurrentWeather.Chill = double.TryParse(xWind.Attribute("chill").Value, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out chill) ? Math.Floor((chill - 32) / 1.8) + "°" : "N/A";

            double direction;
            CurrentWeather.Direction = double.TryParse(xWind.Attribute("direction").Value, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out direction) ? DegToCompass(direction) : "N/A";

            double windSpeed;
            // Miles per hour to km/h, floored: 10 gives Math.Floor(16.09) = 16 km/h.
            CurrentWeather.Wind = double.TryParse(xWind.Attribute("speed").Value, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out windSpeed) ? Math.Floor(windSpeed * 1.609344) + " km/h" : "N/A";

            double temperature;
            CurrentWeather.TempC = double.TryParse(xCondition.Attribute("temp").Value, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out temperature) ? Math.Floor((temperature - 32) / 1.8) + "°" : "N/A";

            CurrentWeather.Condition = WeatherResources.ResourceManager.GetObject("Code_" + CurrentWeather.ConditionCode, CultureInfo.CurrentCulture).ToString();
            CurrentWeather.DayOfWeek = char.ToUpper(CurrentWeather.DayOfWeek[0]) + CurrentWeather.DayOfWeek.Substring(1);

            // Starts at today, so the first forecast row gets today's name and each later row the
            // following day.
            var date = DateTime.Now;
            foreach (var xForecastItem in xForecastItems)
            {
                // High and low use double.Parse with en-US rules and the same floored
                // Fahrenheit-to-Celsius formula. Unlike the current readings, a value here that
                // fails to parse throws instead of giving "N/A".
                var forecastWeather = new WeatherModel
                                          {
                                              City = city,
                                              Icon = ResolveIcon(xForecastItem.Attribute("code").Value),
                                              High = Math.Floor((double.Parse(xForecastItem.Attribute("high").Value, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US")) - 32) / 1.8) + "°",
                                              Low = Math.Floor((double.Parse(xForecastItem.Attribute("low").Value, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US")) - 32) / 1.8) + "°",
                                              Condition = WeatherResources.ResourceManager.GetObject("Code_" + xForecastItem.Attribute("code").Value, CultureInfo.CurrentCulture).ToString(),

                                          };

                // get day day of week
                forecastWeather.DayOfWeek = date.ToString("dddd", CultureInfo.CurrentCulture);


                // Keeps the first three letters in upper case, so "lundi" gives "LUN", the form
                // GetIndexFromDay matches against abbreviated names.
                forecastWeather.DayOfWeek = forecastWeather.DayOfWeek.Substring(0, 3).ToUpper();
                forecastWeather.CurrentCulture = ResourceManagerService.CurrentLocale;

                // The Add, like the removal below, is marshalled to the UI thread, because the
                // collection is bound to the view.
                Application.Current.Dispatcher.Invoke(() => ForecastWeathers.Add(forecastWeather));

                date = date.AddDays(1);
            }

            // The background gradient follows the first forecast element, which is today; from
            // here on at least one forecast element is required.
            SetWeather(xForecastItems[0].Attribute("code").Value);

            // Today's icon, high and low come from the first forecast row before that row is
            // removed. This replaces the icon resolved from the current condition code.
            CurrentWeather.Icon = ForecastWeathers[0].Icon;
            CurrentWeather.High = ForecastWeathers[0].High;
            CurrentWeather.Low = ForecastWeathers[0].Low;

            // remove extra row, on the UI thread like the adds
            Application.Current.Dispatcher.Invoke(() => ForecastWeathers.RemoveAt(0));
        }

        /// <summary>
        /// Splits the circle into 16 sectors of 22.5 degrees, each centred on a compass point.
        /// Adding 0.5 before flooring rounds to the nearest point, and % 16 folds the top back to
        /// N. For example, 100 gives floor(4.94) = 4 = E, and 350 gives floor(16.06) = 16, which
        /// wraps to 0 = N.
        /// </summary>
        public string DegToCompass(double num)
        {
            double val = Math.Floor((num / 22.5) + 0.5);
            string[] arr = { "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW" };
            return arr[(int)(val % 16)];
        }

        /// <summary>
        /// Builds a site-of-origin pack URI whose file name is the condition code; Hotely mode uses
        /// IconsL, while Widget and any other mode use IconsS.
        /// </summary>
        private string ResolveIcon(string value)
        {
            switch (Mode)
            {
                case EWeatherMode.Widget:
                    return "pack://siteoforigin:,,,/Modules/Weather/IconsS/" + value + ".png";
                case EWeatherMode.Hotely:
                    return "pack://siteoforigin:,,,/Modules/Weather/IconsL/" + value + ".png";
                default:
                    return "pack://siteoforigin:,,,/Modules/Weather/IconsS/" + value + ".png";
            }

        }

        /// <summary>
        /// Sets CurrentWeather's gradient from a condition code; codes not listed leave both
        /// colours as they were.
        /// </summary>
        private void SetWeather(string value)
        {
            switch (value)
            {

                //mostly cloudy
                case "27":
                case "28":
                case "29":
                case "30":
                case "31":
                case "32":
                case "33":
                case "34":
                case "36":
                case "42":
                case "3200":
                    CurrentWeather.StartColor = (Color)ColorConverter.ConvertFromString("#FF0B5DA4");
                    CurrentWeather.EndColor = (Color)ColorConverter.ConvertFromString("#FF3FA8E3");
                    break;

                //rain
                case "5":
                case "6":
                case "7":
                case "8":
                case "9":
                case "10":
                case "13":
                case "14":
                case "15":
                case "16":
                case "17":
                case "18":
                case "19":
                case "20":
                case "21":
                case "22":
                case "23":
                case "24":
                case "25":
                case "26":
                case "40":
                case "41":
                case "43":
                case "44":
                case "46":
                    CurrentWeather.StartColor = (Color)ColorConverter.ConvertFromString("#FF264B76");
                    CurrentWeather.EndColor = (Color)ColorConverter.ConvertFromString("#FF649CD4");
                    break;

                //thunderstorm
                case "0":
                case "1":
                case "2":
                case "4":
                case "11":
                case "12":
                case "35":
                case "37":
                case "38":
                case "39":
                case "45":
                case "47":
                    CurrentWeather.StartColor = (Color)ColorConverter.ConvertFromString("#FF114562");
                    CurrentWeather.EndColor = (Color)ColorConverter.ConvertFromString("#FF3888B6");
                    break;
            }
        }

        /// <summary>
        /// Parameters, when given, replace the stored location and mode. Without them the last
        /// location is reloaded, falling back to "lyon" when none is stored. Returns a new
        /// UpdateError after a completed load; exceptions from the load are not caught here.
        /// </summary>
        public UpdateError UpdateModule(WeatherUpdateParameters val = null)
        {
            if (val != null)
            {
                LastLocation = val.Location;
                Mode = val.Mode;
            }
            if (string.IsNullOrEmpty(LastLocation))
            {
                LastLocation = "lyon";
            }

            GetCurrentConditions(LastLocation);
            return new UpdateError();
        }
    }
}
