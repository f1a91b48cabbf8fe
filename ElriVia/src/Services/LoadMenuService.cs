/*
 * Gets the channel menu list for one customer from the authenticated API and returns it as Menus
 * items.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.Models;

namespace ElriVia.Services
{
    class LoadMenuService
    {
        private List<Menus> _data = new List<Menus>();
        public async Task<List<Menus>> LoadDataMenu(int CustomerId)
        {

            string api_connect = ConfigConnect.Connect();
            int CustomerID = CustomerId;
            HttpClient _client = new HttpClient();
            // The customer ID is passed in the CustomerID query parameter.
            var weburl = api_connect + "api/GetListChannel" + "?CustomerID=" + CustomerID;
            _client.BaseAddress = new System.Uri(weburl);
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage response = await _client.GetAsync(weburl);
            var json = response.Content.ReadAsStringAsync().Result;
            List<Menus> posts = JsonConvert.DeserializeObject<List<Menus>>(json);
            _data = posts;
            // ToList returns a copy of _data. A body of "null" leaves _data null, and this call
            // then throws ArgumentNullException.
            return _data.ToList();

        }
    }
}
