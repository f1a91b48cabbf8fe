/*
 * Fetches one page of news for one category from the public API and returns it as NewsModel items.
 * The page index, page size and category ID go into the query string. The parsed list is kept in
 * _data, and a capped copy is returned.
 */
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
    class ListByCategoryPublicService
    {
        private List<NewsModel> _data = new List<NewsModel>();
        
        public async Task<List<NewsModel>> GetItemsAsync(int pageIndex, int pageSize, int CategoryID)
        {
            string api_connect = ConfigConnect.PublicConnect();
            using var _client = new HttpClient();
            string weburl = api_connect + "ApiPublic/GetListNewsByCategory?PageIndex=" + pageIndex + "&PageSize=" + pageSize + "&CategoryID=" + CategoryID;
            _client.BaseAddress = new Uri(weburl);
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage response = await _client.GetAsync(weburl);
            var json = response.Content.ReadAsStringAsync().Result;
            List<NewsModel> posts = JsonConvert.DeserializeObject<List<NewsModel>>(json);
            _data = posts;
            // Take caps the result at pageSize even if the server sends more: 25 items with
            // pageSize 20 return 20. A pageSize of zero or less returns an empty list.
            return _data.Take(pageSize).ToList();

        }
    }
}
