/*
 * Decodes a protected audio file on a worker thread while a modal dialog shows progress, then
 * checks that the result reads as audio. procStart stores the file, temp folder, mode and passcode
 * in fields, starts ThreadProc and blocks in ShowDialog. The worker copies the file into the temp
 * folder, XORs it into a plain .wav or .mp3 beside the copy, and posts progress to the UI thread
 * through BeginInvoke. DisplayProgress closes the dialog with OK on a value of 100. procStart then
 * joins the worker and returns the result name only if m_errorCode is still NONE.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.IO;
using WaveFileIO;
using Mp3FileIO;

namespace ZenraVo
{
	/// <summary>
	/// Summary description for EncAndProgWindow.
	/// </summary>
	public class EncAndProgWindow : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label label1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Kept for the running worker; procStart itself uses its local reference.
		/// </summary>
		private Thread m_thread;
		private String m_tempLocation;

		public enum ProcType {
			PROCTYPE_DECODE = 0,
			PROCTYPE_ENC = 1
		}
		public enum ErrorCode {
			NONE = 0,
			WRONG_CODE = 1,
			FILEPROC = 2
		}
		private ProcType m_procType;
		private string m_targetFileName;	// protected file name
		private string m_resultFileName;	// decoded/encoded file name
		/// <summary>
		/// Only the low 16 bits matter: DecodeFile splits them into a high and a low key byte.
		/// </summary>
		private int m_passcode;
		/// <summary>
		/// Written by the worker and read by procStart only after Join, so the caller sees the
		/// final value.
		/// </summary>
		private ErrorCode m_errorCode;

		/// <summary>
		/// Lets the worker marshal a percentage onto the UI thread with BeginInvoke.
		/// </summary>
		private delegate void	 DisplayProgressDelegate(int val);

		public EncAndProgWindow()
		{
			try {
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();
			}
			catch {
				Dispose();
				throw;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		private void DisposeComponents()
		{
			if(components != null)
				components.Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing) {
				try {
					DisposeComponents();
				}
				finally {
					base.Dispose(true);
				}
			}
			else {
				base.Dispose(false);
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonCancel = new System.Windows.Forms.Button();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(385, 70);
			this.buttonCancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 0;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(36, 46);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(400, 12);
			this.progressBar.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(36, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(58, 15);
			this.label1.TabIndex = 2;
			this.label1.Text = "decoding";
			// 
			// EncAndProgWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(470, 104);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EncAndProgWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DMP Mark Editor";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		public string procStart(string _targetFilename, String _tempLocation, ProcType _type, int _passcode)
		{
			m_targetFileName = _targetFilename;
			m_tempLocation = _tempLocation;
			m_procType = _type;
			m_passcode = _passcode;
			m_errorCode = ErrorCode.NONE;

			Thread thread = new Thread(new ThreadStart(this.ThreadProc));
			// Reading Handle forces the window handle to exist before the worker starts, because
			// BeginInvoke on a form without a handle throws.
			Handle.ToInt32();
			thread.IsBackground = true;
			thread.Start();
			m_thread = thread;
			// On Cancel the worker is not joined; it is a background thread, so it won't keep the
			// process alive, and an empty string is returned.
			if(ShowDialog() != DialogResult.Cancel) {
				// Joining here makes the WRONG_CODE check, which runs after the final progress
				// post, visible before m_errorCode is read.
				thread.Join();
				if(m_errorCode == ErrorCode.NONE) {
					return m_resultFileName;
				}
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Extension match ignores case, so "A.WAS" counts as protected.
		/// </summary>
		public static bool isProtectedFile(String _filename)
		{
			string ext = Path.GetExtension(_filename);
			ext = ext.ToLower();
			if(ext == ".was" || ext == ".mps") {
				return true;
			}
			return false;
		}

		public ErrorCode getErrorCode()
		{
			return m_errorCode;
		}

		private void buttonCancel_Click(object sender, System.EventArgs e) {
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void ThreadProc()
		{
			// PROCTYPE_ENC starts a thread that does nothing, so the dialog stays open until
			// cancelled.
			if(m_procType == ProcType.PROCTYPE_DECODE) {
				DecodeFile();
			}
		}

		/// <summary>
		/// Maps a protected extension to its plain one, or to an empty string for anything else.
		/// </summary>
		private string GetNormalExtension(String protectFilename)
		{
			string ext = Path.GetExtension(protectFilename);
			if(string.Compare(ext, ".was", true) == 0)
				return ".wav";
			if(string.Compare(ext, ".mps", true) == 0)
				return ".mp3";
			return string.Empty;
		}

		private void DecodeFile()
		{
			string tmpFilename = string.Empty;
			string normalFilename = null;

			// 一時ファイルにコピー
			try {
			  // The copy overwrites any file of the same name in the temp folder.
			  tmpFilename = m_tempLocation + "\\" + Path.GetFileName(m_targetFileName);
			  File.Copy(m_targetFileName, tmpFilename, true);
			} catch(Exception e) {
				Debug.WriteLine(e.Message);
				m_resultFileName = string.Empty;
				m_errorCode = ErrorCode.FILEPROC;
				// 失敗でもダイアログは 100 で閉じる
				BeginInvoke(new DisplayProgressDelegate(this.DisplayProgress), new Object[] { 100 });
				return;
			}

			// 保存する拡張子名を取得
			String normalExt = GetNormalExtension(tmpFilename);
			if(normalExt == string.Empty) {
				m_resultFileName = string.Empty;
				m_errorCode = ErrorCode.FILEPROC;
				BeginInvoke(new DisplayProgressDelegate(this.DisplayProgress), new Object[] { 100 });
				return;
			}

			// 平文ファイル名の決定
			normalFilename = m_tempLocation + "\\" + Path.GetFileNameWithoutExtension(tmpFilename) + normalExt;

			try {
				// 保護済みファイルのストリームを開く
				using(FileStream fstrInProtected = new FileStream(tmpFilename, FileMode.Open))
				using(FileStream fstrOutNormal = new FileStream(normalFilename, FileMode.Create, FileAccess.Write)) {
					Object [] paramList;
					const int BUFSIZE_DECODE = 1048576;
					byte [] bufIn = new Byte [BUFSIZE_DECODE];
					byte [] bufOut = new Byte [BUFSIZE_DECODE];
					int readBytes, procBytes;
					long fposLastReadest=fstrInProtected.Length-1;
					int passCode = m_passcode;
					// For passcode 0x1234, high is 0x12 and low is 0x34: bytes at even offsets are
					// XORed with 0x12 and bytes at odd offsets with 0x34.
					byte passCode_high = (byte)(passCode>>8);
					byte passCode_low = (byte)(passCode);

					while(fstrInProtected.Position < fposLastReadest) {
						readBytes = fstrInProtected.Read(bufIn, 0, BUFSIZE_DECODE);
						// The full-buffer path handles bytes in pairs; the buffer size is even, so
						// index procBytes+1 stays in range and each chunk starts on an even file
						// offset.
						if(readBytes == BUFSIZE_DECODE) {
							for(procBytes=0; procBytes<readBytes; procBytes+=2) {
								bufOut[procBytes] = (byte)(bufIn[procBytes] ^ passCode_high);
								bufOut[procBytes+1] = (byte)(bufIn[procBytes+1] ^ passCode_low);
							}
						}
						else {
							// A short final read may be odd-length, so parity is taken per byte
							// instead.
							for(int i=0; i<readBytes; ++i) {
								bufOut[i] = ((i&1) == 0) ? (byte)(bufIn[i] ^ passCode_high) : (byte)(bufIn[i] ^ passCode_low);
							}
						}
						fstrOutNormal.Write(bufOut, 0, readBytes);

						paramList = new Object[1];
						// Example: a 3,000,001-byte file gives fposLastReadest 3,000,000; after
						// the first 1,048,576 bytes this is 34, and the last chunk is clamped to
						// 100.
						paramList[0] = (int)Math.Min(100, (fstrInProtected.Position*100)/fposLastReadest);
						BeginInvoke(new DisplayProgressDelegate(this.DisplayProgress), paramList);
					}
					// 1 バイト以下のファイルはループを通らないので、ここで 100 にする
					if(fposLastReadest < 1)
						BeginInvoke(new DisplayProgressDelegate(this.DisplayProgress), new Object[] { 100 });
					fstrInProtected.Close();
					fstrOutNormal.Close();
				}
				m_resultFileName = normalFilename;

				// Decryption never fails by itself, so a wrong passcode only shows up when the
				// output fails to parse as WAV or MP3.
				if(m_resultFileName != string.Empty)
				{
					if (normalExt.CompareTo(".wav") == 0)
					{
						WaveFileReader waveReader = new WaveFileReader(m_resultFileName);
						if (!waveReader.IsWaveFile())
						{
							m_resultFileName = string.Empty;
							m_errorCode = ErrorCode.WRONG_CODE;
						}
						waveReader.Dispose();
					}
					else if (normalExt.CompareTo(".mp3") == 0)
					{
						Mp3FileReader	mp3Reader = new Mp3FileReader(m_resultFileName);
						if (!mp3Reader.isDecodeSuccess())
						{
							m_resultFileName = string.Empty;
							m_errorCode = ErrorCode.WRONG_CODE;
						}
						mp3Reader.Dispose();
					}
					else
						m_resultFileName = string.Empty;
				}
			}
			catch(Exception e) {
				Debug.WriteLine(e.Message);
				m_errorCode = ErrorCode.FILEPROC;
				BeginInvoke(new DisplayProgressDelegate(this.DisplayProgress), new Object[] { 100 });
				return;
			}
		}


		/// <summary>
		/// Runs on the UI thread. The label gets one, two or three dots below 30, 60 and 90, and
		/// keeps its last text from 90 to 99.
		/// </summary>
		private void DisplayProgress(int val)
		{
			progressBar.Value = val;

			if(val < 30)
				label1.Text = "decoding.";
			else if(val < 60)
				label1.Text = "decoding..";
			else if(val < 90)
				label1.Text = "decoding...";

			if(val == 100) {
				DialogResult = DialogResult.OK;
				Close();
			}
		}
	}
}
