using System;
using System.IO;
using System.Threading.Tasks;

namespace SOLLAZO
{
    public partial class JKMobileLoader
    {
        public Task<Stream> JKHttpClient(string url)
        {
            return JKNet.JKHttpClient(url);
        }

        /// <summary>
        /// The picture file as a data URL for an img src; null when the file is missing.
        /// </summary>
        public async Task<string> JKImageAlsHtmlSrcBase64(string imagePath)
        {
            if (!File.Exists(imagePath))
                return null;
            var bytes = await File.ReadAllBytesAsync(imagePath);
            return "data:image/jpeg;base64," + Convert.ToBase64String(bytes);
        }
    }
}
