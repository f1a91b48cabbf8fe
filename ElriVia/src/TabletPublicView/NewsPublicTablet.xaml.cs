/*
 * Binds a new NewsPublicPageViewModel when the page is built and again on each pull-to-refresh.
 * Tapping a row checks connectivity, opens a DetailHomePage for the item's DocumentID, then clears
 * the selection.
 */
using System;
using System.Collections.ObjectModel;
using ElriVia.PagePublic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using System.Net.Http;
using ElriVia.Models;
namespace ElriVia.TabletPublicView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewsPublicTablet : ContentPage
	{
		

		public ObservableCollection<NewsModel> ListNews { get; set; }
		NewsPublicPageViewModel npv;
		public NewsPublicTablet()
		{
			InitializeComponent();
			Title = "TIN THỜI SỰ   ";
			LoadData();
			NewsList.IsVisible = true;

		}
		/// <summary>
		/// Each call replaces the binding context with a new view model instead of reusing the old
		/// one.
		/// </summary>
		public void LoadData() {

			npv = new NewsPublicPageViewModel();
		 
			this.BindingContext = npv;
			
		}

		public async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (!CrossConnectivity.Current.IsConnected) {
				await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
				return;
			}
			// Clearing the selection below raises this handler again with a null item, which exits
			// here.
			var item = e.SelectedItem as NewsModel;
			if (item == null)
				return;
			string ID = item.DocumentID;

			await Navigation.PushAsync(new DetailHomePage(ID));

			((ListView)sender).SelectedItem = null; // de-select the row
		}
		/// <summary>
		/// The refresh spinner is stopped right after the new view model is bound.
		/// </summary>
		protected void NewsList_Refreshing(object sender, EventArgs e)
		{
			LoadData();
			// close it manually
			this.NewsList.EndRefresh();
		}
	}
}
