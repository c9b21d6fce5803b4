/*
 * Data holder for a contact shown on the map: an id, a name, optional coordinates, address lines,
 * phone, website and email.
 */
namespace Bellabex.Modules.BingMap {
    public class MapContactViewModel {
        public int Id { get; set; }
        public string Name { get; set; }
        
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        
        /// <summary>
        /// Returns null unless both coordinates are set, so a latitude of 45.3 with a null
        /// longitude gives no location. Each read builds a new Location.
        /// </summary>
        public MapControl.Location Location {
            get {
                if (Latitude == null || Longitude == null) {
                    return null;
                }
                return new MapControl.Location((double)Latitude, (double)Longitude);
            }
        }
        
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        
        public string Phone { get; set; }
        public string Website { get; set; }
        public string Email { get; set; }
    }
}
