/*
 * Holds one day's weather as display strings plus two gradient colours, raising a change
 * notification on every property set so bound views update. WeatherViewModel fills one instance
 * for the current conditions and one for each forecast day. GetIndexFromDay maps the DayOfWeek
 * text back to a weekday index in the culture held by CurrentCulture.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows.Media;
using Dymbrary.Localization;
using Dymbrary.ViewModels;

namespace Bellabex.Modules.Weather
{
    public class WeatherModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// These "No Data" defaults remain only where neither the constructor nor the creator sets
        /// a value; the constructor replaces City, Condition, DayOfWeek, Low, High and TempC.
        /// </summary>
        private string _city = "No Data";
        /// <summary>
        /// Overwritten straight away by the constructor's DayOfWeek assignment.
        /// </summary>
        private string _dayOfWeek = DateTime.Now.DayOfWeek.ToString();
        private string _condition = "No Data";
        private string _tempF = "No Data";
        private string _tempC = "No Data";
        private string _humidity = "No Data";
        private string _wind = "No Data";
        private string _high = "No Data";
        private string _low = "No Data";
        /// <summary>
        /// Gradient ends set by WeatherViewModel.SetWeather from a condition code; codes it does
        /// not list leave them untouched.
        /// </summary>
        private Color _startColor;
        private Color _endColor;

        private string _icon;
        private string _direction;
        private string _chill;
        private string _pressure;
        private string _conditionCode;

        #endregion

        #region Properties

        public string City
        {
            get { return _city; }
            // The setter stores and notifies without comparing, so assigning an equal value still
            // raises PropertyChanged. Every property below follows the same pattern.
            set
            {
                _city = value;
                OnPropertyChanged(() => City);
            }
        }

        public string Condition
        {
            get { return _condition; }
            set
            {
                _condition = value;
                OnPropertyChanged(() => Condition);
            }
        }

        public string TempF
        {
            get { return _tempF; }
            set
            {
                _tempF = value;
                OnPropertyChanged(() => TempF);
            }
        }

        public string TempC
        {
            get { return _tempC; }
            set
            {
                _tempC = value;
                OnPropertyChanged(() => TempC);
            }
        }

        public string Humidity
        {
            get { return _humidity; }
            set
            {
                _humidity = value;
                OnPropertyChanged(() => Humidity);
            }
        }

        public string Wind
        {
            get { return _wind; }
            set
            {
                _wind = value;
                OnPropertyChanged(() => Wind);
            }
        }

        public string High
        {
            get { return _high; }
            set
            {
                _high = value;
                OnPropertyChanged(() => High);
            }
        }

        public string Low
        {
            get { return _low; }
            set
            {
                _low = value;
                OnPropertyChanged(() => Low);
            }
        }

        public string DayOfWeek
        {
            get { return _dayOfWeek; }
            set
            {
                _dayOfWeek = value;
                OnPropertyChanged(() => DayOfWeek);
            }
        }

        public string Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                OnPropertyChanged(() => Icon);
            }
        }

        public string Direction
        {
            get { return _direction; }
            set
            {
                _direction = value;
                OnPropertyChanged(() => Direction);
            }
        }

        public string Chill
        {
            get { return _chill; }
            set
            {
                _chill = value;
                OnPropertyChanged(() => Chill);
            }
        }

        public string Pressure
        {
            get { return _pressure; }
            set
            {
                _pressure = value;
                OnPropertyChanged(() => Pressure);
            }
        }

        public string ConditionCode
        {
            get { return _conditionCode; }
            set
            {
                _conditionCode = value;
                OnPropertyChanged(() => ConditionCode);
            }
        }

        public Color StartColor
        {
            get { return _startColor; }
            set
            {
                _startColor = value;
                OnPropertyChanged(() => StartColor);
            }
        }

        public Color EndColor
        {
            get { return _endColor; }
            set
            {
                _endColor = value;
                OnPropertyChanged(() => EndColor);
            }
        }

        #endregion

        /// <summary>
        /// Sample values, set through the notifying setters; object initializers run after
        /// construction and override them.
        /// </summary>
        public WeatherModel()
        {
            City = "Lyon";
            Condition = "Ensoleillé";
            DayOfWeek = "LUN";
            Low = "9°";
            High = "12°";
            TempC = "12°";
        }

        public int GetIndexFromDay()
        {
            // Requires CurrentCulture to be set, since its Name selects the CultureInfo.
            var cultureInfo = CultureInfo.GetCultureInfo(CurrentCulture.Name);

            // AbbreviatedDayNames starts at Sunday, so the result follows DayOfWeek numbering. The
            // first name containing the lowercased text wins: with a culture whose Monday
            // abbreviation contains "lun", a DayOfWeek of "LUN" lowercases to "lun", matches at
            // index 1, and 1 is returned.
            for (int i = 0; i < cultureInfo.DateTimeFormat.AbbreviatedDayNames.Length; ++i)
            {
                if (cultureInfo.DateTimeFormat.AbbreviatedDayNames[i].ToLower().Contains(DayOfWeek.ToLower()))
                    return i;
            }
            // No abbreviation contains the text, for example when DayOfWeek holds a full day name
            // longer than the abbreviation.
            return -1;
        }


        /// <summary>
        /// Locale of the owning view model; it is set on forecast rows when they are created and
        /// again on each locale change.
        /// </summary>
        public Locale CurrentCulture { get; set; }
    }
}
