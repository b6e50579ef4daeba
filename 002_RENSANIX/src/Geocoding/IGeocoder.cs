namespace Geocoding
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// A geocoder that supports the most common geocoding operations.
    /// </summary>
    public interface IGeocoder
    {
        /// <summary>
        /// Asynchronously geocodes the specified address, returning possible locations.
        /// </summary>
        /// <param name="address">The street address.</param>
        /// <returns>Possible coordinates for the address or an empty set if no location matching the 
        /// address could be found.</returns>
        Task<Tuple<double, double>> Geocode(string address);

        /// <summary>
        /// Asynchronously geocodes the specified address, returning possible locations.
        /// </summary>
        /// <param name="street">The street.</param>
        /// <param name="city">The city.</param>
        /// <param name="state">The state.</param>
        /// <param name="postalCode">The postalCode.</param>
        /// <param name="country">The country.</param>
        /// <returns>Possible coordinates for the address or an empty set if no location matching the 
        /// address could be found.</returns>
        Task<Tuple<double, double>> Geocode(string street, string city, string state, string postalCode, string country);

        /// <summary>Reverse geocodes a location, returning possible addresses.</summary>
        /// <param name="location">The location details.</param>
        /// <returns>Possible addresses.</returns>
        IEnumerable<Address> ReverseGeocode(Location location);

        /// <summary>Reverse geocodes the specified location, returning possible addresses.</summary>
        /// <param name="latitude">The latitude of the location.</param>
        /// <param name="longitude">The longitude of the location.</param>
        /// <returns>Possible addresses.</returns>
        IEnumerable<Address> ReverseGeocode(double latitude, double longitude);
    }
}
