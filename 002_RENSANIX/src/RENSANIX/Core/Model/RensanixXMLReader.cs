/*
 * Turns XML streams into the app's model objects. Each public reader wraps the stream in a
 * StreamReader, runs XmlSerializer on a thread-pool task and returns the parsed result, or null.
 * Every reader takes its serializer from one shared cache keyed by target type and root element
 * name, and parses through an XmlReader built by the same settings helper. Errors are never thrown
 * to the caller: they are written to the console log with the caller's label, so a null result is
 * the only sign of failure. The passed stream is closed when the method finishes.
 */
namespace RENSANIX.Core.Model
{
    using System;
    using System.Threading.Tasks;
    using System.Xml;
    using System.Xml.Serialization;
    using System.IO;
    using System.Collections.Generic;
    using System.Collections.Concurrent;

    /// <summary>
    /// Holds no state besides the serializer cache, which is a concurrent dictionary, so parallel
    /// calls can share serializers without locking.
    /// </summary>
    public static class RensanixXMLReader
    {
        /// <summary>
        /// One serializer per type and root name, made on first use: each new one generates an
        /// assembly that is never unloaded.
        /// </summary>
        static readonly ConcurrentDictionary<string, XmlSerializer> Serializers = new ConcurrentDictionary<string, XmlSerializer>();

        /// <summary>
        /// Returns the cached serializer for this type and root, building it on the first request.
        /// The root name is part of the key because XmlRootAttribute bakes it into the serializer.
        /// </summary>
        static XmlSerializer Serializer(Type type, string xmlRootElement)
        {
            // The key is the type's full name, a slash, then the root name, so List<Customer> read
            // under two different root names yields two separate cache entries.
            return Serializers.GetOrAdd(type.FullName + "/" + xmlRootElement, _ => new XmlSerializer(type, new XmlRootAttribute(xmlRootElement)));
        }

        /// <summary>
        /// Parses a list of customers whose root element is named by xmlRootElement;
        /// errorInfoOrFilename only labels the log line on failure. Returns null, not an empty
        /// list, when parsing fails.
        /// </summary>
        public static async Task<List<Customer>> RensanixXmlReaderCustomer(
            Stream xmlDataStream,
            string xmlRootElement,
            string errorInfoOrFilename)
        {
            // Stays null unless Deserialize completes, which is how a failure reaches the caller.
            List<Customer> returnValue = null;

            // Disposing this reader also closes xmlDataStream, so the caller cannot reuse the
            // stream afterwards.
            using (var reader = new StreamReader(xmlDataStream))
            {
                // The parse runs on a pool thread and is awaited inside the using block, so the
                // StreamReader stays open for the whole parse.
                await Task.Run(
                    () =>
                    {
                        try
                        {
                            // Serializer construction sits inside the try too, so a type that
                            // cannot be mapped is logged the same way as bad XML.
                            var serializer = Serializer(typeof(List<Customer>), xmlRootElement);
                            // Deserializing from this XmlReader, rather than straight from the
                            // StreamReader, is what applies the DTD and resolver settings.
                            using (var xmlReader = XmlReader.Create(reader, CreateSafeReaderSettings()))
                            {
                                // Written from inside the lambda through the captured local; the
                                // await guarantees it is set before the return below reads it.
                                returnValue = (List<Customer>)serializer.Deserialize(xmlReader);
                            }
                        }
                        catch (Exception e)
                        {
                            // Any exception ends here and is not rethrown, from malformed XML to a
                            // value that does not fit a typed property. The message carries the
                            // label and the exception text.
                            RensanixKonsole.Instance.Log($"SOLLAZO#180# Fehler in XML " + errorInfoOrFilename + ", " + e.Message);
                        }
                    });
            }

            return returnValue;
        }

        /// <summary>
        /// Same flow for lists of change records. The type of the first argument selects this
        /// overload among the same-named readers, and that fixes the result type.
        /// </summary>
        public static async Task<List<PIM_Changes_Customer>> RensanixXmlReader(
            List<PIM_Changes_Customer> tempSource,
            Stream xmlDataStream,
            string xmlRootElement,
            string errorInfoOrFilename)
        {
            List<PIM_Changes_Customer> returnValue = null;

            using (var reader = new StreamReader(xmlDataStream))
            {
                await Task.Run(
                    () =>
                    {
                        try
                        {
                            var serializer = Serializer(typeof(List<PIM_Changes_Customer>), xmlRootElement);
                            using (var xmlReader = XmlReader.Create(reader, CreateSafeReaderSettings()))
                            {
                                returnValue = (List<PIM_Changes_Customer>)serializer.Deserialize(xmlReader);
                            }
                        }
                        catch (Exception e)
                        {
                            RensanixKonsole.Instance.Log($"SOLLAZO#180# Fehler in XML " + errorInfoOrFilename + ", " + e.Message);
                        }
                    });
            }

            return returnValue;
        }

