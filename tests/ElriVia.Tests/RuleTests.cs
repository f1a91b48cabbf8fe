/*
 * Runs the news services and view models directly, with no host UI, against servers set through
 * ELRIVIA_SERVER: some use seeded data, some data rewritten by the test. They check title tidying
 * and channel colours, the page sizes at which infinite lists stop asking, and the forty-minute
 * life of the cached public home. InternalNewsServer builds its own data file so the counts and
 * channels in the asserts are known from the loop that makes them.
 */
using System.Text.Json.Nodes;
using ElriVia.Data;
using ElriVia.Models;
using ElriVia.PagePublic;
using ElriVia.Services;
using ElriVia.ViewModels;
using Xunit;

namespace ElriVia.Tests
{
    /// <summary>The rules the news jobs rest on, run against a server stand-in with data of their own.</summary>
    public class RuleTests : JobTest
    {
        public RuleTests(Server server) : base(server) { }

        /// <summary>
        /// Passed as the channel list to both the internal news and the search services.
        /// </summary>
        static readonly string AllChannels = "800,801,802,803,804,805,806";

        /// <summary>A server whose internal news are 18 items, one channel after another, with untidy titles.</summary>
        static Server InternalNewsServer()
        {
            // Starts from the seeded server data and swaps only the internal news list.
            var data = JsonNode.Parse(File.ReadAllText(Path.Combine(Server.Root, "stubs", "ElriViaServer", "data.json")))!;
            var primary = new JsonArray();
            // For k = 8 the item is Id 7008, Category_ID 801, title "Số   8" with a CR LF before
            // "Tin", and date 12/12/2026 08:00; k % 7 walks the seven channels from 800 to 806.
            for (var k = 0; k < 18; k++)
                primary.Add(new JsonObject
                {
                    ["Id"] = 7000 + k, ["Category_ID"] = 800 + k % 7, ["Category_ParentID"] = 800, ["ChannelName"] = $"Kênh {k % 7}",
                    ["Title"] = $"Số   {k}\r\nTin", ["PublishedDate"] = $"{10 + k % 3:00}/12/2026 {k:00}:00", ["FileName"] = "", ["Articles"] = new JsonArray(),
                });
            data["primary"] = primary;
            // Each call writes into a new temporary folder, so servers built this way do not share
            // a file.
            var file = Path.Combine(Directory.CreateTempSubdirectory("elrivia-data").FullName, "data.json");
            File.WriteAllText(file, data.ToJsonString());
            return new Server(file);
        }

        /// <summary>
        /// Expected colour for each channel id 800 to 806; 802 and 803 share one.
        /// </summary>
        static readonly Dictionary<int, string> Colours = new()
        {
            [800] = "#3333FF", [801] = "#00EE00", [802] = "Red", [803] = "Red", [804] = "#FF3300", [805] = "#660033", [806] = "#0288d1",
        };

        [Fact]
        public async Task InternalNewsAndSearchTidyTitlesAndColourByChannel()
        {
            using var server = InternalNewsServer();
            Environment.SetEnvironmentVariable("ELRIVIA_SERVER", server.Url);
            var page = await new NewsPrimaryService().GetItemsAsync(1001, AllChannels, 1, 10);
            var found = await new SearchPageService().SearchKeyword(1001, AllChannels, "Tin", "12-01-2026", "12-31-2026", 1, 8);
            foreach (var item in page.Concat(found))
            {
                // The tidied title keeps no space, CR or LF, so "Số   8" with a line break and
                // "Tin" becomes "Số8Tin".
                Assert.Matches(@"^Số\d+Tin$", item.Title);
                Assert.Equal(Colours[item.Category_ID], item.Color);
            }
            // The first page holds ten items, whose ids 7000 to 7009 cover all seven channels.
            Assert.Equal(10, page.Count);
            Assert.Equal(Colours.Keys.Order(), page.Select(p => p.Category_ID).Distinct().Order());
            // The search returns a full page of eight.
            Assert.Equal(8, found.Count);

            // An item without a title keeps its place.
            using var untitled = Server.WithData(json =>
            {
                var data = JsonNode.Parse(json)!;
                // Removes Title from the first internal item of the seeded data.
                data["primary"]![0]!.AsObject().Remove("Title");
                return data.ToJsonString();
            });
            Environment.SetEnvironmentVariable("ELRIVIA_SERVER", untitled.Url);
            // The item comes back with a null title rather than being dropped.
            Assert.Contains(await new NewsPrimaryService().GetItemsAsync(1001, AllChannels, 1, 10), p => p.Title == null);
        }

