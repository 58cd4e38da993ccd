namespace YouTubeViewer
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this._searchPanel = new System.Windows.Forms.Panel();
            this._manyComments = new System.Windows.Forms.LinkLabel();
            this._featured = new System.Windows.Forms.LinkLabel();
            this._recent = new System.Windows.Forms.LinkLabel();
            this._logo = new System.Windows.Forms.PictureBox();
            this._searchBtn = new System.Windows.Forms.Button();
            this.searchWord = new System.Windows.Forms.TextBox();
            this._resultPanel = new System.Windows.Forms.Panel();
            this._statusStrip = new System.Windows.Forms.StatusStrip();
            this._status = new System.Windows.Forms.ToolStripStatusLabel();
            this._splitter = new System.Windows.Forms.Splitter();
            this._rightPanel = new System.Windows.Forms.Panel();
            this._commentPanel = new System.Windows.Forms.Panel();
            this._movieHdrPanel = new System.Windows.Forms.Panel();
            this._movieTitle = new System.Windows.Forms.Label();
            this._playerPanel = new System.Windows.Forms.Panel();
            this._leftPanel = new System.Windows.Forms.Panel();
            this._hdrPanel = new System.Windows.Forms.Panel();
            this._forwardBtn = new System.Windows.Forms.Button();
            this._backBtn = new System.Windows.Forms.Button();
            this._searchPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._logo)).BeginInit();
            this._statusStrip.SuspendLayout();
            this._rightPanel.SuspendLayout();
            this._movieHdrPanel.SuspendLayout();
            this._leftPanel.SuspendLayout();
            this._hdrPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _searchPanel
            // 
            this._searchPanel.BackColor = System.Drawing.SystemColors.Control;
            this._searchPanel.Controls.Add(this._manyComments);
            this._searchPanel.Controls.Add(this._featured);
            this._searchPanel.Controls.Add(this._recent);
            this._searchPanel.Controls.Add(this._logo);
            this._searchPanel.Controls.Add(this._searchBtn);
            this._searchPanel.Controls.Add(this.searchWord);
            this._searchPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._searchPanel.Location = new System.Drawing.Point(0, 0);
            this._searchPanel.Name = "_searchPanel";
            this._searchPanel.Size = new System.Drawing.Size(1071, 70);
            this._searchPanel.TabIndex = 0;
            // 
            // _manyComments
            // 
            this._manyComments.AutoSize = true;
            this._manyComments.Location = new System.Drawing.Point(103, 36);
            this._manyComments.Name = "_manyComments";
            this._manyComments.Size = new System.Drawing.Size(94, 12);
            this._manyComments.TabIndex = 5;
            this._manyComments.TabStop = true;
            this._manyComments.Text = "コメントの多い動画";
            this._manyComments.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._manyComments_LinkClicked);
            // 
            // _featured
            // 
            this._featured.AutoSize = true;
            this._featured.Location = new System.Drawing.Point(52, 36);
            this._featured.Name = "_featured";
            this._featured.Size = new System.Drawing.Size(45, 12);
            this._featured.TabIndex = 4;
            this._featured.TabStop = true;
            this._featured.Text = "おすすめ";
            this._featured.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._featured_LinkClicked);
            // 
            // _recent
            // 
            this._recent.AutoSize = true;
            this._recent.Location = new System.Drawing.Point(12, 36);
            this._recent.Name = "_recent";
            this._recent.Size = new System.Drawing.Size(29, 12);
            this._recent.TabIndex = 3;
            this._recent.TabStop = true;
            this._recent.Text = "新着";
            this._recent.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._recent_LinkClicked);
            // 
            // _logo
            // 
            this._logo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._logo.Image = global::YouTubeViewer.Properties.Resources.badge1;
            this._logo.Location = new System.Drawing.Point(942, 4);
            this._logo.Name = "_logo";
            this._logo.Size = new System.Drawing.Size(123, 62);
            this._logo.TabIndex = 2;
            this._logo.TabStop = false;
            this._logo.MouseLeave += new System.EventHandler(this._logo_MouseLeave);
            this._logo.Click += new System.EventHandler(this._logo_Click);
            this._logo.MouseEnter += new System.EventHandler(this._logo_MouseEnter);
            // 
            // _searchBtn
            // 
            this._searchBtn.Location = new System.Drawing.Point(485, 9);
            this._searchBtn.Name = "_searchBtn";
            this._searchBtn.Size = new System.Drawing.Size(75, 23);
            this._searchBtn.TabIndex = 1;
            this._searchBtn.Text = "検索";
            this._searchBtn.UseVisualStyleBackColor = true;
            this._searchBtn.Click += new System.EventHandler(this._searchBtn_Click);
            // 
            // searchWord
            // 
            this.searchWord.Location = new System.Drawing.Point(10, 11);
            this.searchWord.Name = "searchWord";
            this.searchWord.Size = new System.Drawing.Size(469, 19);
            this.searchWord.TabIndex = 0;
            this.searchWord.KeyDown += new System.Windows.Forms.KeyEventHandler(this.searchWord_KeyDown);
            this.searchWord.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.searchWord_KeyPress);
            // 
            // _resultPanel
            // 
            this._resultPanel.AutoScroll = true;
            this._resultPanel.AutoScrollMargin = new System.Drawing.Size(0, 5);
            this._resultPanel.BackColor = System.Drawing.Color.White;
            this._resultPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._resultPanel.Location = new System.Drawing.Point(0, 42);
            this._resultPanel.Margin = new System.Windows.Forms.Padding(0);
            this._resultPanel.Name = "_resultPanel";
            this._resultPanel.Size = new System.Drawing.Size(781, 579);
            this._resultPanel.TabIndex = 1;
            // 
            // _statusStrip
            // 
            this._statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._status});
            this._statusStrip.Location = new System.Drawing.Point(0, 691);
            this._statusStrip.Name = "_statusStrip";
            this._statusStrip.Size = new System.Drawing.Size(1071, 22);
            this._statusStrip.TabIndex = 0;
            this._statusStrip.Text = "statusStrip1";
            // 
            // _status
            // 
            this._status.Name = "_status";
            this._status.Size = new System.Drawing.Size(0, 17);
            // 
            // _splitter
            // 
            this._splitter.Location = new System.Drawing.Point(781, 70);
            this._splitter.Name = "_splitter";
            this._splitter.Size = new System.Drawing.Size(3, 621);
            this._splitter.TabIndex = 2;
            this._splitter.TabStop = false;
            // 
            // _rightPanel
            // 
            this._rightPanel.BackColor = System.Drawing.Color.White;
            this._rightPanel.Controls.Add(this._commentPanel);
            this._rightPanel.Controls.Add(this._movieHdrPanel);
            this._rightPanel.Controls.Add(this._playerPanel);
            this._rightPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._rightPanel.Location = new System.Drawing.Point(784, 70);
            this._rightPanel.Name = "_rightPanel";
            this._rightPanel.Size = new System.Drawing.Size(287, 621);
            this._rightPanel.TabIndex = 3;
            // 
            // _commentPanel
            // 
            this._commentPanel.AutoScroll = true;
            this._commentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._commentPanel.Location = new System.Drawing.Point(0, 400);
            this._commentPanel.Name = "_commentPanel";
            this._commentPanel.Size = new System.Drawing.Size(287, 221);
            this._commentPanel.TabIndex = 4;
            // 
            // _movieHdrPanel
            // 
            this._movieHdrPanel.Controls.Add(this._movieTitle);
            this._movieHdrPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._movieHdrPanel.Location = new System.Drawing.Point(0, 346);
            this._movieHdrPanel.Name = "_movieHdrPanel";
            this._movieHdrPanel.Size = new System.Drawing.Size(287, 54);
            this._movieHdrPanel.TabIndex = 5;
            // 
            // _movieTitle
            // 
            this._movieTitle.AutoSize = true;
            this._movieTitle.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this._movieTitle.Location = new System.Drawing.Point(11, 8);
            this._movieTitle.Name = "_movieTitle";
            this._movieTitle.Size = new System.Drawing.Size(70, 12);
            this._movieTitle.TabIndex = 0;
            this._movieTitle.Text = "動画タイトル";
            // 
            // _playerPanel
            // 
            this._playerPanel.BackColor = System.Drawing.Color.White;
            this._playerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._playerPanel.Location = new System.Drawing.Point(0, 0);
            this._playerPanel.Name = "_playerPanel";
            this._playerPanel.Size = new System.Drawing.Size(287, 346);
            this._playerPanel.TabIndex = 3;
            // 
            // _leftPanel
            // 
            this._leftPanel.Controls.Add(this._resultPanel);
            this._leftPanel.Controls.Add(this._hdrPanel);
            this._leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this._leftPanel.Location = new System.Drawing.Point(0, 70);
            this._leftPanel.Name = "_leftPanel";
            this._leftPanel.Size = new System.Drawing.Size(781, 621);
            this._leftPanel.TabIndex = 4;
            // 
            // _hdrPanel
            // 
            this._hdrPanel.BackColor = System.Drawing.Color.White;
            this._hdrPanel.Controls.Add(this._forwardBtn);
            this._hdrPanel.Controls.Add(this._backBtn);
            this._hdrPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._hdrPanel.Location = new System.Drawing.Point(0, 0);
            this._hdrPanel.Name = "_hdrPanel";
            this._hdrPanel.Size = new System.Drawing.Size(781, 42);
            this._hdrPanel.TabIndex = 2;
            // 
            // _forwardBtn
            // 
            this._forwardBtn.Image = global::YouTubeViewer.Properties.Resources.forward_32x32;
            this._forwardBtn.Location = new System.Drawing.Point(54, 3);
            this._forwardBtn.Name = "_forwardBtn";
            this._forwardBtn.Size = new System.Drawing.Size(43, 37);
            this._forwardBtn.TabIndex = 3;
            this._forwardBtn.UseVisualStyleBackColor = true;
            this._forwardBtn.Click += new System.EventHandler(this._forwardBtn_Click);
            // 
            // _backBtn
            // 
            this._backBtn.Image = global::YouTubeViewer.Properties.Resources.back_32x32;
            this._backBtn.Location = new System.Drawing.Point(5, 3);
            this._backBtn.Name = "_backBtn";
            this._backBtn.Size = new System.Drawing.Size(43, 37);
            this._backBtn.TabIndex = 2;
            this._backBtn.UseVisualStyleBackColor = true;
            this._backBtn.Click += new System.EventHandler(this._backBtn_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1071, 713);
            this.Controls.Add(this._rightPanel);
            this.Controls.Add(this._splitter);
            this.Controls.Add(this._leftPanel);
            this.Controls.Add(this._statusStrip);
            this.Controls.Add(this._searchPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "YouTubeViewer";
            this._searchPanel.ResumeLayout(false);
            this._searchPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._logo)).EndInit();
            this._statusStrip.ResumeLayout(false);
            this._statusStrip.PerformLayout();
            this._rightPanel.ResumeLayout(false);
            this._movieHdrPanel.ResumeLayout(false);
            this._movieHdrPanel.PerformLayout();
            this._leftPanel.ResumeLayout(false);
            this._hdrPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel _searchPanel;
        private System.Windows.Forms.TextBox searchWord;
        private System.Windows.Forms.Button _searchBtn;
        private System.Windows.Forms.Panel _resultPanel;
        private System.Windows.Forms.StatusStrip _statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel _status;
        private System.Windows.Forms.Splitter _splitter;
        private System.Windows.Forms.Panel _rightPanel;
        private System.Windows.Forms.Button _backBtn;
        private System.Windows.Forms.Button _forwardBtn;
        private System.Windows.Forms.Panel _leftPanel;
        private System.Windows.Forms.Panel _hdrPanel;
        private System.Windows.Forms.Panel _playerPanel;
        private System.Windows.Forms.Panel _commentPanel;
        private System.Windows.Forms.Panel _movieHdrPanel;
        private System.Windows.Forms.Label _movieTitle;
        private System.Windows.Forms.PictureBox _logo;
        private System.Windows.Forms.LinkLabel _featured;
        private System.Windows.Forms.LinkLabel _recent;
        private System.Windows.Forms.LinkLabel _manyComments;
    }
}
