/*
 * Drives the main viewer window. Link clicks, the search box, sort links and page numbers each
 * queue a fetch task on the thread pool. The task records a result title and query mode in fields,
 * asks the YouTubeProxy for one page of entries, and passes the feed to SetResult, which rebuilds
 * the header labels and the result list on the UI thread through Invoke. The current page, search
 * word, sort mode and mode are fields shared by the UI handlers and those tasks: a handler sets
 * them before queuing a task, and the task reads them to compute its start index. Back and forward
 * replay the proxy's query history, restoring page and mode from the stored query before fetching.
 * Playing an entry loads an HTML embed into a new WebBrowser and starts a comment fetch that pages
 * 50 at a time and nests replies under the comment they point to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Google.GData.Client;
using Google.GData.Extensions;
using Google.GData.Extensions.MediaRss;
using Google.GData.YouTube;
using YouTubeViewer.Properties;

namespace YouTubeViewer
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// 一覧の左右の空き
        /// </summary>
        private const int HorizontalSpacing = 5;

        /// <summary>
        /// 再生する動画の情報を取得する際の件数
        /// </summary>
        private const int EntryPerPage = 50;

        /// <summary>
        /// 一覧の上下の空き
        /// </summary>
        private const int VerticalSpacing = 5;

        /// <summary>
        /// Number of comments requested per page. The comment paging links move _cmtStartIndex by
        /// this amount, and GetComments sets it as the proxy's retrieve count.
        /// </summary>
        private const int CommentsPerPage = 50;

        /// <summary>
        /// 再生に使用するHTML
        /// </summary>
        private const string HtmlCode =
            "<html><body><center><object width=\"{0}\" height=\"{1}\">" +
            "<param name=\"movie\" value=\"{2}&rel=1&color1=0x2b405b&color2=0x6b8ab6&border=1\"></param>" +
            "<param name=\"wmode\" value=\"transparent\"></param>" +
            "<embed src=\"{2}&autoplay=1\"  " +
            "type=\"application/x-shockwave-flash\" wmode=\"transparent\" width=\"{0}\" height=\"{1}\"></embed>" +
            "</object></center></body></html>";

        /// <summary>
        /// ページ番号の初期値
        /// </summary>
        private int _currentPage = 1;
        /// <summary>
        /// 1-based index of the first comment on the comment page being shown. Play resets it to 1,
        /// and the previous/next links step it by CommentsPerPage, e.g. 1, 51, 101.
        /// </summary>
        private int _cmtStartIndex = 1;

        public MainForm()
        {
            // The designer controls must exist before the lines below touch the title label and
            // the history buttons.
            InitializeComponent();

            // The proxy holds the query history behind back and forward, and subscribing here lets
            // every history change update the two buttons.
            _proxy = YouTubeProxy.GetInstance();
            _proxy.HistoryStateChange += _proxy_HistoryStateChange;
            // Holds every label SetResult adds to the header, so the next result removes exactly
            // those and leaves the back and forward buttons in place.
            _indexLabels = new List<Label>();
            // The designer's placeholder title is blanked until a video is played.
            _movieTitle.Text = "";
            // Both history buttons start disabled and are enabled only by the history event, once
            // the proxy reports a query in that direction.
            _backBtn.Enabled = false;
            _forwardBtn.Enabled = false;

            // Sizes the window to 95 percent of the primary screen's width and 90 percent of its
            // height, e.g. 1920 x 1080 gives 1824 x 972.
            this.Size = new Size((int)(Screen.PrimaryScreen.Bounds.Width * 0.95)
                , (int)(Screen.PrimaryScreen.Bounds.Height * 0.9));
        }

        #region イベントハンドラ

        private void _proxy_HistoryStateChange(object sender, EventArgs e)
        {
            // Invoke runs the update on the UI thread whichever thread raised the event, since the
            // proxy is called from pool threads in this form.
            this.Invoke(new MethodInvoker(() =>
                                              {
                                                  // Each button's enabled state mirrors whether the
                                                  // proxy has a query in that direction; a null query
                                                  // disables it.
                                                  if (_proxy.BackQuery != null)
                                                      _backBtn.Enabled = true;
                                                  else
                                                      _backBtn.Enabled = false;

                                                  if (_proxy.NextQuery != null)
                                                      _forwardBtn.Enabled = true;
                                                  else
                                                      _forwardBtn.Enabled = false;
                                              }
                            ));
        }

        #endregion


        #region スレッド動作

        /// <summary>
        /// 新着取得のタスク
        /// </summary>
        /// <param name="state"></param>
        private void GetMostRecent(object state)
        {
            // Runs on a pool thread. Title and mode are set before the fetch because SetResult
            // reads them while rendering, and any failure only changes the status text.
            try
            {
                _resultTitle = "『 新着動画 』";
                this.Invoke(new MethodInvoker(() => _status.Text = "新着取得中..."));
                _mode = QueryMode.MostRecent;
                // The start index is 1-based: page 1 asks from 1, and page 3 asks from (3 - 1) *
                // 50 + 1 = 101.
                var result = _proxy.GetMostRecent((_currentPage - 1) * EntryPerPage + 1);
                SetResult(result);
            }
            catch
            {
                this.Invoke(new MethodInvoker(() => _status.Text = "新着動画の取得中にエラーが発生しました"));
            }
        }

        /// <summary>
        /// コメントの多い動画取得のタスク
        /// </summary>
        /// <param name="state"></param>
        private void GetMostResponded(object state)
        {
            // Same steps as GetMostRecent: set the title and mode, fetch the page computed from
            // _currentPage, then render it.
            try
            {
                _resultTitle = "『 コメントの多い動画 』";
                this.Invoke(new MethodInvoker(() => _status.Text = "コメントの多い動画取得中..."));

                _mode = QueryMode.MostResponded;

                var result = _proxy.GetMostResponded((_currentPage - 1) * EntryPerPage + 1);
                SetResult(result);
            }
            catch
            {
                this.Invoke(new MethodInvoker(() => _status.Text = "コメントの多い動画の取得中にエラーが発生しました"));
            }
        }

        /// <summary>
        /// おすすめ取得のタスク
        /// </summary>
        /// <param name="state"></param>
        private void GetRecentlyFeatured(object state)
        {
            // Same steps as the other list tasks, for the featured list; a failure only sets the
            // status text.
            try
            {
                _resultTitle = "『 おすすめ 』";
                this.Invoke(new MethodInvoker(() => _status.Text = "おすすめ取得中..."));
                _mode = QueryMode.RecentlyFeatured;

                var result = _proxy.GetRecentlyFeatured((_currentPage - 1) * EntryPerPage + 1);
                SetResult(result);
            }
            catch
            {
                this.Invoke(new MethodInvoker(() => _status.Text = "おすすめの取得中にエラーが発生しました"));
            }
        }

        /// <summary>
        /// 著者動画を取得するタスク
        /// </summary>
        /// <param name="state"></param>
        public void GetAuthorMovies(object state)
        {
            // The state is an uploader name, either from the caller or from the current history
            // entry's Tag when a page link is clicked. A non-string state becomes null through the
            // as cast.
            try
            {
                _resultTitle = "『 著者動画 』";
                var userName = state as string;

                this.Invoke(new MethodInvoker(() => _status.Text = "著者の動画を取得中..."));

                _mode = QueryMode.Author;

                var result = _proxy.GetAuthorMovies(userName, (_currentPage - 1) * EntryPerPage + 1);
                SetResult(result);
            }
            catch
            {
                this.Invoke(new MethodInvoker(() => _status.Text = "著者の動画を取得中にエラーが発生しました"));
            }
        }

        /// <summary>
        /// 関連動画を取得するタスク
        /// </summary>
        /// <param name="state"></param>
        public void GetRelated(object state)
        {
            try
            {
                _resultTitle = "『 関連動画 』";
                this.Invoke(new MethodInvoker(() => _status.Text = "関連動画を取得中..."));
                _mode = QueryMode.Related;
                var entry = state as YouTubeEntry;
                // The state is the YouTubeEntry whose related link is used, or, from a page link,
                // that related link itself.
                var result = _proxy.GetRelated(entry != null ? entry.RelatedVideosUri.Content : (string)state, (_currentPage - 1) * EntryPerPage + 1);
                SetResult(result);
            }
            catch
            {
                this.Invoke(new MethodInvoker(() => _status.Text = "関連動画を取得中にエラーが発生しました"));
            }
        }

        /// <summary>
        /// 検索を行うタスク
        /// </summary>
        /// <param name="state"></param>
        private void ExecuteSearch(object state)
        {
            // The word and sort mode are not passed as state; they are read from the fields that
            // the handler which queued this task set beforehand.
            try
            {
                _resultTitle = string.Format("検索ワード 『 {0} 』", _word);
                _mode = QueryMode.Search;

                this.Invoke(new MethodInvoker(() => _status.Text = "検索中..."));

                var result = _proxy.Search(_word, (_currentPage - 1) * EntryPerPage + 1, _sortMode);
                SetResult(result);
            }
            catch (Exception ex)
            {
                // Unlike the other tasks, a failure here is written to the console and shown in a
                // message box instead of the status bar.
                Console.WriteLine("ex:{0}", ex);
                MessageBox.Show("検索中にエラーが発生しました。"
                    , "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 検索画面の戻るのタスク
        /// </summary>
        /// <param name="state"></param>
        private void ExecuteBack(object state)
        {
            // Restores the view for the previous history entry. The target query is read first,
            // the page, title and mode are rebuilt from it, and only then is the proxy asked to
            // step back and the feed rendered.
            try
            {
                this.Invoke(new MethodInvoker(() => _status.Text = "前ページの取得中..."));

                // Read before Back() so the fields describe the entry being moved to. The page
                // comes from integer division, e.g. StartIndex 101 gives 101 / 50 + 1 = 3, and a
                // null BackQuery throws into the catch.
                var query = _proxy.BackQuery;

                //ページ番号を取得
                //クエリのパラメータから現在のページを算出
                _currentPage = query.Query.StartIndex / EntryPerPage + 1;

                //検索モード時は検索ワード、ページ番号も取得しておく
                if (query.QueryMode == QueryMode.Search)
                {
                    // For a search the Tag holds the word, which is restored along with the sort
                    // mode so that page and sort links rerun the same search.
                    _word = query.Tag;
                    _resultTitle = string.Format("検索ワード 『 {0} 』", _word);
                    _mode = QueryMode.Search;
                    _sortMode = query.SortMode;
                }
                else if (query.QueryMode == QueryMode.MostRecent)
                {
                    _resultTitle = "『 新着動画 』";
                    _mode = QueryMode.MostRecent;
                }
                else if (query.QueryMode == QueryMode.Author)
                {
                    _resultTitle = "『 著者動画 』";
                    _mode = QueryMode.Author;
                }
                else if (query.QueryMode == QueryMode.Related)
                {
                    _resultTitle = "『 関連動画 』";
                    _mode = QueryMode.Related;
                }
                else if (query.QueryMode == QueryMode.RecentlyFeatured)
                {
                    _resultTitle = "『 おすすめ 』";
                    _mode = QueryMode.RecentlyFeatured;
                }
                else if (query.QueryMode == QueryMode.MostResponded)
                {
                    _resultTitle = "『 コメントの多い動画 』";
                    _mode = QueryMode.MostResponded;
                }

                // Called after the fields are set, since SetResult reads the title, mode and page
                // while rendering the returned feed.
                var result = _proxy.Back();
                SetResult(result);
            }
            catch
            {
                this.Invoke(new MethodInvoker(() => _status.Text = "前ページの取得中にエラーが発生しました"));
            }
        }

        /// <summary>
        /// 検索画面の進むのタスク
        /// </summary>
        /// <param name="state"></param>
        private void ExecuteForward(object state)
        {
            // Mirror of ExecuteBack for the next history entry. NextQuery is read before
            // Forward(), and a null one ends in the catch with a status message.
            try
            {
                this.Invoke(new MethodInvoker(() => _status.Text = "次ページの取得中..."));
                // The page comes from StartIndex by integer division, e.g. 51 / 50 + 1 = 2, and it
                // must be set before SetResult builds the page numbers.
                var query = _proxy.NextQuery;

                //ページ番号を取得
                //クエリのパラメータから現在のページを算出
                _currentPage = query.Query.StartIndex / EntryPerPage + 1;

                //検索モード時は検索ワード、ページ番号も取得しておく
                if (query.QueryMode == QueryMode.Search)
                {
                    _word = query.Tag;
                    _resultTitle = string.Format("検索ワード 『 {0} 』", _word);
                    _mode = QueryMode.Search;
                    _sortMode = query.SortMode;
                }
                else if (query.QueryMode == QueryMode.MostRecent)
                {
                    _resultTitle = "『 新着動画 』";
                    _mode = QueryMode.MostRecent;
                }
                else if (query.QueryMode == QueryMode.Author)
                {
                    _resultTitle = "『 著者動画 』";
                    _mode = QueryMode.Author;
                }
                else if (query.QueryMode == QueryMode.Related)
                {
                    _resultTitle = "『 関連動画 』";
                    _mode = QueryMode.Related;
                }
                else if (query.QueryMode == QueryMode.RecentlyFeatured)
                {
                    _resultTitle = "『 おすすめ 』";
                    _mode = QueryMode.RecentlyFeatured;
                }
                else if (query.QueryMode == QueryMode.MostResponded)
                {
                    _resultTitle = "『 コメントの多い動画 』";
                    _mode = QueryMode.MostResponded;
                }

                var result = _proxy.Forward();
                SetResult(result);
            }
            catch
            {
                this.Invoke(new MethodInvoker(() => _status.Text = "次ページの取得中にエラーが発生しました"));
            }
        }

        /// <summary>
        /// 結果をパネルに登録する
        /// </summary>
        /// <param name="feed"></param>
        private void SetResult(YouTubeFeed feed)
        {
            // Everything here touches controls, so the whole rendering runs on the UI thread while
            // the calling pool thread waits for it to finish.
            this.Invoke(new MethodInvoker(() =>
            {
                // Shown while the list is rebuilt and cleared at the end of this block.
                _status.Text = "結果を取得中...";
                //前回結果を消す
                foreach (var label in _indexLabels)
                    _hdrPanel.Controls.Remove(label);
                // Labels from the previous result are removed from the header and forgotten before
                // new ones are added, and the result list is emptied the same way.
                _indexLabels.Clear();
                _resultPanel.Controls.Clear();

                //表示インデックス
                var startIndex = (_currentPage - 1) * EntryPerPage + 1;
                // The range shown in the count label, e.g. page 2 holding 50 entries covers 51 -
                // 100. An empty feed gives endIndex = startIndex - 1.
                var endIndex = (startIndex + feed.Entries.Count - 1);

                this.Text = string.Format("YoutubeViewer {0}", _resultTitle);

                //結果ヘッダ行
                var resultLbl = new Label();
                resultLbl.Text = _resultTitle;
                resultLbl.AutoSize = true;
                // Every label on the first header row shares this y; the sort row for searches
                // uses a second y below it.
                var yPos = 7;
                // Labels run left to right after the forward button, each starting
                // HorizontalSpacing past the previous label's right edge. This relies on AutoSize
                // having set each width before Right is read.
                resultLbl.Location = new Point(_forwardBtn.Bounds.Right + HorizontalSpacing, yPos);
                _hdrPanel.Controls.Add(resultLbl);

                _indexLabels.Add(resultLbl);

                //件数ラベル
                var curPos = resultLbl.Bounds.Right + HorizontalSpacing;
                var countLbl = new Label();
                // A zero total shows no range, because page 1 with no entries would otherwise read
                // 1 - 0.
                countLbl.Text = feed.TotalResults != 0
                    ? string.Format("件数：{0:#,0} 件({1} - {2})", feed.TotalResults, startIndex, endIndex)
                    : "件数：0 件";
                countLbl.AutoSize = true;
                countLbl.Location = new Point(curPos, yPos);
                _hdrPanel.Controls.Add(countLbl);

                _indexLabels.Add(countLbl);

                //ページ数を算出する
                var totalPages = feed.TotalResults / _proxy.RetrieveCount;

                //ページ数端数が1ページ以下の場合、1ページ繰上げる
                if (feed.TotalResults % _proxy.RetrieveCount != 0)
                    totalPages++;

                // totalPages above is the ceiling of the total divided by the retrieve count: 123
                // results at 50 a page give 123 / 50 = 2, plus 1 for the remainder, so 3. The
                // start index uses EntryPerPage instead, so the two agree only while the retrieve
                // count is 50.
                curPos = countLbl.Bounds.Right + HorizontalSpacing;

                //本体のindex算出
                int start;
                // The window of page numbers starts five before the current page when it can: page
                // 8 starts at 3, and page 4 starts at 1.
                if (_currentPage > 5)
                    start = _currentPage - 5;
                else
                    start = 1;

                // Shows at most ten numbers and stops at the last page: page 8 of 30 shows 3
                // through 12, and page 2 of 3 shows 1 through 3.
                for (int i = start, c = 0; i <= totalPages && c < 10; i++, c++)
                {
                    // The current page, and any page above 20, becomes a bold plain Label instead
                    // of a LinkLabel. Both kinds get the same click handler, which reads the page
                    // number from Tag.
                    Label indexLbl = null;
                    //現在のページは、Labelにする
                    if (_currentPage == i || i > 20)
                    {
                        indexLbl = new Label();
                        indexLbl.Font = new Font(indexLbl.Font, FontStyle.Bold);
                    }
                    else
                    {
                        indexLbl = new LinkLabel();
                    }

                    indexLbl.AutoSize = true;
                    indexLbl.Text = i.ToString();
                    indexLbl.Location = new Point(curPos, countLbl.Location.Y);
                    indexLbl.Click += indexLbl_Click;
                    // Tag carries the page number as a boxed int, which indexLbl_Click unboxes.
                    indexLbl.Tag = i;

                    _hdrPanel.Controls.Add(indexLbl);
                    _indexLabels.Add(indexLbl);

                    curPos = indexLbl.Bounds.Right + HorizontalSpacing;
                }

                //検索モードの場合は、ソート順を表示
                if (_mode == QueryMode.Search)
                {
                    // The sort row appears only for search results, as a second line one spacing
                    // below the title label.
                    yPos = resultLbl.Bottom + VerticalSpacing + 1;

                    //並び順ラベル
                    var sortLbl = new Label();
                    sortLbl.Text = "並び順：";
                    sortLbl.Location = new Point(_forwardBtn.Bounds.Right + HorizontalSpacing, yPos);
                    sortLbl.AutoSize = true;

                    _indexLabels.Add(sortLbl);
                    _hdrPanel.Controls.Add(sortLbl);

                    //関連度
                    Label relevanceLbl = null;

                    // The active sort order is a bold Label with no handler. Each other order is a
                    // LinkLabel whose handler reruns the search from page 1 in that order, and the
                    // same pattern repeats for all four options.
                    if (_sortMode == SortMode.Relevance)
                    {
                        relevanceLbl = new Label();
                        relevanceLbl.Font = new Font(relevanceLbl.Font, FontStyle.Bold);
                    }
                    else
                    {
                        relevanceLbl = new LinkLabel();
                        relevanceLbl.Click += relevance_Click;
                    }
                    relevanceLbl.Text = "関連度";
                    relevanceLbl.AutoSize = true;
                    // Each sort option is placed one spacing past the right edge of the previous
                    // one.
                    relevanceLbl.Location = new Point(sortLbl.Right + HorizontalSpacing, yPos);

                    _indexLabels.Add(relevanceLbl);
                    _hdrPanel.Controls.Add(relevanceLbl);

                    //投稿日
                    Label publishedLbl = null;
                    if (_sortMode == SortMode.Published)
                    {
                        publishedLbl = new Label();
                        publishedLbl.Font = new Font(publishedLbl.Font, FontStyle.Bold);
                    }
                    else
                    {
                        publishedLbl = new LinkLabel();
                        publishedLbl.Click += published_Click;
                    }
                    publishedLbl.Text = "投稿日";
                    publishedLbl.AutoSize = true;
                    publishedLbl.Location = new Point(relevanceLbl.Right + HorizontalSpacing, yPos);

                    _indexLabels.Add(publishedLbl);
                    _hdrPanel.Controls.Add(publishedLbl);

                    //平均再生回数
                    Label viewCountLbl = null;
                    if (_sortMode == SortMode.ViewCount)
                    {
                        viewCountLbl = new Label();
                        viewCountLbl.Font = new Font(viewCountLbl.Font, FontStyle.Bold);
                    }
                    else
                    {
                        viewCountLbl = new LinkLabel();
                        viewCountLbl.Click += viewCount_Click;
                    }
                    viewCountLbl.Text = "再生回数";
                    viewCountLbl.AutoSize = true;
                    viewCountLbl.Location = new Point(publishedLbl.Right + HorizontalSpacing, yPos);

                    _indexLabels.Add(viewCountLbl);
                    _hdrPanel.Controls.Add(viewCountLbl);

                    //評価
                    Label ratingLbl = null;
                    if (_sortMode == SortMode.Rating)
                    {
                        ratingLbl = new Label();
                        ratingLbl.Font = new Font(ratingLbl.Font, FontStyle.Bold);
                    }
                    else
                    {
                        ratingLbl = new LinkLabel();
                        ratingLbl.Click += rating_Click;
                    }
                    ratingLbl.Text = "評価";
                    ratingLbl.AutoSize = true;
                    ratingLbl.Location = new Point(viewCountLbl.Right + HorizontalSpacing, yPos);

                    _indexLabels.Add(ratingLbl);
                    _hdrPanel.Controls.Add(ratingLbl);
                }

                //エントリの下までのYインデックス
                var y = VerticalSpacing;

                //結果を追加
                foreach (YouTubeEntry ye in feed.Entries)
                {
                    //画面の描画を可能にする
                    Application.DoEvents();

                    // A related list is shown as RelatedControl cards, every other list as EntryControls.
                    Control entry = _mode == QueryMode.Related
                        ? (Control)new RelatedControl(ye) : new EntryControl(ye, _resultPanel.Width);
                    // Entries stack vertically from y = VerticalSpacing. Each is offset by its
                    // left margin, and the next one starts its height plus its top margin lower,
                    // e.g. a 90-pixel control with a 3-pixel top margin at 5 puts the next at 98.
                    entry.Location = new Point(entry.Margin.Left, y);
                    y += entry.Height + entry.Margin.Top;
                    _resultPanel.Controls.Add(entry);
                }

                // The status clears only after every entry is added. An exception in this block
                // comes back through Invoke to the calling task's catch.
                _status.Text = "";
            }));
        }

        /// <summary>
        /// 再生画面に必要な情報を登録し、動画を再生する
        /// </summary>
        /// <param name="entry"></param>
        public void Play(YouTubeEntry entry)
        {
            // Touches controls directly without Invoke, so it must be called on the UI thread; any
            // failure shows a message box.
            try
            {
                // Kept so the comment paging links can refetch comments for this same movie.
                _currentMovie = entry;
                _movieTitle.Text = string.Format("『 {0} 』", entry.Media.Title.Value);

                // Measures the title wrapped to 90 percent of the header width to get its height,
                // then gives the label that width and height.
                var g = CreateGraphics();
                var s = g.MeasureString(_movieTitle.Text, _movieTitle.Font,
                    (int)(_movieHdrPanel.Width * 0.9), new System.Drawing.StringFormat());
                g.Dispose();
                _movieTitle.Size = new Size((int)(_movieHdrPanel.Width * 0.9), (int)s.Height);

                //コメント再取得
                _cmtStartIndex = 1;
                // The comment page is reset to the first before the fetch is queued, so a new
                // video never opens partway through the old video's comment pages.
                ThreadPool.QueueUserWorkItem(GetComments, entry);

                string url = null;

                //プレーヤー消す
                if (_playerPanel.Controls.Count != 0)
                {
                    // Any previous player is disposed before the panel is cleared, so only the new
                    // browser remains.
                    _playerPanel.Controls[0].Dispose();
                    _playerPanel.Controls.Clear();
                }

                // Takes the URL of the first media content whose format attribute is the string
                // "5". If none matches, url stays null and string.Format inserts it as empty text.
                foreach (MediaContent c in entry.Media.Contents)
                {
                    var attrs = c.Attributes;
                    if ("5".Equals(attrs["format"]))
                    {
                        url = attrs["url"].ToString();
                        break;
                    }
                }

                //Webブラウザを作成する
                var player = new WebBrowser();
                // With navigation turned off, the browser stays on the document assigned below
                // instead of following links out of it.
                player.AllowNavigation = false;
                player.Dock = DockStyle.Fill;
                player.Location = new Point(0, 0);
                player.MinimumSize = new Size(20, 20);
                player.Name = "_player";
                player.ScrollBarsEnabled = false;
                player.Size = new Size(287, 346);
                player.TabIndex = 0;

                // The browser is added to the panel before its DocumentText is set.
                _playerPanel.Controls.Add(player);

                // The embed is sized to 90 percent of the browser's fixed 287 x 346 size, which is
                // 258 x 311, and {2} receives the chosen content URL, for the movie parameter and the
                // embed.
                player.DocumentText = string.Format(HtmlCode, (int)(player.Size.Width * 0.9)
                    , (int)(player.Size.Height * 0.9), url);
            }
            catch
            {
                MessageBox.Show("動画の再生に失敗しました。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void GetComments(object state)
        {
            // Runs on a pool thread. It disables the comment panel with a wait cursor, fetches one
            // comment page from _cmtStartIndex, rebuilds the count and paging links in the movie
            // header, then adds one CommentControl per top-level comment. The finally block always
            // restores the panel and cursor.
            try
            {
                // A state that is not a YouTubeEntry becomes null, and the first member access
                // then ends in the catch.
                var entry = state as YouTubeEntry;

                this.Invoke(new MethodInvoker(() =>
                {
                    _commentPanel.Enabled = false;
                    this.Cursor = Cursors.WaitCursor;
                }));

                //コメント情報を取得
                //プロキシ使用。再度リプライの取得のため
                var proxy = YouTubeProxy.GetInstance();
                // The page size is set before the fetch, so one call returns at most
                // CommentsPerPage comments.
                proxy.RetrieveCount = CommentsPerPage;
                var feed = proxy.GetComments(entry.Comments.FeedLink.Href, _cmtStartIndex);

                // The paging labels sit one spacing below the title in the movie header, laid out
                // left to right from HorizontalSpacing.
                var labelY = _movieTitle.Bounds.Bottom + VerticalSpacing;
                var labelX = HorizontalSpacing;

                // The range ends at the last comment on this page, clamped to the comment count
                // hint, so the last page never claims more comments than the video reports.
                int endIndex = _cmtStartIndex + feed.Entries.Count - 1;
                if (endIndex > entry.Comments.FeedLink.CountHint)
                    endIndex = entry.Comments.FeedLink.CountHint;

                Label countLbl = new Label();

                // A zero count hint shows only the count, with no range.
                if (entry.Comments.FeedLink.CountHint != 0)
                {
                    countLbl.Text = string.Format("コメント件数：{0} 件({1}－{2})"
                   , entry.Comments.FeedLink.CountHint, _cmtStartIndex, endIndex);
                }
                else
                {
                    countLbl.Text = "コメント件数：0 件";
                }

                // The link objects are created here on the pool thread but positioned, wired and
                // added inside the Invoke below. A previous link exists on every page except the
                // first.
                LinkLabel prevLink = null;
                if (_cmtStartIndex != 1)
                {
                    prevLink = new LinkLabel();
                    prevLink.Text = string.Format("前の{0}件", CommentsPerPage);
                }

                LinkLabel nextLink = null;
                // The next link appears while the last shown index is below the count hint and is
                // not 999. With a hint of 120, 50 comments from 51 end at 100, so it shows; 20
                // comments from 101 end at 120, so it does not.
                if (endIndex != entry.Comments.FeedLink.CountHint && endIndex != 999)
                {
                    nextLink = new LinkLabel();
                    nextLink.Text = string.Format("次の{0}件", CommentsPerPage);
                }

                //ラベル配置
                this.Invoke(new MethodInvoker(() =>
                                                  {
                                                      // Old comments are removed first, then every header
                                                      // control except the title. The loop walks backwards
                                                      // so RemoveAt never shifts an index it has not
                                                      // visited yet.
                                                      _commentPanel.Controls.Clear();

                                                      for (var i = _movieHdrPanel.Controls.Count - 1; i >= 0;i-- )
                                                      {
                                                          if (_movieHdrPanel.Controls[i] != _movieTitle)
                                                              _movieHdrPanel.Controls.RemoveAt(i);
                                                      }

                                                      _commentPanel.Enabled = true;

                                                      countLbl.AutoSize = true;
                                                      countLbl.Location = new Point(labelX, labelY);
                                                      _movieHdrPanel.Controls.Add(countLbl);
                                                      labelX += countLbl.Size.Width + HorizontalSpacing;

                                                      // These tests repeat the ones used to create the
                                                      // links, so each link is non-null when it is used
                                                      // here.
                                                      if (_cmtStartIndex != 1)
                                                      {
                                                          prevLink.AutoSize = true;
                                                          prevLink.Location = new Point(labelX, labelY);
                                                          prevLink.Click += prevLink_Click;
                                                          _movieHdrPanel.Controls.Add(prevLink);
                                                          labelX += prevLink.Size.Width + HorizontalSpacing;
                                                      }

                                                      if (endIndex != entry.Comments.FeedLink.CountHint && endIndex != 999)
                                                      {
                                                          nextLink.AutoSize = true;
                                                          nextLink.Location = new Point(labelX, labelY);
                                                          nextLink.Click += nextLink_Click;
                                                          _movieHdrPanel.Controls.Add(nextLink);
                                                          labelX += nextLink.Size.Width + HorizontalSpacing;
                                                      }

                                                      // The header is resized to end one spacing below the
                                                      // count label, and the comment panel fills whatever
                                                      // space remains below it.
                                                      _movieHdrPanel.Size = new Size(_movieHdrPanel.Size.Width, countLbl.Bounds.Bottom + VerticalSpacing);
                                                  }
                    ));

                //コメント一覧作成
                var relatedComments = new List<CommentEntry>();

                //リプライの数がゼロ以上のもの
                foreach (CommentEntry comment in feed.Entries)
                {
                    // Comments that reference another comment through Replies are set aside. Only
                    // comments with no Replies get their own control below, so a reply whose
                    // parent is not on this page is not shown.
                    if (comment.Replies.Count != 0)
                        relatedComments.Add(comment);
                }
                // Reversed so replies attach in the opposite of feed order: two replies R1 and R2
                // to the same parent end up as R2, R1.
                relatedComments.Reverse();

                // The same captured variable the header lambda used, reset here to the top of the
                // comment panel for placing comments.
                labelY = 0;
                foreach (CommentEntry comment in feed.Entries)
                {
                    //通常コメント
                    if (comment.Replies.Count == 0)
                    {
                        List<CommentEntry> relatedCommentsInternal = null;

                        foreach (var related in relatedComments)
                        {
                            // A reply belongs to this comment when its first Replies link equals
                            // the comment's Id.
                            if (related.Replies[0].AbsoluteUri.Equals(comment.Id.AbsoluteUri))
                            {
                                //リプライが見つかった
                                if (relatedCommentsInternal == null)
                                    relatedCommentsInternal = new List<CommentEntry>();

                                relatedCommentsInternal.Add(related);
                            }
                        }

                        //処理済みリプライをはずす
                        if (relatedCommentsInternal != null)
                        {
                            // Matched replies are removed so each one is attached to at most one
                            // parent, and later searches have fewer to scan.
                            foreach (CommentEntry related in relatedCommentsInternal)
                                relatedComments.Remove(related);
                        }
                        // Each control is built on the UI thread. Because Invoke waits, the lambda
                        // finishes and labelY is updated before the loop moves to the next
                        // comment.
                        this.Invoke(new MethodInvoker(() =>
                        {
                            //コメント生成
                            var comCtrl = new CommentControl(comment
                                , relatedCommentsInternal, _commentPanel.Width);
                            Application.DoEvents();

                            // Comments stack downward, each one spacing below the bottom of the
                            // previous control.
                            comCtrl.Location = new Point(HorizontalSpacing, labelY);
                            comCtrl.AutoSize = true;
                            _commentPanel.Controls.Add(comCtrl);
                            labelY = labelY + comCtrl.Size.Height + VerticalSpacing;

                        }));
                    }

                }
            }
            catch
            {
                // Any failure, such as a null entry or feed link, ends here with a status message;
                // comments already added stay on screen.
                this.Invoke(new MethodInvoker(() => _status.Text = "コメントの取得中にエラーが発生しました"));
            }
            finally
            {
                //再度、スレッドを許可
                this.Invoke(new MethodInvoker(() =>
                                                  {
                                                      // Runs after both success and failure, so the panel
                                                      // is never left disabled under a wait cursor.
                                                      _commentPanel.Enabled = true;
                                                      this.Cursor = Cursors.Default;
                                                  }));
            }
        }
        #endregion


        /// <summary>
        /// ページ数
        /// </summary>
        public int CurrentPage
        {
            // Exposes the same 1-based page field the fetch tasks use for their start index;
            // setting it only affects the next fetch.
            get { return _currentPage; }
            set { _currentPage = value; }
        }

        #region フォームのイベントハンドラ

        /// <summary>
        /// フォームを画面上に表示する直前に発生しますが、最初それが表示されるときだけ実行されます。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnShown(EventArgs e)
        {
            // Runs when the form is shown. The left panel takes 60 percent of the form width, and
            // the player panel gets a height of 85 percent of its width (300 wide gives 255). The
            // first list of recent videos is then fetched in the background, and errors are
            // ignored.
            try
            {
                //左画面幅調整
                _leftPanel.Size = new Size((int)(Size.Width * 0.6), _leftPanel.Size.Height);
                //再生画面幅調整
                _playerPanel.Size = new Size(_playerPanel.Size.Width, (int)(_playerPanel.Size.Width * 0.85));

                //web接続して結果表示
                ThreadPool.QueueUserWorkItem(GetMostRecent);
            }
            catch
            {
            }
        }
        #endregion

        #region サーチ画面のイベントハンドラ

        /// <summary>
        /// 検索ボタン押下時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _searchBtn_Click(object sender, EventArgs e)
        {
            // An empty box is ignored. Otherwise the word is stored and paging and sorting return
            // to page 1 and relevance before the search task is queued.
            try
            {
                if (searchWord.Text.Length != 0)
                {
                    _word = searchWord.Text;
                    _currentPage = 1;
                    _sortMode = SortMode.Relevance;

                    ThreadPool.QueueUserWorkItem(ExecuteSearch);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 戻るボタン押下時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _backBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // The history step and its fetch run on a pool thread, so the window keeps
                // responding while the previous page loads.
                ThreadPool.QueueUserWorkItem(ExecuteBack);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 進むボタン押下時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _forwardBtn_Click(object sender, EventArgs e)
        {
            try
            {
                ThreadPool.QueueUserWorkItem(ExecuteForward);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 動画ページへのリンク押下時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void indexLbl_Click(object sender, EventArgs e)
        {
            // Reruns the current mode's query at the clicked page, taken from the Tag that
            // SetResult set. A mode not listed below does nothing.
            try
            {
                var lbl = sender as Label;
                // A sender without an int Tag fails to unbox here, and the empty catch swallows
                // it.
                var page = (int)lbl.Tag;
                _currentPage = page;

                if (_mode == QueryMode.MostRecent)
                {
                    ThreadPool.QueueUserWorkItem(GetMostRecent);
                }
                else if (_mode == QueryMode.Search)
                {
                    ThreadPool.QueueUserWorkItem(ExecuteSearch);
                }
                else if (_mode == QueryMode.Author)
                {
                    // The uploader's name is the Tag of the current history entry.
                    ThreadPool.QueueUserWorkItem(GetAuthorMovies, _proxy.CurrentQuery.Tag);
                }
                else if (_mode == QueryMode.Related)
                {
                    // The related link is the Tag of the current history entry.
                    ThreadPool.QueueUserWorkItem(GetRelated, _proxy.CurrentQuery.Tag);
                }
                else if (_mode == QueryMode.RecentlyFeatured)
                {
                    ThreadPool.QueueUserWorkItem(GetRecentlyFeatured);
                }
                else if (_mode == QueryMode.MostResponded)
                {
                    ThreadPool.QueueUserWorkItem(GetMostResponded);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// コメントの次へのリンク押下時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nextLink_Click(object sender, EventArgs e)
        {
            try
            {
                // Moves the comment window forward one page, e.g. 1 to 51, and refetches for the
                // movie being played.
                _cmtStartIndex += CommentsPerPage;
                ThreadPool.QueueUserWorkItem(GetComments, _currentMovie);
            }
            catch
            {
            }
        }

        /// <summary>
        /// コメントの前へのリンク押下時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void prevLink_Click(object sender, EventArgs e)
        {
            // Moves the comment window back one page, e.g. 51 to 1. This link only exists while
            // the start is not 1.
            _cmtStartIndex -= CommentsPerPage;
            ThreadPool.QueueUserWorkItem(GetComments, _currentMovie);
        }

        /// <summary>
        /// キーダウン時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searchWord_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Return with a non-empty box starts a search just as the button does, resetting
                // sort and page. Every key is marked handled either way.
                if (e.KeyCode == Keys.Return && searchWord.Text.Length != 0)
                {
                    _sortMode = SortMode.Relevance;
                    _word = searchWord.Text;
                    _currentPage = 1;
                    ThreadPool.QueueUserWorkItem(ExecuteSearch);
                }
                e.Handled = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// キープレス時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searchWord_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Swallows the carriage-return character, so a Return already acted on in KeyDown is
            // not processed further by the text box.
            if (e.KeyChar == '\r')
                e.Handled = true;
        }

        /// <summary>
        /// ロゴにマウスが来た時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _logo_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                // The hand cursor over the logo shows it can be clicked, and the leave handler
                // restores the default.
                Cursor = Cursors.Hand;
            }
            catch
            {
            }
        }

        /// <summary>
        /// ロゴからマウスが外れた時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _logo_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.Default;
            }
            catch
            {
            }
        }

        /// <summary>
        /// ロゴが押下されたとき呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _logo_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the site's home page through the shell's default handler; any failure is
                // ignored.
                System.Diagnostics.Process.Start("http://www.youtube.com");
            }
            catch
            {
            }
        }

        /// <summary>
        /// 新着リンク押下時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _recent_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Each list link starts again at page 1 and queues its fetch, and the task sets
                // its own title and mode.
                _currentPage = 1;
                ThreadPool.QueueUserWorkItem(GetMostRecent);
            }
            catch
            {
            }
        }

        /// <summary>
        /// おすすめリンク押下時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _featured_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                _currentPage = 1;
                ThreadPool.QueueUserWorkItem(GetRecentlyFeatured);
            }
            catch
            {
            }
        }

        /// <summary>
        /// コメント多いリンク押下時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _manyComments_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                _currentPage = 1;
                ThreadPool.QueueUserWorkItem(GetMostResponded);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 評価リンク押下時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rating_Click(object sender, EventArgs e)
        {
            try
            {
                // Each sort link stores its order and restarts the current search word at page 1.
                _sortMode = SortMode.Rating;
                _currentPage = 1;
                ThreadPool.QueueUserWorkItem(ExecuteSearch);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 再生回数リンク押下時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void viewCount_Click(object sender, EventArgs e)
        {
            try
            {
                _sortMode = SortMode.ViewCount;
                _currentPage = 1;
                ThreadPool.QueueUserWorkItem(ExecuteSearch);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 投稿日リンク押下時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void published_Click(object sender, EventArgs e)
        {
            try
            {
                _sortMode = SortMode.Published;
                _currentPage = 1;
                ThreadPool.QueueUserWorkItem(ExecuteSearch);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 関連度リンク押下時呼ばれます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void relevance_Click(object sender, EventArgs e)
        {
            try
            {
                _sortMode = SortMode.Relevance;
                _currentPage = 1;
                ThreadPool.QueueUserWorkItem(ExecuteSearch);
            }
            catch
            {
            }
        }
        #endregion

        #region メンバ変数
        /// <summary>
        /// 検索の操作
        /// </summary>
        private YouTubeProxy _proxy;

        /// <summary>
        /// ページのインデックスラベル
        /// </summary>
        private List<Label> _indexLabels;

        /// <summary>
        /// 現在の検索種類 
        /// </summary>
        private QueryMode _mode;

        /// <summary>
        /// 現在のソートモード
        /// </summary>
        private SortMode _sortMode;

        /// <summary>
        /// 検索ワード
        /// </summary>
        private string _word;

        /// <summary>
        /// 結果タイトル
        /// </summary>
        private string _resultTitle;

        /// <summary>
        /// 現在再生している動画
        /// </summary>
        private YouTubeEntry _currentMovie;
        #endregion
    }
}
