using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.Models;

namespace ElriVia.PagePublic
{
    class NewsHomePublicPageService
    {
        public List<AllGroupNewsModel> _data = new List<AllGroupNewsModel>();
        /// <summary>
        /// Fetches every news group in one call. There is no paging.
        /// </summary>
        public async Task<List<AllGroupNewsModel>> GetItemsAsync()
        {
            string api_connect = ConfigConnect.PublicConnect();
            HttpClient _client = new HttpClient();
            string weburl = api_connect + "ApiPublic/GetListAllNewsPublic";
            _client.BaseAddress = new Uri(weburl);
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage response = await _client.GetAsync(weburl);
            var userlist = response.Content.ReadAsStringAsync().Result.ToString();
            List<AllGroupNewsModel> posts = JsonConvert.DeserializeObject<List<AllGroupNewsModel>>(userlist);
            // The last response is kept in the public _data field.
            _data = posts;
            // ToList hands back a copy, so a caller that changes the returned list leaves _data
            // untouched.
            return _data.ToList();

        }
    }
}
