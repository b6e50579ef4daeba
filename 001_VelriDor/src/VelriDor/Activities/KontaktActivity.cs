/*
 * Shows a contact and imprint screen and gates leaving it behind a privacy acceptance. OnCreate
 * fills a web view with contact HTML in which version and build placeholders are replaced. It also
 * styles the title, switch and button, and wires the address, phone, email and two console
 * buttons. Two settings keys hold the crash-report opt-in and the acceptance flag.
 * AcceptButtonClick is the only writer of the acceptance flag. Until that flag is set, OnResume
 * and OnBackPressed show a notice instead of letting the user leave, and UpdateDsgvoButton mirrors
 * the flag on the accept button.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using SOLLAZO;
using RENSANIX.Core;
using MimeNia;
using Plugin.Messaging;
using Plugin.Settings;

namespace VelriDor.Activities
{
    [Activity(
        Label = "RENSANIX",
        ScreenOrientation = ScreenOrientation.Portrait,
        LaunchMode = LaunchMode.SingleTask)]

    public class KontaktActivity : RootActivity
    {
        /// <summary>
        /// Settings key for the crash-report opt-in; it is read with default true, so reports count
        /// as allowed until the switch is turned off.
        /// </summary>
        private const string DsgvoCrashReportsKey = "DsgvoCrashReportsKey";
        /// <summary>
        /// Settings key for privacy acceptance; it is read with default false in three places and
        /// set to true only in AcceptButtonClick.
        /// </summary>
        private const string DsgvoAcceptedKey = "DsgvoAcceptedKey";
        /// <summary>
        /// Used both as the email field of the saved contact and as the recipient in the email
        /// composer.
        /// </summary>
        private const string KontaktEMail = "app.admin@contact.example";

        /// <summary>
        /// Backing field for BActionBar; it stays null until the property is first read in
        /// OnResume.
        /// </summary>
        private RensanixActionBar _rensanixActionbar;
        /// <summary>
        /// Created lazily; the contact screen's action bar is in mode 7.
        /// </summary>
        private RensanixActionBar BActionBar
        {
            get
            {
                if (_rensanixActionbar == null)
                {
                    _rensanixActionbar = new RensanixActionBar(this, 7);
                }
                return _rensanixActionbar;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Kontakt);
            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);

            var webViewKontakt = (RensanixWebView)FindViewById(Resource.Id.web_view_kontakt);
            webViewKontakt.SetScrollContainer(false);
            webViewKontakt.VerticalScrollBarEnabled = false;
            webViewKontakt.HorizontalScrollBarEnabled = false;

            // Placeholder replacement swaps every occurrence of each token, e.g. "V kversion /
            // kbuildnummer" with version "2.1" and build "45" becomes "V 2.1 / 45".
            var kontaktHtml = RensanixSingleton.Instance.KontaktViewHtmlString();
            var versionNumber = IocContainer.Resolve<IJkHelpers>().VersionNumber;
            var buildNumber = IocContainer.Resolve<IJkHelpers>().BuildNumber;
            kontaktHtml = kontaktHtml.Replace("kversion", versionNumber);
            kontaktHtml = kontaktHtml.Replace("kbuildnummer", buildNumber);
            JKTools.JKLog("html: " + kontaktHtml);
            // Builds a JavaScript call to Layout3 with three string arguments: the HTML, the font
            // size and "100".
            var htmlUebergabe = "javascript:Layout3(\"" + kontaktHtml + "\",\"" + RensanixSettings.FontSizeAndroid.ToString() + "\",\"100\")";
            webViewKontakt.JKWebViewInit(this, "kontakt.html", htmlUebergabe, true);

            var textViewTitel = (TextView)FindViewById(Resource.Id.text_view_titel);
            textViewTitel.Text = "Kontakt | Impressum";
            textViewTitel.SetTextSize(ComplexUnitType.Dip, 22f);
            textViewTitel.SetTextColor(JKColor.JKFarbeRGB(RensanixSettings.RensanixFarbeBraun));
            var typeface = Typeface.CreateFromAsset(Assets, "UniversLTStd-BoldCn.otf");
            textViewTitel.SetTypeface(typeface, TypefaceStyle.Normal);

            // The light typeface replaces the bold one in the same variable and is shared by the
            // switch and the accept button.
            typeface = Typeface.CreateFromAsset(Assets, "UniversLTStd-LightCn.otf");
            var switchCrashReports = (Switch)FindViewById(Resource.Id.switch_crash_reports);
            switchCrashReports.SetTypeface(typeface, TypefaceStyle.Normal);
            switchCrashReports.TextSize = RensanixSettings.FontSizeAndroid;
            // The stored state is applied before the CheckedChange handler is attached on the next
            // line, so setting the initial value writes nothing back to settings.
            switchCrashReports.Checked = CrossSettings.Current.GetValueOrDefault(DsgvoCrashReportsKey, true);
            switchCrashReports.CheckedChange += SwitchCrashReportsCheckedChange;

            var buttonAccept = (Button)FindViewById(Resource.Id.accept_button);
            buttonAccept.SetTypeface(typeface, TypefaceStyle.Normal);
            buttonAccept.TextSize = RensanixSettings.FontSizeAndroid;
            // The button shows the stored state before its click handler is attached.
            UpdateDsgvoButton();
            buttonAccept.Click += AcceptButtonClick;

            var buttonAdresse = (ImageButton)FindViewById(Resource.Id.button_adresse);
            // The contact is saved only from the dialog's positive button; the negative button has
            // an empty handler, so tapping it just closes the dialog.
            buttonAdresse.Click += (sender, e) =>
            {
                var builder = new AlertDialog.Builder(this);
                builder.SetMessage("Rensanix wird zu Ihrem Adressbuch hinzugefügt.");
                builder.SetTitle("Adresse");
                builder.SetPositiveButton("Hinzufügen", async (sBuilder, eBuilder) =>
                {
                    // The contacts service is resolved on each tap, and the awaited result is not
                    // used.
                    await IocContainer.Resolve<Jk.IContactsService>().SaveContact("RENSANIX GmbH", "Musterweg 1", "12345", "Musterstadt", "+49 1234 - 5 67 89 0", "+49 1234 - 5 67 89 99", KontaktEMail);
                });
                builder.SetNegativeButton("Abbrechen", (sBuilder, eBuilder) => { });
                builder.Create().Show();
            };

            var buttonTelefon = (ImageButton)FindViewById(Resource.Id.telefonlink);
            buttonTelefon.Click += (sender, e) =>
            {
                var builder = new AlertDialog.Builder(this);
                builder.SetMessage("Die Nummer von Rensanix wird gewählt.");
                builder.SetTitle("Telefon");
                builder.SetPositiveButton("Anrufen", (sBuilder, eBuilder) =>
                {
                    try
                    {
                        var telefonnummer = "0049123456789";
                        // ActionDial opens the dialer with the number filled in; it does not place
                        // the call itself.
                        var intent = new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + telefonnummer));
                        StartActivity(intent);
                    }
                    catch (Exception)
                    {
                    }
                });
                builder.SetNegativeButton("Abbrechen", (sBuilder, eBuilder) => { });
                builder.Create().Show();
            };

            var buttonEMail = (ImageButton)FindViewById(Resource.Id.emaillink);
            buttonEMail.Click += (sender, e) =>
            {
                var emailMessenger = CrossMessaging.Current.EmailMessenger;
                // When no app can send email, control falls through to an information dialog that
                // has only a cancel button.
                if (emailMessenger.CanSendEmail)
                {
                    var email = new EmailMessageBuilder()
                        .To(KontaktEMail)
                        .Subject("Anfrage")
                        .Body(RensanixSettings.RensanixEMailAnrede)
                        .Build();
                    emailMessenger.SendEmail(email);
                    // Returning here keeps the fallback dialog from opening after the composer
                    // starts.
                    return;
                }
                var builder = new AlertDialog.Builder(this);
                builder.SetMessage("Es wurde keine App zum senden von E-Mails gefunden.");
                builder.SetTitle("E-Mail");
                builder.SetNegativeButton("Abbrechen", (sBuilder, eBuilder) => { });
                builder.Create().Show();
            };

            var buttonKonsole1 = (Button)FindViewById(Resource.Id.button_konsole_1);
            // The two console buttons differ only in the number passed to Aktiviert (3 here, 7
            // below); each opens BortkonsoleActivity only when that call returns true.
            buttonKonsole1.Click += (sender, e) =>
            {
                if (RensanixKonsole.Instance.Aktiviert(3))
                {
                    var intent = new Intent(this, typeof(BortkonsoleActivity));
                    StartActivity(intent);
                }
            };

            var buttonKonsole2 = (Button)FindViewById(Resource.Id.button_konsole_2);
            buttonKonsole2.Click += (sender, e) =>
            {
                if (RensanixKonsole.Instance.Aktiviert(7))
                {
                    var intent = new Intent(this, typeof(BortkonsoleActivity));
                    StartActivity(intent);
                }
            };
        }

        /// <summary>
        /// Stores the switch's new state on every change, so the setting always matches the last
        /// toggle.
        /// </summary>
        private void SwitchCrashReportsCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            var switchCrashReports = (Switch)sender;
            CrossSettings.Current.AddOrUpdateValue(DsgvoCrashReportsKey, switchCrashReports.Checked);
        }

        /// <summary>
        /// Stores the acceptance, then greys out and disables the button, then waits 250 ms with
        /// that state on screen before HauptauswahlActivity starts.
        /// </summary>
        private async void AcceptButtonClick(object sender, EventArgs e)
        {
            CrossSettings.Current.AddOrUpdateValue(DsgvoAcceptedKey, true);
            UpdateDsgvoButton();
            await Task.Delay(250);
            StartActivity(typeof(HauptauswahlActivity));
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Resets the action bar's selection every time the screen comes back to the front.
            BActionBar.ResetActionBarSelectState();
            // The notice comes back on every resume until acceptance is stored; its OK button does
            // nothing else.
            if (!CrossSettings.Current.GetValueOrDefault(DsgvoAcceptedKey, false))
            {
                ShowDsgvoDialog();
            }
        }

        private void ShowDsgvoDialog()
        {
            var builder = new AlertDialog.Builder(this);
            builder.SetMessage("Bitte lesen und akzeptieren Sie zuerst unsere Datenschutzbestimmungen.");
            builder.SetTitle("Hinweis");
            builder.SetPositiveButton("OK", (sBuilder, eBuilder) => { });
            builder.Create().Show();
        }

        /// <summary>
        /// Back navigation is blocked until acceptance is stored, and the same notice is shown
        /// instead.
        /// </summary>
        public override void OnBackPressed()
        {
            if (!CrossSettings.Current.GetValueOrDefault(DsgvoAcceptedKey, false))
            {
                ShowDsgvoDialog();
                return;
            }
            base.OnBackPressed();
        }

        /// <summary>
        /// Accepted means alpha 0.2, the text "Akzeptiert" and a disabled button; otherwise the
        /// button is fully opaque and enabled.
        /// </summary>
        private void UpdateDsgvoButton()
        {
            var buttonAccept = (Button)FindViewById(Resource.Id.accept_button);
            if (CrossSettings.Current.GetValueOrDefault(DsgvoAcceptedKey, false))
            {
                buttonAccept.Alpha = 0.2f;
                buttonAccept.Text = "Akzeptiert";
                buttonAccept.Enabled = false;
                return;
            }
            buttonAccept.Alpha = 1f;
            buttonAccept.Text = "Akzeptieren";
            buttonAccept.Enabled = true;
        }
    }
}
