/*
 * Loads the grouped news for the public home page, either straight from the API or through a local
 * store of the raw JSON. GetItemsAsync fetches on every call. GetItemsAnotherAsync uses isrefresh
 * and the age of the first stored record to decide whether to fetch or reuse the stored text. Both
 * methods overwrite the shared public _data field and return a copy of it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.Data;
using ElriVia.Models;

namespace ElriVia.PagePublic
{
    class NewsHomePublicPageService
    {
        public List<AllGroupNewsModel> _data = new List<AllGroupNewsModel>();
        public async Task<List<AllGroupNewsModel>> GetItemsAsync()
        {
            string api_connect = ConfigConnect.PublicConnect();
            HttpClient _client = new HttpClient();
            string weburl = api_connect + "ApiPublic/GetListAllNewsPublic";
            _client.BaseAddress = new Uri(weburl);
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage response = await _client.GetAsync(weburl);
            var json = response.Content.ReadAsStringAsync().Result;
            List<AllGroupNewsModel> posts = JsonConvert.DeserializeObject<List<AllGroupNewsModel>>(json);
            _data = posts;
            return _data.ToList();

        }

        /// <summary>
        /// With isrefresh true, the API is called every time. Otherwise an empty store triggers a
        /// fetch, a record older than 40 minutes triggers a refetch, and a younger one is parsed
        /// and returned with no network call.
        /// </summary>
        public async Task<List<AllGroupNewsModel>> GetItemsAnotherAsync(bool isrefresh)
        {
            if (isrefresh)
            {
                string urlsend = ConfigConnect.PublicConnect();
                var client = new HttpClient();
                var uri = urlsend + "ApiPublic/GetListAllNewsPublic";
                client.BaseAddress = new Uri(uri);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                HttpResponseMessage res = await client.GetAsync(uri);
                string result = res.Content.ReadAsStringAsync().Result;
                List<AllGroupNewsModel> postItems = JsonConvert.DeserializeObject<List<AllGroupNewsModel>>(result);
                _data = postItems;
                // The store is cleared before the blank check below. An empty or whitespace-only
                // body therefore leaves nothing stored, rather than keeping the older copy.
                await App.Database.DeleteNewsAsync();
                var mioData = new BELVILORData();
                // This timestamp is what the 40-minute age check later measures against.
                mioData.Date = DateTime.Now;
                // The raw response text is stored instead of the parsed list, so the cached path
                // later parses exactly what the server sent.
                mioData.Text = result;
                if (!string.IsNullOrWhiteSpace(mioData.Text))
                {
                    await App.Database.SaveNewsAsync(mioData);
                }
            }
            else
            {
                var bt = await App.Database.GetNewsAsync();
                // No DeleteNewsAsync call is made on this path, since the list read from the store
                // is empty.
                if (bt.Count == 0)
                {
                    string urlsend = ConfigConnect.PublicConnect();
                    var client = new HttpClient();
                    var uri = urlsend + "ApiPublic/GetListAllNewsPublic";
                    client.BaseAddress = new Uri(uri);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage res = await client.GetAsync(uri);
                    string result = res.Content.ReadAsStringAsync().Result;
                    List<AllGroupNewsModel> postItems = JsonConvert.DeserializeObject<List<AllGroupNewsModel>>(result);
                    _data = postItems;
                    var mioData = new BELVILORData();
                    mioData.Date = DateTime.Now;
                    mioData.Text = result;
                    if (!string.IsNullOrWhiteSpace(mioData.Text))
                    {
                        await App.Database.SaveNewsAsync(mioData);
                    }
                }
                else
                {
                    // Only the first stored record is used. A record saved 41 minutes ago gives 41
                    // > 40 and refetches. One saved exactly 40 minutes ago still counts as fresh.
                    TimeSpan time = DateTime.Now - bt[0].Date;
                    if (time.TotalMinutes > (40))
                    {
                        string urlsend = ConfigConnect.PublicConnect();
                        var client = new HttpClient();
                        var uri = urlsend + "ApiPublic/GetListAllNewsPublic";
                        client.BaseAddress = new Uri(uri);
                        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        HttpResponseMessage res = await client.GetAsync(uri);
                        string result = res.Content.ReadAsStringAsync().Result;
                        List<AllGroupNewsModel> postItems = JsonConvert.DeserializeObject<List<AllGroupNewsModel>>(result);
                        _data = postItems;
                        await App.Database.DeleteNewsAsync();
                        var mioData = new BELVILORData();
                        mioData.Date = DateTime.Now;
                        mioData.Text = result;
                        if (!string.IsNullOrWhiteSpace(mioData.Text))
                        {
                            await App.Database.SaveNewsAsync(mioData);
                        }
                    }
                    else
                    {
                        // The stored JSON is reused as it is; it was saved only when not blank.
                        List<AllGroupNewsModel> postItems = JsonConvert.DeserializeObject<List<AllGroupNewsModel>>(bt[0].Text);
                        _data = postItems;
                    }

                }
            }
            // ToList hands back a new list, so callers can change it without touching _data. If
            // the JSON parsed to null, this call throws ArgumentNullException.
            return _data.ToList();
        }
    }
}
