/*
 * Plain property classes that JSON deserialization fills from an image search response. The
 * top-level object holds an estimated match count and an array of entries, and each entry carries
 * page, thumbnail and full-content URLs, a file format and a pixel size.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.Picture.Services
{
    public class BingJsonImage
    {
        public string _type { get; set; }
        public string readLink { get; set; }
        public string webSearchUrl { get; set; }
        public int totalEstimatedMatches { get; set; }
        /// <summary>
        /// Entries in response order; the search source turns each one into one web picture result.
        /// </summary>
        public Value[] value { get; set; }
    }

    public class Value
    {
        public string name { get; set; }
        public string webSearchUrl { get; set; }
        public string thumbnailUrl { get; set; }
        public string datePublished { get; set; }
        public string contentUrl { get; set; }
        public string hostPageUrl { get; set; }
        public string contentSize { get; set; }
        public string encodingFormat { get; set; }
        public string hostPageDisplayUrl { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public BingThumbnail thumbnail { get; set; }
    }

    public class BingThumbnail
    {
        public int width { get; set; }
        public int height { get; set; }
    }
}
