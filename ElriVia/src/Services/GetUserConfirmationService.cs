/*
 * Posts a customer's contact, registration and device details as JSON and reads back a list of
 * UserInfo items from the reply.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.Models;

namespace ElriVia.Services
{
    class GetUserConfirmationService
    {
        /// <summary>
        /// Seven values are sent. Each one fills the UserInfo member of the same name, and the rest
        /// stay at their defaults.
        /// </summary>
        public async Task<List<UserInfo>> GetUserConfirmation(int Customer_ID, string PhoneNumber, string UserEmail, string RegistrationCode, string DeviceName, string OSName, string DeviceKey)
        {
            HttpClient httpClient = new HttpClient();
            string api_connect = ConfigConnect.Connect();
            HttpContent content = new StringContent(JsonConvert.SerializeObject(new UserInfo
            {
                Customer_ID = Customer_ID,
                PhoneNumber = PhoneNumber,
                UserEmail = UserEmail,
                RegistrationCode = RegistrationCode,
                DeviceName = DeviceName,
                OSName = OSName,
                DeviceKey = DeviceKey
            }));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            HttpResponseMessage responseMessages = await httpClient.PostAsync(api_connect + "api/GetUserConfirmation", content);
            // Unlike the bool-returning posts, a non-2xx status throws HttpRequestException here.
            // Callers therefore see an exception rather than an empty result.
            responseMessages.EnsureSuccessStatusCode();
            var json = await responseMessages.Content.ReadAsStringAsync();
            // A body of "null" yields null, not an empty list.
            return JsonConvert.DeserializeObject<List<UserInfo>>(json);
        }
    }
}
