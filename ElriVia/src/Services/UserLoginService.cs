/*
 * Sends the username and password as JSON to api/UserLogIn and returns the raw response body
 * string for the caller to parse.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.Models;

namespace ElriVia.Services
{
    class UserLoginService
    {
        public async Task<string> UserLogIn(string UserName, string Password)
        {
            HttpClient client = new HttpClient();
            var connect = ConfigConnect.Connect();

            var _info = new User()
            {
                UserName = UserName,
                Password = Password,
            };

            var json = Newtonsoft.Json.JsonConvert.SerializeObject(_info);
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            var response_data = await client.PostAsync(connect + "api/UserLogIn", content);
            // A non-success status throws HttpRequestException, so no error body is returned for
            // those responses.
            response_data.EnsureSuccessStatusCode();

            return await response_data.Content.ReadAsStringAsync();
        }
    }
}
