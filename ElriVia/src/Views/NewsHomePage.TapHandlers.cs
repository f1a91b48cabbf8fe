using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
    public partial class NewsHomePage : ContentPage
    {
        public void Reapter_Tapped(object sender, EventArgs e)
        {
            // The sender is the row's Grid, whose only recognizer carries that row's ID as
            // CommandParameter.
            var tappedGestureRecognizer = (TapGestureRecognizer)((View)sender).GestureRecognizers[0];

            Navigation.PushAsync(new PagePublic.DetailHomePage(tappedGestureRecognizer.CommandParameter.ToString()));
        }

        // The topic and ad slides open their HomeUrl outside the app, as on the public home.
        void TapGestureRecognizer_Topic(object sender, EventArgs e) => Launcher.OpenAsync(((TappedEventArgs)e).Parameter.ToString());

        void TapGestureRecognizer_ADV(object sender, EventArgs e) => Launcher.OpenAsync(((TappedEventArgs)e).Parameter.ToString());
    }
}
