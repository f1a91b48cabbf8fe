/*
 * Posts search filters to the public SearchKeyword endpoint and returns results with cleaned
 * titles and a color chosen by category. Both methods follow the same steps and differ only in the
 * delay before the request. Each builds a SearchModel, posts it as JSON with page index and size
 * in the query, deserializes PrimaryModel items, stores them in the _data field and returns at
 * most pageSize of them. A non-success status throws.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.Models;

namespace ElriVia.Services
{
    class SearchPageService
    {
        /// <summary>
        /// Replaced by each call's results; it is read only by the return at the end of each
        /// method.
        /// </summary>
        List<PrimaryModel> _data = new List<PrimaryModel>();

        public async Task<List<PrimaryModel>> SearchKeyword(int Cus, string Category, string Title, string FromDate, string EndDate, int pageIndex, int pageSize)
        {
            string api_connect = ConfigConnect.PublicConnect();
            using var client = new HttpClient();

            // Waits 2 seconds before every search, so this call never completes in less than that
            // time.
            await Task.Delay(2000);

            var _info = new SearchModel()
            {
                Customer_ID = Cus,
                Title = Title,
                FromDate = FromDate,
                EndDate = EndDate,
                Category = Category,
            };

            var json = Newtonsoft.Json.JsonConvert.SerializeObject(_info);
            // Paging goes in the query string, while the filters go in the JSON body.
            string link = api_connect + "/ApiPublic/SearchKeyword?pageIndex=" + pageIndex.ToString() + "&pageSize=" + pageSize.ToString();

            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            var response = await client.PostAsync(link, content);
            // A non-success status throws HttpRequestException, so callers get an exception rather
            // than an empty list.
            response.EnsureSuccessStatusCode();
            // A body of "null" gives no results, and a missing title stays null.
            List<PrimaryModel> _data = JsonConvert.DeserializeObject<List<PrimaryModel>>(await response.Content.ReadAsStringAsync()) ?? new List<PrimaryModel>();

            for (int i = 0; i < _data.Count; i++)
            {
                // Removes each run of exactly three spaces: "a    b" with four spaces becomes "a
                // b", and six spaces vanish entirely.
                _data[i].Title = _data[i].Title?.Replace("   ", "");
                // Only CR-LF pairs are removed; a lone CR or LF stays in the title.
                _data[i].Title = _data[i].Title?.Replace("\r\n", "");

                #region Color
                // Categories 800 to 806 each set one color, with 802 and 803 both Red; any other
                // ID, such as 807, keeps whatever Color the JSON carried, which is null if absent.
                if (_data[i].Category_ID == 800)
                    _data[i].Color = "#3333FF";

                if (_data[i].Category_ID == 801)
                    _data[i].Color = "#00EE00";

                if (_data[i].Category_ID == 802)
                    _data[i].Color = "Red";

                if (_data[i].Category_ID == 804)
                    _data[i].Color = "#FF3300";

                if (_data[i].Category_ID == 805)
                    _data[i].Color = "#660033";

                if (_data[i].Category_ID == 806)
                    _data[i].Color = "#0288d1";

                if (_data[i].Category_ID == 803)
                    _data[i].Color = "Red";
                #endregion
             }

            this._data = _data;
            // Take returns at most pageSize items, so a page size of 0 or below returns an empty
            // list.
            return this._data.Take(pageSize).ToList();
        }

        public async Task<List<PrimaryModel>> SearchKeywordNextPage(int Cus, string Category, string Title, string FromDate, string EndDate, int pageIndex, int pageSize)
        {
            string api_connect = ConfigConnect.PublicConnect();
            using var client = new HttpClient();

            // Waits 6 seconds before every next-page search, three times the first-page delay.
            await Task.Delay(6000);

            var _info = new SearchModel()
            {
                Customer_ID = Cus,
                Title = Title,
                FromDate = FromDate,
                EndDate = EndDate,
                Category = Category,
            };

            var json = Newtonsoft.Json.JsonConvert.SerializeObject(_info);
            string link = api_connect + "/ApiPublic/SearchKeyword?pageIndex=" + pageIndex.ToString() + "&pageSize=" + pageSize.ToString();

            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            var response = await client.PostAsync(link, content);
            response.EnsureSuccessStatusCode();
            List<PrimaryModel> _data = JsonConvert.DeserializeObject<List<PrimaryModel>>(await response.Content.ReadAsStringAsync()) ?? new List<PrimaryModel>();

            for (int i = 0; i < _data.Count; i++)
            {
                // Applies the same title cleanup as the first-page search: three-space runs first,
                // then CR-LF pairs.
                _data[i].Title = _data[i].Title?.Replace("   ", "");
                _data[i].Title = _data[i].Title?.Replace("\r\n", "");

                #region Color
                // Uses the same category-to-color table as the first-page search; keep the two in
                // step when changing either one.
                if (_data[i].Category_ID == 800)
                    _data[i].Color = "#3333FF";

                if (_data[i].Category_ID == 801)
                    _data[i].Color = "#00EE00";

                if (_data[i].Category_ID == 802)
                    _data[i].Color = "Red";

                if (_data[i].Category_ID == 804)
                    _data[i].Color = "#FF3300";

                if (_data[i].Category_ID == 805)
                    _data[i].Color = "#660033";

                if (_data[i].Category_ID == 806)
                    _data[i].Color = "#0288d1";

                if (_data[i].Category_ID == 803)
                    _data[i].Color = "Red";
                #endregion
            }

            this._data = _data;
            return this._data.Take(pageSize).ToList();
        }
    }
}
