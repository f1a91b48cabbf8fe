using Android.Views;
using ElriVia.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(StatusBar_Android))]
namespace ElriVia.Droid
{
    /// <summary>
    /// Hides the status bar while a video plays full screen, and shows it again after.
    /// </summary>
    public class StatusBar_Android : IStatusBar
    {
        public void HideStatusBar()
        {
            Xamarin.Essentials.Platform.CurrentActivity.Window.AddFlags(WindowManagerFlags.Fullscreen);
        }

        public void ShowStatusBar()
        {
            Xamarin.Essentials.Platform.CurrentActivity.Window.ClearFlags(WindowManagerFlags.Fullscreen);
        }
    }
}
