/*
 * Shows one public document fetched by its ID, followed by up to four other news items as related
 * links. The constructor starts LoadData without awaiting it, so the page appears first and fills
 * in when the response arrives. LoadData binds the first returned item to the layout. It then
 * renders the body one of two ways: as a single HTML label when Content is set, or as one grid row
 * per Content_block entry when it is null. After that it fills the related list through
 * GetItemsAnotherAsync. The saved share link in uri is reused by sharing and by the feedback
 * email. The font size is read from the "Font_Size" application property, which
 * ChoiceFont_Activated writes as a string and then rebuilds the page so the new size takes effect.
 */
using FluentValidation.Results;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.Helpers;
using ElriVia.Models;
using ElriVia.ViewModels;
using ElriVia.Views;
using ElriVia.ViewsNews;
using Xam.Forms.VideoPlayer;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.PagePublic
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailHomePage : ContentPage
    {
        public ObservableCollection<NewsModel> ListNews { get; set; }
        /// <summary>
        /// Set from the loaded item's LinkShare once LoadData succeeds; Onclick and
        /// SendEmail_Clicked read it.
        /// </summary>
        string uri = "";
        /// <summary>
        /// Kept so ChoiceFont_Activated can open a fresh page for the same document.
        /// </summary>
        string Id;
        /// <summary>
        /// Related items gathered by GetItemsAnotherAsync, which appends to this field rather than
        /// to a local list.
        /// </summary>
        List<NewsModel> _data = new List<NewsModel>();
        public DetailHomePage(string ID)
        {
            InitializeComponent();
            Id = ID;
            // LoadData is async void, so the constructor returns before any network work finishes
            // and its errors never reach the caller.
            LoadData(ID);
        }
        /// <summary>
        /// The detail request and all body rendering happen here, in this order: fetch, bind, share
        /// link and title, body, then related news.
        /// </summary>
        public async void LoadData(string DocumentID)
        {
            string Connect = ConfigConnect.PublicConnect();
            using var client = new HttpClient();
            var urlFind = Connect + "ApiPublic/GetDetailDocument?DocumentID=" + DocumentID;

            List<NewsModel> model;
            try
            {
                var response = await client.GetAsync(urlFind);
                // Blocking on Result is inside the try, so a failed body read also ends in the
                // alert below.
                string responseStr = response.Content.ReadAsStringAsync().Result;
                model = JsonConvert.DeserializeObject<List<NewsModel>>(responseStr);
                // Only the first element of the response is used. Title, share link, bindings and
                // body all come from model[0], so a failed request, an error body or an empty
                // array ends here with the alert.
                Mylayout.BindingContext = model[0];
            }
            catch (Exception)
            {
                // Every exception gives the same connection alert, including a malformed response
                // or an empty array.
                await DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                // Returning here also skips the related-news load at the end.
                return;
            }
            uri = model[0].LinkShare;
            Title = model[0].TypeName;

            // A non-null Content means the body is one HTML string; otherwise the structured
            // Content_block list is rendered.
            if(model[0].Content != null)
            {
                stl_webview.IsVisible = true;
                stl_block.IsVisible = false;
                if (Application.Current.Properties.ContainsKey("Font_Size"))
                {
                    // The property holds strings such as "20" (see ChoiceFont_Activated), so "20"
                    // converts to 20.0 here.
                    double fontSize = Convert.ToDouble(Application.Current.Properties["Font_Size"] as string);
                    HtmlLabelText lb = new HtmlLabelText
                    {
                        Html = model[0].Content,
                        FontFamily = "Roboto",
                        FontSize = fontSize,
                        TextColor = Color.Black,
                        FontAttributes = FontAttributes.None,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Start,
                        LineHeight = 1.4,
                    };
                    gridLayout1.Children.Add(lb, 0, 0);
                }
                else
                {
                    // Same label as above but at 18, the size the "Nhỏ" choice stores, used when
                    // no size was ever saved.
                    HtmlLabelText lb = new HtmlLabelText
                    {
                        Html = model[0].Content,
                        FontFamily = "Roboto",
                        FontSize = 18,
                        TextColor = Color.Black,
                        FontAttributes = FontAttributes.None,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Start,
                        LineHeight = 1.4,
                    };
                    gridLayout1.Children.Add(lb, 0, 0);
                }
            }
            else
            {
                stl_webview.IsVisible = false;
                _image.IsVisible = false;
                _image_cmt.IsVisible = false;
                // Integer here because the header adds 4 to it; a saved "22" gives paragraphs 22
                // and headers 26.
                int fontSize = 18;
                if (Application.Current.Properties.ContainsKey("Font_Size"))
                {
                    fontSize = Convert.ToInt32(Application.Current.Properties["Font_Size"] as string);
                }
                else
                {
                    fontSize = 18;
                }
                // Each block index i becomes grid row i, so blocks keep the server's order.
                int count = model[0].Content_block.Count;
                for (int i = 0; i < count; i++)
                {
                    // A row is added for every block, whatever its type; a block whose type
                    // matches none of the four checks leaves an empty auto-height row.
                    gridLayout_block.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    // Type strings are compared exactly, so "Header" or "HEADER" would not match.
                    if (model[0].Content_block[i].type == "header")
                    {
                        HtmlLabelText header = new HtmlLabelText
                        {
                            Html = model[0].Content_block[i].data.text,
                            FontFamily = "Roboto",
                            FontSize = fontSize+4,
                            TextColor = Color.Black,
                            FontAttributes = FontAttributes.Bold,
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalTextAlignment = TextAlignment.Start,
                            LineHeight = 1.5,
                        };
                        gridLayout_block.Children.Add(header, 0, i);
                    }
                    if (model[0].Content_block[i].type == "paragraph")
                    {

                        HtmlLabelText paragraph = new HtmlLabelText
                        {
                            Html = model[0].Content_block[i].data.text,
                            FontFamily = "Roboto",
                            FontSize = fontSize,
                            TextColor = Color.Black,
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalTextAlignment = TextAlignment.Start,
                            LineHeight = 1.5,
                        };
                        gridLayout_block.Children.Add(paragraph, 0, i);
                    }
                    if (model[0].Content_block[i].type == "image")
                    {
                        // Image blocks carry a relative path; the LinkImage prefix turns it into
                        // the full address.
                        string Connectimg = ConfigConnect.LinkImage();
                        var imageImage = new Image
                        {
                            Source =Connectimg + model[0].Content_block[i].data.url
                        };
                        gridLayout_block.Children.Add(new StackLayout
                        {
                            Children = {
                           new   StackLayout
                                {
                                    // The same full URL is given both to the container and to the
                                    // image it wraps.
                                    Children = { new AspectRatioContainer {
                                ImageToSize = Connectimg+model[0].Content_block[i].data.url,
                                Content = imageImage } },
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    HorizontalOptions = LayoutOptions.FillAndExpand
                                },
                                new Label {
                                Text = model[0].Content_block[i].data.caption,
                                FontSize = 14,
                                FontAttributes = FontAttributes.Italic,
                                HorizontalTextAlignment =TextAlignment.Center
                            }
                    }
                        }, 0, i);

                    }
                    // A video block shows its poster with a play button; playback opens on a
                    // separate page.
                    if (model[0].Content_block[i].type == "video")
                    {
                        // The poster path uses the image prefix, while the video url is passed to
                        // the player as it stands.
                        string ConnectVideo = ConfigConnect.LinkImage();
                        var absoluteLayout = new AbsoluteLayout
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand
                        };
                        var imageThumb = new Image
                        {
                            Source = ConnectVideo+model[0].Content_block[i].data.poster,
                            HeightRequest = 240,
                            Aspect = Aspect.AspectFill,
                        };
                        // Proportional bounds (0,0,1,1) with all flags make the poster fill the
                        // whole absolute layout.
                        AbsoluteLayout.SetLayoutBounds(imageThumb, new Rectangle(0, 0, 1, 1));
                        AbsoluteLayout.SetLayoutFlags(imageThumb, AbsoluteLayoutFlags.All);
                        var imagePlays = new ImageButton()
                        {
                            Source = "play.png",
                            BackgroundColor = Color.Transparent
                        };
                        // Position 0.5,0.5 centres the button, and -1 width and height let it size
                        // itself to its image.
                        AbsoluteLayout.SetLayoutBounds(imagePlays, new Rectangle(0.5, 0.5, -1, -1));
                        AbsoluteLayout.SetLayoutFlags(imagePlays, AbsoluteLayoutFlags.PositionProportional);
                        // Copied into a local because the loop variable i is shared by every
                        // iteration; a handler that read Content_block[i] when clicked would see i
                        // equal to count.
                        var link_video = model[0].Content_block[i].data.url;
                        imagePlays.Clicked += async (s, e) =>
                        {
                            var ps = new UriVideoSource()
                            {
                                Uri = link_video.ToString()
                            };
                            var PlayVideoPage = new PlayVideoPage(ps);
                            await Navigation.PushAsync(PlayVideoPage, true);
                        };
                        absoluteLayout.Children.Add(imageThumb);
                        absoluteLayout.Children.Add(imagePlays);
                        gridLayout_block.Children.Add( new StackLayout
                        {
                            Children = {
                           new   StackLayout
                                {
                                    Children = { absoluteLayout},
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    HorizontalOptions = LayoutOptions.FillAndExpand
                                },
                                new Label {
                                Text = model[0].Content_block[i].data.caption,
                                FontSize = 14,
                                FontAttributes = FontAttributes.Italic,
                                HorizontalTextAlignment =TextAlignment.Center
                }
                    }
                        }, 0, i);
                
                    }
                }
            }
            
            // Related news loads only after the detail load succeeds, and its result replaces the
            // field it was built from.
            _data = await GetItemsAnotherAsync(DocumentID);
            ListRelated.ItemsSource = _data;
        }
        async void Onclick(object sender, EventArgs e)
        {
            // Shares whatever uri holds at click time, so a tap before loading finishes shares no
            // article link.
            await ShareUri(uri);
        }
        public async Task ShareUri(string uri)
        {
            // Opens the platform share sheet with the article link and a fixed title.
            await Xamarin.Essentials.Share.RequestAsync(new ShareTextRequest
            {
                Uri = uri,
                Title = "Chia sẻ bài viết"
            });
        }
        private void ScrollTop_Clicked(object sender, EventArgs e)
        {
            // Scrolls so the gohome element sits at the top, animated; the task is not awaited.
            StatusScrollView.ScrollToAsync(gohome, ScrollToPosition.Start, true);
        }
        /// <summary>
        /// The tapped item's gesture parameter carries the document ID, which opens another detail
        /// page on top of this one.
        /// </summary>
        private async void ListRelated_Tapped(object sender, EventArgs e)
        {
            // Connectivity is checked before navigating, because the new page loads its content
            // over the network at once.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
            }
            else
            {
                // Assumes the event comes from a tap gesture; other event argument types would
                // fail this cast.
                string str = ((TappedEventArgs)e).Parameter.ToString();
                await Navigation.PushAsync(new DetailHomePage(str));
            }
        }

        /// <summary>
        /// Asks the user to log in; choosing OK pushes the login page, Cancel does nothing.
        /// PushAsync is not awaited.
        /// </summary>
        async void Click_CTTG(object s, EventArgs e)
        {
            var msg = await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn cần đăng nhập để có thể xem được", "OK", "Cancel");
            if (msg)
            {
                LoginPage login = new LoginPage();
                Navigation.PushAsync(login);
            };

        }
        /// <summary>
        /// Same login prompt and navigation as Click_CTTG.
        /// </summary>
        async void Click_TBNB(object s, EventArgs e)
        {
            var msg = await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn cần đăng nhập để có thể xem được", "OK", "Cancel");
            if (msg)
            {
                LoginPage login = new LoginPage();
                Navigation.PushAsync(login);
            };

        }
        /// <summary>
        /// Same login prompt and navigation as Click_CTTG.
        /// </summary>
        async void Click_STBCV(object s, EventArgs e)
        {
            var msg = await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn cần đăng nhập để có thể xem được", "OK", "Cancel");
            if (msg)
            {
                LoginPage login = new LoginPage();
                Navigation.PushAsync(login);
            };

        }
        /// <summary>
        /// Same login prompt and navigation as Click_CTTG.
        /// </summary>
        async void Click_TTBCV(object s, EventArgs e)
        {
            var msg = await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn cần đăng nhập để có thể xem được", "OK", "Cancel");
            if (msg)
            {
                LoginPage login = new LoginPage();
                Navigation.PushAsync(login);
            };

        }
        /// <summary>
        /// Same login prompt and navigation as Click_CTTG.
        /// </summary>
        async void Click_HDBCV(object s, EventArgs e)
        {
            var msg = await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn cần đăng nhập để có thể xem được", "OK", "Cancel");
            if (msg)
            {
                LoginPage login = new LoginPage();
                Navigation.PushAsync(login);
            };

        }
        /// <summary>
        /// Same login prompt and navigation as Click_CTTG.
        /// </summary>
        async void Click_NVTTM(object s, EventArgs e)
        {
            var msg = await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn cần đăng nhập để có thể xem được", "OK", "Cancel");
            if (msg)
            {
                LoginPage login = new LoginPage();
                Navigation.PushAsync(login);
            };

        }
        /// <summary>
        /// After the user confirms, builds a feedback email to an address fetched from
        /// ConfigConnect, with the article link and the typed text separated by blank lines.
        /// </summary>
        private async void SendEmail_Clicked(object sender, EventArgs e)
        {
            var msg = await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn có muốn gửi phản hồi cho chúng tôi", "OK", "Cancel");
            if (msg)
            {
                ConfigConnect list = new ConfigConnect();
                string email = await list.Email();
                var messager = CrossMessaging.Current.EmailMessenger;
                var subject = "Ý kiến phản hồi";
                var to = email.ToString();
                var body = "Link bài viết: " + uri + "\r\n\r\nNội dung phản hồi:\r\n\r\n" + EmailBody.Text;
                // The email is only sent when the device can send mail, but the typed text is
                // cleared either way once the user confirmed.
                if(messager.CanSendEmail)
                {
                    messager.SendEmail(to, subject, body);
                }
                EmailBody.Text = "";
            };
        }
        /// <summary>
        /// Maps the four choices to "18", "20", "22" and "24" and stores them as strings, since
        /// LoadData reads the property with "as string".
        /// </summary>
        private async void ChoiceFont_Activated(object sender, EventArgs e)
        {
            string click = await DisplayActionSheet("Thay đổi cỡ chữ", "Cancel", null,"Nhỏ","Trung bình","Lớn","Rất lớn");
            // A result that matches no case, such as null from dismissing the sheet, changes
            // nothing.
            switch(click)
            {
                case "Nhỏ":
                    {
                        Application.Current.Properties["Font_Size"] = "18";
                        // The save is not awaited; the in-memory property is already set, and the
                        // rebuilt page reads that value.
                        Application.Current.SavePropertiesAsync();
                        // Labels get a fixed size when built, so the whole stack is replaced with
                        // the menu plus a fresh page for the same document to apply the new size;
                        // the previous back stack is dropped.
                        var nav = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
                        Application.Current.MainPage = nav;
                        await nav.PushAsync(new DetailHomePage(Id));
                        break;
                    }
                case "Trung bình":
                    {
                        Application.Current.Properties["Font_Size"] = "20";
                        Application.Current.SavePropertiesAsync();
                        var nav = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
                        Application.Current.MainPage = nav;
                        await nav.PushAsync(new DetailHomePage(Id));
                        break;
                    }
                case "Lớn":
                    {
                        Application.Current.Properties["Font_Size"] = "22";
                        Application.Current.SavePropertiesAsync();
                        var nav = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
                        Application.Current.MainPage = nav;
                        await nav.PushAsync(new DetailHomePage(Id));
                        break;
                    }
                case "Rất lớn":
                    {
                        Application.Current.Properties["Font_Size"] = "24";
                        Application.Current.SavePropertiesAsync();
                        var nav = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
                        Application.Current.MainPage = nav;
                        await nav.PushAsync(new DetailHomePage(Id));
                        break;
                    }
                case "Cancel":break;
            }
        }
        /// <summary>
        /// Fetches the first eight items of the general news list and keeps up to four of them,
        /// skipping the first two and the current document.
        /// </summary>
        public async Task<List<NewsModel>> GetItemsAnotherAsync(string DocumentID)
        {
            string Connect = ConfigConnect.PublicConnect();
            using var client = new HttpClient();
            // DocumentID plays no part in the request; it is used only to filter the returned
            // items.
            var urlFind = Connect + "ApiPublic/GetListNews?PageIndex=" + 1+ "&PageSize=" + 8;
            client.BaseAddress = new Uri(urlFind);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            var response = await client.GetAsync(urlFind);
            string responseStr = response.Content.ReadAsStringAsync().Result;
            List<NewsModel> lstNewsModel = JsonConvert.DeserializeObject<List<NewsModel>>(responseStr);
            int c = 0;
            // Starting at index 2 skips the first two items. With eight items and no match,
            // indexes 2 to 5 are added and the loop stops when c reaches 4.
            for (int i = 2; i < lstNewsModel.Count; i++)
            {
                if (lstNewsModel[i].DocumentID != DocumentID)
                {
                    _data.Add(lstNewsModel[i]);
                    c++;
                    // The check runs after incrementing, so the break comes on the fourth
                    // addition.
                    if (c > 3)
                    {
                        break;
                    };
                }
            }
            // Returns a new copy of the field. LoadData assigns it back, so the field then holds
            // this copy.
            return _data.ToList<NewsModel>();
        }
    }
}
