/*
 * Reads a file from the app's Android assets, under the bortappbundledaten folder, and returns its
 * whole contents as a byte array copied through a memory stream.
 */
using System.IO;
using Android.Content;
using MimeNia;
using SOLLAZO;

namespace VelriDor
{
    public class AppBundleFileLoader : IAppBundleFileLoader
    {
        Context _context;

        public AppBundleFileLoader(Context context)
        {
            _context = context;
        }

        public byte[] LoadFromAppBundle(string fileName)
        {
            Android.Content.Res.AssetManager assets = _context.Assets;

            try
            {
                using (Stream assetInput = assets.Open("bortappbundledaten/" + fileName))
                {
                    using (var ms = new MemoryStream())
                    {
                        assetInput.CopyTo(ms);
                        return ms.ToArray();
                    }
                }
            }
            catch (System.Exception)
            {
                // Any failure, such as a missing asset, gives null instead of an exception, so a
                // null return means nothing was read.
                return null;
            }
        }
    }
}
