// Stand-in for the GData client library (Google.GData.Client): only the members YouTubeViewer calls.
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace Google.GData.Client
{
    /// <summary>
    /// A feed request: the URI without its paging parameters, which are kept in StartIndex and
    /// NumberToRetrieve and written back when the request is sent.
    /// </summary>
    public class FeedQuery
    {
        private string _baseUri;
        private List<string> _parameters = new List<string>();

        public Uri Uri
        {
            set
            {
                _baseUri = value.GetLeftPart(UriPartial.Path);
                _parameters.Clear();
                foreach (string parameter in value.Query.TrimStart('?').Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] pair = parameter.Split(new char[] { '=' }, 2);
                    if (pair[0] == "start-index")
                        StartIndex = int.Parse(pair[1]);
                    else if (pair[0] == "max-results")
                        NumberToRetrieve = int.Parse(pair[1]);
                    else
                        _parameters.Add(parameter);
                }
            }
        }

        public int StartIndex { get; set; }

        public int NumberToRetrieve { get; set; }

        /// <summary>
        /// The URI that is sent: the given parameters, then start-index, max-results and whatever
        /// a subclass adds.
        /// </summary>
        public Uri RequestUri()
        {
            var parameters = new List<string>(_parameters);
            if (StartIndex > 0)
                parameters.Add("start-index=" + StartIndex);
            if (NumberToRetrieve > 0)
                parameters.Add("max-results=" + NumberToRetrieve);
            AddParameters(parameters);
            return new Uri(parameters.Count == 0 ? _baseUri : _baseUri + "?" + string.Join("&", parameters.ToArray()));
        }

        protected virtual void AddParameters(List<string> parameters)
        {
        }
    }

    public class AtomUri
    {
        public AtomUri(string content)
        {
            Content = content;
        }

        public string Content { get; private set; }
    }

    public class AtomId : AtomUri
    {
        public AtomId(string content) : base(content)
        {
        }

        public string AbsoluteUri
        {
            get { return Content; }
        }
    }

    public class AtomPerson
    {
        public string Name { get; internal set; }
    }

    public class AtomContent
    {
        public string Content { get; internal set; }
    }

    /// <summary>
    /// The Atom part of an entry: id, authors, published and content.
    /// </summary>
    public class AtomEntry
    {
        public const string AtomNamespace = "http://www.w3.org/2005/Atom";

        private List<AtomPerson> _authors = new List<AtomPerson>();

        public AtomId Id { get; private set; }

        public List<AtomPerson> Authors
        {
            get { return _authors; }
        }

        public DateTime Published { get; private set; }

        public AtomContent Content { get; private set; }

        protected internal virtual void Parse(XElement element)
        {
            XNamespace atom = AtomNamespace;
            Id = new AtomId((string)element.Element(atom + "id"));
            foreach (XElement author in element.Elements(atom + "author"))
                _authors.Add(new AtomPerson { Name = (string)author.Element(atom + "name") });
            XElement published = element.Element(atom + "published");
            if (published != null)
                Published = XmlConvert.ToDateTime(published.Value, XmlDateTimeSerializationMode.Local);
            Content = new AtomContent { Content = (string)element.Element(atom + "content") ?? "" };
        }

        /// <summary>
        /// The href of the entry's first link with the given rel, or null.
        /// </summary>
        protected string LinkHref(XElement element, string rel)
        {
            foreach (XElement link in element.Elements(XName.Get("link", AtomNamespace)))
            {
                if ((string)link.Attribute("rel") == rel)
                    return (string)link.Attribute("href");
            }
            return null;
        }
    }
}
