// Stand-in for the phone: starts ElriVia's App on the host's UI thread as Xamarin.Forms' Android
// platform would (MainActivity: Forms.Init, LoadApplication(new App())), shows its screens as text
// and carries out a user's commands on them.
using System.Diagnostics;
using System.Text;
using ElriVia;
using ElriVia.Helpers;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElriViaHost
{
    public sealed class Host
    {
        static readonly UiThread Ui = new();
        static readonly OutputLog Log = new(Console.Out);
        static Host current;
        static int httpInFlight;
        static readonly System.Reflection.PropertyInfo PlatformEnabled = typeof(VisualElement).GetProperty(
            "IsPlatformEnabled", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);

        readonly List<object> _dialogs = new();
        readonly HashSet<Page> _appeared = new();

        public App App { get; private set; }

        /// <summary>The numbered elements of the last screen shown.</summary>
        public Screen Screen { get; } = new();

        /// <summary>Every line the app and the device services printed ([email], [browser], ...).</summary>
        public IReadOnlyList<string> Output => Log.Lines;

        public IReadOnlyList<Exception> Errors => Ui.Errors;

        static Host()
        {
            Console.SetOut(Log);
            Device.PlatformServices = new PlatformServices(Ui);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesFile>();
            DependencyService.Register<Toast, DeviceToast>();
            DependencyService.Register<IStatusBar, DeviceStatusBar>();
            DependencyService.Register<IImageSizer, ImageSizer>();
            MessagingCenter.Subscribe<Page, AlertArguments>(Ui, "Xamarin.SendAlert", (_, alert) => current?._dialogs.Add(alert));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Ui, "Xamarin.ShowActionSheet", (_, sheet) => current?._dialogs.Add(sheet));
            DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
            Ui.AfterWork = () => current?.SendAppearing();
        }

        /// <summary>Starts the app as the phone (or, with tablet, the tablet) would: a new App, then start.</summary>
        public static Host Start(bool tablet = false)
        {
            var host = new Host();
            Ui.Invoke(() =>
            {
                current = host;
                while (PopupNavigation.Instance.PopupStack.Count > 0)
                    PopupNavigation.Instance.PopAsync();
                Device.Info = new HostDeviceInfo(tablet);
                Device.SetIdiom(tablet ? TargetIdiom.Tablet : TargetIdiom.Phone);
                host.App = new App();
                // The platform gives each page a renderer once it joins the app's tree; alerts wait for that.
                host.App.DescendantAdded += (_, e) =>
                {
                    if (e.Element is Page page)
                        PlatformEnabled.SetValue(page, true);
                };
                host.App.SendStart();
                return 0;
            });
            host.Settle();
            return host;
        }

        /// <summary>Waits until the app has had nothing to do, and no request out, for a moment.</summary>
        public void Settle(int quietMilliseconds = 400, int timeoutMilliseconds = 30000)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < timeoutMilliseconds && !(Volatile.Read(ref httpInFlight) == 0 && Ui.IdleFor(quietMilliseconds)))
                Thread.Sleep(50);
        }

        /// <summary>Runs code on the app's UI thread, as the app's own code runs.</summary>
        public T Invoke<T>(Func<T> func) => Ui.Invoke(func);

        public string Show() => Ui.Invoke(() => Screen.Render(App, TopDialog, PopupNavigation.Instance.PopupStack));

        /// <summary>Shows the screen again until it holds the text, for at most the given seconds.</summary>
        public string WaitFor(string text, double seconds = 20)
        {
            var watch = Stopwatch.StartNew();
            string screen;
            while (!(screen = Show()).Contains(text) && watch.Elapsed.TotalSeconds < seconds)
                Thread.Sleep(200);
            return screen;
        }

        object TopDialog => _dialogs.Count == 0 ? null : _dialogs[^1];

        /// <summary>Carries out one command (see README) and returns the screen after it.</summary>
        public string Do(string command)
        {
            var parts = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return Show();
            int Number() => int.Parse(parts[1]);
            string Rest() => command.Trim().Split(' ', parts[0] == "answer" ? 2 : 3, StringSplitOptions.RemoveEmptyEntries).Last();
            switch (parts[0])
            {
                case "show":
                    break;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)));
                    break;
                case "sleep":
                    Ui.Invoke(() => { App.SendSleep(); return 0; });
                    break;
                case "resume":
                    Ui.Invoke(() => { App.SendResume(); return 0; });
                    break;
                case "answer":
                    Ui.Invoke(() => Answer(Rest()));
                    break;
                case "tap":
                case "type":
                case "more":
                case "refresh":
                    Ui.Invoke(() => Screen.Act(parts[0], Number(), parts[0] == "type" ? Rest() : null));
                    break;
                case "tab":
                    Ui.Invoke(() => Screen.SelectTab(App.MainPage, Number()));
                    break;
                case "back":
                    Ui.Invoke(Back);
                    break;
                case "drawer":
                    Ui.Invoke(() => Screen.OpenDrawer(App.MainPage));
                    break;
                default:
                    return $"unknown command: {command}\n";
            }
            Settle();
            return Show();
        }

        int Answer(string text)
        {
            switch (TopDialog)
            {
                case AlertArguments alert:
                    alert.SetResult(text == alert.Accept);
                    break;
                case ActionSheetArguments sheet:
                    sheet.SetResult(text);
                    break;
                default:
                    throw new InvalidOperationException("No alert is showing");
            }
            _dialogs.RemoveAt(_dialogs.Count - 1);
            return 0;
        }

        int Back()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAsync();
            else if (App.MainPage.Navigation.ModalStack.Count > 0)
                App.MainPage.Navigation.PopModalAsync();
            else if (Screen.Drawer(App.MainPage) is { IsPresented: true } drawer)
                drawer.IsPresented = false;
            else if (!App.MainPage.SendBackButtonPressed())
                Console.WriteLine("[back] leaves the app");
            return 0;
        }

        /// <summary>Sends Appearing to the pages that came into view and Disappearing to those that left, as the platform does.</summary>
        void SendAppearing()
        {
            if (App?.MainPage == null)
                return;
            var visible = new HashSet<Page>();
            void Collect(Page page)
            {
                if (page == null || !visible.Add(page))
                    return;
                switch (page)
                {
                    case NavigationPage navigation: Collect(navigation.CurrentPage); break;
                    case MasterDetailPage drawer: Collect(drawer.Master); Collect(drawer.Detail); break;
                    case TabbedPage tabs: Collect(tabs.CurrentPage); break;
                }
            }
            Collect(App.MainPage.Navigation.ModalStack.LastOrDefault() ?? App.MainPage);
            foreach (var popup in PopupNavigation.Instance.PopupStack)
                visible.Add(popup);
            foreach (var gone in _appeared.Where(p => !visible.Contains(p)).ToList())
            {
                _appeared.Remove(gone);
                gone.SendDisappearing();
            }
            foreach (var page in visible.Where(p => _appeared.Add(p)).ToList())
            {
                // The platform marks each page it shows as ready; alerts wait for that.
                PlatformEnabled.SetValue(page, true);
                page.SendAppearing();
            }
        }

        /// <summary>Counts the app's HTTP requests under way, so Settle can wait for their answers.</summary>
        sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this);
            }

            public void OnNext(KeyValuePair<string, object> pair)
            {
                if (pair.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref httpInFlight);
                else if (pair.Key == "System.Net.Http.HttpRequestOut.Stop")
                    Interlocked.Decrement(ref httpInFlight);
            }

            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }

        /// <summary>Writes through to the console and keeps every line.</summary>
        sealed class OutputLog : TextWriter
        {
            readonly TextWriter _inner;
            readonly StringBuilder _line = new();
            readonly List<string> _lines = new();

            public OutputLog(TextWriter inner) => _inner = inner;

            public override Encoding Encoding => _inner.Encoding;

            public IReadOnlyList<string> Lines { get { lock (_lines) return _lines.ToList(); } }

            public override void Write(char value)
            {
                lock (_lines)
                {
                    _inner.Write(value);
                    if (value == '\n')
                    {
                        _lines.Add(_line.ToString().TrimEnd('\r'));
                        _line.Clear();
                    }
                    else
                        _line.Append(value);
                }
            }

            public override void Flush() => _inner.Flush();
        }
    }
}
