/*
 * Implements IGeocoder on Android, but only the single-string Geocode does any work. It awaits the
 * platform geocoder for at most one match and returns that match's latitude and longitude as a
 * tuple.
 */
using Geocoding;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelriDor
{
    /// <summary>
    /// Geocode(address) asks Android's geocoder; every other member returns null.
    /// </summary>
    public class Geocoder_Android : IGeocoder
    {
        public Geocoder_Android()
        {
        }

        public async Task<Tuple<double, double>> Geocode(string address)
        {
            // (-1, -1) means not found, as the caller expects.
            var addresses = await new Android.Locations.Geocoder(Android.App.Application.Context).GetFromLocationNameAsync(address, 1);
            // The null-conditional covers a null list, and FirstOrDefault covers an empty one;
            // both lead to the not-found tuple.
            var first = addresses?.FirstOrDefault();
            return first == null ? Tuple.Create(-1d, -1d) : Tuple.Create(first.Latitude, first.Longitude);
        }

        public Task<Tuple<double, double>> Geocode(string street, string city, string state, string postalCode, string country)
        {
            return null;
        }

        public IEnumerable<Address> ReverseGeocode(Location location)
        {
            return null;
        }

        public IEnumerable<Address> ReverseGeocode(double latitude, double longitude)
        {
            return null;
        }
    }
}
