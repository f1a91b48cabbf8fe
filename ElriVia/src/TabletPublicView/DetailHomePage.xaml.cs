/*
 * Shows one news document in the tablet public view. The constructor starts an asynchronous load
 * that fetches the document by ID, binds the first returned item to the page layout, renders its
 * body and then fills the related-news list. When the document has a Content string, the body is
 * one HTML label; when Content is null, it is one grid row per Content_block entry, built as a
 * header, paragraph, image or video view. Text sizes come from the "Font_Size" entry in
 * Application.Current.Properties, which is read only while loading, so the font menu rebuilds the
 * navigation stack and reopens this page. The other handlers share the link, send feedback e-mail,
 * scroll to the top or prompt for login.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Newtonsoft.Json;
using ElriVia.Models;
using System.Threading.Tasks;
using Plugin.Messaging;
using Xam.Forms.VideoPlayer;
using ElriVia.ViewsNews;
using Xamarin.Essentials;
using ElriVia.Controls;
using ElriVia.Helpers;
using ElriVia.Views;
using ElriVia.ViewModels;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Naxam.Controls.Forms;
using static ElriVia.Helpers.AspectRatioContainer;
using Plugin.Connectivity;
namespace ElriVia.TabletPublicView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailHomePage : ContentPage
    {
        /// <summary>
        /// Document ID kept so the font menu can reopen this same document after the size changes.
        /// </summary>
        string Id;
        public ObservableCollection<NewsModel> ListNews { get; set; }
        /// <summary>
        /// Share link of the loaded document; it stays empty until LoadData has parsed a response,
        /// so sharing or e-mailing before then sends an empty link.
        /// </summary>
        string uri = "";
        public DetailHomePage(string ID)
        {
            // The XAML elements must exist before LoadData, because LoadData writes to them.
            InitializeComponent();
            Id = ID;
            // LoadData is async void and is not awaited, so the constructor returns and the page
            // can appear before any content is filled in.
            LoadData(ID);
        }
        /// <summary>
        /// Related-news list; GetItemsAnotherAsync appends to this field, and LoadData then
        /// replaces it with the returned copy.
        /// </summary>
        List<NewsModel> _data = new List<NewsModel>();
        public async void LoadData(string DocumentID)
        {
            // The detail URL is the base string from ConfigConnect.PublicConnect with the API path
            // and the raw DocumentID appended.
            string accessToken = ConfigConnect.PublicConnect();
            using var httpClient = new HttpClient();
            string requestUri = accessToken + "ApiPublic/GetDetailDocument?DocumentID=" + DocumentID;
            List<NewsModel> model;
            try
            {
                var response = await httpClient.GetAsync(requestUri);
                model = JsonConvert.DeserializeObject<List<NewsModel>>(response.Content.ReadAsStringAsync().Result);
                // Only the first element of the response is used. A failed request, an error body
                // or an empty list ends here with the alert.
                MylayoutTablet.BindingContext = model[0];
            }
            catch (Exception)
            {
                // Any exception in the request, the read or the parse, including an out-of-range
                // model[0], ends here, and nothing else on the page is filled.
                await DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                return;
            }
            // model is only reached here when the try block finished, so model[0] was already read
            // once without error.
            uri = model[0].LinkShare;
            Title = model[0].TypeName;
            if (model[0].Content != null)
            {
                // Content and block rendering use separate containers; this path shows the
                // single-HTML container and hides the block grid.
                stl_webview.IsVisible = true;
                stl_block.IsVisible = false;
                if (Application.Current.Properties.ContainsKey("Font_Size"))
                {
                    // The size is stored as a string ("24" to "30" when set by
                    // ChoiceFont_Activated) and parsed here as a double; without a stored value,
                    // the else branch uses 26.
                    double font_size = Convert.ToDouble(Application.Current.Properties["Font_Size"] as string);
                    HtmlLabelText webView = new HtmlLabelText
                    {
                        Html = model[0].Content,
                        FontFamily = "Roboto",
                        FontSize = font_size,
                        TextColor = Color.Black,
                        FontAttributes = FontAttributes.None,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Start,
                        LineHeight = 1.5,
                    };
                    // Clearing first leaves exactly one HTML label in cell (0,0), whatever the
                    // XAML put there.
                    gridLayout1.Children.Clear();
                    gridLayout1.Children.Add
                        (
                            webView, 0, 0
                        );
                }
                else
                {
                    HtmlLabelText webView = new HtmlLabelText
                    {
                        Html = model[0].Content,
                        FontFamily = "Roboto",
                        FontSize = 26,
                        TextColor = Color.Black,
                        FontAttributes = FontAttributes.None,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Start,
                        LineHeight = 1.5,
                    };
                    gridLayout1.Children.Clear();
                    gridLayout1.Children.Add
                        (
                            webView, 0, 0
                        );
                }
            }
            else
            {
                // Block mode hides the HTML container and both image views, and fills
                // gridLayout_block instead.
                stl_webview.IsVisible = false;
                _image.IsVisible = false;
                _image_cmt.IsVisible = false;
                // The default for blocks is 24, while the HTML path above defaults to 26; a stored
                // value overrides both.
                int font = 24;
                if (Application.Current.Properties.ContainsKey("Font_Size"))
                {
                    // Convert.ToInt32 parses the stored string, for example "28" gives 28; headers
                    // then use 32.
                    font = Convert.ToInt32(Application.Current.Properties["Font_Size"] as string);
                }    
                else
                {
                    font = 24;
                }   
                // Each block gets its own Auto-height row at index i, and its view goes into
                // column 0 of that row. A block whose type matches none of the four checks still
                // adds an empty auto row.
                int count = model[0].Content_block.Count;
                for (int i = 0; i < count; i++)
                {
                    gridLayout_block.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    if (model[0].Content_block[i].type == "header")
                    {
                        // Headers are bold and 4 points larger than paragraphs, for example 24
                        // gives 28.
                        HtmlLabelText webView = new HtmlLabelText
                        {
                            Html = model[0].Content_block[i].data.text,
                            FontFamily = "Roboto",
                            FontSize = font+4,
                            TextColor = Color.Black,
                            FontAttributes = FontAttributes.Bold,
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalTextAlignment = TextAlignment.Start,
                            LineHeight = 1.5,
                        };
                        gridLayout_block.Children.Add
                                (
                                    webView, 0, i
                                );
                    }
                    if (model[0].Content_block[i].type == "paragraph")
                    {
                        HtmlLabelText webView = new HtmlLabelText
                        {
                            Html = model[0].Content_block[i].data.text,
                            FontFamily = "Roboto",
                            FontSize = font,
                            TextColor = Color.Black,
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalTextAlignment = TextAlignment.Start,
                            LineHeight = 1.5,
                        };
                        gridLayout_block.Children.Add
                                (
                                    webView, 0, i
                                );
                    }
                    if (model[0].Content_block[i].type == "image")
                    {
                        // Image URLs in blocks are relative; the base from ConfigConnect.LinkImage
                        // is prefixed both to the Image source and to the AspectRatioContainer's
                        // ImageToSize.
                        string linkImage = ConfigConnect.LinkImage();
                        Image img = new Image
                        {
                            Source = linkImage + model[0].Content_block[i].data.url,
                        };
                        // The image sits in a fill-and-expand stack with its caption under it at a
                        // fixed size of 18, independent of the font setting.
                        gridLayout_block.Children.Add(
                                        new StackLayout
                                        {
                                            Children =
                                            {
                                                new StackLayout
                                                {
                                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                                    Children =
                                                    {
                                                        new AspectRatioContainer{ImageToSize = linkImage + model[0].Content_block[i].data.url,Content=img }
                                                    }
                                                },
                                                new Label
                                                {
                                                    Text = model[0].Content_block[i].data.caption,
                                                    FontSize = 18,
                                                    FontAttributes = FontAttributes.Italic,
                                                    HorizontalTextAlignment = TextAlignment.Center,
                                                }
                                    }
                                        }, 0, i
                                        );
                    }

                    if (model[0].Content_block[i].type == "video")
                    {
                        string linkImage = ConfigConnect.LinkImage();
                        // An AbsoluteLayout lets the play button sit on top of the poster image.
                        AbsoluteLayout absoluteLayout = new AbsoluteLayout
                        {
                            VerticalOptions=LayoutOptions.FillAndExpand,
                            HorizontalOptions= LayoutOptions.FillAndExpand,
                        };
                        Image img = new Image
                        {
                            Source = linkImage + model[0].Content_block[i].data.poster,
                            HeightRequest = 620,
                            Aspect = Aspect.AspectFill,
                        };
                        // With AbsoluteLayoutFlags.All, the bounds (0,0,1,1) are proportional, so
                        // the poster fills the whole layout.
                        AbsoluteLayout.SetLayoutBounds(img, new Rectangle(0.0, 0.0, 1.0, 1.0));
                        AbsoluteLayout.SetLayoutFlags(img, AbsoluteLayoutFlags.All);
                        ImageButton playButton = new ImageButton
                        {
                            Source = "play.png",
                            BackgroundColor = Color.Transparent,
                        };
                        // With position-only proportional flags, 0.5,0.5 centers the button, and
                        // the -1 width and height let it size itself.
                        AbsoluteLayout.SetLayoutBounds(playButton, new Rectangle(0.5, 0.5, -1, -1));
                        AbsoluteLayout.SetLayoutFlags(playButton, AbsoluteLayoutFlags.PositionProportional);
                        // The URL is copied into a local declared inside the loop, so each handler
                        // keeps its own block's URL; reading Content_block[i] inside the handler
                        // would see the shared loop variable's final value.
                        string link_video = model[0].Content_block[i].data.url;
                        playButton.Clicked += async (s, e) =>
                        {
                            UriVideoSource uri = new UriVideoSource
                            {
                                Uri = link_video.ToString(),
                            };
                            await Navigation.PushAsync(new PlayVideoPage(uri), true);
                        };
                        // Add order sets the z-order: the button is added after the image, so it
                        // draws above it.
                        absoluteLayout.Children.Add(img);
                        absoluteLayout.Children.Add(playButton);
                        gridLayout_block.Children.Add(
                                        new StackLayout
                                        {
                                            Children =
                                            {
                                               new StackLayout
                                                {
                                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                                    Children =
                                                    {
                                                        absoluteLayout
                                                    }
                                                },
                                                new Label
                                                {
                                                    Text = model[0].Content_block[i].data.caption,
                                                    FontSize = 14,
                                                    FontAttributes = FontAttributes.Italic,
                                                    HorizontalTextAlignment = TextAlignment.Center,
                                                },
                                            }
                                        }, 0, i
                                        );
                    }
                }
            }
                // Related items are requested only after the body has been rendered; the result
                // replaces _data and becomes the list's ItemsSource.
                _data = await GetItemsAnotherAsync(DocumentID);
                ListRelated.ItemsSource = _data;
        }
        async void Onclick(object sender, EventArgs e)
        {
            // Shares whatever is in uri at the time of the click, which is empty before loading
            // succeeds.
            await ShareUri(uri);
        }
        public async Task ShareUri(string uri)
        {
            // Xamarin.Essentials opens the platform share sheet with the link and a fixed title.
            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = uri,
                Title = "Chia sẻ bài viết"
            });
        }
        private void ScrollTop_Clicked(object sender, EventArgs e)
        {
            // Scrolls the outer scroll view, animated, until the gohome element is at the top.
            StatusScrollView.ScrollToAsync(gohome, ScrollToPosition.Start, true);
        }
        async void Click_CTTG(object sender, EventArgs e)
        {
            // This handler and the five after it behave the same: if the user confirms, the login
            // page is pushed, and Cancel does nothing. The push is not awaited.
            if (await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn cần đăng nhập để có thể xem được", "OK", "Cancel"))
            {
                var register = new LoginPage();
                Navigation.PushAsync(register);
            }
        }
        async void Click_TBNB(object sender, EventArgs e)
        {
            if (await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn cần đăng nhập để có thể xem được", "OK", "Cancel"))
            {
                var register = new LoginPage();
                Navigation.PushAsync(register);
            }
        }
        async void Click_STBCV(object sender, EventArgs e)
        {
            if (await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn cần đăng nhập để có thể xem được", "OK", "Cancel"))
            {
                var register = new LoginPage();
                Navigation.PushAsync(register);
            }
        }
        async void Click_TTBCV(object sender, EventArgs e)
        {
            if (await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn cần đăng nhập để có thể xem được", "OK", "Cancel"))
            {
                var register = new LoginPage();
                Navigation.PushAsync(register);
            }
        }
        async void Click_HDBCV(object sender, EventArgs e)
        {
            if (await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn cần đăng nhập để có thể xem được", "OK", "Cancel"))
            {
                var register = new LoginPage();
                Navigation.PushAsync(register);
            }
        }
        async void Click_NVTTM(object sender, EventArgs e)
        {
            if (await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn cần đăng nhập để có thể xem được", "OK", "Cancel"))
            {
                var register = new LoginPage();
                Navigation.PushAsync(register);
            }
        }
        async void SendEmail_Clicked(object sender, EventArgs e)
        {
            // Nothing is sent unless the user confirms the prompt.
            if (await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn có muốn gửi phản hồi cho chúng tôi", "OK", "Cancel"))
            {
                var conf = new ConfigConnect();
                // The recipient address comes from ConfigConnect.Email and is converted to a
                // string.
                var data = await conf.Email();
                var emailMessenger = CrossMessaging.Current.EmailMessenger;
                var React = data.ToString();
                var title = "Ý kiến phản hồi";
                // The body puts the shared link, a blank line, a label and then the text the user
                // typed.
                var Describer = "Link bài viết: " + uri + "\r\n" + "\r\n" + "Nội dung phản hồi:" + "\r\n" + "\r\n" + EmailBody.Text;
                if (emailMessenger.CanSendEmail)
                {
                    // Send simple e-mail to single receiver without attachments, CC, or BCC.  
                    emailMessenger.SendEmail(React, title, Describer);
                }
                // The input is cleared after confirmation even when the device cannot send e-mail,
                // so the typed text is then lost.
                EmailBody.Text = "";
            }
        }
        async void ChoiceFont_Activated(object sender, EventArgs e)
        {
            // The result is the chosen label or "Cancel"; any other result matches no case, and
            // nothing changes.
            string action = await DisplayActionSheet("Thay đổi cỡ chữ", "Cancel", null, "Nhỏ", "Trung bình", "Lớn", "Rất lớn");
            switch (action)
            {
                case "Nhỏ":
                    // Each size case follows the same steps: store the size string, save
                    // properties without awaiting, replace MainPage with a fresh NavigationPage
                    // rooted at MenuPage, then push a new DetailHomePage for Id. The push is
                    // needed because sizes are only applied in LoadData.
                    Application.Current.Properties["Font_Size"] = "24";
                    Application.Current.SavePropertiesAsync();
                    var mainPageSmall = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
                    Application.Current.MainPage = mainPageSmall;
                    await mainPageSmall.PushAsync(new DetailHomePage(Id));
                    break;
                case "Trung bình":
                    Application.Current.Properties["Font_Size"] = "26";
                    Application.Current.SavePropertiesAsync();
                    var mainPageMed = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
                    Application.Current.MainPage = mainPageMed;
                    await mainPageMed.PushAsync(new DetailHomePage(Id));
                    break;
                case "Lớn":
                    Application.Current.Properties["Font_Size"] = "28";
                    Application.Current.SavePropertiesAsync();
                    var mainPageLager = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
                    Application.Current.MainPage = mainPageLager;
                    await mainPageLager.PushAsync(new DetailHomePage(Id));
                    break;
                case "Rất lớn":
                    Application.Current.Properties["Font_Size"] = "30";
                    Application.Current.SavePropertiesAsync();
                    var mainPageLagest = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
                    Application.Current.MainPage = mainPageLagest;
                    await mainPageLagest.PushAsync(new DetailHomePage(Id));
                    break;
                case "Cancel":
                    break;
            }
        }
        /// <summary>
        /// Fetches the first page of 10 news items and collects up to four related items into
        /// _data, skipping the current document.
        /// </summary>
        public async Task<List<NewsModel>> GetItemsAnotherAsync(string DocumentID)
        {
            string accessToken =  ConfigConnect.PublicConnect();
            using var httpClient = new HttpClient();
            string requestUri = accessToken + "ApiPublic/GetListNews?PageIndex=" + 1 + "&PageSize=" + 10;
            // BaseAddress is set to the full request URI, and GetAsync is then given the same
            // absolute URI, so that URI is what gets requested.
            httpClient.BaseAddress = new Uri(requestUri);
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            var response = await httpClient.GetAsync(requestUri);
            List<NewsModel> model = JsonConvert.DeserializeObject<List<NewsModel>>(response.Content.ReadAsStringAsync().Result);
            int sl = 0;
            // Scanning starts at index 2, so the first two items are never offered. A match with
            // DocumentID is skipped without being counted.
            for (int i = 2; i < model.Count; i++)
            {
                if (model[i].DocumentID != DocumentID)
                {
                    // Switches the thumbnail URL to the smaller variant by replacing the substring
                    // "t620" with "t230"; URLs without it are left unchanged.
                    model[i].ThumbImage = model[i].ThumbImage.Replace("t620","t230");
                    _data.Add(model[i]);
                    sl++;
                    // sl is checked after the increment, so the loop stops once four items are
                    // added. For example, with 10 items and no match, indices 2 to 5 are taken.
                    if (sl > 3)
                    {
                        break;
                    }
                }
            }
            // Returns a copy of the field, so the caller gets a separate list from the one that
            // was filled.
            return _data.ToList();
        }
        private async void Related_Tapped(object sender, EventArgs e)
        {
            // Connectivity is checked before navigating, so with no connection the user sees an
            // alert and stays on this page.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
            }
            else
            {
                // The tap gesture's command parameter carries the related item's document ID,
                // which opens a new detail page pushed on top of this one.
                var DocumentID = ((TappedEventArgs)e).Parameter.ToString();
                await Navigation.PushAsync(new DetailHomePage(DocumentID));
            }
        }
    }
}
