/*
 * Sets up the Xamarin.Forms application: it picks the first page from network state, keeps a
 * public menu list cached in a local JSON file, and offers an update when the server lists a newer
 * version. The constructor sets MainPage to a retry page when offline or to the menu page
 * otherwise, then starts a version check that may show an alert on that page. OnStart downloads
 * the menu file when it is absent and replaces it when its refresh stamp is over 10 days old.
 * OnResume rebuilds the menu page after 180 minutes. Both stamps live in
 * Application.Current.Properties, which Xamarin.Forms persists between launches.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using ElriVia.Data;
using System.IO;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Plugin.DeviceInfo;
using System.Net.Http;
using Newtonsoft.Json;
using ElriVia.Models;
using Xamarin.Essentials;
using ElriVia.Views;
using ElriVia.ViewModels;
using ElriVia.Controls;
using ElriVia.Services;
using System.Net.Http.Headers;

namespace ElriVia
{
    public partial class App : Application
    {


        /// <summary>
        /// Created on the first read of Database, in the local application data folder; later reads
        /// return the same instance.
        /// </summary>
        static BELVILORDatabase database;
        private Uri uri;
        public static BELVILORDatabase Database
        {
            get
            {
                if (database == null)
                {
                    database = new BELVILORDatabase(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BELVILORNews.db3"));
                }
                return database;
            }

        }

        public object Navigation { get; private set; }

        /// <summary>
        /// Order matters: CheckConnetion sets MainPage before CheckAppVersion runs, and the alert
        /// in CheckAppVersion is shown on Application.Current.MainPage. An async void method runs
        /// synchronously up to its first await, so MainPage is set before the version request is
        /// sent.
        /// </summary>
        public App()
        {
            InitializeComponent();
            CheckConnetion();
            CheckAppVersion();
           
        }


        /// <summary>
        /// Runs after the constructor, so the page it sets here replaces the one chosen there.
        /// </summary>
        protected override async void OnStart()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                // The page swap is posted to the main thread, so it happens after this method
                // returns.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    MainPage = new NavigationPage(new CheckInternet());
                });
            }
            else
            {
                // A missing cache file forces a download no matter how old the refresh stamp is.
                if(!File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "menu_public.json")))
                {


                    var fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "menu_public.json");
                    HttpClient httpClient = new HttpClient();
                    // The full route is both the BaseAddress and the absolute address passed to
                    // GetAsync, so the request goes to exactly this URI.
                    string uri = ConfigConnect.PublicConnect() + "ApiPublic/GetListMenu_ByTab_Free";
                    httpClient.BaseAddress = new Uri(uri);

                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    try
                    {
                        var res = await httpClient.GetAsync(uri);
                        // A non-success status throws here, so the catch below shows the retry
                        // page and no file is written.
                        res.EnsureSuccessStatusCode();
                        var result = res.Content.ReadAsStringAsync().Result;
                        // Deserializing and then serializing again writes the file in the shape of
                        // Menus, not as the raw server text.
                        var myData = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Menus>>(result);
                        var content = JsonConvert.SerializeObject(myData);
                        // A group without children is saved with "Childs":[] rather than null.
                        content = content.Replace("\"Childs\":null", "\"Childs\":[]");
                        File.WriteAllText(fileName, content);

                        Application.Current.MainPage = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
                    }
                    catch (Exception)
                    {
                        // No menu could be fetched: the retry page fetches it again.
                        MainPage = new NavigationPage(new CheckInternet());
                    }

              
                }
                else
                {
                    if (Application.Current.Properties.ContainsKey("TimeRefresh_MenuPublic"))

                    {
                        object tmp = Application.Current.Properties["TimeRefresh_MenuPublic"];
                        // The stamp is compared in whole and fractional days: a stamp 12 days old
                        // gives 12 > 10 and refreshes; one exactly 10 days old does not.
                        if ((DateTime.Now - Convert.ToDateTime(tmp)).TotalDays > 10)
                        {
                            // remove and refresh file

                            var fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "menu_public.json");
                            // The file is removed before the download starts. If the download
                            // fails, the file is missing on the next start, so that start takes
                            // the first-download path.
                            File.Delete(fileName);
                            HttpClient httpClient_TOP = new HttpClient();
                            string uri_TOP = ConfigConnect.PublicConnect() + "ApiPublic/GetListMenu_ByTab_Free";
                            httpClient_TOP.BaseAddress = new Uri(uri_TOP);

                            httpClient_TOP.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                            try
                            {
                                var res_TOP = await httpClient_TOP.GetAsync(uri_TOP);
                                res_TOP.EnsureSuccessStatusCode();
                                var result_TOP = res_TOP.Content.ReadAsStringAsync().Result;
                                var myData_TOP = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Menus>>(result_TOP);
                                var content_TOP = JsonConvert.SerializeObject(myData_TOP);



                                content_TOP = content_TOP.Replace("\"Childs\":null", "\"Childs\":[]");
                                File.WriteAllText(fileName, content_TOP);

                                Application.Current.MainPage = new NavigationPage(new MenuPage(new MenusGroupViewModel()));

                                // The stamp moves forward only after a successful write. A failed
                                // refresh is retried on the next start.
                                Application.Current.Properties["TimeRefresh_MenuPublic"] = DateTime.Now;
                            }
                            catch (Exception)
                            {
                                MainPage = new NavigationPage(new CheckInternet());
                            }


                        }


                    }
                    else
                    {
                        // On the first start that finds a file but no stamp, only the stamp is
                        // recorded and the file is kept as it is.
                        Application.Current.Properties["TimeRefresh_MenuPublic"] = DateTime.Now;
                    }

                }
            }




        }
        protected override void OnSleep()
        {
            if (Application.Current.Properties.ContainsKey("IsLogged"))
            {
                // A value stored under IsLogged that is not a string becomes null through the as
                // cast, and Convert.ToBoolean turns null into false.
                Convert.ToBoolean((Application.Current.Properties["IsLogged"] as string));
            }
        }

        /// <summary>
        /// Unlike OnStart, this method never touches the menu file. It only decides whether to
        /// rebuild the page.
        /// </summary>
        protected override async void OnResume()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    MainPage = new NavigationPage(new CheckInternet());
                });
            }
            else
            {


                if (Application.Current.Properties.ContainsKey("TimeRefresh"))

                {

                    object tmp = Application.Current.Properties["TimeRefresh"];

                    // Example: resuming 200 minutes after the stamp gives 200 > 180, so a new
                    // NavigationPage replaces the current stack and the user returns to the menu
                    // root.
                    if ((DateTime.Now - Convert.ToDateTime(tmp)).TotalMinutes > 180)
                    {
                        Application.Current.MainPage = new NavigationPage(new MenuPage(new MenusGroupViewModel()));

                        Application.Current.Properties["TimeRefresh"] = DateTime.Now;

                    }

                }
                else
                {
                    // The first resume with no stamp only records the time, so a rebuild needs a
                    // later resume more than 180 minutes after it.
                    Application.Current.Properties["TimeRefresh"] = DateTime.Now;
                }


            }

        }

        /// <summary>
        /// Both branches set the same menu page, so any stored IsLogged value leads there. Without
        /// the key, MainPage is left unchanged.
        /// </summary>
        private void CheckLogin()
        {

            if (Application.Current.Properties.ContainsKey("IsLogged"))
            {
                if (Convert.ToBoolean((Application.Current.Properties["IsLogged"] as string)))
                {
                    Application.Current.MainPage = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
                }
                else
                {
                    Application.Current.MainPage = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
                }
            }
        }


        /// <summary>
        /// This is the constructor's first page choice. It has no await, so it finishes before the
        /// constructor continues.
        /// </summary>
        private async void CheckConnetion()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    MainPage = new NavigationPage(new CheckInternet());
                });
            }
            else
            {
                MainPage = new NavigationPage(new MenuPage(new MenusGroupViewModel()));
            }

        }

        private async void CheckAppVersion()
        {
            // When offline, this method only shows the retry page and makes no version request.
            if (!CrossConnectivity.Current.IsConnected)

            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    MainPage = new NavigationPage(new CheckInternet());
                });
            }
            else
            {



             CheckAppVerServiceNotLogin checkAppVerServiceNotLogin = new CheckAppVerServiceNotLogin();
                    // The platform name selects the server's entry. Only the first entry returned
                    // is compared.
                    string Platform = CrossDeviceInfo.Current.Platform.ToString();
                    string verName = AppInfo.VersionString;
                    string verbuilder = AppInfo.BuildString;
                    List<AppModel> appModels = new List<AppModel>();
                    try
                    {
                        // Any failure in the request or its parsing ends the check silently, with
                        // no alert.
                        appModels = await checkAppVerServiceNotLogin.CheckAppVersion(Platform);
                    }
                    catch (Exception)
                    {
                        // Without an answer from the server there is nothing to compare.
                        return;
                    }
                    // Without an entry for this OS, or with a version that does not parse, no
                    // alert shows. Versions are compared part by part, so "1.15" is newer than
                    // "1.2", and "1.0.1" newer than "1.0".
                    if (appModels.Count > 0 && Version.TryParse(appModels[0].Version, out var serverVersion)
                        && Version.TryParse(verName, out var appVersion) && serverVersion > appVersion)
                    {
                        // DisplayAlert returns true only for the accept button, so Cancel or
                        // dismissing the alert leaves the app as it is.
                        if (await Application.Current.MainPage.DisplayAlert("Thông báo", "Có phiên bản mới. Bạn nên cập nhật để trải nghiệm được tốt hơn", "OK", "Cancel"))
                        {
                            // The address is kept in the uri field before being passed on.
                            uri = new Uri("https://play.google.com/store/apps/details?id=vn.eltetec.elrivia");
                            OpenBrowser(uri);
                        }
                      
                    }
               
            }

        }

        /// <summary>
        /// SystemPreferred opens the platform's in-app browser where one exists, otherwise the
        /// default external browser.
        /// </summary>
        public async void OpenBrowser(Uri uri)
        {
            await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }
    }
}
