/*
 * Sends a registration code for one customer to the API as JSON and returns true only on a 2xx
 * reply.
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
    class CreateRegisterCodeService
    {
        /// <summary>
        /// The code comes before the customer ID in this signature, so callers must pass the
        /// arguments in that order.
        /// </summary>
        public async Task<bool> CreateRegisterCode(string RegistrationCode,int Customer_ID)
        {
            string api_connect = ConfigConnect.Connect();
            HttpClient httpClient = new HttpClient();
            HttpContent content = new StringContent(JsonConvert.SerializeObject(new UserInfo
            {
                Customer_ID = Customer_ID,
                RegistrationCode = RegistrationCode
            }));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var responseMessages = await httpClient.PostAsync(api_connect + "api/CreateRegisterCode", content);
            // Non-2xx replies give false. Exceptions from the send pass through to the caller.
            if (responseMessages.IsSuccessStatusCode)
            {
                return true;
            }
            return false;
        }
    }
}
