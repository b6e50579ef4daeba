/*
 * Drives the app through a simulated device by view id: it taps buttons, touches the body picture,
 * chooses dialog items, types text and picks list rows, then compares the visible rows and the
 * product or indication stored on the singleton. Each test starts a fresh app with AppHost.Start
 * and ends by asserting that the device recorded no errors. Some steps queue a click with Post
 * just before a pick or a typed search, so that a filter or search is dropped while its load is
 * still open. The later assertions check that the load's late reply leaves the list unchanged.
 */
using System.Threading;
using Android.StandIn;
using RENSANIX.Core;
using Xunit;

namespace VelriDor.Tests
{
    /// <summary>
    /// xUnit runs the test classes in one collection one after another, so these tests do not
    /// overlap on the singleton and settings they read.
    /// </summary>
    [Collection("App")]
    public class ProductsAndIndicationsTests
    {
        /// <summary>
        /// The two knee rows in list order. The whole array is the unfiltered knee list, and
        /// Knie[0] alone is the row left by the knee indications.
        /// </summary>
        static readonly string[] Knie = { "Art.Nr. 10010 | Kniebandage Sport", "Art.Nr. 10020 | Kniebandage Select" };

        /// <summary>The product list loads from OnResume without being awaited; a user sees it a moment later.</summary>
        static void WaitForRows(Device device, string list)
        {
            // This polls at most 50 times with 100 ms sleeps, so it waits about 5 seconds, calling
            // Settle each round. On timeout it returns quietly and leaves the next assertion to
            // fail.
            for (int i = 0; i < 50 && device.Rows(list).Count == 0; i++) { Thread.Sleep(100); device.Settle(); }
        }

        [Fact]
        public void BodyPictureCategoryDialogIndicationFilterAndProductSearch()
        {
            var device = AppHost.Start();
            device.Tap("button_bandagen_orthesen");
            // The asserts that follow show that this point on the body picture opens the knee
            // category.
            device.Touch("imgHauptschirm", 62, 234);
            Assert.Equal("ProduktlisteActivity", device.ActivityName);
            // The rows arrive after the activity is shown, so this waits for them before asserting
            // on the list.
            WaitForRows(device, "produktliste");
            Assert.Equal("Knie", device.Text("produktliste_actionbar_button"));
            Assert.Equal(Knie, device.Rows("produktliste"));

            device.Tap("produktliste_actionbar_button");
            Assert.Equal("Kategorie wählen", device.Dialog.Title);
            // The item is found by its text, so the test does not depend on the order of the
            // dialog's items.
            device.DialogItem(System.Array.IndexOf(device.Dialog.Items, "Sport"));
            // The Sport category spans body regions, so an ankle product follows the knee product.
            Assert.Equal(new[] { "Art.Nr. 10010 | Kniebandage Sport", "Art.Nr. 40010 | Sprunggelenkbandage Sport" }, device.Rows("produktliste"));
            // The list lays out while the new category loads; it was told of the emptied rows.
            Assert.Empty(device.Errors);

            device.Tap("buttonIndikationen");
            // The same list view now holds indication names, and this snapshot is compared against
            // again after the filter is dropped.
            var indikationen = device.Rows("produktliste");
            Assert.Contains("Distorsion am Sprunggelenk", indikationen);
            device.PickRow("produktliste", indikationen.IndexOf("Arthrose"));
            Assert.Equal("Arthrose", device.Text("buttonIndikationen"));
            // Filtering by Arthrose leaves only the first knee product.
            Assert.Equal(new[] { Knie[0] }, device.Rows("produktliste"));
            // X drops the filter and offers the indications again; the category button leads back.
            device.Tap("buttonDeleteIndikation");
            Assert.Equal(indikationen, device.Rows("produktliste"));
            device.Tap("produktliste_actionbar_button");
            // The category button brings back the two knee products, not the indications.
            Assert.Equal(2, device.Rows("produktliste").Count);
            // All categories; an indication picked and at once dropped with the top button: the
            // indication's load answers last and adds nothing to the full list.
            device.Tap("produktliste_actionbar_button");
            // The first dialog item selects all categories, and that full list is kept in alle.
            device.DialogItem(0);
            var alle = device.Rows("produktliste");
            device.Tap("buttonIndikationen");
            var oben = device.View<Android.Widget.Button>("produktliste_actionbar_button");
            // The click is posted, not tapped, so it is still pending when the indication pick
            // below starts its load.
            device.Post(() => oben.PerformClick());
            device.PickRow("produktliste", device.Rows("produktliste").IndexOf("Arthrose"));
            Assert.Equal(alle, device.Rows("produktliste"));
            device.Tap("produktliste_actionbar_button");
            // After the third category is picked, row 1 is product 40010, as the assertion after
            // the pick shows.
            device.DialogItem(2);

            device.PickRow("produktliste", 1);
            Assert.Equal("ProduktActivity", device.ActivityName);
            Assert.Equal("40010", RensanixSingleton.Instance.SelectedProdukt.ItemNo);

            device.Tap("rensanix_actionbar_search_button");
            device.Tap("rensanix_actionbar_btn_produktsuche");
            // A lower-case word still matches both knee products, in list order.
            device.Type("editTextSearch", "kniebandage");
            Assert.Equal(Knie, device.Rows("produktsuche"));
            device.Tap("deleteTextSearch");
            Assert.Equal("", device.Text("editTextSearch"));
            // Clearing with X empties both the text field and the result rows.
            Assert.Empty(device.Rows("produktsuche"));
            // Typed and cleared with X before the search answered: its late reply stays out.
            var loeschen = device.View<Android.Widget.ImageButton>("deleteTextSearch");
            // The posted clear lands after the typing below has started its search, so the
            // assertion then finds no rows.
            device.Post(() => loeschen.PerformClick());
            device.Type("editTextSearch", "kniebandage");
            Assert.Empty(device.Rows("produktsuche"));
            // A word with no match gives an empty list.
            device.Type("editTextSearch", "gibtsnicht");
            Assert.Empty(device.Rows("produktsuche"));
            device.Type("editTextSearch", "kniebandage");
            // Row 1 of the knee search is the second knee product, 10020.
            device.PickRow("produktsuche", 1);
            Assert.Equal("ProduktActivity", device.ActivityName);
            Assert.Equal("10020", RensanixSingleton.Instance.SelectedProdukt.ItemNo);
            Assert.Empty(device.Errors);
        }

