/*
 * Builds the per-item template for the hot-news list. Each item shows a cached thumbnail filling
 * the whole item, with a translucent black strip over its bottom 35 percent that holds the bound
 * title in white. Tapping the image calls the page's hot-news tap handler, and the recognizer
 * carries the item's ID.
 */
using System.Linq;
using Xamarin.Forms;
using System.Net.Http;
using Naxam.Controls.Forms;
using MvvmHelpers;
using ImageCircle.Forms.Plugin.Abstractions;
using FFImageLoading.Forms;
using ElriVia.Models;
using System.Timers;
using Xamarin.Forms.Xaml;
using ElriVia.Helpers;
namespace ElriVia.Views
{
    public partial class NewsHomePublicPage : ContentPage
    {
        private DataTemplate CreateHotNewsTemplate()
        {
            // The factory runs once for each item the list creates, so every item gets new views
            // and its own tap recognizer wired to the same handler.
            return new DataTemplate(() =>
            {
                var container = new AbsoluteLayout();
                // A separate name scope per item keeps the "_image" and "ViewControls" names from
                // colliding across items.
                var scope = new Xamarin.Forms.Internals.NameScope();
                Xamarin.Forms.Internals.NameScope.SetNameScope(container, scope);

                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    StyleId = "_image"
                };
                ((Xamarin.Forms.Internals.INameScope)scope).RegisterName("_image", image);
                image.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");
                AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.All);
                // With AbsoluteLayoutFlags.All the bounds are proportional, so width and height of
                // 1 fill the container.
                AbsoluteLayout.SetLayoutBounds(image, new Rectangle(1, 1, 1, 1));

                var tap = new TapGestureRecognizer();
                tap.Tapped += TapGestureRecognizer_HotNews;
                // The handler can read the tapped item's ID from the recognizer's
                // CommandParameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");
                image.GestureRecognizers.Add(tap);
                container.Children.Add(image);

                // Black at 0.4 alpha darkens the image behind the white title so it stays
                // readable.
                var viewControls = new AbsoluteLayout
                {
                    BackgroundColor = new Color(0, 0, 0, 0.4),
                    StyleId = "ViewControls"
                };
                ((Xamarin.Forms.Internals.INameScope)scope).RegisterName("ViewControls", viewControls);
                // Full width and 35 percent height. A proportional Y of 1 places the strip's
                // bottom edge at the container's bottom.
                AbsoluteLayout.SetLayoutBounds(viewControls, new Rectangle(1, 1, 1, 0.35));
                AbsoluteLayout.SetLayoutFlags(viewControls, AbsoluteLayoutFlags.All);

                var stack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(10, 5, 10, 0),
                    BackgroundColor = Color.Transparent
                };
                AbsoluteLayout.SetLayoutFlags(stack, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(stack, new Rectangle(1, 1, 1, 1));

                var grid = new Grid();
                // A single star row gives the title all the stack's height.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                // The title is capped at three lines, and longer text is cut off with an ellipsis.
                var title = new Label
                {
                    FontSize = 18,
                    LineHeight = 1.2,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                title.SetBinding(Label.TextProperty, "Title");
                Grid.SetRow(title, 0);
                object font;
                // The page's own resources are checked first, then the application's, whose fonts
                // are OnPlatform<string> values.
                if (Resources != null && Resources.TryGetValue("BoldRobotoFont", out font))
                    title.FontFamily = (OnPlatform<string>)font;
                else
                    title.FontFamily = (OnPlatform<string>)Application.Current.Resources["BoldRobotoFont"];

                grid.Children.Add(title);
                stack.Children.Add(grid);
                viewControls.Children.Add(stack);
                // The overlay is added after the image, so it draws on top of it.
                container.Children.Add(viewControls);
                return container;
            });
        }
    }
}
