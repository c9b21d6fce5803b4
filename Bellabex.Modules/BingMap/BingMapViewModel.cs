/*
 * Holds the map's view state (centre, zoom level and a collection of product pins) and raises a
 * change notification from each setter so bound views follow it. Reset and Initialize do the same
 * thing: they put the centre and zoom back to the fixed starting values. ProductPins is one
 * collection instance for the object's whole life, so callers change its contents rather than
 * replacing it.
 */
using System.Collections.ObjectModel;
using MapControl;
using Dymbrary.ViewModels;

namespace Bellabex.Modules.BingMap {
    public class BingMapViewModel : BaseViewModel {
        public static readonly double STARTING_ZOOM = 10;
        public static readonly Location STARTING_LOCATION = new Location(45.290814, 5.288467);
        
        private readonly ObservableCollection<ThumbnailViewModel> _mProductPins = new ObservableCollection<ThumbnailViewModel>();
        public ObservableCollection<ThumbnailViewModel> ProductPins { get { return _mProductPins; } }
        
        private Location _center;
        public Location Center {
            get { return _center; }
            set { _center = value; OnPropertyChanged("Center"); }
        }
        
        private double _zoomLevel;
        public double ZoomLevel {
            get { return _zoomLevel; }
            set { _zoomLevel = value; OnPropertyChanged("ZoomLevel"); }
        }
        
        public void Reset() {
            // A new Location is built from the coordinates so that Center never refers to the
            // shared static STARTING_LOCATION instance.
            Center = new Location(STARTING_LOCATION.Latitude, STARTING_LOCATION.Longitude);
            ZoomLevel = STARTING_ZOOM;
        }
        
        public void Initialize() {
            Center = new Location(STARTING_LOCATION.Latitude, STARTING_LOCATION.Longitude);
            ZoomLevel = STARTING_ZOOM;
        }
    }
}
