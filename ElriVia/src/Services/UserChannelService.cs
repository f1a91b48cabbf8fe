/*
 * Posts a user-to-channel link with a date range as JSON to api/CreateUserChannel and returns
 * whether the status was a success.
 */
using System;
using System.Threading.Tasks;
using ElriVia.Models;
using System.Net.Http;
using ElriVia.Controls;

namespace ElriVia.Services
{
    class UserChannelService
    {
        public async Task<bool> CreateUserChannel(int UserId, int ChannelId, string FromDate, string EndDate)
        {
            HttpClient client = new HttpClient();
            var connect = ConfigConnect.Connect();
            var _info = new UserChannelModel()
            {
                UserId = UserId,
                ChannelId = ChannelId,
                FromDate = FromDate,
                EndDate = EndDate,
            };

            // The dates are serialized exactly as given, so their format is whatever the caller
            // passes in.
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(_info);
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

            // Any non-success status yields false; only a failure to send the request throws.
            if ((await client.PostAsync(connect + "api/CreateUserChannel", content)).IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
    }
}
