using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.Models;

namespace ElriVia.Services
{
    class ChangePassService
    {
        /// <summary>
        /// Returns true only for a 2xx status. The response body is never read. The server
        /// changes the password only when oldPassword is the current one.
        /// </summary>
        public async Task<bool> UpdateUserNewPassword(int Customer_ID, bool isChangePass, string password, string oldPassword)
        {
            HttpClient httpClient = new HttpClient();
            string api_connect = ConfigConnect.Connect();
            // Only these four User fields are set. Any others serialize with their default
            // values.
            HttpContent content = new StringContent(JsonConvert.SerializeObject(new User
            {
                Customer_ID = Customer_ID,
                IsChangePass = isChangePass,
                Password = password,
                OldPassword = oldPassword,
            }));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            // Uses the login base address from Connect, not the public one.
            var responseMessages = await httpClient.PostAsync(api_connect + "api/UpdateUserNewPassword", content);
            if (responseMessages.IsSuccessStatusCode)
            {
                return true;
            }
            return false;
        }
    }
}
