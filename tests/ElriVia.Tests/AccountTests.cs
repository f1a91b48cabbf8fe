/*
 * Drives the app in the phone host through every account flow: login, confirming a code on this
 * device, registering a device with a code, sign-up, forgotten and changed passwords, and logout.
 * OpenLogin, LogIn and LogInAndConfirm build on each other; each fills fields by the element
 * numbers that Find reads off the rendered screen, then taps. Most tests give a bad entry, assert
 * its alert, answer it, then fix only that field with Fill and retry on the same screen. Restarts
 * through StartOwn check what survives: a new data folder plays a new install, while the server
 * keeps its accounts. Results are read from the app's Properties through host.Invoke and from the
 * server's GetCheckRegisterInput endpoint.
 */
using System.Text.RegularExpressions;
using ElriViaHost;
using Xunit;

namespace ElriVia.Tests
{
    /// <summary>Each test changes accounts, so each has a server of its own.</summary>
    public class AccountTests : JobTest, IDisposable
    {
        /// <summary>
        /// No data file is given, so the server starts without a --data argument. xUnit builds a
        /// new class instance for each test, so each test gets a fresh process, which Dispose
        /// kills.
        /// </summary>
        readonly Server _own = new(null);

        public AccountTests(Server server) : base(server) { }

        public void Dispose() => _own.Dispose();

        /// <summary>
        /// The app talks to _own rather than the collection's shared Server. keepData true reuses
        /// the last data folder, like restarting the same install.
        /// </summary>
        Host StartOwn(bool keepData = false) => Start(keepData: keepData, server: _own.Url);

        /// <summary>
        /// The text "label(18): Đăng nhập" picks out the drawer entry among other lines that hold
        /// "Đăng nhập". The returned screen is taken once the quoted password field shows, and
        /// callers pass it to Find.
        /// </summary>
        internal static string OpenLogin(Host host)
        {
            host.Do("drawer");
            host.WaitFor("Đăng nhập");
            Tap(host, "label(18): Đăng nhập");
            return host.WaitFor("\"Mật khẩu\"");
        }

