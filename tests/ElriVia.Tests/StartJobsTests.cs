/*
 * Checks what the app does when it starts and resumes: caching the drawer menu and fetching it
 * again once ten days old, offering the store link when the server reports a newer app version,
 * waiting on a no-connection page while offline or out of reach, and rebuilding the menu after
 * three hours away. Each test starts hosts one after another, some with keepData so properties and
 * files carry over, and steers time by backdating stored properties before sleep and restart or
 * resume.
 */
using System.Text.Json;
using Plugin.Connectivity;
using Xunit;

namespace ElriVia.Tests
{
    public class StartJobsTests : JobTest
    {
        public StartJobsTests(Server server) : base(server) { }

        [Fact]
        public void FirstStartCachesTheMenuAndATenDayOldMenuIsFetchedAgain()
        {
            var host = Start();
            host.Do("drawer");
            var drawer = host.WaitFor("Cài đặt");
            var order = new[] { "Trang chủ", "Thời sự", "Kinh tế", "Văn hóa", "Thể thao", "Công nghệ", "Tiện ích", "Hướng dẫn sử dụng", "Thông tin liên hệ", "Cài đặt" };
            // Sorting the expected entries by where each appears in the drawer text keeps the same
            // order only if the drawer lists them in this order; an entry missing from the text
            // gets -1 and moves to the front.
            Assert.True(order.OrderBy(drawer.IndexOf).SequenceEqual(order), drawer);
            var menuFile = Path.Combine(DataFolder, "menu_public.json");
            Assert.Contains("Thời sự", File.ReadAllText(menuFile));

            // An old copy stays while it is younger than ten days, and is fetched again after.
            File.WriteAllText(menuFile, File.ReadAllText(menuFile).Replace("Thời sự", "Bản cũ"));
            host = Start(keepData: true);
            host.Do("sleep");
            Assert.Contains("Bản cũ", File.ReadAllText(menuFile));
            // Backdating the menu's refresh time by eleven days makes it older than ten.
            host.Invoke(() => host.App.Properties["TimeRefresh_MenuPublic"] = DateTime.Now.AddDays(-11));
            host.Do("sleep");
            host = Start(keepData: true);
            host.Do("drawer");
            Assert.Contains("Thời sự", host.WaitFor("Thời sự"));
            Assert.DoesNotContain("Bản cũ", File.ReadAllText(menuFile));
        }

        [Fact]
        public void ANewerServerVersionOffersTheStoreLink()
        {
            // Raising the server's version to 2.0 makes it newer than the app's.
            using var newer = Server.WithData(json => json.Replace("\"Version\": \"1.0\"", "\"Version\": \"2.0\""));

            var host = Start(server: newer.Url);
            Assert.Contains("Có phiên bản mới", host.WaitFor("ALERT"));
            host.Do("answer OK");
            // Answering OK opens the store page in the browser.
            Assert.Contains(host.Output, l => l.StartsWith("[browser] https://play.google.com/store/apps/details?id="));

            // Only output lines written after this count are checked for a browser line.
            var shown = host.Output.Count;
            host = Start(server: newer.Url);
            host.WaitFor("ALERT");
            host.Do("answer Cancel");
            Assert.DoesNotContain(host.Output.Skip(shown), l => l.StartsWith("[browser]"));

            host = Start();
            // The default server reports no newer version, so the home shows with no alert.
            Assert.DoesNotContain("ALERT", host.WaitFor("TIN THỜI SỰ"));

            // Versions compare part by part, and a server with no version for this OS offers nothing.
            using var patch = Server.WithData(json => json.Replace("\"Version\": \"1.0\"", "\"Version\": \"1.0.1\""));
            // 1.0.1 is newer than 1.0 because the third part counts.
            host = Start(server: patch.Url);
            Assert.Contains("Có phiên bản mới", host.WaitFor("ALERT"));
            host.Do("answer Cancel");
            // With the only version entry moved to another OS, no alert is shown and no error is
            // added.
            using var none = Server.WithData(json => json.Replace("\"OSName\": \"Android\"", "\"OSName\": \"Tizen\""));
            var errors = host.Errors.Count;
            host = Start(server: none.Url);
            Assert.DoesNotContain("ALERT", host.WaitFor("TIN THỜI SỰ"));
            Assert.Equal(errors, host.Errors.Count);
        }

        [Fact]
        public void OfflineStartWaitsForTheNetwork()
        {
            // Offline is a static switch, so the finally block turns it off even when an assert
            // fails, keeping later tests online.
            CrossConnectivity.Offline = true;
            try
            {
                var host = Start();
                // Tapping the no-connection page while offline only alerts.
                Tap(host, "Không có kết nối");
                Assert.Contains("ALERT Thông báo: Không có kết nối Internet", host.Show());
                host.Do("answer OK");
                CrossConnectivity.Offline = false;
                var errors = host.Errors.Count;
                // Once back online, the same tap loads the home and the drawer menu without adding
                // an error.
                Tap(host, "Không có kết nối");
                Assert.Contains("TIN THỜI SỰ", host.WaitFor("TIN THỜI SỰ"));
                host.Do("drawer");
                Assert.Contains("Thời sự", host.WaitFor("Cài đặt"));
                Assert.Equal(errors, host.Errors.Count);

                // A first start whose menu request fails waits on the same page, which alerts while
                // the server stays out of reach.
                host = Start(server: Server.Unreachable);
                Tap(host, "Không có kết nối");
                AlertOutOfReach(host);
                host.Do("answer OK");
                // Waits to show that staying out of reach adds no error.
                host.Do("wait 5.5");
                Assert.Equal(errors, host.Errors.Count);
            }
            finally
            {
                CrossConnectivity.Offline = false;
            }
        }

        [Fact]
        public void ResumeAfterThreeHoursRebuildsTheMenu()
        {
            var host = Start();
            host.Do("drawer");
            host.WaitFor("Kinh tế");
            Tap(host, "Kinh tế");
            // A resume soon after sleep keeps the open category page.
            Assert.Contains("== Kinh tế", host.Show());
            host.Do("sleep");
            host.Do("resume");
            Assert.Contains("== Kinh tế", host.Show());
            // Backdating TimeRefresh by 181 minutes, just over three hours, makes the next resume
            // rebuild the menu and return to the home.
            host.Invoke(() => host.App.Properties["TimeRefresh"] = DateTime.Now.AddMinutes(-181));
            host.Do("sleep");
            host.Do("resume");
            Assert.Contains("== TIN THỜI SỰ", host.WaitFor("== TIN THỜI SỰ"));
        }
    }
}
