namespace Geocoding
{
    /// <summary>
    /// A geocoded address; the geocoder interfaces only pass it around as a type.
    /// </summary>
    public abstract class Address
    {
    }
}
