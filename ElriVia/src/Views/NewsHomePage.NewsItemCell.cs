/*
 * Builds in code the template cell for one row of the news list: a thumbnail on the left and the
 * title above the publish date on the right. Every visible value is bound by property name to the
 * row's item. A tap anywhere on the row raises Reapter_Tapped with the item's ID. The label font
 * comes from GetNormalFont, which checks the page's resources before the application's.
 */
using FFImageLoading.Forms;
using ElriVia.Helpers;
using ElriVia.Models;
using ElriVia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ElriVia.Views {
    public partial class NewsHomePage : ContentPage {
        private ViewCell CreateNewsItemCell() {
            // The 5-unit top and bottom margin spaces rows apart.
            var outerStack = new StackLayout {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 5, 0, 5)
            };
            var innerStack = new StackLayout {
                Orientation = StackOrientation.Vertical
            };

            var itemGrid = new Grid {
                RowSpacing = 1,
                ColumnSpacing = 1
            };
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(120) });
            // Star widths split the row's width 35 to 65, so a 300-unit-wide row gives about 105
            // to the thumbnail and 195 to the text.
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });

            var tapRecognizer = new TapGestureRecognizer();
            tapRecognizer.Tapped += Reapter_Tapped;
            // The recognizer sits on the whole grid, so a tap anywhere on the row counts, and the
            // bound ID tells the handler which item was tapped.
            tapRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");
            itemGrid.GestureRecognizers.Add(tapRecognizer);

            var thumbnail = new CachedImage {
                Opacity = 1,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill
            };
            // Binding paths are resolved against the row's item, and a mistyped path leaves the
            // view empty rather than throwing.
            thumbnail.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");
            Grid.SetRow(thumbnail, 0);
            Grid.SetColumn(thumbnail, 0);
            itemGrid.Children.Add(thumbnail);

            var textGrid = new Grid();
            Grid.SetRow(textGrid, 0);
            Grid.SetColumn(textGrid, 1);
            // These star rows split the 120-unit row into about 90 units for the title and 30 for
            // the date.
            textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
            textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });

            var titleLabel = new Label {
                TextColor = Color.Black,
                FontSize = 17,
                Margin = new Thickness(10, 4, 0, 0),
                FontFamily = GetNormalFont(),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 3
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            Grid.SetRow(titleLabel, 0);
            textGrid.Children.Add(titleLabel);

            var dateLabel = new Label {
                TextColor = Color.Gray,
                FontSize = 12,
                Margin = new Thickness(10, 0, 0, 0),
                FontFamily = GetNormalFont(),
                LineBreakMode = LineBreakMode.WordWrap
            };
            dateLabel.SetBinding(Label.TextProperty, "DatePublish");
            Grid.SetRow(dateLabel, 1);
            textGrid.Children.Add(dateLabel);

            itemGrid.Children.Add(textGrid);
            innerStack.Children.Add(itemGrid);
            outerStack.Children.Add(innerStack);

            return new ViewCell { View = outerStack };
        }

        /// <summary>
        /// Returns null when "NormalFont" is in neither dictionary or is not a string, which leaves
        /// the label on the platform's default font.
        /// </summary>
        private string GetNormalFont() {
            object value;
            if (Resources != null && Resources.TryGetValue("NormalFont", out value))
                return value as string;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue("NormalFont", out value))
                return value as string;
            return null;
        }
    }
}
