/*
 * Shows a body picture and turns a tap on it into a product category. A second image view,
 * imgColorMatrix, holds a colour map. When the finger lifts, the touch point is mapped into that
 * map and the pixel's red, green and blue values are read. HauptSchirmAuswahlVerarbeiten compares
 * those values with the configured category colours and writes the matching name into
 * RensanixSingleton.Instance.AktiveKategorie. The touch handler then reads that shared value to
 * decide whether to open ProduktlisteActivity. OnResume clears the shared category, indication and
 * compression flag on every return, so a later screen starts from this choice alone.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using RENSANIX.Core;
using SOLLAZO;
using System;

namespace VelriDor.Activities
{
    /// <summary>
    /// Portrait is locked. SingleTop means an instance already on top of the task receives a new
    /// launch instead of a second copy being stacked.
    /// </summary>
    [Activity(
        Label = "RENSANIX",
        ScreenOrientation = ScreenOrientation.Portrait,
        LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class HauptschirmActivity : RootActivity
    {
        /// <summary>
        /// Decoded once in HauptschirmAuswahl and put back into imageViewHauptschirm whenever a
        /// colour check finds no category.
        /// </summary>
        Bitmap bitmapHauptschirm;
        /// <summary>
        /// This is the view the user touches, but its touch handler reads pixels from
        /// imageViewColorMatrix, not from this view.
        /// </summary>
        ImageView imageViewHauptschirm;
        /// <summary>
        /// Supplies the colour map. Its drawable must be a BitmapDrawable, because the touch
        /// handler casts it to read a pixel.
        /// </summary>
        ImageView imageViewColorMatrix;

        private RensanixActionBar _rensanixActionbar;
        /// <summary>
        /// Created on first access, so it receives the running activity.
        /// RensanixMenu.HauptschirmActivity tells it which screen it belongs to.
        /// </summary>
        RensanixActionBar BActionBar
        {
            get
            {
                if (_rensanixActionbar == null)
                {
                    _rensanixActionbar = new RensanixActionBar(this, RensanixMenu.HauptschirmActivity);
                }
                return _rensanixActionbar;
            }
        }

        /// <summary>
        /// Large and extra-large screens get font size 20, the same screen-size test as IsTablet.
        /// Smaller screens keep the default from RensanixSettings.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout must be set before HauptschirmAuswahl runs, since that method looks up
            // imgHauptschirm and imgColorMatrix with FindViewById and would get null without it.
            this.SetContentView(Resource.Layout.HauptschirmLayout);

            if (((int)this.Resources.Configuration.ScreenLayout & (int)ScreenLayout.SizeMask) >= (int)ScreenLayout.SizeLarge)
            {
                RensanixSettings.FontSizeAndroid = 20;
            }

            HauptschirmAuswahl();
        }

        /// <summary>
        /// Uses the same bit test as OnCreate: masking with SizeMask keeps only the size bits, so
        /// Large and XLarge compare as at least SizeLarge and return true, while Small and Normal
        /// return false.
        /// </summary>
        public static bool IsTablet(Context context)
        {
            return ((int)context.Resources.Configuration.ScreenLayout &
                (int)ScreenLayout.SizeMask) >= (int)ScreenLayout.SizeLarge;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Resets the shared selection on every return to this screen, so values left by
            // earlier screens do not carry into the next product list.
            RensanixSingleton.Instance.BereichMedizinischeKompression = false;
            RensanixSingleton.Instance.AktiveKategorie = string.Empty;
            RensanixSingleton.Instance.AktiveIndikation = string.Empty;

            // The touch handler calls these same two methods to gate touches; here their results
            // are discarded.
            BActionBar.ZeigeMenuSuche(0);
            BActionBar.ZeigeMenuWeitere(0);

            // Runs black (0,0,0) through the colour check. Unless a configured colour equals
            // black, this leaves AktiveKategorie empty and shows the decoded picture again.
            HauptSchirmAuswahlVerarbeiten(new int[] { 0, 0, 0 });
        }


        /// <summary>
        /// Tests the red, green, blue triple against each configured colour in turn. The tests are
        /// separate if statements, not else-if, so when several colours match, the last matching
        /// test in this list decides. Example: a pixel matching only RensanixFarbeKnie leaves
        /// AktiveKategorie at "Knie". kategorieGewaehlt only records whether any test matched at
        /// all.
        /// </summary>
        public void HauptSchirmAuswahlVerarbeiten(int[] selectedColorArray)
        {
            String kategorieGewaehlt = "";

            // Each test converts the int triple to float form with JKIntColorToFloatColor before
            // handing it to JKFarbeIdentisch together with a configured colour.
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

            if (JKColor.JKFarbeIdentisch(RensanixSettings.RensanixFarbeKids, JKColor.JKIntColorToFloatColor(selectedColorArray), 1))
            {
                RensanixSingleton.Instance.AktiveKategorie = "Generation";

                kategorieGewaehlt = "Generation";
                JKTools.JKLog("RensanixFarbeFuerKinder erkannt!");
            }

            if (JKColor.JKFarbeIdentisch(RensanixSettings.RensanixFarbeDafo, JKColor.JKIntColorToFloatColor(selectedColorArray), 1))
            {
                RensanixSingleton.Instance.AktiveKategorie = "Kids";

                kategorieGewaehlt = "Kids";
                JKTools.JKLog("KategorieKidsDafo erkannt!");
            }

            if (JKColor.JKFarbeIdentisch(RensanixSettings.RensanixFarbeSelect, JKColor.JKIntColorToFloatColor(selectedColorArray), 1))
            {
                RensanixSingleton.Instance.AktiveKategorie = "select";

                kategorieGewaehlt = "select";
                JKTools.JKLog("RensanixFarbeSelect erkannt!");
            }

            if (JKColor.JKFarbeIdentisch(RensanixSettings.RensanixFarbeOtc, JKColor.JKIntColorToFloatColor(selectedColorArray), 1))
            {
                JKTools.JKLog("RensanixFarbeOTCFreiverkauf erkannt!");
                RensanixSingleton.Instance.AktiveKategorie = "OTC";

                kategorieGewaehlt = "OTC";
            }

            if (JKColor.JKFarbeIdentisch(RensanixSettings.RensanixFarbeMed, JKColor.JKIntColorToFloatColor(selectedColorArray), 1))
            {
                JKTools.JKLog("RensanixFarbeReha erkannt!");
                RensanixSingleton.Instance.AktiveKategorie = "Med";

                kategorieGewaehlt = "Med";
            }

            if (JKColor.JKFarbeIdentisch(RensanixSettings.RensanixFarbeSport, JKColor.JKIntColorToFloatColor(selectedColorArray), 1))
            {
                JKTools.JKLog("RensanixFarbeSport erkannt!");
                RensanixSingleton.Instance.AktiveKategorie = "Sport";

                kategorieGewaehlt = "Sport";
            }

            if (JKColor.JKFarbeIdentisch(RensanixSettings.RensanixFarbeGeneration, JKColor.JKIntColorToFloatColor(selectedColorArray), 1))
            {
                JKTools.JKLog("RensanixFarbeGeneration erkannt!");
                RensanixSingleton.Instance.AktiveKategorie = "Generation";

                kategorieGewaehlt = "Generation";
            }

            // When no colour matched, the shared category is emptied, which stops the touch
            // handler from navigating, and the decoded picture is shown again.
            if (kategorieGewaehlt == "")
            {
                RensanixSingleton.Instance.AktiveKategorie = "";
                imageViewHauptschirm.SetImageBitmap(bitmapHauptschirm);
            }
        }


        /// <summary>
        /// Called once from OnCreate, so the touch handler is attached for the whole life of the
        /// activity.
        /// </summary>
        void HauptschirmAuswahl()
        {
            imageViewHauptschirm = FindViewById<Android.Widget.ImageView>(Resource.Id.imgHauptschirm);
            imageViewColorMatrix = FindViewById<ImageView>(Resource.Id.imgColorMatrix);

            bitmapHauptschirm = BitmapFactory.DecodeResource(Resources, Resource.Drawable.Werstdudenn);

            imageViewHauptschirm.Touch += (sender, e) =>
            {
                // A touch is dropped as soon as either action bar call returns 0. ZeigeMenuSuche
                // runs only when ZeigeMenuWeitere did not return 0.
                if (BActionBar.ZeigeMenuWeitere(0) == 0) { return; }
                if (BActionBar.ZeigeMenuSuche(0) == 0) { return; }

                // Only the lift of the finger selects; down and move events pass through without
                // reading a pixel.
                if (e.Event.Action == MotionEventActions.Up)
                {
                    // The translated values are used directly as pixel indices into the colour
                    // map's bitmap on the next line.
                    var coordinates = JKInterface.JKTranslateTouchCoordinatesToImageView(imageViewColorMatrix,(int)e.Event.GetX(), (int)e.Event.GetY(), imageViewColorMatrix.Drawable );

                    var pixel = ((BitmapDrawable)imageViewColorMatrix.Drawable).Bitmap.GetPixel((int)coordinates[0], (int)coordinates[1]);

                    // Alpha is dropped, so only red, green and blue take part in the category
                    // match.
                    int[] selectedColorArray = new int[] { Android.Graphics.Color.GetRedComponent(pixel), Android.Graphics.Color.GetGreenComponent(pixel), Android.Graphics.Color.GetBlueComponent(pixel) };

                    JKTools.JKLog("Touch vorher: " + e.Event.Action.ToString() + ", KategorieGewaehlt: " + RensanixSingleton.Instance.AktiveKategorie + ", x: " + coordinates[0].ToString() + ", Y: " + coordinates[1].ToString() + ", r: " + selectedColorArray[0].ToString() + ", g: " + selectedColorArray[1].ToString() + ", b: " + selectedColorArray[2].ToString());

                    HauptSchirmAuswahlVerarbeiten(selectedColorArray);

                    JKTools.JKLog("Bitte folgende Kategorie aufrufen da diese erkannt wurde: " + RensanixSingleton.Instance.AktiveKategorie);

                    // Navigation follows the shared value that HauptSchirmAuswahlVerarbeiten just
                    // wrote, not a return value. An empty category or "Alle" keeps the user on
                    // this screen.
                    if (!string.IsNullOrEmpty(RensanixSingleton.Instance.AktiveKategorie) && RensanixSingleton.Instance.AktiveKategorie != "Alle")
                    {
                        Intent intent = new Intent(this, typeof(ProduktlisteActivity));
                        StartActivity(intent);
                    }
                }
            };
        }
    }
}
