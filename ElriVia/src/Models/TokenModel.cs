/*
 * Pairs a user ID and OS name with a token string.
 */
using System;

namespace ElriVia.Models
{
    class TokenModel
    {
        public int userId { get; set; }
        public string OSName { get; set; }
        public String token { get; set; }
    }
}
