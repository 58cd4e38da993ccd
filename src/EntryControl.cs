/*
 * Shows one video result. Designer code lays out a thumbnail, a title and a right-anchored column
 * of date, author, views, rating, comment count and duration, and the constructor fills them from
 * a YouTubeEntry. Title and description wrap in the gap between thumbnail and that column, and the
 * control grows to fit the description. Clicks go to the hosting MainForm: the thumbnail plays the
 * entry, while the author and related links reset CurrentPage to 1 and queue a fetch on the thread
 * pool.
 */
using System;
using System.Windows.Forms;
using Google.GData.YouTube;
using Google.GData.Client;
using Google.GData.Extensions;
using Google.GData.Extensions.MediaRss;
using System.Drawing;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

namespace YouTubeViewer {
	public class EntryControl :UserControl {
		private const int VerticalSpacing = 5;
		private const int HorizontalSpacing = 5;

		private System.ComponentModel.IContainer components;

		private Label _title;
		private PictureBox _thumbnail;
		private LinkLabel _author;
		private Label _authorLb;
		private Label _viewCountLbl;
		private Label _viewCount;
		private Label scoreLbl;
		private Label _score;
		private Label _commentLbl;
		private Label _comment;
		private Label _dateLbl;
		private Label _date;
		private Label timeLbl;
		private Label _time;
		private LinkLabel _relatedLink;

