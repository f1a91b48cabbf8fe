/*
 * Shows a news list for one customer and category once the device's registration has been
 * confirmed by a remote service. If confirmation fails, the page marks the app as not registered
 * and sends the user to the menu page. The constructor keeps the customer and category so that
 * pull-to-refresh and search can reuse them. Picking an item logs the view, except in category
 * 806, and then opens the article detail.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElriVia.Models;
using ElriVia.Services;
using System.Threading.Tasks;
using ElriVia.ViewModels;
using SuaveControls.Views;
using Plugin.DeviceInfo;
using Plugin.Connectivity;

namespace ElriVia.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewsPrimaryPage : ContentPage
	{
		string Cate = "";
		NewsPrimaryViewModel hpv;
		int Cust;
		public NewsPrimaryPage(string name, int CustomerId, string Category)
		{
            // A null name falls back to a fixed title.
            if (name == null) { this.Title = "TIN THAM KHẢO NỘI BỘ "; } else {  this.Title = name.ToString(); }

            InitializeComponent();

			// LoadData is async void, so the constructor does not wait for it. The binding context
			// is set later, once the confirmation call returns.
			LoadData(CustomerId, Category);
			
			Cust = CustomerId;
			Cate = Category;
		}


		private CreateUserLogService _dataService = new CreateUserLogService();


		public async void LoadData(int cus, String _cat)
		{
			string RegistrationCode = Application.Current.Properties["RegistrationCode"] as string;
			string OSName = Application.Current.Properties["OSName"] as string;
			string DeviceName = Application.Current.Properties["DeviceName"] as string;
			string UserEmail = Application.Current.Properties["UserEmail"] as string;
			string PhoneNumber = Application.Current.Properties["PhoneNumber"] as string;
			string DeviceKey = CrossDeviceInfo.Current.Id;
			int Customer_ID = cus;
			GetUserConfirmationService _user = new GetUserConfirmationService();
			var _kq = await _user.GetUserConfirmation(Customer_ID, PhoneNumber, UserEmail, RegistrationCode, DeviceName, OSName, DeviceKey);

			// Only the first returned record is checked. It must not be deleted, and its device
			// key, phone and email must all equal the values that were sent.
			if (_kq[0].Deleted == false && _kq[0].DeviceKey == DeviceKey && _kq[0].PhoneNumber == PhoneNumber && _kq[0].UserEmail == UserEmail)
			{
				await Task.Delay(200);
				hpv = new NewsPrimaryViewModel(Customer_ID, _cat);
				this.BindingContext = hpv;
			}
			else
			{
				// Records the failed confirmation in app properties before leaving the page.
				Application.Current.Properties["IsRegister"] = "false";
				await Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
				await DisplayAlert("Thông báo", "Code trên thiết bị đã hết hạn hoặc bị khóa", "OK");
				return;
			}
		}

        protected void NewsList_Refreshing(object sender, EventArgs e)
        {
            // LoadData is not awaited, so EndRefresh runs right away, before the new data is
            // bound.
            LoadData(Cust, Cate);
            lstView.EndRefresh();
        }

        public async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected == false)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
            }
            else
            {
                var item = e.SelectedItem as PrimaryModel;
                if (item == null)
                    return;
                var ID = item.Id;
                var _Category_ID = item.Category_ID;
                var ArticleId = item.Id;
                var ArticleTitle = item.Title;
                var Timeview = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
                var FileName = item.FileName;
                var DeviceKey = CrossDeviceInfo.Current.Id;
                // PublishedDate must split on '/' into at least three parts. The first two parts
                // are swapped, so "25/12/2020" becomes "12/25/2020".
                string[] _Date = item.PublishedDate.Split('/');
                var ViewDate = _Date[1] + "/" + _Date[0] + "/" + _Date[2];
                var _Category_ParentID = item.Category_ParentID;
                // The customer id is parsed from app properties, not taken from the constructor.
                // Parsing throws if the value is missing or not numeric.
                var Customer_ID = int.Parse(Application.Current.Properties["Customer_ID"] as string);
                var Name_User = (Application.Current.Properties["Name_User"] as string).ToString();
                var MACCode = (Application.Current.Properties["RegistrationCode"] as string).ToString();

                // Both branches open the same article. Only the logging step is skipped for
                // category 806.
                if (item.Category_ID == 806)
                {
                    await Navigation.PushAsync(new ArticleDetail(ID));
                }
                else
                {
                    await _dataService.CreateUserLog(Customer_ID, Name_User, _Category_ID, ArticleId, ArticleTitle, ViewDate, _Category_ParentID, Timeview, FileName, DeviceKey, MACCode);
                    await Navigation.PushAsync(new ArticleDetail(ID));
                }
                ((ListView)sender).SelectedItem = null;
            }
        }
        private void Search_Clicked(object sender, EventArgs e)
        {
            var Customer_ID = int.Parse(Application.Current.Properties["Customer_ID"] as string);
            // Search gets the category given at construction.
            this.Navigation.PushAsync(new SearchPage(Customer_ID, Cate));
        }

    }
}
