// Stand-in for Xam.Plugins.Settings (not served here): the generic 2.x API the code calls,
// keeping its values in a file in the app's data folder (Environment.SpecialFolder.Personal),
// so a setting survives a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);
        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    class FileSettings : ISettings
    {
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "settings.txt");

        static Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath)) return new Dictionary<string, string>();
            return File.ReadAllLines(FilePath).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => Uri.UnescapeDataString(l.Substring(l.IndexOf('=') + 1)));
        }

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            lock (this)
                return Read().TryGetValue(key, out var s) ? (T)Convert.ChangeType(s, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (this)
            {
                var values = Read();
                values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllLines(FilePath, values.Select(kv => kv.Key + "=" + Uri.EscapeDataString(kv.Value)));
                return true;
            }
        }
    }
}

namespace Plugin.Geolocator.Abstractions
{
    // Stand-in for Xam.Plugin.Geolocator's Position (not served here).
    public class Position
    {
        /// <summary>
        /// This stub keeps only latitude and longitude; the plugin's Position also has altitude,
        /// accuracy, heading, speed and a timestamp.
        /// </summary>
        public Position() { }
        public Position(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
