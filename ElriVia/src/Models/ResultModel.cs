/*
 * Holds a single success flag read from a server response.
 */
namespace ElriVia.Models
{
    class ResultModel
    {
        public bool success { get; set; }
    }
}
