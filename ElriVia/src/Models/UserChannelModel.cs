/*
 * Request body for CreateUserChannel: a user, a channel and a date range given as strings.
 */
namespace ElriVia.Models
{
    class UserChannelModel
    {
        public int UserId { get; set; }
        public int ChannelId { get; set; }
        public string FromDate { get; set; }
        public string EndDate { get; set; }
    }
}
