/*
 * Builds the app's side menu and picks the detail page from login flags kept as strings in
 * Application.Current.Properties. The constructor reads "IsLogged", "IsRegister", "Customer_ID"
 * and the user name keys, then shows either the logged-in home page or the public news page for
 * phone or tablet. OnAppearing fills the menu list through the bound view model. Taps on menu
 * items are routed by their TypeID to popups, pushed pages, a font-size choice or a data reset.
 * Font-size changes and logout both replace Application.Current.MainPage with a fresh MenuPage, so
 * the constructor's flag checks run again.
 */
using System;
using System.Collections.Generic;
using MvvmHelpers;
using ElriVia.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElriVia.Services;
using Plugin.Connectivity;
using ImageCircle.Forms.Plugin.Abstractions;
using ElriVia.TabletPublicView;
using Rg.Plugins.Popup.Services;

namespace ElriVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : MasterDetailPage
    {
        /// <summary>
        /// Looked up by name only in the logged-in branch of the constructor, so it stays null on
        /// the public page.
        /// </summary>
        Label loginbtn;
        Label lblc;

        /// <summary>
        /// Typed view of BindingContext. It reads null if the context is not a MenusGroupViewModel,
        /// and setting it rebinds the XAML to the given view model.
        /// </summary>
        MenusGroupViewModel ViewModel
        {
            get { return BindingContext as MenusGroupViewModel; }
            set
            {
                BindingContext = value;
            }
        }
        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
               
                // Loading only when the list is empty stops the menu from loading again when the
                // page reappears, such as after returning from a pushed page. Exceptions from the
                // check or the load are caught here and go no further.
                if (ViewModel.Items.Count == 0)
                {
                    ViewModel.LoadMenusCommand.Execute(null);
                }


            }
            catch (Exception ec)
            {
               
            }
        }

        List<MenuPage> ListMenu = new List<MenuPage>();
        
        [Obsolete]
        public MenuPage(MenusGroupViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
            // Public mode is chosen only when neither flag has ever been stored, as on a first
            // launch. After logout has written both flags as "false", the else branch handles the
            // user instead.
            if ((!Application.Current.Properties.ContainsKey("IsLogged") && !Application.Current.Properties.ContainsKey("IsRegister")))
            {
                label_txtvn.IsVisible = true;
                button_login.IsVisible = false;
                // Tablets get their own public news layout.
                if(Device.Idiom == TargetIdiom.Tablet)
                {
                    Detail = new NavigationPage(new NewsHomePublicTablet());
                }
                else
                {
                    Detail = new NavigationPage(new NewsHomePublicPage());
                }
                
                imageuser.Source = "user_off.jpg";

            }
            else
            {
                // Reached when either "IsLogged" or "IsRegister" is stored. Flags are kept as
                // strings ("true"/"false"), so they are read with "as string"; a missing
                // "IsLogged" reads as null.
                Application.Current.Properties.TryGetValue("IsLogged", out var logged);
                string str = logged as string;
                
                if (!Application.Current.Properties.ContainsKey("IsRegister"))
                {
                    // This stores a bool rather than a string, so the "as string" read below
                    // yields null. Convert.ToBoolean of a null string is false, which sends the
                    // user to the public branch.
                    Application.Current.Properties["IsRegister"] = false;
                }
                string strregister = Application.Current.Properties["IsRegister"] as string;
                loginbtn = this.FindByName<Label>("lblLogin");
                lblc = this.FindByName<Label>("lblHello");
                // Both flags must parse as true, and Convert.ToBoolean ignores case. Example:
                // "true", "true" and Customer_ID "42" open HomePageLogin(42), while "true" with
                // IsRegister "false" falls to the public page.
                if (Convert.ToBoolean(str) && Convert.ToBoolean(strregister))
                {
                    // Customer_ID must be stored as a decimal integer string here, because
                    // int.Parse throws on null or on other text.
                    int cus = int.Parse(Application.Current.Properties["Customer_ID"] as string);
                    Detail = new NavigationPage(new HomePageLogin(cus));
                    label_txtvn.IsVisible = false;
                    button_login.IsVisible = true;
                    loginbtn.IsVisible = false;
                    // Seeding "" means a missing name shows as an empty greeting. The "UserName"
                    // fallback is reached only when "Name_User" holds null or a non-string value.
                    if (!Application.Current.Properties.ContainsKey("Name_User"))
                    {
                        Application.Current.Properties["Name_User"] = "";
                    }
                    string User_Name = Application.Current.Properties["Name_User"] as string;
                    if (User_Name == null)
                    {
                        User_Name = Application.Current.Properties["UserName"] as string;
                    }


                    // Example: a stored name "abc" is shown as " ABC".
                    lblc.Text = " " + User_Name.ToUpper();

                    lblc.IsVisible = true;
                    imageuser.Source = "user_off.jpg";
                }
                else
                {
                    if (Device.Idiom == TargetIdiom.Tablet)
                    {
                        Detail = new NavigationPage(new NewsHomePublicTablet());
                    }
                    else
                    {
                        Detail = new NavigationPage(new NewsHomePublicPage());
                    }


                    label_txtvn.IsVisible = true;
                    button_login.IsVisible = false;

                    imageuser.Source = "user_off.jpg";
                }
            }

           
        }

        /// <summary>
        /// Dispatches on the tapped child's TypeID. Values not listed fall to default and only
        /// clear the selection and close the menu. e.Item must be a MenuChildViewModel, since the
        /// cast result is used without a null check.
        /// </summary>
        async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            MenuChildViewModel menu = e.Item as MenuChildViewModel;
            switch (menu.TypeID)
            {
                case 1:
                    
                    // Type 1 does nothing beyond warning when offline, and a connected tap just
                    // closes the menu.
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                        break;
                    }
                    break;
                case 115:
                   
                    // Popups go through the Rg.Plugins.Popup stack with animation on, not through
                    // Navigation.
                    await PopupNavigation.Instance.PushAsync(new ContactPopup() ,true);
                    break;
                case 116:
                    await PopupNavigation.Instance.PushAsync(new EmailPopup(), true);
                    break;
                case 117:
                    await Navigation.PushAsync(new InfoPage());
                    break;
                case 113:
                    await Navigation.PushAsync(new ChangePassPage());

                    break;
                case 111:
                    // The returned string is the chosen button's text, so the cases below must
                    // match these labels exactly. A dismissal that returns null matches no case
                    // and changes nothing.
                    string responses = await DisplayActionSheet("Thay đổi cỡ chữ", "Cancel", null, "Nhỏ", "Trung bình", "Lớn", "Rất lớn");
                    // Sizes are stored as strings. Tablets use 20/22/24/26 and phones use
                    // 18/20/22/24 for the same four choices, so "Lớn" means 24 on a tablet and 22
                    // on a phone.
                    if (Device.Idiom == TargetIdiom.Tablet)
                    {
                        switch (responses)
                        {
                            case "Cancel":
                                break;
                            case "Nhỏ":
                                Application.Current.Properties["Font_Size"] = "20";
                                // Replacing MainPage with a new MenuPage and a fresh view model
                                // rebuilds the whole UI after the size is stored.
                                Application.Current.MainPage = new NavigationPage(new MenuPage(new ViewModels.MenusGroupViewModel()));
                                break;
                            case "Trung bình":
                                Application.Current.Properties["Font_Size"] = "22";
                                Application.Current.MainPage = new NavigationPage(new MenuPage(new ViewModels.MenusGroupViewModel()));
                                break;
                            case "Lớn":
                                Application.Current.Properties["Font_Size"] = "24";
                                Application.Current.MainPage = new NavigationPage(new MenuPage(new ViewModels.MenusGroupViewModel()));
                                break;
                            case "Rất lớn":
                                Application.Current.Properties["Font_Size"] = "26";
                                Application.Current.MainPage = new NavigationPage(new MenuPage(new ViewModels.MenusGroupViewModel()));
                                break;
                        }
                    }
                    else
                    {
                        switch (responses)
                        {
                            case "Cancel":
                                break;
                            case "Nhỏ":
                                Application.Current.Properties["Font_Size"] = "18";
                                Application.Current.MainPage = new NavigationPage(new MenuPage(new ViewModels.MenusGroupViewModel()));
                                break;
                            case "Trung bình":
                                Application.Current.Properties["Font_Size"] = "20";
                                Application.Current.MainPage = new NavigationPage(new MenuPage(new ViewModels.MenusGroupViewModel()));
                                break;
                            case "Lớn":
                                Application.Current.Properties["Font_Size"] = "22";
                                Application.Current.MainPage = new NavigationPage(new MenuPage(new ViewModels.MenusGroupViewModel()));
                                break;
                            case "Rất lớn":
                                Application.Current.Properties["Font_Size"] = "24";
                                Application.Current.MainPage = new NavigationPage(new MenuPage(new ViewModels.MenusGroupViewModel()));
                                break;
                        }
                    }
                    break;
                case 120:
                    if (await DisplayAlert("Thông báo", "Bạn có chắc chắn muốn làm mới lại dữ liệu của ứng dụng", "OK", "Cancel"))
                    {
                        // Only files directly inside the local app-data folder are listed, so
                        // subfolders and their contents are left alone.
                        string[] files = System.IO.Directory.GetFiles(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)));
                        foreach (string file in files)
                        {
                            string fileName = System.IO.Path.GetFileName(file);
                            // The two menu caches are kept so the menu can still load after the
                            // reset. The news database stays open in App.Database, so it is emptied
                            // below rather than deleted.
                            if (fileName != "menu.json" && fileName != "menu_public.json" && fileName != "BELVILORNews.db3")
                            {
                                string filePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), fileName);
                                System.IO.File.Delete(filePath);
                            }
                        }
                        // Clears the news rows through the open database connection instead of
                        // removing its file.
                        await App.Database.DeleteNewsAsync();
                    }
                    break;
                default:
                    break;
            }

            ((ListView)sender).SelectedItem = null;
            // The selection is cleared just before this so the same item can be tapped again.
            // Closing the master pane returns the user to the detail page.
            IsPresented = false;
        }

        Uri uri;
        public async void OpenBrowser(Uri uri)
        {
            // SystemPreferred asks Xamarin.Essentials for the platform's in-app browser view where
            // one exists.
            await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }

        async void LogOut_Clicked(object sender, EventArgs e)
        {
            // Flags are written as the string "false" so that Convert.ToBoolean in the constructor
            // can read them. SavePropertiesAsync writes them to storage before the page is
            // rebuilt.
            if (await DisplayAlert("Thông báo", "Bạn có chắc chắn muốn đăng xuất", "Ok", "Cancel"))
            {
                Application.Current.Properties["IsLogged"] = "false";
                Application.Current.Properties["IsRegister"] = "false";
                await Application.Current.SavePropertiesAsync();
                // The new MenuPage sees "IsLogged" present but false, so it shows public news and
                // the login label. It replaces the logged-in pages rather than going on top of them.
                Application.Current.MainPage = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
            }
            

        }

        async void Login_Tapped(object sender, EventArgs e)
        {
            // The login page is pushed on the NavigationPage that wraps this page. When offline,
            // the alert is shown through MainPage instead.
            if (CrossConnectivity.Current.IsConnected)
            {

                await Navigation.PushAsync(new LoginPage());
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
            }
           
        }
    }
}
