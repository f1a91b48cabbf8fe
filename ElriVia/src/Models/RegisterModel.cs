/*
 * Describes a registration result: customer flag, a count, the customer ID and an enable value,
 * plus a list of user records with contact details, registration code and device fields.
 */
using System.Collections.Generic;

namespace ElriVia.Models
{
    public class RegisterModel
    {
        public bool IsCustomer { get; set; }
        public int CountCode { get; set; }
        public int Customer_ID { get; set; }
        /// <summary>
        /// Unlike the bool IsCustomer, this is an int, so the JSON must carry a number here.
        /// </summary>
        public int IsEnable { get; set; }
        public List<Infomation> _UsI { get; set; }
    }

    public class Infomation
    {
        public string UserName { get; set; }
        public string PhoneNumber { get; set; }
        public string UEmail { get; set; }
        public string Name { get; set; }
        public string RegistrationCode { get; set; }
        public string OSName { get; set; }
        public string DeviceName { get; set; }
        public string DeviceToken { get; set; }
        public string DeviceKey { get; set; }
        public bool Deleted { get; set; }
        public bool isRegister { get; set; }

    }
   
}
