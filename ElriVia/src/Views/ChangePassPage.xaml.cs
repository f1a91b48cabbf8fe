/*
 * Handles the change-password page, which has three entry fields: the old password, the new
 * password and the repeated new password. The confirm handler first checks the input locally, then
 * sends the lowercased passwords with the stored customer id to ChangePassService. On success it
 * marks the user as logged out, persists that flag and opens the menu page. On failure it shows an
 * alert.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElriVia.Services;
using ElriVia.ViewModels;
using ElriVia.Helpers;
using ElriVia.Models;

namespace ElriVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePassPage : ContentPage
    {
        public ChangePassPage()
        {
            // Must run first so that the txtpassold, txtpassnew and txtrepassnew fields exist
            // before any handler reads them.
            InitializeComponent();
            Title = "Đổi Mật Khẩu";
        }
        void ButtonBackHome_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
        }
        async void Button_Confirm(object sender, EventArgs e)
        {
            // Each field must be non-null and at least 6 characters long, and old must differ from
            // new. This comparison uses the raw, case-sensitive text.
            if (txtpassold.Text != null && txtpassnew.Text != null && txtrepassnew.Text !=null && txtpassold.Text.Length > 5 && txtpassnew.Text.Length>5 && txtrepassnew.Text.Length > 5 && txtpassold.Text != txtpassnew.Text)
            {
                //so sánh
                if (txtpassnew.Text == txtrepassnew.Text)
                {
                    // All three values are lowercased, so letter case is not sent on to the
                    // service.
                    string oldPassword = txtpassold.Text.ToLower();
                    string newPassword = txtpassnew.Text.ToLower();
                    string repeatPassword = txtrepassnew.Text.ToLower();

                    bool newPass = true;

                    #region -------PHẦN ĐỔI MẬT KHẨU CHO USER-------
                    // Customer_ID must hold a numeric string. A missing key or a non-numeric value
                    // throws here.
                    int UserId = int.Parse(App.Current.Properties["Customer_ID"] as string);

                    ChangePassService changePassService = new ChangePassService();
                    bool checkUpdate = await changePassService.UpdateUserNewPassword(UserId, newPass,newPassword, oldPassword);

                    if (checkUpdate == true)
                    {
                        // The flag is stored as the string "false" and saved before navigation.
                        Application.Current.Properties["IsLogged"] = "false";
                        await Application.Current.SavePropertiesAsync();
                        await Application.Current.MainPage.Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
                    }
                    else
                    {
                        await DisplayAlert("Thông báo", "Mật khâu không đổi được", "OK");
                    }
                    #endregion
                }
                else
                {
                    // Only reached when the new password and its repeat differ, because the
                    // lengths were already checked.
                    await DisplayAlert("Thông báo", "Mật khâu mới không khớp. Yêu cầu nhập lại. Mật khẩu ít nhất 6 kí tự", "OK");
                }


            }
            else
            {
                await DisplayAlert("Thông báo", "Nhập không đúng(hoặc mật khẩu cũ trùng mật khẩu mới). Yêu cầu nhập lại", "OK");
            }
        }
    }
}
