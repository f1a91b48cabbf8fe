using System;
using ElriVia.Services.Components.NewsComponent;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsHomePage : ContentPage
    {
        public void Reapter_Tapped(object sender, EventArgs e)
        {
            // The sender is the row's Grid, whose only recognizer carries that row's ID as
            // CommandParameter.
            var tappedGestureRecognizer = (TapGestureRecognizer)((View)sender).GestureRecognizers[0];

            DisplayAlert("TappedRow", tappedGestureRecognizer.CommandParameter.ToString(), "Ok");
        }
    }
}
