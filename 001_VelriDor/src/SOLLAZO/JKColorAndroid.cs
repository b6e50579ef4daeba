/*
 * Provides empty cache-reset members for JKMobileLoader and color helpers. The helpers convert
 * between float channels in 0..1 and int channels in 0..255, and compare two colors by a summed
 * channel difference. Each helper reads only the first three entries, as red, green and blue.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;
using Java.IO;
using Java.Lang;
using FFImageLoading;

namespace SOLLAZO
{
    public partial class JKMobileLoader : IJKMobile
    {
        public void JKNeueBilderCacheReset()
        {
           
        }

        public void JKNeueProdukteCacheReset()
        {
         
        }
    }


    public static class JKColor
    {
        /// <summary>
        /// Example: {1f, 0.5f, 0f} gives 255, 127, 0 because the cast truncates 127.5.
        /// JKFloatColorToIntColor rounds the same channel to 128.
        /// </summary>
        public static Android.Graphics.Color JKFarbeRGB(this float[] rgbWerte)
        {
            // Null or fewer than three values give light gray instead of throwing.
            if (rgbWerte == null || rgbWerte.Count() < 3)
            {
                return Android.Graphics.Color.LightGray;
            }
            int rot = (int)(255 * rgbWerte[0]);
            int gruen = (int)(255 * rgbWerte[1]);
            int blau = (int)(255 * rgbWerte[2]);

            return Android.Graphics.Color.Rgb(rot, gruen, blau);

        }

        public static object JKFarbeRGB(int[] rgbWerte)
        {
            return Android.Graphics.Color.Rgb(rgbWerte[0], rgbWerte[1], rgbWerte[2]);

        }

        public static bool JKFarbeIdentisch(float[] rgbWerte1, float[] rgbWerte2, int toleranz)
        {
            int[] intWerte1 = JKFloatColorToIntColor(rgbWerte1);
            int[] intWerte2 = JKFloatColorToIntColor(rgbWerte2);

            return JKFarbeIdentisch(intWerte1, intWerte2, toleranz);
        }

        /// <summary>
        /// Returns true only when the summed JKTools.JKBetrag values of the three channel
        /// differences are strictly below toleranz. A sum equal to toleranz counts as not
        /// identical.
        /// </summary>
        public static bool JKFarbeIdentisch(int[] rgbWerte1, int[] rgbWerte2, int toleranz)
        {
            int diff = 0;

            for (int i = 0; i < 3; i++)
            {
                diff += JKTools.JKBetrag(rgbWerte1[i] - rgbWerte2[i]);
            }


            if (diff >= toleranz)
            {
                return false;
            }
            return true;


        }

        /// <summary>
        /// Example: {255, 128, 0} becomes {1, about 0.502, 0}.
        /// </summary>
        public static float[] JKIntColorToFloatColor(int[] rgbWerte)
        {
            return new float[] { (float)(rgbWerte[0] / 255.0), (float)(rgbWerte[1] / 255.0), (float)(rgbWerte[2] / 255.0) };

        }

        /// <summary>
        /// Rounds instead of truncating, so a value produced by JKIntColorToFloatColor maps back to
        /// its original integer.
        /// </summary>
        public static int[] JKFloatColorToIntColor(float[] rgbWerte)
        {
            int rot = (int)(System.Math.Round(rgbWerte[0] * 255d));
            int grun = (int)(System.Math.Round(rgbWerte[1] * 255d));
            int blau = (int)(System.Math.Round(rgbWerte[2] * 255d));

            return new int[3] { rot, grun, blau };

        }
    }
}