        [Fact]
        public async Task InfiniteListsAskForTheNextPageUntilAShortOne()
        {
            Environment.SetEnvironmentVariable("ELRIVIA_SERVER", Server.Url);
            var news = new NewsPublicPageViewModel();
            // The view model starts its first load on its own; the loop waits for it.
            while (news.Items.Count == 0)
                await Task.Delay(50);
            // 29 news: pages of 8 until the short fourth page, after which nothing is asked for.
            foreach (var expected in new[] { 16, 24, 29, 29 })
            {
                // 29 public news: 8, 16, 24, then a short page of five brings 29, and the next
                // call adds nothing.
                await news.Items.LoadMoreAsync();
                Assert.Equal(expected, news.Items.Count);
            }
            Assert.True(news.Items.CanLoadMore);
            // 131 blank items bring the list to 160, at which CanLoadMore reports false.
            news.Items.AddRange(Enumerable.Range(0, 131).Select(_ => new NewsModel()));
            Assert.False(news.Items.CanLoadMore);

            // Internal news come ten a page: 18 items are a full page and a short one, then nothing.
            using var server = InternalNewsServer();
            Environment.SetEnvironmentVariable("ELRIVIA_SERVER", server.Url);
            var primary = new NewsPrimaryViewModel(1001, AllChannels);
            while (primary.Items.Count == 0)
                await Task.Delay(50);
            // The second page holds the eight remaining items, a short page that ends the list.
            await primary.Items.LoadMoreAsync();
            Assert.Equal(18, primary.Items.Count);
            await primary.Items.LoadMoreAsync();
            // A further call neither adds items nor repeats any id.
            Assert.Equal(18, primary.Items.Select(p => p.Id).Distinct().Count());
            Assert.Equal(18, primary.Items.Count);
        }

        [Fact]
        public async Task PublicHomeGroupsAreCachedForFortyMinutes()
        {
            // Gives the app a fresh temporary data folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("elrivia").FullName);
            Environment.SetEnvironmentVariable("ELRIVIA_SERVER", Server.Url);
            var service = new NewsHomePublicPageService();
            // Emptying the cache first makes this first call fetch from the server and store one
            // row.
            await App.Database.DeleteNewsAsync();
            Assert.Contains(await service.GetItemsAnotherAsync(false), g => g.GroupName == "Kinh tế");

            // Overwrites the single cached row with one group named "Bản lưu" and backdates it, so
            // the next read shows whether the cache or the server answered.
            async Task StoreCopy(double minutesOld)
            {
                var row = (await App.Database.GetNewsAsync()).Single();
                row.Text = "[{\"GroupID\":11,\"GroupName\":\"Bản lưu\",\"Sort\":1,\"_ListNews\":[]}]";
                row.Date = DateTime.Now.AddMinutes(-minutesOld);
                await App.Database.SaveNewsAsync(row);
            }
            await StoreCopy(39);
            // A 39-minute-old copy is still served as cached.
            Assert.Equal("Bản lưu", Assert.Single(await service.GetItemsAnotherAsync(false)).GroupName);
            // Passing true fetches from the server even while the cached copy is fresh.
            Assert.Contains(await service.GetItemsAnotherAsync(true), g => g.GroupName == "Kinh tế");
            await StoreCopy(41);
            // A 41-minute-old copy is past forty minutes, so the server is asked again and its
            // groups replace the cached text.
            var fetched = await service.GetItemsAnotherAsync(false);
            Assert.Contains(fetched, g => g.GroupName == "Kinh tế");
            Assert.DoesNotContain("Bản lưu", Assert.Single(await App.Database.GetNewsAsync()).Text);
        }
    }
}
