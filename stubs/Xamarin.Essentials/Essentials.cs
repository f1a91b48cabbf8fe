// Stand-in for the device side of Xamarin.Essentials, with the members ElriVia calls: the app's
// version, and the device services (browser, share sheet, launcher, phone dialer), which print
// what the device would do.
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        static Assembly App => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "ElriVia")
            ?? Assembly.GetEntryAssembly();

        /// <summary>The app's version name, e.g. "1.0".</summary>
        public static string VersionString =>
            App.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0]
            ?? App.GetName().Version.ToString(2);

        /// <summary>The app's build number, the last part of its file version.</summary>
        public static string BuildString =>
            new Version(App.GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version ?? "1.0.0.0").Revision.ToString();
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Browser
    {
        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine($"[browser] {uri}");
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine($"[launcher] {uri}");
            return Task.CompletedTask;
        }
    }

    public class ShareRequestBase
    {
        public string Title { get; set; }
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine($"[share] {request.Title}: {request.Uri}{request.Text}");
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number) => Console.WriteLine($"[dial] {number}");
    }
}
