/*
 * Plain data carrier for one user log record, with user, customer, category and news identifiers,
 * device and registration values, a success flag, and no logic of its own.
 */
namespace ElriVia.ViewModels
{
    internal class CreateUserLogModel
    {
        public int userId { get; set; }
        public string UserName { get; set; }
        public int Category_ID { get; set; }
        public int News_ID { get; set; }
        public string News_Tittle { get; set; }
        /// <summary>
        /// Dates are kept as strings, so their format is whatever the code setting them writes.
        /// </summary>
        public string News_DateTime { get; set; }
        public int Category_ParrentID { get; set; }
        public string LogDate { get; set; }
        public string FileName { get; set; }
        public string DeviceKey { get; set; }
        public string RegistrationCode { get; set; }
        public bool IsSuccess { get; set; }
        public int Customer_ID { get; set; }
    }
}
