/*
 * Turns a set of map contacts into numbered, colored marker view models and tracks which one is
 * selected. The constructor builds the markers, selects the first one and takes its location.
 * After that, selection changes either through a marker's own SelectionCommand, which also updates
 * every marker's state, or through OnSelectionChange, which looks a marker up by contact id and
 * sets only SelectedMapContactViewModel. LockCommand and UnlockCommand toggle IsLockVisible.
 */
namespace Bellabex.Modules.Dysplay.ProductSheet
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using Dymbrary.Localization;
    using Dymbrary.ViewModels;
    using MapControl;
    using Prism.Commands;
    using System.Windows.Media;
    using System.Windows;

    public class MapViewModel : BaseViewModel, IDysplayModule
    {
        public ICommand OnSelectionChange { get; set; }

        /// <summary>
        /// Assigned once in the constructor, without change notification. With no contacts it keeps
        /// its default value.
        /// </summary>
        public Location Location { get; set; }

        private MarkerViewModel _selectedMapContactViewModel;

        public MarkerViewModel SelectedMapContactViewModel
        {
            get { return _selectedMapContactViewModel; }
            set
            {
                _selectedMapContactViewModel = value;
                OnPropertyChanged("SelectedMapContactViewModel");
            }
        }

        private ObservableCollection<MarkerViewModel> _markers;

        public ObservableCollection<MarkerViewModel> Markers
        {
            get { return _markers; }
            // Raises no change notification, but the selection commands read the _markers field
            // when they run, so they act on whichever collection is current.
            set
            {
                _markers = value;
            }
        }

        private bool _isLockVisible;

        public bool IsLockVisible
        {
            get { return _isLockVisible; }
            set { _isLockVisible = value; OnPropertyChanged("IsLockVisible"); }
        }


        private int _defaultZoom;

        public int DefaultZoom
        {
            get
            {
                return _defaultZoom;
            }
            set
            {
                _defaultZoom = value;
                OnPropertyChanged("DefaultZoom");
            }
        }

        #region IDysplayModule Members

        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        private StreamGeometry _icon;
        public StreamGeometry Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
                OnPropertyChanged("Icon");
            }
        }

        #endregion

        public ICommand UnlockCommand { get; set; }

        public ICommand LockCommand { get; set; }

        public MapViewModel(ICollection<MapContact> mapContacts, int defaultZoom, Brush categoryColor)
        {
            IsLockVisible = true;
            DefaultZoom = defaultZoom;
            Markers = new ObservableCollection<MarkerViewModel>();
            OnSelectionChange = new DelegateCommand<int?>(SelectContact);
            if (mapContacts != null && mapContacts.Count > 0)
            {
                // Copied to a list for indexing. Marker order and numbering follow the
                // collection's enumeration order.
                var mapContactsList = mapContacts.ToList();
                var size = mapContactsList.Count;
                for (int i = 0; i < size; i++)
                {
                    // Id is a one-based display number, so three contacts get 1, 2 and 3. It is
                    // separate from the contact's MapContactId, which SelectContact matches.
                    var markerViewmodel = new MarkerViewModel
                    {
                        Contact = mapContactsList[i],
                        Id = i + 1,
                        MarkerColor = categoryColor
                    };
                    // markerViewmodel is declared inside the loop, so each lambda captures its own
                    // marker. Resetting all markers first leaves exactly one in the Selected
                    // state.
                    markerViewmodel.SelectionCommand = new DelegateCommand(() =>
                    {
                        SelectedMapContactViewModel = markerViewmodel;
                        foreach (var marker in _markers)
                        {
                            marker.MapMarkerState = EMarkerState.Normal;
                        }
                        markerViewmodel.MapMarkerState = EMarkerState.Selected;
                    });
                    Markers.Add(markerViewmodel);
                }
                // Only reached with at least one contact, so Markers[0] exists. With none, nothing
                // is selected.
                SelectedMapContactViewModel = Markers[0];
                SelectedMapContactViewModel.MapMarkerState = EMarkerState.Selected;
                Location = SelectedMapContactViewModel.Contact.Location;
            }
            Name = Dysplay.Modules_Map;
            Icon = Application.Current.FindResource(new ComponentResourceKey(typeof(MapView), "MapMenuIcon")) as StreamGeometry;
            ResourceManagerService.LocaleChanged += OnLocaleChanged;
            UnlockCommand = new DelegateCommand(() => { IsLockVisible = false; });
            LockCommand = new DelegateCommand(() => { IsLockVisible = true; });
        }

        private void OnLocaleChanged(object s, LocaleChangedEventArgs e)
        {
            Name = Dysplay.Modules_Map;
        }

        private void MapUnlock()
        {
            IsLockVisible = false;
        }

        /// <summary>
        /// Matches on Contact.MapContactId, not on Id: an argument of 7 finds the first marker
        /// whose contact id is 7, while null or no match clears the selection. Marker states are
        /// left as they were.
        /// </summary>
        void SelectContact(int? selectedItemId)
        {
            SelectedMapContactViewModel = Markers.ToList().Find(model => (model.Contact.MapContactId == selectedItemId) && (selectedItemId != null));
        }
    }
}
