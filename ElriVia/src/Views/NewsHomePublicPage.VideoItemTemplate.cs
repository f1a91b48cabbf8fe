/*
 * Builds the row template for video news items in the page's list, creating a fresh ViewCell per
 * item. Each cell nests two vertical stacks around a one-row grid: the left column holds a
 * thumbnail that fills an AbsoluteLayout, and the right column holds a grid with the title above
 * an icon. Bindings read the item's ThumbImageUrl, Title, VideoUrl and HomeUrl properties. Taps on
 * the grid or the thumbnail both go to TapGestureRecognizer_Video, with HomeUrl bound as the
 * recognizer's CommandParameter.
 */
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using System.Linq;
using System.Web;
using FFImageLoading.Forms;
using ElriVia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace ElriVia.Views
{
    public partial class NewsHomePublicPage : ContentPage
    {
        private DataTemplate CreateVideoItemTemplate()
        {
            // The factory runs once for each cell the list creates, so every cell gets its own
            // views and recognizers rather than sharing instances.
            return new DataTemplate(() =>
            {
                var outerStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(0, 5, 0, 5)
                };

                var innerStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical
                };

                var itemGrid = new Grid
                {
                    RowSpacing = 1,
                    ColumnSpacing = 1
                };
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(120) });
                // The star widths split the row 35 to 65; for a 300-unit-wide grid with 1 unit of
                // column spacing, that is about 105 units for the thumbnail and 195 for the text.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });

                var gridTap = new TapGestureRecognizer();
                gridTap.Tapped += TapGestureRecognizer_Video;
                // The handler receives the recognizer as sender, and its CommandParameter carries
                // this item's HomeUrl through the binding.
                gridTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "HomeUrl");
                itemGrid.GestureRecognizers.Add(gridTap);

                var thumbLayout = new AbsoluteLayout();
                Grid.SetRow(thumbLayout, 0);
                Grid.SetColumn(thumbLayout, 0);

                var thumbImage = new CachedImage
                {
                    Opacity = 1,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 100,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFill,
                    Margin = new Thickness(2, 0, 0, 0)
                };
                thumbImage.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");
                AbsoluteLayout.SetLayoutFlags(thumbImage, AbsoluteLayoutFlags.All);
                // Proportional bounds of (0, 0, 1, 1) with all flags set stretch the image over
                // the whole AbsoluteLayout cell.
                AbsoluteLayout.SetLayoutBounds(thumbImage, new Rectangle(0, 0, 1, 1));

                // The thumbnail has its own recognizer with the same handler and parameter, so a
                // tap on the image reaches the same handler as a tap on the grid.
                var imageTap = new TapGestureRecognizer();
                imageTap.Tapped += TapGestureRecognizer_Video;
                imageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "HomeUrl");
                thumbImage.GestureRecognizers.Add(imageTap);

                thumbLayout.Children.Add(thumbImage);
                itemGrid.Children.Add(thumbLayout);

                var infoGrid = new Grid();
                Grid.SetRow(infoGrid, 0);
                Grid.SetColumn(infoGrid, 1);
                // Star heights give the title roughly four fifths of the 120-unit row and the icon
                // the rest.
                infoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80, GridUnitType.Star) });
                infoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20, GridUnitType.Star) });

                var titleLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 17,
                    Margin = new Thickness(10, 0, 0, 0),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 4
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                Grid.SetRow(titleLabel, 0);

                // Page resources are checked before application resources; if neither has the key,
                // the label keeps its default font. App.xaml's fonts are OnPlatform<string> values.
                object normalFont;
                if (Resources.TryGetValue("NormalFont", out normalFont)
                    || (Application.Current != null && Application.Current.Resources.TryGetValue("NormalFont", out normalFont)))
                {
                    // The explicit cast throws if the resource found is not an OnPlatform<string>.
                    titleLabel.FontFamily = (OnPlatform<string>)normalFont;
                }

                infoGrid.Children.Add(titleLabel);

                var videoIcon = new Image
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(18, 0, 0, 0),
                    HeightRequest = 36
                };
                // The icon's image source comes from the item's VideoUrl property.
                videoIcon.SetBinding(Image.SourceProperty, "VideoUrl");
                Grid.SetRow(videoIcon, 1);
                infoGrid.Children.Add(videoIcon);

                itemGrid.Children.Add(infoGrid);
                innerStack.Children.Add(itemGrid);
                outerStack.Children.Add(innerStack);

                return new ViewCell { View = outerStack };
            });
        }
    }
}
