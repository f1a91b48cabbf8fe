/*
 * Drives the app through its logged-in screens: each test starts a host against a server owned by
 * that test instance, logs in and confirms the seeded account, then taps through the internal news
 * tab, issues, articles and search while checking screen text and the server's output. xUnit
 * builds a new class instance for each test, so every test gets a fresh server, which Dispose
 * shuts after that test. Out-of-reach cases record the error count first, then check that the
 * failure raised an alert but added no error.
 */
using ElriViaHost;
using Xunit;

namespace ElriVia.Tests
{
    /// <summary>Each test confirms the seeded account on a server of its own.</summary>
    public class LoggedInTests : JobTest, IDisposable
    {
        /// <summary>
        /// The read log checked later comes from this server's Output, not from the shared server
        /// passed to the constructor.
        /// </summary>
        readonly Server _own = new(null);

        public LoggedInTests(Server server) : base(server) { }

        public void Dispose() => _own.Dispose();

        /// <summary>
        /// Starts against this test's own server and returns only after
        /// AccountTests.LogInAndConfirm has run, so callers begin on the logged-in home.
        /// </summary>
        Host LoggedIn(bool tablet = false)
        {
            var host = Start(tablet, server: _own.Url);
            AccountTests.LogInAndConfirm(host);
            return host;
        }

        /// <summary>
        /// Waiting for the tenth row means the first internal page, ten items long, is drawn before
        /// the caller reads or taps it.
        /// </summary>
        static string InternalTab(Host host)
        {
            host.Do("tab 2");
            return host.WaitFor("row 10:");
        }

        [Fact]
        public void LoggedInHomeGreetsAndListsNewsAndInternalNews()
        {
            var host = LoggedIn();
            host.Do("drawer");
            Assert.Contains("NGUYỄN VĂN AN", host.WaitFor("NGUYỄN VĂN AN"));
            host.Do("back");
            Tap(host, "label(17): Kinh tế: Ngân hàng số - bản tin số 1");
            Assert.Contains("label(30): Kinh tế: Ngân hàng số - bản tin số 1", host.WaitFor("label(30): Kinh tế: Ngân hàng số - bản tin số 1"));
            host.Do("back");

            var primary = InternalTab(host);
            Assert.Contains("Bản tin sáng", primary);
            Assert.Contains("Tin miễn phí", primary);
            Assert.DoesNotContain("Tin nội bộ", primary);
            // Loading more grows the list to 15 rows: a full first page of ten plus a short page
            // of five.
            host.Do($"more {Find(primary, "list (")}");
            Assert.Contains("list (15 rows)", host.WaitFor("list (15 rows)"));
            var issue = Tap(host, "Số 2: Bản tin về ngân sách");
            Assert.Contains("NHỮNG BÀI TRONG SỐ NÀY", host.WaitFor("NHỮNG BÀI TRONG SỐ NÀY"));
            // Opening the issue makes the server log one read line carrying the customer, news
            // item, category and code of this session.
            Assert.Contains(_own.Output, l => l == "[read] customer=1001 news=5002 category=801 code=246810");

            // A device whose code is no longer bound to it is sent back to the public menu.
            using var reset = new Server(null);
            // keepData keeps the stored registration from the first start, so the app starts as
            // registered against a server that never confirmed it.
            host = Start(keepData: true, server: reset.Url);
            Assert.Contains("Code trên thiết bị đã hết hạn hoặc bị khóa", host.WaitFor("ALERT"));
            host.Do("answer OK");
            Assert.Equal("false", host.Invoke(() => host.App.Properties["IsRegister"]));
        }

        [Fact]
        public void InternalArticleShowsTheIssueAndEachArticle()
        {
            var host = LoggedIn();
            InternalTab(host);
            // An issue that cannot be fetched gives the alert.
            var errors = GoOutOfReach(host);
            Tap(host, "Số 7: Bản tin về nhà ở xã hội");
            AlertOutOfReach(host);
            Assert.Equal(errors, host.Errors.Count);
            host.Do("answer OK");
            host.Do("back");
            // Pointing ELRIVIA_SERVER back at this test's own server lets the next issue load.
            Environment.SetEnvironmentVariable("ELRIVIA_SERVER", _own.Url);
            var issue = Tap(host, "Số 1: Bản tin về hội nghị");
            issue = host.WaitFor("NHỮNG BÀI TRONG SỐ NÀY");
            Assert.Contains("== Bản tin sáng", issue);
            Assert.Contains("Chủ đề hội nghị", issue);
            Assert.Contains("Tổng hợp tin hội nghị trong ngày", issue);
            Assert.Contains("label(18): Nội dung bài 1 về hội nghị.", issue);
            Assert.Contains("Bài 3: hội nghị - diễn biến", issue);
            Tap(host, "Bài 3: hội nghị - diễn biến");
            Assert.Contains("label(18): Nội dung bài 3 về hội nghị.", host.WaitFor("label(18): Nội dung bài 3 về hội nghị."));

            // Choosing the largest size redraws the first article's body, moving it from label
            // size 18 to 24.
            Tap(host, "toolbar: ChoiceFont");
            host.Do("answer Rất lớn");
            Assert.Contains("label(24): Nội dung bài 1 về hội nghị.", host.WaitFor("Nội dung bài 1"));
        }

        [Fact]
        public void SearchFindsByWordsAndDatesInPages()
        {
            var host = LoggedIn();
            InternalTab(host);
            // The search screen's text is kept so its entry and date fields can be found again for
            // each later query.
            var search = Tap(host, "button: ic_search.png");
            host.Do($"type {Find(search, "entry")} Bản tin");
            host.Do($"type {Find(search, "date:")} 01/12/2026");
            Tap(host, "button: Tìm");
            // The first page of results is eight rows; loading more grows it to 15, with a longer
            // wait allowed.
            var found = host.WaitFor("row 8:");
            Assert.Contains("list (8 rows)", found);
            host.Do($"more {Find(found, "list (")}");
            Assert.Contains("list (15 rows)", host.WaitFor("list (15 rows)", 30));

            // A narrower word and a later date leave a single issue.
            host.Do($"type {Find(search, "entry")} ngân sách");
            host.Do($"type {Find(search, "date:")} 11/12/2026");
            Tap(host, "button: Tìm");
            found = host.WaitFor("list (1 rows)");
            Assert.Contains("list (1 rows)", found);
            Assert.Contains("Số 2: Bản tin về ngân sách", found);

            // A word with no match gives an alert rather than an empty list.
            host.Do($"type {Find(search, "entry")} không có");
            Tap(host, "button: Tìm");
            Assert.Contains("Không tìm thấy tin mà bạn muốn", host.WaitFor("ALERT"));
            host.Do("answer OK");

            // Searching again after the alert still lists the issue and opens it.
            host.Do($"type {Find(search, "entry")} ngân sách");
            Tap(host, "button: Tìm");
            host.WaitFor("row 1:");
            Tap(host, "Số 2: Bản tin về ngân sách");
            Assert.Contains("NHỮNG BÀI TRONG SỐ NÀY", host.WaitFor("NHỮNG BÀI TRONG SỐ NÀY"));
        }
    }
}
