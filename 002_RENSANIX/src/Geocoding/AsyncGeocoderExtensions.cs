/*
 * Lets an IAsyncGeocoder reverse-geocode a Location object, with or without a cancellation token,
 * by forwarding its latitude and longitude to the geocoder's coordinate overloads.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Geocoding
{
    public static class AsyncGeocoderExtensions
    {
        public static Task<IEnumerable<Address>> ReverseGeocodeAsync(this IAsyncGeocoder geoCoder, Location location)
        {
            // A null location throws here, before geoCoder is used; a null geoCoder fails instead
            // on the forwarding call.
            if (location == null)
                throw new ArgumentNullException("location");

            return geoCoder.ReverseGeocodeAsync(location.Latitude, location.Longitude);
        }

        public static Task<IEnumerable<Address>> ReverseGeocodeAsync(this IAsyncGeocoder geoCoder, Location location, System.Threading.CancellationToken cancellationToken)
        {
            if (location == null)
                throw new ArgumentNullException("location");

            return geoCoder.ReverseGeocodeAsync(location.Latitude, location.Longitude, cancellationToken);
        }
    }
}
