/*
 * View model for one map marker. It holds the contact the marker stands for, an id, a marker
 * state, an id-visibility flag and a colour brush. Each of these setters raises a property-change
 * notification, even when the value is unchanged, so bindings refresh. SelectionCommand is a plain
 * auto-property with no notification, so a view only sees the command that is set before it binds.
 */
using System;
using System.Windows.Input;
using Dymbrary.ViewModels;
using System.Windows.Media;
namespace Bellabex.Modules.Dysplay
{
    public class MarkerViewModel : BaseViewModel
    {
        public ICommand SelectionCommand { get; set; }
        private EMarkerState _mapMarkerState;
        private int _id;
        private MapContact _mapContact;
        private bool _isIdVisible;
        private Brush _markerColor;

        /// <summary>
        /// The id label starts out visible. The state, id, contact and colour keep their default
        /// values until they are set.
        /// </summary>
        public MarkerViewModel()
        {
            _isIdVisible = true;
        }

        public MapContact Contact
        {
            get { return _mapContact; }
            set
            {
                _mapContact = value;
                OnPropertyChanged("Contact");
            }
        }

        public int Id
        {
            get
            {
                // Every read of Id writes a line to the console.
                Console.WriteLine("retour du id " + _id);
                return _id;
            }
            set
            {
                // This logs the value held before the assignment, not the new one.
                Console.WriteLine("assignation du id " + _id);
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        public EMarkerState MapMarkerState
        {
            get
            {
                return _mapMarkerState;
            }
            set
            {
                _mapMarkerState = value;
                OnPropertyChanged("MapMarkerState");
            }
        }

        public bool IsIdVisible
        {
            get
            {
                return _isIdVisible;
            }
            set
            {
                _isIdVisible = value;
                OnPropertyChanged("IsIdVisible");
            }
        }

        public Brush MarkerColor
        {
            get
            {
                return _markerColor;
            }
            set
            {
                _markerColor = value;
                OnPropertyChanged("MarkerColor");
            }
        }
    }
}
