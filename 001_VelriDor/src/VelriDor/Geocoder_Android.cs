using Geocoding;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VelriDor
{
    /// <summary>
    /// Every member returns null. Callers get a null Task or list instead of a result, so awaiting
    /// Geocode throws.
    /// </summary>
    public class Geocoder_Android : IGeocoder
    {
        public Geocoder_Android()
        {
        }

        public Task<Tuple<double, double>> Geocode(string address)
        {
            return null;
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
