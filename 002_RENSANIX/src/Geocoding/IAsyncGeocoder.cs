namespace Geocoding
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// A geocoder that supports asynchronous operations.
    /// </summary>
    public interface IAsyncGeocoder
    {
        /// <summary>Asynchronously geocodes the specified address, returning possible locations.</summary>
        /// <param name="address">The address to geocode.</param>
        /// <returns>Possible locations for the address or an empty set if no location matching the 
        /// address could be found.</returns>
        Task<IEnumerable<Address>> GeocodeAsync(string address);

        /// <summary>Asynchronously geocodes the specified address, returning possible locations.</summary>
        /// <param name="address">The address to geocode.</param>
        /// <param name="cancellationToken">A token for cancelling the asynchronous task.</param>
        /// <returns>Possible locations for the address or an empty set if no location matching the 
        /// address could be found.</returns>
        Task<IEnumerable<Address>> GeocodeAsync(string address, CancellationToken cancellationToken);

        /// <summary>
        /// Asynchronously geocodes the specified address, returning possible locations.
        /// </summary>
        /// <param name="street">The street.</param>
        /// <param name="city">The city.</param>
        /// <param name="state">The state.</param>
        /// <param name="postalCode">The postalCode.</param>
        /// <param name="country">The country.</param>
        /// <returns>Possible locations for the address or an empty set if no location matching the 
        /// address could be found.</returns>
        Task<IEnumerable<Address>> GeocodeAsync(
            string street,
            string city,
            string state,
            string postalCode,
            string country);

        /// <summary>
        /// Asynchronously geocodes the specified address, returning possible locations.
        /// </summary>
        /// <param name="street">The street.</param>
        /// <param name="city">The city.</param>
        /// <param name="state">The state.</param>
        /// <param name="postalCode">The postalCode.</param>
        /// <param name="country">The country.</param>
        /// <param name="cancellationToken">A token for cancelling the asynchronous task.</param>
        /// <returns>Possible locations for the address or an empty set if no location matching the 
        /// address could be found.</returns>
        Task<IEnumerable<Address>> GeocodeAsync(
            string street,
            string city,
            string state,
            string postalCode,
            string country,
            CancellationToken cancellationToken);

        /// <summary>
        /// Asynchronously reverse geocodes the specified location, returning possible addresses.
        /// </summary>
        /// <param name="latitude">The position latitude.</param>
        /// <param name="longitude">The position longitude.</param>
        /// <returns>Possible locations for the address or an empty set if no location matching the 
        /// address could be found.</returns>
        Task<IEnumerable<Address>> ReverseGeocodeAsync(double latitude, double longitude);

        /// <summary>Asynchronously reverse geocodes the specified location, returning possible addresses.</summary>
        /// <param name="latitude">The position latitude.</param>
        /// <param name="longitude">The position longitude.</param>
        /// <param name="cancellationToken">A token for cancelling the asynchronous task.</param>
        /// <returns>Possible locations for the address or an empty set if no location matching the 
        /// address could be found.</returns>
        Task<IEnumerable<Address>> ReverseGeocodeAsync(double latitude, double longitude, CancellationToken cancellationToken);
    }
}
