/*
 * Tests the start of the app and its content sync against a content server: the consent notice on
 * first start, the full catalogue load or its postponement, and the later starts that only fetch
 * the change files. The assertions read products and dealers through the singleton's repository,
 * the consent flag through CrossSettings, and the request log of AppHost.Server. CatalogueCopy
 * serves an editable copy of the catalogue. Tests edit its files, point
 * RensanixSettings.RensanixHTTPServer at it while the app is in the background, and then bring the
 * app back to the foreground so the app checks it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ContentServerStandIn;
using Plugin.Settings;
using RENSANIX.Core;
using RENSANIX.Core.Model;
using Xunit;

namespace VelriDor.Tests
{
    /// <summary>
    /// The tests in this collection run one after another, because they share the singleton, the
    /// settings and the app's personal folder.
    /// </summary>
    [Collection("App")]
    public class StartAndSyncTests
    {
        static RensanixRepository Repo => RensanixSingleton.Instance.RensanixRepo;

        [Fact]
        public void FirstStartAsksForConsentThenOffersTheTwoAreas()
        {
            // Starting without consent opens the contact page with a notice dialog first.
            var device = AppHost.Start(consent: false);
            Assert.Equal("KontaktActivity", device.ActivityName);
            Assert.Equal("Hinweis", device.Dialog.Title);
            device.DialogButton("OK");

            // Without consent the action bar's navigation only repeats the notice.
            device.Tap("rensanix_actionbar_navigation_button");
            Assert.Equal("Hinweis", device.Dialog.Title);
            device.DialogButton("OK");

            device.Tap("accept_button");
            Assert.Equal("HauptauswahlActivity", device.ActivityName);
            // Accepting stores the consent flag under this key, and the flag outlives the app's
            // restart below.
            Assert.True(CrossSettings.Current.GetValueOrDefault("DsgvoAcceptedKey", false));
            device.Tap("button_bandagen_orthesen");
            Assert.Equal("HauptschirmActivity", device.ActivityName);
            Assert.False(RensanixSingleton.Instance.BereichMedizinischeKompression);

            // The next start of the app goes straight to the area choice.
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // The app reopens over the same folder. Although it is asked to start without consent,
            // the stored flag sends it straight to the area choice with no dialog.
            device = AppHost.Open(folder, consent: false);
            Assert.Equal("HauptauswahlActivity", device.ActivityName);
            Assert.Null(device.Dialog);
            Assert.Empty(device.Errors);
        }

        [Fact]
        public async Task FirstStartLoadsTheCatalogueAndLaterStartsOnlyCheckForChanges()
        {
            // The app is not synced yet, so it offers new content at start.
            var device = AppHost.Start(synced: false);
            Assert.Equal("Neue Inhalte verfügbar", device.Dialog.Title);
            device.DialogButton("Laden");

            var produkte = await Repo.GetAllRensanixProdukte();
            Assert.Equal(27, produkte.Count);
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // Each product image is stored twice, with a large and a small prefix, in the personal
            // folder.
            Assert.True(File.Exists(Path.Combine(folder, "large10010_1.png")));
            Assert.True(File.Exists(Path.Combine(folder, "small10010_1.png")));
            var haendler = await Repo.GetRensanixHaendlerAsync();
            Assert.Equal(9, haendler.Count);
            // A latitude of 0 or -1 on a dealer would show that a position was missing, so every
            // loaded dealer must have a real one.
            Assert.DoesNotContain(haendler, h => h.Latitude == 0 || h.Latitude == -1);
            Assert.Empty(device.Errors);

            device.Background();
            // Requests are counted before the reopen so that only the ones made by the later start
            // are compared.
            var before = AppHost.Server.Requests.Count;
            device = AppHost.Open(folder);
            Assert.Null(device.Dialog);
            Assert.Equal(new[] { "app_aenderung.xml", "haendler_export_protokoll.xml" },
                AppHost.Server.Requests.Skip(before).Select(r => r.Split(' ')[1].TrimStart('/')));
        }

        [Fact]
        public async Task LaterLoadsTheDealersButNoProducts()
        {
            var device = AppHost.Start(synced: false);
            device.DialogButton("Später");
            // Choosing Später skips the product load, but the dealers still arrive.
            Assert.Empty(await Repo.GetAllRensanixProdukte());
            Assert.Equal(9, (await Repo.GetRensanixHaendlerAsync()).Count);
            Assert.Empty(device.Errors);
        }

        /// <summary>A server over a copy of the catalogue's files, to change them; the app turns to it on its next foreground.</summary>
        static ContentServer CatalogueCopy(out string dir)
        {
            dir = Directory.CreateTempSubdirectory("velridor-server").FullName;
            // The catalogue files are copied from the test output folder, so edits touch only the
            // copy.
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "catalogue")))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            var server = new ContentServer { Log = _ => { } };
            server.Start(0, dir);
            return server;
        }

        [Fact]
        public void FailedProductDownloadKeepsTheNewContentOnOffer()
        {
            var device = AppHost.Start();
            var server = CatalogueCopy(out var dir);
            // The change stamp is replaced by a later one so the app sees newer content.
            File.WriteAllText(Path.Combine(dir, "app_aenderung.xml"), File.ReadAllText(Path.Combine(dir, "app_aenderung.xml")).Replace("05.03.24 14:30", "06.03.24 09:00"));
            // Text in place of the product archive makes the download fail.
            File.WriteAllText(Path.Combine(dir, "app_produkte.xml.zip"), "kein Zip");
            device.Background();
            RensanixSettings.RensanixHTTPServer = server.BaseUrl;
            device.Foreground();
            device.DialogButton("Laden");
            device.Background();
            device.Foreground();
            // With ?. a missing dialog fails the comparison instead of throwing, and the offer
            // must come back after the failed load.
            Assert.Equal("Neue Inhalte verfügbar", device.Dialog?.Title);
            server.Stop();
        }

        [Fact]
        public async Task DealerChangesKeepADoubledDealerAndWaitForAnUnreadableFile()
        {
            var device = AppHost.Start();
            // The same dealer stored twice; the change file holds it unchanged.
            await Repo.SaveRensanixHaendlerAsync(new RensanixHaendler { CustomerNoAndShipToAddress = "K1001_", CustomerNo = "K1001", CustomerName = "Sanitätshaus Nordlicht & Reha", CustomerPostCode = "10117", CustomerCity = "Berlin" });
            var server = CatalogueCopy(out var dir);
            // Rows 0 and 1 of this file are its head and row 6 its end. Rows 2 and 4 are dealer
            // records reused below.
            var zeilen = File.ReadAllLines(Path.Combine(dir, "haendler_aenderung_20240304.xml"));
            // Each call rewrites the dated change file. It adds a protocol entry only when the
            // file name is not yet listed, so repeating a date keeps one entry.
            void Aenderung(string datum, params string[] datensaetze)
            {
                var protokoll = Path.Combine(dir, "haendler_export_protokoll.xml");
                var datei = "haendler_aenderung_" + datum + ".xml";
                if (!File.ReadAllText(protokoll).Contains(datei))
                    File.WriteAllText(protokoll, File.ReadAllText(protokoll).Replace("<Root>", "<Root>\n <PIM_XML_Export_Protocol><Export_Date>" + datum + " 08:00</Export_Date><Export_Filename>" + datei + "</Export_Filename><Export_Type>Änderungen</Export_Type></PIM_XML_Export_Protocol>"));
                File.WriteAllLines(Path.Combine(dir, datei), new[] { zeilen[0], zeilen[1] }.Concat(datensaetze).Append(zeilen[6]));
            }
            Aenderung("05.03.24", zeilen[4].Replace("03.03.24", "05.03.24"));
            device.Background();
            RensanixSettings.RensanixHTTPServer = server.BaseUrl;
            device.Foreground();
            // Afterwards exactly one dealer has this key.
            Assert.Single(await Repo.GetRensanixHaendlerWithCustomerNoAndShipToAddress("K1001_"));

            // A file that cannot be read or is missing is not taken as done; once it can be read, its changes arrive.
            Aenderung("06.03.24", "<PIM_Changes_Customer>");
            device.Background();
            device.Foreground();
            File.Delete(Path.Combine(dir, "haendler_aenderung_06.03.24.xml"));
            device.Background();
            device.Foreground();
            // Record 2 becomes a new dealer with a changed number, name part and street, written
            // under the same date as before.
            Aenderung("06.03.24", zeilen[2].Replace("K2001", "K3001").Replace("Alster", "Hafen").Replace("Mönckebergstr. 7", "Jungfernstieg 1"));
            device.Background();
            device.Foreground();
            // The new dealer appears once, after the file could be read.
            Assert.Single(await Repo.GetRensanixHaendlerWithCustomerNoAndShipToAddress("K3001_"));
            Assert.Empty(device.Errors);
            server.Stop();
        }
    }
}
