/*
 * Handles the page's button press: it checks network connectivity and shows an alert when offline,
 * otherwise it loads the public menu data and then pushes the menu page. A load failure shows the
 * same alert and cancels navigation.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElriVia.ViewModels;

namespace ElriVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckInternet : ContentPage
    {
        public CheckInternet()
        {
            InitializeComponent();
            // Set after InitializeComponent, so this title replaces any title given in XAML.
            this.Title = "Tin Thông Tấn";
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                });
            }
            else
            {
                // An offline start cached no menu, and the menu page reads it.
                try
                {
                    await new Services.LoadMenuPublicService().LoadDataMenuPublic();
                }
                catch (Exception)
                {
                    await DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                    // Returning here keeps the menu page from opening when the menu data failed to
                    // load.
                    return;
                }
                await Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
            }
        }
    }
}
