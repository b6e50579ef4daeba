/*
 * Maps a touch point in an ImageView to pixel coordinates in the drawable's bitmap, which must be
 * a BitmapDrawable or the cast throws.
 */
using Android.Graphics;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace SOLLAZO
{
    public class JKInterface
    {
        public static float[] JKTranslateTouchCoordinatesToImageView(ImageView view, float posX, float posY, Drawable drawable)
        {

            Bitmap bitmap = ((BitmapDrawable)drawable).Bitmap;
            int width = bitmap.Width;
            int height = bitmap.Height;
            int cWidth = view.Width;
            int cHeight = view.Height;

            float f = width / (float)cWidth;

            float newPosX = posX * f;
            // Example: a 1000×500 bitmap in a 500×400 view gives a factor of 2, so the touch (100,
            // 200) maps to (200, 250).
            float newPosY = (posY - (cHeight * 0.5f)) * f;
            return new float[] { newPosX , height * 0.5f + newPosY };
        }
    }
}
