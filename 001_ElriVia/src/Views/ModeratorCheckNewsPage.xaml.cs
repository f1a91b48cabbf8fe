using FFImageLoading.Forms;
using FluentValidation.Results;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
    public partial class NewsHomePublicPage : ContentPage
    {
        private object CreateNewsItemTemplate()
        {
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += Reapter_Tapped;
            // The row's ID becomes the gesture's CommandParameter, so the Tapped handler receives
            // the article identifier as its parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");

            var thumbnail = new CachedImage
            {
                Opacity = 1d,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 100d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill
            };
            thumbnail.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");
            Grid.SetRow(thumbnail, 0);
            Grid.SetColumn(thumbnail, 0);

            var titleLabel = new Label
            {
                TextColor = Color.Black,
                FontSize = 17d,
                Margin = new Thickness(10d, 4d, 0d, 0d),
                FontFamily = GetResourceFont("NormalFont"),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 3
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            Grid.SetRow(titleLabel, 0);

            var dateLabel = new Label
            {
                TextColor = Color.Gray,
                FontSize = 12d,
                Margin = new Thickness(10d, 0d, 0d, 0d),
                FontFamily = GetResourceFont("NormalFont"),
                LineBreakMode = LineBreakMode.WordWrap
            };
            dateLabel.SetBinding(Label.TextProperty, "DatePublish");
            Grid.SetRow(dateLabel, 1);

            var textGrid = new Grid();
            // 75:25 star rows give the title about 90 and the date about 30 of the 120 units, less
            // row spacing.
            textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
            textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
            Grid.SetRow(textGrid, 0);
            Grid.SetColumn(textGrid, 1);
            textGrid.Children.Add(titleLabel);
            textGrid.Children.Add(dateLabel);

            var itemGrid = new Grid
            {
                RowSpacing = 1d,
                ColumnSpacing = 1d
            };
            // Fixed 120-unit row keeps every cell the same height; the 100-unit thumbnail is
            // cropped by AspectFill.
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(120) });
            // Star widths split the row 35:65, so the thumbnail gets about a third of the width.
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });
            // The recognizer sits on the whole row grid, so a tap on the thumbnail or the text
            // fires it.
            itemGrid.GestureRecognizers.Add(tapGesture);
            itemGrid.Children.Add(thumbnail);
            itemGrid.Children.Add(textGrid);

            var innerStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            innerStack.Children.Add(itemGrid);

            var outerStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0d, 5d, 0d, 5d)
            };
            outerStack.Children.Add(innerStack);

            return new ViewCell { View = outerStack };
        }

        private string GetResourceFont(string key)
        {
            // Page resources win over application resources; null falls back to the platform
            // default font.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as string;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as string;
            return null;
        }
    }
}
