/*
 * Builds one tile for the related-videos list. The tile holds a bold navy title wrapped to the
 * control's width, the first thumbnail as a clickable image, and the movie URL taken from the
 * media contents. Its height is set to fit the stacked items. Clicking the thumbnail opens a
 * player for the entry and makes the host form reload its related list.
 */
using System;
using System.Windows.Forms;

using Google.GData.Extensions.MediaRss;
using Google.GData.YouTube;
using System.Drawing;
using System.Threading;

namespace YouTubeViewer
{
    public partial class RelatedControl : UserControl
    {
        private const int VerticalSpacing = 5;
        private const int HorizontalSpacing = 5;

        public RelatedControl(YouTubeEntry entry)
        {
            InitializeComponent();

            _entry = entry;

            MediaGroup media = _entry.Media;
            Label labelTitle = new Label();
            labelTitle.Text = media.Title.Value;
            labelTitle.ForeColor = Color.Navy;

            int y = VerticalSpacing;
            // The title wraps within 85% of the control's width, so the designer width of 236
            // gives 200 pixels.
            int infoWidth = (int)(Size.Width * 0.85);
            labelTitle.Font = new Font(labelTitle.Font, FontStyle.Bold);

            Graphics g = this.CreateGraphics();
            // Measuring with a width limit returns the height of the wrapped text, and Ceiling
            // rounds it up so the last line is not clipped.
            SizeF sizeF = g.MeasureString(labelTitle.Text, labelTitle.Font, infoWidth, new StringFormat());
            g.Dispose();
            int height = (int)Math.Ceiling(sizeF.Height);
            labelTitle.Size = new Size(infoWidth, height);
            labelTitle.Location = new Point(HorizontalSpacing, y);
            y += height + VerticalSpacing;
            this.Controls.Add(labelTitle);

            // Only the first thumbnail is used; when there is none, the title alone decides the
            // height.
            if (media.Thumbnails.Count > 0)
            {
                PictureBox thumbnail = new PictureBox();

                var attributes = media.Thumbnails[0].Attributes;

                thumbnail.ImageLocation = attributes["url"].ToString();
                thumbnail.Location = new Point(HorizontalSpacing, y);
                thumbnail.Size = new Size(135, 96);

                thumbnail.Click += this.thumbnail_Click;
                thumbnail.MouseEnter += this.thumbnail_MouseEnter;
                thumbnail.MouseLeave += this.thumbnail_MouseLeave;
                this.Controls.Add(thumbnail);

                y += thumbnail.Bounds.Height + VerticalSpacing;
            }

            foreach (MediaContent content in media.Contents)
            {
                var attributes = content.Attributes;

                // The first content whose format attribute equals "5" wins; if none does,
                // _movieUrl stays null.
                if ("5".Equals(attributes["format"]))
                {
                    _movieUrl = attributes["url"].ToString();
                    break;
                }
            }

            // The height follows the stacked items, and y already includes the trailing
            // VerticalSpacing.
            this.Size = new Size(this.Size.Width, y);
        }

        private void thumbnail_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Default;
            }
            catch { }
        }

        /// <summary>
        /// The hand cursor over the thumbnail shows it can be clicked, and MouseLeave puts the
        /// default back.
        /// </summary>
        private void thumbnail_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Hand;
            }
            catch { }
        }

        /// <summary>
        /// Opens a separate player window for this entry, then refreshes the related list from page 1
        /// on a pool thread with this entry as the state.
        /// </summary>
        private void thumbnail_Click(object sender, EventArgs e)
        {
            try
            {
                var form = new PlayerForm(_entry);
                form.Show();
                form.Play(_movieUrl);

                // The related refresh needs the control to sit on a MainForm; otherwise f is null,
                // and the empty catch swallows the exception after the player window has already
                // opened.
                MainForm f = this.FindForm() as MainForm;
                f.CurrentPage = 1;
                ThreadPool.QueueUserWorkItem(f.GetRelated, _entry);
            }
            catch { }

        }

        YouTubeEntry _entry;
        string _movieUrl;
    }
}
