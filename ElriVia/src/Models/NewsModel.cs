/*
 * Describes one article with its text, image fields, publish date and share link, all as strings,
 * plus a list of content blocks that each pair a type string with one Data record of url, id,
 * caption, text and poster.
 */
using System.Collections.Generic;

namespace ElriVia.Models
{
    public class NewsModel
    {
        public string DocumentID { get; set; }
        public string Title { get; set; }
        public string Summary { get; set; }
        public string Content { get; set; }
        public string TypeName { get; set; }
        public string Image { get; set; }
        public string ThumbImage { get; set; }
        public string HiddenImage { get; set; }
        public string PublishDate { get; set; }
        public string LinkShare { get; set; }
        public string ImageComment { get; set; }
        public string HtmlCrawl { get; set; }
        public List<_Content> Content_block { get; set; }
    }
    public class _Content
    {
        public string type { get; set; }
        public Data data { get; set; }
    }
    /// <summary>
    /// Every field is a string, so ids and URLs are neither parsed nor checked here.
    /// </summary>
    public class Data
    {
        public string url { get; set; }
        public string id { get; set; }
        public string caption { get; set; }
        public string text { get; set; }
        public string poster { get; set; }
    }
}
