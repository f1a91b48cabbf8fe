/*
 * Builds the logged-in tab page for one customer. It loads that customer's menus through
 * LoadMenuService, joins their Ids into a comma-separated string, and passes that string with the
 * customer id to a NewsPrimaryPage tab. That tab is placed after a general news tab chosen by
 * device idiom.
 */
using System;
using System.Collections.Generic;
using Naxam.Controls.Forms;
using ElriVia.Models;
using ElriVia.Services;
using ElriVia.TabletPublicView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePageLogin : TopTabbedPage
    {
        public HomePageLogin(int CustomerId)
        {
            InitializeComponent();
            LoadTab(CustomerId);
        }

        /// <summary>
        /// This is async void and is started from the constructor, so the tabs are added only after
        /// the menu load completes.
        /// </summary>
        public async void LoadTab(int cus)
        {

            string strList = "";

            LoadMenuService loadMenuService = new LoadMenuService();
            List<Menus> listMenu = await loadMenuService.LoadDataMenu(cus);
            string listId = "";
            // For example, Ids 3 and 7 build "3,7,", which TrimEnd later turns into "3,7".
            for (int i = 0; i < listMenu.Count; i++)
            {
                 listId += (listMenu[i].Id)+",";
            }

            // The string is empty when no menus came back. In that case the fixed value "806" is
            // passed instead.
            if(listId == "")
            {
                strList = "806";
            }
            else
            {
                strList = listId.TrimEnd(',');
            }
          

            if (Device.Idiom == TargetIdiom.Tablet)
            {

                Children.Add( new NewsHomePublicTablet());
                Children.Add(new NewsPrimaryPage(null,cus, strList));
            }
            else
            {
                Children.Add(new NewsHomePage());
                Children.Add(new NewsPrimaryPage(null, cus, strList));
            }
        }

        private void ChangePass_Activated(object sender, EventArgs e)
        {
            ChangePassPage changePass = new ChangePassPage();
            Navigation.PushAsync(changePass);
        }
    }
}