		private YouTubeEntry _entry;
		private string _movieUrl;

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			_title = new Label();
			_thumbnail = new PictureBox();
			_author = new LinkLabel();
			_authorLb = new Label();
			_viewCountLbl = new Label();
			_viewCount = new Label();
			scoreLbl = new Label();
			_score = new Label();
			_commentLbl = new Label();
			_comment = new Label();
			_dateLbl = new Label();
			_date = new Label();
			timeLbl = new Label();
			_time = new Label();
			_relatedLink = new LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this._thumbnail)).BeginInit();
			this.SuspendLayout();
			// 
			// _title
			// 
			this._title.Font = new Font("MS UI Gothic", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
			this._title.ForeColor = System.Drawing.Color.Navy;
			this._title.Location = new Point(154, 10);
			this._title.Name = "_title";
			this._title.Size = new Size(33, 12);
			this._title.TabIndex = 0;
			this._title.Text = "Title";
			// 
			// _thumbnail
			// 
			this._thumbnail.Location = new Point(3, 10);
			this._thumbnail.Name = "_thumbnail";
			this._thumbnail.Size = new Size(145, 106);
			this._thumbnail.TabIndex = 1;
			this._thumbnail.TabStop = false;
			this._thumbnail.MouseLeave += new System.EventHandler(this._thumbnail_MouseLeave);
			this._thumbnail.Click += new System.EventHandler(this._thumbnail_Click);
			this._thumbnail.MouseEnter += new System.EventHandler(this._thumbnail_MouseEnter);
			// 
			// _author
			// 
			this._author.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this._author.AutoSize = true;
			this._author.Location = new Point(591, 28);
			this._author.Name = "_author";
			this._author.Size = new Size(41, 12);
			this._author.TabIndex = 3;
			this._author.TabStop = true;
			this._author.Text = "投稿者";
			this._author.LinkClicked += new LinkLabelLinkClickedEventHandler(this._author_LinkClicked);
			// 
			// _authorLb
			// 
			this._authorLb.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this._authorLb.AutoSize = true;
			this._authorLb.Location = new Point(544, 28);
			this._authorLb.Name = "_authorLb";
			this._authorLb.Size = new Size(47, 12);
			this._authorLb.TabIndex = 4;
			this._authorLb.Text = "投稿者：";
			// 
			// _viewCountLbl
			// 
			this._viewCountLbl.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this._viewCountLbl.AutoSize = true;
			this._viewCountLbl.Location = new Point(544, 49);
			this._viewCountLbl.Name = "_viewCountLbl";
			this._viewCountLbl.Size = new Size(59, 12);
			this._viewCountLbl.TabIndex = 5;
			this._viewCountLbl.Text = "再生回数：";
			// 
			// _viewCount
			// 
			this._viewCount.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this._viewCount.AutoSize = true;
			this._viewCount.Location = new Point(609, 49);
			this._viewCount.Name = "_viewCount";
			this._viewCount.Size = new Size(53, 12);
			this._viewCount.TabIndex = 6;
			this._viewCount.Text = "再生回数";
			// 
			// scoreLbl
			// 
			this.scoreLbl.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.scoreLbl.AutoSize = true;
			this.scoreLbl.Location = new Point(544, 70);
			this.scoreLbl.Name = "scoreLbl";
			this.scoreLbl.Size = new Size(67, 12);
			this.scoreLbl.TabIndex = 7;
			this.scoreLbl.Text = "評価(1～5)：";
			// 
			// _score
			// 
			this._score.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this._score.AutoSize = true;
			this._score.Location = new Point(617, 70);
			this._score.Name = "_score";
			this._score.Size = new Size(61, 12);
			this._score.TabIndex = 8;
			this._score.Text = "評価(人数)";
			// 
			// _commentLbl
			// 
			this._commentLbl.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this._commentLbl.AutoSize = true;
			this._commentLbl.Location = new Point(544, 91);
			this._commentLbl.Name = "_commentLbl";
			this._commentLbl.Size = new Size(56, 12);
			this._commentLbl.TabIndex = 9;
			this._commentLbl.Text = "コメント数：";
			// 
			// _comment
			// 
			this._comment.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this._comment.AutoSize = true;
			this._comment.Location = new Point(601, 91);
			this._comment.Name = "_comment";
			this._comment.Size = new Size(50, 12);
			this._comment.TabIndex = 10;
			this._comment.Text = "コメント数";
			// 
			// _dateLbl
			// 
			this._dateLbl.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this._dateLbl.AutoSize = true;
			this._dateLbl.Location = new Point(544, 9);
			this._dateLbl.Name = "_dateLbl";
			this._dateLbl.Size = new Size(47, 12);
			this._dateLbl.TabIndex = 11;
			this._dateLbl.Text = "投稿日：";
			// 
			// _date
			// 
			this._date.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this._date.AutoSize = true;
			this._date.Location = new Point(591, 9);
			this._date.Name = "_date";
			this._date.Size = new Size(41, 12);
			this._date.TabIndex = 12;
			this._date.Text = "投稿日";
			// 
			// timeLbl
			// 
			this.timeLbl.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.timeLbl.AutoSize = true;
			this.timeLbl.Location = new Point(544, 111);
			this.timeLbl.Name = "timeLbl";
			this.timeLbl.Size = new Size(59, 12);
			this.timeLbl.TabIndex = 13;
			this.timeLbl.Text = "再生時間：";
			// 
			// _time
			// 
			this._time.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this._time.AutoSize = true;
			this._time.Location = new Point(605, 111);
			this._time.Name = "_time";
			this._time.Size = new Size(53, 12);
			this._time.TabIndex = 14;
			this._time.Text = "再生時間";
			// 
			// _relatedLink
			// 
			this._relatedLink.AutoSize = true;
			this._relatedLink.Location = new Point(6, 118);
			this._relatedLink.Name = "_relatedLink";
			this._relatedLink.Size = new Size(113, 12);
			this._relatedLink.TabIndex = 15;
			this._relatedLink.TabStop = true;
			this._relatedLink.Text = "(関連動画を表示する)";
			this._relatedLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this._relatedLink_LinkClicked);
			// 
			// EntryControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlLight;
			this.Controls.Add(this._relatedLink);
			this.Controls.Add(this._time);
			this.Controls.Add(this.timeLbl);
			this.Controls.Add(this._date);
			this.Controls.Add(this._dateLbl);
			this.Controls.Add(this._comment);
			this.Controls.Add(this._commentLbl);
			this.Controls.Add(this._score);
			this.Controls.Add(this.scoreLbl);
			this.Controls.Add(this._viewCount);
			this.Controls.Add(this._viewCountLbl);
			this.Controls.Add(this._authorLb);
			this.Controls.Add(this._author);
			this.Controls.Add(this._thumbnail);
			this.Controls.Add(this._title);
			this.Margin = new System.Windows.Forms.Padding(5);
			this.Name = "EntryControl";
			this.Size = new Size(746, 144);
			((System.ComponentModel.ISupportInitialize)(this._thumbnail)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Recomputed in the constructor from actual control positions; 370 is only the starting
		/// value.
		/// </summary>
		private Int32 _descWidth = 370;

		public EntryControl(YouTubeEntry entry, Int32 width) {
			InitializeComponent();
			_entry = entry;
			MediaGroup group = _entry.Media;
			// Width is set before measuring, so the right-anchored column, _dateLbl included, has
			// moved to its final place.
			this.Size = new Size(width - SystemInformation.VerticalScrollBarWidth - 10, this.Height);

			SortedList attributes;

			if(group.Thumbnails.Count != 0) {
				attributes = group.Thumbnails[0].Attributes;
				// Only the first thumbnail's url is used; with none, the picture stays empty.
				_thumbnail.ImageLocation = attributes["url"].ToString();
			}
			_title.Text = group.Title.Value;
			_title.Location = new Point(_thumbnail.Bounds.Right + HorizontalSpacing, _title.Location.Y);
			// 中間部分
			using(Graphics g = this.CreateGraphics()) {
				// Gap between thumbnail and stats column, less spacing on each side: with _dateLbl
				// at 544 and the thumbnail ending at 148, the width is 539 − 153 = 386.
				_descWidth = (_dateLbl.Bounds.Left - HorizontalSpacing) - (_thumbnail.Bounds.Right + HorizontalSpacing);
				SizeF size = g.MeasureString(group.Title.Value, _title.Font, _descWidth, new StringFormat());
				int height = (int)Math.Ceiling(size.Height);
				_title.Size = new Size(_descWidth, height);

				TextBox box = new TextBox();
				box.ReadOnly = true;
				box.BackColor = this.BackColor;
				box.BorderStyle = BorderStyle.None;

				box.Location = new Point(_thumbnail.Bounds.Right + HorizontalSpacing, _title.Bounds.Bottom + VerticalSpacing);
				box.Multiline = true;
				size = g.MeasureString(group.Description.Value, this.Font, _descWidth, new System.Drawing.StringFormat());
				height = (int)Math.Ceiling(size.Height);
				box.Size = new Size(_descWidth, height);

				this.Controls.Add(box);
				box.Text = group.Description.Value;

				// If the description ends below the control, the height becomes its bottom plus
				// VerticalSpacing; otherwise the designer height stays.
				if(this.Bounds.Bottom < box.Bounds.Bottom) {
					this.Size = new Size(this.Size.Width, box.Bounds.Bottom + VerticalSpacing);
				}
			}

			if(_entry.Authors.Count != 0) {
				_author.Text = _entry.Authors[0].Name;
				_author.Tag = _entry.Authors[0].Name;
			}
			_date.Text = _entry.Published.ToString();
			// Missing statistics count as 0; the parsed value gets group separators, e.g. 1234567
			// shows as 1,234,567.
			_viewCount.Text = string.Format("{0:#,0}", Int32.Parse((_entry.Statistics != null && _entry.Statistics.ViewCount != null ? _entry.Statistics.ViewCount : "0")));
			_score.Text = (_entry.Rating != null) ? string.Format("{0} ({1}人)", _entry.Rating.Average.ToString(), _entry.Rating.NumRaters.ToString()) : "";
			_comment.Text = (_entry.Comments != null) ? string.Format("{0:#,0}", _entry.Comments.FeedLink.CountHint) : "";

			foreach(MediaContent mc in group.Contents) {
				attributes = mc.Attributes;
				// Uses the first content whose format attribute is the string "5"; its url goes to
				// _movieUrl and its duration to the time label.
				if("5".Equals(attributes["format"])) {
					_movieUrl = attributes["url"].ToString();
					string dur = (attributes["duration"] != null) ? attributes["duration"].ToString() : null;
					if(dur != null) {
						int d = Int32.Parse(dur);
						// Duration is whole seconds: 185 becomes 3分5秒.
						dur = string.Format("{0}分{1}秒", d / 60, d % 60);
					}

					// 動画の再生時間
					_time.Text = (dur != null) ? dur : "";
					break;
				}
			}
		}


		#region Event Handler
		private void _thumbnail_Click(object sender, EventArgs e) {
			try {
				MainForm mf = this.FindForm() as MainForm;
				// Any failure, such as no hosting MainForm, is caught and ignored.
				mf.Play(_entry);
			} catch {
			}
		}

		private void _thumbnail_MouseEnter(object sender, EventArgs e) {
			try {
				this.Cursor = Cursors.Hand;
			} catch {
			}
		}

		private void _thumbnail_MouseLeave(object sender, EventArgs e) {
			try {
				this.Cursor = Cursors.Default;
			} catch {
			}
		}

		private void _author_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			try {
				MainForm mf = this.FindForm() as MainForm;
				LinkLabel label = sender as LinkLabel;
				string author = label.Tag as string;
				mf.CurrentPage = 1;
				ThreadPool.QueueUserWorkItem(mf.GetAuthorMovies, author);
			} catch {
			}
		}

		private void _relatedLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			try {
				MainForm mf = this.FindForm() as MainForm;
				mf.CurrentPage = 1;
				// Queues the related-video fetch for this entry after resetting to page 1.
				ThreadPool.QueueUserWorkItem(mf.GetRelated, _entry);
			} catch {
			}
		}
		#endregion

	}
}
