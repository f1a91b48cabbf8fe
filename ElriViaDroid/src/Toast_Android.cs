using Android.Widget;
using ElriVia.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(Toast_Android))]
namespace ElriVia.Droid
{
    /// <summary>
    /// Shows the app's short messages as an Android toast.
    /// </summary>
    public class Toast_Android : ElriVia.Toast
    {
        public void Show(string message)
        {
            Android.Widget.Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short).Show();
        }
    }
}
