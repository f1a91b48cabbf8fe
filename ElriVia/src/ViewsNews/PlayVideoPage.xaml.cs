/*
 * Plays the video source passed to the constructor on a full page. When the page appears, it sends
 * an orientation message through MessagingCenter, binds the source to the player and hides the
 * status bar on Android. When the page disappears, it restores the status bar, stops playback and
 * sends the opposite message. Playback completing or failing pops the page.
 */
using Xam.Forms.VideoPlayer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ElriVia.ViewsNews
{

  
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayVideoPage : ContentPage
    {

		VideoSource _videoSource;
		public PlayVideoPage(VideoSource videoSource)
		{
			_videoSource = videoSource;
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
            base.OnAppearing();
			MessagingCenter.Send<PlayVideoPage>(this, "allowLandScapePortrait");
            videoPlayer.Source = _videoSource;


            if (Device.RuntimePlatform == "Android")
                DependencyService.Get<IStatusBar>().HideStatusBar();
        }

		async void VideoPlayer_PlayCompletion(object sender, System.EventArgs e)
		{
			await Navigation.PopAsync();
		}

		async void VideoPlayer_PlayError(object sender, VideoPlayer.PlayErrorEventArgs e)
		{
			await Navigation.PopAsync();
		}

        protected override void OnDisappearing()
        {

            if (Device.RuntimePlatform == "Android")
                DependencyService.Get<IStatusBar>().ShowStatusBar();

            // Stopping here ends playback however the page is left, including back navigation that
            // bypasses the pop handlers.
            videoPlayer.Stop();
            MessagingCenter.Send<PlayVideoPage>(this, "preventLandScape");
            base.OnDisappearing();
        }


        void VideoPlayer_BufferingStart(object sender, System.EventArgs e)
		{

		}

		void VideoPlayer_BufferingEnd(object sender, System.EventArgs e)
		{

		}
	}

}
