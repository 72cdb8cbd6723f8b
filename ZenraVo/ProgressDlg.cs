/*
 * A fixed-size progress dialog: callers set Message and NowValue within the 0..100 range read from
 * ProgressMin and ProgressMax, and pass the Cancel click handler at construction.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DDJProgressDlg
{
	/// <summary>
	/// 保存・分割・結合・インポート中の進捗ダイアログ。
	/// Cancel ボタンは渡されたハンドラを呼ぶだけで、閉じるのは呼び出し側(完了時の Close)。
	/// </summary>
	public class ProgressDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label label_message;
		private System.Windows.Forms.Button button_cancel;

		public ProgressDlg(string _title, EventHandler _cancelClick)
		{
			InitializeComponent();
			this.Text = _title;
			this.button_cancel.Click += _cancelClick;
		}

		private void InitializeComponent()
		{
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.label_message = new System.Windows.Forms.Label();
			this.button_cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label_message
			// 
			this.label_message.AutoSize = true;
			this.label_message.Location = new System.Drawing.Point(24, 16);
			this.label_message.Name = "label_message";
			this.label_message.Text = "";
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(24, 40);
			this.progressBar.Minimum = 0;
			this.progressBar.Maximum = 100;
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(320, 14);
			// 
			// button_cancel
			// 
			this.button_cancel.Location = new System.Drawing.Point(269, 66);
			this.button_cancel.Name = "button_cancel";
			this.button_cancel.Size = new System.Drawing.Size(75, 23);
			this.button_cancel.Text = "Cancel";
			// 
			// ProgressDlg
			// 
			this.ClientSize = new System.Drawing.Size(368, 100);
			this.Controls.Add(this.label_message);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.button_cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.ControlBox = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public int ProgressMin
		{
			get { return progressBar.Minimum; }
		}

		public int ProgressMax
		{
			get { return progressBar.Maximum; }
		}

		public int NowValue
		{
			// A value outside ProgressMin..ProgressMax makes ProgressBar throw
			// ArgumentOutOfRangeException.
			set { progressBar.Value = value; }
		}

		public string Message
		{
			set { label_message.Text = value; }
		}
	}
}
