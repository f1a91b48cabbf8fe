/*
 * Builds and drives a side menu of expandable groups bound through Items. LoadMenusCommand refills
 * Items in a fixed order: a home group, the groups read from menu_public.json sorted by Sort,
 * server groups for a logged-in and registered customer, then guide, contact and settings groups.
 * The IsLogged and IsRegister application properties decide which groups appear and whether
 * reading waits on a timer. RefreshItemsCommand handles a tap: it collapses the previously tapped
 * group, expands or toggles the tapped one, and for certain ids checks connectivity before pushing
 * a page.
 */
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ElriVia.Models;
using ElriVia.PagePublic;
using ElriVia.TabletPublicView;
using ElriVia.Services;
using ElriVia.Views;
using Xamarin.Forms;
using Plugin.Connectivity;

namespace ElriVia.ViewModels
{
    public class MenusGroupViewModel : BaseViewModel
    {

        public MenusGroupViewModel()
        {
            items = new ObservableCollection<MenuViewModel>();
            Items = new ObservableCollection<MenuViewModel>();
            // The load runs asynchronously; the refresh command receives the tapped MenuViewModel
            // as its parameter.
            LoadMenusCommand = new Command(async () => await ExecuteLoadItemsCommandAsync());
            RefreshItemsCommand = new Command<MenuViewModel>((MenuViewModel item) => ExecuteRefreshItemsCommand(item));
        }

        bool isEmpty;
        /// <summary>
        /// Set when the menu could not be built from its data.
        /// </summary>
        public bool IsEmpty
        {
            get => isEmpty;
            set => SetProperty(ref isEmpty, value);
        }

