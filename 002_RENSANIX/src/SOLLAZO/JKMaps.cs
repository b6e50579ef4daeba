/*
 * Geocodes a free-text address through the Google Maps geocoding web service and models the JSON
 * it returns. The root holds results and status, and each Result exposes only geometry.location
 * with lat and lng; the viewport and address component classes are not reachable from the root.
 * JKMaps sends the same request along two paths: one returns the whole deserialized root, the
 * other reduces it to a Position from the first result. Both catch every exception, log it through
 * JKTools.JKLog and return null.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;
using System.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SOLLAZO
{
    /// <summary>
    /// Property names are kept exactly as the JSON field names so Json.NET binds them without
    /// attributes.
    /// </summary>
    public class AddressComponent
    {
        public string long_name { get; set; }
        public string short_name { get; set; }
        public List<string> types { get; set; }
    }

    /// <summary>
    /// This Location is the JSON lat/lng shape, separate from Geocoding.Location used by the
    /// reverse-geocode extensions.
    /// </summary>
    public class Location
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Northeast
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Southwest
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Viewport
    {
        public Northeast northeast { get; set; }
        public Southwest southwest { get; set; }
    }

    public class Geometry
    {
        public Location location { get; set; }
    }

    public class Result
    {
        public Geometry geometry { get; set; }
    }

    public class GoogleMapsJsonRootObject
    {
        public List<Result> results { get; set; }
        public string status { get; set; }
    }

    public static class JKMaps
    {
        /// <summary>
        /// Returns the deserialized root on a 2xx response and logs the raw JSON first. It returns
        /// null when the status is not successful or any step throws.
        /// </summary>
        public static async Task<GoogleMapsJsonRootObject> JKGetLocationAsGoogleMapsJsonRootObject(string address)
        {
            // The address is percent-encoded; for example, "Main St 5" becomes "Main%20St%205".
            address = Uri.EscapeDataString(address);

            string theUrl = "http://maps.googleapis.com/maps/api/geocode/json?sensor=true&address=";

            try
            {
                // A new HttpClient is made per call and disposed when the block ends, also when an
                // exception leaves it.
                using (var httpClient = new HttpClient())
                {
                    var jsonResponse = await httpClient.GetAsync(theUrl + address).ConfigureAwait(false);
                    // A non-success status falls through without a log and reaches the final
                    // return null.
                    if (jsonResponse.IsSuccessStatusCode == true)
                    {
                        var json = await jsonResponse.Content.ReadAsStringAsync();
                        JKTools.JKLog("Json: " + json);
                        return JsonConvert.DeserializeObject<GoogleMapsJsonRootObject>(json);
                    }
                }
            }
            catch (Exception e)
            {
                JKTools.JKLog("SOLLAZO#198# JKGetLocationAsGoogleMapsJsonRootObject " + e.Message);
            }

            return null;
        }

        /// <summary>
        /// Sends the same request but keeps only the first result's coordinates. Position stays
        /// null when the call throws, the status is not 2xx or results is empty.
        /// </summary>
        public static async Task<Position> JKGetLocation(string address)
        {
            address = Uri.EscapeDataString(address);
            Position position = null;

            string theUrl = "http://maps.googleapis.com/maps/api/geocode/json?sensor=true&address=";

            try
            {
                using (var httpClient = new HttpClient())
                {
                    var jsonResponse = await httpClient.GetAsync(theUrl + address).ConfigureAwait(false);
                    if (jsonResponse.IsSuccessStatusCode == true)
                    {
                        var json = await jsonResponse.Content.ReadAsStringAsync();
                        var root = JsonConvert.DeserializeObject<GoogleMapsJsonRootObject>(json);
                        // If the JSON has no results array, Count throws; the catch below handles
                        // it, so the caller still gets null. With three results, only the first
                        // one's lat and lng are used.
                        if (root != null && root.results.Count > 0)
                        {
                            position = new Position();
                            position.Latitude = root.results.First().geometry.location.lat;
                            position.Longitude = root.results.First().geometry.location.lng;
                        }
                    }
                    else
                    {
                        // Concatenating the response object logs its ToString text, which includes
                        // the status code.
                        JKTools.JKLog("SOLLAZO#198c# Error JKGetLocation " + jsonResponse);
                    }
                }
            }
            catch (Exception e)
            {
                JKTools.JKLog("SOLLAZO#198b# JKGetLocationAsGoogleMapsJsonRootObject " + e.Message);
            }
            return position;
        }
    }
}
