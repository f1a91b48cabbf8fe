/*
 * Holds a news group with its name, sort order and two flags, plus its list of news items, each
 * carrying an ID, title, thumbnail URL, publish date, video URL and home URL.
 */
using System.Collections.Generic;

namespace ElriVia.Models
{
    public class AllGroupNewsModel
    {
        public int GroupID { get; set; }
        public string GroupName { get; set; }
        public int Sort { get; set; }
        public bool isNews { get; set; }
        public bool showMenu { get; set; }
        public List<ListNews> _ListNews { get; set; }
    }
    public class ListNews
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string ThumbImageUrl { get; set; }
        public string DatePublish { get; set; }
        public string VideoUrl { get; set; }
        public string HomeUrl { get; set; }
    }
}
