/*
 * Searches products as the user types: each text change empties the list and, for non-empty text,
 * queries the repository, narrows the result with MedKompFiltering and shows it. The handler's
 * state lives in locals captured by the TextChanged lambda, and a reply is dropped when the text
 * has changed since its query. A tapped product opens the same detail screens as the other lists,
 * passed on through SelectedProdukt.
 */
using System.Linq;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using System.Collections.Generic;
using SOLLAZO;
using System;
using Android.Views;
using Android.Content;
using RENSANIX.Core.Model;
using RENSANIX.Core;
using VelriDor.Activities.Adapters;

namespace VelriDor.Activities
{
    [Activity(Label = "RENSANIX", LaunchMode = Android.Content.PM.LaunchMode.SingleInstance, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ProduktsucheActivity : RootActivity
    {
        ProdukteAdapter adapter;

        private RensanixActionBar _rensanixActionbar;
        private RensanixActionBar BActionBar
        {
            get
            {
                if (_rensanixActionbar == null)
                {
                    _rensanixActionbar = new RensanixActionBar(this, 4);
                }
                return _rensanixActionbar;
            }
        }
        /// <summary>
        /// Last filtered search result, in adapter row order; read by the item click.
        /// </summary>
        public List<RensanixProdukt> Produkte { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_produktsuche);

            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);

            // wegen der gewünschten weißen Schrift im Feld wird der Text/Feldrand mittels Background-Image realisiert. Daher noch ein weißer Hintergrund links und rechts.
            FindViewById<ImageView>(Resource.Id.linearLayoutRahmenSearchTextField).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);

            var listView = (ListView)FindViewById(Resource.Id.produktsuche);
            adapter = new ProdukteAdapter(this, Enumerable.Empty<RensanixProdukt>());
            listView.Adapter = adapter;          
            listView.ItemClick += (sender, e) =>
            {
                // A row is only acted on when Produkte has an entry at that position.
                if (Produkte.Count == 0)
                    return;
                if (e.Position >= Produkte.Count)
                {
                    return;
                }
                var produkt = Produkte[e.Position];

                if (produkt == null)
                {
                    return;
                }

                RensanixSingleton.Instance.SelectedProdukt = produkt;

                // Compression products that are not accessories open the compression screen with
                // their category set; others open ProduktActivity.
                if (produkt.IsMedizinischeKompression && !produkt.IsZubehoer)
                {
                    RensanixSingleton.Instance.MedKompCategory = produkt.MedKompKategorie;
                    var intent = new Intent(this, typeof(ProductMedizinischeKompressionActivity));
                    StartActivity(intent);
                }
                else
                {
                    var intent = new Intent(this, typeof(ProduktActivity));
                    StartActivity(intent);
                }
            };

            var et = (EditText)FindViewById(Resource.Id.editTextSearch);
            // The clear button is hidden while the field is empty; TextChanged shows and hides it.
            var ib = (ImageButton)FindViewById(Resource.Id.deleteTextSearch);
            ib.Alpha = 0; // macht aber VS designer nervös, da is es nicht drin
            // Emptying the text fires TextChanged, which clears the list.
            ib.Click += (sender, e) =>
            {
                var etext = (EditText)FindViewById(Resource.Id.editTextSearch);
                etext.Text = "";
            };


            // Shared by every TextChanged call: searchString holds the latest text,
            // searchStringOld the last one a search was started for.
            string searchString = String.Empty;
            string searchStringOld = String.Empty;
            et.TextChanged+= async (sender, e) =>
            {
                et = sender as EditText;
                searchString = et.Text;
                if (searchString.Length ==0)
                    ib.Alpha = 0;
                else
                    ib.Alpha = 255;
                // An event carrying the same text as the last search does nothing.
                if (searchString != searchStringOld)
                { 
                    searchStringOld = searchString;
                    // gleich leeren, sonst bleiben alte Produkte stehen, solange die aktuellen Daten bearbeitet werden
                    adapter.Produkte.Clear();
                    adapter.NotifyDataSetChanged();
                    // Empty text: the list stays empty and no query is made.
                    if (et.Text.Length==0)
                        return;
                    // Example: typing ab then abc starts two queries; when the ab reply arrives,
                    // suchText ab no longer equals searchString abc, so it is dropped.
                    var suchText = searchString;
                    var searchedProducts = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProdukteAsync(searchString, "", "", 0, RensanixSingleton.Instance.BereichMedizinischeKompression);
                    // The field changed while searching: this reply is for an older text.
                    if (suchText != searchString)
                        return;
                    Produkte = searchedProducts;
                    // gefiltert auf med komp zubehör
                    Produkte = RensanixSingleton.Instance.MedKompFiltering(Produkte);

                    // Cleared again after the await, because an earlier request for the same text
                    // can have filled the list already.
                    adapter.Produkte.Clear();
            adapter.Produkte.AddRange(Produkte);
            adapter.NotifyDataSetChanged();
                }
            };

        }

        protected override void OnResume()
        {
            base.OnResume();
            BActionBar.ResetActionBarSelectState();
        }
    }
}