        /// <summary>
        /// Last group passed to the tap handler; it decides between toggling that same group and
        /// switching to a new one.
        /// </summary>
        MenuViewModel _menuVM;
        /// <summary>
        /// Id ranges pick the action: 11 to 39 opens a category list, above 799 opens a news page
        /// when logged in, 117 opens the info page, and 5 opens a fresh menu page only when the
        /// group differs from the last one. Example: a first tap on id 20 with _menuVM null takes
        /// the else branch, expands the group and pushes the list; tapping id 20 again pushes the
        /// list again and collapses it.
        /// </summary>
        private async void ExecuteRefreshItemsCommand(MenuViewModel item)
        {
            
            // Same group as last time: navigate first, then flip its expansion.
            if (_menuVM == item)
            {
                int id = item.Id;
                string name = item.Name;
                bool isNews = item.isNews;
                // Bounds are exclusive, so ids 10 and 40 trigger nothing here.
                if (id > 10 && id < 40)
                {
                    // Each navigation is preceded by a connectivity check; offline, only an alert
                    // is shown and the expansion below still flips.
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                    }
                    else
                    {
                        if (Device.Idiom == TargetIdiom.Tablet)
                        {
                            // Device.Idiom picks the tablet page; phones and any other idiom get
                            // ListByCategoryPage.
                            await Application.Current.MainPage.Navigation.PushAsync(new ListByCategoryPublicTablet(id, name));
                        }
                        else
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new ListByCategoryPage(id, name));
                        }
                    }
                }
                // Not chained with else, but the id ranges do not overlap, so at most one page is
                // pushed per tap.
                if (id > 799)
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                    }
                    else
                    {
                        // IsLogged is stored as a string; a missing or non-string value becomes
                        // null through as, Convert.ToBoolean turns null into false, and no page
                        // opens.
                        if (Application.Current.Properties.ContainsKey("IsLogged") && Convert.ToBoolean(Application.Current.Properties["IsLogged"] as string))
                        {
                            var customerId = Application.Current.Properties["Customer_ID"];
                            // The stored Customer_ID is converted to an int and the group id is
                            // passed as text, e.g. 812 becomes "812".
                            await Application.Current.MainPage.Navigation.PushAsync(new NewsPrimaryPage(name, Convert.ToInt32(customerId), id.ToString()));
                        }
                    }
                }

                if (id == 117)
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                    }
                    else
                    {
                    await Application.Current.MainPage.Navigation.PushAsync(new InfoPage());
                    }
                }
                // Runs only after any awaited push has finished.
                item.Expanded = !item.Expanded;
            }
            else
            {

                // Collapses the previous group first so only the newly tapped one shows its
                // children.
                if (_menuVM != null)
                    _menuVM.Expanded = false;
                item.Expanded = true;
                int id = item.Id;
                string name = item.Name;
                bool isNews = item.isNews;
                // Same id dispatch as the branch above, plus the id 5 case.
                if (id > 10 && id < 40)
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                    }
                    else
                    {
                        if (Device.Idiom == TargetIdiom.Tablet)
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new ListByCategoryPublicTablet(id, name));
                        }
                        else
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new ListByCategoryPage(id, name));
                        }
                    }
                }
                if(id > 799)
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                    }
                    else
                    {
                        if (Application.Current.Properties.ContainsKey("IsLogged") && Convert.ToBoolean(Application.Current.Properties["IsLogged"] as string))
                        {
                           var customerId = Application.Current.Properties["Customer_ID"];
                            await Application.Current.MainPage.Navigation.PushAsync(new NewsPrimaryPage(name, Convert.ToInt32(customerId), id.ToString()));
                        }
                    }
                }
                // Id 5 is the fixed home group built by the loader; this opens a new menu page
                // with its own view model.
                if (id == 5)
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                    }
                    else
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
                       
                    }
                }
                if(id == 117)
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                    }
                    else
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new InfoPage());
                    }
                }
                
            }
            // Stored last, so a tap that arrives while a push is awaited still compares against
            // the older group.
            _menuVM = item;
        }

        /// <summary>
        /// Backing field for Items; the setter raises a change notification when the collection
        /// itself is replaced.
        /// </summary>
        ObservableCollection<MenuViewModel> items;

        /// <summary>
        /// Get or set the Menus
        /// </summary>
        public ObservableCollection<MenuViewModel> Items { get { return items; } set { SetProperty(ref items, value); } }

        /// <summary>
        /// Get or set the value of IsExpanded
        /// </summary>
        public bool isExpanded;

        /// <summary>
        /// Get or set the value of LoadMenusCommand
        /// </summary>
        public Command LoadMenusCommand { get; set; }

        /// <summary>
        /// Get or set the value of RefreshItemsCommand
        /// </summary>
        public Command<MenuViewModel> RefreshItemsCommand { get; set; }
        /// <summary>
        /// Clears Items and rebuilds it. When logged in and registered, it reads the file at once
        /// and merges server groups. When both keys exist but are not both true, it reads at once,
        /// or after 3 s if the file is absent. When the keys are absent, it always reads after 5 s.
        /// Exceptions thrown inside a timer callback happen outside this try.
        /// </summary>
        private async Task ExecuteLoadItemsCommandAsync()
        {
            try
            {
                // Returning here still passes through finally, which resets IsBusy.
                if (IsBusy) return;

                IsBusy = true;


                // Emptied at once; on the timer paths Items stays empty until the callback
                // rebuilds it.
                Items.Clear();

                // Home has no children, so its group shows no arrow and tapping it only navigates.
                List<MenuChild> Home = new List<MenuChild>();

                List<MenuChild> ads = new List<MenuChild>();
                ads.Add(new MenuChild("  + Đổi mật khẩu", 113));

                List<MenuChild> Contact = new List<MenuChild>()
                { 
                    new MenuChild("+ Liên hệ", 115),
                    new MenuChild("+ Email góp ý", 116)
                };
                    
                // Also empty; the guide group it feeds only acts through its id 117 on tap.
                List<MenuChild> Slider = new List<MenuChild>();

                // The logged-in settings group offers the password change plus settings; the other
                // paths use ListSetting, which has settings only.
                List<MenuChild> ListSettingLogin = new List<MenuChild>()
                {
                    new MenuChild("+ Đổi mật khẩu",113),
                    new MenuChild("+ Thiết lập",111)
                };

                List<MenuChild> ListSetting = new List<MenuChild>()
                {
                    new MenuChild("+ Thiết lập",111)
                };

                // The file in the app's local data folder is the source of the public groups on
                // every path.
                string filename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "menu_public.json");





                // Both keys must exist; otherwise the final else path with its five-second delay
                // is taken.
                if (Application.Current.Properties.ContainsKey("IsLogged") 
                    && Application.Current.Properties.ContainsKey("IsRegister"))
                {
                    string IsLogged = Application.Current.Properties["IsLogged"] as string;
                    string IsRegister = Application.Current.Properties["IsRegister"] as string;

                    // Values are stored as strings, so "True" and "False" parse case-insensitively
                    // and a null string counts as false.
                    if (Convert.ToBoolean(IsLogged) && Convert.ToBoolean(IsRegister))
                    {
                        List<Menus> ListHome = new List<Menus>();

                        // The home group always comes first, with id 5, which the tap handler maps
                        // to the menu page.
                        ListHome.Add(new Menus("Trang chủ", Home, "Home_black.png", 5, true));

                        foreach (var item in ListHome)
                        {
                            Items.Add(new MenuViewModel(item, false));
                        }


                        // Read as a string; a null value converts to 0 for the service call below.
                        var CustomerProps = Application.Current.Properties["Customer_ID"] as string;

                        LoadMenuService loadmenu = new LoadMenuService();

                        List<Menus> menucustomer = new List<Menus>();

                        // Awaited before the file is read, so only the home group is visible until
                        // the server groups arrive.
                        menucustomer = await loadmenu.LoadDataMenu(Convert.ToInt32(CustomerProps));

                        // Drops any server group with Id 5 so the fixed home group above is not
                        // listed twice.
                        menucustomer.RemoveAll(r => r.Id == 5);


                        // Read without an existence check: a missing file throws, lands in the
                        // catch, and leaves only the home group in Items.
                        using (StreamReader reader = new StreamReader(filename))
                        {
                            // List.Sort is not stable, so groups sharing a Sort value can come out
                            // in any order; Sort values 3, 1, 2 list the groups as 1, 2, 3.
                            List<Menus> menugroup = JsonConvert.DeserializeObject<List<Menus>>(reader.ReadToEnd());
                            //Add the sort Index
                            menugroup.Sort((x, y) => { return x.Sort.CompareTo(y.Sort); });
                            if (menugroup.Count > 0)
                            {
                                foreach (var item in menugroup)
                                {
                                    // Each file group starts collapsed; its children are wrapped
                                    // now and shown on expand.
                                    Items.Add(new MenuViewModel(item, false));
                                }
                            }
                        }

                        // With or without server groups, the same three fixed groups end the list:
                        // guide (117), contact (101) and settings with password change (102).
                        if (menucustomer != null && menucustomer.Count > 0)
                        {
                            foreach (var item in menucustomer)
                            {
                                // Server groups keep the order the service returned; ids above 799
                                // open a news page on tap.
                                Items.Add(new MenuViewModel(item, false));
                            }
                            // Only 117 has a tap action of these three; 101 and 102 just expand to
                            // show their children.
                            Items.Add(new MenuViewModel(new Menus("Hướng dẫn sử dụng", Slider, "slider.png", 117, false), false));
                            Items.Add(new MenuViewModel(new Menus("Thông tin liên hệ", Contact, "contact.png", 101, false), false));
                            Items.Add(new MenuViewModel(new Menus("Cài đặt", ListSettingLogin, "settings.png", 102, false), false));
                        }
                        else
                        {
                            Items.Add(new MenuViewModel(new Menus("Hướng dẫn sử dụng", Slider, "slider.png", 117, false), false));

                            Items.Add(new MenuViewModel(new Menus("Thông tin liên hệ", Contact, "contact.png", 101, false), false));
                            Items.Add(new MenuViewModel(new Menus("Cài đặt", ListSettingLogin, "settings.png", 102, false), false));
                        }

                    }
                    else
                    {
                        // When the cache file is not there yet, reading is put off by three
                        // seconds, presumably giving it time to be written; if it is still missing
                        // then, the menu is left without those groups.
                        if (!File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "menu_public.json")))
                        {
                            // Returning false makes this a one-shot timer. The callback runs after
                            // IsBusy has already been reset, so it clears the groups a second load
                            // in that window has added.
                            Device.StartTimer(TimeSpan.FromSeconds(3), () =>
                            {
                                if (!File.Exists(filename))
                                    return false;
                                // Cleared again because the callback rebuilds the whole list, home
                                // group included.
                                Items.Clear();
                                using (StreamReader reader = new StreamReader(filename))
                                {
                                    // Same parse and sort as the logged-in path; an empty file
                                    // list still yields home plus the three fixed groups.
                                    List<Menus> menugroup = JsonConvert.DeserializeObject<List<Menus>>(reader.ReadToEnd());
                                    //Add the sort Index
                                    menugroup.Sort((x, y) => { return x.Sort.CompareTo(y.Sort); });


                                    List<Menus> ListHome = new List<Menus>();

                                    ListHome.Add(new Menus("Trang chủ", Home, "Home_black.png", 5, true));
                                    if (ListHome != null && ListHome.Count > 0)
                                    {
                                        foreach (var item in ListHome)
                                        {
                                            Items.Add(new MenuViewModel(item, false));
                                        }
                                        if (menugroup.Count > 0)
                                        {

                                            foreach (var item in menugroup)
                                            {
                                                Items.Add(new MenuViewModel(item, false));
                                            }
                                        }

                                        Items.Add(new MenuViewModel(new Menus("Hướng dẫn sử dụng", Slider, "slider.png", 117, false), false));
                                        Items.Add(new MenuViewModel(new Menus("Thông tin liên hệ", Contact, "contact.png", 101, false), false));
                                        // These paths use ListSetting, so no password change entry
                                        // appears.
                                        Items.Add(new MenuViewModel(new Menus("Cài đặt", ListSetting, "settings.png", 102, false), false));
                                    }
                                    else
                                    {
                                        IsEmpty = true;
                                    }
                                }
                                return false;
                            });
                        }
                        else
                        {
                            // File present: the list is built immediately, in the same order as
                            // the delayed callback above.
                            using (StreamReader reader = new StreamReader(filename))
                            {
                                List<Menus> menugroup = JsonConvert.DeserializeObject<List<Menus>>(reader.ReadToEnd());
                                //Add the sort Index
                                menugroup.Sort((x, y) => { return x.Sort.CompareTo(y.Sort); });


                                List<Menus> ListHome = new List<Menus>();

                                ListHome.Add(new Menus("Trang chủ", Home, "Home_black.png", 5, true));
                                if (ListHome != null && ListHome.Count > 0)
                                {
                                    foreach (var item in ListHome)
                                    {
                                        Items.Add(new MenuViewModel(item, false));
                                    }
                                    if (menugroup.Count > 0)
                                    {

                                        foreach (var item in menugroup)
                                        {
                                            Items.Add(new MenuViewModel(item, false));
                                        }
                                    }

                                    Items.Add(new MenuViewModel(new Menus("Hướng dẫn sử dụng", Slider, "slider.png", 117, false), false));
                                    Items.Add(new MenuViewModel(new Menus("Thông tin liên hệ", Contact, "contact.png", 101, false), false));
                                    Items.Add(new MenuViewModel(new Menus("Cài đặt", ListSetting, "settings.png", 102, false), false));
                                }
                                else
                                {
                                    IsEmpty = true;
                                }
                            }
                        }
                    }

                }
                else
                {
                    // No login keys at all: both branches wait five seconds before building, even
                    // when the file is already there.
                    if (!File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "menu_public.json")))
                    {
                        // Same rebuild as the three-second callback, only later.
                        Device.StartTimer(TimeSpan.FromSeconds(5), () =>
                        {
                            // A still-missing file leaves Items empty, since it was cleared at the
                            // start of the load.
                            if (!File.Exists(filename))
                                return false;
                            Items.Clear();
                            using (StreamReader reader = new StreamReader(filename))
                            {
                                List<Menus> menugroup = JsonConvert.DeserializeObject<List<Menus>>(reader.ReadToEnd());
                                //Add the sort Index
                                menugroup.Sort((x, y) => { return x.Sort.CompareTo(y.Sort); });


                                List<Menus> ListHome = new List<Menus>();

                                ListHome.Add(new Menus("Trang chủ", Home, "Home_black.png", 5, true));
                                if (ListHome != null && ListHome.Count > 0)
                                {
                                    foreach (var item in ListHome)
                                    {
                                        Items.Add(new MenuViewModel(item, false));
                                    }
                                    if (menugroup.Count > 0)
                                    {

                                        foreach (var item in menugroup)
                                        {
                                            Items.Add(new MenuViewModel(item, false));
                                        }
                                    }

                                    Items.Add(new MenuViewModel(new Menus("Hướng dẫn sử dụng", Slider, "slider.png", 117, false), false));
                                    Items.Add(new MenuViewModel(new Menus("Thông tin liên hệ", Contact, "contact.png", 101, false), false));
                                    Items.Add(new MenuViewModel(new Menus("Cài đặt", ListSetting, "settings.png", 102, false), false));
                                }
                                else
                                {
                                    IsEmpty = true;
                                }
                            }
                            return false;
                        });
                    }
                    else
                    {
                        // Unlike the branch above, this callback skips the existence check because
                        // the file was just seen.
                        Device.StartTimer(TimeSpan.FromSeconds(5), () =>
                        {
                            // A second load within the five seconds starts another timer, so
                            // each one clears the groups before adding them.
                            Items.Clear();
                            using (StreamReader reader = new StreamReader(filename))
                            {
                                // Device.StartTimer callbacks run on the main thread, where the
                                // bound collection is changed.
                                List<Menus> menugroup = JsonConvert.DeserializeObject<List<Menus>>(reader.ReadToEnd());
                                //Add the sort Index
                                menugroup.Sort((x, y) => { return x.Sort.CompareTo(y.Sort); });


                                List<Menus> ListHome = new List<Menus>();

                                ListHome.Add(new Menus("Trang chủ", Home, "Home_black.png", 5, true));
                                if (ListHome != null && ListHome.Count > 0)
                                {
                                    foreach (var item in ListHome)
                                    {
                                        Items.Add(new MenuViewModel(item, false));
                                    }
                                    if (menugroup.Count > 0)
                                    {

                                        foreach (var item in menugroup)
                                        {
                                            Items.Add(new MenuViewModel(item, false));
                                        }
                                    }

                                    Items.Add(new MenuViewModel(new Menus("Hướng dẫn sử dụng", Slider, "slider.png", 117, false), false));
                                    Items.Add(new MenuViewModel(new Menus("Thông tin liên hệ", Contact, "contact.png", 101, false), false));
                                    Items.Add(new MenuViewModel(new Menus("Cài đặt", ListSetting, "settings.png", 102, false), false));
                                }
                                else
                                {
                                    IsEmpty = true;
                                }
                            }
                            return false;
                        });
                    }


                }
                
            }
            catch (Exception ex)
            {
                // Groups added before the exception remain in Items.
                IsBusy = false;
            }
            finally
            {
                // Runs on every exit, including the early return above.
                IsBusy = false;

            }
        }

    }
}
