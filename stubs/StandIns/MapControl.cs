// Stand-in for XAML Map Control's MapControl.Location, which the package registry does not serve.
namespace MapControl
{
    /// <summary>
    /// A geographic position in degrees.
    /// </summary>
    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
