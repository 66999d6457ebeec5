// Stand-in for the device (Xamarin.Essentials): app info, settings, network and location.
// Settings come from environment variables: ESSENTIALS_LOCATION ("latitude,longitude").
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        // The same folder the app's SQLite file lives in (Android_SQLite.cs).
        public static string AppDataDirectory
        {
            get
            {
                var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    /// <summary>
    /// Kept in a tab-separated text file that is read on every Get and rewritten on every Set. Set
    /// with null stores an empty string, whereas Xamarin.Essentials removes the key, so a later Get
    /// here returns "" instead of the default.
    /// </summary>
    public static class Preferences
    {
        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.txt");

        static Dictionary<string, string> Load()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var tab = line.IndexOf('\t');
                    if (tab > 0)
                        values[line.Substring(0, tab)] = line.Substring(tab + 1);
                }
            return values;
        }

        public static string Get(string key, string defaultValue) =>
            Load().TryGetValue(key, out var value) ? value : defaultValue;

        public static void Set(string key, string value)
        {
            var values = Load();
            values[key] = value ?? "";
            var lines = new List<string>();
            foreach (var pair in values)
                lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        // The device is online; a test turns the network off by setting None.
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    public static class AppInfo
    {
        public static void ShowSettingsUI() => Console.WriteLine("[device] open settings");
    }

    public static class VersionTracking
    {
        /// <summary>
        /// Fixed at 1.0 here; Xamarin.Essentials reports the installed app's version.
        /// </summary>
        public static string CurrentVersion => "1.0";
    }

    public enum GeolocationAccuracy { Lowest }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy) { }
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Accuracy { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }

    public static class Geolocation
    {
        // The position named by ESSENTIALS_LOCATION, or no fix when it is not set.
        static Location Read()
        {
            var parts = (Environment.GetEnvironmentVariable("ESSENTIALS_LOCATION") ?? "").Split(',');
            if (parts.Length != 2)
                return null;
            return new Location
            {
                Latitude = double.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture),
                Accuracy = 10,
                Timestamp = DateTimeOffset.UtcNow
            };
        }

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Read());
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(Read());
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message) : base(message) { }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message) { }
    }
}
