/*
 * Runs a password reset from a username and an email. Confirm checks the two fields, makes a
 * random six-digit password and sends it, with both fields lowercased, to ForgetPassService. If
 * the service returns true, the new password is shown and the login page is opened; otherwise an
 * error is shown.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ElriVia.Services;
using ElriVia.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgetPassPage : ContentPage
    {
        public ForgetPassPage()
        {
            InitializeComponent();
            this.Title = "Quên mật khẩu";
        }

        private async void Button_Confirm(object sender, EventArgs e)
        {
            // Only null is checked here, so an empty field gets through to the next check.
            if (txtEmail.Text != null && txtUsername.Text != null)
            {
                if (txtEmail.Text.Contains("@"))
                {
                    var username = txtUsername.Text.ToLower();
                    var email = txtEmail.Text.ToLower();
                    int r;
                    using (var rng = RandomNumberGenerator.Create())
                    {
                        byte[] bytes = new byte[4];
                        rng.GetBytes(bytes);
                        // The remainder is 0 to 889998, so r is 1 to 889999. For example, a value
                        // of 1000000 gives remainder 110001, r = 110002 and the password "210002".
                        r = 1 + (int)(BitConverter.ToUInt32(bytes, 0) % 889999);
                    }
                    // The password is always six digits, from 100001 to 989999.
                    string password = (100000 + r).ToString();
                    ForgetPassService service = new ForgetPassService();
                    bool response = await service.ForgetPass(username, email, password);
                    if (response == true)
                    {
                        await DisplayAlert("Thông báo", "Mật khẩu mới là: " + password + " .Bạn có thể đăng nhập để đổi lại mật khẩu", "OK");
                        await Navigation.PushAsync(new LoginPage());
                    }
                    else
                    {
                        await DisplayAlert("Thông báo", "Không đổi được mật khẩu", "OK");
                    }

                }
                else
                {
                    await DisplayAlert("Thông báo", "Email nhập không đúng định dạng", "OK");
                }
            }
            else
            {
                await DisplayAlert("Thông báo", "Nhập không đúng. Yêu cầu nhập lại(Các trường không được để trống)", "OK");
            }
        }

        private void BackHome_Clicked(object sender, EventArgs e)
        {
            // Pushes a new menu page onto the navigation stack instead of popping back to an
            // earlier page.
            Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
        }
    }
}
