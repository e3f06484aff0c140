// Stand-in for Xamarin.Essentials: the device as the app sees it. Preferences live in a JSON file in the
// user's local application-data folder; the host or a test may set the network access; the launcher
// records what it opened for the host to show.
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object gate = new object();

        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Connect.Driver", "preferences.json");

        static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                string text;
                return Load().TryGetValue(key, out text) ? JsonConvert.DeserializeObject<T>(text) : defaultValue;
            }
        }

        static void Set<T>(string key, T value)
        {
            lock (gate)
            {
                var all = Load();
                all[key] = JsonConvert.SerializeObject(value);
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(all));
            }
        }

        public static string Get(string key, string defaultValue) => Get<string>(key, defaultValue);
        public static int Get(string key, int defaultValue) => Get<int>(key, defaultValue);
        public static bool Get(string key, bool defaultValue) => Get<bool>(key, defaultValue);
        public static DateTime Get(string key, DateTime defaultValue) => Get<DateTime>(key, defaultValue);
        public static void Set(string key, string value) => Set<string>(key, value);
        public static void Set(string key, int value) => Set<int>(key, value);
        public static void Set(string key, bool value) => Set<bool>(key, value);
        public static void Set(string key, DateTime value) => Set<DateTime>(key, value);

        public static void Clear()
        {
            lock (gate)
            {
                if (File.Exists(FilePath))
                    File.Delete(FilePath);
            }
        }
    }

    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        /// <summary>
        /// Xamarin.Essentials gives this read-only from the device; here it starts at Internet.
        /// </summary>
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    /// <summary>
    /// Fixed values here, where Xamarin.Essentials reads them from the installed app package.
    /// </summary>
    public static class AppInfo
    {
        public static string Name => "eROD Driver";
        public static string PackageName => "connect.driver";
        public static string VersionString => "2.0.0";
        public static string BuildString => "20";
    }

    public struct DevicePlatform
    {
        readonly string name;

        DevicePlatform(string name)
        {
            this.name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static bool operator ==(DevicePlatform a, DevicePlatform b) => a.name == b.name;
        public static bool operator !=(DevicePlatform a, DevicePlatform b) => a.name != b.name;
        public override bool Equals(object obj) => obj is DevicePlatform other && other.name == name;
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name;
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Always Android in this stub; Xamarin.Essentials reports the platform the app runs on.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public static class MainThread
    {
        // The UI thread's context; the Xamarin.Forms stand-in sets it when its UI thread starts.
        public static SynchronizationContext Context { get; set; }

        /// <summary>
        /// Posts even when already on the UI thread, where Xamarin.Essentials runs the action at
        /// once; with no Context set, the action runs inline on the caller.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (Context == null)
                action();
            else
                Context.Post(_ => action(), null);
        }
    }

    public static class Launcher
    {
        public static List<string> Opened { get; } = new List<string>();

        public static Task OpenAsync(Uri uri)
        {
            lock (Opened)
                Opened.Add(uri.OriginalString);
            return Task.CompletedTask;
        }
    }
}
