/*
 * Drives each user-facing job of the viewer through MainForm and its card controls, then checks
 * the window title, count line, page strip, cards and the logged requests. Each test first picks
 * its own list or search, because the App it receives is shared and keeps whatever list and
 * history the previous test left. Clicks that load a list are passed to _app.List, and clicks that
 * load comments to _app.Comments. A few checks use reflection to reach non-public members and feed
 * entries or calls that no list produces.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Google.GData.YouTube;
using Xunit;

namespace YouTubeViewer.Tests
{
    /// <summary>
    /// One test for each job of the program, driven through MainForm as a user drives it.
    /// </summary>
    [Collection("app")]
    public class JobTests
    {
        /// <summary>
        /// One App shared with every class in the "app" collection. xUnit runs those classes one
        /// after another, so the history and the current list carry over from test to test.
        /// </summary>
        readonly App _app;

        public JobTests(App app)
        {
            _app = app;
        }

        [Fact]
        public void StartPageListsNewestVideos()
        {
            // Starts from the newest-videos list so the counts below do not depend on what an
            // earlier test left on screen.
            _app.ListLink("_recent");
            Assert.Equal("YoutubeViewer 『 新着動画 』", _app.Ui(() => _app.Form.Text));
            // With 1,173 results and 50 per page there are 24 pages, but the strip shows only ten.
            // The asterisk marks page 1, the current page, which is shown without a link.
            Assert.Equal("件数：1,173 件(1 - 50)", _app.Count);
            Assert.Equal("1* 2 3 4 5 6 7 8 9 10", _app.Pages);
            EntryControl[] cards = _app.Cards<EntryControl>();
            Assert.Equal(50, cards.Length);
            Assert.Equal("Speedrun: world 1-1 in 20 seconds", App.Text(cards[0], "_title"));
            Assert.Equal("朝ごはんを待つ猫 その9", App.Text(cards[1], "_title"));
        }

        [Fact]
        public void EntryCardShowsTheVideo()
        {
            _app.ListLink("_recent");
            EntryControl card = _app.Cards<EntryControl>()[0];
            // The thumbnail is set through ImageLocation from the feed's image URL.
            Assert.Equal("http://i.ytimg.com/vi/v073/default.png", _app.Ui(() => ((PictureBox)card.Controls.Find("_thumbnail", false)[0]).ImageLocation));
            Assert.Contains(card.Controls.OfType<TextBox>(), b => b.Text == "A frame-perfect run of the first level.");
            Control title = card.Controls.Find("_title", false)[0];
            // TextRenderer measures the title text in the label's own font, and the label must be
            // at least that one line tall.
            Assert.True(_app.Ui(() => title.Height >= TextRenderer.MeasureText(title.Text, title.Font).Height), "title shorter than one line");
            // Sums, over the card's text boxes, the line of the last character minus the line of
            // the first; 0 means no box wraps its text.
            Assert.Equal(0, _app.Ui(() => card.Controls.OfType<TextBox>().Sum(b => b.GetLineFromCharIndex(b.TextLength - 1) - b.GetLineFromCharIndex(0))));
            Assert.Equal("retrogamer", App.Text(card, "_author"));
            // The feed time is UTC and the card shows it as local time in the culture's default
            // format, so the expected text is built the same way.
            Assert.Equal(new DateTime(2009, 3, 27, 18, 15, 0, DateTimeKind.Utc).ToLocalTime().ToString(), App.Text(card, "_date"));
            Assert.Equal("1,276,174", App.Text(card, "_viewCount"));
            // ToString keeps the decimal separator in the current culture; the figure in
            // parentheses is the number of raters.
            Assert.Equal(4.07.ToString() + " (347人)", App.Text(card, "_score"));
            Assert.Equal("2", App.Text(card, "_comment"));
            Assert.Equal("5分41秒", App.Text(card, "_time"));

            // Calls the non-public Parse through reflection on a minimal Atom entry: a media group
            // with a title and one content element without a format attribute, and no duration.
            var plain = new YouTubeEntry();
            typeof(YouTubeEntry).GetMethod("Parse", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plain, new object[] { XElement.Parse(
                "<entry xmlns='http://www.w3.org/2005/Atom'><group xmlns='http://search.yahoo.com/mrss/'><title>No format</title><content url='rtsp://v/0.3gp'/></group></entry>") });
            // Without a duration, the time label shows the caption 再生時間 instead of a value.
            Assert.Equal("再生時間", _app.Ui(() => App.Text(new EntryControl(plain, 800), "_time")));
            // A related card puts the title in its first control, even for this bare entry.
            Assert.Equal("No format", _app.Ui(() => new RelatedControl(plain).Controls[0].Text));
        }

        [Fact]
        public void SearchListsVideosHoldingEveryWord()
        {
            // The words are split by an ASCII space plus a full-width space; the title echoes the
            // text as typed.
            _app.Search("guitar 　lesson");
            Assert.Equal("YoutubeViewer 検索ワード 『 guitar 　lesson 』", _app.Ui(() => _app.Form.Text));
            Assert.Equal("件数：3 件(1 - 3)", _app.Count);
            Assert.Equal("Beginner guitar lesson 1: chords", App.Text(_app.Cards<EntryControl>()[0], "_title"));
            // The header labels after the first three form the sort bar. The active order,
            // relevance by default, is the one that is not a LinkLabel.
            Assert.Equal("並び順： 関連度 投稿日 再生回数 評価", string.Join(" ", _app.Header.Skip(3).Select(l => l.Text)));
            Assert.IsNotType<LinkLabel>(_app.HeaderLabel("関連度"));

            _app.Ui(() => _app.Find("searchWord").Text = "ramen");
            // Pressing Return in the search box runs the search in the same way as the button.
            _app.List(() => _app.Raise(_app.Find("searchWord"), "OnKeyDown", new KeyEventArgs(Keys.Return)));
            Assert.Equal("件数：1 件(1 - 1)", _app.Count);

            // An empty word with a sentinel title: if the title is still "-" after the click, no
            // search ran.
            _app.Ui(() => _app.Find("searchWord").Text = "");
            _app.Ui(() => _app.Form.Text = "-");
            _app.Click(_app.Find("_searchBtn"));
            // No list is expected to load here, so a fixed half-second wait stands in for
            // _app.List.
            System.Threading.Thread.Sleep(500);
            Assert.Equal("-", _app.Ui(() => _app.Form.Text));
        }

        [Fact]
        public void SortLinkSearchesAgainInThatOrder()
        {
            _app.Search("guitar");
            // A sort label reruns the same search in that order. That label becomes plain text and
            // relevance becomes a link again.
            _app.List(() => _app.Click(_app.HeaderLabel("再生回数")));
            Assert.IsNotType<LinkLabel>(_app.HeaderLabel("再生回数"));
            Assert.IsType<LinkLabel>(_app.HeaderLabel("関連度"));
            Assert.Equal("YoutubeViewer 検索ワード 『 guitar 』", _app.Ui(() => _app.Form.Text));
            string[] views = _app.Cards<EntryControl>().Select(c => App.Text(c, "_viewCount")).ToArray();
            // Commas are stripped so that the counts compare as numbers; the listed order must
            // already be descending.
            Assert.Equal(views.OrderByDescending(v => long.Parse(v.Replace(",", ""))), views);
        }

        [Fact]
        public void PageLinkShowsThatPage()
        {
            _app.ListLink("_recent");
            // Page 2 requests start-index 51 with 50 results; the request log records each request
            // with its status code.
            _app.List(() => _app.Click(_app.HeaderLabel("2")));
            Assert.Equal("件数：1,173 件(51 - 100)", _app.Count);
            Assert.Equal("1 2* 3 4 5 6 7 8 9 10", _app.Pages);
            Assert.Equal(50, _app.Cards<EntryControl>().Length);
            Assert.Contains("200 /feeds/api/standardfeeds/most_recent?start-index=51&max-results=50&format=1", _app.Requests);

            // Second case: the related list of the second card, which has 57 results.
            _app.ListLink("_recent");
            _app.List(() => _app.LinkClick((LinkLabel)_app.Cards<EntryControl>()[1].Controls.Find("_relatedLink", false)[0]));
            // 57 results make two pages, and the second holds entries 51 to 57.
            _app.List(() => _app.Click(_app.HeaderLabel("2")));
            Assert.Equal("件数：57 件(51 - 57)", _app.Count);
            Assert.Equal("1 2*", _app.Pages);
            Assert.Contains("200 /feeds/api/videos/v072/related?start-index=51&max-results=50&format=1", _app.Requests);
            // Back returns to page 1 of the related list, so page 2 must come back the same: 57 −
            // 50 = 7 related cards.
            _app.List(() => _app.Click(_app.Find("_backBtn")));
            _app.List(() => _app.Click(_app.HeaderLabel("2")));
            Assert.Equal("件数：57 件(51 - 57)", _app.Count);
            Assert.Equal(7, _app.Cards<RelatedControl>().Length);

            // The thumbnail click is passed to _app.List. Once the player window closes, the page
            // strip starts at page 1 marked as current.
            _app.List(() => _app.Click(_app.Cards<RelatedControl>()[0].Controls.OfType<PictureBox>().Single()));
            _app.Ui(() => Application.OpenForms.OfType<PlayerForm>().Last().Close());
            Assert.StartsWith("1*", _app.Pages);
        }

        [Fact]
        public void StandardListsShowFeaturedAndMostCommented()
        {
            // The featured list has 8 results, so everything fits on one page.
            _app.ListLink("_featured");
            Assert.Equal("YoutubeViewer 『 おすすめ 』", _app.Ui(() => _app.Form.Text));
            Assert.Equal("件数：8 件(1 - 8)", _app.Count);
            Assert.Equal("朝ごはんを待つ猫 その9", App.Text(_app.Cards<EntryControl>()[0], "_title"));

            _app.ListLink("_manyComments");
            Assert.Equal("YoutubeViewer 『 コメントの多い動画 』", _app.Ui(() => _app.Form.Text));
            // The most-commented list must begin with the counts 120, 12, 12, compared as shown
            // text.
            Assert.Equal(new[] { "120", "12", "12" }, _app.Cards<EntryControl>().Take(3).Select(c => App.Text(c, "_comment")));
        }

        [Fact]
        public void UploaderLinkListsTheUploadersVideos()
        {
            _app.ListLink("_recent");
            // The author name on the third card is a link, and following it lists that uploader's
            // videos.
            _app.List(() => _app.LinkClick((LinkLabel)_app.Cards<EntryControl>()[2].Controls.Find("_author", false)[0]));
            Assert.Equal("YoutubeViewer 『 著者動画 』", _app.Ui(() => _app.Form.Text));
            // 55 uploads give page 1 with entries 1 to 50 and page 2 with the last 5. Every card
            // on both pages names the same author.
            Assert.Equal("件数：55 件(1 - 50)", _app.Count);
            Assert.All(_app.Cards<EntryControl>(), c => Assert.Equal("nekonohi", App.Text(c, "_author")));

            _app.List(() => _app.Click(_app.HeaderLabel("2")));
            Assert.Equal("件数：55 件(51 - 55)", _app.Count);
            Assert.All(_app.Cards<EntryControl>(), c => Assert.Equal("nekonohi", App.Text(c, "_author")));
        }

        [Fact]
        public void RelatedLinkListsRelatedVideosAsRelatedCards()
        {
            _app.ListLink("_recent");
            // The related link lists the related videos as RelatedControl cards only; no
            // EntryControl appears.
            _app.List(() => _app.LinkClick((LinkLabel)_app.Cards<EntryControl>()[0].Controls.Find("_relatedLink", false)[0]));
            Assert.Equal("YoutubeViewer 『 関連動画 』", _app.Ui(() => _app.Form.Text));
            Assert.Equal("件数：2 件(1 - 2)", _app.Count);
            Assert.Empty(_app.Cards<EntryControl>());
            Assert.Equal(new[] { "Fixing an old console", "レトロゲーム 名作ベスト10" },
                _app.Cards<RelatedControl>().Select(c => c.Controls[0].Text));
        }

        [Fact]
        public void BackAndForwardReturnToEarlierLists()
        {
            _app.ListLink("_featured");
            // Featured followed by a search leaves two history entries, so back is enabled and
            // forward is not.
            _app.Search("travel 旅行");
            Assert.True(_app.Ui(() => _app.Find("_backBtn").Enabled));
            Assert.False(_app.Ui(() => _app.Find("_forwardBtn").Enabled));

            _app.List(() => _app.Click(_app.Find("_backBtn")));
            Assert.Equal("YoutubeViewer 『 おすすめ 』", _app.Ui(() => _app.Form.Text));
            Assert.True(_app.Ui(() => _app.Find("_forwardBtn").Enabled));

            _app.List(() => _app.Click(_app.Find("_forwardBtn")));
            // Restored from history, the title shows the words joined with + instead of the space
            // that was typed.
            Assert.Equal("YoutubeViewer 検索ワード 『 travel+旅行 』", _app.Ui(() => _app.Form.Text));
            Assert.False(_app.Ui(() => _app.Find("_forwardBtn").Enabled));
            // Sorting the restored search by date still finds the same 5 results.
            _app.List(() => _app.Click(_app.HeaderLabel("投稿日")));
            Assert.Equal("件数：5 件(1 - 5)", _app.Count);
        }

        [Fact]
        public void ThumbnailPlaysTheVideoInTheMainWindow()
        {
            _app.ListLink("_recent");
            EntryControl card = _app.Cards<EntryControl>()[0];
            // The video plays inside MainForm. The title is framed by 『 』, the player panel holds
            // a WebBrowser, and the header counts the video's 2 comments.
            _app.Play(card);
            Assert.Equal("『 Speedrun: world 1-1 in 20 seconds 』", _app.Ui(() => _app.Find("_movieTitle").Text));
            Assert.IsType<WebBrowser>(_app.Ui(() => _app.Find("_playerPanel").Controls[0]));
            Assert.Equal("コメント件数：2 件(1－2)", _app.CommentHeader(_app.Form, "_movieHdrPanel"));
        }

        [Fact]
        public void CommentsArePagedAndThreaded()
        {
            // The first most-commented video has 120 comments, loaded 50 at a time.
            _app.ListLink("_manyComments");
            EntryControl card = _app.Cards<EntryControl>()[0];
            _app.Play(card);
            Assert.Equal("コメント件数：120 件(1－50) 次の50件", _app.CommentHeader(_app.Form, "_movieHdrPanel"));
            // Expected threading comes from the catalog's first 50 comment lines for v009. The
            // fourth tab field is "-" for a top-level comment; any other value makes the line a
            // reply.
            string[] page = File.ReadLines(_app.Catalog).Where(l => l.StartsWith("comment\tv009\t")).Take(50).ToArray();
            CommentControl[] comments = _app.Ui(() => _app.Find("_commentPanel").Controls.OfType<CommentControl>().ToArray());
            // Each top-level comment gets its own CommentControl.
            Assert.Equal(page.Count(l => l.Split('\t')[3] == "-"), comments.Length);
            // Each reply appears inside its parent's control as a LinkLabel placed right of the
            // edge, with Left greater than 3.
            Assert.Equal(page.Count(l => l.Split('\t')[3] != "-"), comments.Sum(c => c.Controls.OfType<LinkLabel>().Count(l => l.Left > 3)));
            Assert.Equal("guitarlessons", comments[0].Controls[0].Text);
            Assert.Equal("続きが見たいです", comments[0].Controls[2].Text);

            Func<string, LinkLabel> link = text => _app.Ui(() => _app.Find("_movieHdrPanel").Controls.OfType<LinkLabel>().Single(l => l.Text == text));
            // The pages go 51–100 with both links, then 101–120 with only the previous link; going
            // back restores 51–100.
            _app.Comments(_app.Form, "_movieHdrPanel", () => _app.Click(link("次の50件")));
            Assert.Equal("コメント件数：120 件(51－100) 前の50件 次の50件", _app.CommentHeader(_app.Form, "_movieHdrPanel"));
            _app.Comments(_app.Form, "_movieHdrPanel", () => _app.Click(link("次の50件")));
            Assert.Equal("コメント件数：120 件(101－120) 前の50件", _app.CommentHeader(_app.Form, "_movieHdrPanel"));
            _app.Comments(_app.Form, "_movieHdrPanel", () => _app.Click(link("前の50件")));
            Assert.Equal("コメント件数：120 件(51－100) 前の50件 次の50件", _app.CommentHeader(_app.Form, "_movieHdrPanel"));
            // The widest line span of this comment's text boxes must be 0, so the text does not
            // wrap.
            Assert.Equal(0, _app.Ui(() => _app.Find("_commentPanel").Controls.OfType<CommentControl>().SelectMany(c => c.Controls.OfType<TextBox>())
                .Where(b => b.Text == "This made my day.").Max(b => b.GetLineFromCharIndex(b.TextLength - 1) - b.GetLineFromCharIndex(0))));

            // A control with more than three children holds a reply, and its fourth child is the
            // reply author's link. Clicking that link lists the author's videos.
            CommentControl replied = _app.Ui(() => _app.Find("_commentPanel").Controls.OfType<CommentControl>().First(c => c.Controls.Count > 3));
            _app.List(() => _app.Click(replied.Controls[3]));
            Assert.Equal("YoutubeViewer 『 著者動画 』", _app.Ui(() => _app.Form.Text));
            Assert.All(_app.Cards<EntryControl>(), c => Assert.Equal(replied.Controls[3].Text, App.Text(c, "_author")));
        }

        [Fact]
        public void RelatedCardOpensAPlayerWindow()
        {
            _app.ListLink("_manyComments");
            // Skips the first card and takes the first later card by nekonohi, to reach its
            // related list.
            EntryControl other = _app.Cards<EntryControl>().Skip(1).First(c => App.Text(c, "_author") == "nekonohi");
            _app.List(() => _app.LinkClick((LinkLabel)other.Controls.Find("_relatedLink", false)[0]));
            RelatedControl card = _app.Cards<RelatedControl>().Single(c => c.Controls[0].Text == "猫のあくび その35");

            // The related thumbnail opens a PlayerForm titled with the video. The main window
            // stays on the related list, and the played video leaves the related cards.
            _app.List(() => _app.Click(card.Controls.OfType<PictureBox>().Single()));
            PlayerForm player = _app.Ui(() => Application.OpenForms.OfType<PlayerForm>().Last());
            Assert.Equal("猫のあくび その35", _app.Ui(() => player.Text));
            Assert.Equal("YoutubeViewer 『 関連動画 』", _app.Ui(() => _app.Form.Text));
            Assert.DoesNotContain(_app.Cards<RelatedControl>(), c => c.Controls[0].Text == "猫のあくび その35");

            // No click comes before this comment load; the first page follows from opening the
            // player.
            _app.Comments(player, "_commentPanel", null);
            Assert.Equal("コメント件数：120 件(1－50) 次の50件", _app.CommentHeader(player, "_commentPanel"));
            // Only 38 of the first 50 comments are top-level, so 38 CommentControls appear and the
            // other 12 sit inside them as replies.
            Assert.Equal(38, _app.Ui(() => player.Controls.Find("_commentPanel", false)[0].Controls.OfType<CommentControl>().Count()));
            // On the first page the only LinkLabel placed directly in the panel is the next-50
            // link.
            _app.Comments(player, "_commentPanel", () => _app.Click(_app.Ui(() => player.Controls.Find("_commentPanel", false)[0].Controls.OfType<LinkLabel>().Single())));
            Assert.Equal("コメント件数：120 件(51－100) 前の50件 次の50件", _app.CommentHeader(player, "_commentPanel"));
            _app.Ui(() => player.Close());

            // Comments that finish loading after the window closed must not end the program.
            typeof(PlayerForm).GetMethod("InitializeComments", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(player, new object[] { null });
        }

        [Fact]
        public void LogoShowsAHandCursor()
        {
            // Entering the logo sets the form's cursor to the hand, and leaving restores the
            // default.
            _app.Raise(_app.Find("_logo"), "OnMouseEnter", EventArgs.Empty);
            Assert.Equal(Cursors.Hand, _app.Ui(() => _app.Form.Cursor));
            _app.Raise(_app.Find("_logo"), "OnMouseLeave", EventArgs.Empty);
            Assert.Equal(Cursors.Default, _app.Ui(() => _app.Form.Cursor));
            _app.Click(_app.Find("_logo"));
            _app.ListLink("_recent");
        }

        [Fact]
        public void UnknownUploaderEndsInTheStatusBar()
        {
            // The sentinel title shows whether a failed author lookup changed the current list.
            _app.Ui(() => _app.Form.Text = "-");
            // GetAuthorMovies runs on a pool thread with the user name as its state object.
            System.Threading.ThreadPool.QueueUserWorkItem(_app.Form.GetAuthorMovies, "nosuchuser");
            // The feed answers 404 for the unknown user, and the failure shows up as a status-bar
            // message.
            App.WaitFor(() => _app.Status == "著者の動画を取得中にエラーが発生しました");
            Assert.Equal("-", _app.Ui(() => _app.Form.Text));
            Assert.Contains("404 /feeds/api/users/nosuchuser/uploads", _app.Requests);

            // A normal list load afterwards shows that the form still works.
            _app.ListLink("_recent");
            Assert.Equal("YoutubeViewer 『 新着動画 』", _app.Ui(() => _app.Form.Text));
        }
    }
}
