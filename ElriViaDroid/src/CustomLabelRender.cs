/*
 * Gives every CustomLabel on Android a native text view that justifies text between words, once
 * the native control exists.
 */
using Android.Graphics;
using Android.Text;
using Android.Views;
using ElriVia.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ElriVia.Droid;

[assembly: ExportRenderer(typeof(CustomLabel), typeof(CustomLabelRender))]

namespace ElriVia.Droid
{
    public class CustomLabelRender : LabelRenderer
    {
        public CustomLabelRender(Android.Content.Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            // Control is the native TextView, and it can still be null after the base call, so
            // justification is applied only when it exists.
            if (Control != null)
            {
                Control.JustificationMode = JustificationMode.InterWord;
            }
        }
    }
}
