/*
 * Builds in code the list cell for one news item. A ViewCell wraps two nested vertical stacks and
 * a one-row grid, with a cached thumbnail on the left and a title above a publish date on the
 * right. The thumbnail, title and date bind by property name to the cell's BindingContext, so each
 * row shows whichever item the list gives it. Fonts come from FindResource, which checks the
 * parentValues elements before the application resources.
 */
using FFImageLoading.Forms;
using ElriVia.Helpers;
using ElriVia.Services;
using ElriVia.ViewModels;
using ElriVia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
    public partial class NewsHomePublicPage : ContentPage
    {
        private sealed partial class NewsListItemTemplate
        {
            /// <summary>
            /// Builds a new, unshared tree of views on each call, so every cell gets its own
            /// controls.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                var outerStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(12, 5, 12, 5)
                };

                var innerStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical
                };

                var itemGrid = new Grid
                {
                    RowSpacing = 1,
                    ColumnSpacing = 1
                };
                // The row has a fixed height of 120. The 100-high thumbnail is centered vertically
                // inside it.
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(120) });
                // The star widths split the grid 35:65 after the 1-unit column spacing. For
                // example, a 336-wide grid leaves 335, giving about 117 and 218.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });

                var thumbImage = new CachedImage
                {
                    Opacity = 1,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 100,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFill
                };
                // Binding paths are plain strings, so a misnamed property shows empty content
                // instead of raising an error.
                thumbImage.SetBinding(CachedImage.SourceProperty, "ThumbImage");
                Grid.SetRow(thumbImage, 0);
                Grid.SetColumn(thumbImage, 0);
                itemGrid.Children.Add(thumbImage);

                var textGrid = new Grid();
                Grid.SetRow(textGrid, 0);
                Grid.SetColumn(textGrid, 1);
                // The 120-high row splits 75:25, giving the title 90 and the date 30.
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });

                var titleLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 17,
                    Margin = new Thickness(10, 4, 0, 0),
                    FontFamily = (OnPlatform<string>)FindResource("NormalFont"),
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
                    FontFamily = (OnPlatform<string>)FindResource("NormalFont"),
                    LineBreakMode = LineBreakMode.WordWrap
                };
                dateLabel.SetBinding(Label.TextProperty, "PublishDate");
                Grid.SetRow(dateLabel, 1);
                textGrid.Children.Add(dateLabel);

                itemGrid.Children.Add(textGrid);
                innerStack.Children.Add(itemGrid);
                outerStack.Children.Add(innerStack);
                // Only outerStack is attached to the cell; innerStack and itemGrid are reached
                // through it.
                cell.View = outerStack;
                return cell;
            }

            private object FindResource(string key)
            {
                // Local resources take priority. The first VisualElement whose dictionary holds
                // the key wins, and other elements are skipped.
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                // The ResourceDictionary indexer throws KeyNotFoundException when the key is
                // absent, so "NormalFont" must exist somewhere. App.xaml's fonts are OnPlatform<string>
                // values, which callers cast to that type.
                return Application.Current.Resources[key];
            }
        }
    }
}
