using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using MimeNia;
using RENSANIX.Core;

namespace VelriDor.Tests
{
    /// <summary>
    /// Gives the core a fresh data folder and a fresh repository, as the app's start does with its
    /// own services; tests run one after another in one process, so the singleton's state is reset.
    /// </summary>
    static class CoreHost
    {
        class Helpers : IJkHelpers { public string VersionNumber => "1.0"; public string BuildNumber => "1"; }
        class NoBundle : IAppBundleFileLoader { public byte[] LoadFromAppBundle(string fileName) => null; }
        class NoGeocoder : Geocoding.IGeocoder
        {
            public Task<Tuple<double, double>> Geocode(string address) => Task.FromResult(Tuple.Create(-1d, -1d));
            public Task<Tuple<double, double>> Geocode(string street, string city, string state, string postalCode, string country) => Geocode(street);
            public System.Collections.Generic.IEnumerable<Geocoding.Address> ReverseGeocode(Geocoding.Location location) => null;
            public System.Collections.Generic.IEnumerable<Geocoding.Address> ReverseGeocode(double latitude, double longitude) => null;
        }
        class NoContacts : Jk.IContactsService
        {
            public Task SaveContact(string organizationName, string street, string plz, string city, string number, string fax, string email) => Task.CompletedTask;
        }

        public static string NewDataFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "velridor-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The data folder is the personal folder, as on the device (.NET takes it from here on Linux).
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", folder);
            return folder;
        }

        public static void ResetSingleton()
        {
            var s = RensanixSingleton.Instance;
            typeof(RensanixSingleton).GetField("_rensanixRepo", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(s, new Lazy<RensanixRepository>(() => (RensanixRepository)Activator.CreateInstance(typeof(RensanixRepository), true)));
            typeof(RensanixSingleton).GetMethod("IndikationsListeDictReset", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(s, null);
            s.BereichMedizinischeKompression = false;
            s.AktiveKategorie = "Alle";
            s.AktiveIndikation = null;
            s.KategorieListe = "";
            s.SelectedProdukt = null;
            s.SelectedProduktMedKomp = null;
            s.SelectedHaendler = null;
            s.SelectedHaendlerAufDerKarteAnzeigen = null;
            // Screens of an earlier start stay subscribed to the refresh event; they are gone now.
            typeof(RensanixSingleton).GetField("FavoritenRefreshAction", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(s, (Action)(() => { }));
        }

        public static RensanixRepository OpenRepository()
        {
            ResetSingleton();
            IocContainer.Initialize(new Helpers(), new NoGeocoder(), NewDataFolder(), new NoBundle(), new NoContacts());
            RensanixSingleton.Instance.RensanixRepo.RensanixRepositoryInit();
            return RensanixSingleton.Instance.RensanixRepo;
        }
    }
}
