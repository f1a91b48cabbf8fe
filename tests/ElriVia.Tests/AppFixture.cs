using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using ElriViaHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElriVia.Tests
{
    /// <summary>The server stand-in, started on a free loopback port for the tests.</summary>
    public sealed class Server : IDisposable
    {
        readonly Process _process;
        readonly List<string> _output = new();

        public string Url { get; }

        public Server() : this(null) { }

        internal Server(string dataFile)
        {
            Url = FreeUrl();
            var dll = Path.Combine(Root, "stubs", "ElriViaServer", "bin", "Debug", "net10.0", "ElriViaServer.dll");
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var arg in new[] { dll, "--urls", Url.TrimEnd('/') })
                start.ArgumentList.Add(arg);
            if (dataFile != null)
            {
                start.ArgumentList.Add("--data");
                start.ArgumentList.Add(dataFile);
            }
            _process = Process.Start(start);
            _process.OutputDataReceived += (_, e) => { lock (_output) if (e.Data != null) _output.Add(e.Data); };
            _process.BeginOutputReadLine();
            using var client = new HttpClient();
            for (var tries = 0; ; tries++)
            {
                try
                {
                    client.GetStringAsync(Url + "BELVILORApiPublic/api/ApiPublic/GetInfoApp").GetAwaiter().GetResult();
                    return;
                }
                catch (HttpRequestException) when (tries < 100)
                {
                    Thread.Sleep(200);
                }
            }
        }

        /// <summary>A server whose data file is the stand-in's, changed by edit.</summary>
        internal static Server WithData(Func<string, string> edit)
        {
            var data = Path.Combine(Directory.CreateTempSubdirectory("elrivia-data").FullName, "data.json");
            File.WriteAllText(data, edit(File.ReadAllText(Path.Combine(Root, "stubs", "ElriViaServer", "data.json"))));
            return new Server(data);
        }

        /// <summary>A loopback address where no server listens.</summary>
        internal static readonly string Unreachable = FreeUrl();

        static string FreeUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"http://127.0.0.1:{port}/";
        }

        /// <summary>What the server printed (one line per recorded read).</summary>
        public IReadOnlyList<string> Output { get { lock (_output) return _output.ToList(); } }

        public static string Root
        {
            get
            {
                var dir = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, ".ci", "run")))
                    dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
        }
    }

    [CollectionDefinition("server")]
    public sealed class ServerCollection : ICollectionFixture<Server> { }

    /// <summary>Starts the app in the phone stand-in against the server, and reads its screens.</summary>
    [Collection("server")]
    public abstract class JobTest
    {
        protected Server Server { get; }
        protected string DataFolder { get; private set; }

        protected JobTest(Server server) => Server = server;

        /// <summary>A first start (a new data folder) unless the last start's folder is kept.</summary>
        protected Host Start(bool tablet = false, bool keepData = false, string server = null)
        {
            if (!keepData)
                DataFolder = Directory.CreateTempSubdirectory("elrivia").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Environment.SetEnvironmentVariable("ELRIVIA_SERVER", server ?? Server.Url);
            var host = Host.Start(tablet);
            // A first start replaces the menu page once it has cached the server's menu.
            for (var waited = 0; !keepData && !Plugin.Connectivity.CrossConnectivity.Offline && waited < 200
                && !File.Exists(Path.Combine(DataFolder, "menu_public.json")); waited++)
                Thread.Sleep(100);
            host.Settle();
            return host;
        }

        /// <summary>The number of the element that holds the first line with this text.</summary>
        protected static int Find(string screen, string text, int after = 0)
        {
            var lines = screen.Split('\n');
            int Indent(string line) => line.Length - line.TrimStart().Length;
            var at = Array.FindIndex(lines, after, l => l.Contains(text));
            Assert.True(at >= 0, $"\"{text}\" is not on the screen:\n{screen}");
            for (int i = at, indent = int.MaxValue; i >= 0; i--)
            {
                var number = Regex.Match(lines[i], @"^\s*\[(\d+)\]");
                if (number.Success && (i == at || Indent(lines[i]) < indent))
                    return int.Parse(number.Groups[1].Value);
                indent = Math.Min(indent, Indent(lines[i]));
            }
            throw new Xunit.Sdk.XunitException($"\"{text}\" is in no numbered element:\n{screen}");
        }

        /// <summary>Points the running app at a server address where nothing answers; returns the errors so far.</summary>
        protected static int GoOutOfReach(Host host)
        {
            Environment.SetEnvironmentVariable("ELRIVIA_SERVER", Server.Unreachable);
            return host.Errors.Count;
        }

        /// <summary>Asserts that the app's alert for a failed request shows.</summary>
        protected static void AlertOutOfReach(Host host)
        {
            const string alert = "ALERT Thông báo: Không có kết nối Internet";
            Assert.Contains(alert, host.WaitFor(alert));
        }

        /// <summary>Taps the element that holds the text, once the screen shows it.</summary>
        protected static string Tap(Host host, string text) => host.Do($"tap {Find(host.WaitFor(text), text)}");
    }
}
