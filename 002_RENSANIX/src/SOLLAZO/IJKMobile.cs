/*
 * Declares a URL-to-stream fetch, an image-to-base64 HTML source conversion, and two cache resets.
 */
namespace SOLLAZO
{
    using System.IO;
    using System.Threading.Tasks;

    public interface IJKMobile
    {
        Task<Stream> JKHttpClient(string url);
        Task<string> JKImageAlsHtmlSrcBase64(string imagePath);
        void JKNeueBilderCacheReset();
        void JKNeueProdukteCacheReset();
    }
}
