/*
 * Lists the products for the category and indication held on RensanixSingleton, reloaded on every
 * resume and narrowed by MedKompFiltering before they are shown. A tapped row is handed on through
 * SelectedProdukt to the medical compression detail screen or to ProduktActivity.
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
using VelriDor.Activities.Adapters;
using RENSANIX.Core;

namespace VelriDor.Activities
{
    [Activity(Label = "RENSANIX", LaunchMode = Android.Content.PM.LaunchMode.SingleInstance, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ProduktlisteZurIndikationActivity : RootActivity
    {
        ProdukteAdapter adapter;
        /// <summary>
        /// Filtered products in adapter row order; the item click indexes it by row position.
        /// </summary>
        public List<RensanixProdukt> Produkte { get; private set; }
        /// <summary>
        /// Counts the product loads; only the latest one fills the list.
        /// </summary>
        int ladeNummer;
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

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_produktliste_zur_indikation);

            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);
            adapter = new ProdukteAdapter(this, Enumerable.Empty<RensanixProdukt>());
            var listView = (ListView)FindViewById(Resource.Id.produktliste);
            listView.ItemClick += (sender, e) =>
            {
                if (listView.Adapter == adapter)
                {
                    var produkt = Produkte[e.Position];

                    if (produkt == null)
                    {
                        return;
                    }

                    RensanixSingleton.Instance.SelectedProdukt = produkt;

                    // Compression products that are not accessories get their category stored and
                    // their own screen; everything else opens ProduktActivity.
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
                }
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            BActionBar.ResetActionBarSelectState();
            // Reloads on every resume, so changes to the singleton's filter made on other screens
            // show up on return.
            ProdukteAnzeigen("");
        }

        /// <summary>
        /// Clears the list at once, fetches, and fills the adapter only if no newer call started
        /// meanwhile: ladeNummer is raised per call, and a call whose number is no longer current
        /// drops its result. Being async void, the caller does not wait for it.
        /// </summary>
        async void ProdukteAnzeigen(string indikationGewaehlt)
        {
            var listView = (ListView)FindViewById(Resource.Id.produktliste);
            listView.Adapter = adapter;

            adapter.Produkte.Clear();
            adapter.NotifyDataSetChanged();
            listView.SetSelection(0);
            var nummer = ++ladeNummer;
            var produkte = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProdukteAsync("", RensanixSingleton.Instance.AktiveKategorie, RensanixSingleton.Instance.AktiveIndikation, 0, RensanixSingleton.Instance.BereichMedizinischeKompression);
            // A later resume started its own load; this result is out of date.
            if (nummer != ladeNummer)
                return;
            Produkte = produkte;
            // gefiltert auf med komp zubehör
            Produkte = RensanixSingleton.Instance.MedKompFiltering(Produkte);
            adapter.Produkte.AddRange(Produkte);
            adapter.NotifyDataSetChanged();
        }
    }
}
