/*
 * Implements IJKEncoder by passing strings to HttpUtility's JavaScript-string and HTML encoders;
 * AppInit installs it as JKEncoderManager.Encoder.
 */
using SOLLAZO;

namespace SOLLAZO
{
    public class JKEncoder : IJKEncoder
    {
        public string EncodeJavaScriptString(string value)
        {
            return System.Web.HttpUtility.JavaScriptStringEncode(value);
        }

        public string EncodeHtmlString(string value)
        {
            return System.Web.HttpUtility.HtmlEncode(value);
        }
    }
}
