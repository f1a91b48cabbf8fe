/*
 * Loads one page of primary news for a customer and channel from the public API. It then cleans
 * each title and assigns a display color by category ID. Every call waits two seconds before
 * sending the request. The cleaned list is kept in _data, and a copy capped at pageSize is
 * returned.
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
    class NewsPrimaryService
    {
        private List<PrimaryModel> _data = new List<PrimaryModel>();
        public async Task<List<PrimaryModel>> GetItemsAsync(int Cus, string Cat, int pageIndex, int pageSize)
        {
            string api_connect_up = ConfigConnect.PublicConnect();
            // This delay runs on every call before any network work, so each page takes at least
            // two seconds.
            await Task.Delay(2000);
            HttpClient _client = new HttpClient();
            // Cat is a string and is appended as given to the ChanelId parameter.
            var weburl = api_connect_up + "/ApiPublic/GetAllNewsPrimary" + "?CustomerID=" + Cus + "&ChanelId=" + Cat + "&PageIndex=" + pageIndex + "&PageSize=" + pageSize;
            _client.BaseAddress = new System.Uri(weburl);
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage response = await _client.GetAsync(weburl);
            var json = await response.Content.ReadAsStringAsync();
            // A body of "null" gives an empty page.
            List<PrimaryModel> posts = JsonConvert.DeserializeObject<List<PrimaryModel>>(json) ?? new List<PrimaryModel>();
            for (int i = 0; i < posts.Count; i++)
            {
                // Removes only exact runs of three spaces. Six spaces are removed entirely, while
                // four leave one behind. A missing title stays null.
                posts[i].Title = posts[i].Title?.Replace("   ", "");
                // This runs after the space pass, so spaces around a line break can join up. For
                // example, "a  \r\n b" has no three-space run at first, then becomes "a   b" with
                // three spaces left in. A bare \n or \r is not removed.
                posts[i].Title = posts[i].Title?.Replace("\r\n", "");
                // Each ID from 800 to 806 maps to one color string. The tests are separate and at
                // most one matches. Any other ID keeps the Color that came from the JSON.
                if (posts[i].Category_ID == 800)
                {
                    posts[i].Color = "#3333FF";
                }
                if (posts[i].Category_ID == 801)
                {
                    posts[i].Color = "#00EE00";
                }
                if (posts[i].Category_ID == 802)
                {
                    posts[i].Color = "Red";
                }
                if (posts[i].Category_ID == 804)
                {
                    posts[i].Color = "#FF3300";
                }
                if (posts[i].Category_ID == 805)
                {
                    posts[i].Color = "#660033";
                }
                if (posts[i].Category_ID == 806)
                {
                    posts[i].Color = "#0288d1";
                }
                // 803 gets the same value as 802.
                if (posts[i].Category_ID == 803)
                {
                    posts[i].Color = "Red";
                }
            }
            _data = posts;
            // Take caps the list at pageSize: 30 items with pageSize 20 return the first 20.
            return _data.Take(pageSize).ToList();

        }
    }
}
