/*
 * Holds a news item's fields as strings together with FromDate and ToDate; TypeId here is a
 * string, not an int as in the list and detail models.
 */
namespace ElriVia.ViewsNews.Model
{
    public class SearchNewsModel
    {
        public string Title { set; get; }
        public string DocumentID { set; get; }
        public string Summary { set; get; }
        public string TypeName { set; get; }
        public string TypeId { set; get; }

        public string Content { set; get; }
        public string DatePublish { set; get; }
        public string FromDate { set; get; }
        public string ToDate { set; get; }

        public string ThumbImageUrl { set; get; }
        public string UrlDownload { set; get; }

    }
}
