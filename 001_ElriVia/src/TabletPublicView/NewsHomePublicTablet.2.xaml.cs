using System.Net.Http;
using System.Net.Http.Headers;
using ElriVia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElriVia.Data;
using ElriVia.Helpers;
using FFImageLoading.Forms;

namespace ElriVia.TabletPublicView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsHomePublicTablet : ContentPage
    {
        public NewsHomePublicTablet()
        {
            InitializeComponent();
        }

        private object FindStaticResource(string key)
        {
            object value;
            // Page resources are checked before application resources, so a page key shadows an
            // application key of the same name.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // A missing key yields null, and the callers' string cast then passes null as the font
            // family.
            return null;
        }

        private DataTemplate CreateNewsItemTemplate()
        {
            // The factory runs once per created cell, so each row gets its own controls and its
            // own tap subscription.
            return new DataTemplate(() =>
            {
                var cell = new ViewCell();

                var outerStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(0, 5, 0, 5)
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
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(190) });
                // The star widths split the row 40:60. For example, 1000 units left after the
                // 1-unit spacing gives 400 and 600.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });

                var tap = new TapGestureRecognizer();
                tap.Tapped += Reapter_Tapped;
                // The tapped row's ID reaches the handler as the command parameter. This binding
                // resolves against the row's item, so the path must match the model property.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");
                itemGrid.GestureRecognizers.Add(tap);

                // A 180-high image centred in the 190 row leaves 5 units above and below.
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
                // The 75:25 rows split 190 into about 142.5 for the title and 47.5 for the date.
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
                textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });

                var titleLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 26,
                    Margin = new Thickness(10, 20, 0, 0),
                    FontFamily = (string)FindStaticResource("NormalFont"),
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
                    FontFamily = (string)FindStaticResource("NormalFont"),
                    LineBreakMode = LineBreakMode.WordWrap
                };
                dateLabel.SetBinding(Label.TextProperty, "DatePublish");
                Grid.SetRow(dateLabel, 1);
                textGrid.Children.Add(dateLabel);

                itemGrid.Children.Add(textGrid);
                innerStack.Children.Add(itemGrid);
                outerStack.Children.Add(innerStack);
                cell.View = outerStack;
                return cell;
            });
        }
    }
}
