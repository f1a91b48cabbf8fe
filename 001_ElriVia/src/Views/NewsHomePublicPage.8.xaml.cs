using FFImageLoading.Forms;
using Xamarin.Forms;

namespace ElriVia.Views
{
    public partial class NewsHomePublicPage : ContentPage
    {
        /// <summary>
        /// Builds a new cell on every call; its bindings resolve against each row item's ID,
        /// ThumbImageUrl, Title and DatePublish.
        /// </summary>
        private object LoadNewsItemTemplate()
        {
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += Reapter_Tapped;
            // The row's ID reaches Reapter_Tapped as the event parameter, because the recognizer
            // takes the cell's BindingContext through the grid it sits on.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("ID"));

            // HeightRequest 100, centred in the fixed 120 row, leaves about 10 above and below.
            // AspectFill crops instead of letterboxing.
            var image = new CachedImage()
            {
                Opacity = 1,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill
            };
            image.SetBinding(CachedImage.SourceProperty, new Binding("ThumbImageUrl"));
            Grid.SetRow(image, 0);
            Grid.SetColumn(image, 0);

            // "NormalFont" must exist in the application resources, or building the cell fails.
            var titleLabel = new Label
            {
                TextColor = new Color(0, 0, 0, 1),
                FontSize = 17,
                Margin = new Thickness(10, 4, 0, 0),
                FontFamily = (string)Application.Current.Resources["NormalFont"],
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 3
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
            Grid.SetRow(titleLabel, 0);

            var dateLabel = new Label
            {
                TextColor = Color.Gray,
                FontSize = 12,
                Margin = new Thickness(10, 0, 0, 0),
                FontFamily = (string)Application.Current.Resources["NormalFont"],
                LineBreakMode = LineBreakMode.WordWrap
            };
            dateLabel.SetBinding(Label.TextProperty, new Binding("DatePublish"));
            Grid.SetRow(dateLabel, 1);

            // The star rows split the height about 3:1, so the title gets roughly 90 of 120 and
            // the date about 30.
            var textGrid = new Grid()
            {
                RowDefinitions = {
                    new RowDefinition() { Height = new GridLength(75, GridUnitType.Star) },
                    new RowDefinition() { Height = new GridLength(25, GridUnitType.Star) }
                },
                Children = {
                    titleLabel,
                    dateLabel
                }
            };
            Grid.SetRow(textGrid, 0);
            Grid.SetColumn(textGrid, 1);

            // The star columns split 35:65. At 361 wide with spacing 1, the image gets 126 and the
            // text 234.
            Grid grid = new Grid()
            {
                RowSpacing = 1,
                ColumnSpacing = 1,

                RowDefinitions = { new RowDefinition() { Height = 120 } },
                ColumnDefinitions = {
                    new ColumnDefinition() { Width = new GridLength(35, GridUnitType.Star) },
                    new ColumnDefinition() { Width = new GridLength(65, GridUnitType.Star) }
                },
                GestureRecognizers = {
                    tapGesture
                },
                Children = {
                    image,
                    textGrid
                }
            };

            var back = new ViewCell
            {
                View = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(0, 5, 0, 5),
                    Children =
                    {
                        new StackLayout{
                            Orientation = StackOrientation.Vertical,
                            Children =
                            {
                                grid
                            },
                        }

                    },
                }
            };

            return back;
        }
    }
}
