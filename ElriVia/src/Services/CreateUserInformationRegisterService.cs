/*
 * Posts a customer's contact details and registration code, together with the SendEmail and IsTTK
 * flags, to the API. It returns whether the reply had a 2xx status.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.Models;

namespace ElriVia.Services
{
    class CreateUserInformationRegisterService
    {
        public async Task<bool> CreateUserInformationRegister(int Customer_ID, string UserName, string PhoneNumber, string UserEmail, string RegistrationCode,bool SendEmail, bool IsTTK)
        {
            HttpClient httpClient = new HttpClient();
            string api_connect = ConfigConnect.Connect();
            // All seven arguments map one to one onto UserInfo members of the same names. Strings
            // are sent unchanged, including null or empty ones.
            HttpContent content = new StringContent(JsonConvert.SerializeObject(new UserInfo
            {
                Customer_ID = Customer_ID,
                UserName = UserName,
                PhoneNumber = PhoneNumber,
                UserEmail = UserEmail,
                RegistrationCode = RegistrationCode,
                SendEmail = SendEmail,
                IsTTK = IsTTK
            }));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var responseMessages = await httpClient.PostAsync(api_connect + "api/CreateUserInformationRegister", content);
            // The reply body is ignored; only the status code decides the result.
            if (responseMessages.IsSuccessStatusCode)
            {
                return true;
            }
            return false;
        }
    }
}
