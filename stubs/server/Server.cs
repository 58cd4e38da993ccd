// Stand-in for the video site's GData API server (gdata.youtube.com), which is gone. It answers, on
// 127.0.0.1 only, the feeds YouTubeViewer asks for, computed for each request from catalog.tsv, in
// the GData v2 Atom form. Requests come in proxy form (the program's http_proxy points here) or as
// plain paths.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace GDataServer
{
    public class Video
    {
        public string Id, Uploader, Title, Description;
        public string[] Keywords;
        public DateTime Published;
        public int Duration, Raters;
        public long Views;
        public double Rating;
        public bool Featured;
        public List<Comment> Comments = new List<Comment>();
    }

    public class Comment
    {
        public string Id, ReplyTo, Author, Text;
        public DateTime Published;
    }

    public class Server
    {
        const string Site = "http://gdata.youtube.com/feeds/api/";
        static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        static readonly XNamespace Media = "http://search.yahoo.com/mrss/";
        static readonly XNamespace OpenSearch = "http://a9.com/-/spec/opensearch/1.1/";
        static readonly XNamespace Gd = "http://schemas.google.com/g/2005";
        static readonly XNamespace Yt = "http://gdata.youtube.com/schemas/2007";

        readonly List<Video> _videos = new List<Video>();
        readonly byte[] _thumbnail;
        TcpListener _listener;

        /// <summary>
        /// Reads the catalog: one record a line, fields split by tabs, '#' starts a comment line.
        /// video: id, uploader, published, duration (s), views, rating, raters, featured (0/1),
        /// keywords (space-separated), title, description.
        /// comment: video id, comment id, id of the comment it answers or '-', author, published, text.
        /// </summary>
        public Server(string folder)
        {
            foreach (string line in File.ReadAllLines(Path.Combine(folder, "catalog.tsv"), Encoding.UTF8))
            {
                if (line.Length == 0 || line[0] == '#')
                    continue;
                string[] f = line.Split('\t');
                if (f[0] == "video")
                    _videos.Add(new Video
                    {
                        Id = f[1], Uploader = f[2], Published = ParseDate(f[3]),
                        Duration = int.Parse(f[4]), Views = long.Parse(f[5]),
                        Rating = double.Parse(f[6], CultureInfo.InvariantCulture), Raters = int.Parse(f[7]),
                        Featured = f[8] == "1", Keywords = f[9].Split(' '), Title = f[10], Description = f[11],
                    });
                else if (f[0] == "comment")
                    Find(f[1]).Comments.Add(new Comment
                    {
                        Id = f[2], ReplyTo = f[3] == "-" ? null : f[3], Author = f[4], Published = ParseDate(f[5]), Text = f[6],
                    });
            }
            _thumbnail = File.ReadAllBytes(Path.Combine(folder, "thumbnail.png"));
        }

        static DateTime ParseDate(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        Video Find(string id)
        {
            return _videos.FirstOrDefault(v => v.Id == id);
        }

        public static void Main(string[] args)
        {
            var server = new Server(AppDomain.CurrentDomain.BaseDirectory);
            int port = server.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine("GData server replacement listening on 127.0.0.1:{0}", port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listens on 127.0.0.1 (port 0 takes a free one) and returns the port.
        /// </summary>
        public int Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            var thread = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(client));
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var head = new StringBuilder();
                while (!head.ToString().EndsWith("\r\n\r\n"))
                {
                    int b = stream.ReadByte();
                    if (b < 0)
                        return;
                    head.Append((char)b);
                }
                string target = head.ToString().Split(' ')[1];
                int status = 200;
                string type = "application/atom+xml; charset=UTF-8";
                byte[] body;
                try
                {
                    if (target.StartsWith("http://"))
                        target = target.Substring(target.IndexOf('/', 7));
                    // Every /vi/ path gets the same thumbnail.png whatever video id it names,
                    // where the real image host served each video's own picture.
                    if (target.StartsWith("/vi/"))
                    {
                        type = "image/png";
                        body = _thumbnail;
                    }
                    else
                        body = Encoding.UTF8.GetBytes(Answer(target).ToString(SaveOptions.DisableFormatting));
                }
                catch (KeyNotFoundException e)
                {
                    status = 404;
                    type = "text/plain; charset=UTF-8";
                    body = Encoding.UTF8.GetBytes(e.Message);
                }
                string header = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
                    status, status == 200 ? "OK" : "Not Found", type, body.Length);
                Console.WriteLine("{0} {1}", status, target);
                byte[] bytes = Encoding.ASCII.GetBytes(header);
                stream.Write(bytes, 0, bytes.Length);
                stream.Write(body, 0, body.Length);
            }
        }

        /// <summary>
        /// The feed for a path and query; an unknown path, uploader or video is a KeyNotFoundException (404).
        /// </summary>
        XElement Answer(string target)
        {
            string[] parts = target.Split(new char[] { '?' }, 2);
            string path = parts[0].TrimEnd('/');
            var query = new Dictionary<string, string>();
            if (parts.Length > 1)
            {
                foreach (string pair in parts[1].Split('&'))
                {
                    string[] kv = pair.Split(new char[] { '=' }, 2);
                    query[kv[0]] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
                }
            }
            string[] segments = path.Split('/');
            Video video = segments.Length == 6 && segments[3] == "videos" ? Find(segments[4]) : null;
            string title;
            IEnumerable<Video> list;
            if (path == "/feeds/api/videos")
            {
                string[] words = (query.ContainsKey("vq") ? query["vq"] : "").ToLowerInvariant()
                    .Split(new char[] { ' ', '\u3000' }, StringSplitOptions.RemoveEmptyEntries);
                title = "Videos matching: " + string.Join(" ", words);
                var matches = _videos.Where(v => words.All(w => Hits(v, w) > 0));
                switch (query.ContainsKey("orderby") ? query["orderby"] : "relevance")
                {
                    case "published": list = Newest(matches); break;
                    case "viewCount": list = matches.OrderByDescending(v => v.Views); break;
                    case "rating": list = matches.OrderByDescending(v => v.Rating).ThenByDescending(v => v.Raters); break;
                    // Relevance here is the total count of the search words in title, description
                    // and keywords. OrderByDescending is a stable sort, so videos with equal
                    // counts stay newest first. The service ranked relevance by its own measure.
                    default: list = Newest(matches).OrderByDescending(v => words.Sum(w => Hits(v, w))); break;
                }
            }
            else if (path == "/feeds/api/standardfeeds/most_recent")
            {
                title = "Most Recent";
                list = Newest(_videos);
            }
            else if (path == "/feeds/api/standardfeeds/recently_featured")
            {
                title = "Recently Featured";
                list = Newest(_videos.Where(v => v.Featured));
            }
            else if (path == "/feeds/api/standardfeeds/most_responded")
            {
                title = "Most Responded";
                list = Newest(_videos).OrderByDescending(v => v.Comments.Count);
            }
            else if (segments.Length == 6 && segments[3] == "users" && segments[5] == "uploads")
            {
                string user = Uri.UnescapeDataString(segments[4]);
                list = Newest(_videos.Where(v => string.Equals(v.Uploader, user, StringComparison.OrdinalIgnoreCase)));
                if (!list.Any())
                    throw new KeyNotFoundException("User not found: " + user);
                title = "Uploads by " + user;
            }
            else if (video != null && segments[5] == "related")
            {
                title = "Videos related to '" + video.Title + "'";
                // Related here means any other video by the same uploader or sharing at least one
                // keyword, newest first. The service chose related videos by its own measure.
                list = Newest(_videos.Where(v => v != video && (v.Uploader == video.Uploader || v.Keywords.Intersect(video.Keywords).Any())));
            }
            else if (video != null && segments[5] == "comments")
            {
                return Feed(path, "Comments on '" + video.Title + "'", video.Comments, query, c => CommentEntry(video, c));
            }
            else
                throw new KeyNotFoundException("Not found: " + path);
            return Feed(path, title, list.ToList(), query, VideoEntry);
        }

        static IEnumerable<Video> Newest(IEnumerable<Video> videos)
        {
            return videos.OrderByDescending(v => v.Published);
        }

        /// <summary>
        /// How often a word stands in the title, description and keywords.
        /// </summary>
        static int Hits(Video video, string word)
        {
            string text = (video.Title + "\n" + video.Description + "\n" + string.Join(" ", video.Keywords)).ToLowerInvariant();
            int hits = 0;
            for (int at = text.IndexOf(word, StringComparison.Ordinal); at >= 0; at = text.IndexOf(word, at + word.Length, StringComparison.Ordinal))
                hits++;
            return hits;
        }

        /// <summary>
        /// The page of items from start-index (1-based, default 1), max-results of them (default 25).
        /// </summary>
        static XElement Feed<T>(string path, string title, List<T> items, Dictionary<string, string> query, Func<T, XElement> entry)
        {
            int start = query.ContainsKey("start-index") ? int.Parse(query["start-index"]) : 1;
            // Neither value is range-checked here, so any max-results is served in one page,
            // though the API allowed at most 50 per page.
            int count = query.ContainsKey("max-results") ? int.Parse(query["max-results"]) : 25;
            return new XElement(Atom + "feed",
                new XAttribute(XNamespace.Xmlns + "openSearch", OpenSearch.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "media", Media.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "gd", Gd.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "yt", Yt.NamespaceName),
                new XElement(Atom + "id", "http://gdata.youtube.com" + path),
                new XElement(Atom + "updated", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ")),
                new XElement(Atom + "title", title),
                new XElement(OpenSearch + "totalResults", items.Count),
                new XElement(OpenSearch + "startIndex", start),
                new XElement(OpenSearch + "itemsPerPage", count),
                items.Skip(start - 1).Take(count).Select(entry));
        }

        static string Date(DateTime date)
        {
            return date.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
        }

        static XElement VideoEntry(Video v)
        {
            // Thumbnail URLs end in default.png here to match the PNG this server returns, where
            // the real ones ended in default.jpg.
            string self = Site + "videos/" + v.Id;
            return new XElement(Atom + "entry",
                new XElement(Atom + "id", self),
                new XElement(Atom + "published", Date(v.Published)),
                new XElement(Atom + "title", v.Title),
                new XElement(Atom + "content", v.Description),
                new XElement(Atom + "link", new XAttribute("rel", "alternate"), new XAttribute("href", "http://www.youtube.com/watch?v=" + v.Id)),
                new XElement(Atom + "link", new XAttribute("rel", Yt.NamespaceName + "#video.related"), new XAttribute("href", self + "/related")),
                new XElement(Atom + "author", new XElement(Atom + "name", v.Uploader), new XElement(Atom + "uri", Site + "users/" + v.Uploader)),
                new XElement(Gd + "comments", new XElement(Gd + "feedLink", new XAttribute("href", self + "/comments"), new XAttribute("countHint", v.Comments.Count))),
                new XElement(Media + "group",
                    new XElement(Media + "title", new XAttribute("type", "plain"), v.Title),
                    new XElement(Media + "description", new XAttribute("type", "plain"), v.Description),
                    new XElement(Media + "keywords", string.Join(", ", v.Keywords)),
                    new XElement(Media + "content", new XAttribute("url", "http://www.youtube.com/v/" + v.Id + "?f=videos&app=youtube_gdata"),
                        new XAttribute("type", "application/x-shockwave-flash"), new XAttribute("medium", "video"),
                        new XAttribute("duration", v.Duration), new XAttribute(Yt + "format", 5)),
                    new XElement(Media + "content", new XAttribute("url", "rtsp://rtsp.youtube.com/" + v.Id + "/0/0/video.3gp"),
                        new XAttribute("type", "video/3gpp"), new XAttribute("medium", "video"),
                        new XAttribute("duration", v.Duration), new XAttribute(Yt + "format", 1)),
                    new XElement(Media + "thumbnail", new XAttribute("url", "http://i.ytimg.com/vi/" + v.Id + "/default.png"),
                        new XAttribute("height", 90), new XAttribute("width", 120))),
                new XElement(Yt + "statistics", new XAttribute("viewCount", v.Views)),
                new XElement(Gd + "rating", new XAttribute("min", 1), new XAttribute("max", 5), new XAttribute("numRaters", v.Raters),
                    new XAttribute("average", v.Rating.ToString(CultureInfo.InvariantCulture))));
        }

        static string CommentId(Video v, string id)
        {
            return Site + "videos/" + v.Id + "/comments/" + id;
        }

        static XElement CommentEntry(Video v, Comment c)
        {
            return new XElement(Atom + "entry",
                new XElement(Atom + "id", CommentId(v, c.Id)),
                new XElement(Atom + "published", Date(c.Published)),
                new XElement(Atom + "content", c.Text),
                new XElement(Atom + "author", new XElement(Atom + "name", c.Author)),
                c.ReplyTo == null ? null : new XElement(Atom + "link", new XAttribute("rel", Yt.NamespaceName + "#in-reply-to"),
                    new XAttribute("href", CommentId(v, c.ReplyTo))));
        }
    }
}
