// Stand-in for the GData client library (Google.GData.YouTube): only the members YouTubeViewer calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Linq;
using System.Xml.Linq;
using Google.GData.Client;
using Google.GData.Extensions;
using Google.GData.Extensions.MediaRss;

namespace Google.GData.YouTube
{
    /// <summary>
    /// Sends a query over HTTP (WebRequest, so the system proxy applies) and reads the Atom reply.
    /// An HTTP error or an unreadable reply is thrown.
    /// </summary>
    public class YouTubeService
    {
        private string _applicationName;

        public YouTubeService(string applicationName)
        {
            _applicationName = applicationName;
        }

        /// <summary>
        /// A feed of comments (a URI ending in /comments) comes back as a CommentsFeed.
        /// </summary>
        public YouTubeFeed Query(YouTubeQuery query)
        {
            Uri uri = query.RequestUri();
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.UserAgent = _applicationName;
            // An HTTP error status comes out of GetResponse as a WebException in this stub, where
            // the library wraps request failures in its own GDataRequestException.
            using (WebResponse response = request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                XElement root = XDocument.Load(stream).Root;
                bool comments = uri.AbsolutePath.EndsWith("/comments");
                YouTubeFeed feed = comments ? new CommentsFeed() : new YouTubeFeed();
                feed.TotalResults = (int?)root.Element(XName.Get("totalResults", YouTubeFeed.OpenSearchNamespace)) ?? 0;
                foreach (XElement element in root.Elements(XName.Get("entry", AtomEntry.AtomNamespace)))
                {
                    AtomEntry entry = comments ? (AtomEntry)new CommentEntry() : new YouTubeEntry();
                    entry.Parse(element);
                    feed.Entries.Add(entry);
                }
                return feed;
            }
        }
    }

    public class YouTubeQuery : FeedQuery
    {
        public enum VideoFormat
        {
            /// <summary>
            /// Only RTSP is defined in this stub; the library's VideoFormat also has other formats,
            /// such as Embeddable with the value 5.
            /// </summary>
            RTSP = 1,
        }

        private List<VideoFormat> _formats = new List<VideoFormat>();

        public List<VideoFormat> Formats
        {
            get { return _formats; }
        }

        protected override void AddParameters(List<string> parameters)
        {
            if (_formats.Count == 0)
                return;
            var formats = new List<string>();
            foreach (VideoFormat format in _formats)
                formats.Add(((int)format).ToString());
            parameters.Add("format=" + string.Join(",", formats.ToArray()));
        }
    }

    public class YouTubeFeed
    {
        public const string OpenSearchNamespace = "http://a9.com/-/spec/opensearch/1.1/";

        private List<AtomEntry> _entries = new List<AtomEntry>();

        public List<AtomEntry> Entries
        {
            get { return _entries; }
        }

        /// <summary>
        /// openSearch:totalResults: every match, not only those on this page.
        /// </summary>
        public int TotalResults { get; internal set; }
    }

    public class CommentsFeed : YouTubeFeed
    {
    }

    /// <summary>
    /// yt:statistics
    /// </summary>
    public class Statistics
    {
        public string ViewCount { get; internal set; }
    }

    public class YouTubeEntry : AtomEntry
    {
        public const string GDataNamespace = "http://schemas.google.com/g/2005";
        public const string YouTubeNamespace = "http://gdata.youtube.com/schemas/2007";

        public MediaGroup Media { get; private set; }

        public AtomUri RelatedVideosUri { get; private set; }

        /// <summary>
        /// Null when the entry has no gd:comments; Statistics and Rating likewise.
        /// </summary>
        public Comments Comments { get; private set; }

        public Statistics Statistics { get; private set; }

        public Rating Rating { get; private set; }

        protected internal override void Parse(XElement element)
        {
            base.Parse(element);
            XNamespace gd = GDataNamespace;
            XNamespace yt = YouTubeNamespace;
            XElement group = element.Element(XName.Get("group", MediaGroup.MediaNamespace));
            if (group != null)
                Media = new MediaGroup(group);
            string related = LinkHref(element, YouTubeNamespace + "#video.related");
            if (related != null)
                RelatedVideosUri = new AtomUri(related);
            XElement feedLink = element.Elements(gd + "comments").Elements(gd + "feedLink").FirstOrDefault();
            if (feedLink != null)
                Comments = new Comments { FeedLink = new FeedLink { Href = (string)feedLink.Attribute("href"), CountHint = (int?)feedLink.Attribute("countHint") ?? 0 } };
            XElement statistics = element.Element(yt + "statistics");
            if (statistics != null)
                Statistics = new Statistics { ViewCount = (string)statistics.Attribute("viewCount") };
            XElement rating = element.Element(gd + "rating");
            if (rating != null)
                Rating = new Rating { Average = double.Parse((string)rating.Attribute("average"), CultureInfo.InvariantCulture), NumRaters = (int?)rating.Attribute("numRaters") ?? 0 };
        }
    }

    /// <summary>
    /// A comment. Replies holds the in-reply-to link (the id of the comment it answers), empty
    /// for a comment that answers none.
    /// </summary>
    public class CommentEntry : AtomEntry
    {
        private List<AtomId> _replies = new List<AtomId>();

        public List<AtomId> Replies
        {
            get { return _replies; }
        }

        protected internal override void Parse(XElement element)
        {
            base.Parse(element);
            string parent = LinkHref(element, YouTubeEntry.YouTubeNamespace + "#in-reply-to");
            if (parent != null)
                _replies.Add(new AtomId(parent));
        }
    }
}
