using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.StandIn;
using ContentServerStandIn;
using Plugin.Settings;
using RENSANIX.Core;
using SQLite;
using Xunit;

namespace VelriDor.Tests
{
    /// <summary>
    /// Starts the app on the device as the start program does: its own data folder, the content
    /// server replacement on a free loopback port, and, unless asked otherwise, the consent given
    /// and the sample catalogue already synced (a copy of one synced folder, made once).
    /// </summary>
    static class AppHost
    {
        static ContentServer server;
        static string synced;

        public static ContentServer Server
        {
            get
            {
                if (server == null)
                {
                    server = new ContentServer { Log = _ => { } };
                    server.Start(0, Path.Combine(AppContext.BaseDirectory, "catalogue"));
                }
                return server;
            }
        }

        public static Device Start(bool consent = true, bool synced = true, string folder = null)
        {
            if (synced && folder == null)
            {
                folder = CoreHost.NewDataFolder();
                foreach (var file in Directory.GetFiles(SyncedFolder()).Where(f => Path.GetFileName(f) != "settings.txt"))
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            return Open(folder ?? CoreHost.NewDataFolder(), consent);
        }

        /// <summary>Starts the app again on an existing data folder, as a new process would.</summary>
        public static Device Open(string folder, bool consent = true)
        {
            CoreHost.ResetSingleton();
            RensanixSingletonAndroid.Instance.ActiveActivities.Clear();
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", folder);
            RensanixSettings.RensanixHTTPServer = Server.BaseUrl;
            if (consent)
                CrossSettings.Current.AddOrUpdateValue("DsgvoAcceptedKey", true);
            var device = new Device(typeof(MainApplication).Assembly);
            device.Start();
            return device;
        }

        static string SyncedFolder()
        {
            if (synced == null)
            {
                var device = Start(synced: false);
                device.DialogButton("Laden");
                device.Background();
                Assert.Empty(device.Errors);
                synced = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            return synced;
        }

        // While another connection holds the database, the app's database work waits, as on a slow device.
        public static IDisposable DatabaseHeld()
        {
            var app = ((SQLiteAsyncConnection)typeof(RensanixRepository).GetField("_connection", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(RensanixSingleton.Instance.RensanixRepo)).GetConnection();
            app.BusyTimeout = TimeSpan.FromSeconds(30);
            var other = new SQLiteConnection(app.DatabasePath);
            other.Execute("BEGIN EXCLUSIVE");
            return other;
        }

        public static string Text(this Device device, string idName) => device.View<Android.Widget.TextView>(idName).Text;
    }
}
