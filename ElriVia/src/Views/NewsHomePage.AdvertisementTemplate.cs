/*
 * Builds a DataTemplate for advertisement items: a thumbnail bound to ThumbImageUrl sits in a
 * gray-bordered frame, and tapping it raises TapGestureRecognizer_ADV with the item's HomeUrl
 * bound as the recognizer's CommandParameter.
 */
using System.Linq;
using ElriVia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
    public partial class NewsHomePage : ContentPage
    {
        private DataTemplate CreateAdvertisementTemplate()
        {
            // The factory runs for each item the template creates, so each gets its own image,
            // recognizer and frame, with bindings resolved against that item's BindingContext.
            return new DataTemplate(() =>
            {
                var image = new Image
                {
                    Aspect = Aspect.AspectFit,
                    Margin = new Thickness(10, 10, 10, 10)
                };
                image.SetBinding(Image.SourceProperty, "ThumbImageUrl");

                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += TapGestureRecognizer_ADV;
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "HomeUrl");
                image.GestureRecognizers.Add(tapGesture);

                var frame = new Frame
                {
                    BorderColor = Color.DarkGray,
                    HasShadow = false,
                    CornerRadius = 2f,
                    Padding = new Thickness(0),
                    Margin = new Thickness(10, 0, 10, 10),
                    Content = image
                };
                AbsoluteLayout.SetLayoutFlags(frame, AbsoluteLayoutFlags.All);
                // Because all flags are proportional, a width and height of 1 make the frame fill
                // the layout, so an x and y of 1 leave no offset.
                AbsoluteLayout.SetLayoutBounds(frame, new Rectangle(1, 1, 1, 1));

                var layout = new AbsoluteLayout();
                layout.Children.Add(frame);
                return layout;
            });
        }
    }
}
