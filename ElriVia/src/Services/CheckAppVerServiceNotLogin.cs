/*
 * Asks the public API for the version records of one OS and returns them as AppModel items.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.ViewModels;

namespace ElriVia.Services
{
    public class CheckAppVerServiceNotLogin
    {
        private List<AppModel> _data = new List<AppModel>();

        public async Task<List<AppModel>> CheckAppVersion(string OSName)
        {
            string api_connect = ConfigConnect.PublicConnect();

            HttpClient _client = new HttpClient();
            var weburl = api_connect + "ApiPublic/GetInfoVersionApp?OSName=" + OSName;
            HttpResponseMessage response = await _client.GetAsync(weburl);
            var json = response.Content.ReadAsStringAsync().Result;
            List<AppModel> posts = JsonConvert.DeserializeObject<List<AppModel>>(json);
            _data = posts;
            // Returns the very list stored in _data, not a copy, so changes the caller makes also
            // show up in _data.
            return _data;

        }
    }
}
