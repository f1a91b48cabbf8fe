/*
 * Builds the ads carousel's item template, a framed image bound to the ad's ThumbImageUrl, and
 * opens the ad's HomeUrl through the platform launcher when that image is tapped.
 */
using System;
using Xamarin.Forms;

namespace ElriVia.TabletPublicView
{
    public partial class NewsHomePublicTablet : ContentPage
    {
        /// <summary>
        /// The ads carousel's item: the ad's image, which opens its HomeUrl when tapped.
        /// </summary>
        private DataTemplate CreateAdsItemTemplate()
        {
            // Each call of this factory builds fresh views and a fresh recognizer, whose bindings
            // resolve against the item they are given.
            return new DataTemplate(() =>
            {
                StackLayout outerLayout = new StackLayout();
                Frame frame = new Frame
                {
                    HasShadow = true,
                    BorderColor = Color.DarkGray,
                    CornerRadius = 2,
                    Margin = new Thickness(10),
                    HeightRequest = 36,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                StackLayout stackLayout = new StackLayout();
                Image image = new Image
                {
                    HeightRequest = 34,
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                image.SetBinding(Image.SourceProperty, "ThumbImageUrl");
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                // Every item's recognizer shares this one handler, which tells ads apart only by
                // the bound parameter.
                tapGestureRecognizer.Tapped += TapGestureRecognizer_ADV;
                // The handler reads HomeUrl back from TappedEventArgs.Parameter, which carries
                // CommandParameter; an ad without HomeUrl leaves it null, and the handler's
                // ToString then throws.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, "HomeUrl");
                image.GestureRecognizers.Add(tapGestureRecognizer);
                stackLayout.Children.Add(image);
                frame.Content = stackLayout;
                outerLayout.Children.Add(frame);
                return outerLayout;
            });
        }

        /// <summary>
        /// The tapped parameter is the ad's HomeUrl, opened outside the app as on the phone page.
        /// </summary>
        private void TapGestureRecognizer_ADV(object sender, EventArgs e)
        {
            // OpenAsync is not awaited, so the handler returns at once and a failed launch
            // surfaces nowhere here.
            Xamarin.Essentials.Launcher.OpenAsync(((TappedEventArgs)e).Parameter.ToString());
        }
    }
}
