namespace Geocoding
{
    using System.Collections.Generic;

    /// <summary>
    /// A geocoder that supports batch operations.
    /// </summary>
    public interface IBatchGeocoder
    {
        /// <summary>Geocodes multiple addresses at once.</summary>
        /// <param name="addresses">The addresses to geocode.</param>
        /// <returns>All possible matching results.</returns>
        IEnumerable<ResultItem> Geocode(IEnumerable<string> addresses);

        /// <summary>Reverse geocodes multiple locations at once.</summary>
        /// <param name="locations">The locations to reverse geocode.</param>
        /// <returns>All possible matching results.</returns>
        IEnumerable<ResultItem> ReverseGeocode(IEnumerable<Location> locations);
    }
}
