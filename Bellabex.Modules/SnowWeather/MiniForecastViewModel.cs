/*
 * Holds one entry of the widget's short forecast list: a date label, an icon resource path and a
 * temperature text, each raising a change notification for bindings. The snow weather view model
 * fills these and swaps in a whole new list on every successful refresh.
 */
using Dymbrary.ViewModels;

namespace Bellabex.Modules.SnowWeather
{
    /// <summary>
    ///     Micro forecast view model definition
    /// </summary>
    public class MiniForecastViewModel : BaseViewModel
    {
        private string _icon;
        private string _date;
        private string _temperature;

        public string Icon
        {
            get { return _icon; } 
            set
            {
                // Ordinal string equality, so assigning the same text again, or null over null,
                // raises no notification.
                if (value == _icon)
                {
                    return;
                }

                _icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public string Date
        {
            get { return _date; } 
            set
            {
                if (value == _date)
                {
                    return;
                }

                _date = value;
                OnPropertyChanged("Date");
            }
        }

        public string Temperature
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
    }
}
