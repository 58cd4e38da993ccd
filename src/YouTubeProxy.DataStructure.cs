/*
 * Lists the query kinds the proxy stores in its history and the orders a search can request.
 */
namespace YouTubeViewer
{
     public enum QueryMode
     {
        MostRecent,
        Search,
        Author,
        Related,
        RecentlyFeatured,
        MostResponded,
     }

     public enum SortMode
     {
        Relevance = 0,
        Published = 1,
        ViewCount = 2,
        Rating = 3,
     }
}
