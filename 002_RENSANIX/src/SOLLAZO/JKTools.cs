/*
 * Static helpers shared across the app: stripping a fixed set of HTML tags, lenient int parsing,
 * dictionary lookups with an empty-string fallback, a settable platform name, per-thread Random
 * instances and absolute values. Misses and parse failures are logged through JKLog rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SOLLAZO
{
    public class JKTools
    {
        private static string _jKAktivePlattform = null;

        public const string JKAktivePlattformPhone = "Phone";
        public const string JKAktivePlattformStore = "Store";
        public const string JKAktivePlattformDroid = "Droid";
        public const string JKAktivePlattformiOS = "iOS";

        #region HTML Schrott ausfiltern

        /// <summary>
        /// Removes only the exact spellings listed; other case mixes such as &lt;bR&gt; and tags
        /// with attributes survive. Example: "&lt;p&gt;Hi&lt;br/&gt;there&lt;/p&gt;" becomes
        /// "Hithere", because breaks are removed rather than replaced by spaces. A null argument
        /// throws at the first Replace.
        /// </summary>
        public static string JKHtmlSchrottAusfiltern(string htmlString)
        {
            htmlString = htmlString.Replace("<br>", "");
            htmlString = htmlString.Replace("<br />", "");
            htmlString = htmlString.Replace("<br/>", "");
            htmlString = htmlString.Replace("</br>", "");

            htmlString = htmlString.Replace("<BR>", "");
            htmlString = htmlString.Replace("<BR />", "");
            htmlString = htmlString.Replace("<BR/>", "");
            htmlString = htmlString.Replace("</BR>", "");

            htmlString = htmlString.Replace("<Br>", "");
            htmlString = htmlString.Replace("<Br />", "");
            htmlString = htmlString.Replace("<Br/>", "");
            htmlString = htmlString.Replace("</Br>", "");

            htmlString = htmlString.Replace("<P>", "");
            htmlString = htmlString.Replace("<p>", "");
            htmlString = htmlString.Replace("</P>", "");
            htmlString = htmlString.Replace("</p>", "");

            htmlString = htmlString.Replace("<STRONG>", "");
            htmlString = htmlString.Replace("<strong>", "");
            htmlString = htmlString.Replace("<Strong>", "");
            htmlString = htmlString.Replace("</STRONG>", "");
            htmlString = htmlString.Replace("</strong>", "");
            htmlString = htmlString.Replace("</Strong>", "");

            htmlString = htmlString.Replace("<EM>", "");
            htmlString = htmlString.Replace("<em>", "");
            htmlString = htmlString.Replace("<Em>", "");
            htmlString = htmlString.Replace("</EM>", "");
            htmlString = htmlString.Replace("</em>", "");
            htmlString = htmlString.Replace("</Em>", "");

            // Any remaining '<', from leftover markup or literal text, is logged, and the string
            // is still returned.
            if (htmlString.Contains("<"))
            {
                JKTools.JKLog("HTML Schrott ausfiltern: " + htmlString);
            }

            return htmlString;
        }

        #endregion

        #region IntParse

        /// <summary>
        /// Null or empty gives 0 without a log. On failure TryParse overwrites the -1 with 0, so
        /// "abc" or "3000000000" also return 0 but are logged; "42" returns 42.
        /// </summary>
        public static int JKIntParse(string myString)
        {
            if (String.IsNullOrEmpty(myString))
            {
                return 0;
            }
            int myInt = -1;
            if (int.TryParse(myString, out myInt) == false)
            {
                JKLog("JKIntParse fehlgeschlagen für " + myString);
            }
            return myInt;
        }

        #endregion

        #region Dict Value as String

        /// <summary>
        /// TryGetValue sets temp to null on a miss, hence the reset to "". A null dict or null key
        /// throws.
        /// </summary>
        public static string JKGetDictValueAsString(Dictionary<string, string> dict, string keyString)
        {
            string temp = "";
            bool result = dict.TryGetValue(keyString, out temp);
            if (result == false)
            {
                JKLog("SOLLAZO#183# JKGetDictValueAsString no value for key " + keyString);
                temp = "";
            }
            return temp;
        }

        #endregion

        #region JKAktivePlattform

        /// <summary>
        /// The first read while unset logs once and stores "", so later reads return "" silently;
        /// assigning null brings the warning back.
        /// </summary>
        public static string JKAktivePlattform
        {
            get
            {
                if (_jKAktivePlattform == null)
                {
                    JKLog("SOLLAZO#159# Warning JKAktivePlattform not set");
                    _jKAktivePlattform = "";
                }
                return _jKAktivePlattform;
            }
            set
            {
                _jKAktivePlattform = value;
            }
        }

        #endregion

        #region Random

        /// <summary>
        /// Each new thread's Random takes the next seed after the start tick count. Interlocked
        /// keeps threads created at the same moment from sharing a seed and a sequence.
        /// </summary>
        private static int seed = Environment.TickCount;

        private static ThreadLocal<Random> randomWrapper = new ThreadLocal<Random>(() =>
            new Random(Interlocked.Increment(ref seed))
        );

        /// <summary>
        /// Each thread gets its own Random, so no instance is shared across threads.
        /// </summary>
        public static Random GetThreadRandom()
        {
            return randomWrapper.Value;
        }

        #endregion

        #region Log

        public static void JKLog(string logMessage)
        {
        }

        #endregion


        //System.Math.Abs(....) löst eine Exception aus beim UWP HoloLens Build
        #region Betrag
        public static int JKBetrag(int myValue)
        {
            // int.MinValue has no positive counterpart; unchecked, multiplying it by -1 returns it
            // unchanged, so the result stays negative.
            if(myValue < 0)
            {
                return (myValue * -1);
            }
            return myValue;
        }

        public static float JKBetrag(float myValue)
        {
            // -0 and NaN are not less than 0 and pass through unchanged.
            if(myValue < 0)
            {
                return (myValue * -1);
            }
            return myValue;
        }

        public static double JKBetrag(double myValue)
        {
            if(myValue < 0)
            {
                return (myValue * -1);
            }
            return myValue;
        }
        #endregion
    }
}
