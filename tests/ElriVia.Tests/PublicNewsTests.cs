/*
 * Drives the app's public screens on phone and tablet hosts against the shared server: home groups
 * and carousel, drawer pages, category paging, article bodies in the stored font size, video,
 * guide, contact and feedback popups, settings and the data refresh. Each test starts a host, taps
 * or types by text found in the screen dump, and checks the next dump, the host's output lines for
 * outside actions such as sharing, dialling or mail, and app properties read through Invoke.
 * Out-of-reach steps record the error count through GoOutOfReach and then check that the failure
 * only alerted, with no new error.
 */
using System.Text.Json.Nodes;
using ElriViaHost;
using Xamarin.Forms;
using Xunit;

namespace ElriVia.Tests
{
    public class PublicNewsTests : JobTest
    {
        public PublicNewsTests(Server server) : base(server) { }

        /// <summary>Opens a drawer group, then (if given) one of its children.</summary>
        static string Drawer(Host host, string group, string child = null)
        {
            host.Do("drawer");
            host.WaitFor("Cài đặt");
            var screen = Tap(host, group);
            return child == null ? screen : Tap(host, child);
        }

        [Fact]
        public void PhoneHomeShowsTheGroupsAndOpensWhatIsTapped()
        {
            var host = Start();
            // The home list starts at one page of eight rows under a carousel of five hot news.
            var home = host.WaitFor("list (8 rows)");
            Assert.Contains("carousel (5 items", home);
            foreach (var title in new[] { "THỜI SỰ", "KINH TẾ", "VĂN HÓA", "THỂ THAO", "CÔNG NGHỆ", "CHỦ ĐỀ", "VIDEO", "ads/1.png" })
                Assert.Contains(title, home);
            Assert.Contains("list (8 rows)", home);

            // Tapping a list row opens its article with the title at label size 30.
            host.Do($"tap {Find(home, "row 8")}");
            Assert.Contains("label(30): Thời sự: Khởi nghiệp - bản tin số 8", host.WaitFor("label(30): Thời sự: Khởi nghiệp - bản tin số 8"));
            host.Do("back");
            // Tapping a carousel image opens that news item's article.
            Tap(host, "t620/1001.png");
            Assert.Contains("label(30): Thời sự: Ngân hàng số - bản tin số 1", host.WaitFor("label(30): Thời sự: Ngân hàng số - bản tin số 1"));
            host.Do("back");
            Tap(host, "label(20): KINH TẾ");
            Assert.Contains("== KINH TẾ", host.WaitFor("== KINH TẾ"));
            host.Do("back");
            // Tapping the second ad hands its link to the launcher, as the host output shows.
            Tap(host, "ads/2.png");
            Assert.Contains("[launcher] https://ads.elrivia.example/ung-dung", host.Output);

            // Pulls to refresh keep one slide timer, which moves the hot news once in five seconds.
            var list = Find(host.Show(), "list (");
            host.Do($"refresh {list}");
            host.Do($"refresh {list}");
            // The carousel is reached through the last page on the app stack: its Detail
            // navigation page's current page holds the view named carouselView.
            var carousel = host.Invoke(() => ((NavigationPage)((MasterDetailPage)host.App.MainPage.Navigation.NavigationStack.Last()).Detail).CurrentPage.FindByName<CarouselView>("carouselView"));
            var moves = 0;
            // Counts Position changes only; the handler is attached on the UI thread through
            // Invoke.
            host.Invoke(() => { carousel.PropertyChanged += (_, e) => moves += e.PropertyName == "Position" ? 1 : 0; return 0; });
            host.Do("wait 5.5");
            // Over 5.5 seconds a single five-second timer moves the carousel once, and a tick
            // landing at the edge allows two.
            Assert.InRange(moves, 1, 2);

            // A video group without items shows no video, and a server out of reach gives the alert.
            using var noVideo = Server.WithData(json =>
            {
                var data = JsonNode.Parse(json)!;
                // Empties the item list of group 101 in this server's copy of the data, leaving
                // the other groups as they are.
                data["groups"]!.AsArray().First(g => (int)g!["GroupID"]! == 101)!["_ListNews"] = new JsonArray();
                return data.ToJsonString();
            });
            Environment.SetEnvironmentVariable("ELRIVIA_SERVER", noVideo.Url);
            var errors = host.Errors.Count;
            host.Do($"refresh {list}");
            // The refresh against the server with the empty group must add no error, so the count
            // GoOutOfReach hands back equals the one taken before.
            Assert.Equal(errors, GoOutOfReach(host));
            host.Do($"refresh {list}");
            AlertOutOfReach(host);
            Assert.Equal(errors, host.Errors.Count);
        }

