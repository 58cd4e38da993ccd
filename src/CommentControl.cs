/*
 * Builds a panel for one comment and its replies. Each entry gets an author link, a gray date
 * label and a borderless read-only text box sized by measuring its text, stacked downward by a
 * running y offset. Replies use the same layout, shifted right and narrowed by ReplyIndent.
 * Clicking an author link asks the hosting MainForm to load that author's videos, and focusing a
 * text box hides its caret.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Google.GData.YouTube;
using System.Threading;
using System.Drawing;
using Google.GData.Client;
using System.Runtime.InteropServices;

namespace YouTubeViewer {
	public class CommentControl :UserControl {
		private const int VerticalSpacing = 5;
		private const int ReplyIndent = 10;

		private System.ComponentModel.IContainer components;

		private CommentEntry _entry;

		[DllImport("user32.dll")]
		static extern int HideCaret(IntPtr hwnd);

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
			this.SuspendLayout();
			// 
			// CommentControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoSize = true;
			this.BackColor = System.Drawing.SystemColors.ControlLight;
			this.Name = "CommentControl";
			this.Padding = new System.Windows.Forms.Padding(3);
			this.Size = new Size(445, 150);
			this.ResumeLayout(false);

		}

		public CommentControl(CommentEntry entry, List<CommentEntry> replyEntries, Int32 parentWidth) {
			InitializeComponent();
			_entry = entry;

			using(Graphics g = this.CreateGraphics()) {
				// Text width leaves room for a scrollbar, the reply indent and both paddings: with
				// parentWidth 500, a 17-pixel scrollbar and padding 3, width is 500 − 17 − 10 − 3
				// − 3 = 467, and replies get 457.
				Int32 y = this.Padding.Top, width = parentWidth - SystemInformation.VerticalScrollBarWidth - ReplyIndent - this.Padding.Left - this.Padding.Right;
				LinkLabel label = new LinkLabel();
				label.Text = entry.Authors[0].Name;
				label.AutoSize = true;
				label.Location = new Point(this.Padding.Left, y);
				// author_Click reads the name from Tag, not from Text.
				label.Tag = entry.Authors[0].Name;
				label.Click += new EventHandler(this.author_Click);
				this.Controls.Add(label);

				Label lblDate = new Label();
				lblDate.Text = string.Format("({0})", _entry.Published);
				lblDate.ForeColor = Color.Gray;
				lblDate.AutoSize = true;
				// Placed 1 pixel right of the author link's bounds, so the date follows the name's
				// width.
				lblDate.Location = new Point(label.Bounds.Right + 1, y);
				this.Controls.Add(lblDate);

				TextBox box = new TextBox();
				box.BorderStyle = BorderStyle.None;
				box.BackColor = this.BackColor;
				box.ReadOnly = true;
				box.Multiline = true;
				box.GotFocus += new EventHandler(this.Text_GotFocus);

				y += label.Size.Height + VerticalSpacing;
				box.Location = new Point(this.Padding.Left, y);
				// MeasureString wraps at width, and the rounded-up height becomes the box height:
				// a measured 25.3 becomes 26.
				SizeF size = g.MeasureString(_entry.Content.Content, this.Font, width, new StringFormat());
				box.Size = new Size(width, (int)Math.Ceiling(size.Height));
				this.Controls.Add(box);
				box.Text = _entry.Content.Content;

				// Starting from Padding.Top 3, a 12-pixel link and 26-pixel text move y from 3 to
				// 20 to 51, where the first reply begins.
				y += (int)Math.Ceiling(size.Height) + VerticalSpacing;

				if(replyEntries != null) {
					foreach(CommentEntry ce in replyEntries) {
						LinkLabel lbl = new LinkLabel();
						lbl.Text = ce.Authors[0].Name;
						lbl.AutoSize = true;
						lbl.Location = new Point(this.Padding.Left + ReplyIndent, y);
						lbl.Click += new EventHandler(this.author_Click);
						lbl.Tag = ce.Authors[0].Name;
						this.Controls.Add(lbl);

						Label lblD = new Label();
						lblD.Text = string.Format("({0})", ce.Published);
						lblD.ForeColor = Color.Gray;
						lblD.AutoSize = true;
						lblD.Location = new Point(lbl.Bounds.Right + 1, y);
						this.Controls.Add(lblD);

						y += lbl.Size.Height + VerticalSpacing;

						TextBox tb = new TextBox();
						tb.BorderStyle = BorderStyle.None;
						tb.BackColor = this.BackColor;
						tb.ReadOnly = true;
						tb.Multiline = true;
						tb.GotFocus += new EventHandler(this.Text_GotFocus);

						tb.Location = new Point(this.Padding.Left + ReplyIndent, y);
						size = g.MeasureString(ce.Content.Content, this.Font, width - ReplyIndent, new StringFormat());
						tb.Size = new Size(width - ReplyIndent, (int)Math.Ceiling(size.Height));
						this.Controls.Add(tb);
						tb.Text = ce.Content.Content;

						y += (int)Math.Ceiling(size.Height) + VerticalSpacing;
					}
				}

				// Width drops only the scrollbar and indent, and height is the last y plus bottom
				// padding, e.g. 51 + 3 = 54 with no replies.
				this.Size = new Size(parentWidth - SystemInformation.VerticalScrollBarWidth - ReplyIndent, y + this.Padding.Bottom);
			}
		}

		private void author_Click(object sender, EventArgs e) {
			try {
				// Any failure, such as no hosting MainForm, is swallowed by the empty catch and
				// the click does nothing.
				MainForm mf = this.FindForm() as MainForm;
				LinkLabel label = sender as LinkLabel;
				string author = label.Tag as string;
				mf.CurrentPage = 1;
				ThreadPool.QueueUserWorkItem(mf.GetAuthorMovies, author);
			} catch {
			}
		}

		private void Text_GotFocus(object sender, EventArgs e) {
			// テキストボックスのキャレットを非表示に
			TextBox box = sender as TextBox;
			// Runs on every focus, so the read-only box never shows a blinking caret.
			HideCaret(box.Handle);
		}
	}
}
