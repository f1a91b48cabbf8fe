/*
 * Shows five guide images, loaded from the server address that ConfigConnect returns, in a slider
 * that advances every five seconds while the page is visible, and opens the menu page when the
 * button is clicked. The constructor builds the image list and the timer callback. OnAppearing and
 * OnDisappearing switch that callback on and off through the shared shown and sliding flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElriVia.Controls;
using ElriVia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InfoPage : ContentPage
	{
        List<ListInfo> imageSources = new List<ListInfo>();
        Func<bool> slide;
        bool shown, sliding;
        public InfoPage ()
		{
			InitializeComponent();
			this.Title = "Hướng dẫn sử dụng";
            string wsiteRoute = ConfigConnect.Connect();
            String BaseUrl = wsiteRoute + "BELVILORApiPublic/Image_info/";
            // Captured by the slide lambda, so the index carries over between ticks and is not
            // reset when the page reappears.
            int SlidePosition = 0;
            imageSources.Add(new ListInfo { ThumbImageUrl = BaseUrl + "hd1.jpg" });
            imageSources.Add(new ListInfo { ThumbImageUrl = BaseUrl + "hd2.jpg" });
            imageSources.Add(new ListInfo { ThumbImageUrl = BaseUrl + "hd3.jpg" });
            imageSources.Add(new ListInfo { ThumbImageUrl = BaseUrl + "hd4.jpg" });
            imageSources.Add(new ListInfo { ThumbImageUrl = BaseUrl + "hd5.jpg" });
            imgSlider.ItemsSource = imageSources.ToList();
            // Runs on the UI thread every 5 s while the page is shown: OnAppearing starts it, and
            // it stops at the first tick after the page is left.
            slide = () =>
            {
                if (!shown)
                    return sliding = false;

                SlidePosition++;

                // Wraps after the last of the five images: from index 4, the increment gives 5,
                // which resets to 0.
                if (SlidePosition == 5)
                {
                    SlidePosition = 0;

                }
                imgSlider.Position = SlidePosition;
                return true;
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            shown = true;
            // If the page returns before the old timer's next tick, that timer sees shown is true
            // again and keeps running, so no second timer is started.
            if (!sliding)
            {
                sliding = true;
                Device.StartTimer(TimeSpan.FromSeconds(5), slide);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            shown = false;
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            this.Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
        }

        public class ListInfo
    {
        public string ThumbImageUrl { get; set; }
    }
   
    }
   
}
