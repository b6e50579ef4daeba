/*
 * Declares two string transforms, one for JavaScript and one for HTML.
 */
namespace SOLLAZO
{
    public interface IJKEncoder
    {
        string EncodeJavaScriptString(string value);

        string EncodeHtmlString(string value);
    }
}
