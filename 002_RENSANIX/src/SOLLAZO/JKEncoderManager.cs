/*
 * Holds one settable IJKEncoder in a static property for shared use.
 */
using System.Text;

namespace SOLLAZO
{
    public static class JKEncoderManager
    {
        public static IJKEncoder Encoder { get; set; }
    }
}
