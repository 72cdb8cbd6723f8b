/*
 * Modal dialog that reads a numeric passcode. OK closes the dialog only after parsing succeeds,
 * and callers then read the value through getPasscode. Cancel and Escape close it with
 * DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace ZenraVo
{
	/// <summary>
	/// 保護ファイル(.was/.mps)のパスコード入力ダイアログ。
	/// OK は数字だけの入力で閉じ、空や数字以外はダイアログ上にメッセージを出して閉じない。
	/// </summary>
	public class PasscodeWindow : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox_passcode;
		private System.Windows.Forms.Label label_error;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// A failed TryParse resets this to 0.
		/// </summary>
		private int m_passcode;

		public PasscodeWindow()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.textBox_passcode = new System.Windows.Forms.TextBox();
			this.label_error = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(24, 16);
			this.label1.Name = "label1";
			this.label1.Text = "Passcode";
			// 
			// textBox_passcode
			// 
			this.textBox_passcode.Location = new System.Drawing.Point(24, 36);
			this.textBox_passcode.Name = "textBox_passcode";
			this.textBox_passcode.Size = new System.Drawing.Size(232, 21);
			this.textBox_passcode.TabIndex = 0;
			// 
			// label_error
			// 
			this.label_error.AutoSize = true;
			this.label_error.ForeColor = System.Drawing.Color.Red;
			this.label_error.Location = new System.Drawing.Point(24, 62);
			this.label_error.Name = "label_error";
			this.label_error.Text = "";
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(100, 86);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(181, 86);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			// 
			// PasscodeWindow
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(280, 120);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBox_passcode);
			this.Controls.Add(this.label_error);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PasscodeWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DMP Mark Editor";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public int getPasscode()
		{
			return m_passcode;
		}

		private void buttonOK_Click(object sender, System.EventArgs e) {
			// 数字のみ(符号・空白なし)で int に収まるものだけ受け付ける
			if(!int.TryParse(textBox_passcode.Text, NumberStyles.None, CultureInfo.InvariantCulture, out m_passcode)) {
				// The message stays visible until the dialog closes, including while the user
				// corrects the input.
				label_error.Text = "Enter the passcode in numbers.";
				textBox_passcode.Focus();
				return;
			}
			// Setting DialogResult closes the modal form. buttonOK has no DialogResult of its own,
			// so invalid input keeps the dialog open.
			DialogResult = DialogResult.OK;
		}
	}
}
