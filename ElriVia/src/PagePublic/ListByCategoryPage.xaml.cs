/*
 * Shows the news in one category as a list page whose title is the category name. The constructor
 * builds a ListByCategoryPublicViewModel for the category and binds it to the page. It keeps the
 * category id so that pull-to-refresh can rebuild the view model. Tapping an item checks
 * connectivity first, then opens a detail page by the item's DocumentID.
 */
using FFImageLoading.Forms;
using Plugin.Connectivity;
using System;
using System.Collections.ObjectModel;
using ElriVia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.PagePublic
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListByCategoryPage : ContentPage
    {
        #region "-------------------- Accessor --------------------"
        // Accessor
        ListByCategoryPublicViewModel npv;
        public ObservableCollection<NewsModel> ListNews { set; get; }
        #endregion

        #region "-------------------- Variable --------------------"
        // Local variable
        int _categoryid;
        #endregion

        #region "-------------------- Contructor --------------------"
        public ListByCategoryPage(int GroupID, string Name)
        {
            InitializeComponent();
            // The title comes from the caller's name argument, so a null name throws here before
            // any data is loaded.
            this.Title = Name.ToString();
            LoadData(GroupID);
            // NewsList_Refreshing reads this id later to rebuild the view model for the same
            // category.
            _categoryid = GroupID;
            NewsList.IsVisible = true;
        }
        #endregion

        #region "-------------------- Load data --------------------"
        /// <summary>
        /// Load data for listview
        /// </summary>
        /// <param name="CategoryID"></param>
        public void LoadData(int CategoryID)
        {
            npv = new ListByCategoryPublicViewModel(CategoryID);

            // Each call swaps in a new view model, so the XAML bindings re-read from the fresh
            // instance.
            this.BindingContext = npv;
        }
        #endregion

        #region "-------------------- Xử lý Listview --------------------"
        /// <summary>
        /// On item selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // When offline, the page only shows an alert and the selection stays as it is.
            if (CrossConnectivity.Current.IsConnected)
            {
                var item = e.SelectedItem as NewsModel;
                // Clearing SelectedItem below raises this handler again with a null item, and this
                // check ends that second call.
                if (item == null)
                    return;

                string docID = item.DocumentID;

                #region "- Chuyển sang trang chi tiết -"
                // Chuyển sang trang chi tiết
                
                if (_categoryid == 24 || _categoryid == 25 || _categoryid == 26)
                {
                    string typename = item.TypeName;
                    string[] Names = typename.Split(',');
                }
                else
                {
                    // Category ids other than 24, 25 and 26 open the detail page for the item's
                    // DocumentID.
                    await Navigation.PushAsync(new DetailHomePage(docID));
                }

                #endregion

                ((ListView)sender).SelectedItem = null;
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
            }
        }
        #endregion

        #region "-------------------- Xử lý Refash, Search --------------------"
        /// <summary>
        /// NewsList_Refreshing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void NewsList_Refreshing(object sender, EventArgs e)
        {
            // Refesh
            LoadData(_categoryid);
            // Stops the pull-to-refresh indicator once the new view model is bound.
            NewsList.EndRefresh();
        }
        #endregion

    }
}
