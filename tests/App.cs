using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace YouTubeViewer.Tests
{
    /// <summary>
    /// One MainForm on its own UI thread for all tests (YouTubeProxy is a single instance), and the
    /// server replacement on a free loopback port with http_proxy pointing at it. The server's
    /// catalog is the shipped one plus 1100 old "bulk" videos, so that lists reach past page 20.
    /// </summary>
    public class App
    {
        public readonly MainForm Form;
        readonly StringBuilder _log = new StringBuilder();
        public readonly string Catalog;

        public App()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ytv-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string here = AppDomain.CurrentDomain.BaseDirectory;
            File.Copy(Path.Combine(here, "thumbnail.png"), Path.Combine(folder, "thumbnail.png"));
            Catalog = Path.Combine(here, "catalog.tsv");
            File.WriteAllText(Path.Combine(folder, "catalog.tsv"), File.ReadAllText(Catalog) + string.Concat(Enumerable.Range(1, 1100).Select(i =>
                string.Format("video\tb{0}\tbulkuser\t{1:s}Z\t60\t{0}\t3.0\t1\t0\tbulk\tBulk video {0}\tGenerated for paging\n", i, new DateTime(2000, 1, 1).AddMinutes(i)))));
            Console.SetOut(new Log(_log));
            int port = new GDataServer.Server(folder).Start(0);
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);

            var loaded = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                var form = new MainForm();
                form.Load += (s, e) => loaded.Set();
                Application.Run(form);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            loaded.WaitOne(30000);
            Form = (MainForm)Application.OpenForms[0];
            WaitFor(() => Form.Text == "YoutubeViewer 『 新着動画 』" && Status == "");
        }

        /// <summary>
        /// The requests the server has answered so far, one "status target" a line.
        /// </summary>
        public string Requests
        {
            get { lock (_log) return _log.ToString(); }
        }

        class Log : TextWriter
        {
            readonly StringBuilder _text;
            public Log(StringBuilder text) { _text = text; }
            public override Encoding Encoding { get { return Encoding.UTF8; } }
            public override void Write(char value) { lock (_text) _text.Append(value); }
            public override void Write(string value) { lock (_text) _text.Append(value); }
        }

        public T Ui<T>(Func<T> func)
        {
            return (T)Form.Invoke(func);
        }

        public void Ui(Action action)
        {
            Form.Invoke(action);
        }

        public static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 600 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition(), "timed out");
        }

        public Control Find(string name)
        {
            return Form.Controls.Find(name, true)[0];
        }

        public string Status
        {
            get { return Ui(() => ((StatusStrip)Find("_statusStrip")).Items[0].Text); }
        }

        /// <summary>
        /// Raises the control's OnXxx as a user's click (or other action) would, on the UI thread.
        /// </summary>
        public void Raise(Control control, string method, EventArgs e)
        {
            Ui(() => control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(control, new object[] { e }));
        }

        public void Click(Control control)
        {
            Raise(control, "OnClick", EventArgs.Empty);
        }

        public void LinkClick(LinkLabel link)
        {
            Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));
        }

        /// <summary>
        /// Does what starts a list and waits until the form shows it (title set, status cleared).
        /// </summary>
        public void List(Action action)
        {
            Ui(() => Form.Text = "-");
            action();
            WaitFor(() => Ui(() => Form.Text) != "-" && Status == "");
        }

        /// <summary>
        /// Clicks one of the search panel's list links (新着, おすすめ, コメントの多い動画) and waits for the list.
        /// </summary>
        public void ListLink(string name)
        {
            List(() => LinkClick((LinkLabel)Find(name)));
        }

        /// <summary>
        /// Clicks a card's thumbnail and waits until the video's comments are shown.
        /// </summary>
        public void Play(EntryControl card)
        {
            Comments(Form, "_movieHdrPanel", () => Click(card.Controls.Find("_thumbnail", false)[0]));
        }

        public void Search(string words)
        {
            Ui(() => Find("searchWord").Text = words);
            List(() => Click(Find("_searchBtn")));
        }

        /// <summary>
        /// The header's labels after the back and forward buttons: title, count, page numbers, sort row.
        /// </summary>
        public Label[] Header
        {
            get { return Ui(() => Find("_hdrPanel").Controls.OfType<Label>().ToArray()); }
        }

        public Label HeaderLabel(string text)
        {
            return Header.Single(l => l.Text == text);
        }

        public string Count
        {
            get { return Header.Single(l => l.Text.StartsWith("件数")).Text; }
        }

        /// <summary>
        /// The page numbers shown, with a '*' after each one that is plain text (not a link).
        /// </summary>
        public string Pages
        {
            get
            {
                int n;
                return string.Join(" ", Header.Where(l => int.TryParse(l.Text, out n)).Select(l => l.Text + (l is LinkLabel ? "" : "*")));
            }
        }

        public T[] Cards<T>() where T : Control
        {
            return Ui(() => Find("_resultPanel").Controls.OfType<T>().ToArray());
        }

        public static string Text(Control card, string name)
        {
            return card.Controls.Find(name, false)[0].Text;
        }

        /// <summary>
        /// Does what loads comments into the header panel of the given form (with no action: waits
        /// for the first page) and waits until they are all shown.
        /// </summary>
        public void Comments(Form form, string header, Action action)
        {
            Func<Label> count = () => form.Controls.Find(header, true)[0].Controls.OfType<Label>().FirstOrDefault(l => l.Text.StartsWith("コメント件数"));
            if (action != null)
            {
                Ui(() => { if (count() != null) count().Text = ""; });
                action();
            }
            WaitFor(() => Ui(() => count() != null && form.Cursor == Cursors.Default));
        }

        public string CommentHeader(Form form, string header)
        {
            return Ui(() => string.Join(" ", form.Controls.Find(header, true)[0].Controls.OfType<Label>()
                .Where(l => l.Text.StartsWith("コメント件数") || l.Text.EndsWith("50件")).Select(l => l.Text)));
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<App>
    {
    }
}
