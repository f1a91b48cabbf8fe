using FFImageLoading.Forms;
using ElriVia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.TabletPublicView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsHomePublicTablet : ContentPage
    {
        public NewsHomePublicTablet()
        {
            InitializeComponent();
        }
        void Reapter_Tapped(object sender, System.EventArgs e)
        {
            Globals.Object = (sender as RecyclerView).Parameter;
        }
        async void Search_Button_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new pageHome_3());
            this.Navigation.RemovePage(this);
        }

        /// <summary>
        /// Builds a fresh grid, tap recognizer and labels for every cell the list creates, so no
        /// view is shared between rows.
        /// </summary>
        DataTemplate CreateNewsItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var itemGrid = new Grid
                {
                    RowSpacing = 1,
                    ColumnSpacing = 1
                };
                // Fixed 190-unit row. The 180-high thumbnail is centred in it, leaving 5 units
                // above and below.
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(190) });
                // A 40:60 star split gives the thumbnail 40% of the width and the text 60%, less
                // the 1-unit column spacing.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });

                var tap = new TapGestureRecognizer();
                tap.Tapped += Reapter_Tapped;
                // Each row's tap carries that item's ID as its CommandParameter.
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
                // The 75:25 split of the 190-unit row gives the title about 142.5 units and the
                // date about 47.5.
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });

                var title = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 26,
                    Margin = new Thickness(10, 20, 0, 0),
                    FontFamily = GetNormalFont(),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3
                };
                title.SetBinding(Label.TextProperty, "Title");
                Grid.SetRow(title, 0);
                textGrid.Children.Add(title);

                var datePublish = new Label
                {
                    TextColor = Color.Gray,
                    FontSize = 20,
                    Margin = new Thickness(10, 0, 0, 10),
                    FontFamily = GetNormalFont(),
                    LineBreakMode = LineBreakMode.WordWrap
                };
                datePublish.SetBinding(Label.TextProperty, "DatePublish");
                Grid.SetRow(datePublish, 1);
                textGrid.Children.Add(datePublish);

                itemGrid.Children.Add(textGrid);

                var innerStack = new StackLayout { Orientation = StackOrientation.Vertical };
                innerStack.Children.Add(itemGrid);

                // The 5-unit top and bottom margins add up to 10 units between neighbouring
                // articles.
                var outerStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(0, 5, 0, 5)
                };
                outerStack.Children.Add(innerStack);

                return new ViewCell { View = outerStack };
            });
        }

        string GetNormalFont()
        {
            // A page-level "NormalFont" wins over the application one. The fallback uses the
            // indexer, so the key must exist application-wide when the page lacks it.
            if (Resources != null && Resources.TryGetValue("NormalFont", out var font))
                return (string)font;
            return (string)Application.Current.Resources["NormalFont"];
        }
    }
}
