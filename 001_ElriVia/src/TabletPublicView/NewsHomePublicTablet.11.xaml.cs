using FFImageLoading.Forms;
using Newtonsoft.Json;
using ElriVia.Helpers;
using ElriVia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.TabletPublicView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsHomePublicTablet : ContentPage
    {
        /// <summary>
        /// Builds the row template for the news list: thumbnail on the left, headline and date on
        /// the right, with the whole row tappable.
        /// </summary>
        private DataTemplate CreateNewsItemTemplate()
        {
            // The factory runs once per created cell, so each row gets its own controls and its
            // own tap recognizer.
            return new DataTemplate(() =>
            {
                var itemGrid = new Grid
                {
                    RowSpacing = 1,
                    ColumnSpacing = 1
                };
                // A fixed 190 row height leaves 10 units around the 180-high thumbnail. The 40/60
                // star columns give the image 40% of the width and the text 60%.
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(190) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });

                var tap = new TapGestureRecognizer();
                tap.Tapped += Reapter_Tapped;
                // The item's ID is bound to the recognizer's CommandParameter, so the tap handler
                // receives the tapped row's ID.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");
                itemGrid.GestureRecognizers.Add(tap);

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
                // The 75/25 split gives the headline about 142 of the 190 units and the date about
                // 48, minus row spacing.
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });

                var titleLabel = new Label
                {
                    TextColor = new Color(0, 0, 0, 1),
                    FontSize = 26,
                    Margin = new Thickness(10, 20, 0, 0),
                    FontFamily = GetNormalFont(),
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
                    FontFamily = GetNormalFont(),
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

                return new ViewCell { View = outerStack };
            });
        }

        /// <summary>
        /// Page resources win over application resources. Null is returned when the key is missing
        /// or not a string, and a null FontFamily leaves the platform default font.
        /// </summary>
        private string GetNormalFont()
        {
            object font;
            if (Resources != null && Resources.TryGetValue("NormalFont", out font))
                return font as string;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue("NormalFont", out font))
                return font as string;
            return null;
        }
    }
}
