/*
 * Posts one user log entry as JSON and returns whether the server replied with a 2xx status. The
 * entry combines customer, news item, category, file and device details.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ElriVia.Controls;
using ElriVia.ViewModels;

namespace ElriVia.Services
{
    class CreateUserLogService
    {
        /// <summary>
        /// LogDate and News_DateTime are strings passed through unchanged, so the caller chooses
        /// their format; nothing here checks them.
        /// </summary>
        public async Task<bool> CreateUserLog(int Customer_ID , string UserName , int Category_ID , int News_ID , string News_Tittle , string News_DateTime , int Category_ParrentID , string LogDate , string FileName , string DeviceKey , string RegistrationCode)
        {
            HttpClient httpClient = new HttpClient();
            string api_connect = ConfigConnect.Connect();

            // Each argument fills the CreateUserLogModel member of the same name, spelling
            // included.
            HttpContent content = new StringContent(JsonConvert.SerializeObject(new CreateUserLogModel
            {
                Customer_ID = Customer_ID,
                UserName = UserName,
                Category_ID = Category_ID,
                News_ID = News_ID,
                News_Tittle = News_Tittle,
                News_DateTime = News_DateTime,
                Category_ParrentID = Category_ParrentID,
                LogDate = LogDate,
                FileName = FileName,
                DeviceKey = DeviceKey,
                RegistrationCode = RegistrationCode
            }));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var responseMessages = await httpClient.PostAsync(api_connect + "api/CreateUserLog", content);
            // A failed send throws; only a non-2xx status yields false.
            if (responseMessages.IsSuccessStatusCode)
            {
                return true;
            }
            return false;
        }
    }
}
