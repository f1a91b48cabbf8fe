/*
 * Builds the row template for a news list on the tablet public page, with each item shown as a
 * cell holding a thumbnail on the left and the title and publish date on the right. The bindings
 * to ThumbImageUrl, Title, DatePublish and ID resolve against each item once the list sets the
 * cell's binding context. A tap anywhere on the row goes to Reapter_Tapped, carrying the item's
 * ID.
 */
using FFImageLoading.Forms;
using ElriVia.Helpers;
using ElriVia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.TabletPublicView
{
    public partial class NewsHomePublicTablet : ContentPage
    {
        /// <summary>
        /// Returns a template instead of a view, and the factory lambda runs once per realized
        /// cell, so each cell gets its own controls and tap recognizer.
        /// </summary>
        private DataTemplate CreateNewsItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var itemGrid = new Grid
                {
                    RowSpacing = 1,
                    ColumnSpacing = 1
                };
                // The row is fixed at 190 units, so the 180-high centered image leaves about 5
                // units above and below.
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(190) });
                // Star widths 40 and 60 split the row 40/60 between image and text, for example
                // 400 and 600 on a list 1000 wide.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });

                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += Reapter_Tapped;
                // The handler receives the recognizer as sender, and its CommandParameter holds
                // the bound item's ID.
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
                // AspectFill crops instead of letterboxing, so thumbnails of any shape fill their
                // column.
                thumbImage.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");
                Grid.SetRow(thumbImage, 0);
                Grid.SetColumn(thumbImage, 0);
                itemGrid.Children.Add(thumbImage);

                var textGrid = new Grid();
                Grid.SetRow(textGrid, 0);
                Grid.SetColumn(textGrid, 1);
                // The title gets about three quarters of the 190 height and the date gets the
                // remaining quarter.
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });

                // Titles longer than three lines are cut off with an ellipsis at the end.
                var titleLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 26,
                    Margin = new Thickness(10, 20, 0, 0),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                // As a dynamic resource, the font follows later changes to the NormalFont
                // resource.
                titleLabel.SetDynamicResource(Label.FontFamilyProperty, "NormalFont");
                Grid.SetRow(titleLabel, 0);
                textGrid.Children.Add(titleLabel);

                var dateLabel = new Label
                {
                    TextColor = Color.Gray,
                    FontSize = 20,
                    Margin = new Thickness(10, 0, 0, 10),
                    LineBreakMode = LineBreakMode.WordWrap
                };
                dateLabel.SetBinding(Label.TextProperty, "DatePublish");
                dateLabel.SetDynamicResource(Label.FontFamilyProperty, "NormalFont");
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
                outerStack.Children.Add(innerStack);

                // List views need Cell objects, so the layout is wrapped in a ViewCell, and the
                // outer margin leaves a 5-unit gap above and below each item.
                return new ViewCell { View = outerStack };
            });
        }
    }
}
