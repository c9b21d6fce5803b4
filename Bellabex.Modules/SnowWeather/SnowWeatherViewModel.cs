/*
 * Drives a snow and weather widget. RefreshWeather downloads a syndication feed, reads the station
 * fields of its first entry and turns them into display strings (degrees, km/h, cm, icon paths, a
 * next-day label). A set of commands switches the widget between a summary panel, a
 * weather-details panel and a snow panel. The commands and mouse-leave handlers share WidgetState,
 * and each button's EButtonState is derived from it so the button of the open panel stays
 * highlighted. UpdateModule is the refresh entry point for the module host, and the outcome of a
 * fetch is reported only through IsLoaded.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;
using Dymbrary.Models;
using Dymbrary.ViewModels;
using Prism.Commands;

namespace Bellabex.Modules.SnowWeather
{
    /// <summary>
    ///     Snow Weather view model definition
    /// </summary>
    [Export]
    public class SnowWeatherViewModel : BaseViewModel, IUpdatableModule<SnowWeatherUpdateParameters>
    {
        private EButtonState _infoButtonState;
        private EButtonState _weatherButtonState;
        private EButtonState _snowButtonState;
        private EButtonState _closeButtonState;
        private bool _isConfigured;
        private bool _isLoaded = true;
        private EWidgetState _widgetState;
        private int _temperature;
        private string _apparentTemperatureHigh;
        private string _imageSource64;
        private string _summary;
        private string _humidity;
        private string _precipitation;
        private string _windSpeed;
        private string _windDirection;
        private string _snowDepthLow;
        private string _snowDepthLast48H;
        private string _snowQuality;
        /// <summary>
        /// Starts empty in the constructor and is replaced, not edited, by RefreshWeather.
        /// </summary>
        private ObservableCollection<MiniForecastViewModel> _miniForecast;
        private string _dayOfWeek;
        private string _month;
        private string _day;
        private string _apparentTemperatureLow;
        private string _snowDepthHigh;
        private string _commGene;

        /// <summary>
        /// Address of the snow feed.
        /// </summary>
        public static string FeedUrl { get; set; } = "http://wcf.tourinsoft.com/Syndication/YOUR_ACCOUNT/YOUR_FEED_ID/Objects?$filter=substringof('YOUR_STATION_ID',STATION)";

        /// <summary>
        /// The four button-state setters notify on every assignment, even when the value is
        /// unchanged, unlike most properties below, which return early on an equal value.
        /// </summary>
        public EButtonState InfoButtonState
        {
            get { return _infoButtonState; }
            set
            {
                _infoButtonState = value;
                OnPropertyChanged("InfoButtonState");
            }
        }

        public EButtonState WeatherButtonState
        {
            get { return _weatherButtonState; }
            set
            {
                _weatherButtonState = value; 
                OnPropertyChanged("WeatherButtonState");
            }
        }

        public EButtonState SnowButtonState
        {
            get { return _snowButtonState; }
            set
            {
                _snowButtonState = value;
                OnPropertyChanged("SnowButtonState");
            }
        }

        public EButtonState CloseButtonState
        {
            get { return _closeButtonState; }
            set
            {
                _closeButtonState = value;
                OnPropertyChanged("CloseButtonState");
            }
        }

        /// <summary>
        /// Starts true, so the widget counts as loaded before any fetch; RefreshWeather sets it
        /// false on any exception and true only after a full success.
        /// </summary>
        public bool IsLoaded
        {
            get { return _isLoaded; }
            set
            {
                _isLoaded = value;
                OnPropertyChanged("IsLoaded");
            }
        }

        public EWidgetState WidgetState
        {
            get { return _widgetState; }
            set
            {
                if (value == _widgetState)
                {
                    return;
                }
                _widgetState = value;
                OnPropertyChanged("WidgetState");
            }
        }

        public string Month
        {
            get { return _month; }
            set
            {
                if (value == _month)
                {
                    return;
                }
                _month = value;
                OnPropertyChanged("Month");
            }
        }

        public string DayOfWeek
        {
            get { return _dayOfWeek; }
            set
            {
                if (value == _dayOfWeek)
                {
                    return;
                }
                _dayOfWeek = value;
                OnPropertyChanged("DayOfWeek");
            }
        }

        public string Day
        {
            get { return _day; }
            set
            {
                if (value == _day)
                {
                    return;
                }
                _day = value;
                OnPropertyChanged("Day");
            }
        }

        /// <summary>
        /// Integer copy of the low-altitude temperature; ApparentTemperatureLow holds the same feed
        /// value as text with a degree sign.
        /// </summary>
        public int Temperature
        {
            get { return _temperature; }
            set
            {
                if (value == _temperature)
                {
                    return;
                }
                _temperature = value;
                OnPropertyChanged("Temperature");
            }
        }

        public string ApparentTemperatureHigh
        {
            get { return _apparentTemperatureHigh; }
            set
            {
                if (value == _apparentTemperatureHigh)
                {
                    return;
                }
                _apparentTemperatureHigh = value;  
                OnPropertyChanged("ApparentTemperatureHigh");
            }
        }
        public string ApparentTemperatureLow
        {
            get { return _apparentTemperatureLow; }
            set
            {
                if (value == _apparentTemperatureLow)
                {
                    return;
                }
                _apparentTemperatureLow = value;
                OnPropertyChanged("ApparentTemperatureLow");
            }
        }
        /// <summary>
        /// Receives the title attribute of the SKIA fragment unchanged.
        /// </summary>
        public string CommGene
        {
            get { return _commGene; }
            set
            {
                if (value == _commGene)
                {
                    return;
                }
                _commGene = value;
                OnPropertyChanged("CommGene");
            }
        }

        /// <summary>
        /// Relative resource path of the 64-pixel icon inside the module assembly; it stays on
        /// unknown.png until a refresh maps a known sky label.
        /// </summary>
        public string ImageSource64
        {
            get { return _imageSource64; }
            set
            {
                if (value == _imageSource64)
                {
                    return;
                }
                _imageSource64 = value;
                OnPropertyChanged("ImageSource64");
            }
        }

        public string Summary
        {
            get { return _summary; }
            set
            {
                if (value == _summary)
                {
                    return;
                }
                _summary = value;
                OnPropertyChanged("Summary");
            }
        }

        public string Humidity
        {
            get { return _humidity; }
            set
            {
                if (value == _humidity)
                {
                    return;
                }
                _humidity = value;
                OnPropertyChanged("Humidity");
            }
        }

        public string Precipitation
        {
            get { return _precipitation; }
            set
            {
                if (value == _precipitation)
                {
                    return;
                }
                _precipitation = value;
                OnPropertyChanged("Precipitation");
            }
        }

        public string WindSpeed
        {
            get { return _windSpeed; }
            set
            {
                if (value == _windSpeed)
                {
                    return;
                }
                _windSpeed = value;
                OnPropertyChanged("WindSpeed");
            }
        }

        public string WindDirection
        {
            get { return _windDirection; }
            set
            {
                if (value == _windDirection)
                {
                    return;
                }
                _windDirection = value;
                OnPropertyChanged("WindDirection");
            }
        }

        public string SnowDepthLow
        {
            get { return _snowDepthLow; }
            set
            {
                if (value == _snowDepthLow)
                {
                    return;
                }
                _snowDepthLow = value;
                OnPropertyChanged("SnowDepthLow");
            }
        }

        public string SnowDepthHigh
        {
            get { return _snowDepthHigh; }
            set
            {
                if (value == _snowDepthHigh)
                {
                    return;
                }
                _snowDepthHigh = value;
                OnPropertyChanged("SnowDepthHigh");
            }
        } 

        /// <summary>
        /// Holds the "&lt;N jours" text derived from the last snowfall date, not a depth in
        /// centimetres.
        /// </summary>
        public string SnowDepthLast48h
        {
            get { return _snowDepthLast48H; }
            set
            {
                if (value == _snowDepthLast48H)
                {
                    return;
                }
                _snowDepthLast48H = value;
                OnPropertyChanged("SnowDepthLast48h");
            }
        }

        public string SnowQuality
        {
            get { return _snowQuality; }
            set
            {
                if (value == _snowQuality)
                {
                    return;
                }
                _snowQuality = value;
                OnPropertyChanged("SnowQuality");
            }
        }

        /// <summary>
        /// The setter always notifies, which is how bindings see each newly built collection.
        /// </summary>
        public ObservableCollection<MiniForecastViewModel> MiniForecast
        {
            get { return _miniForecast; }
            set
            {
                _miniForecast = value;
                OnPropertyChanged("MiniForecast");
            }
        }

        /// <summary>
        /// Each command is a Prism DelegateCommand built without a can-execute delegate, so it is
        /// always enabled and the handlers guard on WidgetState themselves.
        /// </summary>
        public ICommand InformationsCommand { get; set; }

        public ICommand DetailsCommand { get; set; }

        public ICommand SnowCommand { get; set; }

        public ICommand CloseCommand { get; set; }

        public ICommand SnowLeaveCommand { get; set; }
        
        public ICommand DetailsLeaveCommand { get; set; }

        public ICommand LeaveInformationsCommand { get; set; }

        /// <summary>
        /// MEF builds the exported instance through this parameterless constructor. No data is
        /// fetched here, so the view shows defaults (unknown icon, empty forecast) until
        /// RefreshWeather runs.
        /// </summary>
        [ImportingConstructor]
        public SnowWeatherViewModel()
        {
            WidgetState = EWidgetState.WeatherPanel;
            CloseButtonState = EButtonState.Normal;
            WeatherButtonState = EButtonState.Normal;
            InfoButtonState = EButtonState.Normal;
            SnowButtonState = EButtonState.Normal;

            InformationsCommand = new DelegateCommand(OnInformationsCommand);
            DetailsCommand = new DelegateCommand(OnDetailsCommand);
            SnowCommand = new DelegateCommand(OnSnowCommand);
            CloseCommand = new DelegateCommand(OnCloseCommand);
            LeaveInformationsCommand = new DelegateCommand(OnLeaveInformationButton);
            SnowLeaveCommand = new DelegateCommand(OnSnowLeave);
            DetailsLeaveCommand = new DelegateCommand(OnDetailsLeave);
            ImageSource64 = "/Bellabex.Modules.SnowWeather;component/Ressources/icons/64x64/unknown.png";
            _isConfigured = false;
            // Empty rather than null, so a binding has a list to show before the first refresh.
            MiniForecast = new ObservableCollection<MiniForecastViewModel>();
        }

        /// <summary>
        /// Mouse-leave handler of the weather-details button: it keeps MouseOver while its own
        /// panel is open and returns to Normal otherwise. OnSnowLeave applies the same rule to the
        /// snow button.
        /// </summary>
        public void OnDetailsLeave()
        {
            WeatherButtonState = WidgetState == EWidgetState.WeatherDetailsPanel ? EButtonState.MouseOver : EButtonState.Normal;
        }
        
        private void OnSnowLeave()
        {
            SnowButtonState = WidgetState == EWidgetState.SnowPanel ? EButtonState.MouseOver : EButtonState.Normal;
        }

        private void OnLeaveInformationButton()
        {
            // The info button follows the inverse rule: Normal on the summary panel, highlighted
            // while either detail panel is open, because this same button closes them.
            InfoButtonState = WidgetState == EWidgetState.WeatherPanel ? EButtonState.Normal : EButtonState.MouseOver;
        }

        /// <summary>
        /// Returns to the summary panel from any panel; SnowButtonState and WeatherButtonState are
        /// left as they were.
        /// </summary>
        private void OnCloseCommand()
        {
            CloseButtonState = EButtonState.Normal;
            WidgetState = EWidgetState.WeatherPanel;
            InfoButtonState = EButtonState.Normal;
        }

        /// <summary>
        /// Acts only from the weather-details panel; on the summary panel, or with the snow panel
        /// already open, nothing changes. From details it moves the highlight from the weather
        /// button to the snow button.
        /// </summary>
        private void OnSnowCommand()
        {
            if (WidgetState == EWidgetState.WeatherDetailsPanel)
            {
                WidgetState = EWidgetState.SnowPanel;
                WeatherButtonState = EButtonState.Normal;
                SnowButtonState = EButtonState.MouseOver;
            }
        }

        /// <summary>
        /// Mirror of OnSnowCommand: acts only from the snow panel and moves the highlight back to
        /// the weather button.
        /// </summary>
        private void OnDetailsCommand()
        {
            if (WidgetState == EWidgetState.SnowPanel)
            {
                WidgetState = EWidgetState.WeatherDetailsPanel;
                SnowButtonState = EButtonState.Normal;
                WeatherButtonState = EButtonState.MouseOver;
            }
        }

        /// <summary>
        /// Toggle: from the summary panel it opens weather details with that button highlighted;
        /// from either detail panel it does what OnCloseCommand does.
        /// </summary>
        private void OnInformationsCommand()
        {
            if (WidgetState == EWidgetState.WeatherPanel)
            {
                WidgetState = EWidgetState.WeatherDetailsPanel;
                SnowButtonState = EButtonState.Normal;
                WeatherButtonState = EButtonState.MouseOver;
            }
            else
            {
                CloseButtonState = EButtonState.Normal;
                WidgetState = EWidgetState.WeatherPanel;
                InfoButtonState = EButtonState.Normal;
            }
        }

        /// <summary>
        /// Runs synchronously on the calling thread, as XmlReader.Create with a URL downloads the
        /// feed while it is read. Every failure (network error, empty feed, missing element or
        /// attribute dereferenced as null, unparsable date or temperature) lands in the catch;
        /// properties set before the failing step keep their new values, later ones keep those of
        /// the previous refresh.
        /// </summary>
        public void RefreshWeather()
        {
            try
            {
                // OData data-services namespace; the station fields are named under it, so a
                // lookup without it would return null.
                XNamespace ns = "http://schemas.microsoft.com/ado/2007/08/dataservices";
            
                using var xmlReader = XmlReader.Create(FeedUrl);

                var feed = SyndicationFeed.Load(xmlReader);

                // SyndicationFeed.Load has already read the whole document, so the items remain
                // usable after the reader is closed; the using declaration disposes it again when
                // the try block ends.
                xmlReader.Close();

                // Only the first entry is read; an empty feed makes ElementAt throw, which the
                // catch turns into IsLoaded = false.
                var item = feed.Items.ElementAt(0);

                var content = (XmlSyndicationContent)item.Content;

                var x = content.ReadContent<XElement>();

                var dateChute = x.Element(ns + "DATECHUTE");

                var neigeBas = x.Element(ns + "HNEIGEBASHIVER");

                var neigeHaut = x.Element(ns + "HNEIGEHAUTHIVER");
                
                var qualneige = x.Element(ns + "QUALNEIGEHIVER");

                var tempBas = x.Element(ns + "TEMPBASHIVER");

                var tempHaut = x.Element(ns + "TEMPHAUTHIVER");

                var dirVent = x.Element(ns + "DIRVENTHAUTHIVER");

                var vitVent = x.Element(ns + "VITVENTHAUTHIVER");

                var cielHiver = x.Element(ns + "CIELHIVER");

                // The sky field carries an XML fragment as text, so it is parsed a second time and
                // only its title attribute is kept; that French label is what the icon tables
                // match.
                var cielHivXml = XElement.Parse(cielHiver.Value);

                var titleAttr = cielHivXml.Attribute("title");

                var cielJ1Hiver = x.Element(ns + "CIELJ1HIVER");

                var cielJ1HiverXml = XElement.Parse(cielJ1Hiver.Value);

                var titleJ1Attr = cielJ1HiverXml.Attribute("title");

                // Same two-step parse as the sky fields; its title becomes CommGene.
                var skia = x.Element(ns + "SKIA");

                var skiXml = XElement.Parse(skia.Value);

                var skiTitleAttr = skiXml.Attribute("title");

                // Convert.ToDateTime parses with the current culture, so the feed's date text must
                // be in a form that culture accepts.
                DateTime chuteDate = Convert.ToDateTime(dateChute.Value);

                // Days since the last snowfall, rounded up. Example: a fall 3.5 days ago gives the
                // text "<4 jours".
                TimeSpan diff = DateTime.Now - chuteDate;
                
                CommGene = skiTitleAttr.Value;

                ImageSource64 = GetImagePath64ByIconName(titleAttr.Value);
                
                // int.Parse accepts only an integer, so "-2.5" throws FormatException after
                // CommGene and ImageSource64 were updated but before any later field.
                Temperature = int.Parse(tempBas.Value);

                // Raw feed text plus a unit with no numeric check; an empty element yields just
                // "°".
                ApparentTemperatureLow = tempBas.Value + "°";

                ApparentTemperatureHigh = tempHaut.Value + "°";

                WindDirection = dirVent.Value;

                WindSpeed = vitVent.Value + "km/h";

                SnowDepthLow = neigeBas.Value + "cm";

                SnowDepthHigh = neigeHaut.Value + "cm";

                SnowQuality = qualneige.Value;

                // Ceiling also turns a fall 0.2 days old into "<1 jours"; the value comes from
                // DATECHUTE alone.
                SnowDepthLast48h = "<" + Math.Ceiling(diff.TotalDays) + " jours";

                //* MiniForecast
                var time = DateTime.Now.AddDays(1);

                // Long day name and month name in the current culture, upper-cased.
                var dow = time.ToString("dddd", CultureInfo.CurrentCulture).ToUpper();
                // The trailing space makes "d " a custom format (day of month, no leading zero)
                // rather than the standard short-date "d"; Trim removes the space. Example: a
                // Thursday 5 March under an English culture gives "THURSDAY 5 MARCH".
                var d = time.ToString("d ", CultureInfo.CurrentCulture).Trim();
                var m = time.ToString("MMMM", CultureInfo.CurrentCulture).ToUpper();

                var dateToDisplay = dow + " " + d + " " + m;

                // A fresh one-item list for the next day only, with the 32-pixel icon taken from
                // the CIELJ1HIVER title; its Temperature is left unset.
                MiniForecast = new ObservableCollection<MiniForecastViewModel>
                {
                    new MiniForecastViewModel
                    {
                        Date = "J+1 : " + dateToDisplay,
                        Icon = GetImagePath32ByIconName(titleJ1Attr.Value)
                    }
                };

                // Set last, so it becomes true only when every step above succeeded.
                IsLoaded = true;
            }
            catch (Exception e)
            {
                IsLoaded = false;
            }
        }

        /// <summary>
        /// Exact, case- and accent-sensitive match of a sky label to a 64-pixel icon. Several
        /// labels share an icon ("Nuageux" and "Couvert" both give cloudy.png), and any unlisted
        /// label, including one with extra spaces, gives unknown.png.
        /// </summary>
        private string GetImagePath64ByIconName(string iconName)
        {
            switch (iconName)
            {
                case "Soleil":
                   return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/64x64/clear-day.png";
                case "clear-night":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/64x64/clear-night.png";
                case "Pluie":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/64x64/rain.png";
                case "Chutes de neige":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/64x64/snow.png";
                case "Couvert et neige fondue":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/64x64/sleet.png";
                case "wind":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/64x64/wind.png";
                case "Brumeux":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/64x64/fog.png";
                case "Nuageux":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/64x64/cloudy.png";
                case "Couvert":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/64x64/cloudy.png";
                case "Légèrement nuageux":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/64x64/partly-cloud-day.png";
                case "Couvert et éclaircies":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/64x64/partly-cloud-day.png"; 
                case "partly-cloudy-night":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/64x64/partly-cloud-night.png";
                default:
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/64x64/unknown.png";
            }
        }

        /// <summary>
        /// Same label table pointing into the 32x32 folder; a label added to one table needs adding
        /// to the other to keep both icon sizes in step.
        /// </summary>
        private string GetImagePath32ByIconName(string iconName)
        {
            switch (iconName)
            {
                case "Soleil":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/32x32/clear-day.png";
                case "clear-night":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/32x32/clear-night.png";
                case "Pluie":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/32x32/rain.png";
                case "Chutes de neige":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/32x32/snow.png";
                case "Couvert et neige fondue":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/32x32/sleet.png";
                case "wind":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/32x32/wind.png";
                case "Brumeux":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/32x32/fog.png";
                case "Nuageux":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/32x32/cloudy.png";
                case "Couvert":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/32x32/cloudy.png";
                case "Légèrement nuageux":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/32x32/partly-cloud-day.png";
                case "Couvert et éclaircies":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/32x32/partly-cloud-day.png";
                case "partly-cloudy-night":
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/32x32/partly-cloud-night.png";
                default:
                    return "/Bellabex.Modules.SnowWeather;component/Ressources/icons/32x32/unknown.png";
            }
        }

        /// <summary>
        /// Updates the module.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public UpdateError UpdateModule(SnowWeatherUpdateParameters args = null)
        {
            // args is not read, and the returned UpdateError is built the same way after success
            // or failure; callers learn the outcome only from IsLoaded.
            RefreshWeather();
            return new UpdateError();
        }
    }
}
