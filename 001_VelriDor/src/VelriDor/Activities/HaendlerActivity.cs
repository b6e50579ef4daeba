/*
 * Shows the dealer directory screen: a list of ten postcode areas built in code, plus a button
 * that opens the map activity. Tapping an area stores a postcode value in RensanixSingleton and
 * then starts HaendlerListeActivity, so the choice is passed through the singleton rather than
 * through the intent.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using RENSANIX.Core;
using VelriDor.Activities.Adapters;
using Android.Views;
using Android.Content;

namespace VelriDor.Activities
{
    [Activity(Label = "RENSANIX", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class HaendlerActivity : RootActivity
    {
        RensanixActionBar _rensanixActionbar;
        /// <summary>
        /// Created on the first OnResume with the Standort menu type, then reused.
        /// </summary>
        private RensanixActionBar BActionBar => _rensanixActionbar ?? (_rensanixActionbar = new RensanixActionBar(this, (int)RensanixActionBar.RensanixMenuType.Standort));
        private IndikationenAdapter adapter;
        List<string> PlzListe;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.HaendlerLayout);
            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);
            var typeFace = Typeface.CreateFromAsset(Assets, "NeoTechStd-Regular.otf");

            PlzListe = new List<string>();
            // Produces the labels "Postleitzahlengebiet 0" to "Postleitzahlengebiet 9", so each
            // row's position equals its digit.
            for(int i = 0; i<10; i++)
            {
                PlzListe.Add("Postleitzahlengebiet " + i.ToString());
            }

            var mapButton = (Button)FindViewById(Resource.Id.bedienfeldButtonLinks);
            var listButton = (Button)FindViewById(Resource.Id.bedienfeldButtonMitte);
            mapButton.Text = "Karte";
            mapButton.SetBackgroundColor(VelriDorSettings.RensanixGrey);
            mapButton.SetTypeface(typeFace, TypefaceStyle.Normal);
            mapButton.SetTextSize(Android.Util.ComplexUnitType.Dip, 15);
            mapButton.Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(HaendlerKarteActivity));
                StartActivity(intent);
            };

            listButton.Text = "Händlerverzeichnis";
            // Shown as selected because this screen is the directory itself. Its click handler
            // does nothing.
            listButton.SetBackgroundColor(VelriDorSettings.RensanixBlueSelected);
            listButton.SetTypeface(typeFace, TypefaceStyle.Normal);
            listButton.SetTextSize(Android.Util.ComplexUnitType.Dip, 15);
            listButton.Click += (sender, e) =>
            {
                //wir sind eh schon da
            };

            var rightButton = (Button)FindViewById(Resource.Id.bedienfeldButtonRechts);
            // This screen uses only two of the three shared bottom buttons.
            rightButton.Visibility = ViewStates.Gone;


            var listView = (ListView)FindViewById(Resource.Id.listVIEWDesFavoritenLayouts);
            //Einteilung nach PLZ
            adapter = new IndikationenAdapter(this, PlzListe);
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();

            //Bei jedem Item angeklickt reagieren
            listView.ItemClick += (sender, e) =>
            {
                var intent = new Intent(this, typeof(HaendlerListeActivity));
                // Set before StartActivity. Position 3 stores 30000, and the first row stores 0.
                RensanixSingleton.Instance.SelectedHaendlerPlz = e.Position*10000;
                StartActivity(intent);
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            BActionBar.ResetActionBarSelectState();
        }
    }
}