        [Fact]
        public void BodyRegionListsItsIndicationsWhichWordsNarrowAndWhoseProductsOpen()
        {
            var device = AppHost.Start();
            device.Tap("button_bandagen_orthesen");
            device.Tap("rensanix_actionbar_btn_menu");
            device.Tap("rensanix_actionbar_btn_alle_indikationen");
            Assert.Equal("IndikationenActivity", device.ActivityName);
            device.Touch("imgHauptschirm", 62, 234);
            Assert.Equal("IndikationensucheActivity", device.ActivityName);
            Assert.Equal("Knie", device.Text("kategorieButton2"));
            Assert.Equal(new[] { "Arthrose", "Bänderschwäche", "Meniskusreizung", "Reizzustände am Knie" }, device.Rows("listView"));

            device.Type("editText", "reiz knie");
            Assert.Equal(new[] { "Reizzustände am Knie" }, device.Rows("listView"));
            device.PickRow("listView", 0);
            Assert.Equal("ProduktlisteZurIndikationActivity", device.ActivityName);
            Assert.Equal("Reizzustände am Knie", RensanixSingleton.Instance.AktiveIndikation);
            Assert.Equal(new[] { Knie[0] }, device.Rows("produktliste"));
            device.PickRow("produktliste", 0);
            Assert.Equal("ProduktActivity", device.ActivityName);
            Assert.Equal("10010", RensanixSingleton.Instance.SelectedProdukt.ItemNo);

            device.Back();
            device.Back();
            device.Tap("deleteButton");
            Assert.Empty(device.Rows("listView"));
            device.Tap("kategorieButton2");
            device.DialogItem(System.Array.IndexOf(device.Dialog.Items, "Hand"));
            Assert.Equal("Hand", device.Text("kategorieButton2"));
            Assert.Equal(new[] { "Handgelenkverstauchung", "Sehnenscheidenentzündung" }, device.Rows("listView"));
            Assert.Empty(device.Errors);
        }

        [Fact]
        public void CompressionAreaListsItsOwnIndicationsAndFoldsTheLines()
        {
            var device = AppHost.Start();
            device.Tap("button_medizinische_kompression");
            device.PickRow("list_view_linien", 4);
            WaitForRows(device, "produktliste");
            Assert.Equal("Zubehör", device.Text("produktliste_actionbar_button"));
            device.Tap("produktliste_actionbar_button");
            device.DialogItem(0);
            // Without folding every variant is a row; a variant opens the compression page.
            Assert.Equal(17, device.Rows("produktliste").Count);
            device.PickRow("produktliste", 0);
            Assert.Equal("ProductMedizinischeKompressionActivity", device.ActivityName);
            device.Back();

            // The indications of this area, also for the indication search (they share a cache).
            device.Tap("buttonIndikationen");
            Assert.Contains("Venenschwäche", device.Rows("produktliste"));
            Assert.DoesNotContain("Arthrose", device.Rows("produktliste"));
            device.Tap("rensanix_actionbar_search_button");
            device.Tap("rensanix_actionbar_btn_indikationsuche");
            Assert.Equal("IndikationensucheActivity", device.ActivityName);
            Assert.DoesNotContain("Arthrose", device.Rows("listView"));

            device.Type("editText", "venen");
            device.PickRow("listView", 0);
            Assert.Equal(4, device.Rows("produktliste").Count);
            device.PickRow("produktliste", 1);
            Assert.Equal("ProductMedizinischeKompressionActivity", device.ActivityName);
            Assert.Equal("EXTRA", RensanixSingleton.Instance.MedKompCategory);
            Assert.Empty(device.Errors);
        }
    }
}
