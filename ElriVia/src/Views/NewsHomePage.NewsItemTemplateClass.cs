/*
 * Builds the row shown for each item in the news page's list. A thumbnail sits on the left and the
 * title and publish date sit on the right. The nested template keeps its owning page, which
 * supplies the "NormalFont" resource and the tap handler. LoadDataTemplate returns a ViewCell
 * whose content is bound to the item's ID, ThumbImageUrl, Title and DatePublish properties.
 */
using System.Net.Http;
using ElriVia.Helpers;
using ElriVia.Models;
using ElriVia.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Extended;
using Rg.Plugins.Popup.Services;
using FFImageLoading.Forms;

namespace ElriVia.Views
{
    /// <summary>
    /// Trang tin tức
    /// </summary>
    public partial class NewsHomePage : ContentPage
    {
        sealed class NewsItemTemplate
        {
            /// <summary>
            /// NormalFont checks for a null owner, but LoadDataTemplate subscribes to the owner's
            /// Reapter_Tapped without checking, so a parent page is required.
            /// </summary>
            readonly NewsHomePage root;

            public NewsItemTemplate(NewsHomePage parent)
            {
                root = parent;
            }

            string NormalFont()
            {
                object font;
                // Page resources win over application resources; if neither defines "NormalFont",
                // null leaves the platform default font. App.xaml's fonts are OnPlatform<string>
                // values.
                if (root != null && root.Resources != null && root.Resources.TryGetValue("NormalFont", out font))
                    return (OnPlatform<string>)font;
                // The explicit cast uses OnPlatform<string>'s conversion to the current platform's
                // value; a resource of any other type makes the cast throw.
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue("NormalFont", out font))
                    return (OnPlatform<string>)font;
                return null;
            }

            /// <summary>
            /// Each call builds a new control tree, so every cell gets its own grid, labels and tap
            /// recognizer, and the font is looked up once per label.
            /// </summary>
            internal object LoadDataTemplate()
            {
                Grid itemGrid = new Grid
                {
                    RowSpacing = 1,
                    ColumnSpacing = 1
                };
                // The single 120-unit row holds the whole item; the star widths split the
                // remaining width 35:65, e.g. 359 units give about 126 for the image and 233 for
                // the text.
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(120) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                // The item's ID becomes the command parameter, which the page's tap handler
                // receives in the event arguments.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");
                tapGestureRecognizer.Tapped += root.Reapter_Tapped;
                itemGrid.GestureRecognizers.Add(tapGestureRecognizer);
                // At 100 units high, the image is centred in the 120-unit row, and AspectFill
                // crops the image rather than leaving bars.
                CachedImage image = new CachedImage
                {
                    Opacity = 1,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 100,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFill
                };
                image.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");
                Grid.SetRow(image, 0);
                Grid.SetColumn(image, 0);
                itemGrid.Children.Add(image);
                Grid content = new Grid();
                Grid.SetRow(content, 0);
                Grid.SetColumn(content, 1);
                // The 75:25 star rows share the 120-unit height, giving the title roughly three
                // quarters and the date the rest.
                content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
                content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
                Label titleLabel = new Label
                {
                    TextColor = new Color(0, 0, 0, 1),
                    FontSize = 17,
                    Margin = new Thickness(10, 4, 0, 0),
                    FontFamily = NormalFont(),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                Grid.SetRow(titleLabel, 0);
                content.Children.Add(titleLabel);
                Label dateLabel = new Label
                {
                    TextColor = Color.Gray,
                    FontSize = 12,
                    Margin = new Thickness(10, 0, 0, 0),
                    FontFamily = NormalFont(),
                    LineBreakMode = LineBreakMode.WordWrap
                };
                dateLabel.SetBinding(Label.TextProperty, "DatePublish");
                Grid.SetRow(dateLabel, 1);
                content.Children.Add(dateLabel);
                itemGrid.Children.Add(content);
                // The outer StackLayout adds 5 units above and below each row to separate items.
                ViewCell cell = new ViewCell
                {
                    View = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Margin = new Thickness(0, 5, 0, 5),
                        Children = { new StackLayout { Orientation = StackOrientation.Vertical, Children = { itemGrid } } }
                    }
                };
                return cell;
            }
        }
    }
}
