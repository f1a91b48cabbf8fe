/*
 * Builds the cell template for a list of news items. Each cell is a fixed-height row with a
 * thumbnail on the left and a title above a publish date on the right, all bound to the item's
 * ThumbImageUrl, Title and DatePublish properties. Tapping anywhere on the row raises
 * Reapter_Tapped, with the item's ID bound as the command parameter.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElriVia.Models;
using System.Collections.ObjectModel;
using FFImageLoading.Forms;

namespace ElriVia.Views
{
    public partial class NewsHomePage : ContentPage
    {
        public TapGestureRecognizer _tapGestureRecognizer;

        private DataTemplate CreateNewsItemTemplateFromStaticResource()
        {
            // The factory lambda runs once for each cell the list creates, so every cell gets its
            // own views and its own tap recognizer.
            return new DataTemplate(() =>
            {
                var itemGrid = new Grid
                {
                    RowSpacing = 1,
                    ColumnSpacing = 1
                };
                // The image's 100 height request is centred in this 120 row, leaving 10 above and
                // 10 below.
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(120) });
                // The two star columns split the width left after the 1-unit column spacing: 35 to
                // 65, so 401 wide gives 140 and 260.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });

                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += Reapter_Tapped;
                // The binding resolves against the cell's item, so each tap carries that item's
                // ID.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");
                itemGrid.GestureRecognizers.Add(tapGesture);

                var thumbImage = new CachedImage
                {
                    Opacity = 1,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 100,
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
                // The 75 to 25 star rows split the 120-high row into 90 for the title and 30 for
                // the date.
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });

                var titleLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 17,
                    Margin = new Thickness(10, 4, 0, 0),
                    FontFamily = (OnPlatform<string>)FindStaticResource("NormalFont"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                Grid.SetRow(titleLabel, 0);
                textGrid.Children.Add(titleLabel);

                var dateLabel = new Label
                {
                    TextColor = Color.Gray,
                    FontSize = 12,
                    Margin = new Thickness(10, 0, 0, 0),
                    FontFamily = (OnPlatform<string>)FindStaticResource("NormalFont"),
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

                var outerStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(0, 5, 0, 5)
                };
                // The outer margin of 5 above and 5 below leaves 10 units between neighbouring
                // items.
                outerStack.Children.Add(innerStack);

                return new ViewCell { View = outerStack };
            });
        }

    }
}
