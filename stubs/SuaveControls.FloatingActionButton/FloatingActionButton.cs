// Stand-in for SuaveControls.FloatingActionButton (not served by any registry): a Forms Button
// with the fill colour that the XAML sets.
using Xamarin.Forms;

namespace SuaveControls.Views
{
    public class FloatingActionButton : Button
    {
        public static readonly BindableProperty ButtonColorProperty =
            BindableProperty.Create(nameof(ButtonColor), typeof(Color), typeof(FloatingActionButton), Color.Accent);

        public Color ButtonColor
        {
            get => (Color)GetValue(ButtonColorProperty);
            set => SetValue(ButtonColorProperty, value);
        }
    }
}
