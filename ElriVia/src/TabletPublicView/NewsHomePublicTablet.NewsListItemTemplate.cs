/*
 * Builds in code the list cell for one news entry: a ViewCell holding a two-column grid with a
 * cached thumbnail on the left and a title above a publish date on the right. The views bind to
 * ThumbImage, Title and PublishDate on the cell's binding context. Font resources are looked up
 * first in the objects in parentValues, in array order, then in the application resources.
 * parentValues must be set before LoadDataTemplate runs for those objects' resources to take part.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace ElriVia.TabletPublicView
{
    public partial class NewsHomePublicTablet : ContentPage
    {
        private sealed partial class NewsListItemTemplate
        {
            /// <summary>
            /// FindResource searches these in order and skips entries that are not VisualElements;
            /// null means only application resources are searched.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Builds a new ViewCell on every call, so cells share no views.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var itemGrid = new Grid();
                itemGrid.RowSpacing = 1;
                itemGrid.ColumnSpacing = 1;
                // The fixed 190 row is 10 taller than the 180 image height request, leaving slack
                // around the centred thumbnail.
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(190) });
                // The 40/60 star split gives the thumbnail 40% of the width; in a 1000-wide grid
                // that is about 400 against 600, less the 1 of column spacing.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });

                var thumbImage = new CachedImage();
                thumbImage.SetBinding(CachedImage.SourceProperty, "ThumbImage");
                thumbImage.Opacity = 1;
                thumbImage.VerticalOptions = LayoutOptions.Center;
                Grid.SetRow(thumbImage, 0);
                Grid.SetColumn(thumbImage, 0);
                thumbImage.HeightRequest = 180;
                thumbImage.HorizontalOptions = LayoutOptions.FillAndExpand;
                thumbImage.Aspect = Aspect.AspectFill;
                itemGrid.Children.Add(thumbImage);

                var textGrid = new Grid();
                Grid.SetRow(textGrid, 0);
                Grid.SetColumn(textGrid, 1);
                // The 75/25 star rows split the 190-high row into about 142.5 for the title and
                // 47.5 for the date.
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });

                var titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, "Title");
                titleLabel.TextColor = new Color(0D, 0D, 0D, 1D);
                Grid.SetRow(titleLabel, 0);
                titleLabel.FontSize = 26;
                titleLabel.Margin = new Thickness(10, 20, 0, 0);
                // App.xaml's fonts are OnPlatform<string> values.
                titleLabel.FontFamily = (OnPlatform<string>)FindResource("NormalFont");
                titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
                // Titles longer than three lines end in an ellipsis instead of growing the
                // fixed-height row.
                titleLabel.MaxLines = 3;
                textGrid.Children.Add(titleLabel);

                var dateLabel = new Label();
                dateLabel.SetBinding(Label.TextProperty, "PublishDate");
                dateLabel.TextColor = Color.Gray;
                Grid.SetRow(dateLabel, 1);
                dateLabel.FontSize = 20;
                dateLabel.Margin = new Thickness(10, 0, 0, 10);
                dateLabel.FontFamily = (OnPlatform<string>)FindResource("NormalFont");
                dateLabel.LineBreakMode = LineBreakMode.WordWrap;
                textGrid.Children.Add(dateLabel);
                itemGrid.Children.Add(textGrid);

                var innerStack = new StackLayout();
                innerStack.Orientation = StackOrientation.Vertical;
                var outerStack = new StackLayout();
                outerStack.Orientation = StackOrientation.Vertical;
                // The outer margin puts 12 at each side and 5 above and below every cell.
                outerStack.Margin = new Thickness(12, 5, 12, 5);
                innerStack.Children.Add(itemGrid);
                outerStack.Children.Add(innerStack);
                var viewCell = new ViewCell();
                viewCell.View = outerStack;
                return viewCell;
            }

            /// <summary>
            /// Returns the first match found; null when no dictionary holds the key.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                // The null-conditional skips this lookup when there is no current Application.
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;
                return null;
            }
        }
    }
}