        [Fact]
        public void TabletHomeOpensTheTabletPages()
        {
            var host = Start(tablet: true);
            // The tablet home shows the same eight rows with group labels at 26 and news titles at
            // 32.
            var home = host.WaitFor("list (8 rows)");
            Assert.Contains("label(26): CÔNG NGHỆ", home);
            Assert.Contains("label(32): Thời sự: Ngân hàng số - bản tin số 1", home);
            Assert.Contains("list (8 rows)", home);
            // The tablet article writes its HTML body at 26 and lists ten related rows' worth.
            Tap(host, "t620/1001.png");
            Assert.Contains("label(26): Nội dung ngân hàng số", host.WaitFor("label(26): Nội dung ngân hàng số"));
            host.Do("back");
            var list = Tap(host, "label(26): VĂN HÓA");
            Assert.Contains("== VĂN HÓA", list);
            Assert.Contains("Văn hóa: Cảng biển - bản tin số 4", list);
            // Once out of reach, opening a category item alerts without adding an error.
            var errors = GoOutOfReach(host);
            Tap(host, "Văn hóa: Cảng biển - bản tin số 4");
            AlertOutOfReach(host);
            Assert.Equal(errors, host.Errors.Count);
        }

        [Fact]
        public void DrawerGroupsOpenTheirPages()
        {
            var host = Start();
            // Opening a drawer group shows that group's category page.
            var category = Drawer(host, "label(17): Thời sự");
            Assert.Contains("== Thời sự", category);
            host.Do("back");
            host.Do("drawer");
            // Reopening the drawer shows the group's child entry.
            Assert.Contains("+ Trong nước", host.WaitFor("+ Trong nước"));
            Tap(host, "Hướng dẫn sử dụng");
            Assert.Contains("button: Về trang chủ", host.WaitFor("button: Về trang chủ"));
            host.Do("back");
            var home = Drawer(host, "Trang chủ");
            Assert.Contains("== TIN THỜI SỰ", home);
            // After the category, guide and home were all opened from the drawer, the app-level
            // stack still holds two pages.
            Assert.Equal(2, host.Invoke(() => host.App.MainPage.Navigation.NavigationStack.Count));
        }

