/*
 * Starts the Android app as its launcher activity, sets up the platform libraries and then loads
 * the shared Forms application. The listed configuration changes, such as rotation, are handled in
 * place rather than recreating the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using Xamarin.Forms.Platform.Android;
using MediaManager;
using SuaveControls.FloatingActionButton.Droid;
using Xamarin.Forms;

using Xamarin.Essentials;
using FFImageLoading.Forms.Platform;
using Xamarin.Forms.Platform;
using Xamd.ImageCarousel.Forms.Plugin.Droid;

namespace ElriVia.Droid
{
    [Activity(Label = "ElriVia", Icon = "@drawable/logo_belvilor", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        private const int YourRequestCode = 325;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The tab and toolbar layouts must be set before base.OnCreate so that the base
            // activity uses them.
            TabLayoutResource = Resource.Layout.tab_layout;
            ToolbarResource = Resource.Layout.toolbar;

            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);
            CachedImageRenderer.Init(true);
            Rg.Plugins.Popup.Popup.Init(this, savedInstanceState);
            // Runs after every Init call so the shared App starts with Forms and the plugins
            // ready.
            LoadApplication(new App());
        }
    }
}
