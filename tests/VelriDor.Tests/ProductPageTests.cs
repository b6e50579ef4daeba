/*
 * UI tests of the product page and the compression line page, reached through product search or
 * the compression list on a Device started by AppHost. They check the pictures and dot row of the
 * image slider, the arguments given to the page's web views, which buttons are shown, and what the
 * shop, document and film buttons hand on. The compression facts switch between the AD, AG and AT
 * forms, read the article codes, colours and size chart, and race form taps against a held
 * database. Three helpers read an image name, a web view's script arguments and whether a view is
 * visible.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.StandIn;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Jk.Helpers;
using RENSANIX.Core;
using RENSANIX.Core.Model;
using Xunit;

namespace VelriDor.Tests
{
    [Collection("App")]
    public class ProductPageTests
    {
        /// <summary>
        /// Opens product search from the action bar, types the text and opens the first hit.
        /// </summary>
        static void OpenBySearch(Device device, string text)
        {
            device.Tap("rensanix_actionbar_search_button");
            device.Tap("rensanix_actionbar_btn_produktsuche");
            device.Type("editTextSearch", text);
            device.PickRow("produktsuche", 0);
        }

        static string Image(Device device, string id) => device.View<ImageView>(id).ImageName;
        /// <summary>
        /// Returns the arguments of the last script run in the web view, as a list.
        /// </summary>
        static IList<string> Args(Device device, string id) => Device.ScriptArgs(device.View<WebView>(id).LastScript);
        static bool Shown(Device device, string id) => device.View<View>(id).Visibility == ViewStates.Visible;

        [Fact]
        public void ProductPageShowsPicturesAndTextsAndHandsOnShopDocumentsAndFilms()
        {
            var device = AppHost.Start();
            OpenBySearch(device, "Kniebandage Sport");
            Assert.Equal("ProduktActivity", device.ActivityName);
            Assert.Equal("large10010_1.png", Image(device, "imageView"));
            device.Tap("cat_right");
            // cat_right moves to the second picture, and the dots then show the second one as
            // active.
            Assert.Equal("large10010_2.png", Image(device, "imageView"));
            var dots = device.View<LinearLayout>("imageSliderLayout_dotsLayout");
            // Each dot is an ImageView held as the first child of its own group.
            Assert.Equal(new[] { "dotnoactive", "dotactive" }, Enumerable.Range(0, dots.ChildCount).Select(i => ((ImageView)((ViewGroup)dots.GetChildAt(i)).GetChildAt(0)).ImageName));
            // Tapping the picture shows the current one full screen.
            device.Tap("imageView");
            Assert.Equal("FullscreenImageActivity", device.ActivityName);
            Assert.Equal("large10010_2.png", Image(device, "image_view_fullscreen"));
            device.Back();

            // After its first argument, the header gets the article number and then the name.
            Assert.Equal(new[] { "17", "Art. Nr. 10010", "Kniebandage Sport" }, Args(device, "web_view_produkt_ueberschrift"));
            // The first two arguments of the detail layout are the mail salutation and a fixed
            // text, and the third holds the position number.
            var details = Args(device, "web_view_layout_1");
            Assert.Equal(RensanixSettings.RensanixEMailAnrede, details[0]);
            Assert.Equal(RensanixConstants.EMailMitbringselText, details[1]);
            Assert.Contains("05.04.01.1001", details[2]);
            Assert.False(Shown(device, "imageViewFuerKinder"));

            device.Tap("buttonShopping");
            // The shop button opens the product's shop URL with VIEW. Documents and films first
            // list their titles in a dialog.
            Assert.Equal("HANDED ON: android.intent.action.VIEW https://shop.musterfirma.example/artikel/10010", device.HandedOn.Last());
            device.Tap("buttonDokument");
            Assert.Equal(new[] { "Gebrauchsanweisung" }, device.Dialog.Items);
            device.DialogItem(0);
            // A document URL is the server address, then Dokumente/, then the file name, while a
            // film URL is handed on as stored.
            Assert.Equal("HANDED ON: browser " + RensanixSettings.RensanixHTTPServer + "Dokumente/Kniebandage_Sport.pdf", device.HandedOn.Last());
            device.Tap("buttonFilm");
            Assert.Equal(new[] { "Anlegevideo" }, device.Dialog.Items);
            device.DialogItem(0);
            Assert.Equal("HANDED ON: browser https://videos.musterfirma.example/kniebandage-sport.mp4", device.HandedOn.Last());

            // Without documents and films both bars hide those buttons; the children's icon follows "Ja".
            OpenBySearch(device, "Fersenkissen");
            Assert.Equal("Art. Nr. 40020", Args(device, "web_view_produkt_ueberschrift")[1]);
            Assert.DoesNotContain(new[] { "buttonDokument", "buttonFilm", "dokumentlink", "filmlink" }, id => Shown(device, id));
            OpenBySearch(device, "Handgelenkbandage");
            Assert.True(Shown(device, "imageViewFuerKinder"));

            // A selected product without shop link that the database lacks is shown as selected,
            // with quotes and backslashes in its texts.
            RensanixSingleton.Instance.SelectedProdukt = new RensanixProdukt { Id = 99999, ItemNo = "99\\1", ProductDescriptionFormatted = "Bandage \"Sport\" 3/4" };
            device.StartActivity("ProduktActivity", null);
            // Quotes and backslashes come back unchanged in the script arguments.
            Assert.Equal(new[] { "17", "Art. Nr. 99\\1", "Bandage \"Sport\" 3/4" }, Args(device, "web_view_produkt_ueberschrift"));
            // With no shop link, the shoplink view is hidden.
            Assert.False(Shown(device, "shoplink"));

            // Each start of the video player hands on the URL from its extra, and the second start
            // uses its own new URL.
            device.StartActivity("VideoPlayerActivity", new Dictionary<string, string> { ["videoUrlString"] = "https://videos.musterfirma.example/a.mp4" });
            Assert.Equal("HANDED ON: video https://videos.musterfirma.example/a.mp4", device.HandedOn.Last());
            device.StartActivity("VideoPlayerActivity", new Dictionary<string, string> { ["videoUrlString"] = "https://videos.musterfirma.example/b.mp4" });
            Assert.Equal("HANDED ON: video https://videos.musterfirma.example/b.mp4", device.HandedOn.Last());
            Assert.Empty(device.Errors);
        }

        [Fact]
        public void CompressionLinePageSwitchesFormsShowsColoursAndOpensTheSizeChart()
        {
            var device = AppHost.Start();
            device.Tap("button_medizinische_kompression");
            Assert.Equal(new[] { "VITAL", "EXTRA", "TREND", "100", "Zubehör" }, device.Rows("list_view_linien"));
            device.PickRow("list_view_linien", 0);
            Assert.Equal("ProductMedizinischeKompressionActivity", device.ActivityName);
            string Codes() => device.Text("TextViewMedizinischeKompressionArtikelCode1") + ", " + device.Text("TextViewMedizinischeKompressionArtikelCode2");
            // The page opens on the AD form with two article codes.
            Assert.Equal("61110 offene Spitze, 61220 geschlossene Spitze", Codes());
            Assert.Equal("CCL 1: 17.06.01.6111", device.Text("TextViewMedizinischeKompressionPosNrX1"));
            var header = device.View<ImageView>("ImageViewMedizinischeKompression").LoadedData;
            // The header image's data carries the VITAL hex colour.
            Assert.Contains(RensanixSettings.RensanixHexFarbeVital, header);
            Assert.DoesNotContain("78B83E", header);
            device.Tap("ImageViewMedKomAg");
            // Tapping AG or AT replaces the codes with those of the chosen form.
            Assert.Equal("62110 offene Spitze, 62210 geschlossene Spitze", Codes());
            device.Tap("ImageViewMedKomAt");
            Assert.Equal("63110 offene Spitze, 63210 geschlossene Spitze", Codes());
            Assert.Equal("Kompressionsstrumpf VITAL AT", device.Text("TextViewMedizinischeKompressionArtikelBeschreibung"));

            device.Tap("LinearLayoutGroessenUndMesspunkt");
            // Opening the size section loads the chart for the current line and form.
            Assert.Contains("Größentabelle VITAL AT", device.View<ImageView>("image_view_station_1").LoadedData);
            device.Tap("image_view_station_1");
            Assert.Equal("FullscreenImageActivity", device.ActivityName);
            var chart = Image(device, "image_view_fullscreen");
            // The full-screen chart is a file in the personal folder.
            Assert.True(File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), chart)));
            device.Back();

            // Back on the page (resumed, so built again), a section still opens and closes with one tap each.
            Assert.Equal("61110 offene Spitze, 61220 geschlossene Spitze", Codes());
            device.Tap("LinearLayoutFarben");
            // Tapping the colour section shows its inner layout. Five of the six colour views are
            // shown, labelled with the line's own colour names.
            Assert.True(Shown(device, "linearLayoutFarbenInside"));
            var farben = new[] { "productFarbeWeiss", "productFarbeSchwarz", "productFarbeBeige", "productFarbeCaramel", "productFarbeMokka", "productFarbeSchoko" };
            Assert.Equal(new[] { "Beige", "Karamell", "Marine", "Anthrazit", "Schwarz" }, farben.Where(id => Shown(device, id)).Select(id => device.Text(id)));
            device.Tap("LinearLayoutFarben");
            Assert.False(Shown(device, "linearLayoutFarbenInside"));
            // The size chart, tapped once, is stored once.
            var files = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.Personal)).Length;
            device.Tap("image_view_station_1");
            // One tap on the chart adds exactly one file to the folder.
            Assert.Equal(files + 1, Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.Personal)).Length);
            device.Back();

            // The button bar works on the line's first product.
            device.Tap("buttonDokument");
            device.DialogItem(0);
            // The document belongs to the line's first product and is named after the line.
            Assert.Equal("HANDED ON: browser " + RensanixSettings.RensanixHTTPServer + "Dokumente/Kompression_VITAL.pdf", device.HandedOn.Last());

            device.Back();
            device.PickRow("list_view_linien", 4);
            // Row 4, Zubehör, opens a plain product list rather than a line page.
            Assert.Equal("ProduktlisteActivity", device.ActivityName);
            // The list loads in a task nothing waits for: give it time to arrive.
            for (int i = 0; i < 50 && device.Rows("produktliste").Count == 0; i++) { System.Threading.Thread.Sleep(100); device.Settle(); }
            Assert.Equal(new[] { "Art.Nr. 90010 | Anziehhilfe für Kompressionsstrümpfe" }, device.Rows("produktliste"));
            Assert.Empty(device.Errors);
        }

        [Fact]
        public void AFormTheLineLacksShowsNoArticleAndHidesTheButtonBar()
        {
            var device = AppHost.Start();
            device.Tap("button_medizinische_kompression");
            // Row 3 is the 100 line, which has no AG product.
            device.PickRow("list_view_linien", 3);
            device.Tap("ImageViewMedKomAg");
            Assert.Equal("n/a", device.Text("TextViewMedizinischeKompressionArtikelCode1"));
            // A missing form also hides the position number and the button bar. AT brings them
            // back along with the slider.
            Assert.False(Shown(device, "TextViewMedizinischeKompressionPosNr"));
            Assert.False(Shown(device, "relativeLayoutButtonLeiste"));
            device.Tap("ImageViewMedKomAt");
            Assert.Equal("53110 offene Spitze", device.Text("TextViewMedizinischeKompressionArtikelCode1"));
            Assert.True(Shown(device, "relativeLayoutButtonLeiste"));
            Assert.True(Shown(device, "imageSliderLayout"));

            // A form picked while the last one still loads is the one shown at the end: no pictures.
            device.Tap("ImageViewMedKomAg");
            using (AppHost.DatabaseHeld())
            {
                // While the database is held, AT and then AG are tapped, and both loads finish
                // only after release.
                device.Tap("ImageViewMedKomAt");
                device.Tap("ImageViewMedKomAg");
            }
            // The page fades back in when it is done.
            for (int i = 0; i < 50 && device.View<View>("TextViewMedizinischeKompressionArtikelCode1").Alpha < 1; i++) { System.Threading.Thread.Sleep(100); device.Settle(); }
            // The last pick, AG, wins: the page shows n/a and no slider.
            Assert.Equal("n/a", device.Text("TextViewMedizinischeKompressionArtikelCode1"));
            Assert.False(Shown(device, "imageSliderLayout"));
            Assert.Empty(device.Errors);
        }
    }
}
