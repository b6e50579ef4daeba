using System;

namespace Geocoding.Microsoft
{
    /// <summary>
    /// The exception that is thrown when an error occurs during a Bing geocoding request.
    /// </summary>
    public class BingGeocodingException : Exception
    {
        /// <summary>
        /// Every instance has this same fixed message; the actual cause is carried only in
        /// InnerException, so callers must inspect that for details.
        /// </summary>
        private const string defaultMessage = "There was an error processing the geocoding request. " +
                                              "See InnerException for more information.";

        /// <summary>
        /// Initializes a new instance of the <see cref="BingGeocodingException" /> class with the specified inner exception.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public BingGeocodingException(Exception innerException)
            : base(defaultMessage, innerException)
        { }
    }
}
