/*
 * Carries the search filters that SearchPageService serializes as the JSON body of SearchKeyword
 * requests.
 */
namespace ElriVia.Models
{
    public class SearchModel
    {
        public int Customer_ID { get; set; }
        public string Title { get; set; }
        public string FromDate { get; set; }
        public string EndDate { get; set; }
        public string Category { get; set; }
    }
}