        [Fact]
        public void CategoryListPagesByEightAndRefreshes()
        {
            var host = Start();
            Drawer(host, "label(17): Thời sự");
            // The category list starts with one page of eight rows.
            var list = host.WaitFor("list (8 rows)");
            Assert.Contains("list (8 rows)", list);
            host.Do($"more {Find(list, "list (")}");
            // The second page brings four more, so the list ends at 12.
            Assert.Contains("list (12 rows)", host.WaitFor("list (12 rows)"));
            // A short last page marks the end, so scrolling again asks for nothing more.
            Assert.Contains("list (12 rows)", host.Do($"more {Find(list, "list (")}"));
            host.Do($"refresh {Find(list, "list (")}");
            // Refreshing drops back to the first page of eight.
            Assert.Contains("list (8 rows)", host.WaitFor("list (8 rows)"));
            Tap(host, "Giáo dục nghề - bản tin số 5");
            Assert.Contains("label(30): Thời sự: Giáo dục nghề - bản tin số 5", host.WaitFor("label(30): Thời sự: Giáo dục nghề - bản tin số 5"));
        }

        [Fact]
        public void ArticlesShowTheirBodyInTheChosenSizeAndShareAndSendFeedback()
        {
            var host = Start();
            // Storing the size before opening the article makes its body use 22.
            host.Invoke(() => host.App.Properties["Font_Size"] = "22");
            Tap(host, "label(17): Thời sự: Ngân hàng số - bản tin số 1");
            // Waiting for the last related title means the whole article, with its related list,
            // is drawn.
            var html = host.WaitFor("label(17): Thời sự: Nông nghiệp sạch - bản tin số 6");
            Assert.Contains("label(22): Nội dung ngân hàng số trong chuyên mục Thời sự. Đoạn thứ hai của bản tin số 1.", html);
            Assert.Contains("image: http://127.0.0.1", html);
            Assert.Contains("Ảnh minh họa: Ngân hàng số", html);
            // Counting the pieces split off around "label(17): " finds four related titles at the
            // base size, the body being at the stored size.
            Assert.Equal(4, html.Split("label(17): ").Length - 1);
            host.Do("back");

            Tap(host, "label(17): Thời sự: Điện mặt trời - bản tin số 2");
            // The second article is laid out in blocks: a heading at 26, text at the stored 22, a
            // block image with its caption, and a poster.
            var blocks = host.WaitFor("poster/1002.png");
            Assert.Contains("label(26): Điện mặt trời: những điểm chính", blocks);
            Assert.Contains("label(22): Bản tin thời sự số 2 trình bày theo từng khối.", blocks);
            Assert.Contains("images/news/block/1002.png", blocks);
            Assert.Contains("Hình ảnh về điện mặt trời", blocks);
            Assert.Contains("images/news/poster/1002.png", blocks);
            // The caption used by the HTML-bodied article does not appear in the block layout.
            Assert.DoesNotContain("Ảnh minh họa", blocks);

            // The toolbar item named Home shares the article's link, as the share line in the
            // output shows.
            Tap(host, "toolbar: Home");
            Assert.Contains("[share] Chia sẻ bài viết: https://news.elrivia.example/bai-viet/1002", host.Output);
            // The typed comment goes into the article's feedback editor, and GỬI sends it after
            // the OK answer.
            host.Do($"type {Find(blocks, "editor")} Bài viết rất hay");
            Tap(host, "button: GỬI");
            host.Do("answer OK");
            // The address is fetched from the server after OK, so the mail is sent a moment later.
            SpinWait.SpinUntil(() => host.Output.Any(l => l.Contains("subject=Ý kiến phản hồi")), TimeSpan.FromSeconds(20));
            var mail = string.Join("\n", host.Output);
            Assert.Contains("[email] to=gopy@elrivia.example subject=Ý kiến phản hồi body=Link bài viết: https://news.elrivia.example/bai-viet/1002", mail);
            Assert.Contains("Bài viết rất hay", mail);
            // The up arrow scrolls the page back to its top marker, logged in the output.
            Tap(host, "button: up_arrow.png");
            Assert.Contains("[scroll] to gohome", host.Output);

            var errors = GoOutOfReach(host);
            // With the server out of reach, opening a related article alerts without adding an
            // error.
            Tap(host, "label(17): Thời sự: Nông nghiệp sạch - bản tin số 6");
            AlertOutOfReach(host);
            Assert.Equal(errors, host.Errors.Count);
        }

        [Fact]
        public void VideoBlockPlaysUntilThePlayerIsLeft()
        {
            var host = Start();
            Tap(host, "label(17): Thời sự: Điện mặt trời - bản tin số 2");
            // Tapping play shows the player with its video in the Playing state.
            var player = Tap(host, "button: play.png");
            Assert.Contains("video: https://media.elrivia.example/video/1002.mp4 (Playing)", player);
            // The player is taken from the current page of the Detail navigation page so its state
            // can be read after leaving.
            var video = host.Invoke(() => (Xam.Forms.VideoPlayer.VideoPlayer)((Xamarin.Forms.NavigationPage)((Xamarin.Forms.MasterDetailPage)host.App.MainPage.Navigation.NavigationStack.Last()).Detail).CurrentPage.FindByName("videoPlayer"));
            host.Do("back");
            // Going back leaves the captured player NotReady and brings the status bar back.
            Assert.Equal(Xam.Forms.VideoPlayer.VideoStatus.NotReady, host.Invoke(() => video.Status));
            Assert.Contains("[statusbar] shown", host.Output);
        }

        [Fact]
        public void GuideAdvancesItsImagesAndReturnsToTheMenu()
        {
            var host = Start();
            var guide = Drawer(host, "Hướng dẫn sử dụng");
            // The guide opens on its first of five images.
            Assert.Contains("carousel (5 items, at 1)", guide);
            Assert.Contains("Image_info/hd5.jpg", guide);
            // After 5.5 seconds the slider has moved once, to the second image.
            host.Do("wait 5.5");
            Assert.Contains("carousel (5 items, at 2)", host.Show());
            // The slider is captured from the last guide page on the app stack so its position can
            // be read after the guide is closed.
            var slider = host.Invoke(() => host.App.MainPage.Navigation.NavigationStack.OfType<Views.InfoPage>().Last().FindByName<CarouselView>("imgSlider"));
            Tap(host, "Về trang chủ");
            Assert.Contains("== TIN THỜI SỰ", host.WaitFor("== TIN THỜI SỰ"));
            // The guide's images stop once it is left.
            var position = host.Invoke(() => slider.Position);
            host.Do("wait 5.5");
            Assert.Equal(position, host.Invoke(() => slider.Position));
        }

        [Fact]
        public void ContactAndFeedbackPopupsUseTheServersDetails()
        {
            var host = Start();
            Drawer(host, "Thông tin liên hệ", "+ Liên hệ");
            // The contact popup fills in the company name, address and phone number from the
            // server.
            var contact = host.WaitFor("02439876543");
            Assert.Contains("Công ty Truyền thông ElriVia", contact);
            Assert.Contains("79 Phố Lý Thường Kiệt, Hà Nội", contact);
            Assert.Contains("02439876543", contact);
            // Calling dials the server's number and closes the popup, so the text shown under a
            // popup is gone from the next dump.
            var closed = Tap(host, "Gọi điện");
            Assert.Contains("[dial] 02439876543", host.Output);
            Assert.DoesNotContain("under the popup", closed);

            host.Do("drawer");
            Tap(host, "+ Email góp ý");
            // The feedback popup fills its address entry from the server; the subject and body are
            // typed in.
            var mail = host.WaitFor("gopy@elrivia.example");
            Assert.Contains("entry \"\": gopy@elrivia.example", mail);
            host.Do($"type {Find(mail, "Tiêu đề")} Góp ý");
            host.Do($"type {Find(mail, "editor")} Nội dung góp ý");
            // Sending closes the popup and writes a mail line with the typed subject and body.
            Assert.DoesNotContain("under the popup", Tap(host, "Gửi email"));
            Assert.Contains("[email] to=gopy@elrivia.example subject=Góp ý body=Nội dung góp ý", host.Output);

            // Out of reach, the contact popup dials its own number and the feedback popup opens as it is.
            var errors = GoOutOfReach(host);
            host.Do("drawer");
            Tap(host, "+ Liên hệ");
            // The popup sets its own number once its request has failed.
            host.Do("wait 1");
            Tap(host, "Gọi điện");
            // The dialled number is the popup's own, not the server's.
            Assert.Contains("[dial] 0200.000.000", host.Output);
            host.Do("drawer");
            Tap(host, "+ Email góp ý");
            // The feedback popup still opens, and no error is added by either popup.
            Assert.Contains("Gửi email", host.WaitFor("Gửi email"));
            Assert.Equal(errors, host.Errors.Count);
        }

        [Fact]
        public void FontSizeChoiceIsStoredForTheIdiomAndCancelKeepsIt()
        {
            var host = Start();
            Drawer(host, "Cài đặt", "+ Thiết lập");
            // On a phone host the largest choice stores "24", which the next article's body then
            // uses.
            host.Do("answer Rất lớn");
            Assert.Equal("24", host.Invoke(() => host.App.Properties["Font_Size"]));
            Tap(host, "label(17): Thời sự: Ngân hàng số - bản tin số 1");
            Assert.Contains("label(24): Nội dung ngân hàng số", host.WaitFor("label(24): Nội dung ngân hàng số"));
            host.Do("back");
            Drawer(host, "Cài đặt", "+ Thiết lập");
            // Cancel leaves the stored size as it was.
            host.Do("answer Cancel");
            Assert.Equal("24", host.Invoke(() => host.App.Properties["Font_Size"]));

            // A tablet host maps its smallest choice to "20".
            host = Start(tablet: true);
            Drawer(host, "Cài đặt", "+ Thiết lập");
            host.Do("answer Nhỏ");
            Assert.Equal("20", host.Invoke(() => host.App.Properties["Font_Size"]));
        }

        [Fact]
        public void RefreshDataKeepsOnlyTheMenuFiles()
        {
            var host = Start();
            // Writing an empty menu.json gives the refresh step a second menu file to keep beside
            // menu_public.json.
            File.WriteAllText(Path.Combine(DataFolder, "menu.json"), "[]");
            host.Do("sleep");
            Assert.Contains("== Tiện ích", Drawer(host, "Tiện ích"));
            host.Do("back");
            host.Do("drawer");
            Tap(host, "+ Làm mới dữ liệu");
            Assert.Contains("làm mới lại dữ liệu", host.Show());
            host.Do("answer OK");
            // The news database (App.Database, opened once in the first start's folder) is emptied, not deleted.
            Assert.Equal(new[] { "menu.json", "menu_public.json" }, Directory.GetFiles(DataFolder).Select(Path.GetFileName).Where(name => name != "BELVILORNews.db3").Order(StringComparer.Ordinal));
            Assert.Empty(App.Database.GetNewsAsync().GetAwaiter().GetResult());
            // The home's next refresh caches its news again, with no error.
            var errors = host.Errors.Count;
            // Refreshing the home fetches its groups and stores them as a single cached row.
            host.Do($"refresh {Find(host.Show(), "list (")}");
            Assert.Contains("carousel (5 items", host.WaitFor("carousel (5 items"));
            Assert.Single(App.Database.GetNewsAsync().GetAwaiter().GetResult());
            Assert.Equal(errors, host.Errors.Count);
        }
    }
}
