using System;
using System.Collections.Generic;

namespace Geocoding
{
    /// <summary>
    /// Represents a result from a <see cref="IGeocoder"/>.
    /// </summary>
    public class ResultItem
    {
        /// <summary>
        /// Both fields are non-null once the object is constructed, because the setters reject
        /// null.
        /// </summary>
        Address input;
        IEnumerable<Address> output;

        /// <summary>
        /// Initializes a new instance of the ResultItem class.
        /// </summary>
        public ResultItem(Address request, IEnumerable<Address> response)
        {
            // Passing a null request or response here throws ArgumentNullException.
            Request = request;
            Response = response;
        }

        /// <summary>
        /// The input or request that generated the <see cref="ResultItem.Response"/>.
        /// </summary>
        public Address Request { set
            {
                if (value == null) throw new ArgumentNullException("Input");
                input = value;
            }
            get { return input; }
        }

        /// <summary>
        /// The <see cref="Address"/>(s) as a result of a response.
        /// </summary>
        public IEnumerable<Address> Response
        {
            set
            {
                // An empty sequence is accepted; only null is rejected.
                if (value == null) throw new ArgumentNullException("Response");
                output = value;
            }
            get { return output; }
        }
    }
}
