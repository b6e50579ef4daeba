/*
 * UI tests of the favourites list, the contact page and the console reached by a tap code, each
 * starting the app with AppHost. The favourites fact marks three favourites from two screens, then
 * works the list's button bar through export and edit mode and checks what is mailed and what is
 * removed. The contact fact checks the version text, that the crash-report switch keeps its state
 * when the app is reopened on the same folder, and the three hand-on buttons. The console fact
 * sets a timed tap code against a pause that starts the code over.
 */
using System;
using System.Reflection;
using System.Threading;
using Android.StandIn;
using Android.Webkit;
using Android.Widget;
using RENSANIX.Core;
using Xunit;

namespace VelriDor.Tests
{
    [Collection("App")]
    public class FavouritesAndContactTests
    {
        /// <summary>
        /// Group headings and favourites are rows of this same list.
        /// </summary>
        const string Liste = "listVIEWDesFavoritenLayouts";

        /// <summary>
        /// Returns iconFavMarkiert for a favourite and iconFavNichtMarkiert for any other product.
        /// </summary>
        static string FavIcon(Device device) => device.View<ImageView>("buttonFavorit").ImageName;

        /// <summary>
        /// Opens the action-bar menu and taps one of its entries.
        /// </summary>
        static void More(Device device, string button)
        {
            device.Tap("rensanix_actionbar_btn_menu");
            device.Tap(button);
        }

