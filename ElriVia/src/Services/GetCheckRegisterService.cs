/*
 * Reads one RegisterModel for a customer from the public API, looked up by customer ID.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.Models;

namespace ElriVia.Services
{
    class GetCheckRegisterService
    {
        private RegisterModel _data = new RegisterModel();
        public async Task<RegisterModel> GetItemsAsync(int Cus)
        {
            string api_connect_up = ConfigConnect.PublicConnect();
            HttpClient _client = new HttpClient();
            string weburl = api_connect_up + "/ApiPublic/GetCheckRegisterInput" + "?Customer_ID=" + Cus;
            _client.BaseAddress = new System.Uri(weburl);
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage response = await _client.GetAsync(weburl);
            // The body is parsed whatever the status code. A body of "null" makes the method
            // return null, and a non-JSON body throws during parsing.
            var json = await response.Content.ReadAsStringAsync();
            RegisterModel posts = JsonConvert.DeserializeObject<RegisterModel>(json);
            _data = posts;
            // The same object stored in _data is returned, not a copy.
            return _data;

        }
    }
}
