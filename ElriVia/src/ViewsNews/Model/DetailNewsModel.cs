/*
 * Holds one news item in full: the list fields plus a type name, a download URL and an ordered
 * list of content blocks, each pairing a type string with a Data payload of url, id, caption, text
 * and poster strings.
 */
using System.Collections.Generic;

namespace ElriVia.ViewsNews.Model
{
    public class DetailNewsModel
    {
        public string DocumentID { set; get; }
        public int TypeID { set; get; }
        public string Title { set; get; }
        public string Summary { set; get; }
        public string ThumbImageUrl { set; get; }
        public string DatePublish { set; get; }
        public string UrlDownload { set; get; }
        public string TypeName { set; get; }
        /// <summary>
        /// Has no initializer, so it stays null until a caller assigns it.
        /// </summary>
        public List<_Content> Content { set; get; }
    }

    public class _Content
    {
        public string type { set; get; }
        public Data data { set; get; }
    }

    public class Data
    {
        public string url { set; get; }
        public string  id { set; get; }
        public string caption { set; get; }
        public string text { set; get; }
        public string poster { set; get; }
    }
}
