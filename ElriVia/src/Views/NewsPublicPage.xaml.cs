using System.Collections.ObjectModel;
using Plugin.Connectivity;
using ElriVia.Models;
using ElriVia.PagePublic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsPublicPage : ContentPage
    {
        /// <summary>
        /// The npv.
        /// </summary>
        private NewsPublicPageViewModel npv;

        /// <summary>
        /// Gets or sets the list news.
        /// </summary>
        /// <value>The list news.</value>
        public ObservableCollection<NewsModel> ListNews { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ElriVia.Views.NewsPublicPage"/> class.
        /// </summary>
        public NewsPublicPage()
        {
            InitializeComponent();
            Title = "TIN THỜI SỰ   ";
            LoadData();
            NewsList.IsVisible = true;
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        public void LoadData()
        {
            npv = new NewsPublicPageViewModel();
            // Items and IsBusy in the XAML bind to this view model, so a refresh swaps in a fresh
            // instance and the list re-binds to its items.
            BindingContext = npv;
        }

        /// <summary>
        /// Ons the item selected.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        public async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Checked before the selection is read, so with no connection the row stays selected
            // and no detail page opens.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                return;
            }

            var news = e.SelectedItem as NewsModel;
            // Clearing SelectedItem below raises this handler again with a null item, which
            // returns here.
            if (news == null)
            {
                return;
            }

            var documentId = news.DocumentID;
            await Navigation.PushAsync(new DetailHomePage(documentId));
            var listView = (ListView)sender;
            // Clearing the selection lets the same article be tapped again; it runs only after the
            // pushed page is shown.
            listView.SelectedItem = null;
        }

        /// <summary>
        /// Newses the list refreshing.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected void NewsList_Refreshing(object sender, System.EventArgs e)
        {
            LoadData();
            // Called straight after the swap, so the spinner stops without waiting for the new
            // data.
            NewsList.EndRefresh();
        }
    }
}
