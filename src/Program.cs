/*
 * Enables visual styles and GDI text rendering, then runs MainForm until it closes.
 */
using System;
using System.Windows.Forms;

namespace YouTubeViewer {
	static class Program {
		/// <summary>
		/// アプリケーションのメインエントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main() {
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}
}
