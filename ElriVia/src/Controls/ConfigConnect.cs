using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElriVia.Models;

namespace ElriVia.Controls
{
    class ConfigConnect
    {
        /// <summary>
        /// A base URL such as http://127.0.0.1:5080/ in the environment variable ELRIVIA_SERVER
        /// points the app at another server (the stand-in in stubs/ElriViaServer).
        /// </summary>
        static string Server => Environment.GetEnvironmentVariable("ELRIVIA_SERVER");

        /// <summary>
        /// Base URL for the account endpoints. It ends with a slash, and callers append "api/...".
        /// </summary>
        public static string Connect()
        {
                if (Server != null) return Server + "ApiTtkMobile/";
                return "https://cms.example/ApiTtkMobile/";
        }

        public static string PublicConnect()
        {
            if (Server != null) return Server + "BELVILORApiPublic/api/";
            return "https://cms.example/BELVILORApiPublic/api/";
        }

        public static string LinkImage()
        {
            if (Server != null) return Server + "images/";
            return "https://images.example/";
        }

        /// <summary>
        /// Returns the Info of the GetInfoApp entry named "Email" whose Owner is "BELVILOR", or a
        /// fixed address when no entry matches.
        /// </summary>
        public async Task<string> Email()
        {
            string _email = "";

            System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
            string strUrl = ConfigConnect.PublicConnect() + "ApiPublic/GetInfoApp";
            client.BaseAddress = new Uri(strUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            var message = await client.GetAsync(strUrl);
            // The status code is not checked. The body is parsed whatever it holds.
            var json = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<InfoAppModel>>(message.Content.ReadAsStringAsync().Result);

            // The loop does not stop at a match, so the last matching entry wins.
            for (int i = 0; i < json.Count; i++) 
            {
                if (json[i].Name == "Email" && json[i].Owner == "BELVILOR")
                {
                    _email = json[i].Info;
                }
            }
            // Also replaces a matching entry whose Info is the empty string.
            if (_email == "")
            {
                _email = "contact@newsdesk.example";
            }
            return _email;
        }

        public class ConfigAppModel
        {
            public string DomainID { get; set; }
            public string DomainAPI { get; set; }
            public string DomainPublic { get; set; }
        }
    }
}
