/*
 * Builds the public home tab page: it adds one news tab chosen by device idiom, then uses a
 * timestamp kept in application properties to decide whether to replace the whole MainPage with a
 * menu page. If no timestamp exists, or it is more than 30 days old, it stores the current time
 * and swaps MainPage to a NavigationPage wrapping MenuPage. Otherwise it reads and deserializes
 * the cached menu_public.json from local application data. Finally it subscribes to MenuPage "Hi"
 * messages so that a "Logout" argument rebuilds the menu page after a delay.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using Naxam.Controls.Forms;
using Newtonsoft.Json;
using ElriVia.Models;
using ElriVia.Services;
using ElriVia.TabletPublicView;
using ElriVia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : TopTabbedPage
    {
        public HomePage()
        {
            InitializeComponent();
            LoadTab();
        }

        /// <summary>
        /// Called from the constructor. It is declared async void but contains no await, so all of
        /// this runs, including any MainPage swap, before construction returns.
        /// </summary>
        private async void LoadTab()
        {
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                Children.Add(new NewsHomePublicTablet());
            }
            else
            {
                
                Children.Add( new NewsHomePublicPage());
            }
            if (Application.Current.Properties.ContainsKey("TimeRefreshLoadMenuPublic"))
            {
                object TimeRefreshLoadPrimary;

                Application.Current.Properties.TryGetValue("TimeRefreshLoadMenuPublic", out TimeRefreshLoadPrimary);
                // The stored object is converted back to a DateTime. For example, a value stored
                // 40 days ago gives TotalDays of 40, which is above 30 and takes the refresh
                // branch.
                TimeSpan Dt = DateTime.Now - Convert.ToDateTime(TimeRefreshLoadPrimary);
                if (Dt.TotalDays > 30)
                {
                    // The timestamp is reset before MainPage is replaced, so the next 30-day
                    // window starts now.
                    Application.Current.Properties["TimeRefreshLoadMenuPublic"] = DateTime.Now;
                    Application.Current.MainPage = new NavigationPage(new MenuPage( new MenusGroupViewModel()));
                   
                    
                }
                else
                {

                    #region Load theo menu
                    // The cache is read only when the file exists. A missing file leaves this
                    // page's tabs as they are.
                    if (File.Exists(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "menu_public.json")))
                    {
                        using (StreamReader r = new StreamReader(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "menu_public.json")))
                        {
                            string jsonFile = r.ReadToEnd();
                            List<Menus> list_load_menu = JsonConvert.DeserializeObject<List<Menus>>(jsonFile);
                        }
                    }
                    #endregion
                }
            }
            else
            {
                // A first run with no stored timestamp is handled the same way as an expired one.
                Application.Current.Properties["TimeRefreshLoadMenuPublic"] = DateTime.Now;
                Application.Current.MainPage = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
               
            }
           
            // Only string messages sent by a MenuPage under the key "Hi" reach this handler. Any
            // argument other than "Logout" is ignored.
            MessagingCenter.Subscribe<MenuPage, string>(this, "Hi", (sender, arg) =>
            {
                if (arg == "Logout")
                {
                    Device.StartTimer(TimeSpan.FromSeconds(2), () =>
                    {
                        Application.Current.MainPage = new NavigationPage(
                            new MenuPage(new MenusGroupViewModel()));
                        
                        // Returning false makes the timer fire once only.
                        return false;
                    });
                    DependencyService.Get<Toast>().Show("Dữ liệu đang được làm mới lại");


                }
            });
        }
        private void Find_Activated(object sender, EventArgs e)
        {
        }
    }
}
