/*
 * Shows the contact details of the dealer currently selected in RensanixSingleton. The details
 * appear in a web view loaded from kontakt.html, with buttons to save the contact, dial, send
 * e-mail, show the dealer on the map and start navigation. OnCreate wires the buttons and loads
 * the page without dealer content. OnResume calls RefreshHaendlerData, which hides the buttons
 * whose data is missing and reloads the page with the dealer's HTML. Every handler reads
 * SelectedHaendler when it runs instead of keeping a copy, so it acts on whatever dealer is
 * selected at that moment.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Views;
using Android.Widget;
using Android.OS;
using RENSANIX.Core;
using Plugin.Messaging;
using MimeNia;
using Jk;

namespace VelriDor.Activities
{
    [Activity(Label = "RENSANIX", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class HaendlerDetailsActivity : RootActivity
    {
        /// <summary>
        /// HaendlerID zum Abgleich beim Resume
        /// </summary>
        private int AktiveHaendlerID = -1;

        RensanixActionBar _rensanixActionbar;
        private RensanixActionBar BActionBar => _rensanixActionbar ?? (_rensanixActionbar = new RensanixActionBar(this, (int)RensanixActionBar.RensanixMenuType.Standort));

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.HaendlerDetailLayout);
            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);

            var webView = (RensanixWebView)FindViewById(Resource.Id.haendlerContentWebView);
            // The first argument of Layout3 is empty here, so the page opens without dealer
            // content. The third argument is "100" here and "70" in RefreshHaendlerData.
            var jsString = "javascript:Layout3(\"\",\"" + RensanixSettings.FontSizeAndroid.ToString() + "\",\"100\")";
            webView.JKWebViewInit(this, "kontakt.html", jsString, false);

            //Kontakt Speichern
            var adresseButton = (ImageButton)FindViewById(Resource.Id.haendlerButtonAdresse);
            adresseButton.Click += (sender, e) =>
            {
                // With no dealer selected, the button does nothing and shows no dialog.
                if (RensanixSingleton.Instance.SelectedHaendler == null)
                    return;

                var builder = new AlertDialog.Builder(this);
                builder.SetMessage("Die Adresse von " + RensanixSingleton.Instance.SelectedHaendler.CustomerName + " wird zu Ihrem Adressbuch hinzugefügt.");
                builder.SetTitle("Adresse");
                builder.SetPositiveButton("Hinzufügen", async (sBuilder, eBuilder) =>
                {
                    // Checked again because this callback runs later, when the user confirms, and
                    // reads the singleton's selection anew at that point.
                    if (RensanixSingleton.Instance.SelectedHaendler == null)
                        return;
                    // The contact name joins CustomerName and CustomerName2 with a space. The
                    // contacts service is resolved from IocContainer on each confirmation.
                    await IocContainer.Resolve<IContactsService>().SaveContact(RensanixSingleton.Instance.SelectedHaendler.CustomerName + " " + RensanixSingleton.Instance.SelectedHaendler.CustomerName2,
                        RensanixSingleton.Instance.SelectedHaendler.CustomerAddress,
                        RensanixSingleton.Instance.SelectedHaendler.CustomerPostCode,
                        RensanixSingleton.Instance.SelectedHaendler.CustomerCity,
                        RensanixSingleton.Instance.SelectedHaendler.CustomerPhone,
                        RensanixSingleton.Instance.SelectedHaendler.CustomerFax,
                        RensanixSingleton.Instance.SelectedHaendler.CustomereMail
                        );
                });
                builder.SetNegativeButton("Abbrechen", (sBuilder, eBuilder) =>
                {
                });
                var dialog = builder.Create();
                dialog.Show();
            };

            var telefonButton = (ImageButton)FindViewById(Resource.Id.haendlerButtonTelefon);
            telefonButton.Click += (sender, e) =>
            {
                // Dialing needs a non-empty phone number. RefreshHaendlerData also hides this
                // button in that case.
                if (RensanixSingleton.Instance.SelectedHaendler == null 
                    || RensanixSingleton.Instance.SelectedHaendler.CustomerPhone == null
                    || RensanixSingleton.Instance.SelectedHaendler.CustomerPhone.Length == 0)
                    return;

                var builder = new AlertDialog.Builder(this);
                builder.SetMessage("Die Nummer von " + RensanixSingleton.Instance.SelectedHaendler.CustomerName + " wird gewählt.");
                builder.SetTitle("Telefon");
                builder.SetPositiveButton("Anrufen", (sBuilder, eBuilder) =>
                {
                    try
                    {
                        var telefonnummer = RensanixSingleton.Instance.SelectedHaendler.CustomerPhone;
                        // ActionDial opens the dialer with the number filled in, and the user
                        // still starts the call. Any exception from starting it is caught, so the
                        // dialog simply closes.
                        var intent = new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + telefonnummer));
                        StartActivity(intent);
                    }
                    catch (Exception)
                    {
                    }
                });
                builder.SetNegativeButton("Abbrechen", (sBuilder, eBuilder) =>
                {
                });
                var dialog = builder.Create();
                dialog.Show();
            };

            var mailButton = (ImageButton)FindViewById(Resource.Id.haendlerButtonMail);
            mailButton.Click += (sender, e) =>
            {
                if (RensanixSingleton.Instance.SelectedHaendler == null 
                    || RensanixSingleton.Instance.SelectedHaendler.CustomereMail == null
                    || RensanixSingleton.Instance.SelectedHaendler.CustomereMail.Length == 0)
                    return;

                var emailMessenger = CrossMessaging.Current.EmailMessenger;
                // If an e-mail app is available, a mail is composed with the dealer as recipient,
                // the subject "Anfrage" and the salutation from settings. The return skips the
                // dialog below, which is shown only when no e-mail app is found.
                if (emailMessenger.CanSendEmail)
                {
                    // Send simple e-mail to single receiver without attachment
                    var message = new EmailMessageBuilder()
                      .To(RensanixSingleton.Instance.SelectedHaendler.CustomereMail)
                      .Subject("Anfrage")
                      .Body(RensanixSettings.RensanixEMailAnrede)
                      .Build();
                    emailMessenger.SendEmail(message);
                    return;
                }
                var builder = new AlertDialog.Builder(this);
                builder.SetMessage("Es wurde keine App zum senden von E-Mails gefunden.");
                builder.SetTitle("E-Mail");
                builder.SetNegativeButton("Abbrechen", (sBuilder, eBuilder) =>
                {
                });
                var dialog = builder.Create();
                dialog.Show();
            };

            var karteButton = (ImageButton)FindViewById(Resource.Id.haendlerButtonKarte);
            karteButton.Click += (sender, e) =>
            {
                // Copies the current selection into the separate map selection before the map
                // screen starts. No null check is made here.
                RensanixSingleton.Instance.SelectedHaendlerAufDerKarteAnzeigen = RensanixSingleton.Instance.SelectedHaendler;
                var karteActivity = new Intent(this, typeof(HaendlerKarteActivity));
                StartActivity(karteActivity);
            };

            var navButton = (ImageButton)FindViewById(Resource.Id.haendlerButtonNavigation);
            navButton.Click += async (sender, e) =>
            {
                if (RensanixSingleton.Instance.SelectedHaendler == null)
                    return;

                // The coordinates are only checked for availability. The route target below is
                // built from the address text, not from the position.
                if (await RensanixSingleton.Instance.SelectedHaendler.HaendlerPositionAsync() == null)
                {
                    var builder = new AlertDialog.Builder(this);
                    builder.SetMessage("Die GPS Koordinaten konnten nicht ermittelt werden. ");
                    builder.SetTitle("Fehler");
                    builder.SetPositiveButton("Abbrechen", (sBuilder, eBuilder) =>
                    {
                    });
                    var dialog = builder.Create();
                    dialog.Show();
                    return;
                }

                // The destination is the street, postcode and city joined by commas and placed
                // directly into the URL.
                string geoUri = "http://maps.google.com/maps?&daddr=" + RensanixSingleton.Instance.SelectedHaendler.CustomerAddress
                                + "," + RensanixSingleton.Instance.SelectedHaendler.CustomerPostCode
                                + "," + RensanixSingleton.Instance.SelectedHaendler.CustomerCity;
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(geoUri));
                // Pins the intent to the Google Maps component. If that app is not installed,
                // StartActivity throws ActivityNotFoundException and the fallback runs.
                intent.SetClassName("com.google.android.apps.maps", "com.google.android.maps.MapsActivity");
                try
                {
                    StartActivity(intent);
                }
                catch (ActivityNotFoundException)
                {
                    // no google maps? try with browser
                    try
                    {
                        // Uses the same URL without a fixed component, so any app that handles
                        // http links can open it.
                        var geoUri2 = "http://maps.google.com/maps?&daddr=" + RensanixSingleton.Instance.SelectedHaendler.CustomerAddress
                                + "," + RensanixSingleton.Instance.SelectedHaendler.CustomerPostCode
                                + "," + RensanixSingleton.Instance.SelectedHaendler.CustomerCity;
                        Intent intent2 = new Intent(Intent.ActionView, Android.Net.Uri.Parse(geoUri2));
                        StartActivity(intent2);
                    }
                    catch (ActivityNotFoundException)
                    {
                        // Reached only when neither Google Maps nor any other app can handle the
                        // link.
                        Toast.MakeText(this, "Es wurde keine App zur Navigation gefunden.", ToastLength.Long).Show();
                    }
                }
            };

        }

        protected override void OnResume()
        {
            base.OnResume();
            BActionBar.ResetActionBarSelectState();
            // Without a selected dealer RefreshHaendlerData returns at once.
            if (RensanixSingleton.Instance.SelectedHaendler?.Id != AktiveHaendlerID)
            {
                RefreshHaendlerData();
            }
        }

        private void RefreshHaendlerData()
        {
            // With no dealer selected, the buttons and the page keep their current state.
            if (RensanixSingleton.Instance.SelectedHaendler == null)
                return;

            var button = (ImageButton)FindViewById(Resource.Id.haendlerButtonTelefon);

            //TELEFON
            if (string.IsNullOrEmpty(RensanixSingleton.Instance.SelectedHaendler.CustomerPhone))
            {
                button.Visibility = ViewStates.Gone;
            }
            else
            {
                button.Visibility = ViewStates.Visible;
            }

            //EMAIL
            button = (ImageButton)FindViewById(Resource.Id.haendlerButtonMail);
            if (string.IsNullOrEmpty(RensanixSingleton.Instance.SelectedHaendler.CustomereMail))
            {
                button.Visibility = ViewStates.Gone;
            }
            else
            {
                button.Visibility = ViewStates.Visible;
            }

            //KARTE
            button = (ImageButton)FindViewById(Resource.Id.haendlerButtonKarte);
            // The map and navigation buttons are both keyed on the city, not on the street or the
            // coordinates.
            if (string.IsNullOrEmpty(RensanixSingleton.Instance.SelectedHaendler.CustomerCity))
            {
                button.Visibility = ViewStates.Gone;
            }
            else
            {
                button.Visibility = ViewStates.Visible;
            }

            //NAVIGATION
            button = (ImageButton)FindViewById(Resource.Id.haendlerButtonNavigation);
            if (string.IsNullOrEmpty(RensanixSingleton.Instance.SelectedHaendler.CustomerCity))
            {
                button.Visibility = ViewStates.Gone;
            }
            else
            {
                button.Visibility = ViewStates.Visible;
            }

            var webView = (RensanixWebView)FindViewById(Resource.Id.haendlerContentWebView);
            webView.NestedScrollingEnabled = false;

            var htmlString = RensanixSingleton.Instance.SelectedHaendler.HaendlerWebViewHtmlString();
            // The dealer HTML comes escaped for a JavaScript string literal.
            var jsString = "javascript:Layout3(\""+ htmlString + "\",\"" + RensanixSettings.FontSizeAndroid.ToString() + "\",\"70\")";
            // Reloads kontakt.html with the dealer's HTML. The third Layout3 argument is "70"
            // here, compared with "100" in OnCreate.
            webView.JKWebViewInit(this, "kontakt.html", jsString,false);
        }
    }
}
