/*
 * Shows a body picture that maps a touch to one of seven body-region categories and then opens the
 * indication search. The colour-map bitmap is taken once from imgColorMatrix when the screen is
 * built and is captured by the touch handler. Each touch point is mapped into that bitmap,
 * bounds-checked and read as red, green and blue. HauptSchirmAuswahlVerarbeiten writes the
 * matching name into RensanixSingleton.Instance.AktiveKategorie, which IndikationensucheActivity
 * reads in ContentRefresh. The activity also registers itself in
 * RensanixSingletonAndroid.Instance.ActiveActivities when it is created.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using RENSANIX.Core;
using SOLLAZO;

namespace VelriDor.Activities
{
    [Activity(
        Label = "RENSANIX",
        ScreenOrientation = ScreenOrientation.Portrait,
        LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class IndikationenActivity : RootActivity
    {
        /// <summary>
        /// Decoded from a different drawable than on the main screen, and restored into
        /// imageViewHauptschirm when no region matches.
        /// </summary>
        Bitmap bitmapHauptschirm;
        ImageView imageViewHauptschirm;
        ImageView imageViewColorMatrix;

        private RensanixActionBar _rensanixActionbar;
        RensanixActionBar BActionBar
        {
            get
            {
                if (_rensanixActionbar == null)
                {
                    _rensanixActionbar = new RensanixActionBar(this, RensanixMenu.IndikationenActivity);
                }
                return _rensanixActionbar;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.IndikationenLayout);

            // Added on every creation, so a re-created activity adds a further entry to the shared
            // list.
            RENSANIX.Core.RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);

            HauptschirmAuswahl();
        }

        protected override void OnResume()
        {
            base.OnResume();

            BActionBar.ZeigeMenuSuche(0);
            BActionBar.ZeigeMenuWeitere(0);

            // Unlike the main screen, the shared category is not cleared beforehand. Only this
            // black check can empty it, and only if black matches none of the seven colours.
            HauptSchirmAuswahlVerarbeiten(new int[] { 0, 0, 0 });
        }

        /// <summary>
        /// Checks the same colours in the same order as the main screen, but only the seven
        /// body-region ones. Because the ifs are separate, the last matching test wins; if nothing
        /// matches, the category is cleared and the picture restored.
        /// </summary>
        public void HauptSchirmAuswahlVerarbeiten(int[] selectedColorArray)
        {
            String kategorieGewaehlt = "";

            if (JKColor.JKFarbeIdentisch(RensanixSettings.RensanixFarbeHalsSchulterEllenbogen, JKColor.JKIntColorToFloatColor(selectedColorArray), 1))
            {
                RensanixSingleton.Instance.AktiveKategorie = "Hals | Schulter";

                kategorieGewaehlt = "Hals | Schulter";
                JKTools.JKLog("KategorieHalsSchulter erkannt!");
            }

            if (JKColor.JKFarbeIdentisch(RensanixSettings.RensanixFarbeEllenbogen, JKColor.JKIntColorToFloatColor(selectedColorArray), 1))
            {
                RensanixSingleton.Instance.AktiveKategorie = "Ellenbogen";

                kategorieGewaehlt = "Ellenbogen";
                JKTools.JKLog("KategorieEllenbogen erkannt!");
            }

            if (JKColor.JKFarbeIdentisch(RensanixSettings.RensanixFarbeLeibRueckenLeiste, JKColor.JKIntColorToFloatColor(selectedColorArray), 1))
            {
                RensanixSingleton.Instance.AktiveKategorie = "Leib | Rücken | Leiste";

                kategorieGewaehlt = "Leib | Rücken | Leiste";
                JKTools.JKLog("RensanixFarbeLeibLeiste erkannt!");
            }

            if (JKColor.JKFarbeIdentisch(RensanixSettings.RensanixFarbeFingerDaumen, JKColor.JKIntColorToFloatColor(selectedColorArray), 1))
            {
                RensanixSingleton.Instance.AktiveKategorie = "Finger | Daumen";

                kategorieGewaehlt = "Finger | Daumen";
            }

            if (JKColor.JKFarbeIdentisch(RensanixSettings.RensanixFarbeHand, JKColor.JKIntColorToFloatColor(selectedColorArray), 1))
            {
                JKTools.JKLog("RensanixFarbeHand erkannt!");
                RensanixSingleton.Instance.AktiveKategorie = "Hand";

                kategorieGewaehlt = "Hand";
            }

            if (JKColor.JKFarbeIdentisch(RensanixSettings.RensanixFarbeKnie, JKColor.JKIntColorToFloatColor(selectedColorArray), 1))
            {
                JKTools.JKLog("RensanixFarbeKnieOberschenkel erkannt!");
                RensanixSingleton.Instance.AktiveKategorie = "Knie";

                kategorieGewaehlt = "Knie";
            }

            if (JKColor.JKFarbeIdentisch(RensanixSettings.RensanixFarbeKnoechelFuss, JKColor.JKIntColorToFloatColor(selectedColorArray), 1))
            {
                JKTools.JKLog("RensanixFarbeKnoechelFuss erkannt!");
                RensanixSingleton.Instance.AktiveKategorie = "Knöchel | Fuss";

                kategorieGewaehlt = "Knöchel | Fuss";
            }

            if (kategorieGewaehlt == "")
            {
                RensanixSingleton.Instance.AktiveKategorie = "";
                imageViewHauptschirm.SetImageBitmap(bitmapHauptschirm);
            }
        }


        void HauptschirmAuswahl()
        {
            imageViewHauptschirm = FindViewById<ImageView>(Resource.Id.imgHauptschirm);
            imageViewColorMatrix = FindViewById<ImageView>(Resource.Id.imgColorMatrix);
            
            // The colour-map bitmap is read once here and used for every touch, so a later change
            // of imgColorMatrix's drawable would not reach the handler. The cast requires a
            // BitmapDrawable.
            bitmapHauptschirm = BitmapFactory.DecodeResource(Resources, Resource.Drawable.HauptsAufgabenKoerper);

            var drawable = imageViewColorMatrix.Drawable;
            var bitmap = ((BitmapDrawable)drawable).Bitmap;

            imageViewHauptschirm.Touch += (sender, e) => {

                if (BActionBar.ZeigeMenuWeitere(0) == 0) { return; }
                if (BActionBar.ZeigeMenuSuche(0) == 0) { return; }

                // Translation and bounds checks run for every touch action, including moves,
                // before the action type is examined.
                var coordinates = JKInterface.JKTranslateTouchCoordinatesToImageView(imageViewColorMatrix, (int)e.Event.GetX(), (int)e.Event.GetY(), imageViewColorMatrix.Drawable);

                // Negative coordinates, or values at or past the width or height, end the handler,
                // because GetPixel accepts only 0 to width-1 and 0 to height-1. Example: on a
                // 400-pixel-wide map, x = 400 returns early while x = 399 is read.
                if (coordinates[0] < 0 || coordinates[1] < 0) { return; }
                if (bitmap.Width <= coordinates[0] || bitmap.Height <= coordinates[1]) { return; }

                // On finger-down the category is already updated, and the picture is restored when
                // nothing matches, but no screen is opened.
                if (e.Event.Action == MotionEventActions.Down)
                {
                    var pixel = bitmap.GetPixel((int)coordinates[0], (int)coordinates[1]);

                    int[] selectedColorArray = new int[] { Android.Graphics.Color.GetRedComponent(pixel), Android.Graphics.Color.GetGreenComponent(pixel), Android.Graphics.Color.GetBlueComponent(pixel) };

                    JKTools.JKLog("Touch vorher: " + e.Event.Action.ToString() + ", KategorieGewaehlt: " + RensanixSingleton.Instance.AktiveKategorie + ", x: " + coordinates[0].ToString() + ", Y: " + coordinates[1].ToString() + ", r: " + selectedColorArray[0].ToString() + ", g: " + selectedColorArray[1].ToString() + ", b: " + selectedColorArray[2].ToString());

                    HauptSchirmAuswahlVerarbeiten(selectedColorArray);

                }
                // Finger-up reads the pixel again at the lift position, which may differ from the
                // down position. Only this result decides navigation.
                if (e.Event.Action == MotionEventActions.Up)
                {
                    var pixel = bitmap.GetPixel((int)coordinates[0], (int)coordinates[1]);

                    int[] selectedColorArray = new int[] { Android.Graphics.Color.GetRedComponent(pixel), Android.Graphics.Color.GetGreenComponent(pixel), Android.Graphics.Color.GetBlueComponent(pixel) };

                    JKTools.JKLog("Touch vorher: " + e.Event.Action.ToString() + ", KategorieGewaehlt: " + RensanixSingleton.Instance.AktiveKategorie + ", x: " + coordinates[0].ToString() + ", Y: " + coordinates[1].ToString() + ", r: " + selectedColorArray[0].ToString() + ", g: " + selectedColorArray[1].ToString() + ", b: " + selectedColorArray[2].ToString());

                    HauptSchirmAuswahlVerarbeiten(selectedColorArray);

                    JKTools.JKLog("Bitte folgende Kategorie aufrufen da diese erkannt wurde: " + RensanixSingleton.Instance.AktiveKategorie);

                    // Opens the indication search only for a non-empty category other than "Alle";
                    // the search screen picks the category up from the singleton.
                    if (!string.IsNullOrEmpty(RensanixSingleton.Instance.AktiveKategorie) && RensanixSingleton.Instance.AktiveKategorie != "Alle")
                    {
                        Intent intent = new Intent(this, typeof(IndikationensucheActivity));
                        StartActivity(intent);
                    }
                }


            };
        }
    }
}
