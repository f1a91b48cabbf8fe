using System;
using System.Net.Http;
using ElriVia.Class;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static ElriVia.Class.HomePublicObject;

namespace ElriVia.TabletPublicView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsHomePublicTablet : ContentPage
    {
        HomePublicObject root;
        public NewsHomePublicTablet()
        {
            InitializeComponent();
            root = this.BindingContext as HomePublicObject;
            lvDetail.ItemTemplate = new DataTemplate(() =>
            {
                StackLayout outerLayout = new StackLayout();
                Frame frame = new Frame
                {
                    HasShadow = true,
                    BorderColor = Color.DarkGray,
                    CornerRadius = 2,
                    Margin = new Thickness(10),
                    HeightRequest = 36,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                StackLayout stackLayout = new StackLayout();
                Image image = new Image
                {
                    HeightRequest = 34,
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                image.SetBinding(Image.SourceProperty, "ThumbImageUrl");
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += TapGestureRecognizer_ADV;
                // The row's HomeUrl value is passed to TapGestureRecognizer_ADV as
                // TappedEventArgs.Parameter.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, "HomeUrl");
                image.GestureRecognizers.Add(tapGestureRecognizer);
                stackLayout.Children.Add(image);
                frame.Content = stackLayout;
                outerLayout.Children.Add(frame);
                return outerLayout;
            });
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Width 1300 gives (1300 - 20) / 6 * 0.115 ≈ 24.5, which Convert.ToInt32 rounds to
                // 24. The 20 matches the two 10-unit frame margins.
                lvBottomMenu.RowHeight = Convert.ToInt32((App.Current.MainPage.Width - 20) / 6 * 0.115);
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                lvBottomMenu.RowHeight = Convert.ToInt32((App.Current.MainPage.Width - 20) / 6 * 0.115);
            }
        }
        /// <summary>
        /// This is async void, so an exception thrown after the await would reach the UI context
        /// instead of a caller.
        /// </summary>
        private async void TapGestureRecognizer_ADV(object sender, EventArgs e)
        {
            HomeObject link = (e as TappedEventArgs).Parameter as HomeObject;
            MethodsClass.AnalyticsTrackEvent($"Timelinead {link.HomeUrl}", "Link quảng cáo trên Hometimeline");
            // The page opens before the click report is sent, so a slow or failed report never
            // delays navigation.
            Device.OpenUri(new Uri($"{link.HomeUrl}?rel=dofollow"));
            // Any failure in the report is caught and dropped. The page stays usable, and the
            // click simply goes uncounted.
            try
            {
                HttpClient httpClient = new HttpClient();
                SumaryClickHomeObject sumaryClick = new SumaryClickHomeObject
                {
                    HomeID = link.HomeID
                };
                var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(sumaryClick), System.Text.Encoding.UTF8, "application/json");
                var request = await httpClient.PostAsync($"{AppSettings.AppSettingObject.domainService}/api/SumaryClickHome/NewSumaryClick", content);
                if (request.IsSuccessStatusCode)
                { }
            }
            catch
            {

            }
        }
    }
}