        [Fact]
        public void FavouritesAreAddedListedMailedAndRemoved()
        {
            var device = AppHost.Start();
            device.Tap("button_medizinische_kompression");
            device.PickRow("list_view_linien", 0);
            // The first compression line, VITAL, is marked as a favourite from its line page.
            device.Tap("buttonFavorit");
            Assert.Equal("iconFavMarkiert", FavIcon(device));

            device.Tap("rensanix_actionbar_navigation_button");
            device.DialogItem(1);
            device.Tap("rensanix_actionbar_search_button");
            device.Tap("rensanix_actionbar_btn_produktsuche");
            // Two words narrow the search, and the first hit is opened and marked. A shoulder
            // brace is then found unmarked and marked too.
            device.Type("editTextSearch", "kniebandage select");
            device.PickRow("produktsuche", 0);
            device.Tap("buttonFavorit");
            device.Back();
            device.Type("editTextSearch", "schulterorthese");
            device.PickRow("produktsuche", 0);
            Assert.Equal("iconFavNichtMarkiert", FavIcon(device));
            device.Tap("buttonFavorit");

            // Two select products and one row for the whole VITAL line, in two groups.
            More(device, "rensanix_actionbar_btn_favoriten");
            var rows = device.Rows(Liste);
            // Five rows: two group headings and three favourites. The VITAL line's row reads just
            // "VITAL".
            Assert.Equal(5, rows.Count);
            Assert.Equal("select", rows[0]);
            Assert.Contains("Art. Nr. 10020", rows[1]);
            Assert.Contains("Art. Nr. 20010", rows[2]);
            Assert.Equal("VITAL", rows[4]);
            // A tap on the last row, past the count of products without the group rows, keeps the screen.
            device.PickRow(Liste, 4);
            Assert.Empty(device.Errors);

            // Export with nothing marked only asks to mark first.
            device.Tap("bedienfeldButtonLinks");
            device.Tap("bedienfeldButtonLinks");
            Assert.Equal("Hinweis", device.Dialog.Title);
            device.DialogButton("Ok");
            Assert.Empty(device.HandedOn);

            // Marks row 2, the 20010 shoulder brace, through the button inside that row.
            device.TapInRow(Liste, 2, "buttonProductFavorite");
            device.Tap("bedienfeldButtonLinks");
            device.DialogButton("Exportieren");
            // Exactly one mail goes out with an empty recipient, holding only the marked product
            // under its group heading.
            var mail = Assert.Single(device.HandedOn);
            Assert.StartsWith("HANDED ON: mail to= subject=Rensanix Produkte body=select Schulterorthese Select Art. Nr. 20010", mail);
            Assert.DoesNotContain("10020", mail);

            // The mark stays when leaving export mode, so edit mode removes the same product.
            device.Tap("bedienfeldButtonRechts");
            device.Tap("bedienfeldButtonMitte");
            device.Tap("bedienfeldButtonLinks");
            // After Entfernen is confirmed the list drops to four rows, and 20010 is gone.
            device.DialogButton("Entfernen");
            rows = device.Rows(Liste);
            Assert.Equal(4, rows.Count);
            Assert.DoesNotContain(rows, r => r.Contains("20010"));
            device.Tap("bedienfeldButtonMitte");
            // The middle button selects all and its label turns to Alle abwählen. The dialog then
            // counts the two favourites that remain.
            Assert.Equal("Alle abwählen", device.Text("bedienfeldButtonMitte"));
            device.Tap("bedienfeldButtonLinks");
            Assert.Equal("Die gewählten Artikel (2) werden entfernt.", device.Dialog.Message);
            device.DialogButton("Abbrechen");

            // Back on the removed product's page, its button shows it as no favourite.
            device.Back();
            Assert.Equal("ProduktActivity", device.ActivityName);
            Assert.Equal("iconFavNichtMarkiert", FavIcon(device));

            // Opened again: the buttons work while the list still loads, and only this screen
            // listens for changes, not the closed one.
            using (AppHost.DatabaseHeld())
            {
                More(device, "rensanix_actionbar_btn_favoriten");
                device.Tap("bedienfeldButtonMitte");
                device.Tap("bedienfeldButtonLinks");
                Assert.Equal("Hinweis", device.Dialog.Title);
                device.DialogButton("Ok");
            }
            // Polls up to 50 times, 100 ms apart, until the rows arrive after the database is
            // released.
            for (int i = 0; i < 50 && device.Rows(Liste).Count == 0; i++) { Thread.Sleep(100); device.Settle(); }
            Assert.Equal(4, device.Rows(Liste).Count);
            // Reads the private refresh delegate by reflection. It must hold exactly two handlers,
            // so a handler left behind by the closed favourites screen would make the count three.
            var listeners = (Delegate)typeof(RensanixSingleton).GetField("FavoritenRefreshAction", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(RensanixSingleton.Instance);
            Assert.Equal(2, listeners.GetInvocationList().Length);
            Assert.Empty(device.Errors);
        }

        [Fact]
        public void ContactPageShowsVersionKeepsTheSwitchAndHandsOnTheCompany()
        {
            var device = AppHost.Start();
            More(device, "rensanix_actionbar_btn_hotline_pratikunden");
            // The page HTML is the first argument of the web view's last script.
            var html = Device.ScriptArgs(device.View<WebView>("web_view_kontakt").LastScript)[0];
            // The version line is built from the device's version name and code.
            Assert.Contains($"Version {device.VersionName} ({device.VersionCode})", html);
            Assert.Contains("Datenschutz auf einen Blick", html);

            // Crash reports start switched on, and the tap switches them off.
            Assert.True(device.View<Switch>("switch_crash_reports").Checked);
            device.Tap("switch_crash_reports");
            // Opens the app again over the same personal folder, so the switch must read back as
            // off.
            device = AppHost.Open(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            More(device, "rensanix_actionbar_btn_hotline_pratikunden");
            Assert.False(device.View<Switch>("switch_crash_reports").Checked);

            device.Tap("button_adresse");
            device.DialogButton("Hinzufügen");
            device.Tap("telefonlink");
            device.DialogButton("Anrufen");
            device.Tap("emaillink");
            // Three taps give three hand-ons in order: insert the contact, dial, and mail.
            Assert.Equal(3, device.HandedOn.Count);
            Assert.StartsWith("HANDED ON: android.intent.action.INSERT vnd.android.cursor.dir/contact company=RENSANIX GmbH", device.HandedOn[0]);
            Assert.Contains("email=app.admin@contact.example", device.HandedOn[0]);
            Assert.Equal("HANDED ON: android.intent.action.DIAL tel:0049123456789", device.HandedOn[1]);
            Assert.StartsWith("HANDED ON: mail to=app.admin@contact.example subject=Anfrage", device.HandedOn[2]);
            Assert.Empty(device.Errors);
        }

        [Fact]
        public void TapCodeOpensTheConsoleWithTheSyncLog()
        {
            var device = AppHost.Start();
            More(device, "rensanix_actionbar_btn_hotline_pratikunden");
            // Taps the first console button drei times, then the second sieben times.
            void Taps(int drei, int sieben)
            {
                for (int i = 0; i < drei; i++) device.Tap("button_konsole_1");
                for (int i = 0; i < sieben; i++) device.Tap("button_konsole_2");
            }

            // One tap short, then the missing tap after a pause: the pause starts a new code.
            Taps(6, 2);
            // The 2100 ms sleep is the pause, so the single tap after it does not complete the
            // earlier six and two.
            Thread.Sleep(2100);
            Taps(0, 1);
            Assert.Equal("KontaktActivity", device.ActivityName);

            Thread.Sleep(2100);
            // Six and three taps with no pause open the console.
            Taps(6, 3);
            Assert.Equal("BortkonsoleActivity", device.ActivityName);
            // The log lists the finished dealer update. Senden mails the whole log, and Löschen
            // empties the list.
            Assert.Contains(device.Rows("list_view_konsole"), r => r.Contains("Händlerupdate abgeschlossen."));
            device.Tap("button_konsole_senden");
            Assert.Contains("Händlerupdate abgeschlossen.", Assert.Single(device.HandedOn));
            device.Tap("button_konsole_loeschen");
            Assert.Empty(device.Rows("list_view_konsole"));
            Assert.Empty(device.Errors);
        }
    }
}
