/*
 * Exposes one lazily created JKMobile that forwards downloads, base64 image conversion and cache
 * resets to a platform IJKMobile built by JKMobileFactory. After each reset it raises a matching
 * event.
 */
using System;
using System.Threading.Tasks;
using System.IO;

namespace SOLLAZO
{
    public class JKMobile
    {
        /// <summary>
        /// The first read of Instance runs the constructor, so JKMobileFactory.Create must be
        /// assigned by then. Otherwise invoking the null delegate throws.
        /// </summary>
        private static readonly Lazy<JKMobile> instance = new Lazy<JKMobile>(() => new JKMobile());
        public static JKMobile Instance
        {
            get
            {
                return instance.Value;
            }
        }

        private IJKMobile iJKMobile;

        /// <summary>
        /// The empty initial handler keeps the event non-null, so the reset methods raise it
        /// without a check.
        /// </summary>
        public event Action JKNeueBilderCacheResetAction = () => { };
        public event Action JKNeueProdukteCacheResetAction = () => { };

        private JKMobile()
        {
            iJKMobile = JKMobileFactory.Create();
        }

        public async Task<Stream> JKHttpClient(string url)
        {
            return await iJKMobile.JKHttpClient(url);
        }
        public async Task<string> JKImageAlsHtmlSrcBase64(string imagePath)
        {
            return await iJKMobile.JKImageAlsHtmlSrcBase64(imagePath);
        }
        public void JKNeueBilderCacheReset()
        {
            iJKMobile.JKNeueBilderCacheReset();
            JKNeueBilderCacheResetAction();
        }
        public void JKNeueProdukteCacheReset()
        {
            iJKMobile.JKNeueProdukteCacheReset();
            JKNeueProdukteCacheResetAction();
        }
    }
}
