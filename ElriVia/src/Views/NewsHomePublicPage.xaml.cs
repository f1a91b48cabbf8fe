/*
 * Fetches grouped news from a service and lays it out as a news home page. LoadData sorts each
 * group into one slot by its IDs: groups 100, 101 and 102 feed the hot-news carousel, the video
 * box and the ads list, groups with an ID under 99 go into a category menu list, and the Sort
 * values 1 to 10 pick which section a group fills. Two device timers, started once, move the hot
 * and topic carousels forward. The tap handlers check connectivity where they do, then open a
 * detail page, a video player, a category list or an external link. Pull-to-refresh runs LoadData
 * again with the refresh flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElriVia.Models;
using FFImageLoading.Forms;
using Plugin.Connectivity;
using Newtonsoft.Json;
using ElriVia.Helpers;
using ElriVia.Data;

using ElriVia.Controls;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ElriVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsHomePublicPage : ContentPage
    {
        public ObservableCollection<NewsModel> ListNews { get; set; }
        /// <summary>
        /// Groups returned by the last successful fetch. It is replaced only when the service call
        /// succeeds, so a failed refresh keeps the previous groups.
        /// </summary>
        public List<AllGroupNewsModel> _data = new List<AllGroupNewsModel>();
        /// <summary>
        /// Menu entries rebuilt on each LoadData from groups whose ID is below 99.
        /// </summary>
        public List<CategoryPublic> _menupublic = new List<CategoryPublic>();
        private ElriVia.PagePublic.NewsPublicPageViewModel npv;
        /// <summary>
        /// Current indexes of the hot-news and topic carousels. The timers advance them, and they
        /// wrap using hotCount and topicCount.
        /// </summary>
        int SlidePosition;
        int TopicPosition;
        int ADVPosition;
        int hotCount, topicCount, adsCount, hasAds, hasVideo, hasHotNews;
        /// <summary>
        /// Set once the matching timer is running, so a refresh does not add a second timer that
        /// would double the slide speed.
        /// </summary>
        bool slidingHot, slidingTopic;
        string videoUrl = "";
        [Obsolete]
        public NewsHomePublicPage()
        {
            InitializeComponent();
            carouselView.ItemTemplate = CreateHotNewsTemplate();
            // Each item template gets this page as root so its cells can reach the page's
            // handlers.
            carouselView_Topic.ItemTemplate = new DataTemplate(() => new TopicItemTemplate { root = this }.LoadDataTemplate());
            ViewADS.ItemTemplate = new DataTemplate(() => new AdsItemTemplate { root = this }.LoadDataTemplate());
            NewsList.ItemTemplate = new DataTemplate(() => new NewsListItemTemplate { root = this, parentValues = new object[] { this } }.LoadDataTemplate());
            // The eight text sections share one news-item template, while section 9 (rpt9) uses a
            // video template.
            foreach (var rpt in new[] { rpt1, rpt2, rpt3, rpt4, rpt5, rpt6, rpt7, rpt8 })
                rpt.ItemTemplate = CreateNewsItemTemplate();
            rpt9.ItemTemplate = CreateVideoItemTemplate();

            Title = "TIN THỜI SỰ ";

            // LoadData is async void, so the constructor returns before any data arrives.
            LoadData(false);
        }

        public async void LoadData(bool isrefresh = false)
        {
            // Cleared before the fetch so a refresh does not append duplicate menu entries. If the
            // fetch then fails, the menu stays empty.
            _menupublic.Clear();
            try
            {
                // The refresh flag is passed straight to the service. What it changes there is
                // decided by the service.
                _data = await new PagePublic.NewsHomePublicPageService().GetItemsAnotherAsync(isrefresh);
            }
            catch (Exception)
            {
                // Any exception from the fetch is reported as a connection problem, and the page
                // is left as it was.
                await DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                return;
            }

            for (int i = 0; i < _data.Count(); i++)
            {
                // Only IDs up to 98 become menu entries, so the special groups 100 to 102 never
                // appear in the menu. For example, GroupID 5 gives the icon name "Category5.png".
                if (_data[i].GroupID < 99)
                {
                    _menupublic.Add(new CategoryPublic
                    {
                        Name = _data[i].GroupName,
                        Id = _data[i].GroupID,
                        Icon = "Category" + _data[i].GroupID.ToString() + ".png",
                        Sort = _data[i].Sort,
                        showMenu = _data[i].showMenu
                    });
                }
                
                if (_data[i].GroupID == 100)
                {
                    // ItemsSource gets a copy of the list, which is filled before the thumbnail
                    // URLs below are rewritten.
                    carouselView.ItemsSource = _data[i]._ListNews.ToList();
                    
                    hotCount = _data[i]._ListNews.Count();
                    for (int j = 0; j < hotCount; j++)
                    {
                        // Replaces the "t230" segment of each hot item's thumbnail URL with
                        // "t620". A null ThumbImageUrl would throw here.
                        _data[i]._ListNews[j].ThumbImageUrl = _data[i]._ListNews[j].ThumbImageUrl.Replace("t230", "t620");
                    }
                    hasHotNews = 1;
                    // The hot-news frame is only ever made visible here, never hidden, so it stays
                    // visible after a refresh that returns no hot items.
                    if (hotCount != 0)
                    {
                        frm_hotnnews.IsVisible = true;
                    }
                }
                
                if (_data[i].GroupID == 102)
                {
                    ViewADS.ItemsSource = _data[i]._ListNews.ToList();
                    adsCount = _data[i]._ListNews.Count();
                    // The ads layout is shown even when the ads group is empty.
                    ADSlayout.IsVisible = true;
                    hasAds = 1;
                }
                
                if (_data[i].GroupID == 101 && _data[i]._ListNews.Count > 0)
                {
                    // Only the first item of the video group is used; an empty group shows no
                    // video box.
                    videoUrl = _data[i]._ListNews[0].HomeUrl.ToString();
                    VideoImg.Source = _data[i]._ListNews[0].ThumbImageUrl;
                    VideoTitle.Text = _data[i]._ListNews[0].Title;
                    Videolayout.IsVisible = true;
                    Videolayout.BindingContext = _data[i]._ListNews[0];
                    hasVideo = 1;
                }
            }

            // Second pass that fills the numbered sections by Sort rather than by GroupID. If two
            // groups share a Sort value, the later group in _data overwrites the earlier one.
            for (int i = 0; i < _data.Count(); i++)
            {
                if (_data[i].Sort == 1)
                {
                    rpt1.ItemsSource = _data[i]._ListNews.ToList();
                    lblname1.Text = _data[i].GroupName.ToUpper();
                    // Builds an "id,NAME" string. For example, GroupID 7 named "Sports" gives
                    // "7,SPORTS".
                    lblgroup1.Text = _data[i].GroupID.ToString() + "," + lblname1.Text;
                    // As with the hot frame, a section's visibility is only ever set to true, so a
                    // section shown once stays shown after a refresh empties it.
                    if (_data[i]._ListNews.Count() != 0)
                    {
                        stl_1.IsVisible = true;
                    }
                }
                if (_data[i].Sort == 2)
                {
                    rpt2.ItemsSource = _data[i]._ListNews.ToList();
                    lblname2.Text = _data[i].GroupName.ToUpper();
                    lblgroup2.Text = _data[i].GroupID.ToString() + "," + lblname2.Text;
                    if (_data[i]._ListNews.Count() != 0)
                    {
                        stl_2.IsVisible = true;
                    }
                }
                if (_data[i].Sort == 3)
                {
                    rpt3.ItemsSource = _data[i]._ListNews.ToList();
                    lblname3.Text = _data[i].GroupName.ToUpper();
                    lblgroup3.Text = _data[i].GroupID.ToString() + "," + lblname3.Text;
                    if (_data[i]._ListNews.Count() != 0)
                    {
                        stl_3.IsVisible = true;
                    }
                }
                if (_data[i].Sort == 4)
                {
                    
                    rpt4.ItemsSource = _data[i]._ListNews.ToList();
                    lblname4.Text = _data[i].GroupName.ToUpper();
                    lblgroup4.Text = _data[i].GroupID.ToString() + "," + lblname4.Text;
                    if (_data[i]._ListNews.Count() != 0)
                    {
                        stl_4.IsVisible = true;
                    }
                }
                if (_data[i].Sort == 5)
                {
                    
                    rpt5.ItemsSource = _data[i]._ListNews.ToList();
                    lblname5.Text = _data[i].GroupName.ToUpper();
                    lblgroup5.Text = _data[i].GroupID.ToString() + "," + lblname5.Text;
                    if (_data[i]._ListNews.Count() != 0)
                    {
                        stl_5.IsVisible = true;
                    }
                }
                if (_data[i].Sort == 6)
                {
                    
                    rpt6.ItemsSource = _data[i]._ListNews.ToList();
                    lblname6.Text = _data[i].GroupName.ToUpper();
                    lblgroup6.Text = _data[i].GroupID.ToString() + "," + lblname6.Text;
                    if (_data[i]._ListNews.Count() != 0)
                    {
                        stl_6.IsVisible = true;
                    }
                }
                if (_data[i].Sort == 7)
                {
                    
                    rpt7.ItemsSource = _data[i]._ListNews.ToList();
                    lblname7.Text = _data[i].GroupName.ToUpper();
                    lblgroup7.Text = _data[i].GroupID.ToString() + "," + lblname7.Text;
                    if (_data[i]._ListNews.Count() != 0)
                    {
                        stl_7.IsVisible = true;
                    }
                }
                if (_data[i].Sort == 8)
                {
                    
                    rpt8.ItemsSource = _data[i]._ListNews.ToList();
                    lblname8.Text = _data[i].GroupName.ToUpper();
                    lblgroup8.Text = _data[i].GroupID.ToString() + "," + lblname8.Text;
                    if (_data[i]._ListNews.Count() != 0)
                    {
                        stl_8.IsVisible = true;
                    }
                }
                if (_data[i].Sort == 9)
                {
                    
                    rpt9.ItemsSource = _data[i]._ListNews.ToList();
                    lblname9.Text = _data[i].GroupName.ToUpper();
                    lblgroup9.Text = _data[i].GroupID.ToString() + "," + lblname9.Text;
                    if (_data[i]._ListNews.Count() != 0)
                    {
                        stl_9.IsVisible = true;
                    }
                }
                if (_data[i].Sort == 10)
                {
                    // Sort 10 feeds the topic carousel instead of a repeater. Its count also
                    // decides whether the topic timer starts.
                    carouselView_Topic.ItemsSource = _data[i]._ListNews.ToList();
                    lblname10.Text = _data[i].GroupName.ToUpper();
                    lblgroup10.Text = _data[i].GroupID.ToString() + "," + lblname10.Text;
                    if (_data[i]._ListNews.Count() != 0)
                    {
                        stl_10.IsVisible = true;
                        frm_hotnnews_topic.IsVisible = true;
                    }
                    // Stored even when zero, so the topic timer below stays off for an empty topic
                    // group.
                    topicCount = _data[i]._ListNews.Count();
                }
            }

            // The timer keeps running as long as the callback returns true. It is started by the
            // first LoadData only; a pull-to-refresh reuses it.
            if (!slidingHot)
            {
                slidingHot = true;
                Device.StartTimer(TimeSpan.FromSeconds(5), () => //đổi header lên; Update Header
                {
                    SlidePosition++;
                    // Wraps after the last slide. With hotCount = 5, the positions are 0, 1, 2,
                    // 3, 4, then 0 again; with no slides, or fewer after a refresh, it goes back
                    // to 0.
                    if (SlidePosition >= hotCount)
                    {
                        SlidePosition = 0;
                    }
                    // Runs on the UI thread, because Device.StartTimer invokes its callback there.
                    carouselView.Position = SlidePosition;

                    return true;
                });
            }

            // Only started when the topic list has items, so the wrap check below can reach zero,
            // and only once.
            if (topicCount != 0 && !slidingTopic)
            {
                slidingTopic = true;
                Device.StartTimer(TimeSpan.FromSeconds(6), () =>
                {
                    TopicPosition++;
                    if (TopicPosition >= topicCount)
                    {
                        TopicPosition = 0;
                    }
                    // Jumps to the next topic every 6 seconds, for example 0, 1, 2, 0 when there
                    // are three topics.
                    carouselView_Topic.Position = TopicPosition;
                    return true;
                });
            }

            // A new view model replaces the binding context on every load, including refreshes.
            npv = new ElriVia.PagePublic.NewsPublicPageViewModel();
            this.BindingContext = npv;

        }


        /// <summary>
        /// Opens the detail page for a tapped list item, using its DocumentID.
        /// </summary>
        public async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
            }
            else
            {
                var news = e.SelectedItem as NewsModel;
                // Clearing SelectedItem below raises this event again with a null item. This check
                // ends that second call without navigating.
                if (news == null)
                {
                    return;
                }
                string id = news.DocumentID;
                await Navigation.PushAsync(new PagePublic.DetailHomePage(id));

                ((ListView)sender).SelectedItem = null;
            }

        }

        /// <summary>
        /// LoadData returns at its first await, so EndRefresh hides the refresh indicator before
        /// the new data has been applied.
        /// </summary>
        protected void NewsList_Refreshing(object sender, EventArgs e)
        {
            LoadData(true);
            NewsList.EndRefresh();
        }

        async void TapGestureRecognizer_HotNews(object sender, EventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
            }
            else
            {
                // The tap parameter is used as the document id. A null parameter would throw at
                // ToString.
                var s = ((TappedEventArgs)e).Parameter.ToString();
                await Navigation.PushAsync(new PagePublic.DetailHomePage(s));
            }
        }

        async void TapGestureRecognizer_Video(object sender, EventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
            }
            else
            {
                var temp = ((TappedEventArgs)e).Parameter.ToString();
                // Wraps the tapped parameter as a URI video source and pushes the player page.
                await Navigation.PushAsync(new ViewsNews.PlayVideoPage(new Xam.Forms.VideoPlayer.UriVideoSource { Uri = temp }));
            }

        }
        async void TapGestureRecognizer_Topic(object sender, EventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
            }
            else
            {
                var temp = ((TappedEventArgs)e).Parameter.ToString();
                // Hands the tapped value to the platform launcher, which opens it outside the app
                // rather than in a pushed page.
                await Xamarin.Essentials.Launcher.OpenAsync(temp);
            }
        }


        /// <summary>
        /// Has no connectivity check, unlike the other tap handlers.
        /// </summary>
        async void ListCategory_Tapped(object sender, EventArgs e)
        {
            var g = (Grid)sender;
            // Splits the tapped grid's first gesture parameter at commas. For example, "7,SPORTS"
            // gives id 7 and name "SPORTS". A name that contains a comma is cut at the first
            // comma, and a non-numeric first part makes Convert.ToInt32 throw.
            var tag = ((TapGestureRecognizer)g.GestureRecognizers[0]).CommandParameter.ToString().Split(',');
            int id = Convert.ToInt32(tag[0]);
            string name = tag[1].ToString();
            await Navigation.PushAsync(new PagePublic.ListByCategoryPage(id, name));
        }

        async void Reapter_Tapped(object sender, EventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
            }
            else
            {
                // Same flow as the hot-news tap: the parameter is the document id for the detail
                // page.
                var id = ((TappedEventArgs)e).Parameter.ToString();
                await Navigation.PushAsync(new PagePublic.DetailHomePage(id));
            }
        }

        /// <summary>
        /// Opens the ad link without checking connectivity. Because OpenAsync is not awaited, the
        /// handler returns at once and any failure from the launch is not seen here.
        /// </summary>
        void TapGestureRecognizer_ADV(object sender, EventArgs e)
        {
            var tapped = ((TappedEventArgs)e).Parameter.ToString();
            Xamarin.Essentials.Launcher.OpenAsync(tapped);
        }
    }

}
