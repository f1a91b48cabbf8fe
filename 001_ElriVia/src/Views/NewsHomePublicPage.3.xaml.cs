using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MvvmHelpers;
using ElriViaCores.Models.DanhMuc;
using ElriViaCores.Models;
using ElriVia.Helpers;
using ElriVia.ModulePage.TinTuyenSinh.Services;
using ElriViaCores.Controllers.DanhMuc;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms.Extended;
using Plugin.Toast;


namespace ElriVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsHomePublicPage : ContentPage
    {
        ElriViaCores.Controllers.TranslatorModel Translator;

        public NewsHomePublicPage()
        {
            InitializeComponent();

            Translator = new ElriViaCores.Controllers.TranslatorModel(ApplicationSettings.MLanguageCode);
            this.Title = "TIN TUYỂN SINH";

            // Items are read once, when the page is built. The ObservableCollection constructor
            // copies them, so later changes to NewsChildrens do not show.
            ObservableRangeCollection<News_New> NewsChildrens = cOData.GetNewsChildrens();
            RepeaterView<News_New> _loadResultView = new RepeaterView<News_New>
            {
                ItemsSource = new ObservableCollection<News_New>(NewsChildrens),
                ItemTemplate = new DataTemplate(() =>
                {
                    // The template factory runs once per item, so each row gets its own recognizer
                    // wired to the same handler.
                    var tapGesture = new TapGestureRecognizer();
                    tapGesture.Tapped += Reapter_Tapped;
                    // Binding the command parameter to the item's ID is what hands the handler its
                    // ID. The recognizer sits on the whole row grid, so a tap anywhere on the row
                    // counts.
                    tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");

                    var image = new FFImageLoading.Forms.CachedImage
                    {
                        Opacity = 1,
                        VerticalOptions = LayoutOptions.Center,
                        HeightRequest = 100,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Aspect = Xamarin.Forms.Aspect.AspectFill
                    };
                    image.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "ThumbImageUrl");
                    Grid.SetRow(image, 0);
                    Grid.SetColumn(image, 0);

                    var titleLabel = new Label
                    {
                        TextColor = new Color(0.0, 0.0, 0.0, 1.0),
                        FontSize = 17,
                        Margin = new Thickness(10, 4, 0, 0),
                        FontFamily = (string)App.Current.Resources["NormalFont"],
                        LineBreakMode = LineBreakMode.TailTruncation,
                        MaxLines = 3
                    };
                    titleLabel.SetBinding(Label.TextProperty, "Title");
                    Grid.SetRow(titleLabel, 0);

                    var dateLabel = new Label
                    {
                        TextColor = Color.Gray,
                        FontSize = 12,
                        Margin = new Thickness(10, 0, 0, 0),
                        FontFamily = (string)App.Current.Resources["NormalFont"],
                        LineBreakMode = LineBreakMode.WordWrap
                    };
                    dateLabel.SetBinding(Label.TextProperty, "DatePublish");
                    Grid.SetRow(dateLabel, 1);

                    // The star rows split the text column 3:1. For the 120-high row that is about
                    // 90 for the title and 30 for the date, before row spacing.
                    var textGrid = new Grid
                    {
                        RowDefinitions =
                        {
                            new RowDefinition {Height = GridLength.Parse("75*") },
                            new RowDefinition {Height = GridLength.Parse("25*") },
                        },
                        Children = { titleLabel, dateLabel }
                    };
                    Grid.SetRow(textGrid, 0);
                    Grid.SetColumn(textGrid, 1);

                    // The 35*:65* columns give the thumbnail about a third of the width. The fixed
                    // 120 row leaves room around the 100-high centred image.
                    var grid = new Grid
                    {
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = GridLength.Parse("35*") },
                            new ColumnDefinition { Width = GridLength.Parse("65*") }
                        },
                        RowSpacing = 1,
                        ColumnSpacing = 1,
                        RowDefinitions =
                        {
                            new RowDefinition {Height = GridLength.Parse("120") }
                        },
                        GestureRecognizers = { tapGesture },
                        Children = { image, textGrid }
                    };
                    var rs = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { grid }
                    };
                    return new ViewCell
                    {
                        View = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Margin = new Thickness(0, 5, 0, 5),
                            Children = { rs }
                        },
                    };
                }),
            };


            ContentIndex.Content = _loadResultView;
        }

        /// <summary>
        /// This is async void as an event handler, so errors from the lookup or the navigation are
        /// not caught here.
        /// </summary>
        private async void Reapter_Tapped(object sender, EventArgs e)
        {
            // The parameter is the item's ID bound below. Convert.ToInt32 turns a null parameter
            // into 0, so a tap that carries no ID asks for the details of ID 0.
            var newsDetail = cOData.GetNews_detail(Convert.ToInt32((e as TappedEventArgs)?.Parameter));
            await Navigation.PushAsync(new NewsDetailPage(newsDetail));
        }
    }
}
