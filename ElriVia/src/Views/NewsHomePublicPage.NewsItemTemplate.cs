/*
 * Builds the row template for the news list on this page, and resolves its fonts from resources.
 * Each row shows a thumbnail on the left and a title and publish date on the right. Tapping the
 * row raises the page's Reapter_Tapped handler through a gesture recognizer. The labels get their
 * font families from FindFontResource, which checks the page's resources before the application's.
 */
using MvvmHelpers;
using System.Windows;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using ElriVia.Services;
using System.Net.Http;
using Newtonsoft.Json;
using ElriVia.Models;

namespace ElriVia.Views
{
    public partial class NewsHomePublicPage : ContentPage
    {
        private DataTemplate CreateNewsItemTemplate()
        {
            // The factory runs once for each cell created, so every cell gets its own views and
            // recognizer, and the bindings resolve against that cell's item.
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += Reapter_Tapped;
                // Binding CommandParameter to the item's ID makes the recognizer carry the tapped
                // item's ID.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");

                var thumbImage = new CachedImage
                {
                    Opacity = 1,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 100,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFill
                };
                thumbImage.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");
                // Column 0 is the 35-star column, so the image fills the left side and is cropped
                // by AspectFill.
                Grid.SetRow(thumbImage, 0);
                Grid.SetColumn(thumbImage, 0);

                var titleLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 17,
                    Margin = new Thickness(10, 4, 0, 0),
                    FontFamily = FindFontResource("NormalFont"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                Grid.SetRow(titleLabel, 0);

                var dateLabel = new Label
                {
                    TextColor = Color.Gray,
                    FontSize = 12,
                    Margin = new Thickness(10, 0, 0, 0),
                    FontFamily = FindFontResource("NormalFont"),
                    LineBreakMode = LineBreakMode.WordWrap
                };
                dateLabel.SetBinding(Label.TextProperty, "DatePublish");
                Grid.SetRow(dateLabel, 1);

                var textGrid = new Grid();
                // Star heights split the 120-unit row in proportion: before row spacing, about 90
                // goes to the title and about 30 to the date.
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
                textGrid.Children.Add(titleLabel);
                textGrid.Children.Add(dateLabel);
                Grid.SetRow(textGrid, 0);
                Grid.SetColumn(textGrid, 1);

                var itemGrid = new Grid
                {
                    RowSpacing = 1,
                    ColumnSpacing = 1
                };
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(120) });
                // On a 360-unit-wide row, less 1 of column spacing, the columns get about 126 and
                // 233.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });
                // The recognizer sits on the whole item grid, so a tap anywhere on the image or
                // text fires it.
                itemGrid.GestureRecognizers.Add(tapGesture);
                itemGrid.Children.Add(thumbImage);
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

                // The template must return a Cell, so the layout is wrapped in a ViewCell.
                return new ViewCell { View = outerStack };
            });
        }

        /// <summary>
        /// Page resources win over application ones. A missing key gives null, which leaves the
        /// default font. App.xaml's fonts are OnPlatform<string> values.
        /// </summary>
        private string FindFontResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (OnPlatform<string>)value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return (OnPlatform<string>)value;
            return null;
        }
    }
}
