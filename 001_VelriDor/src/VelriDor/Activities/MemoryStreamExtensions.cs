using System.IO;

namespace MimeNia.Services
{
    public static class MemoryStreamExtensions
    {
        /// <summary>
        /// The whole content of the stream, whatever its position.
        /// </summary>
        public static byte[] ToByteArray(this MemoryStream stream)
        {
            return stream.ToArray();
        }
    }
}
