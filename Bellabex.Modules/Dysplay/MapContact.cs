/*
 * Contact record with optional coordinates, address details, IsPrimary and ShowOnMiniMap flags,
 * and a Location derived from the coordinates.
 */
using MapControl;

namespace Bellabex.Modules.Dysplay{
    public class MapContact{
        public int MapContactId { get; set; }
        public string Name { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string Phone { get; set; }
        public string Website { get; set; }
        public string Email { get; set; }
        public bool IsPrimary { get; set; }
        public bool ShowOnMiniMap { get; set; }

        /// <summary>
        /// Null when either coordinate is missing. Otherwise a new Location is created on every
        /// read, so two reads give separate instances.
        /// </summary>
        public Location Location{
            get{
                if (Latitude == null || Longitude == null)
                    return null;
                return new Location((double)Latitude, (double)Longitude);
            }
        }
    }
}
