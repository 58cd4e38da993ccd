/*
 * Wraps a single YouTubeService. It builds GData feed URLs for searches, standard feeds, uploads,
 * related videos and comments, runs them, and keeps a back and forward history. Each video query
 * method builds and runs a YouTubeQuery, then passes it to RegistHistory, which drops any forward
 * entries, appends, moves the index and raises HistoryStateChange. Back and Forward move the index
 * and run the stored query again. Comment queries are not recorded. RetrieveCount and the history
 * are shared by every caller of the one instance, and a handler must be subscribed to
 * HistoryStateChange before any query is run.
 */
using Google.GData.YouTube;
using System.Web;
using System;
using Google.GData.Client;
using System.Collections.Generic;
using Google.GData.Extensions;
using Google.GData.Extensions.MediaRss;
namespace YouTubeViewer {
    public class YouTubeProxy {
        public int RetrieveCount {
            get {
                return _retrieveCount;
            }
            set {
                _retrieveCount = value;
            }
        }
        public string ApplicationName {
            get {
                return _applicationName;
            }
            set {
                _applicationName = value;
            }
        }
        private YouTubeProxy() {
            // The service takes the application name the field holds at this point, so setting
            // ApplicationName later changes only the stored string.
            _service = new YouTubeService(_applicationName);
            _histories = new List < QueryHistory > ();
        }
        public static YouTubeProxy GetInstance() {
            // The instance is created on the first call and returned on every call after that.
            if (_proxy == null) {
                _proxy = new YouTubeProxy();
            }
            return _proxy;
        }
        public QueryHistory CurrentQuery {
            get {
                // Needs at least one recorded query, because before that _historyIndex is -1.
                return _histories[_historyIndex];
            }
        }
        public QueryHistory BackQuery {
            get {
                // Returns null at either end of the history, so callers can tell whether Back or
                // Forward is possible.
                if (_historyIndex - 1 >= 0) {
                    return _histories[_historyIndex - 1];
                }
                return null;
            }
        }
        public QueryHistory NextQuery {
            get {
                if (_historyIndex + 1 < _histories.Count) {
                    return _histories[_historyIndex + 1];
                }
                return null;
            }
        }
        public event EventHandler HistoryStateChange;
        public YouTubeFeed Search(string searchWord, int startIndex, SortMode sortMode) {
            YouTubeQuery query = new YouTubeQuery();
            // The input is split on ASCII and ideographic spaces, and empty pieces are dropped.
            string[] words = searchWord.Split(WordSplitter, StringSplitOptions.RemoveEmptyEntries);
            searchWord = null;
            foreach (string word in words) {
                if (searchWord == null) {
                    searchWord = word;
                } else {
                    searchWord = searchWord + "+" + word;
                }
            }
            int numberToRetrieve = _retrieveCount;
            // The count is trimmed so the results end by the 1000th: with startIndex 980 and a
            // count of 50, 20 are requested.
            if (startIndex + _retrieveCount > 1000) {
                numberToRetrieve = 1000 - startIndex;
            }
            string orderbyString = null;
            if (sortMode == SortMode.Published) {
                orderbyString = "published";
            } else if (sortMode == SortMode.ViewCount) {
                orderbyString = "viewCount";
            } else if (sortMode == SortMode.Rating) {
                orderbyString = "rating";
            } else {
                // Relevance, and any value not matched above, maps to the Japanese-language
                // relevance order.
                orderbyString = "relevance_lang_ja";
            }
            // UrlEncode turns '+' into "%2b", and Replace puts it back so each '+' stays a word
            // separator.
            query.Uri = new Uri(string.Format("http://gdata.youtube.com/feeds/api/videos?vq={0}&max-results={1}&start-index={2}&orderby={3}", HttpUtility.UrlEncode(searchWord).Replace("%2b", "+"), numberToRetrieve, startIndex, orderbyString));
            query.Formats.Add(YouTubeQuery.VideoFormat.RTSP);
            YouTubeFeed feed = _service.Query(query);
            // The tag stores the joined words, not the raw input; the request keeps each '+' between
            // words as it is, so that it reads as a space.
            QueryHistory history = new QueryHistory(QueryMode.Search, query, searchWord);
            history.SortMode = sortMode;
            RegistHistory(history);
            return feed;
        }
        public YouTubeFeed GetMostRecent(int startIndex) {
            YouTubeQuery query = new YouTubeQuery();
            query.Uri = new Uri(string.Format("http://gdata.youtube.com/feeds/api/standardfeeds/most_recent?start-index={0}", startIndex));
            // Standard feeds set the page size through NumberToRetrieve instead of max-results in
            // the URL.
            query.NumberToRetrieve = _retrieveCount;
            query.Formats.Add(YouTubeQuery.VideoFormat.RTSP);
            YouTubeFeed feed = _service.Query(query);
            RegistHistory(new QueryHistory(QueryMode.MostRecent, query, null));
            return feed;
        }
        public YouTubeFeed GetRecentlyFeatured(int startIndex) {
            YouTubeQuery query = new YouTubeQuery();
            query.Uri = new Uri(string.Format("http://gdata.youtube.com/feeds/api/standardfeeds/recently_featured?start-index={0}", startIndex));
            query.NumberToRetrieve = _retrieveCount;
            query.Formats.Add(YouTubeQuery.VideoFormat.RTSP);
            YouTubeFeed feed = _service.Query(query);
            RegistHistory(new QueryHistory(QueryMode.RecentlyFeatured, query, null));
            return feed;
        }
        public YouTubeFeed GetMostResponded(int startIndex) {
            YouTubeQuery query = new YouTubeQuery();
            query.Uri = new Uri(string.Format("http://gdata.youtube.com/feeds/api/standardfeeds/most_responded?start-index={0}", startIndex));
            query.NumberToRetrieve = _retrieveCount;
            query.Formats.Add(YouTubeQuery.VideoFormat.RTSP);
            YouTubeFeed feed = _service.Query(query);
            RegistHistory(new QueryHistory(QueryMode.MostResponded, query, null));
            return feed;
        }
        public YouTubeFeed GetAuthorMovies(string author, int startIndex) {
            YouTubeQuery query = new YouTubeQuery();
            // The history tag is the author name, and the related query below uses the feed URL as
            // its tag.
            query.Uri = new Uri(string.Format("http://gdata.youtube.com/feeds/api/users/{0}/uploads?start-index={1}", author, startIndex));
            query.NumberToRetrieve = _retrieveCount;
            query.Formats.Add(YouTubeQuery.VideoFormat.RTSP);
            YouTubeFeed feed = _service.Query(query);
            RegistHistory(new QueryHistory(QueryMode.Author, query, author));
            return feed;
        }
        public YouTubeFeed GetRelated(string url, int startIndex) {
            YouTubeQuery query = new YouTubeQuery();
            // url is expected to be a related feed address without a query string, since
            // "?start-index" is appended directly.
            query.Uri = new Uri(string.Format(url + "?start-index={0}", startIndex));
            query.NumberToRetrieve = _retrieveCount;
            query.Formats.Add(YouTubeQuery.VideoFormat.RTSP);
            YouTubeFeed feed = _service.Query(query);
            RegistHistory(new QueryHistory(QueryMode.Related, query, url));
            return feed;
        }
        public YouTubeFeed Back() {
            // The index is decremented before it is read, so callers should check BackQuery first;
            // stepping back adds no history entry.
            QueryHistory history = _histories[--_historyIndex];
            HistoryStateChange(this, EventArgs.Empty);
            return _service.Query(history.Query);
        }
        public YouTubeFeed Forward() {
            // The mirror of Back; callers should check NextQuery before calling.
            QueryHistory history = _histories[++_historyIndex];
            HistoryStateChange(this, EventArgs.Empty);
            return _service.Query(history.Query);
        }
        public CommentsFeed GetComments(string url, int startIndex) {
            YouTubeQuery query = new YouTubeQuery();
            query.Uri = new Uri(url);
            query.StartIndex = startIndex;
            int numberToRetrieve = _retrieveCount;
            if (startIndex + _retrieveCount > 1000) {
                numberToRetrieve = 1000 - startIndex;
            }
            query.NumberToRetrieve = numberToRetrieve;
            // "as" gives null when the feed is not a CommentsFeed.
            return _service.Query(query) as CommentsFeed;
        }
        private void RegistHistory(QueryHistory history) {
            // A new query after going back drops the forward entries: with 4 entries and index 1,
            // entries 3 and 2 are removed, the new one is added at 2, and the index becomes 2.
            if (_histories.Count - 1 > _historyIndex) {
                for (int i = _histories.Count - 1; i > _historyIndex; i--) {
                    _histories.RemoveAt(i);
                }
            }
            _histories.Add(history);
            _historyIndex++;
            HistoryStateChange(this, EventArgs.Empty);
        }
        public class QueryHistory {
            public QueryHistory(QueryMode queryMode, YouTubeQuery query, string tag) {
                _queryMode = queryMode;
                _query = query;
                _tag = tag;
            }
            public QueryMode QueryMode {
                get {
                    return _queryMode;
                }
            }
            /// <summary>
            /// Only Search sets this, so other modes keep the default Relevance.
            /// </summary>
            public SortMode SortMode {
                get {
                    return _sortMode;
                }
                set {
                    _sortMode = value;
                }
            }
            public YouTubeQuery Query {
                get {
                    return _query;
                }
            }
            public string Tag {
                get {
                    return _tag;
                }
            }
            /// <summary>
            /// The constructor always overwrites this initializer.
            /// </summary>
            private QueryMode _queryMode = YouTubeViewer.QueryMode.Search;
            private SortMode _sortMode;
            private YouTubeQuery _query;
            private string _tag;
        }
        private int _retrieveCount = 50;
        private string _applicationName = "YouTubeViewer";
        private YouTubeService _service;
        private List < QueryHistory > _histories;
        /// <summary>
        /// -1 means no query has been recorded yet.
        /// </summary>
        private int _historyIndex = -1;
        private static char[] WordSplitter = new char[] {
            ' ', '\u3000'
        };
        private static YouTubeProxy _proxy = null;
    }
}