        /// <summary>
        /// Returns the screen right after the tap; callers then wait for what follows, which is the
        /// confirm page, an alert or the menu.
        /// </summary>
        internal static string LogIn(Host host, string user, string password)
        {
            var login = OpenLogin(host);
            host.Do($"type {Find(login, "\"Tài khoản\"")} {user}");
            host.Do($"type {Find(login, "\"Mật khẩu\"")} {password}");
            return Tap(host, "button: Đăng nhập");
        }

        /// <summary>Logs in the seeded account and confirms its code on this device.</summary>
        internal static string LogInAndConfirm(Host host)
        {
            LogIn(host, "bientap", "matkhau1");
            var confirm = host.WaitFor("Xác nhận khách hàng");
            host.Do($"type {Find(confirm, "Nhập Họ tên")} Nguyễn Văn An");
            Tap(host, "button: Xác nhận");
            // The tests treat this section heading as the sign that the logged-in menu is showing,
            // since it is gone after logout.
            return host.WaitFor("TIN THAM KHẢO NỘI BỘ");
        }

        /// <summary>
        /// Re-renders the screen before each entry, so Find sees the element numbers as they stand
        /// after the previous typing.
        /// </summary>
        static string Fill(Host host, params (string field, string text)[] fields)
        {
            foreach (var (field, text) in fields)
                host.Do($"type {Find(host.Show(), field)} {text}");
            return host.Show();
        }

        [Fact]
        public void LoginChecksTheFieldsAndThePasswordAndFollowsTheRegistration()
        {
            var host = StartOwn();
            OpenLogin(host);
            Tap(host, "button: Đăng nhập");
            // Empty fields are rejected without a server call, so Show is enough; the
            // wrong-password alert below needs WaitFor.
            Assert.Contains("ALERT Thông báo: Tài khoản hoặc mật khẩu không được để trống", host.Show());
            host.Do("answer OK");

            // Leaves the login page so that LogIn can reopen it through the drawer.
            host.Do("back");
            LogIn(host, "bientap", "sai-mat-khau");
            Assert.Contains("Thông tin bạn nhập không chính xác", host.WaitFor("ALERT"));
            host.Do("answer OK");

            host.Do("back");
            // Surrounding spaces and a different letter case in both user name and password must
            // still log in.
            LogIn(host, " BienTap ", "MatKhau1");
            var confirm = host.WaitFor("Xác nhận khách hàng");
            Assert.Contains("0912345678", confirm);
            Assert.Contains("246810", confirm);
            // The account's customer id is stored by the time the confirm page shows.
            Assert.Equal("1001", host.Invoke(() => host.App.Properties["Customer_ID"]));

            // Once the code is confirmed, a login on a new install goes straight to the menu.
            host.Do($"type {Find(confirm, "Nhập Họ tên")} Nguyễn Văn An");
            Tap(host, "button: Xác nhận");
            host.WaitFor("TIN THAM KHẢO NỘI BỘ");
            // A fresh data folder, so this login comes from an install that has never confirmed
            // the code.
            host = StartOwn();
            LogIn(host, "bientap", "matkhau1");
            Assert.Contains("TIN THAM KHẢO NỘI BỘ", host.WaitFor("TIN THAM KHẢO NỘI BỘ"));
            Assert.Equal("true", host.Invoke(() => host.App.Properties["IsRegister"]));
        }

        [Fact]
        public void DeviceRegistrationChecksItsFieldsAndBindsAnUnusedCode()
        {
            var host = StartOwn();
            LogIn(host, "phongvien", "matkhau2");
            host.WaitFor("Nhập mã đăng ký");
            // The toast is printed to the host output when the registration page opens.
            Assert.Contains("[toast] Liên hệ người quản trị để cấp mã Code", host.Output);
            Tap(host, "button: Đăng Kí");
            Assert.Contains("Các trường không để trống", host.Show());
            host.Do("answer OK");

            // The email has no "@", so the entries are rejected before any server call.
            Fill(host, ("Nhập Họ tên", "Lê Bình"), ("số điện thoại", "0987654321"), ("Email", "binh.elrivia.example"), ("mã đăng ký", "975310"));
            Tap(host, "button: Đăng Kí");
            Assert.Contains("Nhập không đúng. Yêu cầu nhập lại", host.Show());
            host.Do("answer OK");

            Fill(host, ("Email", "Binh@Elrivia.example"));
            Tap(host, "button: Đăng Kí");
            // A well-formed form with a code that is already bound gets the server's refusal.
            Assert.Contains("Mã Code đã được sử dụng", host.WaitFor("ALERT"));
            host.Do("answer OK");

            Fill(host, ("mã đăng ký", "135791"));
            Tap(host, "button: Đăng Kí");
            Assert.Contains("TIN THAM KHẢO NỘI BỘ", host.WaitFor("TIN THAM KHẢO NỘI BỘ"));
            Assert.Equal("Lê Bình", host.Invoke(() => host.App.Properties["Name_User"]));
            using var client = new HttpClient();
            // 1002 is the customer id this test expects for phongvien; the server is queried
            // directly to see what was bound.
            var registered = client.GetStringAsync(_own.Url + "BELVILORApiPublic/api//ApiPublic/GetCheckRegisterInput?Customer_ID=1002").Result;
            Assert.Contains("\"RegistrationCode\":\"135791\"", registered);
            // The bound device key must be the device id the stub reports for this machine.
            Assert.Contains($"\"DeviceKey\":\"{Plugin.DeviceInfo.CrossDeviceInfo.Current.Id}\"", registered);
        }

        [Fact]
        public void ConfirmBindsTheCodeToThisDeviceUnderTheGivenName()
        {
            var host = StartOwn();
            LogIn(host, "bientap", "matkhau1");
            var confirm = host.WaitFor("Xác nhận khách hàng");
            Assert.Contains("an@elrivia.example", confirm);
            host.Do($"type {Find(confirm, "Nhập Họ tên")} Nguyễn Văn An");
            Tap(host, "button: Xác nhận");
            host.WaitFor("TIN THAM KHẢO NỘI BỘ");
            host.Do("drawer");
            // The drawer shows the confirmed name in upper case.
            Assert.Contains("NGUYỄN VĂN AN", host.WaitFor("NGUYỄN VĂN AN"));
            using var client = new HttpClient();
            var registered = client.GetStringAsync(_own.Url + "BELVILORApiPublic/api//ApiPublic/GetCheckRegisterInput?Customer_ID=1001").Result;
            Assert.Contains("\"UserName\":\"Nguyễn Văn An\"", Regex.Unescape(registered));
            Assert.Contains($"\"DeviceKey\":\"{Plugin.DeviceInfo.CrossDeviceInfo.Current.Id}\"", registered);
        }

        [Fact]
        public void SignUpValidatesCreatesTheAccountAndLogsIn()
        {
            var host = StartOwn();
            OpenLogin(host);
            Tap(host, "Đăng ký");
            Fill(host, ("Tên đăng nhập", "ab"), ("Họ và tên", "Phạm Thu"), ("\"Mật khẩu\"", "Docbao1"), ("Nhập lại mật khẩu", "Docbao1"),
                ("Số điện thoại", "0911222333"), ("Email", "thu@elrivia.example"));
            Tap(host, "button: Đăng ký");
            // "ab" fails the length rule, and the message is shown at once without a server call.
            Assert.Contains("'User Name' must be between 6 and 20 characters", host.Show());
            host.Do("answer Ok");

            Fill(host, ("Tên đăng nhập", "bientap"));
            Tap(host, "button: Đăng ký");
            Assert.Contains("Tài khoản trên đã tồn tại", host.WaitFor("ALERT"));
            host.Do("answer Ok");

            Fill(host, ("Tên đăng nhập", "docgia01"));
            Tap(host, "button: Đăng ký");
            // Reads the six-digit code from the success alert so it can be compared with the
            // stored property.
            var code = Regex.Match(host.WaitFor("Mã code"), @"Mã code: (\d{6})").Groups[1].Value;
            host.Do("answer OK");
            // Waits longer than the default here, since sign-up is followed by a login before the
            // menu appears.
            Assert.Contains("TIN THAM KHẢO NỘI BỘ", host.WaitFor("TIN THAM KHẢO NỘI BỘ", 15));
            Assert.Equal(code, host.Invoke(() => host.App.Properties["RegistrationCode"]));

            host = StartOwn();
            // The user name and password differ in case from the ones signed up, and login still
            // succeeds.
            LogIn(host, "DocGia01", "docbao1");
            Assert.Contains("TIN THAM KHẢO NỘI BỘ", host.WaitFor("TIN THAM KHẢO NỘI BỘ"));
        }

        [Fact]
        public void ForgottenPasswordIsReplacedForAKnownUserAndEmail()
        {
            var host = StartOwn();
            OpenLogin(host);
            Tap(host, "Quên mật khẩu");
            Tap(host, "button: Gửi");
            Assert.Contains("Các trường không được để trống", host.Show());
            host.Do("answer OK");
            Fill(host, ("Tên đăng nhập", "bientap"), ("email", "an.elrivia.example"));
            Tap(host, "button: Gửi");
            // The email has no "@", so the format check fails before any server call.
            Assert.Contains("Email nhập không đúng định dạng", host.Show());
            host.Do("answer OK");

            Fill(host, ("email", "khac@elrivia.example"));
            Tap(host, "button: Gửi");
            // A known user with an email that is not theirs is refused by the server.
            Assert.Contains("Không đổi được mật khẩu", host.WaitFor("ALERT"));
            host.Do("answer OK");

            // The registered email in a different letter case is accepted.
            Fill(host, ("email", "An@Elrivia.example"));
            Tap(host, "button: Gửi");
            var password = Regex.Match(host.WaitFor("Mật khẩu mới là"), @"Mật khẩu mới là: (\d+)").Groups[1].Value;
            host.Do("answer OK");
            // After the new password is given, the app returns to the login page, where the digits
            // are typed back in.
            var login = host.WaitFor("== Đăng Nhập Tài Khoản");
            host.Do($"type {Find(login, "\"Tài khoản\"")} bientap");
            host.Do($"type {Find(login, "\"Mật khẩu\"")} {password}");
            Tap(host, "button: Đăng nhập");
            // On this fresh server bientap has not yet confirmed its code, so login goes to the
            // confirm page.
            Assert.Contains("Xác nhận khách hàng", host.WaitFor("Xác nhận khách hàng"));
        }

        [Fact]
        public void ChangePasswordChecksTheEntriesThenLogsOut()
        {
            var host = StartOwn();
            LogInAndConfirm(host);
            Tap(host, "toolbar: Đổi mật khẩu");
            // A wrong-looking old password, and then (below) an old password equal to the new one,
            // both get the same alert without a server call.
            Fill(host, ("Mật khẩu cũ", "mk1"), ("Mật khẩu mới", "docbao2"), ("Nhập lại mật khẩu", "docbao2"));
            Tap(host, "button:");
            Assert.Contains("Nhập không đúng(hoặc mật khẩu cũ trùng mật khẩu mới)", host.Show());
            host.Do("answer OK");
            Fill(host, ("Mật khẩu cũ", "docbao2"));
            Tap(host, "button:");
            Assert.Contains("Nhập không đúng(hoặc mật khẩu cũ trùng mật khẩu mới)", host.Show());
            host.Do("answer OK");
            Fill(host, ("Mật khẩu cũ", "matkhau1"), ("Nhập lại mật khẩu", "docbao3"));
            Tap(host, "button:");
            Assert.Contains("Mật khâu mới không khớp", host.Show());
            host.Do("answer OK");

            // This entry passes the local checks, so the server decides; its refusal must leave
            // the user logged in.
            Fill(host, ("Mật khẩu cũ", "khongdung"), ("Nhập lại mật khẩu", "docbao2"));
            Tap(host, "button:");
            Assert.Contains("Mật khâu không đổi được", host.WaitFor("ALERT"));
            host.Do("answer OK");
            Assert.Equal("true", host.Invoke(() => host.App.Properties["IsLogged"]));

            Fill(host, ("Mật khẩu cũ", "matkhau1"));
            Tap(host, "button:");
            // A successful change logs out and lands on the public news page.
            host.WaitFor("== TIN THỜI SỰ");
            Assert.Equal("false", host.Invoke(() => host.App.Properties["IsLogged"]));
            host = StartOwn();
            // The alert may already be on the screen that LogIn returns, so both screens are
            // searched together.
            Assert.Contains("Thông tin bạn nhập không chính xác", LogIn(host, "bientap", "matkhau1") + host.WaitFor("ALERT"));
            host.Do("answer OK");
            host.Do("back");
            LogIn(host, "bientap", "docbao2");
            Assert.Contains("TIN THAM KHẢO NỘI BỘ", host.WaitFor("TIN THAM KHẢO NỘI BỘ"));
        }

        [Fact]
        public void LogoutReturnsToThePublicMenuAndStaysOut()
        {
            var host = StartOwn();
            LogInAndConfirm(host);
            host.Do("drawer");
            Tap(host, "button: Đăng Xuất");
            // Accepts the logout confirmation dialog.
            host.Do("answer Ok");
            Assert.Equal("false", host.Invoke(() => host.App.Properties["IsLogged"]));
            Assert.Equal("false", host.Invoke(() => host.App.Properties["IsRegister"]));
            // Going back must not return to the member section.
            Assert.DoesNotContain("TIN THAM KHẢO NỘI BỘ", host.Do("back"));
            host.Do("drawer");
            var menu = host.WaitFor("label(18): Đăng nhập");
            Assert.DoesNotContain("Bản tin sáng", menu);

            // Restarts on the same install to check that the logout survived.
            host = StartOwn(keepData: true);
            host.Do("drawer");
            menu = host.WaitFor("Cài đặt");
            Assert.Contains("label(18): Đăng nhập", menu);
            Assert.DoesNotContain("TIN THAM KHẢO NỘI BỘ", menu);
        }
    }
}
