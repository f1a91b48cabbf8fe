using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ElriVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Stays empty until LoadInfo finishes; a tap on the call button before then dials an empty
        /// number.
        /// </summary>
        string _number_FENLENIA = "";
        string _number_BELVILOR = "";
        public ContactPopup()
        {
            InitializeComponent();
            // Not awaited, so the popup shows with blank labels until the server replies.
            LoadInfo();
        }
        public async void LoadInfo()
        {
            using var httpClient = new System.Net.Http.HttpClient();
            string path = Controls.ConfigConnect.PublicConnect() + "ApiPublic/GetInfoApp";
            httpClient.BaseAddress = new Uri(path);
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            try
            {
                using System.Net.Http.HttpResponseMessage response = await httpClient.GetAsync(path);

                // Only a PhoneNumber entry owned by FENLENIA fills the labels; when several match,
                // the last one wins.
                List<Models.InfoAppModel> values = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Models.InfoAppModel>>(response.Content.ReadAsStringAsync().Result);
                for (int i = 0; i < values.Count; i++)
                {
                    if (values[i].Name == "PhoneNumber" && values[i].Owner == "FENLENIA")
                    {
                        _number_FENLENIA = values[i].Info;
                        sdt_ttkt.Text = "Điện thoại: " + values[i].Info;
                        company_ttkt.Text = values[i].Company;
                        add_ttkt.Text = values[i].Address;
                    }
                }
            }
            catch (Exception)
            {
            }
            // The built-in number is used when the server reply has none, or when the request or
            // parsing fails.
            if(_number_FENLENIA == "")
            {
                _number_FENLENIA = "0200.000.000";
            }
            // _number_BELVILOR is never read from the server, so it always ends up as the built-in
            // number.
            if(_number_BELVILOR == "")
            {
                _number_BELVILOR = "0900.000.000";
            }
           
        }
        private async void ButtonCall_Clicked_KT(object sender, EventArgs e)
        {
            PhoneDialer.Open(_number_FENLENIA);
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// The XAML shown wires only the KT button; nothing there calls this handler.
        /// </summary>
        private async void ButtonCall_Clicked_ND(object sender, EventArgs e)
        { 
            PhoneDialer.Open(_number_BELVILOR);
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }
    }
}
