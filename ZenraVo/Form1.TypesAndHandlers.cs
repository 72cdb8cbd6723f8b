/*
 * Part of the main form: it declares delegate types for progress, bitmap, search and
 * control-enabling callbacks, and event handlers that forward UI input to form methods defined
 * elsewhere in the class. Splitter handlers save each splitter's latest position into
 * lastSplitterDistance fields. Key handlers on the lists, the text box, the splitters and a dummy
 * button all funnel into ShortCutKey. The rewind and forward handlers check the dialog state, the
 * mouse button and the player status before acting. Dispose releases form resources before base
 * disposal, and the enums below name marker controls, progress sources, searcher notifications,
 * bitmap update modes and drag states.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using AudioDeviceIO;
using AudioPlayer;
using Graphic;
using Utility;
using EDLMarkEditor;
using DDJUtility;
using DDJString;
using FileSearcher;

namespace ZenraVo
{
	/// <summary>
	/// メインフォームクラス
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{
		#region ========== デリゲート型定義 ==========
		#region --- デリゲート型 ---
		/// <summary>フォーム終了通知デリゲート型</summary>
		private delegate void ExitDelegate();
		
		/// <summary>
		/// フォームクローズ通知デリゲート型
		/// </summary>
		/// <returns>true:異常終了, false:正常終了</returns>
		private delegate bool CloseDelegate();
		
		/// <summary>
		/// Openダイアログを開く
		/// </summary>
		/// <returns>true:異常終了, false:正常終了</returns>
		private delegate bool OpenDelegate();
		
		/// <summary>
		/// Openasダイアログを開く
		/// </summary>
		/// <param name="_filename">ファイル名</param>
		/// <returns>true:異常終了, false:正常終了</returns>
		private delegate bool OpenAsDelegate(string _filename);
		
		/// <summary>プログレスバー終了通知デリゲート型</summary>
		private delegate void CloseProgress();
		
		/// <summary>プログレスバー更新通知デリゲート型</summary>
		/// <param name="_percentage">進捗(％)</param>
		/// <param name="_isFinish">true:処理終了</param>
		private delegate void ProgressCallback(int _percentage, bool _isFinish);
		
		/// <summary>波形イメージ作成の進捗状況(％)を更新するデリゲート型</summary>
		/// <param name="_gen">波形イメージ作成クラスのインスタンス</param>
		/// <param name="_isFinish">true:処理終了</param>
		private delegate void CreateBitmapCallback(Graphic.WaveDataBitmapGen _gen, bool _isFinish);

		/// <summary>
		/// Same parameters as CreateBitmapCallback: a bitmap generator and a finished flag.
		/// </summary>
		private delegate void DrawBitmapCallback(Graphic.WaveDataBitmapGen _gen, bool _isFinish);

		private delegate void SearcherCallback();

		/// <summary>ファイル検索中に操作を制限するデリゲート型</summary>
		private delegate void UpdateDeleteUIEnabledDelegate();
		
		private delegate void SetButtonSaveEnabled(bool _enabled);
		private delegate void SetMenuSaveEnabled(bool _enabled);
		private delegate void SetButtonCombineEnabled(bool _enabled);
		private delegate void SetMenuCombineEnabled(bool _enabled);
		private delegate void SetLabelEnlargeEnabled(bool _enabled);
		private delegate void SetProgressNowValue(int _value);
		private delegate void SetProgressNewText(string _text);
		/// <summary>
		/// Carries the new data source together with widths for three columns, so the data and the
		/// layout are applied in one call.
		/// </summary>
		private delegate void SetDataGridViewFileListDataSource(object _dataSource, int _width0, int _width1, int _width2);
		private delegate void SetDataGridViewFileListFirstDisplayedScrollingRowIndex(int _idx);
		private delegate void SetDataGridViewFileListCellSelected(DataGridViewCell _cell, bool _selected);
		#endregion
		#endregion
		#region ========== メソッド ==========
		/// <summary>
		/// スプリッタ２移動
		/// </summary>
		private void splitContainer1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			// The cast assumes this handler is attached only to a SplitContainer; it keeps the
			// latest distance for later use.
			SplitContainer c = (SplitContainer)sender;
			lastSplitterDistance0 = c.SplitterDistance;
		}
		/// <summary>
		/// スプリッタ３移動
		/// </summary>
		private void splitContainer2_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			SplitContainer c = (SplitContainer)sender;
			lastSplitterDistance1 = c.SplitterDistance;
		}
		/// <summary>
		/// スプリッタ４移動
		/// </summary>
		private void splitContainer3_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			SplitContainer c = (SplitContainer)sender;
			lastSplitterDistance2 = c.SplitterDistance;
		}
		/// <summary>
		/// スプリッタ５表示/mixedLRビットマップ表示領域リサイズ
		/// </summary>
		private void splitContainer4_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			// For single-channel audio the ratio is left untouched, so lastSplitterDistance3 keeps
			// the value from the last multi-channel file.
			if (player.GetChannels() != 1)
			{
				SplitContainer c = (SplitContainer)sender;
				// Copying into a float makes the division below floating point; with two ints it
				// would truncate to 0 whenever the splitter sits above the bottom edge. For
				// example, distance 150 in a container 400 pixels high stores 0.375.
				float dist = c.SplitterDistance;
				lastSplitterDistance3 = (dist / c.Height);
			}
		}
		/// <summary>
		/// マーカー一覧テキストボックスキー
		/// </summary>
		private void dataGridView_markPoint_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			// Routing preview key events from each focusable control to ShortCutKey lets shortcuts
			// work wherever focus is.
			ShortCutKey(e);
		}
		/// <summary>
		/// ディレクトリ名テキストボックスキー
		/// </summary>
		private void textBox_directoryName_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			ShortCutKey(e);
		}
		/// <summary>
		/// ファイル一覧テキストボックスキー
		/// </summary>
		private void dataGridView_fileList_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			ShortCutKey(e);
		}
		/// <summary>
		/// ダミーボタンキー
		/// </summary>
		private void button_dummy_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			ShortCutKey(e);
		}
		/// <summary>
		/// ファイル一覧上キー押下
		/// </summary>
		private void dataGridView_fileList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Unlike the preview handlers, this passes the KeyEventArgs from the KeyDown event.
			ShortCutKey(e);
		}
		/// <summary>
		/// スプリッタ２上キー押下
		/// </summary>
		private void splitContainer1_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			ShortCutKey(e);
		}
		/// <summary>
		/// スプリッタ３上キー押下
		/// </summary>
		private void splitContainer2_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			ShortCutKey(e);
		}
		/// <summary>
		/// スプリッタ４上キー押下
		/// </summary>
		private void splitContainer3_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			ShortCutKey(e);
		}
		/// <summary>
		/// スプリッタ５上キー押下
		/// </summary>
		private void splitContainer4_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			ShortCutKey(e);
		}
		/// <summary>
		/// フォーム表示時
		/// </summary>
		private void Form1_Shown(object sender, System.EventArgs e)
		{
			// The flag is raised only once the form has first been shown; SetDummyFocus then runs,
			// and the dummy button's own preview handler also routes keys to ShortCutKey.
			acceptingWindowMessage = true;
			SetDummyFocus();
		}
		/// <summary>
		/// コンテキストメニュー「削除」クリック
		/// </summary>
		private void deleteToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Delete();
		}
		/// <summary>
		/// ラベル「削除」クリック
		/// </summary>
		private void label_delete_Click(object sender, System.EventArgs e)
		{
			// The label calls SetDummyFocus before Delete, while the context-menu handler above
			// calls Delete alone.
			SetDummyFocus();
			Delete();
		}
		/// <summary>
		/// ファイル一覧の選択行変更
		/// </summary>
		private void dataGridView_fileList_SelectionChanged(object sender, System.EventArgs e)
		{
			// Each selection change recomputes whether the delete controls are enabled.
			UpdateDeleteUIEnabledOnOtherThread();
		}
		/// <summary>
		/// ラベル「rewind」ボタンダウン
		/// </summary>
		private void label_rewind_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Presses are ignored while the open-file dialog is showing. Otherwise SetDummyFocus
			// runs for any button, but only a left press on a non-VBR file in PAUSED or RUNNING
			// state rewinds; STOPPED does nothing here.
			if (state != Status.SHOWING_OPEN_FILE_DIALOG)
			{
				SetDummyFocus();
				if (e.Button == MouseButtons.Left)
				{
					if (player.IsVbr() == false)
					{
						PlayerStatus ps = player.GetStatus();
						if (ps == PlayerStatus.PAUSED ||
							ps == PlayerStatus.RUNNING)
						{
							// Records the status before rewinding; the forward handler writes the
							// same field.
							previousStatusOnRewind = ps;
							Rewind();
						}
					}
				}
			}
		}
		/// <summary>
		/// ラベル「forward」ボタンダウン
		/// </summary>
		private void label_forward_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (state != Status.SHOWING_OPEN_FILE_DIALOG)
			{
				SetDummyFocus();
				if (e.Button == MouseButtons.Left)
				{
					// Unlike rewind, forward has no VBR check and also accepts STOPPED. It stores
					// the status in the same previousStatusOnRewind field.
					PlayerStatus ps = player.GetStatus();
					switch (ps)
					{
						case PlayerStatus.STOPPED:
						case PlayerStatus.PAUSED:
						case PlayerStatus.RUNNING:
							previousStatusOnRewind = ps;
							Forward();
							break;
					}
				}
			}
		}
		/// <summary>
		/// E6/IMPORT OLD MARK...クリック
		/// </summary>
		private void importOldMarkToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			ImportOldMark();
		}
		/// <summary>
		/// G3/OUR WEB SITE...
		/// </summary>
		private void ourWebSiteToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// Opens the fixed web address through the shell's default handler.
			System.Diagnostics.Process.Start("http://www.vendor.example/");
		}
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// When disposing is true, ReleaseResources runs inside try so that base.Dispose still
			// runs in finally even if it throws. When it is false, only the base class is
			// disposed.
			if (disposing)
			{
				try
				{
					#region ========== ここでリソースを解放 ==========
					ReleaseResources();
					#endregion
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		#endregion
	}

	#region ========== 列挙型定義 ==========
	/// <summary>
	/// マーカーを操作するのに使う
	/// コントロールの表示/非表示を切り替える際にも使う
	/// </summary>
	public enum ControlType
	{
		NONE,
		AddMarker,
		DeleteMarker,
		Divide,
		DivideOnMarkPoint,
		DivideOnCursor,
		Save,
		SaveMenu,
		SaveButton,
		Combine,
		CombineMenu,
		CombineButton,
	}

	/// <summary>
	/// どの処理のコールバックメソッドからプログレスバー更新メソッドを呼んでいるか識別するのに使う
	/// </summary>
	public enum ProgressCallbackOperationType
	{
		/// <summary>
		/// Each value is a distinct bit and NONE is zero, so values can be combined with bitwise OR
		/// and tested with masks.
		/// </summary>
		OPEN = 0x01,
		OPENAS = 0x02,
		CLOSE = 0x04,
		SAVE = 0x08,
		DIVIDE = 0x10,
		COMBINE = 0x20,
		EXIT = 0x40,
		NONE = 0x00,
	}

	/// <summary>
	/// ファイル検索クラスから呼ばれた際、何の通知か区別するのに使う
	/// </summary>
	public enum SearcherCallbackOperationType
	{
		NORMAL,
		DELETE,
	}

	/// <summary>
	/// マーカーをドラッグ中に波形ビットマップを更新する方法を切り替えるのに使う
	/// </summary>
	public enum UpdateBitmapOperationType
	{
		LeftEdge,
		Center,
	}

	/// <summary>
	/// ドラッグ操作対象（傾向）を保持するのに使う
	/// </summary>
	public enum Status
	{
		NONE,
		MOVING_CURSOR_MIXEDLR,
		MOVING_CURSOR_L,
		MOVING_CURSOR_R,
		/// <summary>
		/// The rewind and forward handlers ignore mouse presses while the state holds this value.
		/// </summary>
		SHOWING_OPEN_FILE_DIALOG,
	}
	#endregion
}
