/*
 * Shows one article fetched from the web API by its id, then lists the other entries of the same
 * response as tappable titles. The constructor stores the id and starts LoadData. LoadData
 * downloads a JSON list of PrimaryModel, binds the first entry to the page header, and renders one
 * entry's HTML into gridLayout1 with a font size taken from app properties. Tapping a title swaps
 * that HTML for the tapped entry's content. ChoiceFont_Activated writes a new size into app
 * properties and rebuilds the navigation stack so a fresh page reads it, while Onclick and
 * ScrollTop_Clicked handle going home and scrolling.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using ElriVia.Controls;
using ElriVia.ViewModels;
using ElriVia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ArticleDetail : ContentPage
	{
        /// <summary>
        /// Article id kept so ChoiceFont_Activated can open a fresh page for the same article; it
        /// stays 0 until the constructor sets it.
        /// </summary>
        int Id = 0;
        public ArticleDetail(int ID)
        {
            // LoadData is async void and is not awaited. It returns to the constructor at its
            // first await, the HTTP request, and the code before that touches no named control.
            LoadData(ID);
            InitializeComponent();
            // Stored as a string in app properties, next to the Article_Confirm count that
            // LoadData writes.
            Application.Current.Properties["Id_Article"] = ID.ToString();
            Id = ID;
        }

        public async void LoadData(int ID)
        {
            // Extra points added to every font size on tablets: 6 there and 0 elsewhere, so a
            // stored size of 20 becomes 26 on a tablet.
            int _fontsize = 0;
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                _fontsize = 6;
            }
            else
            {
                _fontsize = 0;
            }
            string geturl = ConfigConnect.Connect();
            string content = "";
            // The base from ConfigConnect.Connect is joined to the path by plain concatenation, so
            // it needs a trailing slash, and the id is appended to the query string as is.
            string url = geturl + "api/GetArticleDetail?ArticleId=" + ID;
            // The using declaration disposes the client when LoadData finishes, after all its
            // awaits and any early return.
            using var client = new HttpClient();
            client.BaseAddress = new Uri(url);
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            // Items[0] is assumed to exist. An empty array throws an index error, and a null body
            // makes Items null. A failed request or an error status ends here with the alert.
            List<PrimaryModel> Items;
            try
            {
                var response = await client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                content = await response.Content.ReadAsStringAsync();
                Items = JsonConvert.DeserializeObject<List<PrimaryModel>>(content);
            }
            catch (Exception)
            {
                await DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                return;
            }
             var _count = Items.Count;
            // Entry count saved as a string in app properties, including the header entry.
            Application.Current.Properties["Article_Confirm"] = _count.ToString();
            // Isenable, read through the binding context set next, is blank for category 806 and
            // holds the heading text for every other category.
            if (Items[0].Category_ID == 806)
            {
                Items[0].Isenable = "";
            }
            else
            {
                Items[0].Isenable = "NHỮNG BÀI TRONG SỐ NÀY";
            }
            // Items[0] supplies the header fields such as ChannelName; Items[1] onward are the
            // entries listed below the body.
            Mylayout.BindingContext = Items[0];
            // Font_Size is written by ChoiceFont_Activated; without it, the else branch repeats
            // this layout with a fixed size of 18.
            if (Application.Current.Properties.ContainsKey("Font_Size"))
            {
                var font = Application.Current.Properties["Font_Size"] as string;
                var size = Convert.ToDouble(font);
                int bodyIndex = 0;
                // The first body shown is Items[1] when there are entries after the header,
                // otherwise the header's own Content.
                if (Items.Count > 1)
                {
                    bodyIndex = 1;
                }
                else
                {
                    bodyIndex = 0;
                }
                var htmlLabel = new HtmlLabelText
                {
                    Html = Items[bodyIndex].Content,
                    FontFamily = "Roboto",
                    FontSize = size + _fontsize,
                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.None,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Start,
                    LineHeight = 1.5,
                };
                // Body HTML goes in cell 0,0 of gridLayout1, where taps later replace it.
                gridLayout1.Children.Add(htmlLabel, 0, 0);
                // The failure path returns before reaching this, so the loading indicator is
                // switched off only after a successful load.
                activity.IsEnabled = false;
                activity.IsRunning = false;
                activity.IsVisible = false;
                Title = Items[0].ChannelName;

                gridLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
              
                // k indexes Items from 1 while i is the grid row from 0, so row i always shows
                // Items[i + 1]. The break stops the loop after Items.Count - 1 labels.
                int k = 1;
                for (int i = 0; i < _count; i++)
                {
                    if (k >= Items.Count)
                    {
                        break;
                    }
                    else
                    {
                        

                        PrimaryModel _item = Items[k];
                        k++;

                        // A null Title would throw here. CRLF pairs are removed so each title
                        // stays on one line.
                        Label lbl = new Label { Text = _item.Title.Replace("\r\n", "") };
                        lbl.VerticalOptions = LayoutOptions.StartAndExpand;
                        lbl.HorizontalOptions = LayoutOptions.StartAndExpand;
                        lbl.FontSize = size + _fontsize;
                        lbl.FontAttributes = FontAttributes.Bold;
                        lbl.FontFamily = "Times New Roman";
                        lbl.TextColor = Color.DarkBlue;
                        // With four items, labels for Items[1], Items[2] and Items[3] go into rows
                        // 0, 1 and 2 of gridLayout.
                        gridLayout.Children.Add(lbl, 0, i);
                        var tapGestureRecognizer = new TapGestureRecognizer();
                        tapGestureRecognizer.Tapped += (s, e) =>
                        {

                            // The label's row plus one maps back to its item, so tapping the label
                            // in row 2 shows Items[3].
                            var _position = (int)((Label)s).GetValue(Grid.RowProperty)+1;
                            // Setting -1 clears any explicit height so gridLayout1 can size itself
                            // to the new body.
                            gridLayout1.HeightRequest = -1;
                            var htmlLabel1 = new HtmlLabelText
                            {
                                Html = Items[_position].Content,
                                FontFamily = "Roboto",
                                FontSize = size + _fontsize,
                                TextColor = Color.Black,
                                FontAttributes = FontAttributes.None,
                                HorizontalTextAlignment = TextAlignment.Start,
                                VerticalTextAlignment = TextAlignment.Start,
                                LineHeight = 1.5,
                            };
                            // Clearing first leaves only the newly tapped body in the cell.
                            gridLayout1.Children.Clear();
                            gridLayout1.Children.Add(htmlLabel1, 0, 0);
                            // lbl is the label captured from this iteration, so only the tapped
                            // title turns gray, and it stays gray for the life of the page.
                            lbl.TextColor= Color.Gray;
                             // Scrolls so the start of the new body is in view, with animation.
                             StatusScrollView.ScrollToAsync(gridLayout1, ScrollToPosition.Start, true);
                            
                          
                          
                        };
                        lbl.GestureRecognizers.Add(tapGestureRecognizer);
                    }

                }

            }
            else
            {
                
                int _size = 18;
                int bodyIndex = 0;
                if (Items.Count > 1)
                {
                    bodyIndex = 1;
                }
                else
                {
                    bodyIndex = 0;
                }
                var htmlLabel = new HtmlLabelText
                {
                    Html = Items[bodyIndex].Content,
                    FontFamily = "Roboto",
                    FontSize = _size + _fontsize,
                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.None,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Start,
                    LineHeight = 1.5,
                };
                gridLayout1.Children.Add(htmlLabel, 0, 0);
                activity.IsEnabled = false;
                activity.IsRunning = false;
                activity.IsVisible = false;
                Title = Items[0].ChannelName;

                    // One row definition with default height; further label rows come from
                    // Children.Add with row index i.
                    gridLayout.RowDefinitions.Add(new RowDefinition { });
                int k = 1;
                for (int i = 0; i < _count; i++)
                {
                    if (k >= Items.Count)
                    {
                        break;
                    }
                    else
                    {
                        

                        PrimaryModel _item = Items[k];
                        k++;

                        Label lbl = new Label { Text = _item.Title.Replace("\r\n", "") };
                        lbl.VerticalOptions = LayoutOptions.StartAndExpand;
                        lbl.HorizontalOptions = LayoutOptions.StartAndExpand;
                        lbl.FontSize = 18 + _fontsize;
                        lbl.FontAttributes = FontAttributes.Bold;
                        lbl.FontFamily = "Times New Roman";
                        lbl.TextColor = Color.DarkBlue;
                        gridLayout.Children.Add(lbl, 0, i);
                        var tapGestureRecognizer = new TapGestureRecognizer();
                        tapGestureRecognizer.Tapped += (s, e) =>
                        {
                            var _position = (int)((Label)s).GetValue(Grid.RowProperty)+1;
                            gridLayout1.HeightRequest = -1;
                            var htmlLabel1 = new HtmlLabelText
                            {
                                Html = Items[_position].Content,
                                FontFamily = "Roboto",
                                FontSize = _size + _fontsize,
                                TextColor = Color.Black,
                                FontAttributes = FontAttributes.None,
                                HorizontalTextAlignment = TextAlignment.Start,
                                VerticalTextAlignment = TextAlignment.Start,
                                LineHeight = 1.5,
                            };
                            gridLayout1.Children.Clear();
                            gridLayout1.Children.Add(htmlLabel1, 0, 0);
                            lbl.TextColor= Color.Gray;
                             StatusScrollView .ScrollToAsync(gridLayout1, ScrollToPosition.Start, true);

                        };
                        lbl.GestureRecognizers.Add(tapGestureRecognizer);
                    }

                }
            }
        }



        /// <summary>
        /// Scrolls until the end of gridLayout, the list of titles, is in view.
        /// </summary>
        void ScrollTop_Clicked(object sender, EventArgs e)
        {
            StatusScrollView.ScrollToAsync(gridLayout, ScrollToPosition.End, true);
        }

        /// <summary>
        /// Asks for confirmation, then pushes a new MenuPage onto the current navigation stack.
        /// Cancel leaves the page as it is.
        /// </summary>
        async void Onclick(object sender, System.EventArgs e)
        {
            var answer = await DisplayAlert("Thông báo", "Bạn có muốn về trang chủ", "Ok", "Cancel");
            if (answer)
            {
                await Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
            }

         
        }

        /// <summary>
        /// Each size choice saves Font_Size, replaces MainPage with a new navigation stack rooted
        /// at MenuPage, and pushes a new ArticleDetail for Id, so LoadData runs again with the new
        /// size. Cancel, or a dismissed sheet returning null, matches no size and changes nothing.
        /// </summary>
        async void ChoiceFont_Activated(System.Object sender, System.EventArgs e)
        {
            var answer = await DisplayActionSheet("Thay đổi cỡ chữ", "Cancel", null, "Nhỏ", "Trung bình", "Lớn", "Rất lớn");
            switch (answer)
            {
                case "Nhỏ":
                    Application.Current.Properties["Font_Size"] = "18";
                    Application.Current.SavePropertiesAsync();
                    {
                        var myPage = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
                        Application.Current.MainPage = myPage;
                        await myPage.PushAsync(new ArticleDetail(Id));
                    }
                    break;
                case "Trung bình":
                    Application.Current.Properties["Font_Size"] = "20";
                    Application.Current.SavePropertiesAsync();
                    {
                        var myPage = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
                        Application.Current.MainPage = myPage;
                        await myPage.PushAsync(new ArticleDetail(Id));
                    }
                    break;
                case "Lớn":
                    Application.Current.Properties["Font_Size"] = "22";
                    Application.Current.SavePropertiesAsync();
                    {
                        var myPage = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
                        Application.Current.MainPage = myPage;
                        await myPage.PushAsync(new ArticleDetail(Id));
                    }
                    break;
                case "Rất lớn":
                    Application.Current.Properties["Font_Size"] = "24";
                    Application.Current.SavePropertiesAsync();
                    {
                        var myPage = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
                        Application.Current.MainPage = myPage;
                        await myPage.PushAsync(new ArticleDetail(Id));
                    }
                    break;
                case "Cancel":
                    break;
            }
        }

        /// <summary>
        /// Nested WebView subclass with an empty constructor; in this code it adds nothing to
        /// WebView.
        /// </summary>
        public class AutoWebView : WebView
        {
            public AutoWebView()
            {

            }
        }
       
    }
}
