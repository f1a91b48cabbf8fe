/*
 * Holds one search result article; SearchPageService deserializes a list of these, then strips
 * spacing from Title and picks Color from Category_ID.
 */
namespace ElriVia.Models
{
    class PrimaryModel
    {
        public int Id { get; set; }
        public int ChannelID { get; set; }
        public int ArticleID { get; set; }
        public string Title { get; set; }
        public string Author { get; set; }
        public string ChannelName { get; set; }
        /// <summary>
        /// SearchPageService sets this for Category_ID 800 to 806 and keeps the received value for
        /// any other ID.
        /// </summary>
        public string Color { get; set; }
        public string PublishedDate { get; set; }
        public int ChannelSortNumber { get; set; }
        public string Content { get; set; }
        public string ShortTitle { get; set; }
        public string SubTitle { get; set; }
        public string SmallThumbUrl { get; set; }
        public string BigThumbUrl { get; set; }
        public string Head { get; set; }
        public string Isenable { get; set; }
        public int Tag { get; set; }
        public string Line { get; set; }
        public string FileName { get; set; }

        public int Category_ParentID { get; set; }
        /// <summary>
        /// Only IDs 800 to 806 map to a color in SearchPageService; other values leave Color as
        /// received.
        /// </summary>
        public int Category_ID { get; set; }
        public int CustomerId { get; set; }
        public string TitleNews { get; set; }
        public string PublishDate { get; set; }
    }

}
