/*
 * Fetches the free public menu list from the API, saves the raw JSON to a local file and returns
 * the parsed menus.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.Models;

namespace ElriVia.Services
{
    class LoadMenuPublicService
    {
        public List<Menus> _data = new List<Menus>();
        public async Task<List<Menus>> LoadDataMenuPublic()
        {
            HttpClient _client = new HttpClient();
            var weburl = ConfigConnect.PublicConnect() + "ApiPublic/GetListMenu_ByTab_Free";
            _client.BaseAddress = new Uri(weburl);
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage response = await _client.GetAsync(weburl);
            var json = response.Content.ReadAsStringAsync().Result;
            // Parsing runs before the file write. A body that fails to parse therefore throws and
            // leaves any earlier file untouched.
            List<Menus> posts = JsonConvert.DeserializeObject<List<Menus>>(json);
            // The file lives in the local application data folder under a fixed name, and each
            // call overwrites it.
            string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "menu_public.json");
            File.WriteAllText(dataPath, json);
            return posts;
        }
    }
}
