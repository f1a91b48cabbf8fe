/*
 * Searches articles by title text and a date range, then opens the chosen article. A search builds
 * a comma-separated category list from the customer's menu and binds a new SearchViewModel to the
 * page, whose results appear in ListFind. Selecting a result logs the view through
 * CreateUserLogService, except for category 806, and then pushes ArticleDetail. Both handlers
 * check connectivity first. Both read Customer_ID from Application.Current.Properties, and
 * selection also reads Name_User and RegistrationCode, so those keys need to hold values before
 * either handler runs.
 */
using System;
using Xamarin.Forms;
using ElriVia.ViewModels;
using ElriVia.Models;
using ElriVia.Services;
using Xamarin.Forms.Xaml;
using Plugin.DeviceInfo;
using Plugin.Connectivity;

namespace ElriVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {
        SearchViewModel sm;
        private CreateUserLogService _dataService = new CreateUserLogService();
        /// <summary>
        /// Starts as the constructor's Cate but is overwritten on every search before it is passed
        /// to the view model.
        /// </summary>
        string _Cate = "";
        /// <summary>
        /// Cus is not used here. The default range runs from seven days before now to one day after
        /// now, and the result list stays hidden until a search binds results.
        /// </summary>
        public SearchPage(int Cus, string Cate)
        {
            InitializeComponent();
            Title = "Tìm kiếm tin bài";
            startDatePicker.Date = System.DateTime.Now.AddDays(-7);
            endDatePicker.Date = System.DateTime.Now.AddDays(1);
            ListFind.IsVisible = false;
            _Cate = Cate;
        }
        void OnDateSelected1(object sender, DateChangedEventArgs args)
        {
            var date = startDatePicker.Date.ToString();
        }
        void OnDateSelected2(object sender, DateChangedEventArgs args)
        {
            var date = endDatePicker.Date.ToString();
        }
        private async void OnSearchButtonTapped(object sender, EventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
            }
            else
            {
                // Only null is rejected, so whitespace-only input passes and trims to an empty
                // title.
                if (txttitle.Text != null)
                {
                    activity.IsEnabled = true;
                    activity.IsRunning = true;
                    activity.IsVisible = true;
                    string title = txttitle.Text.Trim();
                    // Both dates are sent month first with two-digit month and day and a
                    // four-digit year, separated by dashes.
                    var fd = startDatePicker.Date.ToString("MM-dd-yyyy");
                    var td = endDatePicker.Date.ToString("MM-dd-yyyy");
                    // int.Parse throws if Customer_ID is missing or not an integer string.
                    string r = Application.Current.Properties["Customer_ID"] as string;
                    var cus = int.Parse(r);
                    LoadMenuService service = new LoadMenuService();
                    var ms = await service.LoadDataMenu(cus);
                    string temp = "";
                    // Joins the menu ids with trailing commas, so ids 12 and 34 give "12,34," and
                    // TrimEnd turns that into "12,34". An empty menu leaves temp empty and falls
                    // back to the single category "806".
                    for (int i = 0; i < ms.Count; i++)
                    {
                        temp += ms[i].Id + ",";
                    }
                    if (temp == "")
                    {
                        _Cate = "806";
                    }
                    else
                    {
                        _Cate = temp.TrimEnd(',');
                    }
                    sm = new SearchViewModel(cus, _Cate, title, fd, td);
                    BindingContext = sm;
                    ListFind.IsVisible = true;
                    // The spinner is hidden after a fixed five seconds, independent of when the
                    // view model's data arrives.
                    await System.Threading.Tasks.Task.Delay(5000);
                    activity.IsEnabled = false;
                    activity.IsRunning = false;
                    activity.IsVisible = false;
                }
                else
                {
                    await DisplayAlert("Thông báo", "Yêu cầu nhập nội dung tìm kiếm", "OK");
                }
            }
            
        }
        public async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
            }
            else
            {
                var item = e.SelectedItem as PrimaryModel;
                if (item == null)
                    return;
                int ID = item.Id;
                int Category_ID = item.Category_ID;
                int Primary_ID = item.Id;
                string Title = item.Title;
                string DateTime_In = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
                string FileName = item.FileName;
                string D_ID = CrossDeviceInfo.Current.Id;
                // PublishedDate is split on slashes and its first two parts are swapped, so
                // "a/b/c" becomes "b/a/c". A value with fewer than three parts throws
                // IndexOutOfRangeException.
                var split = item.PublishedDate.Split('/');
                var Published = split[1] + "/" + split[0] + "/" + split[2];
                var Category_ParentID = item.Category_ParentID;
                int User_ID = int.Parse(Application.Current.Properties["Customer_ID"] as string);
                string Name_User = (Application.Current.Properties["Name_User"] as string).ToString();
                string RegistrationCode = (Application.Current.Properties["RegistrationCode"] as string).ToString();
                // Category 806 opens the article without logging. Every other category awaits the
                // log call first, so a failing log call stops navigation.
                if (item.Category_ID == 806)
                {
                    await Navigation.PushAsync(new ArticleDetail(ID));
                }
                else
                {
                    await _dataService.CreateUserLog(User_ID, Name_User, Category_ID, Primary_ID, Title, Published, Category_ParentID, DateTime_In, FileName, D_ID, RegistrationCode);
                    await Navigation.PushAsync(new ArticleDetail(ID));
                }
                ((ListView)sender).SelectedItem = null;
            }
        }
    }
}
