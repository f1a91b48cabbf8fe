using FFImageLoading.Forms;
using ElriVia.Helpers;
using ElriVia.MyModel;
using ElriVia.MyModel.Entities;
using ElriVia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.TabletPublicView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsHomePublicTablet : ContentPage
    {
        private DataTemplate CreateNewsItemTemplate()
        {
            // The factory runs once per cell the list creates, so each row gets its own grid and
            // tap recognizer, and bindings resolve against that row's article.
            return new DataTemplate(() =>
            {
                var itemGrid = new Grid
                {
                    RowSpacing = 1,
                    ColumnSpacing = 1
                };
                // The row is 10 units taller than the 180-unit thumbnail, which leaves slack
                // around the vertically centered image.
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(190) });
                // The star widths split the row 40:60, giving the thumbnail two fifths of the
                // width and the text the rest.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });

                var itemTap = new TapGestureRecognizer();
                itemTap.Tapped += Reapter_Tapped;
                // The tap handler receives the row's ID as the event's Parameter, not the article
                // itself.
                itemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");
                itemGrid.GestureRecognizers.Add(itemTap);

                var thumbnail = new CachedImage
                {
                    Opacity = 1,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 180,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFill
                };
                thumbnail.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");
                Grid.SetRow(thumbnail, 0);
                Grid.SetColumn(thumbnail, 0);
                itemGrid.Children.Add(thumbnail);

                var textGrid = new Grid();
                Grid.SetRow(textGrid, 0);
                Grid.SetColumn(textGrid, 1);
                // The title gets three quarters of the 190-unit row and the date gets the
                // remainder.
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });

                var titleLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 26,
                    Margin = new Thickness(10, 20, 0, 0),
                    FontFamily = GetResourceString("NormalFont"),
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
                    FontFamily = GetResourceString("NormalFont"),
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
                outerStack.Children.Add(innerStack);

                // List templates must produce cells, so the layout is wrapped in a ViewCell.
                return new ViewCell { View = outerStack };
            });
        }

        /// <summary>
        /// Page resources take precedence over application resources. A missing key returns null,
        /// and a non-string value throws on the cast.
        /// </summary>
        private string GetResourceString(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return (string)value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return (string)value;
            return null;
        }
    }
}
