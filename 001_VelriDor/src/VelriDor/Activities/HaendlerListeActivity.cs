/*
 * Lists the dealers for the postal code stored in the shared singleton and opens the details
 * screen for a tapped dealer. OnResume reloads only when the stored code differs from plzAktiv, so
 * returning from the details screen keeps the list as it was. Because plzAktiv starts at -1, the
 * first resume loads the list unless the stored code is also -1. A tap stores the dealer as
 * SelectedHaendler before starting HaendlerDetailsActivity.
 */
using Android.App;
using Android.OS;
using VelriDor.Activities.Adapters;
using RENSANIX.Core;
using RENSANIX.Core.Model;
using  System.Collections.Generic;
using Android.Widget;
using Android.Content;
using System;

namespace VelriDor.Activities
{
    [Activity(Label = "RENSANIX", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class HaendlerListeActivity : RootActivity
    {
        public List<RensanixHaendler> RensanixHaendlerListe { get; set; }
        /// <summary>
        /// The postal code whose dealers are currently shown; -1 until the first load.
        /// </summary>
        private int plzAktiv = -1;
        HaendlerAdapter adapter;

        private RensanixActionBar _rensanixActionbar;
        RensanixActionBar BActionBar
        {
            get
            {
                if (_rensanixActionbar == null)
                {
                    _rensanixActionbar = new RensanixActionBar(this, (int)RensanixActionBar.RensanixMenuType.Standort);
                }
                return _rensanixActionbar;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.HaendlerListe_activity); 
            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);

            ListView listView = (ListView)FindViewById(Resource.Id.rensanixHaendlerListView);
            listView.ItemClick += (sender, e) =>
            {
                // The click position indexes the same list that the adapter was built from.
                var clickedHaendler = RensanixHaendlerListe[e.Position];

                if (clickedHaendler == null)
                {
                    return;
                }

                RensanixSingleton.Instance.SelectedHaendler = clickedHaendler;
                Intent intent = new Intent(this, typeof(HaendlerDetailsActivity));
                StartActivity(intent);
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            BActionBar.ResetActionBarSelectState();

            // The postal code is set elsewhere in the shared singleton, and this screen only reads
            // it.
            int allgemeinPLZ = RensanixSingleton.Instance.SelectedHaendlerPlz;
            if (allgemeinPLZ != plzAktiv)
            {
                plzAktiv = allgemeinPLZ;
                ContentRefresh();
            }
        }

        /// <summary>
        /// Loads the dealers for plzAktiv and replaces the adapter with a new one holding the
        /// result.
        /// </summary>
        async  void ContentRefresh()
        {
            ListView listView = (ListView)FindViewById(Resource.Id.rensanixHaendlerListView);

            // RensanixHaendlerListe is replaced before the adapter, and item clicks read from it,
            // so both stay in step.
            RensanixHaendlerListe = await RensanixSingleton.Instance.RensanixRepo.GetRensanixHaendlerAsync(plzAktiv);
            adapter = new HaendlerAdapter(this, RensanixHaendlerListe);

            listView.Adapter = adapter;
        }
    }   
}
