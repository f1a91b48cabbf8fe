/*
 * Shows a popup for sending an email. On construction it asks the public API for app info and puts
 * the address from a matching Email entry into EmailTo. Its button passes recipient, subject and
 * body to the device's email messenger and then closes the popup. The load starts from the
 * constructor without being awaited, so EmailTo can change after the popup appears.
 */
using FluentValidation.Results;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Plugin.Messaging;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using ElriVia.Controls;
using ElriVia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmailPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public EmailPopup()
        {
            InitializeComponent();
            // LoadInfo is async void, so the constructor does not wait for it, and exceptions
            // thrown after its try block do not reach this caller.
            LoadInfo();
        }
        /// <summary>
        /// Fills EmailTo from the server's Email entries. If no entry named "Email" has owner
        /// "TTXVN" or "BELVILOR", or the request fails, EmailTo keeps its XAML value.
        /// </summary>
        public async void LoadInfo()
        {
            HttpClient client = new HttpClient();
            string addPostRequestUri = ConfigConnect.PublicConnect() + "ApiPublic/GetInfoApp";
            client.BaseAddress = new Uri(addPostRequestUri);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            List<InfoAppModel> JSONResult;
            try
            {
                HttpResponseMessage response = await client.GetAsync(addPostRequestUri);
                string postDataAsString = response.Content.ReadAsStringAsync().Result;
                // Any failure in the request, reading or deserializing ends LoadInfo through the
                // catch, leaving EmailTo unchanged.
                JSONResult = JsonConvert.DeserializeObject<List<InfoAppModel>>(postDataAsString);
            }
            catch (Exception)
            {
                return;
            }
            // Later matches overwrite earlier ones, so the last matching entry wins: a TTXVN entry
            // followed by a BELVILOR entry leaves the BELVILOR address.
            for(int i=0;i<JSONResult.Count;i++)
            {
                if(JSONResult[i].Name== "Email")
                {
                    if (JSONResult[i].Owner == "TTXVN")
                    {
                        EmailTo.Text = JSONResult[i].Info;
                    }
                    if(JSONResult[i].Owner=="BELVILOR")
                    {
                        EmailTo.Text = JSONResult[i].Info;
                    }
                }
            }
        }
        private async void ButtonEmail_Clicked(object sender, EventArgs e)
        {
            IEmailTask emailMessenger = CrossMessaging.Current.EmailMessenger;
            // If the device cannot send email, nothing is sent, but the popup still closes below.
            if (emailMessenger.CanSendEmail)
            {
                emailMessenger.SendEmail(EmailTo.Text, EmailSubject.Text, EmailBody.Text);
            }
             await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
