/*
 * Builds the list cell for one video item, with a thumbnail on the left and the title above a
 * small image on the right. The cell's controls take their content from the item bound to the row,
 * through the HomeUrl, ThumbImageUrl, Title and VideoUrl properties. A tap on either the row or
 * the thumbnail runs the same handler. That handler reads HomeUrl from the tapped item and pushes
 * a playback page for that address.
 */
using FFImageLoading.Forms;
using ElriVia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
    public partial class NewsHomePage : ContentPage
    {
        int itemIndex;
        int Id;
        public string pageName;

        /// <summary>
        /// Each binding here is resolved against the item the list assigns to the returned cell, so
        /// one factory serves every row.
        /// </summary>
        ViewCell CreateVideoItemCell()
        {
            // The star widths split the row 35:65. On a 300-wide row with 1 unit of column
            // spacing, that gives about 104.65 for the image and 194.35 for the text.
            var mainGrid = new Grid
            {
                RowSpacing = 1,
                ColumnSpacing = 1,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(120) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) }
                }
            };

            TapGestureRecognizer tapRow = new TapGestureRecognizer();
            tapRow.Tapped += TapGestureRecognizer_Video;
            // The handler does not read this command parameter. It looks up HomeUrl on the binding
            // context instead.
            tapRow.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("HomeUrl"));
            mainGrid.GestureRecognizers.Add(tapRow);

            var imageFlex = new AbsoluteLayout();
            Grid.SetRow(imageFlex, 0);
            Grid.SetColumn(imageFlex, 0);

            CachedImage bigImg = new CachedImage()
            {
                Opacity = 1.0,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(2, 0, 0, 0),
            };
            bigImg.SetBinding(CachedImage.SourceProperty, new Binding("ThumbImageUrl"));
            AbsoluteLayout.SetLayoutFlags(bigImg, AbsoluteLayoutFlags.All);
            // With every flag set to proportional, bounds of (0, 0, 1, 1) stretch the image over
            // the whole absolute layout.
            AbsoluteLayout.SetLayoutBounds(bigImg, new Rectangle(0, 0, 1, 1));

            TapGestureRecognizer tapImage = new TapGestureRecognizer();
            tapImage.Tapped += TapGestureRecognizer_Video;
            tapImage.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("HomeUrl"));
            bigImg.GestureRecognizers.Add(tapImage);

            imageFlex.Children.Add(bigImg);
            mainGrid.Children.Add(imageFlex);

            // The 80:20 star split gives the title row four times the height of the image row
            // below it, within the fixed 120-unit cell.
            var labelRow = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(80, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(20, GridUnitType.Star) }
                }
            };
            Grid.SetRow(labelRow, 0);
            Grid.SetColumn(labelRow, 1);

            var lblTitle = new Label()
            {
                TextColor = Color.Black,
                FontSize = 17,
                Margin = new Thickness(10, 0, 0, 0),
                FontFamily = (OnPlatform<string>)Application.Current.Resources["NormalFont"],
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 4
            };
            lblTitle.SetBinding(Label.TextProperty, new Binding("Title"));
            Grid.SetRow(lblTitle, 0);

            labelRow.Children.Add(lblTitle);

            var iconRow = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(18, 0, 0, 0),
                HeightRequest = 36
            };
            iconRow.SetBinding(Image.SourceProperty, new Binding("VideoUrl"));
            Grid.SetRow(iconRow, 1);

            labelRow.Children.Add(iconRow);

            mainGrid.Children.Add(labelRow);

            var outerStack = new StackLayout { Orientation = StackOrientation.Vertical, Margin = new Thickness(0, 5, 0, 5) };
            var innerStack = new StackLayout { Orientation = StackOrientation.Vertical };

            innerStack.Children.Add(mainGrid);
            outerStack.Children.Add(innerStack);

            return new ViewCell { View = outerStack };
        }

        void TapGestureRecognizer_Video(object sender, System.EventArgs e)
        {
            // The sender is the grid or image that holds the recognizer, and its BindingContext is
            // the row's item inherited from the cell.
            var view = (BindableObject)sender;
            var item = view.BindingContext;
            if (item != null)
            {
                // The item's type must expose a public HomeUrl property with a non-null value.
                // Otherwise GetProperty or ToString fails with an exception.
                var homeUrl = item.GetType().GetProperty("HomeUrl").GetValue(item, null);
                // The video plays on its own page, as on the public home.
                Navigation.PushAsync(new ViewsNews.PlayVideoPage(new Xam.Forms.VideoPlayer.UriVideoSource { Uri = homeUrl.ToString() }));
            }
        }
    }
}
