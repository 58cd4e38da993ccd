/*
 * Plays one video in an embedded browser and lists its comments one page at a time in the panel
 * beneath. The constructor keeps the entry, and OnLoad hands InitializeComments to a pool thread.
 * That method fetches a page through the shared proxy, starting at startIndex, and applies every
 * change to the window through Invoke. The paging links move startIndex by CommentsPerPage and
 * queue the same method again. Play is independent of the comments and only writes the player page
 * into the browser.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Google.GData.YouTube;
using System.Threading;
using System.Drawing;
using System.Web;

namespace YouTubeViewer
{
    public partial class PlayerForm : Form
    {
        private const int VerticalSpacing = 5;
        private const int HorizontalSpacing = 5;
        /// <summary>
        /// Serves as the page size sent to the proxy, the step the paging links use, and the number
        /// shown in their captions.
        /// </summary>
        private const int CommentsPerPage = 50;
        /// <summary>
        /// {0} receives the encoded movie URL, for the object's movie parameter and for the embed,
        /// where "&amp;autoplay=1" is appended after it so playback starts as soon as the page loads.
        /// </summary>
        private const string HtmlCode = @"<html><body><center><object width=""425"" height=""355""><param name=""movie"" value=""{0}&rel=1&color1=0x2b405b&color2=0x6b8ab6&border=1""></param><param name=""wmode"" value=""transparent""></param><embed src=""{0}&autoplay=1""  type=""application/x-shockwave-flash"" wmode=""transparent"" width=""455"" height=""385""></embed></object></center></body></html>";

        public PlayerForm(YouTubeEntry entry)
        {
            InitializeComponent();
            _entry = entry;
            this.Text = _entry.Media.Title.Value;
        }

        /// <summary>
        /// Comments load on a pool thread, so the window appears while the request is still
        /// running; the empty catch only covers the queueing call itself.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                ThreadPool.QueueUserWorkItem(InitializeComments);
            }
            catch { }
        }

        private void InitializeComments(object state)
        {
            try
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    this._commentPanel.Enabled = false;
                    this.Cursor = Cursors.WaitCursor;
                }));


                YouTubeProxy proxy = YouTubeProxy.GetInstance();
                // The proxy is a single shared instance, so this count also applies to later
                // queries made through it anywhere else.
                proxy.RetrieveCount = CommentsPerPage;

                // Asks for up to CommentsPerPage entries from the 1-based startIndex; GetComments
                // trims the count so that start plus count stays within 1000.
                CommentsFeed feed = proxy.GetComments(_entry.Comments.FeedLink.Href, startIndex);

                

                int labelY = 3; 
                int labelX = HorizontalSpacing;
                // The range ends at the last comment on this page: with startIndex 51 and 23
                // comments on the page, the label reads 51－73.
                int endIndex = startIndex + feed.Entries.Count - 1;
                // CountHint is the total the feed link reports, and clipping keeps the shown range
                // from running past it.
                if (endIndex > _entry.Comments.FeedLink.CountHint)
                {
                    endIndex = _entry.Comments.FeedLink.CountHint;
                }

                Label countLbl = new Label();

                if (_entry.Comments.FeedLink.CountHint != 0)
                {
                    countLbl.Text = string.Format("コメント件数：{0} 件({1}－{2})", _entry.Comments.FeedLink.CountHint, startIndex, endIndex);
                }
                else
                {
                    countLbl.Text = "コメント件数：0 件";
                }

                LinkLabel prevLink = null;
                // The previous link appears on every page after the first.
                if (startIndex != 1)
                {
                    prevLink = new LinkLabel();
                    prevLink.Text = string.Format("前の{0}件", CommentsPerPage);
                }

                LinkLabel nextLink = null;
                // The next link appears only while the page ends before the total: with CountHint
                // 73 and page 51–73 it is left out, and with a total of 0 and an empty first page
                // endIndex is 0, so it is left out as well.
                if (endIndex != _entry.Comments.FeedLink.CountHint)
                {
                    nextLink = new LinkLabel();
                    nextLink.Text = string.Format("次の{0}件", CommentsPerPage);
                }

                // Invoke blocks until the delegate finishes, so the labelX and labelY values
                // changed inside it are already updated when the worker reads them next.
                this.Invoke(new MethodInvoker(delegate
                {
                    this._commentPanel.Controls.Clear();
                    this._commentPanel.Enabled = true;

                    countLbl.AutoSize = true;
                    countLbl.Location = new Point(labelX, labelY);
                    this._commentPanel.Controls.Add(countLbl);

                    // Each header item starts to the right of the previous one, at its width plus
                    // HorizontalSpacing.
                    labelX += countLbl.Size.Width + HorizontalSpacing;

                    if (startIndex != 1)
                    {
                        prevLink.AutoSize = true;
                        prevLink.Location = new Point(labelX, labelY);
                        prevLink.Click += this.prevLink_Click;
                        this._commentPanel.Controls.Add(prevLink);

                        labelX += prevLink.Size.Width + HorizontalSpacing;
                    }

                    if (endIndex != _entry.Comments.FeedLink.CountHint)
                    {
                        nextLink.AutoSize = true;
                        nextLink.Location = new Point(labelX, labelY);
                        nextLink.Click += this.nextLink_Click;
                        this._commentPanel.Controls.Add(nextLink);

                        labelX += nextLink.Size.Width + HorizontalSpacing;
                    }

                    // The first comment starts 10 pixels below the header row.
                    labelY += countLbl.Size.Height + 10;
                }));

               

                // An entry with a non-empty Replies list is treated as a reply, and its first link
                // holds the Id of the comment it answers; these replies are collected first and
                // then put in reverse order.
                List<CommentEntry> replies = new List<CommentEntry>();
                foreach (CommentEntry comment in feed.Entries)
                {
                    if (comment.Replies.Count != 0)
                    {
                        replies.Add(comment);
                    }
                }
                replies.Reverse();

                // Only entries without Replies become top-level controls, so a reply whose target
                // is not on this page gets no control.
                foreach (CommentEntry comment in feed.Entries)
                {
                    if (comment.Replies.Count == 0)
                    {
                        List<CommentEntry> relatedComments = null;

                        foreach (CommentEntry item in replies)
                        {
                            if (item.Replies[0].AbsoluteUri.Equals(comment.Id.AbsoluteUri))
                            {
                                if (relatedComments == null)
                                    relatedComments = new List<CommentEntry>();
                                relatedComments.Add(item);
                            }
                        }

                        // Removing the matched replies shortens the search for the comments that
                        // come later.
                        if (relatedComments != null)
                        {
                            foreach (var item in relatedComments)
                            {
                                replies.Remove(item);
                            }
                        }

                        // One CommentControl is added per top-level comment, stacked downward, and
                        // labelY moves down by the control's height plus VerticalSpacing.
                        this.Invoke(new MethodInvoker(delegate
                        {
                            CommentControl commentControl = new CommentControl(comment, relatedComments, this.Width);
                            Application.DoEvents();

                            commentControl.Location = new Point(HorizontalSpacing, labelY);
                            commentControl.AutoSize = true;

                            this._commentPanel.Controls.Add(commentControl);

                            labelY = labelY + commentControl.Size.Height + VerticalSpacing;
                        }));
                        
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is only written to the console, and any controls already added stay in
                // the panel.
                Console.WriteLine(ex);
            }
            finally
            {
                // Runs even after a failed request, so the panel is re-enabled and the wait cursor
                // cleared; a window closed meanwhile has nothing left to restore.
                try
                {
                    this.Invoke(new MethodInvoker(delegate
                    {
                        this._commentPanel.Enabled = true;
                        this.Cursor = Cursors.Default;
                    }));
                }
                catch (InvalidOperationException) { }
            }
        }

        /// <summary>
        /// Moves one page forward, for example from 1 to 51 to 101, and reloads through the same
        /// method.
        /// </summary>
        private void nextLink_Click(object sender, EventArgs e)
        {
            try
            {
                startIndex += CommentsPerPage;
                ThreadPool.QueueUserWorkItem(InitializeComments);
            }
            catch { }
        }

        private void prevLink_Click(object sender, EventArgs e)
        {
            // This link exists only when startIndex is not 1, so the value never drops below 1.
            startIndex -= CommentsPerPage;
            ThreadPool.QueueUserWorkItem(InitializeComments);
        }

        public void Play(string url)
        {
            // Attribute encoding stops quotes or ampersands in the URL from ending the attribute
            // early; setting DocumentText replaces the whole page, so a later call swaps the
            // video.
            this._player.DocumentText = string.Format(HtmlCode, HttpUtility.HtmlAttributeEncode(url));
        }

        private YouTubeEntry _entry;
        /// <summary>
        /// The 1-based index of the first comment on the current page.
        /// </summary>
        private int startIndex = 1;
    }

}
