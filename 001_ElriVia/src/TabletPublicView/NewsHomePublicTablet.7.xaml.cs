using FFImageLoading;
using FFImageLoading.Forms;
using ElriVia.Helpers;
using ElriVia.Models.API;
using ElriVia.Modules.Helpers;
using ElriVia.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.TabletPublicView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsHomePublicTablet : ContentPage
    {
        private DataTemplate CreateNewsItemTemplate()
        {
            // The factory runs once for every cell that is created, so each cell gets its own
            // recognizer and its own subscription to Reapter_Tapped.
            return new DataTemplate(() =>
            {
                var itemGrid = new Grid
                {
                    RowSpacing = 1,
                    ColumnSpacing = 1
                };
                // The row height is fixed at 190 and the thumbnail asks for 180, which leaves room
                // for it to be centred vertically.
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(190) });
                // The star widths split the row 40:60, so the thumbnail gets 40% of the width and
                // the text gets 60%.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });

                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += Reapter_Tapped;
                // The binding context is the story, so CommandParameter holds that story's ID for
                // the tap handler to read.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");
                itemGrid.GestureRecognizers.Add(tapGesture);

                var thumbImage = new CachedImage
                {
                    Opacity = 1,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 180,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFill
                };
                thumbImage.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");
                Grid.SetRow(thumbImage, 0);
                Grid.SetColumn(thumbImage, 0);
                itemGrid.Children.Add(thumbImage);

                var textGrid = new Grid();
                Grid.SetRow(textGrid, 0);
                Grid.SetColumn(textGrid, 1);
                // The title takes three quarters of the row height and the date takes the
                // remaining quarter.
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });

                var titleLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 26,
                    Margin = new Thickness(10, 20, 0, 0),
                    FontFamily = GetStaticResource("NormalFont"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                Grid.SetRow(titleLabel, 0);
                textGrid.Children.Add(titleLabel);

                var dateLabel = new Label
                {
                    TextColor = Color.Gray,
                    FontSize = 20,
                    Margin = new Thickness(10, 0, 0, 10),
                    FontFamily = GetStaticResource("NormalFont"),
                    LineBreakMode = LineBreakMode.WordWrap
                };
                dateLabel.SetBinding(Label.TextProperty, "DatePublish");
                Grid.SetRow(dateLabel, 1);
                textGrid.Children.Add(dateLabel);

                itemGrid.Children.Add(textGrid);

                var innerStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical
                };
                innerStack.Children.Add(itemGrid);

                // Adding 5 above and 5 below each row puts a 10-unit gap between adjacent stories.
                var outerStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(0, 5, 0, 5)
                };
                outerStack.Children.Add(innerStack);

                return new ViewCell { View = outerStack };
            });
        }

        private string GetStaticResource(string key)
        {
            // The page's own resources take priority over application-wide ones. The cast throws
            // if the resource value isn't a string.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (string)value;
            return (string)Application.Current.Resources[key];
        }
    }
}
