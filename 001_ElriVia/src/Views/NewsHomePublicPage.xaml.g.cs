#pragma warning disable 1591

using FFImageLoading.Forms;
using Xamarin.Forms;

namespace ElriVia.Views {
    /// <summary>
    /// NewsHomePublicPage
    /// </summary>
    public partial class NewsHomePublicPage : global::Xamarin.Forms.ContentPage {

        private sealed partial class NewsItemTemplateLoader {

            internal object LoadDataTemplate() {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += root.Reapter_Tapped;
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");

                var thumbnail = new CachedImage {
                    Opacity = 1d,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 100d,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFill
                };
                thumbnail.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");
                Grid.SetRow(thumbnail, 0);
                Grid.SetColumn(thumbnail, 0);

                var titleLabel = new Label {
                    TextColor = Color.Black,
                    FontSize = 17d,
                    Margin = new Thickness(10d, 4d, 0d, 0d),
                    FontFamily = FindFont("NormalFont"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                Grid.SetRow(titleLabel, 0);

                var dateLabel = new Label {
                    TextColor = Color.Gray,
                    FontSize = 12d,
                    Margin = new Thickness(10d, 0d, 0d, 0d),
                    FontFamily = FindFont("NormalFont"),
                    LineBreakMode = LineBreakMode.WordWrap
                };
                dateLabel.SetBinding(Label.TextProperty, "DatePublish");
                Grid.SetRow(dateLabel, 1);

                var textGrid = new Grid();
                Grid.SetRow(textGrid, 0);
                Grid.SetColumn(textGrid, 1);
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75d, GridUnitType.Star) });
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25d, GridUnitType.Star) });
                textGrid.Children.Add(titleLabel);
                textGrid.Children.Add(dateLabel);

                var itemGrid = new Grid {
                    RowSpacing = 1d,
                    ColumnSpacing = 1d
                };
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(120d) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35d, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65d, GridUnitType.Star) });
                itemGrid.GestureRecognizers.Add(tapGesture);
                itemGrid.Children.Add(thumbnail);
                itemGrid.Children.Add(textGrid);

                var innerStack = new StackLayout {
                    Orientation = StackOrientation.Vertical
                };
                innerStack.Children.Add(itemGrid);

                var outerStack = new StackLayout {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(0d, 5d, 0d, 5d)
                };
                outerStack.Children.Add(innerStack);

                var cell = new ViewCell();
                cell.View = outerStack;
                return cell;
            }

            private string FindFont(string key) {
                object value;
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
                    return (string)value;
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return (string)value;
                return null;
            }
        }

        private sealed partial class ItemTemplateLoader {
            internal object[] parentValues;
            internal NewsHomePublicPage root;
        }
    }
}
