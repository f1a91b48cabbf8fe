/*
 * Sends a user name to the login server's CheckUserName endpoint and returns the server's reply as
 * text.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElriVia.Controls;

namespace ElriVia.Services
{
    class GetUserNameService
    {
        public async Task<string> GetUserName(string UserName)
        {
            string api_connect = ConfigConnect.Connect();
            // Waits 2 seconds before every request.
            await Task.Delay(2000);
            HttpClient _client = new HttpClient();

            // EscapeDataString percent-encodes the name, so "a b&c" goes out as "a%20b%26c". A
            // null name throws ArgumentNullException.
            var weburl = api_connect + "api/CheckUserName?UserName=" + System.Uri.EscapeDataString(UserName);
            // GetAsync below gets the full absolute URL, so this BaseAddress does not change where
            // the request goes.
            _client.BaseAddress = new System.Uri(weburl);
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage response = await _client.GetAsync(weburl);
            // Returns the raw body text without parsing, whatever the status code.
            return await response.Content.ReadAsStringAsync();
        }
    }
}
