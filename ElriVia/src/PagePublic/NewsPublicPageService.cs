/*
 * Fetches one page of the general news list from the public API. It then rewrites each item's
 * thumbnail URL and strips a time-zone marker from its publish date before returning the page.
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
using ElriVia.ViewModels;

namespace ElriVia.PagePublic
{
    class NewsPublicPageService
    {
        // Get Này dành cho chưa login
        private List<NewsModel> _data = new List<NewsModel>();
        public async Task<List<NewsModel>> GetItemsAsync(int pageIndex, int pageSize)
        {
            string api_connect = ConfigConnect.PublicConnect();
            HttpClient _client = new HttpClient();
            string weburl = api_connect + "ApiPublic/GetListNews?PageIndex=" + pageIndex + "&PageSize=" + pageSize;
            _client.BaseAddress = new Uri(weburl);
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage response = await _client.GetAsync(weburl);
            var json = response.Content.ReadAsStringAsync().Result;
            List<NewsModel> posts = JsonConvert.DeserializeObject<List<NewsModel>>(json);
            for (int i = 0; i < posts.Count; i++)
            {
                // Replaces every "t620" in the thumbnail URL with "t230". A null ThumbImage stays
                // null.
                posts[i].ThumbImage = posts[i].ThumbImage?.Replace("t620", "t230");
                // Removes the literal "(GMT+7)" text wherever it appears, but a space before it
                // stays, so "X (GMT+7)" becomes "X ". A null date stays null.
                posts[i].PublishDate = posts[i].PublishDate?.Replace("(GMT+7)", "");
            }
            _data = posts;
            // Caps the page at pageSize items. A body of "null" leaves posts null, and the loop
            // above throws on posts.Count before this line is reached.
            return _data.Take(pageSize).ToList();

        }
    }
}
