/*
 * Shows the user's favourite products in a list and lets them export marked products by e-mail or
 * remove them from the favourites. After the layout is set, LayoutAndContentSetup wires three
 * bottom buttons to a single mode value shared through closures, then loads the favourites
 * asynchronously and binds them to a FavoritenAdapter. RefreshMenuAnsicht turns that mode into
 * button labels, colours and visibility. The activity also subscribes to the singleton's
 * FavoritenRefreshAction so it can reload the list when that action fires, and it unsubscribes in
 * OnDestroy.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using RENSANIX.Core;
using RENSANIX.Core.Model;
using Plugin.Messaging;
using VelriDor.Activities.Adapters;

namespace VelriDor.Activities
{
    [Activity(Label = "RENSANIX", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class FavoritenActivity : RootActivity
    {
        RensanixActionBar _rensanixActionbar;
        /// <summary>
        /// Created on first use, which is the first OnResume, and then reused for the life of the
        /// activity.
        /// </summary>
        private RensanixActionBar BActionBar => _rensanixActionbar ?? (_rensanixActionbar = new RensanixActionBar(this, 5));
        private FavoritenAdapter adapter;
        // Empty until the favourites have loaded, so the buttons can be used meanwhile.
        private List<RensanixProdukt> Produkte = new List<RensanixProdukt>();
        /// <summary>
        /// Holds the exact delegate added to FavoritenRefreshAction; removing an event handler
        /// needs that same delegate instance, and a new lambda would not match it.
        /// </summary>
        private Action favoritenRefresh;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.FavoritenLayout);
            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);
            // LayoutAndContentSetup is async void, so OnCreate returns as soon as it reaches its
            // first await, before the favourites have loaded.
            LayoutAndContentSetup();
        }

        private async void LayoutAndContentSetup()
        {
            var typeFace = Typeface.CreateFromAsset(Assets,"NeoTechStd-Regular.otf");
            //Werte verwenden wie vorher
            //0 = kein Edit
            //1 = Export
            //2 = Entfernen
            int menuModus = 0;

            //0 = Export , modus 1 = E-Mail , modus 2 = Entfernen
            var buttonLinks = (Button)FindViewById(Resource.Id.bedienfeldButtonLinks);
            buttonLinks.SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
            buttonLinks.SetTypeface(typeFace, TypefaceStyle.Normal);
            buttonLinks.SetTextSize(Android.Util.ComplexUnitType.Dip, 15);
            // menuModus is a local captured by all three click handlers, so they share one state.
            // The left button switches from mode 0 into export mode 1, and in modes 1 and 2 it
            // acts on the marked products. The middle button switches from 0 into remove mode 2,
            // and in modes 1 and 2 it marks or unmarks every product. The right button always
            // returns to mode 0.
            buttonLinks.Click += (sender, e) =>
            {
                if (menuModus == 0)
                {
                    //Exportsmodus
                    menuModus = 1;
                }
                else if (menuModus == 1)
                {
                    //Exportieren
                    int ausgewahlteArtikel = 0;
                    // Collects the products whose FavoritMarkiert flag is set. For example, with 5
                    // favourites of which 3 are marked, the count is 3 and the dialog reads "(3)".
                    var produkteZumExport = new List<RensanixProdukt>();
                    foreach (var produkt in Produkte)
                    {
                        if (produkt.FavoritMarkiert)
                        {
                            ausgewahlteArtikel++;
                            produkteZumExport.Add(produkt);
                        }
                    }
                    // If nothing is marked, only a hint is shown, and the mode stays at 1 so the
                    // user can mark products and press again.
                    if (ausgewahlteArtikel == 0)
                    {
                        var builder = new AlertDialog.Builder(this);
                        builder.SetMessage("Bitte wählen Sie zuerst die gewünschten Produkte aus.");
                        builder.SetTitle("Hinweis");
                        builder.SetPositiveButton("Ok", (senderAlert, args) =>
                        {
                        });
                        var dialog = builder.Create();
                        dialog.Show();
                    }
                    else
                    {
                        var builder = new AlertDialog.Builder(this);
                        builder.SetMessage("Die gewählten Artikel (" + ausgewahlteArtikel.ToString() + ") werden exportiert.");
                        builder.SetTitle("Export");
                        builder.SetPositiveButton("Exportieren", (senderAlert, args) =>
                        {
                            // The mail is composed only when the platform reports that an e-mail
                            // app is available. Otherwise the dialog closes and nothing else
                            // happens.
                            if (CrossMessaging.Current.EmailMessenger.CanSendEmail)
                            {
                                var message = new EmailMessageBuilder()
                                    .Subject("Rensanix Produkte")
                                    .Body(RensanixSingleton.Instance.FavoritenEmailBodyErzeugenText(produkteZumExport))
                                    .Build();
                                CrossMessaging.Current.EmailMessenger.SendEmail(message);
                            }
                        });
                        builder.SetNegativeButton("Abbrechen", (senderAlert, args) =>
                        {
                        });
                        var dialog = builder.Create();
                        dialog.Show();
                    }
                }
                else if (menuModus == 2)
                {
                    //Entfernen
                    int ausgewahlteArtikel = 0;
                    var produkteZumEntfernen = new List<RensanixProdukt>();
                    foreach (var produkt in Produkte)
                    {
                        if (produkt.FavoritMarkiert)
                        {
                            ausgewahlteArtikel++;
                            produkteZumEntfernen.Add(produkt);
                        }
                    }
                    if (ausgewahlteArtikel == 0)
                    {
                        var builder = new AlertDialog.Builder(this);
                        builder.SetMessage("Bitte wählen Sie zuerst die gewünschten Produkte aus.");
                        builder.SetTitle("Hinweis");
                        builder.SetPositiveButton("Ok", (senderAlert, args) =>
                        {
                        });
                        var dialog = builder.Create();
                        dialog.Show();
                    }
                    else
                    {
                        var builder = new AlertDialog.Builder(this);
                        builder.SetMessage("Die gewählten Artikel (" + ausgewahlteArtikel.ToString() + ") werden entfernt.");
                        builder.SetTitle("Entfernen");
                        builder.SetPositiveButton("Entfernen", async (senderAlert, args) =>
                        {
                            // Each marked product is removed from the favourites, has both flags
                            // cleared and is saved. Each await finishes before the next product is
                            // handled, so the removals and saves run one after another.
                            for (int c = produkteZumEntfernen.Count - 1; c >= 0; c--)
                            {
                                var produkt = produkteZumEntfernen[c];
                                await RensanixSingleton.Instance.FavoritEntfernen(produkt);
                                produkt.Favorit = false;
                                produkt.FavoritMarkiert = false;
                                await RensanixSingleton.Instance.RensanixRepo.SaveRensanixProduktAsync(produkt);
                            }
                        });
                        builder.SetNegativeButton("Abbrechen", (senderAlert, args) =>
                        {
                        });
                        var dialog = builder.Create();
                        dialog.Show();
                    }
                }

                // This runs right after a dialog is shown, not after the user answers it. Labels
                // and list rows therefore reflect the state at the moment of the click.
                RefreshMenuAnsicht(menuModus);
                adapter?.NotifyDataSetChanged();
            };

            //0
            var buttonMitte = (Button)FindViewById(Resource.Id.bedienfeldButtonMitte);
            buttonMitte.SetBackgroundColor(VelriDorSettings.RensanixGrey);
            buttonMitte.SetTypeface(typeFace, TypefaceStyle.Normal);
            buttonMitte.SetTextSize(Android.Util.ComplexUnitType.Dip, 15);
            buttonMitte.Click += async (sender, e) =>
            {
                if (menuModus == 0)
                {
                    menuModus = 2;
                }
                else if (menuModus > 0)
                {
                    // Checks whether every product is marked. An empty list counts as all marked,
                    // so the unmark branch runs over nothing.
                    bool alleMarkiert = true;
                    foreach (var produkt in Produkte)
                    {
                        if (!produkt.FavoritMarkiert)
                        {
                            alleMarkiert = false;
                            break;
                        }
                    }
                    // Toggles as a whole: if all are marked they are all unmarked, otherwise they
                    // are all marked. With 2 of 4 marked, a press marks all 4, and a second press
                    // unmarks all 4.
                    if (alleMarkiert)
                    {
                        foreach (var produkt in Produkte)
                        {
                            produkt.FavoritMarkiert = false;
                            // Every product is saved with its own awaited call. The middle
                            // button's label is refreshed only after the whole loop has finished.
                            await RensanixSingleton.Instance.RensanixRepo.SaveRensanixProduktAsync(produkt);
                        }
                    }
                    else
                    {
                        foreach (var produkt in Produkte)
                        {
                            produkt.FavoritMarkiert = true;
                            await RensanixSingleton.Instance.RensanixRepo.SaveRensanixProduktAsync(produkt);
                        }
                    }
                }
                RefreshMenuAnsicht(menuModus);
                adapter?.NotifyDataSetChanged();
            };

            //0
            var buttonRechts = (Button)FindViewById(Resource.Id.bedienfeldButtonRechts);
            // Hidden in mode 0. RefreshMenuAnsicht shows it only in modes 1 and 2.
            buttonRechts.Visibility = ViewStates.Gone;
            buttonRechts.SetBackgroundColor(VelriDorSettings.RensanixGrey);
            buttonRechts.SetTypeface(typeFace, TypefaceStyle.Normal);
            buttonRechts.SetTextSize(Android.Util.ComplexUnitType.Dip, 15);
            buttonRechts.Click += (sender, e) =>
            {
                //wenn wir das Menü ausblenden, gehen wir auch in den Normalmodus
                menuModus = 0;
                RefreshMenuAnsicht(menuModus);
            };

            var listView = (ListView)FindViewById(Resource.Id.listVIEWDesFavoritenLayouts);
            //Hier nun unser Produktlayout mit der ListView verbinden
            Produkte = await RensanixSingleton.Instance.RensanixRepo.GetRensanixFavoritenAsync();
            adapter = new FavoritenAdapter(this, Produkte);
            listView.Adapter = adapter;

            listView.ItemClick += (sender, e) =>
            {
                var klickProdukt = adapter[e.Position];
            };

            // The handler is removed again in OnDestroy, so the singleton does not keep this
            // activity alive.
            favoritenRefresh = async () =>
            {
                // Empties the list on screen at once. After that it loads the favourites again and
                // replaces both Produkte and the adapter with new instances, so the handlers see
                // the fresh products.
                adapter.Produkte.Clear();
                adapter.NotifyDataSetChanged();

                Produkte = await RensanixSingleton.Instance.RensanixRepo.GetRensanixFavoritenAsync();
                adapter = new FavoritenAdapter(this, Produkte);
                listView.Adapter = adapter;
            };
            RensanixSingleton.Instance.FavoritenRefreshAction += favoritenRefresh;
        }

        protected override void OnDestroy()
        {
            RensanixSingleton.Instance.FavoritenRefreshAction -= favoritenRefresh;
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs on every return to this screen, not only on the first start.
            BActionBar.ResetActionBarSelectState();
        }

        /// <summary>
        /// Returns "Alle auswählen" as soon as any product is unmarked, and "Alle abwählen"
        /// otherwise, including when the list is empty. This matches the toggle rule of the middle
        /// button, so the label names what the next press will do.
        /// </summary>
        private string AbOderAuswaehlenString()
        {
            foreach (RensanixProdukt p in Produkte)
            {
                if (p.FavoritMarkiert == false)
                {
                    return "Alle auswählen";
                }
            }
            return "Alle abwählen";
        }

        /// <summary>
        /// Looks the three buttons up again by ID on every call. Mode 0 shows the plain labels and
        /// hides the right button. Modes 1 and 2 show the action label and the mark-all label and
        /// make the right button visible. Any other value leaves the buttons unchanged.
        /// </summary>
        private void RefreshMenuAnsicht(int modus)
        {
            //Wir gehen von Links zu rechts
            var buttonLinks = (Button)FindViewById(Resource.Id.bedienfeldButtonLinks);
            var buttonMitte = (Button)FindViewById(Resource.Id.bedienfeldButtonMitte);
            var buttonRechts = (Button)FindViewById(Resource.Id.bedienfeldButtonRechts);

            if (modus == 0)
            {
                //Verändert den Hintergrund der Buttons
                buttonLinks.SetBackgroundColor(VelriDorSettings.RensanixGrey);
                buttonLinks.Text = "Exportieren";
                buttonMitte.SetBackgroundColor(VelriDorSettings.RensanixGrey);
                buttonMitte.Text = "Bearbeiten";
                buttonRechts.Visibility = ViewStates.Gone;
            }

            //Export
            if (modus == 1)
            {
                buttonLinks.SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
                buttonLinks.Text = "E-Mail";
                buttonMitte.SetBackgroundColor(VelriDorSettings.RensanixGrey);
                buttonMitte.Text = AbOderAuswaehlenString();
                buttonRechts.Visibility = ViewStates.Visible;
                buttonRechts.SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
            }

            //Entfernen
            if (modus == 2)
            {
                buttonLinks.SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
                buttonLinks.Text = "Entfernen";
                buttonMitte.SetBackgroundColor(VelriDorSettings.RensanixGrey);
                buttonMitte.Text = AbOderAuswaehlenString();
                buttonRechts.Visibility = ViewStates.Visible;
                buttonRechts.SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
            }
        }
    }
}
