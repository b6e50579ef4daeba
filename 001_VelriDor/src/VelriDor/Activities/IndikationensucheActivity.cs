/*
 * Lists the indications for the currently shared category and lets the user search them. The list
 * view's adapter starts empty and is filled from Indikationen, which the text-change handler, the
 * category dialog and ContentRefresh each replace, so tap positions stay in step with what the
 * adapter shows. Typing reloads the category's full list, filters it with
 * IndikationsListeDurchsuchen and drops replies overtaken by newer text. Tapping an entry stores
 * it in RensanixSingleton.Instance.AktiveIndikation and opens ProduktlisteZurIndikationActivity.
 * OnResume reloads only when the shared category was changed elsewhere.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using RENSANIX.Core;
using VelriDor.Activities.Adapters;
using System;
using System.Collections.Generic;
using System.Linq;
using SOLLAZO;

namespace VelriDor.Activities
{
    [Activity(
        Label = "RENSANIX",
        ScreenOrientation = ScreenOrientation.Portrait,
        LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class IndikationensucheActivity : RootActivity
    {        
        private RensanixActionBar _rensanixActionbar;
        RensanixActionBar BActionBar
        {
            get
            {
                if (_rensanixActionbar == null)
                {
                    _rensanixActionbar = new RensanixActionBar(this, RensanixMenu.Indikationssuche);
                }
                return _rensanixActionbar;
            }
        }

        /// <summary>
        /// Its Indikationen list is what the list view shows. Every refresh clears it, notifies the
        /// view, then adds the new entries.
        /// </summary>
        IndikationenAdapter adapter;

        /// <summary>
        /// Holds a local copy of the category last loaded, which ContentRefresh compares with the
        /// singleton to decide whether to reload. It starts null, so a non-null shared category
        /// causes a reload on the first resume.
        /// </summary>
        string AktiveKategorie { get; set; }
        /// <summary>
        /// Holds the entries in the same order as the adapter, so e.Position in the item click
        /// indexes it directly.
        /// </summary>
        public List<string> Indikationen { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.IndikationensucheLayout);

            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);

            FindViewById<ImageView>(Resource.Id.imgUnderLine).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);

            
            //Modeladapter init
            var listview = (ListView)FindViewById(Resource.Id.listView);
            adapter = new IndikationenAdapter(this, Enumerable.Empty<String>());
            listview.Adapter = adapter;
            
            listview.ItemClick += (sender, e) =>
            {
                // Ignores a click that comes before any list has been loaded, or a position past
                // the end of the list.
                if (Indikationen == null || Indikationen.Count == 0 || e.Position >= Indikationen.Count)
                {
                    return;
                }

                var indikation = Indikationen[e.Position];
                if(indikation == null)
                {
                    return;
                }

                RensanixSingleton.Instance.AktiveIndikation = indikation;

                var intent = new Intent(this, typeof(ProduktlisteZurIndikationActivity));
                StartActivity(intent);
            };

            var editText = (EditText)FindViewById(Resource.Id.editText);
            ImageButton ib = (ImageButton)FindViewById(Resource.Id.deleteButton);
            // The clear button starts invisible because the text field starts empty.
            ib.Alpha = 0;
            ib.Click += (sender, e) =>
            {
                // Emptying the text fires TextChanged, which clears the list.
                var edttxt = (EditText)FindViewById(Resource.Id.editText);
                edttxt.Text = string.Empty;
            };
            // searchString and searchStringOld are captured by the TextChanged lambda and keep
            // their values across its calls. searchString is what the check after the await
            // compares against.
            string searchString = string.Empty;
            string searchStringOld = "";
            editText.TextChanged += async (sender, e) =>
            {
                editText = sender as EditText;
                searchString = editText.Text;
                if (searchString.Length == 0)
                {
                    ib.Alpha = 0;
                }
                else
                {
                    ib.Alpha = 255;
                }

                // Repeated events with unchanged text do nothing, while any change empties the
                // list first.
                if (searchString != searchStringOld)
                {
                    searchStringOld = searchString;

                    adapter.Indikationen.Clear();
                    adapter.NotifyDataSetChanged();
                    // Empty text leaves the list empty rather than showing the whole category.
                    if (editText.Text.Length == 0)
                    {
                        return;
                    }

                    var suchText = searchString;
                    // The full category list is loaded again on every change and then filtered
                    // locally.
                    var indikations = await RensanixSingleton.Instance.IndikationsListeFuerKategorie(RensanixSingleton.Instance.AktiveKategorie, RensanixSingleton.Instance.BereichMedizinischeKompression);
                    // The field changed while loading: this reply is for an older text.
                    if (suchText != searchString)
                        return;
                    // Indikationen becomes the filtered list and the adapter receives the same
                    // entries, so a tap lands on the filtered position.
                    Indikationen = RensanixSingleton.Instance.IndikationsListeDurchsuchen(indikations, searchString);

                    adapter.Indikationen.Clear();
                    adapter.Indikationen.AddRange(Indikationen);
                    adapter.NotifyDataSetChanged();
                }
            };

            ImageButton button = FindViewById<ImageButton>(Resource.Id.kategorieButton);
            button.Click += (sender, e) =>
            {
                KategorieAlertDialog();
            };

            Button kategorieButton = FindViewById<Button>(Resource.Id.kategorieButton2);

            Android.Graphics.Typeface defaultFont = Typeface.CreateFromAsset(Assets, "NeoTechPro-Medium.otf");
            kategorieButton.SetTypeface(defaultFont, TypefaceStyle.Normal);
            kategorieButton.SetTextColor(Android.Graphics.Color.Black);
            kategorieButton.SetTextSize(Android.Util.ComplexUnitType.Dip, 15);
            // Both the image button and this text button open the same category dialog.
            kategorieButton.Click += (sender, e) =>
            {
                KategorieAlertDialog();
            };
        }

        void KategorieAlertDialog()
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetTitle("Kategorie wählen");
            builder.SetCancelable(true);

            // The item labels come from KategorieListe, and the handler indexes that same list
            // with e1.Which after checking the bound.
            builder.SetItems(RensanixSettings.KategorieListe.ToArray(), async (s1, e1) =>
            {
                if (e1.Which >= RensanixSettings.KategorieListe.Count)
                {
                    return;
                }

                var edtxt = (EditText)FindViewById(Resource.Id.editText);
                // Clearing the text first lets TextChanged empty the list before the new
                // category's full list is added below, so that category is shown unfiltered.
                edtxt.Text = "";

                RensanixSingleton.Instance.AktiveKategorie = RensanixSettings.KategorieListe[e1.Which];
                AktiveKategorie = RensanixSingleton.Instance.AktiveKategorie;

                Button kategorieButton = FindViewById<Button>(Resource.Id.kategorieButton2);
                kategorieButton.Text = RensanixSettings.DisplayKategorie(AktiveKategorie);

                // Loads the whole category list without any search filter, since the text was just
                // cleared.
                Indikationen = await RensanixSingleton.Instance.IndikationsListeFuerKategorie(RensanixSingleton.Instance.AktiveKategorie, RensanixSingleton.Instance.BereichMedizinischeKompression);
                adapter.Indikationen.Clear();
                adapter.NotifyDataSetChanged();
                adapter.Indikationen.AddRange(Indikationen);
                adapter.NotifyDataSetChanged();
                var list = (ListView)FindViewById(Resource.Id.listView);
                // Scrolls back to the first entry of the new category.
                list.SetSelection(0);
            });

            builder.Create().Show();
        }

        protected override void OnResume()
        {
            base.OnResume();

            ContentRefresh();
        }

        /// <summary>
        /// Declared async void so OnResume does not wait for the load. It reloads only when another
        /// screen changed the shared category since this one last loaded. Example: "Knie" here and
        /// "Hand" in the singleton leads to a reload for "Hand".
        /// </summary>
        async void ContentRefresh()
        {
            if(AktiveKategorie != RensanixSingleton.Instance.AktiveKategorie)
            {
                EditText editText = (EditText)FindViewById(Resource.Id.editText);
                // Focus leaves the text field before its text is cleared. The cleared text fires
                // TextChanged, which empties the list ahead of the reload.
                editText.ClearFocus();
                BActionBar.ResetActionBarSelectState();

                AktiveKategorie = RensanixSingleton.Instance.AktiveKategorie;

                editText.Text = "";

                Button button = FindViewById<Button>(Resource.Id.kategorieButton2);

                button.Text = RensanixSettings.DisplayKategorie(AktiveKategorie);
                // An empty category replaces the DisplayKategorie label with "Alle Kategorien".
                if (string.IsNullOrEmpty(AktiveKategorie))
                {
                    button.Text = "Alle Kategorien";
                }

                Indikationen = (await RensanixSingleton.Instance.IndikationsListeFuerKategorie(RensanixSingleton.Instance.AktiveKategorie, RensanixSingleton.Instance.BereichMedizinischeKompression));
                adapter.Indikationen.Clear();
                adapter.NotifyDataSetChanged();
                var listView = FindViewById<ListView>(Resource.Id.listView);

                adapter.Indikationen.AddRange(Indikationen);
                adapter.NotifyDataSetChanged();
                // Scrolls to the first entry and moves focus from the text field to the list.
                listView.SetSelection(0);
                listView.FocusableInTouchMode = true;
                listView.RequestFocus();
            }
        }
    }
}
