/*
 * UI tests of the dealer screens, driven through a Device from AppHost that taps views by id,
 * reads rows and records what is handed on to other apps. Most facts open the postcode-area list
 * from the menu, pick an area and a dealer, and check the details page, its buttons and the map.
 * The map fact also moves the camera and sets a GPS position to see which markers appear. Each
 * fact ends by checking that the device recorded no errors.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps;
using Android.StandIn;
using RENSANIX.Core;
using Xunit;

namespace VelriDor.Tests
{
    [Collection("App")]
    public class DealerTests
    {
        /// <summary>
        /// Ids of the area list and the dealer list. The area list has the same id as the
        /// favourites list.
        /// </summary>
        const string Areas = "listVIEWDesFavoritenLayouts", Dealers = "rensanixHaendlerListView";

        /// <summary>
        /// Starts the app and opens the dealer directory from the menu, checking that
        /// HaendlerActivity is in front before the caller goes on.
        /// </summary>
        static Device OpenAreas()
        {
            var device = AppHost.Start();
            device.Tap("rensanix_actionbar_btn_menu");
            device.Tap("rensanix_actionbar_btn_haendler");
            Assert.Equal("HaendlerActivity", device.ActivityName);
            return device;
        }

        /// <summary>
        /// Keeps the trimmed lines of the screen dump that begin with "marker ", in the order the
        /// dump lists them.
        /// </summary>
        static string[] Markers(Device device) =>
            device.Screen().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("marker ")).ToArray();

        [Fact]
        public void PostcodeAreaListsItsDealersAndTheDetailsHandOnContactCallMailAndRoute()
        {
            var device = OpenAreas();
            // Android may recreate the details in a new process, where no dealer is selected.
            device.StartActivity("HaendlerDetailsActivity", new Dictionary<string, string>());
            // Started with no extras and no selected dealer, the details screen must log no error.
            Assert.Empty(device.Errors);
            device.Back();
            // Ten areas. Row 7 lists the 7xxxx postcodes, here the three Stuttgart dealers.
            Assert.Equal(10, device.Rows(Areas).Count);
            device.PickRow(Areas, 7);
            // Each row is the name, then the postcode and the city, and the rows go by postcode:
            // 70173, 70190, 70191.
            Assert.Equal(new[] { "Sanitätshaus Muster Mitte | 70173 Stuttgart", "Reha-Zentrum Neckar Orthopädie-Schuhtechnik | 70190 Stuttgart",
                "Sanitätshaus Muster Nord | 70191 Stuttgart" }, device.Rows(Dealers));

            device.PickRow(Dealers, 0);
            Assert.Equal("HaendlerDetailsActivity", device.ActivityName);
            var page = device.View<Android.Webkit.WebView>("haendlerContentWebView");
            // The details page loads kontakt.html, and the first argument of its last script holds
            // the address.
            Assert.Equal("kontakt.html", page.Page);
            Assert.Contains("Königstr. 20", Device.ScriptArgs(page.LastScript)[0]);

            // Saving the contact asks for the contacts permission; its answer comes back through RootActivity.
            device.Tap("haendlerButtonAdresse");
            // Hinzufügen confirms the contact dialog and Anrufen confirms the call. Mail and route
            // go out without a dialog.
            device.DialogButton("Hinzufügen");
            device.Tap("haendlerButtonTelefon");
            device.DialogButton("Anrufen");
            device.Tap("haendlerButtonMail");
            device.Tap("haendlerButtonNavigation");
            // Each record is trimmed at its end before comparing. The route passes street,
            // postcode and city as the destination address.
            Assert.Equal(new[] {
                "HANDED ON: android.intent.action.INSERT vnd.android.cursor.dir/contact company=Sanitätshaus Muster Mitte email=mitte@muster-sanitaet.example phone=0711 000 17 01 postal=Königstr. 20, 70173 Stuttgart secondary_phone=0711 000 17 09",
                "HANDED ON: android.intent.action.DIAL tel:0711 000 17 01",
                "HANDED ON: mail to=mitte@muster-sanitaet.example subject=Anfrage body=Sehr geehrte Damen und Herren,",
                "HANDED ON: android.intent.action.VIEW http://maps.google.com/maps?&daddr=Königstr. 20,70173,Stuttgart" },
                device.HandedOn.Select(h => h.TrimEnd()));

            device.Back();
            device.PickRow(Dealers, 1);
            // For the second dealer the call button is gone while the mail button stays visible.
            Assert.Equal(Android.Views.ViewStates.Gone, device.View<Android.Views.View>("haendlerButtonTelefon").Visibility);
            Assert.Equal(Android.Views.ViewStates.Visible, device.View<Android.Views.View>("haendlerButtonMail").Visibility);

            // Area 0 holds only the 0xxxx postcodes (postcodes are text in the database).
            device.Back();
            device.Back();
            device.PickRow(Areas, 0);
            Assert.Equal(new[] { "Sanitätshaus Elbtal Orthopädietechnik | 01069 Dresden" }, device.Rows(Dealers));
            Assert.Empty(device.Errors);
        }

        [Fact]
        public void SearchFindsDealersByNameAndCityAndOpensOne()
        {
            var device = AppHost.Start();
            device.Tap("rensanix_actionbar_search_button");
            device.Tap("rensanix_actionbar_btn_haendlersuche");
            device.Type("rensanixEditTextFreistellenSuche", "Spree");
            Assert.Equal(new[] { "Orthopädie-Technik Spree Bandagen und Kompression | 10243 Berlin", "Orthopädie-Technik Spree Filiale Potsdam | 14467 Potsdam" },
                device.Rows(Dealers));
            device.Type("rensanixEditTextFreistellenSuche", "stuttgart");
            Assert.Equal(3, device.Rows(Dealers).Count);
            // Typed quickly, both searches are pending at once: only the reply to the latest text shows.
            var field = device.View<Android.Widget.EditText>("rensanixEditTextFreistellenSuche");
            device.Post(() => { field.Text = "stutt"; field.Text = "stuttgart"; });
            device.Settle();
            Assert.Equal(3, device.Rows(Dealers).Count);
            device.Tap("rensanixInseratEditTextSuche");
            Assert.Empty(device.Rows(Dealers));

            device.Type("rensanixEditTextFreistellenSuche", "Isar");
            device.PickRow(Dealers, 0);
            Assert.Equal("HaendlerDetailsActivity", device.ActivityName);
            Assert.Contains("Sendlinger Str. 40", Device.ScriptArgs(device.View<Android.Webkit.WebView>("haendlerContentWebView").LastScript)[0]);
            Assert.Empty(device.Errors);
        }

        [Fact]
        public void MapShowsTheVisibleDealersOwnPositionAndADealerFromItsDetails()
        {
            var device = OpenAreas();
            device.Tap("bedienfeldButtonLinks");
            Assert.Equal("HaendlerKarteActivity", device.ActivityName);
            // Kept so that the camera target can be read after the own-location tap.
            var map = device.View<MapView>("map").Map;

            // Zoomed out, the three Stuttgart dealers lie within the thinning distance: one marker.
            device.MoveMap(48.79, 9.19, 10);
            // The one marker left is Muster Mitte at 48.7784,9.18.
            Assert.Equal(new[] { "marker \"Sanitätshaus Muster Mitte\" 48.7784,9.18" }, Markers(device));
            // At zoom 13 each Stuttgart dealer gets its own marker, and they are listed by name.
            device.MoveMap(48.79, 9.19, 13);
            Assert.Equal(new[] { "marker \"Reha-Zentrum Neckar\" 48.788,9.196", "marker \"Sanitätshaus Muster Mitte\" 48.7784,9.18",
                "marker \"Sanitätshaus Muster Nord\" 48.799,9.188" }, Markers(device));
            device.MoveMap(52.5, 13.4, 12);
            // After the move to Berlin, no Stuttgart marker is left.
            Assert.DoesNotContain(Markers(device), m => m.Contains("Muster"));

            // Without a position the own location gives the error; with one the camera goes there.
            device.Tap("RensanixButtonStandort");
            // Without a GPS position the button shows a dialog titled Fehler, which Back closes.
            Assert.Equal("Fehler", device.Dialog.Title);
            device.Back();
            // The position set is the Isar dealer's position, so its marker sits at the new camera
            // target.
            device.SetGps(48.1372, 11.5756);
            device.Tap("RensanixButtonStandort");
            Assert.Equal("48.1372,11.5756", map.CameraPosition.Target.ToString());
            Assert.Contains("marker \"Sanitätshaus Isar\" 48.1372,11.5756", Markers(device));

            // Tapping the info window opens that dealer's details, which also makes it the
            // selected dealer used below.
            device.TapInfoWindow("Sanitätshaus Isar");
            Assert.Equal("HaendlerDetailsActivity", device.ActivityName);
            Assert.Contains("Sanitätshaus Isar", Device.ScriptArgs(device.View<Android.Webkit.WebView>("haendlerContentWebView").LastScript)[0]);

            // A dealer whose marker is already on the map is requested to be shown: its info window opens.
            device.Back();
            // Copying the selected dealer into the field the map reads asks the map to show that
            // dealer when it starts.
            RensanixSingleton.Instance.SelectedHaendlerAufDerKarteAnzeigen = RensanixSingleton.Instance.SelectedHaendler;
            device.StartActivity("HaendlerKarteActivity", new Dictionary<string, string>());
            Assert.Contains("marker \"Sanitätshaus Isar\" 48.1372,11.5756 [info]", Markers(device));

            device.Back();
            device.PickRow(Areas, 7);
            // Row 2 of the Stuttgart area is Muster Nord.
            device.PickRow(Dealers, 2);
            // The map is ready only after the screen has resumed; the dealer is shown once it is.
            device.Tap("haendlerButtonKarte");
            Assert.Equal("HaendlerKarteActivity", device.ActivityName);
            // The camera centres on Muster Nord, and its marker has the info window open.
            Assert.Equal("48.799,9.188", device.View<MapView>("map").Map.CameraPosition.Target.ToString());
            Assert.Contains("marker \"Sanitätshaus Muster Nord\" 48.799,9.188 [info]", Markers(device));

            device.Tap("RensanixButtonHaendlerVerzeichnis");
            // The directory button leads back to the dealer list.
            Assert.Equal("HaendlerActivity", device.ActivityName);
            Assert.Empty(device.Errors);
        }
    }
}
