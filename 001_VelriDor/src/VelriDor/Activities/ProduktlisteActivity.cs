/*
 * Shows products filtered by the category and indication stored on RensanixSingleton, using one
 * ListView that switches between a products adapter and an indications adapter. The category
 * button opens a category picker, or, while indications are listed, clears the indication and
 * returns to the products; the indications button lists the active category's indications, and
 * picking one filters the products by it. KategorieListeAktivieren and IndikationsListeAktivieren
 * color the filter buttons, set the adapter and refetch only when the singleton's filter differs
 * from the one they remember. Each resume drops the indication and shows the products.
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
using System.Threading.Tasks;
using VelriDor.Activities.Adapters;
using RENSANIX.Core;

namespace VelriDor.Activities
{
    [Activity(Label = "RENSANIX", LaunchMode = Android.Content.PM.LaunchMode.SingleInstance, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ProduktlisteActivity : RootActivity
    {
        /// <summary>
        /// Bound while products are shown; the item click compares the ListView's adapter with it
        /// to know what a tapped row stands for.
        /// </summary>
        ProdukteAdapter adapter;
        IndikationenAdapter adapterIndikationen;
        /// <summary>
        /// Category of the last product load started, compared with the singleton to decide on a
        /// refetch; set to null after a failed fetch.
        /// </summary>
        string KategorieOld = "";
        /// <summary>
        /// Category whose indications adapterIndikationen holds; indications are fetched again only
        /// for a different category.
        /// </summary>
        string KategorieIndikationOld = "";
        string IndikationGewaehltAlt = "";
        /// <summary>
        /// Counts the product loads; only the latest one fills the list.
        /// </summary>
        int ladeNummer;
        /// <summary>
        /// Current products in adapter row order, indexed by row position on a tap.
        /// </summary>
        public List<RensanixProdukt> Produkte { get; private set; }
        public List<string> RensanixIndikationsListe { get; private set; }
        private RensanixActionBar _rensanixActionbar;
        private RensanixActionBar BActionBar
        {
            get
            {
                if (_rensanixActionbar == null)
                {
                    _rensanixActionbar = new RensanixActionBar(this, 2);
                }
                return _rensanixActionbar;
            }
        }

        /// <summary>
        /// True while indications are listed; it makes the category button leave that list instead
        /// of opening the picker.
        /// </summary>
        bool IndikationsListeAktiv;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_produktiliste);

            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);
            // Both adapters start empty and are filled only after their data is fetched.
            adapter = new ProdukteAdapter(this, Enumerable.Empty<RensanixProdukt>());
            adapterIndikationen = new IndikationenAdapter(this, Enumerable.Empty<string>());

            var actionbarButton = (Button)FindViewById(Resource.Id.produktliste_actionbar_button);
            var tf = Typeface.CreateFromAsset(Assets, "NeoTechPro-Medium.otf");
            actionbarButton.SetTypeface(tf, Android.Graphics.TypefaceStyle.Normal);
            actionbarButton.SetTextColor(Android.Graphics.Color.Black);
            actionbarButton.SetTextSize(Android.Util.ComplexUnitType.Dip, 15);
            // With indications listed, the tap clears the indication and shows the products again;
            // otherwise the category picker opens.
            FindViewById<Android.Widget.Button>(Resource.Id.produktliste_actionbar_button).Click += async (sender, e) => 
            {
                if (IndikationsListeAktiv)
                {
                    RensanixSingleton.Instance.AktiveIndikation = "";
                    await KategorieListeAktivieren();
                }
                else
                KategorieAlertDialog();
            };

            var imageButtonRemoveIndikationen = FindViewById<Android.Widget.ImageButton>(Resource.Id.buttonDeleteIndikation);

            var buttonIndikationen = FindViewById<Android.Widget.Button>(Resource.Id.buttonIndikationen);
            buttonIndikationen.SetTypeface(tf, Android.Graphics.TypefaceStyle.Normal);
            buttonIndikationen.SetTextColor(Android.Graphics.Color.Black);
            buttonIndikationen.SetTextSize(Android.Util.ComplexUnitType.Dip, 15);

            // Resets the label from a chosen indication and lists the indications;
            // AktiveIndikation keeps its value until another indication or category is picked.
            buttonIndikationen.Click += async (sender, e) =>
            {
                imageButtonRemoveIndikationen.Visibility = ViewStates.Gone;
                buttonIndikationen.Gravity = GravityFlags.Center;
                buttonIndikationen.Text = "Indikationen";
                await IndikationsListeAktivieren();
            };

            imageButtonRemoveIndikationen.Visibility = ViewStates.Gone;
            buttonIndikationen.Gravity = GravityFlags.Center;
            // Leads back to the indication list, then restores the plain label; AktiveIndikation
            // is left as it is.
            imageButtonRemoveIndikationen.Click +=  async (sender, e) =>
            {
              await IndikationsListeAktivieren();
                imageButtonRemoveIndikationen.Visibility = ViewStates.Gone;
                buttonIndikationen.Gravity = GravityFlags.Center;
                buttonIndikationen.Text = "Indikationen";
            };
            var listView = (ListView)FindViewById(Resource.Id.produktliste);
            listView.ItemClick += async (sender, e) =>
            {

                // The tapped row is read from the list behind the adapter currently set, so
                // e.Position indexes Produkte or RensanixIndikationsListe.
                if (listView.Adapter == adapter)
                {
                    var produkt = Produkte[e.Position];

                    if (produkt == null)
                    {
                        return;
                    }

                    RensanixSingleton.Instance.SelectedProdukt = produkt;

                    // Compression products that are not accessories open their own screen, which
                    // gets MedKompCategory set first; all others open ProduktActivity. Both
                    // screens reach the product through SelectedProdukt, not through the intent.
                    if (produkt.IsMedizinischeKompression && !produkt.IsZubehoer)
                    {
                        RensanixSingleton.Instance.MedKompCategory = produkt.MedKompKategorie;
                        var intent = new Intent(this, typeof(ProductMedizinischeKompressionActivity));
                        StartActivity(intent);
                        return;
                    }
                    else
                    {
                        var intent = new Intent(this, typeof(ProduktActivity));
                        StartActivity(intent);
                    }
                }
                else if (listView.Adapter == adapterIndikationen)
                {
                    // The label shows the choice, KategorieListeAktivieren sees a non-empty
                    // indication and refetches, and only after that the delete button appears and
                    // the label moves left.
                    var gewaehlteIndikation = RensanixIndikationsListe[e.Position];
                    buttonIndikationen.Text = gewaehlteIndikation;
                    RensanixSingleton.Instance.AktiveIndikation = gewaehlteIndikation;
                    await KategorieListeAktivieren();
                    imageButtonRemoveIndikationen.Visibility = ViewStates.Visible;
                    buttonIndikationen.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
                }
            };
        }

        /// <summary>
        /// Lists RensanixSettings.KategorieListe; a pick clears the indication, sets the category
        /// and shows the products for it.
        /// </summary>
        private void KategorieAlertDialog()
        {
            var builder = new AlertDialog.Builder(this);
            builder.SetTitle("Kategorie wählen");
            builder.SetCancelable(true);

            builder.SetItems(RensanixSettings.KategorieListe.ToArray(), async(s1, e1) =>
            {
                if (e1.Which >= RensanixSettings.KategorieListe.Count)
                    return;
                RensanixSingleton.Instance.AktiveIndikation = "";
                RensanixSingleton.Instance.AktiveKategorie = RensanixSettings.KategorieListe[e1.Which];
                await KategorieListeAktivieren();
            });
            builder.Create().Show();
        }

        protected override void OnResume()
        {
            base.OnResume();
            BActionBar.ResetActionBarSelectState();
            // Every return here drops the indication filter; if one was set before,
            // IndikationGewaehltAlt now differs and the products are fetched again. The call below
            // is not awaited, so OnResume returns during the fetch.
            IndikationsListeAktiv = false;
            RensanixSingleton.Instance.AktiveIndikation = string.Empty;
            KategorieListeAktivieren();
        }

        /// <summary>
        /// With no indication, the category button takes the category color and the indications
        /// controls turn grey; with one, it is the other way round, marking which filter is in
        /// force. Products are refetched only on a filter change.
        /// </summary>
        async Task KategorieListeAktivieren()
        {
            if (string.IsNullOrEmpty(RensanixSingleton.Instance.AktiveIndikation))
            {
                IndikationsListeAktiv = false;

                Android.Widget.Button buttonKategorieAuswahl = (Android.Widget.Button)FindViewById(Resource.Id.produktliste_actionbar_button);
                Android.Graphics.Color buttonKategorieColor = JKColor.JKFarbeRGB(RensanixSingleton.Instance.RensanixFarbeFuerKategorie(RensanixSingleton.Instance.AktiveKategorie));
                buttonKategorieAuswahl.SetBackgroundColor(buttonKategorieColor);
                buttonKategorieAuswahl.Text = RensanixSettings.DisplayKategorie(RensanixSingleton.Instance.AktiveKategorie);
                // An empty display text for the category is shown as Alle.
                if(buttonKategorieAuswahl.Text == "")
                {
                    buttonKategorieAuswahl.Text = "Alle";
                }
                // The variable now holds the indications button, which goes grey with its plain
                // label and no delete button.
                buttonKategorieAuswahl = (Android.Widget.Button)FindViewById(Resource.Id.buttonIndikationen);
                buttonKategorieAuswahl.SetBackgroundColor(VelriDorSettings.RensanixGrey);
                buttonKategorieAuswahl.Text = "Indikationen";
                FindViewById<Android.Widget.ImageButton>(Resource.Id.buttonDeleteIndikation).SetBackgroundColor(VelriDorSettings.RensanixGrey);

                FindViewById<Android.Widget.ImageButton>(Resource.Id.buttonDeleteIndikation).Visibility = ViewStates.Gone;
                FindViewById<Android.Widget.Button>(Resource.Id.buttonIndikationen).Gravity = GravityFlags.Center;
            }
            else
            {
                // An indication is in force: the category button goes grey and the indications
                // button and its delete button take the category color.
                FindViewById<Android.Widget.Button>(Resource.Id.produktliste_actionbar_button).SetBackgroundColor(VelriDorSettings.RensanixGrey);

                Android.Widget.Button buttonIndikationen = (Android.Widget.Button)FindViewById(Resource.Id.buttonIndikationen);
                Android.Graphics.Color buttonKategorieColor = JKColor.JKFarbeRGB(RensanixSingleton.Instance.RensanixFarbeFuerKategorie(RensanixSingleton.Instance.AktiveKategorie));
                buttonIndikationen.SetBackgroundColor(buttonKategorieColor);
                FindViewById<Android.Widget.ImageButton>(Resource.Id.buttonDeleteIndikation).SetBackgroundColor(buttonKategorieColor);
            }
            var listView = (ListView)FindViewById(Resource.Id.produktliste);
            // Set before the change check, so coming back from the indications list shows the
            // products even when nothing is refetched.
            listView.Adapter = adapter;

            // der nachfolgende Code sorgt dafür, dass die Liste nur dann neu erzeugt wird, wenn die Kategorie oder die Indikation wechselt.
            // sonst bleibt der alte View bestehen (scrolPosition, etc.)
            if (RensanixSingleton.Instance.AktiveKategorie != KategorieOld || RensanixSingleton.Instance.AktiveIndikation != IndikationGewaehltAlt)
            {
                // Recorded before the await, so another call with the same filter during the fetch
                // starts no second load.
                KategorieOld = RensanixSingleton.Instance.AktiveKategorie;
                IndikationGewaehltAlt = RensanixSingleton.Instance.AktiveIndikation;
                // Cleared before the await so that products from the previous filter are not shown
                // while loading. The list is told at once, as it lays out during the await.
                adapter.Produkte.Clear();
                adapter.NotifyDataSetChanged();
                listView.SetSelection(0);
                // Example: a load takes number 3 and a category pick during its fetch takes 4;
                // when load 3 returns, 3 != 4 and its result is dropped.
                var nummer = ++ladeNummer;
                List<RensanixProdukt> produkte;
                try
                {
                    produkte = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProdukteAsync("", RensanixSingleton.Instance.AktiveKategorie, RensanixSingleton.Instance.AktiveIndikation, 0, RensanixSingleton.Instance.BereichMedizinischeKompression);
                }
                catch (Exception e)
                {
                    // Nothing is loaded, so the next resume or filter pick loads again.
                    KategorieOld = null;
                    JKTools.JKLog("Produktliste nicht geladen: " + e.Message);
                    return;
                }
                // A later filter change started its own load; this result is out of date.
                if (nummer != ladeNummer)
                    return;
                // Produkte and the adapter get the same list, so a row position indexes Produkte.
                Produkte = produkte;
                adapter.Produkte.AddRange(Produkte);
                adapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Colors the buttons for the indication view, fetches the active category's indications
        /// when it differs from KategorieIndikationOld, and only then puts the indications adapter
        /// on the ListView, so the products stay visible during the fetch.
        /// </summary>
        async Task IndikationsListeAktivieren()
        {
            IndikationsListeAktiv = true;

            Android.Widget.Button buttonKategorieAuswahl = (Android.Widget.Button)FindViewById(Resource.Id.produktliste_actionbar_button);
            buttonKategorieAuswahl.SetBackgroundColor(VelriDorSettings.RensanixGrey);
            Android.Widget.Button buttonIndikationen = (Android.Widget.Button)FindViewById(Resource.Id.buttonIndikationen);
            Android.Graphics.Color buttonKategorieColor = JKColor.JKFarbeRGB(RensanixSingleton.Instance.RensanixFarbeFuerKategorie(RensanixSingleton.Instance.AktiveKategorie));
            buttonIndikationen.SetBackgroundColor(buttonKategorieColor);
            FindViewById<Android.Widget.ImageButton>(Resource.Id.buttonDeleteIndikation).SetBackgroundColor(buttonKategorieColor);

            if (RensanixSingleton.Instance.AktiveKategorie != KategorieIndikationOld)
            {
                adapterIndikationen.Indikationen.Clear();
                
                // Recorded before the await, so a repeat tap during the fetch does not fetch
                // again.
                KategorieIndikationOld = RensanixSingleton.Instance.AktiveKategorie;
                RensanixIndikationsListe = await RensanixSingleton.Instance.IndikationsListeFuerKategorie(RensanixSingleton.Instance.AktiveKategorie, RensanixSingleton.Instance.BereichMedizinischeKompression);
                adapterIndikationen.Indikationen.AddRange(RensanixIndikationsListe);
                adapterIndikationen.NotifyDataSetChanged();
            }
            FindViewById<ListView>(Resource.Id.produktliste).Adapter = adapterIndikationen;
        }
    }
}
