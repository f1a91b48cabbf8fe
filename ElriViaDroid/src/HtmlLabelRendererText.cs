/*
 * Renders HtmlLabelText on Android by parsing its Html property into styled native text and
 * putting that text on the text view. The text is refreshed when an element is attached and again
 * whenever Html changes. Both paths go through one update method, which also sets alignment based
 * on the device's OS major version: justification from version 8 up, centering below that.
 */
using System;
using System.ComponentModel;
using ElriVia.Controls;
using ElriVia.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly:ExportRenderer(typeof(HtmlLabelText), typeof(HtmlLabelRendererText))]
namespace ElriVia.Droid
{
    public class HtmlLabelRendererText : LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            // NewElement is null when the renderer is being detached, so no text is pushed in that
            // case.
            if(e.NewElement != null)
            {
                UpdateTextOnControl();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if(e.PropertyName == nameof(HtmlLabelText.Html))
            {
                UpdateTextOnControl();
            }
        }

        void UpdateTextOnControl()
        {
            if (Control == null) return;

            if (Xamarin.Essentials.DeviceInfo.Version.Major >= 8)
            {
                Control.JustificationMode = Android.Text.JustificationMode.InterWord;
            }
            else {
                Control.TextAlignment = Android.Views.TextAlignment.Center;
            }

            var label = Element as HtmlLabelText;
            if(label != null)
            {
                // A null Html becomes an empty string, so FromHtml always receives text and the
                // label ends up empty rather than keeping old content.
                var text = label.Html ?? string.Empty;
                var content = Android.Text.Html.FromHtml(text, Android.Text.FromHtmlOptions.ModeCompact);
                Control.TextFormatted = content;

                if (Xamarin.Essentials.DeviceInfo.Version.Major >= 8)
                {
                    Control.JustificationMode = Android.Text.JustificationMode.InterWord;
                }
                else
                {
                    Control.TextAlignment = Android.Views.TextAlignment.Center;
                }
            }
        }
    }
}
