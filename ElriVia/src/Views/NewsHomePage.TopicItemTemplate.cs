/*
 * Builds the data template for topic items on the news home page: each item shows its thumbnail
 * image over the top three quarters and a bold title of up to two lines in the bottom quarter.
 * Both parts sit in proportional absolute layouts. Tapping the image raises
 * TapGestureRecognizer_Topic with the item's HomeUrl. The bold font is looked up by key, first in
 * the page's resources and then in the application's.
 */
using FFImageLoading.Forms;
using FluentValidation.Results;
using Plugin.Connectivity.Abstractions;
using Plugin.Settings;
using ElriVia.Helpers;
using ElriVia.Models;
using ElriVia.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.DataTemplate;

namespace ElriVia.Views
{
    public partial class NewsHomePage : ContentPage
    {
        private DataTemplate CreateTopicItemTemplate()
        {
            // The factory runs once per created item, so each item gets its own views and its own
            // tap recognizer, and bindings resolve against that item's BindingContext.
            return new DataTemplate(() =>
            {
                var topicImage = new CachedImage();
                topicImage.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");

                var topicTap = new TapGestureRecognizer();
                topicTap.Tapped += TapGestureRecognizer_Topic;
                // Tapped is handled as an event, so the bound HomeUrl reaches the handler as the
                // recognizer's CommandParameter, exposed by Xamarin.Forms through
                // TappedEventArgs.Parameter.
                topicTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "HomeUrl");
                topicImage.GestureRecognizers.Add(topicTap);

                var imageContainer = new AspectRatioContainer
                {
                    Content = topicImage
                };
                // With AbsoluteLayoutFlags.All the bounds are proportional: the image container
                // starts at the top left, takes the full width and 75% of the height, so a
                // 400-high item gives it 300.
                AbsoluteLayout.SetLayoutBounds(imageContainer, new Rectangle(0d, 0d, 1d, 0.75));
                AbsoluteLayout.SetLayoutFlags(imageContainer, AbsoluteLayoutFlags.All);

                // If the font key is missing or its value is not a string, FontFamily stays null
                // and the default font is used.
                var titleLabel = new Label
                {
                    FontSize = 18d,
                    LineHeight = 1.2,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontFamily = FindStaticResource("BoldRobotoFont") as string
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                Grid.SetRow(titleLabel, 0);

                var titleGrid = new Grid();
                titleGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                titleGrid.Children.Add(titleLabel);

                var titleStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(10d, 10d, 10d, 0d),
                    BackgroundColor = Color.Transparent
                };
                titleStack.Children.Add(titleGrid);

                var topicLayout = new AbsoluteLayout
                {
                    StyleId = "ViewControls_Topic"
                };
                // A proportional position of 1,1 with size 1×0.25 anchors this area to the bottom,
                // with y = (1 − 0.25) × height, so for 400 it starts at 300, just below the image.
                AbsoluteLayout.SetLayoutBounds(topicLayout, new Rectangle(1d, 1d, 1d, 0.25));
                AbsoluteLayout.SetLayoutFlags(topicLayout, AbsoluteLayoutFlags.All);
                topicLayout.Children.Add(titleStack);

                var itemLayout = new AbsoluteLayout();
                AbsoluteLayout.SetLayoutFlags(itemLayout, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(itemLayout, new Rectangle(1d, 1d, 1d, 1d));
                // The image is added first, so the title area draws on top wherever the two
                // overlap.
                itemLayout.Children.Add(imageContainer);
                itemLayout.Children.Add(topicLayout);

                return itemLayout;
            });
        }

        /// <summary>
        /// Page resources are checked before application resources, so a page-level key shadows an
        /// application-level one; null is returned when neither has the key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
    }
}
