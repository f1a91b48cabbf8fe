/*
 * Registers a device for a customer by posting its name and key as JSON, then reports whether the
 * server answered with a 2xx status.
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
    class CreateDeviceRegisterService
    {
        public async Task<bool> CreateDeviceRegister(int Customer_ID,string deviceName, string deviceKey)
        {
            string api_connect = ConfigConnect.Connect();
            HttpClient httpClient = new HttpClient();
            // The customer ID travels in UserInfo.UserId. Other UserInfo members go out with their
            // default values.
            HttpContent content = new StringContent(JsonConvert.SerializeObject(new UserInfo
            {
                UserId = Customer_ID,
                DeviceName = deviceName,
                DeviceKey = deviceKey
            }));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var responseMessages = await httpClient.PostAsync(api_connect + "api/CreateDeviceRegister", content);
            // A failed connection throws an exception instead of returning false. The response
            // body is never read.
            if (responseMessages.IsSuccessStatusCode)
            {
                return true;
            }
            return false;
        }
    }
}
