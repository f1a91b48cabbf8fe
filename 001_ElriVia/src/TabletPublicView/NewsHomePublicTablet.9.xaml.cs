using DataAccess;
using FFImageLoading.Forms;
using Plugin.Settings;
using ElriVia.Api;
using ElriVia.Business;
using ElriVia.ServiceContracts.Data;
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

        private DataTemplate CreateNewsItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var itemGrid = new Grid
                {
                    RowSpacing = 1,
                    ColumnSpacing = 1
                };
                // Each row is a fixed 190 high. The 180-high thumbnail is centred in it, leaving
                // about 5 above and below.
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(190) });
                // The 40 and 60 star widths give the thumbnail 40% and the text 60% of the row. On
                // a 1000-unit-wide list that is about 400 and 600, less the 1-unit column spacing.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });

                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += Reapter_Tapped;
                // The ID binding resolves against each story, so the Tapped handler can read that
                // story's id from the recognizer's CommandParameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");
                itemGrid.GestureRecognizers.Add(tapGesture);

                var thumbImage = new CachedImage
                {
                    Opacity = 1,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 180,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFill
                };
                thumbImage.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");
                Grid.SetRow(thumbImage, 0);
                Grid.SetColumn(thumbImage, 0);
                itemGrid.Children.Add(thumbImage);

                var textGrid = new Grid();
                Grid.SetRow(textGrid, 0);
                Grid.SetColumn(textGrid, 1);
                // The 75/25 split of the 190-high row gives the title about 142 and the date about
                // 47.
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });

                var titleLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 26,
                    Margin = new Thickness(10, 20, 0, 0),
                    FontFamily = GetNormalFont(),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                Grid.SetRow(titleLabel, 0);
                textGrid.Children.Add(titleLabel);

                var dateLabel = new Label
                {
                    TextColor = Color.Gray,
                    FontSize = 20,
                    Margin = new Thickness(10, 0, 0, 10),
                    FontFamily = GetNormalFont(),
                    LineBreakMode = LineBreakMode.WordWrap
                };
                dateLabel.SetBinding(Label.TextProperty, "DatePublish");
                Grid.SetRow(dateLabel, 1);
                textGrid.Children.Add(dateLabel);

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

                return new ViewCell { View = outerStack };
            });
        }

        /// <summary>
        /// Page resources win over application resources. The result is null when neither defines
        /// NormalFont or the value isn't a string, and a null FontFamily leaves the platform
        /// default font.
        /// </summary>
        private string GetNormalFont()
        {
            object font;
            if (Resources != null && Resources.TryGetValue("NormalFont", out font))
                return font as string;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue("NormalFont", out font))
                return font as string;
            return null;
        }
    }
}
