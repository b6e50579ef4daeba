using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Geocoding
{
    /// <summary>
    /// Provides a series of useful extensions for <see cref="ICollection{T}"/>, <see cref="IEnumerable{T}"/>
    /// and other default .net types.
    /// </summary>
    public static class Extensions
    {

        #region [====== Linq ======]

        /// <summary>
        /// Determines whether an <see cref="ICollection{T}"/> is null or contains no elements.
        /// </summary>
        /// <typeparam name="T">The generic type of the collection.</typeparam>
        public static bool IsNullOrEmpty<T>(this ICollection<T> col)
        {
            return col == null || col.Count == 0;
        }


        #endregion

        #region [====== Action ======]


        /// <summary>
        /// A null sequence does nothing, but a null actor throws even then, because that check
        /// comes first.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> self, Action<T> actor)
        {
            if (actor == null)
            {
                throw new ArgumentNullException("actor");
            }

            if (self == null)
            {
                return;
            }

            foreach (T item in self)
            {
                actor(item);
            }
        }

        #endregion

        #region [====== Json ======]

        /// <summary>
        /// Shared by ToJSON and FromJSON. Dates without an offset are read as UTC, and enums are
        /// written as their names rather than numbers.
        /// </summary>
        static readonly JsonConverter[] JSON_CONVERTERS = new JsonConverter[]
        {
            new IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal },
            new StringEnumConverter()
        };

        /// <summary>
        /// Serializes an object to json and returns a result.
        /// </summary>
        /// <param name="o">The object to serialize.</param>
        /// <returns>The serialized object in json or empty string.</returns>
        public static string ToJSON(this object o)
        {
            string result = null;

            // only return if there is a result
            if (o != null)
            {
                // serialize the object
                result = JsonConvert.SerializeObject(o, Formatting.Indented, JSON_CONVERTERS);
            }
            // A null object gives an empty string, not the JSON text "null".
            return result ?? string.Empty;
        }

        /// <summary>
        /// Deserializes a json string to the type T.
        /// </summary>
        /// <typeparam name="T">The type to return.</typeparam>
        /// <param name="json">The json string to parse.</param>
        /// <returns>T</returns>
        public static T FromJSON<T>(this string json)
        {
            T result = default(T);
            // Null, empty or whitespace-only input returns default(T), e.g. null for classes or 0
            // for int, without calling Json.NET. Malformed JSON still throws.
            if (!string.IsNullOrWhiteSpace(json))
            {
                result = JsonConvert.DeserializeObject<T>(json, JSON_CONVERTERS);
            }

            return result;
        }
        #endregion
    }
}
