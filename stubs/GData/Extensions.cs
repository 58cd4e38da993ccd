// Stand-in for the GData client library (Google.GData.Extensions): only the members YouTubeViewer calls.

namespace Google.GData.Extensions
{
    /// <summary>
    /// gd:comments: the link to an entry's comment feed.
    /// </summary>
    public class Comments
    {
        public FeedLink FeedLink { get; internal set; }
    }

    public class FeedLink
    {
        public string Href { get; internal set; }

        public int CountHint { get; internal set; }
    }

    /// <summary>
    /// gd:rating
    /// </summary>
    public class Rating
    {
        public double Average { get; internal set; }

        public int NumRaters { get; internal set; }
    }
}
