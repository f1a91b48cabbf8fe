// Stand-in for the phone's side of Xamarin.Forms (its Android platform): one UI thread, the
// platform services, Application.Properties kept in the app's data folder, and the device
// services the app asks DependencyService for (Toast, IStatusBar, IImageSizer).
using System.Collections.Concurrent;
using System.Reflection;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using ElriVia;
using ElriVia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElriViaHost
{
    /// <summary>The app's UI thread: runs posted work in order, with itself as SynchronizationContext.</summary>
    public sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> _queue = new();
        readonly Thread _thread;
        int _pending;
        long _lastActivity = Environment.TickCount64;

        /// <summary>Runs after every piece of work (the host sends Appearing from it).</summary>
        public Action AfterWork { get; set; }

        public List<Exception> Errors { get; } = new();

        public UiThread()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        /// <summary>No work queued or running for this many milliseconds.</summary>
        public bool IdleFor(int milliseconds) =>
            Volatile.Read(ref _pending) == 0 && Environment.TickCount64 - Interlocked.Read(ref _lastActivity) >= milliseconds;

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref _pending);
            _queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });

        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
                return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(_ =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            }, null);
            return done.Task.GetAwaiter().GetResult();
        }

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in _queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                    AfterWork?.Invoke();
                }
                catch (Exception e)
                {
                    // On the device an exception thrown here would end the app; the host reports it.
                    lock (Errors) Errors.Add(e);
                    Console.WriteLine($"[error] {e.GetType().Name}: {e.Message}");
                }
                finally
                {
                    Interlocked.Exchange(ref _lastActivity, Environment.TickCount64);
                    Interlocked.Decrement(ref _pending);
                }
            }
        }
    }

    sealed class PlatformServices : IPlatformServices
    {
        readonly UiThread _ui;
        static readonly HttpClient Http = new();

        public PlatformServices(UiThread ui) => _ui = ui;

        public bool IsInvokeRequired => !_ui.IsCurrent;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// The theme here is always Light, unlike Xamarin.Forms on Android, which follows the
        /// device's night mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _ui.Post(_ => action(), null);
        public Ticker CreateTicker() => new HostTicker(_ui);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public string GetMD5Hash(string input) => GetHash(input);

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small or NamedSize.Caption => 12, NamedSize.Medium or NamedSize.Subtitle => 16,
            NamedSize.Large or NamedSize.Title => 20, NamedSize.Header => 22, _ => 14,
        };

        /// <summary>
        /// Every name here gives Color.Default.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();
        /// <summary>
        /// Only a line is printed here. Xamarin.Forms on Android instead opens the URI in another
        /// app.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine($"[browser] {uri}");
        public void QuitApplication() => Console.WriteLine("[quit]");
        /// <summary>
        /// Every view measures as 100 by 20 here, unlike Android, which measures the view's native
        /// control. Sizes and layouts therefore differ from the device.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new(new Size(100, 20));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _ui.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
                else
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
            }, null), null, interval, Timeout.InfiniteTimeSpan);
        }
    }

    /// <summary>The app's own storage (Forms keeps its image cache there): a folder in the app's data folder.</summary>
    sealed class AppStore : IIsolatedStorageFile
    {
        static string Full(string path) => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "store", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    sealed class HostTicker : Ticker
    {
        readonly UiThread _ui;
        Timer _timer;

        public HostTicker(UiThread ui) => _ui = ui;

        protected override void EnableTimer() =>
            _timer = new Timer(_ => _ui.Post(__ => SendSignals(), null), null, 16, 16);

        protected override void DisableTimer() => _timer?.Dispose();
    }

    sealed class HostDeviceInfo : Xamarin.Forms.Internals.DeviceInfo
    {
        readonly bool _tablet;
        public HostDeviceInfo(bool tablet) => _tablet = tablet;
        public override Size PixelScreenSize => _tablet ? new Size(1600, 2560) : new Size(1080, 1920);
        public override Size ScaledScreenSize => new(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);
        public override double ScalingFactor => _tablet ? 2 : 2.75;
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary here means that Device.Styles keys find nothing, unlike Android,
        /// which supplies those styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties, kept in store/properties.json in the app's data folder.</summary>
    sealed class PropertiesFile : IDeserializer
    {
        static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "store", "properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            if (File.Exists(FilePath))
                foreach (var (key, value) in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
                    properties[key] = value[0] switch
                    {
                        "DateTime" => DateTime.Parse(value[1], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                        "Boolean" => bool.Parse(value[1]),
                        "Int32" => int.Parse(value[1], CultureInfo.InvariantCulture),
                        "Double" => double.Parse(value[1], CultureInfo.InvariantCulture),
                        _ => value[1],
                    };
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            var stored = properties.Where(p => p.Value != null).ToDictionary(p => p.Key, p => new[]
            {
                p.Value.GetType().Name,
                p.Value is DateTime time ? time.ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture),
            });
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(stored));
            return Task.CompletedTask;
        }
    }

    sealed class DeviceToast : Toast
    {
        public void Show(string message) => Console.WriteLine($"[toast] {message}");
    }

    sealed class DeviceStatusBar : IStatusBar
    {
        public void HideStatusBar() => Console.WriteLine("[statusbar] hidden");
        public void ShowStatusBar() => Console.WriteLine("[statusbar] shown");
    }

    /// <summary>Reads an image's pixel size from its PNG or JPEG header, as the Android sizer decodes it.</summary>
    public sealed class ImageSizer : IImageSizer
    {
        static readonly HttpClient Http = new();

        public async Task<Size> GetSizeForImage(string fileName)
        {
            try
            {
                return fileName.Contains("http") ? SizeOf(await Http.GetByteArrayAsync(fileName)) : new Size(0, 0);
            }
            catch (Exception)
            {
                return new Size(0, 0);
            }
        }

        public static Size SizeOf(byte[] image)
        {
            int Big16(int at) => image[at] << 8 | image[at + 1];
            if (image.Length > 24 && image[0] == 0x89 && image[1] == 'P' && image[2] == 'N' && image[3] == 'G')
                return new Size(Big16(16) << 16 | Big16(18), Big16(20) << 16 | Big16(22));
            if (image.Length > 4 && image[0] == 0xFF && image[1] == 0xD8)
            {
                // Walk the JPEG segments to the first start-of-frame marker (C0-CF but C4, C8, CC).
                for (int at = 2; at + 9 < image.Length && image[at] == 0xFF;)
                {
                    byte marker = image[at + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return new Size(Big16(at + 7), Big16(at + 5));
                    at += 2 + Big16(at + 2);
                }
            }
            return new Size(0, 0);
        }
    }
}
