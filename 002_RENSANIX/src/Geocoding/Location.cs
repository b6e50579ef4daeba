namespace Geocoding
{
    /// <summary>
    /// A point given by latitude and longitude.
    /// </summary>
    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
