/*
 * Builds the row template for a news list, one cell per item. Each cell nests a two-column grid
 * inside two horizontal stacks: the left column shows a cached thumbnail bound to ThumbImageUrl,
 * and the right column holds an inner grid with the title above the DatePublish text. Tapping the
 * grid raises the page's Reapter_Tapped handler with the item's ID as the tap parameter.
 */
using FFImageLoading.Forms;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ElriVia.Views
{	
	public partial class NewsHomePage : ContentPage
	{		


        #region datatemplate

        /// <summary>
        /// The factory lambda runs once for each cell the list creates, so every row gets its own
        /// controls, bound to that row's item.
        /// </summary>
        DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                // The inner stack only wraps the grid, while the outer stack's 5-unit top and
                // bottom margin spaces the rows apart.
                StackLayout orientation_hz1 = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                StackLayout orientation_hz = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 5, 0, 5)
                };

                Grid grid_column_img_descriprion = new Grid
                {
                    RowSpacing = 1,
                    ColumnSpacing = 1
                };
                // The row is fixed at 120 high, and the 100-high centred image leaves about 10
                // units above and below it.
                grid_column_img_descriprion.RowDefinitions.Add(new RowDefinition { Height = new GridLength(120) });

                // The two star columns split the width 35:65, so a 361-wide row minus 1 of spacing
                // gives about 126 to the image and 234 to the text.
                grid_column_img_descriprion.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
                grid_column_img_descriprion.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });

                //Them su kien click 
                var tapGestureRecognizerClickItem = new TapGestureRecognizer();
                // The ID binding resolves against the row's item, and the handler reads it back
                // from the tap event's Parameter.
                tapGestureRecognizerClickItem.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("ID"));
                tapGestureRecognizerClickItem.Tapped += Reapter_Tapped;
                grid_column_img_descriprion.GestureRecognizers.Add(tapGestureRecognizerClickItem);

                CachedImage _Img = new CachedImage
                {
                    HeightRequest = 100,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFill,
                    Opacity = 1,
                };
                //=================================Hình ảnh================================
                _Img.SetBinding(CachedImage.SourceProperty, new Binding("ThumbImageUrl"));
                // This overload takes the column before the row, so the image goes in column 0,
                // row 0.
                grid_column_img_descriprion.Children.Add(_Img, 0, 0);

                Grid grid_content = new Grid();
                // Star rows split the inner height 75:25, which leaves the title roughly three
                // times the height of the date line.
                grid_content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
                grid_content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
                // The FontFamily cast requires a NormalFont resource of type OnPlatform<string>;
                // if the key is missing or the type differs, building the cell throws.
                Label lblTitle = new Label
                {
                    TextColor = new Color(0, 0, 0, 1),
                    Margin = new Thickness(10, 4, 0, 0),
                    FontSize = 17,
                    FontFamily = (OnPlatform<string>)Application.Current.Resources["NormalFont"],
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3
                };
                //=================================Tiêu đề tin tức================================
                lblTitle.SetBinding(Label.TextProperty, new Binding("Title"));

                //=================================Mô tả tin tức================================
                grid_content.Children.Add(lblTitle, 0, 0);
                Label lblDescription = new Label
                {
                    TextColor = Color.Gray,
                    Margin = new Thickness(10, 0, 0, 0),
                    FontSize = 12,
                    FontFamily = (OnPlatform<string>)Application.Current.Resources["NormalFont"],
                    LineBreakMode = LineBreakMode.WordWrap
                };
                //=================================Ngày up =================================
                lblDescription.SetBinding(Label.TextProperty, new Binding("DatePublish"));
                grid_content.Children.Add(lblDescription, 0, 1);
                // The inner grid goes in column 1, row 0.
                grid_column_img_descriprion.Children.Add(grid_content, 1, 0);
                orientation_hz1.Children.Add(grid_column_img_descriprion);
                orientation_hz.Children.Add(orientation_hz1);

                // The ViewCell's content is the outer stack, so the row margin applies around the
                // whole cell.
                return new ViewCell
                {
                    View = orientation_hz
                };
            });
        }
        #endregion
    }
}
