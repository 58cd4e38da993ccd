// Stand-in for the GData client library (Google.GData.Extensions.MediaRss): only the members YouTubeViewer calls.
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Google.GData.Extensions.MediaRss
{
    /// <summary>
    /// media:group of a video entry.
    /// </summary>
    public class MediaGroup
    {
        public const string MediaNamespace = "http://search.yahoo.com/mrss/";

        private List<MediaThumbnail> _thumbnails = new List<MediaThumbnail>();
        private List<MediaContent> _contents = new List<MediaContent>();

        public MediaTitle Title { get; private set; }

        public MediaDescription Description { get; private set; }

        public List<MediaThumbnail> Thumbnails
        {
            get { return _thumbnails; }
        }

        public List<MediaContent> Contents
        {
            get { return _contents; }
        }

        internal MediaGroup(XElement group)
        {
            XNamespace media = MediaNamespace;
            // A missing media:title or media:description gives an object whose Value is empty in
            // this stub, where the library's MediaGroup gives null.
            Title = new MediaTitle { Value = (string)group.Element(media + "title") ?? "" };
            Description = new MediaDescription { Value = (string)group.Element(media + "description") ?? "" };
            foreach (XElement thumbnail in group.Elements(media + "thumbnail"))
                _thumbnails.Add(new MediaThumbnail { Attributes = AttributesOf(thumbnail) });
            foreach (XElement content in group.Elements(media + "content"))
                _contents.Add(new MediaContent { Attributes = AttributesOf(content) });
        }

        /// <summary>
        /// The element's attributes keyed by their local names (yt:format is "format").
        /// </summary>
        private static SortedList AttributesOf(XElement element)
        {
            var list = new SortedList();
            foreach (XAttribute attribute in element.Attributes())
            {
                if (!attribute.IsNamespaceDeclaration)
                    list[attribute.Name.LocalName] = attribute.Value;
            }
            return list;
        }
    }

    public class MediaTitle
    {
        public string Value { get; internal set; }
    }

    public class MediaDescription
    {
        public string Value { get; internal set; }
    }

    public class MediaThumbnail
    {
        public SortedList Attributes { get; internal set; }
    }

    public class MediaContent
    {
        public SortedList Attributes { get; internal set; }
    }
}
