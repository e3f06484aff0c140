/*
 * Builds each test's phone. Start clears preferences, network state, two Utility lists and open
 * alerts before it creates a Phone. StartWithService first starts the service on a free loopback
 * port from a copy of seed.json changed by the test, and points CONNECT_DRIVER_SERVER at it.
 * LoggedIn then logs in and accepts the terms, and Run feeds commands to Phone.Do one line at a
 * time.
 */
using Connect.Driver.Host;
using Connect.Driver.Model;
using Connect.Driver.Server;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Connect.Driver.Tests
{
    // A fresh device for each test (its own preferences and network) and, where asked, the stand-in
    // service on a loopback port, seeded from seed.json as changed by the test.
    public static class TestPhone
    {
        public const string Login = "enter CompanyCode ZT100\nenter Username driver1\nenter Password Drive@2020\ntap Login";

        public static Phone Start()
        {
            // Points the per-user data directory at a folder under the temp path.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "connect-driver-tests"));
            Preferences.Clear();
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            Utility.vechileList.Clear();
            Utility.AnnotationList.Clear();
            // Answers false to each alert still open from an earlier test.
            foreach (var alert in Xamarin.Forms.Alert.Open)
                alert.Answer(false);
            return new Phone();
        }

        public static Phone StartWithService(Action<JsonObject> change = null)
        {
            var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json"))).AsObject();
            change?.Invoke(seed);
            var file = Path.GetTempFileName();
            File.WriteAllText(file, seed.ToJsonString());
            var url = FreeLoopbackUrl();
            // Waits for the server to start before the variable is set and the Phone is created,
            // so the app's first request can reach it.
            EldServer.Build(new[] { "--urls", url, "--data", file }).StartAsync().Wait();
            Environment.SetEnvironmentVariable("CONNECT_DRIVER_SERVER", url);
            return Start();
        }

        static string FreeLoopbackUrl()
        {
            // Port 0 lets the OS pick a free port, which is read and then released for the server
            // to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return url;
        }

        // A Wi-Fi login page answering every request in place of the service.
        public static string WifiLoginPage()
        {
            // HttpListener prefixes must end in a slash.
            var url = FreeLoopbackUrl() + "/";
            var page = new HttpListener();
            page.Prefixes.Add(url);
            page.Start();
            Task.Run(async () =>
            {
                // Answers every request with the same HTML page for as long as the process runs.
                while (true)
                {
                    var context = await page.GetContextAsync();
                    var body = Encoding.UTF8.GetBytes("<html><body>Sign in to use this Wi-Fi</body></html>");
                    context.Response.ContentType = "text/html";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            return url;
        }

        // Runs the commands, one a line, and answers the last screen.
        public static string Run(this Phone phone, string commands)
        {
            var screen = "";
            // Keeps only the screen after the last line; an empty string still makes one Do call
            // with an empty command.
            foreach (var line in commands.Split('\n'))
                screen = phone.Do(line);
            return screen;
        }

        public static Phone LoggedIn(Action<JsonObject> change = null, string user = "driver1", string password = "Drive@2020")
        {
            var phone = StartWithService(change);
            // Swaps the default user and password in the Login text for the given ones, then
            // accepts the terms page.
            phone.Run(Login.Replace("driver1", user).Replace("Drive@2020", password) + "\ntap Accept");
            return phone;
        }
    }
}
