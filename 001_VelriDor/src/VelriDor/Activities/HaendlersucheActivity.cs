/*
 * A live dealer search. Each text change clears the shown results and, for non-empty text, queries
 * the repository and appends the reply to the adapter's list. The counter suchNummer numbers every
 * change, so a reply is used only if no later change has happened while it was loading. A tapped
 * result is stored as SelectedHaendler before HaendlerDetailsActivity starts. A clear button,
 * shown only while the field has text, empties the field.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Widget;
using VelriDor.Activities.Adapters;
using RENSANIX.Core;
using RENSANIX.Core.Model;
using System;
using System.Collections.Generic;
using System.Linq;


namespace VelriDor.Activities
{
    [Activity(Label = "RENSANIX", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class HaendlersucheActivity : RootActivity
    {
        public List<RensanixHaendler> RensanixHaendlerListe { get; private set; }
        HaendlerAdapter adapter;
        /// <summary>
        /// Increases on every text change. A reply is used only if the counter still holds the
        /// value taken when its request started.
        /// </summary>
        int suchNummer;

        private RensanixActionBar _rensanixActionbar;
        RensanixActionBar BActionBar
        {
            get
            {
                if (_rensanixActionbar == null)
                {
                    _rensanixActionbar = new RensanixActionBar(this, (int)RensanixActionBar.RensanixMenuType.Home);
                }
                return _rensanixActionbar;
            }
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Haendlersuche_activity);
            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);


            ImageView imageView = (ImageView)FindViewById(Resource.Id.searchCollapsLayout);
            imageView.SetBackgroundColor(VelriDorSettings.RensanixGreySelected);

            ListView listView = (ListView)FindViewById(Resource.Id.rensanixHaendlerListView);
            // The adapter starts empty and is never replaced. Results are changed in place through
            // adapter.Haendler, followed by NotifyDataSetChanged.
            adapter = new HaendlerAdapter(this, Enumerable.Empty<RensanixHaendler>());
            listView.Adapter = adapter;
            listView.ItemClick += (sender, e) =>
            {
                // Clicks read from RensanixHaendlerListe, which holds the search result the adapter
                // shows.
                var clickedHaendler = RensanixHaendlerListe[e.Position];

                if (clickedHaendler == null)
                {
                    return;
                }

                RensanixSingleton.Instance.SelectedHaendler = clickedHaendler;
                Intent intent = new Intent(this, typeof(HaendlerDetailsActivity));
                StartActivity(intent);
            };

            EditText editText = (EditText)FindViewById(Resource.Id.rensanixEditTextFreistellenSuche);
            var ButtonDeleteEditText = (ImageButton)FindViewById(Resource.Id.rensanixInseratEditTextSuche);

            // The clear button is hidden by zero alpha while the field is empty.
            ButtonDeleteEditText.Alpha = 0;
            ButtonDeleteEditText.Click += delegate (object sender, EventArgs e)
            {
                ((EditText)FindViewById(Resource.Id.rensanixEditTextFreistellenSuche)).Text = "";
            };

            editText.TextChanged += async delegate (object sender, TextChangedEventArgs e)
            {
                editText = sender as EditText;
                if (editText.Text.Length == 0)
                {
                    ButtonDeleteEditText.Alpha = 0;
                }
                else
                {
                    ButtonDeleteEditText.Alpha = 255;
                }


                // Old results are cleared before the new request, so they do not stay visible
                // while it loads.
                adapter.Haendler.Clear();
                adapter.NotifyDataSetChanged();
                // The counter is increased before the empty check, so a reply still loading for
                // earlier text is also dropped when the field is cleared.
                var nummer = ++suchNummer;

                if (editText.Text.Length == 0)
                {
                    return;
                }

                // A reply that arrives after a later keystroke is dropped, so only the latest
                // search is shown. The value -1 is passed the same way the list screen uses a
                // postal code.
                var liste = await RensanixSingleton.Instance.RensanixRepo.GetRensanixHaendlerAsync(editText.Text, -1);
                if (nummer != suchNummer)
                    return;
                // Stored so item clicks index the same entries that were just added to the
                // adapter.
                RensanixHaendlerListe = liste;
                adapter.Haendler.AddRange(RensanixHaendlerListe);
                adapter.NotifyDataSetChanged();
            };

        }

        protected override void OnResume()
        {
            base.OnResume();
            BActionBar.ResetActionBarSelectState();
        }
    }
}
