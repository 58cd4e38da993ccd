using System.Windows.Forms;

using Google.GData.YouTube;
using System.Drawing;
namespace YouTubeViewer {
    partial class RelatedControl {
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region コンポーネント デザイナで生成されたコード
        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {

            this.SuspendLayout();
            // 
            // RelatedControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "RelatedControl";
            this.Size = new System.Drawing.Size(236, 130);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
