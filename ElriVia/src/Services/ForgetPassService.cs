/*
 * Sends a user name, email and password to the forgotten-password endpoint and returns whether the
 * server replied with a 2xx status.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.Models;

namespace ElriVia.Services
{
    class ForgetPassService
    {
        public async Task<bool> ForgetPass(string username, string email, string password)
        {
            HttpClient httpClient = new HttpClient();
            string api_connect = ConfigConnect.Connect();
            // Only UserName, Email and Password are set on the User sent. Other members serialize
            // at their defaults.
            HttpContent content = new StringContent(JsonConvert.SerializeObject(new User
            {
                UserName = username,
                Email = email,
                Password = password,
            }));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var responseMessages = await httpClient.PostAsync(api_connect + "api/ForgetPassword", content);
            // The reply body is ignored, and exceptions from the send propagate.
            if(responseMessages.IsSuccessStatusCode)
            {
                return true;
            }    
            return false;
        }
    }
}
