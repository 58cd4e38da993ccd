using System.Windows.Forms;
using Google.GData.YouTube;
namespace YouTubeViewer {
    partial class PlayerForm {
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows フォーム デザイナで生成されたコード
        private void InitializeComponent() {
            this._player = new System.Windows.Forms.WebBrowser();
            this._commentPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // _player
            // 
            this._player.Dock = System.Windows.Forms.DockStyle.Top;
            this._player.Location = new System.Drawing.Point(0, 0);
            this._player.MinimumSize = new System.Drawing.Size(20, 20);
            this._player.Name = "_player";
            this._player.ScrollBarsEnabled = false;
            this._player.Size = new System.Drawing.Size(479, 422);
            this._player.TabIndex = 0;
            // 
            // _commentPanel
            // 
            this._commentPanel.AutoScroll = true;
            this._commentPanel.BackColor = System.Drawing.Color.White;
            this._commentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._commentPanel.Location = new System.Drawing.Point(0, 422);
            this._commentPanel.Name = "_commentPanel";
            this._commentPanel.Size = new System.Drawing.Size(479, 345);
            this._commentPanel.TabIndex = 1;
            // 
            // PlayerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(479, 767);
            this.Controls.Add(this._commentPanel);
            this.Controls.Add(this._player);
            this.Name = "PlayerForm";
            this.Text = "PlayerForm";
            this.ResumeLayout(false);

        }

        #endregion

        private WebBrowser _player;
        private Panel _commentPanel;
    }
}
