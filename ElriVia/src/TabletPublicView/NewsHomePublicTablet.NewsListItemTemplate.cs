#pragma warning disable CS1591
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace ElriVia.TabletPublicView
{
    public partial class NewsHomePublicTablet : global::Xamarin.Forms.ContentPage
    {
        private sealed partial class NewsListItemTemplate
        {
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var view = new Grid();
                view.RowSpacing = 1;
                view.ColumnSpacing = 1;
                view.RowDefinitions.Add(new RowDefinition { Height = new GridLength(190) });
                // 40:60 star split of the width after spacing: 1000 wide gives 399.6 and 599.4.
                view.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
                view.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });

                var view1 = new CachedImage();
                view1.SetBinding(CachedImage.SourceProperty, "ThumbImage");
                view1.Opacity = 1;
                view1.VerticalOptions = LayoutOptions.Center;
                Grid.SetRow(view1, 0);
                Grid.SetColumn(view1, 0);
                // 180 inside the fixed 190 row leaves a 5-unit gap above and below the centred
                // image.
                view1.HeightRequest = 180;
                view1.HorizontalOptions = LayoutOptions.FillAndExpand;
                view1.Aspect = Aspect.AspectFill;
                view.Children.Add(view1);

                var view2 = new Grid();
                Grid.SetRow(view2, 0);
                Grid.SetColumn(view2, 1);
                view2.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
                view2.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });

                var view3 = new Label();
                view3.SetBinding(Label.TextProperty, "Title");
                view3.TextColor = new Color(0D, 0D, 0D, 1D);
                Grid.SetRow(view3, 0);
                view3.FontSize = 26;
                view3.Margin = new Thickness(10, 20, 0, 0);
                // App.xaml's fonts are OnPlatform<string> values.
                view3.FontFamily = (OnPlatform<string>)FindResource("NormalFont");
                view3.LineBreakMode = LineBreakMode.TailTruncation;
                // The ellipsis falls at the end of the third line.
                view3.MaxLines = 3;
                view2.Children.Add(view3);

                var view4 = new Label();
                view4.SetBinding(Label.TextProperty, "PublishDate");
                view4.TextColor = Color.Gray;
                Grid.SetRow(view4, 1);
                view4.FontSize = 20;
                view4.Margin = new Thickness(10, 0, 0, 10);
                view4.FontFamily = (OnPlatform<string>)FindResource("NormalFont");
                view4.LineBreakMode = LineBreakMode.WordWrap;
                view2.Children.Add(view4);
                view.Children.Add(view2);

                var view5 = new StackLayout();
                view5.Orientation = StackOrientation.Vertical;
                var view6 = new StackLayout();
                view6.Orientation = StackOrientation.Vertical;
                view6.Margin = new Thickness(12, 5, 12, 5);
                view5.Children.Add(view);
                view6.Children.Add(view5);
                var viewCell = new ViewCell();
                viewCell.View = view6;
                return viewCell;
            }

            /// <summary>
            /// Looks a key up in each entry of parentValues in order, then in the application
            /// resources. The first match wins, and a key found nowhere yields null.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        // Entries that are not VisualElements, or that have no resources, are
                        // skipped.
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                // Application.Current may be null when no application is running, hence the
                // null-conditional.
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;
                return null;
            }
        }
    }
}
#pragma warning restore CS1591
