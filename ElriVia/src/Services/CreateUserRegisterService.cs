/*
 * Posts a customer's name, user name, password and three date strings as JSON and returns whether
 * the reply had a 2xx status.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.Models;

namespace ElriVia.Services
{
    class CreateUserRegisterService
    {
        /// <summary>
        /// StartDate, EndDate and DateCreated arrive as strings and are sent as they are, with no
        /// parsing or format check.
        /// </summary>
        public async Task<bool> CreateUserRegister(int Customer_ID, string Customer_Name, string UserName, string Password, string StartDate, string EndDate, string DateCreated)
        {
            HttpClient httpClient = new HttpClient();
            string api_connect = ConfigConnect.Connect();
            // The argument order differs from the member order, but each value goes to the
            // UserInfo member of its own name.
            HttpContent content = new StringContent(JsonConvert.SerializeObject(new UserInfo
            {
                Customer_ID = Customer_ID,
                UserName = UserName,
                Customer_Name = Customer_Name,
                Password = Password,
                StartDate = StartDate,
                EndDate = EndDate,
                DateCreated = DateCreated
            }));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var responseMessages = await httpClient.PostAsync(api_connect + "api/CreateUserRegister", content);
            // The body is not read, and exceptions from the send reach the caller.
            if (responseMessages.IsSuccessStatusCode)
            {
                return true;
            }
            return false;
        }
    }
}
