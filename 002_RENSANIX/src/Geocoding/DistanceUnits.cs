namespace Geocoding
{
    /// <summary>
    /// Specifies the measurement for geographical distances.
    /// </summary>
    public enum DistanceUnits
    {
        /// <summary>
        /// The mile.
        /// </summary>
        Miles,

        /// <summary>
        /// The kilometer.
        /// </summary>
        Kilometers
    }
}
