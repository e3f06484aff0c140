using Connect.Driver.Host;
using System;
using System.IO;
using Xamarin.Essentials;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Connect.Driver.Tests
{
    // A fresh device for each test: its own preferences folder and network, then the app started on it.
    public static class TestPhone
    {
        public static Phone Start()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "connect-driver-tests"));
            Preferences.Clear();
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            return new Phone();
        }
    }
}
