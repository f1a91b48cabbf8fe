/*
 * Holds account fields; UserLoginService fills only UserName and Password, so the rest serialize
 * as null, 0 or false.
 */
namespace ElriVia.Models
{
    class User
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public string Email { get; set; }
        public int Customer_ID { get; set; }
        public bool IsChangePass { get; set; }
        public string OldPassword { get; set; }
    }
}
