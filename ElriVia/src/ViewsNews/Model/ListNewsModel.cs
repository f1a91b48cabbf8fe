/*
 * Holds the summary fields of one news item: ID, numeric type, title, summary, thumbnail URL and
 * publish date as text.
 */
namespace ElriVia.ViewsNews.Model
{
    public class ListNewsModel
    {
        public string DocumentID { set; get; }
        public int TypeID { set; get; }
        public string Title { set; get; }
        public string Summary { set; get; }
        public string ThumbImageUrl { set; get; }
        public string DatePublish { set; get; }
    }
}