        /// <summary>
        /// Reads a single header object rather than a list, so the root element is that object
        /// itself.
        /// </summary>
        public static async Task<Table_Project_Header_PIM> RensanixXmlReader(
            Table_Project_Header_PIM tempSource,
            Stream xmlDataStream,
            string xmlRootElement,
            string errorInfoOrFilename)
        {
            Table_Project_Header_PIM returnValue = null;

            using (var reader = new StreamReader(xmlDataStream))
            {
                await Task.Run(
                    () =>
                    {
                        try
                        {
                            var serializer = Serializer(typeof(Table_Project_Header_PIM), xmlRootElement);
                            using (var xmlReader = XmlReader.Create(reader, CreateSafeReaderSettings()))
                            {
                                returnValue = (Table_Project_Header_PIM)serializer.Deserialize(xmlReader);
                            }
                        }
                        catch (Exception e)
                        {
                            RensanixKonsole.Instance.Log($"SOLLAZO#180# Fehler in XML " + errorInfoOrFilename + ", " + e.Message);
                        }
                    });
            }

            return returnValue;
        }

        /// <summary>
        /// Same flow for export protocol entries, under its own method name rather than as an
        /// overload.
        /// </summary>
        public static async Task<List<PIM_XML_Export_Protocol>> RensanixXmlReader_PIM_XML_Export_Protocol(
            Stream xmlDataStream,
            string xmlRootElement,
            string errorInfoOrFilename)
        {
            List<PIM_XML_Export_Protocol> returnValue = null;

            using (var reader = new StreamReader(xmlDataStream))
            {
                await Task.Run(
                    () =>
                    {
                        try
                        {
                            var serializer = Serializer(typeof(List<PIM_XML_Export_Protocol>), xmlRootElement);
                            using (var xmlReader = XmlReader.Create(reader, CreateSafeReaderSettings()))
                            {
                                returnValue = (List<PIM_XML_Export_Protocol>)serializer.Deserialize(xmlReader);
                            }
                        }
                        catch (Exception e)
                        {
                            RensanixKonsole.Instance.Log($"SOLLAZO#180# Fehler in XML " + errorInfoOrFilename + ", " + e.Message);
                        }
                    });
            }

            return returnValue;
        }

        /// <summary>
        /// Reads project lines. Each parsed line comes with its child tables filled from repeated
        /// elements, as laid out in Table_Project_Lines_PIM.
        /// </summary>
        public static async Task<List<Table_Project_Lines_PIM>> RensanixXmlReader(
            List<Table_Project_Lines_PIM> tempSource,
            Stream xmlDataStream,
            string xmlRootElement,
            string errorInfoOrFilename)
        {
            List<Table_Project_Lines_PIM> returnValue = null;

            using (var reader = new StreamReader(xmlDataStream))
            {
                await Task.Run(
                    () =>
                    {
                        try
                        {
                           var serializer = Serializer(typeof(List<Table_Project_Lines_PIM>), xmlRootElement);
                            using (var xmlReader = XmlReader.Create(reader, CreateSafeReaderSettings()))
                            {
                                returnValue = (List<Table_Project_Lines_PIM>)serializer.Deserialize(xmlReader);
                            }
                        }
                        catch (Exception e)
                        {
                            RensanixKonsole.Instance.Log($"SOLLAZO#180# Fehler in XML " + errorInfoOrFilename + ", " + e.Message);
                        }
                    });
            }

            return returnValue;
        }

        /// <summary>
        /// Builds a fresh settings object on each call. A DOCTYPE is skipped instead of processed,
        /// so no entities are expanded, and the null resolver keeps any external reference from
        /// being fetched.
        /// </summary>
        private static XmlReaderSettings CreateSafeReaderSettings()
        {
            return new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null
            };
        }
    }
}
