/*
 * Tablet page that lists news items for one category. The constructor builds a category view model
 * and binds it to the page. Selecting an item checks connectivity and then opens a detail page,
 * and pull-to-refresh rebuilds the view model.
 */
using System;
using System.Collections.ObjectModel;
using ElriVia.PagePublic;
using ElriVia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.DeviceInfo;
using ElriVia.Helpers;
using Xamarin.Forms.Extended;
namespace ElriVia.TabletPublicView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListByCategoryPublicTablet : ContentPage
    {
        private ListByCategoryPublicViewModel npv;
        private int _categoryid;

         public ObservableCollection<NewsModel> ListNews { get; set; }

        public ListByCategoryPublicTablet(int GroupID,string Name)
        {
            InitializeComponent();
            Title = Name.ToString();
            LoadData(GroupID);
            // The id is kept so that refresh and selection can reuse the same category.
            _categoryid = GroupID;
             ((VisualElement)NewsList).IsVisible = true;
        }
        
        public void LoadData(int CategoryID)
        {
           // Each call replaces the previous view model and binding with a new instance.
           npv = new ListByCategoryPublicViewModel(CategoryID);
            BindingContext = npv;
        }

        public async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                // When offline, only the alert is shown and the selection is not cleared.
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
            }
            else
            {
                var item = e.SelectedItem as NewsModel;
                // Clearing SelectedItem at the end raises this handler again with null, which
                // returns here.
                if (item == null)
                    return;

                var documentid = item.DocumentID;

                // For these three category ids, no detail page is pushed.
                if(_categoryid==24 || _categoryid==25 || _categoryid == 26)
                {

                    var sIDList = item.TypeName.Split(',');

                }
                else
                {
                    await Navigation.PushAsync(new DetailHomePage(documentid));
                }
               
                ((ListView)sender).SelectedItem = null;
            }
        }
        protected void NewsList_Refreshing(object sender, EventArgs e)
        {
            LoadData(_categoryid);
            // The refresh spinner is stopped right after the view model is rebuilt, without
            // awaiting anything.
            NewsList.EndRefresh();
        }
    }

   
}
