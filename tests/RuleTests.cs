/*
 * Pins the numbers and text that the jobs depend on. Most checks go through MainForm and the
 * shared App; two call the YouTubeProxy singleton directly. Results are checked against
 * request-log lines, which hold the status code, path and query.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Google.GData.YouTube;
using Xunit;

namespace YouTubeViewer.Tests
{
    /// <summary>
    /// The rules the jobs rest on: paging caps, page-link window, word joining, sort orders,
    /// history, and the comment range of a video without comments.
    /// </summary>
    [Collection("app")]
    public class RuleTests
    {
        readonly App _app;

        public RuleTests(App app)
        {
            _app = app;
        }

        [Fact]
        public void SearchPageLinksShowTenPagesAndStopBeforeEntry1000()
        {
            // 1,100 results make 22 pages of 50, but the feed stops before entry 1000.
            _app.Search("bulk");
            Assert.Equal("件数：1,100 件(1 - 50)", _app.Count);
            Assert.Equal("1* 2 3 4 5 6 7 8 9 10", _app.Pages);
            _app.List(() => _app.Click(_app.HeaderLabel("8")));
            // The ten-link window puts five pages before the current one, so page 8 shows 3 to 12.
            Assert.Equal("3 4 5 6 7 8* 9 10 11 12", _app.Pages);
            _app.List(() => _app.Click(_app.HeaderLabel("12")));
            // Clicking the last shown link moves the window: 12, then 16, which shows 11 to 20.
            _app.List(() => _app.Click(_app.HeaderLabel("16")));
            Assert.Equal("11 12 13 14 15 16* 17 18 19 20", _app.Pages);
            _app.List(() => _app.Click(_app.HeaderLabel("20")));
            // At page 20 the window would run to 24, but only 22 pages exist. Pages 21 and 22
            // would start at entries 1001 and 1051, past the cap, so they carry the same mark as
            // the current page.
            Assert.Equal("15 16 17 18 19 20* 21* 22*", _app.Pages);
            Assert.Equal("件数：1,100 件(951 - 999)", _app.Count);
            // Page 20 starts at 951, and 999 − 951 + 1 = 49. So max-results drops from 50 to 49
            // and the count line ends at 999.
            Assert.Contains("200 /feeds/api/videos?vq=bulk&orderby=relevance_lang_ja&start-index=951&max-results=49&format=1", _app.Requests);
        }

        [Fact]
        public void CommentsRequestStopsBeforeEntry1000()
        {
            // Starting at 981 leaves 19 entries up to 999, so max-results is 19 instead of a full
            // page.
            YouTubeProxy.GetInstance().GetComments("http://gdata.youtube.com/feeds/api/videos/v009/comments", 981);
            Assert.Contains("200 /feeds/api/videos/v009/comments?start-index=981&max-results=19", _app.Requests);
        }

        [Fact]
        public void SearchJoinsWordsAndSendsTheSortOrder()
        {
            YouTubeProxy proxy = YouTubeProxy.GetInstance();
            // Outer spaces are dropped, and ASCII and full-width spaces both split words, which
            // are joined with +. The URL carries the words percent-encoded as UTF-8.
            YouTubeFeed feed = proxy.Search(" 猫　子猫 kitten ", 1, SortMode.Relevance);
            Assert.Equal("猫+子猫+kitten", proxy.CurrentQuery.Tag);
            Assert.Contains("vq=%E7%8C%AB+%E5%AD%90%E7%8C%AB+kitten&orderby=relevance_lang_ja", _app.Requests);
            Assert.Equal(10, feed.TotalResults);

            // Each SortMode sends its own orderby value, and CurrentQuery keeps the last one.
            proxy.Search("cat", 1, SortMode.Published);
            proxy.Search("cat", 1, SortMode.ViewCount);
            proxy.Search("cat", 1, SortMode.Rating);
            Assert.Contains("vq=cat&orderby=published", _app.Requests);
            Assert.Contains("vq=cat&orderby=viewCount", _app.Requests);
            Assert.Contains("vq=cat&orderby=rating", _app.Requests);
            Assert.Equal(SortMode.Rating, proxy.CurrentQuery.SortMode);
        }

        [Fact]
        public void HistoryRestoresListsAndDropsForwardEntries()
        {
            Func<string, bool> enabled = name => _app.Ui(() => _app.Find(name).Enabled);
            // Builds the history: cat by relevance, then by date, then page 2 of that, then the
            // newest list. The word typed last is never searched, so it adds no entry.
            _app.Search("cat");
            _app.List(() => _app.Click(_app.HeaderLabel("投稿日")));
            _app.List(() => _app.Click(_app.HeaderLabel("2")));
            _app.ListLink("_recent");
            _app.Ui(() => _app.Find("searchWord").Text = "guitar");

            // Back returns to cat by date on page 2 (51 to 58 of 58) with the date label inactive;
            // the typed word is ignored.
            _app.List(() => _app.Click(_app.Find("_backBtn")));
            Assert.Equal("YoutubeViewer 検索ワード 『 cat 』", _app.Ui(() => _app.Form.Text));
            Assert.Equal("件数：58 件(51 - 58)", _app.Count);
            Assert.Equal("1 2*", _app.Pages);
            Assert.IsNotType<LinkLabel>(_app.HeaderLabel("投稿日"));
            Assert.True(enabled("_forwardBtn") && enabled("_backBtn"));

            _app.List(() => _app.Click(_app.Find("_forwardBtn")));
            Assert.Equal("YoutubeViewer 『 新着動画 』", _app.Ui(() => _app.Form.Text));
            Assert.False(enabled("_forwardBtn"));

            // Two steps back land on page 1 of cat by date.
            _app.List(() => _app.Click(_app.Find("_backBtn")));
            _app.List(() => _app.Click(_app.Find("_backBtn")));
            Assert.Equal("件数：58 件(1 - 50)", _app.Count);
            // A new sort from the middle of the history drops the forward entries, so forward
            // turns off.
            _app.List(() => _app.Click(_app.HeaderLabel("評価")));
            Assert.Equal("YoutubeViewer 検索ワード 『 cat 』", _app.Ui(() => _app.Form.Text));
            Assert.False(enabled("_forwardBtn"));
            // Back from the rating search returns to the entry it was made from.
            _app.List(() => _app.Click(_app.Find("_backBtn")));
            Assert.Equal("件数：58 件(1 - 50)", _app.Count);
            Assert.IsNotType<LinkLabel>(_app.HeaderLabel("投稿日"));

            // Walks back to the oldest entry, the newest-videos list on page 1; forward stays
            // available.
            while (enabled("_backBtn"))
                _app.List(() => _app.Click(_app.Find("_backBtn")));
            Assert.Equal("YoutubeViewer 『 新着動画 』", _app.Ui(() => _app.Form.Text));
            Assert.Equal("1* 2 3 4 5 6 7 8 9 10", _app.Pages);
            Assert.True(enabled("_forwardBtn"));
        }

        [Fact]
        public void VideoWithoutCommentsShowsNoRangeNorLinks()
        {
            _app.ListLink("_featured");
            EntryControl card = _app.Cards<EntryControl>()[0];
            _app.Play(card);
            // With 0 comments the header gives only the count, with no range and no paging links.
            Assert.Equal("コメント件数：0 件", _app.CommentHeader(_app.Form, "_movieHdrPanel"));
            Assert.Empty(_app.Ui(() => _app.Find("_commentPanel").Controls.OfType<CommentControl>().ToArray()));
        }
    }
}
