/*
 * Sets up the tablet news home page and fills it from grouped news data. The constructor assigns
 * item templates to the carousels, ad list, news list and repeaters, then starts LoadData.
 * LoadData fetches the groups once and routes each one by GroupID (100, 101, 102) and by Sort to
 * named controls. Most tap handlers go through OpenWhenOnline, which checks connectivity before
 * building and pushing the target page. Topic taps instead open their URL with the system
 * launcher, with no connectivity check.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xam.Forms.VideoPlayer;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElriVia.Data;
using ElriVia.Helpers;
using Xamarin.Forms.Extended;
using FFImageLoading.Forms;

namespace ElriVia.TabletPublicView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsHomePublicTablet : ContentPage
    {
        public NewsHomePublicTablet()
        {
            InitializeComponent();
            // Templates are assigned before LoadData runs, so items set later render with them.
            carouselView.ItemTemplate = CreateHotNewsItemTemplate();
            carouselView_Topic.ItemTemplate = CreateTopicItemTemplate();
            ViewADS.ItemTemplate = CreateAdsItemTemplate();
            // Each cell gets a fresh NewsListItemTemplate whose parentValues holds this page, so
            // its FindResource checks the page's resources before the application's.
            NewsList.ItemTemplate = new DataTemplate(() => new NewsListItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
            // Each of the eight repeaters gets its own DataTemplate from the same factory.
            foreach (var rpt in new[] { rpt1, rpt2, rpt3, rpt4, rpt5, rpt6, rpt7, rpt8 })
                rpt.ItemTemplate = CreateNewsItemTemplate();
            rpt9.ItemTemplate = new DataTemplate(CreateVideoItemCell);
            Title = "TIN THỜI SỰ ";
            // LoadData is async void, so the constructor returns before any data arrives.
            LoadData(false);
        }

        /// <summary>
        /// Shows the same groups as the phone page, from the same 40-minute cache: hot news (100),
        /// ads (102), the first video (101), sections by Sort 1-9 and the topic carousel (Sort 10),
        /// then the paged latest news.
        /// </summary>
        public async void LoadData(bool isrefresh = false)
        {
            System.Collections.Generic.List<Models.AllGroupNewsModel> groups;
            try
            {
                // Only the fetch is guarded. On failure an alert is shown and the method returns
                // before BindingContext is set.
                groups = await new PagePublic.NewsHomePublicPageService().GetItemsAnotherAsync(isrefresh);
            }
            catch (Exception)
            {
                await DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                return;
            }
            foreach (var group in groups)
            {
                // The items are materialized into a list so ForEach and Count can be used on them.
                var news = group._ListNews.ToList();
                if (group.GroupID == 100)
                {
                    // Each thumbnail URL has "t230" replaced by "t620", so ".../t230/a.jpg"
                    // becomes ".../t620/a.jpg" for the larger hot-news carousel.
                    news.ForEach(n => n.ThumbImageUrl = n.ThumbImageUrl.Replace("t230", "t620"));
                    carouselView.ItemsSource = news;
                    frm_hotnnews.IsVisible = news.Count != 0;
                }
                if (group.GroupID == 102)
                {
                    ViewADS.ItemsSource = news;
                    // The ads layout is shown even when the group has no items, unlike the other
                    // groups.
                    ADSlayout.IsVisible = true;
                }
                // Only the first item of the video group is used. An empty group leaves the video
                // layout as it was.
                if (group.GroupID == 101 && news.Count != 0)
                {
                    VideoImg.Source = news[0].ThumbImageUrl;
                    VideoTitle.Text = news[0].Title;
                    Videolayout.BindingContext = news[0];
                    Videolayout.IsVisible = true;
                }
                // The GroupID checks run before this filter, so groups 100, 101 and 102 are
                // handled whatever their Sort value. Only Sort 1 to 10 reaches the named controls
                // below.
                if (group.Sort < 1 || group.Sort > 10)
                    continue;
                // Control names are built from Sort. For example, Sort 3 selects lblname3,
                // lblgroup3, stl_3 and rpt3.
                var name = this.FindByName<Label>("lblname" + group.Sort);
                name.Text = group.GroupName.ToUpper();
                // This gives the "id,name" form that ListCategory_Tapped splits at the comma. For
                // example, GroupID 7 named "Sports" gives "7,SPORTS".
                this.FindByName<Label>("lblgroup" + group.Sort).Text = group.GroupID + "," + name.Text;
                this.FindByName<StackLayout>("stl_" + group.Sort).IsVisible = news.Count != 0;
                // Sort 10 feeds the topic carousel instead of a repeater.
                if (group.Sort == 10)
                {
                    carouselView_Topic.ItemsSource = news;
                    frm_hotnnews_topic.IsVisible = news.Count != 0;
                }
                else
                    this.FindByName<RepeaterView>("rpt" + group.Sort).ItemsSource = news;
            }
            // The view model is assigned only after every group has been routed.
            BindingContext = new PagePublic.NewsPublicPageViewModel();
        }

        /// <summary>
        /// The page comes from a factory, so it is constructed only when the device is connected.
        /// </summary>
        async Task OpenWhenOnline(Func<Page> page)
        {
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
            else
                await Navigation.PushAsync(page());
        }

        /// <summary>
        /// Parameter is the CommandParameter bound on the tapped item's recognizer, here the
        /// article id.
        /// </summary>
        async void TapGestureRecognizer_HotNews(object sender, EventArgs e) =>
            await OpenWhenOnline(() => new DetailHomePage(((TappedEventArgs)e).Parameter.ToString()));

        async void Reapter_Tapped(object sender, EventArgs e) =>
            await OpenWhenOnline(() => new DetailHomePage(((TappedEventArgs)e).Parameter.ToString()));

        /// <summary>
        /// The item's HomeUrl is used as the video URI.
        /// </summary>
        async void TapGestureRecognizer_Video(object sender, EventArgs e) =>
            await OpenWhenOnline(() => new ViewsNews.PlayVideoPage(new UriVideoSource { Uri = ((TappedEventArgs)e).Parameter.ToString() }));

        /// <summary>
        /// The launcher call is not awaited.
        /// </summary>
        void TapGestureRecognizer_Topic(object sender, EventArgs e) =>
            Xamarin.Essentials.Launcher.OpenAsync(((TappedEventArgs)e).Parameter.ToString());

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Items that are not NewsModel are ignored. This includes the null that arrives when
            // the selection is cleared below.
            if (!(e.SelectedItem is Models.NewsModel news))
                return;
            await OpenWhenOnline(() => new DetailHomePage(news.DocumentID));
            ((ListView)sender).SelectedItem = null;
        }

        void NewsList_Refreshing(object sender, EventArgs e)
        {
            // LoadData is not awaited, so EndRefresh stops the spinner right away rather than when
            // the data arrives. Passing true is forwarded to the service.
            LoadData(true);
            NewsList.EndRefresh();
        }

        async void ListCategory_Tapped(object sender, EventArgs e)
        {
            // The first recognizer on the tapped Grid holds the "id,name" parameter. For example,
            // "7,SPORTS" gives category 7 and the name "SPORTS".
            var tag = ((TapGestureRecognizer)((Grid)sender).GestureRecognizers[0]).CommandParameter.ToString().Split(',');
            await Navigation.PushAsync(new ListByCategoryPublicTablet(Convert.ToInt32(tag[0]), tag[1]));
        }

        private DataTemplate CreateTopicItemTemplate()
        {
            // The factory runs once per item, so each card gets its own views and tap recognizer.
            return new DataTemplate(() =>
            {
                var topicImage = new CachedImage();
                topicImage.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");

                var topicTap = new TapGestureRecognizer();
                topicTap.Tapped += TapGestureRecognizer_Topic;
                // The handler gets this item's HomeUrl through the sender's CommandParameter,
                // since the event has no item argument.
                topicTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "HomeUrl");
                topicImage.GestureRecognizers.Add(topicTap);

                var imageContainer = new AspectRatioContainer();
                // Proportional bounds give the image the full width and the top 80% of the card's
                // height. On a 300-unit-tall card the image is 240 tall.
                AbsoluteLayout.SetLayoutBounds(imageContainer, new Rectangle(0, 0, 1, 0.8));
                AbsoluteLayout.SetLayoutFlags(imageContainer, AbsoluteLayoutFlags.All);
                imageContainer.SetValue(ContentView.ContentProperty, topicImage);

                object boldFont;
                // Page resources take precedence over application resources. If neither defines
                // the font, FontFamily stays null. App.xaml's fonts are OnPlatform<string> values.
                if (!Resources.TryGetValue("BoldRobotoFont", out boldFont))
                    Application.Current.Resources.TryGetValue("BoldRobotoFont", out boldFont);

                var titleLabel = new Label
                {
                    FontSize = 24,
                    LineHeight = 1.2,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontFamily = (OnPlatform<string>)boldFont
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                Grid.SetRow(titleLabel, 0);

                var titleGrid = new Grid();
                // A single star row lets the title take all of the band's height, and the label
                // centres its text vertically within it.
                titleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                titleGrid.Children.Add(titleLabel);

                var titleStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(10, 10, 10, 0),
                    BackgroundColor = Color.Transparent
                };
                titleStack.Children.Add(titleGrid);

                var viewControlsTopic = new AbsoluteLayout { StyleId = "ViewControls_Topic" };
                // With proportional position 1,1, this 0.2-high band sits flush with the bottom
                // edge. On a 300-unit-tall card it is 60 tall, starting at 240, just under the
                // image.
                AbsoluteLayout.SetLayoutBounds(viewControlsTopic, new Rectangle(1, 1, 1, 0.2));
                AbsoluteLayout.SetLayoutFlags(viewControlsTopic, AbsoluteLayoutFlags.All);
                viewControlsTopic.Children.Add(titleStack);

                var topicLayout = new AbsoluteLayout();
                AbsoluteLayout.SetLayoutFlags(topicLayout, AbsoluteLayoutFlags.All);
                // With all flags proportional, a size of 1 by 1 makes the card fill its parent.
                AbsoluteLayout.SetLayoutBounds(topicLayout, new Rectangle(1, 1, 1, 1));
                topicLayout.Children.Add(imageContainer);
                topicLayout.Children.Add(viewControlsTopic);

                return topicLayout;
            });
        }
    }
}
