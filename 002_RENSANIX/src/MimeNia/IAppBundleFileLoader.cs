/*
 * Declares loading a named file's raw bytes from the app bundle.
 */
namespace MimeNia
{
    public interface IAppBundleFileLoader
    {
        byte[] LoadFromAppBundle(string fileName);
    }
}
