using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Settings;
using RENSANIX.Core;
using Xunit;

namespace VelriDor.Tests
{
    [Collection("App")]
    public class StartAndSyncTests
    {
        static RensanixRepository Repo => RensanixSingleton.Instance.RensanixRepo;

        [Fact]
        public void FirstStartAsksForConsentThenOffersTheTwoAreas()
        {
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
            Assert.True(CrossSettings.Current.GetValueOrDefault("DsgvoAcceptedKey", false));
            device.Tap("button_bandagen_orthesen");
            Assert.Equal("HauptschirmActivity", device.ActivityName);
            Assert.False(RensanixSingleton.Instance.BereichMedizinischeKompression);

            // The next start of the app goes straight to the area choice.
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            device = AppHost.Open(folder, consent: false);
            Assert.Equal("HauptauswahlActivity", device.ActivityName);
            Assert.Null(device.Dialog);
            Assert.Empty(device.Errors);
        }

        [Fact]
        public async Task FirstStartLoadsTheCatalogueAndLaterStartsOnlyCheckForChanges()
        {
            var device = AppHost.Start(synced: false);
            Assert.Equal("Neue Inhalte verfügbar", device.Dialog.Title);
            device.DialogButton("Laden");

            var produkte = await Repo.GetAllRensanixProdukte();
            Assert.Equal(27, produkte.Count);
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            Assert.True(File.Exists(Path.Combine(folder, "large10010_1.png")));
            Assert.True(File.Exists(Path.Combine(folder, "small10010_1.png")));
            var haendler = await Repo.GetRensanixHaendlerAsync();
            Assert.Equal(9, haendler.Count);
            Assert.DoesNotContain(haendler, h => h.Latitude == 0 || h.Latitude == -1);
            Assert.Empty(device.Errors);

            device.Background();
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
            Assert.Empty(await Repo.GetAllRensanixProdukte());
            Assert.Equal(9, (await Repo.GetRensanixHaendlerAsync()).Count);
            Assert.Empty(device.Errors);
        }
    }
}
