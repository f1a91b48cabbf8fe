/*
 * Builds the row template for a list of news items. Each row is a fixed 120-unit grid with a
 * cached thumbnail on the left and the title above the publish date on the right. Values are bound
 * by name from each row's binding context: ID, ThumbImageUrl, Title and DatePublish. Tapping
 * anywhere on the row raises Reapter_Tapped.
 */
using Xamarin.Forms;

namespace ElriVia.Views
{
    public partial class NewsHomePage : ContentPage
    {
        /// <summary>
        /// The factory lambda runs once for each cell the list creates, so every row gets its own
        /// views and tap recognizer.
        /// </summary>
        DataTemplate CreateNewsItemTemplateFromAppFont()
        {
            return new DataTemplate(() =>
            {
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += Reapter_Tapped;
                // The recognizer's CommandParameter takes the row's ID, and the Tapped event
                // arguments carry that parameter, so the handler can tell which item was tapped.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("ID"));

                //IMAGE
                var thumbImage = new FFImageLoading.Forms.CachedImage
                {
                    Opacity = 1,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 100,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFill
                };
                // The thumbnail fills row 0, column 0 of itemGrid, the left column.
                thumbImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("ThumbImageUrl"));
                Grid.SetRow(thumbImage, 0);
                Grid.SetColumn(thumbImage, 0);

                // The font is read from the application resources when each cell is built, so a
                // missing "NormalFont" key or a value that is not OnPlatform<string> fails at that
                // point.
                var titleLabel = new Label
                {
                    TextColor = new Xamarin.Forms.Color(0, 0, 0, 1),
                    FontSize = 17,
                    Margin = new Thickness(10, 4, 0, 0),
                    FontFamily = (OnPlatform<string>)Application.Current.Resources["NormalFont"],
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3
                };
                // The title is capped at three lines and cut off with an ellipsis at the end.
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                // No column is set, so the title stays in textGrid's only column.
                Grid.SetRow(titleLabel, 0);

                var dateLabel = new Label
                {
                    TextColor = Xamarin.Forms.Color.Gray,
                    FontSize = 12,
                    Margin = new Thickness(10, 0, 0, 0),
                    FontFamily = (OnPlatform<string>)Application.Current.Resources["NormalFont"],
                    LineBreakMode = LineBreakMode.WordWrap
                };
                // DatePublish is shown as bound, with no format string.
                dateLabel.SetBinding(Label.TextProperty, new Binding("DatePublish"));
                Grid.SetRow(dateLabel, 1);

                //Grid TEXT
                var textGrid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition
                        {
                            // The star rows split textGrid 3:1. With the default row spacing of 6
                            // in a 120-high cell, 114 remains, giving 85.5 for the title and 28.5
                            // for the date.
                            Height = (GridLength)new GridLengthTypeConverter()
                            .ConvertFromInvariantString("75*")
                        },
                        new RowDefinition
                        {
                            Height = (GridLength)new GridLengthTypeConverter()
                            .ConvertFromInvariantString("25*")
                        }
                    },
                    Children =
                    {
                        titleLabel,
                        dateLabel
                    }
                };
                Grid.SetRow(textGrid, 0);
                Grid.SetColumn(textGrid, 1);

                var itemGrid = new Grid
                {
                    RowSpacing = 1,
                    ColumnSpacing = 1,
                    RowDefinitions =
                    {
                        new RowDefinition
                        {
                            // The row height is fixed at 120, and the 100-high centred image
                            // leaves about 10 above and below it.
                            Height = (GridLength)new GridLengthTypeConverter()
                            .ConvertFromInvariantString("120")
                        },
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition
                        {
                            // The columns split the width 35:65 after the 1-unit column spacing,
                            // so a width of 361 gives 126 and 234.
                            Width = (GridLength)new GridLengthTypeConverter()
                            .ConvertFromInvariantString("35*")
                        },
                        new ColumnDefinition
                        {
                            Width = (GridLength)new GridLengthTypeConverter()
                            .ConvertFromInvariantString("65*")
                        }
                    },
                    GestureRecognizers =
                    {
                        tapGestureRecognizer
                    },
                    Children =
                    {
                        thumbImage,
                        textGrid
                    }
                };

                // The outer StackLayout's 5-unit top and bottom margin spaces the rows apart.
                return new ViewCell
                {
                    View = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Margin = new Thickness(0, 5, 0, 5),
                        Children =
                        {
                            new StackLayout
                            {
                                // The inner StackLayout only wraps itemGrid.
                                Orientation = StackOrientation.Vertical,
                                Children =
                                {
                                    itemGrid
                                }
                            }
                        }
                    }
                };
            });
        }
    }
}
