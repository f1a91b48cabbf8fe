/*
 * Declares a Label subclass that adds nothing to the base Label.
 */
using Xamarin.Forms;

namespace ElriVia.Controls
{
    public class CustomLabel : Xamarin.Forms.Label
    {
        public CustomLabel()
        {

        }
    }
}
