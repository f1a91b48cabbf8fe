/*
 * Posts the customer ID, username, registration code and device details as JSON to
 * api/UpdateUserInformation and reports whether the server answered with a success status.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.Models;

namespace ElriVia.Services
{
    class UpdateUserInformationService
    {
        public async Task<bool> UpdateUserInformation(int Customer_ID, string UserName, string RegistrationCode, string DeviceKey, string DeviceToken, string OSName, string DeviceName)
        {
            // The client is disposed when the method returns, after the awaited post has
            // completed.
            using var client = new HttpClient();
            var connect = ConfigConnect.Connect();

            var _info = new UserInfo()
            {
                Customer_ID = Customer_ID,
                UserName = UserName,
                RegistrationCode = RegistrationCode,
                DeviceKey = DeviceKey,
                DeviceToken = DeviceToken,
                OSName = OSName,
                DeviceName = DeviceName,
            };

            var json = Newtonsoft.Json.JsonConvert.SerializeObject(_info);
            HttpContent _data = new StringContent(json);
            _data.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

            // A non-success status returns false rather than throwing, but a network failure still
            // raises an exception from PostAsync; the response body is never read.
            if ((await client.PostAsync(connect + "api/UpdateUserInformation", _data)).IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

    }
}
