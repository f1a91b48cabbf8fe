/*
 * Posts a device token with a user ID and OS name as JSON and returns whether the server answered
 * with a 2xx status.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.Models;

namespace ElriVia.Services
{
    class CreateDeviceTokenService
    {
        //New : Hàm tạo DeviceToken

        public async Task<bool> CreateDeviceToken(int userId, string OSName ,string token)
        {
            string api_connect = ConfigConnect.Connect();
            HttpClient httpClient = new HttpClient();
            // Only the three TokenModel members set here carry caller data; the rest serialize at
            // their defaults.
            HttpContent content = new StringContent(JsonConvert.SerializeObject(new TokenModel
            {
                userId = userId,
                OSName = OSName,
                token = token
            }));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var responseMessages = await httpClient.PostAsync(api_connect + "api/CreateDeviceToken", content);
            // Any status from 200 to 299 counts as success. A failed connection throws instead of
            // yielding false.
            if (responseMessages.IsSuccessStatusCode)
            {
                return true;
            }
            return false;
        }
    }
}
