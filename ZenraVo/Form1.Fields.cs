/*
 * Declares the main form's state and builds the form in its constructor. One player object plays
 * the open file. Mark positions, their marker labels and their selection flags are kept in
 * parallel lists indexed alike. Two DataViews feed the mark list and file list grids. Seek bars
 * draw over picture boxes and labels the designer creates, so InitializeComponent must run before
 * anything else. The remaining fields hold the zoom window, bitmaps, progress dialogs and
 * background threads shared by the other parts of Form1, plus the window layout written to
 * Params.conf on release.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using AudioPlayer;
using Graphic;
using Utility;

namespace ZenraVo
{
	/// <summary>
	/// メインフォームクラス(フィールドとコンストラクタ)
	/// </summary>
	public partial class Form1 : Form
	{
		#region ========== 定数 ==========
		/// <summary>フォントサイズの基準となる解像度(dpi)</summary>
		private const int BASE_DPI = 96;
		/// <summary>1フレーム(1秒75フレーム)の長さ(ミリ秒)</summary>
		private const double LENGTH_ONE_FRAME = 1000.0 / 75;
		#endregion

		#region ========== フィールド ==========
		/// <summary>
		/// Created with this form's window handle; every file operation goes through it.
		/// </summary>
		private EVTARELPlayer player;
		private DDJUtility.Config config;
		/// <summary>
		/// Set to SHOWING_OPEN_FILE_DIALOG while the open dialog is up, so the rewind and forward
		/// mouse-up handlers can ignore a click that closes the dialog.
		/// </summary>
		private Status state = Status.NONE;

		// マークポイント(ミリ秒、-1は削除済み)とマーカー
		private List<long> markPoint;
		/// <summary>
		/// Cleared together with the marks whenever a file is closed.
		/// </summary>
		private long[] oldMarkPoint;
		/// <summary>
		/// One label per entry of markPoint at the same index. The labels live on
		/// splitContainer3.Panel2, and CloseFile removes and disposes them.
		/// </summary>
		private List<Label> marker;
		/// <summary>
		/// Parallel to marker. Passed to seekBar_mixedLR as an array alongside the mark positions.
		/// </summary>
		private List<bool> markerSelected;
		/// <summary>
		/// Result of LoadMarkPoint for the open file. It decides whether division at the cursor is
		/// enabled, so it must be set before SetOpenedControlsEnabled(true).
		/// </summary>
		private bool loadMarkPointSucceeded;
		private bool allowMarkerMove;
		private Point marker_mouseDownedPoint;
		private Point[] markerTagStartPoint;
		private Point[] markerTagEndPoint;
		private Point[] selectedMarkerTagStartPoint;
		private Point[] selectedMarkerTagEndPoint;
		private Font font_marker;

		// データビュー
		private DataView dataViewFileList;
		/// <summary>
		/// Backed by a table with columns ID, time text and a blank column. ID is the 1-based index
		/// into markPoint; the cell-edit handler subtracts 1 from it.
		/// </summary>
		private DataView dataViewMarkPoint;

		// シークバー
		private MixedLRSeekBar seekBar_mixedLR;
		private WaveSeekBar seekBar_L;
		private WaveSeekBar seekBar_R;
		private RangeSeekBar seekBar_expandingRange;
		private VolumeSeekBar seekBar_volume;
		/// <summary>
		/// Start of the L/R zoom window in ms, set by UpdateBitmapWindow.
		/// </summary>
		private long seekBar_L_startPos;
		/// <summary>
		/// End of the zoom window: start plus window length.
		/// </summary>
		private long seekBar_L_endPos;
		/// <summary>
		/// Window length: file duration divided by magnification, with integer division.
		/// </summary>
		private long seekBar_L_duration;
		/// <summary>
		/// Zoom factor of the L/R seek bars. It starts at 1 and CloseFile resets it to 1 along with
		/// the "x1" label.
		/// </summary>
		private int magnification = 1;
		private long pictureBox_L_baseTime;
		private Point pictureBox_L_mouseDownPoint;
		private long pictureBox_R_baseTime;
		private Point pictureBox_R_mouseDownPoint;
		private Point contextMenuStrip_L_openedPoint;
		/// <summary>
		/// Volume from before mute. ReleaseResources saves it instead of the player's volume while
		/// the volume bar is disabled.
		/// </summary>
		private float oldVolume;
		/// <summary>
		/// Player status from before a rewind or forward. RUNNING resumes playback on release; any
		/// other status pauses.
		/// </summary>
		private PlayerStatus previousStatusOnRewind;

		// ビットマップ
		private Bitmap bitmap_mixedLR;
		/// <summary>
		/// Waveform image for the L seek bar. CloseFile disposes it after detaching it from the
		/// seek bar.
		/// </summary>
		private Bitmap bitmap_L;
		private Bitmap bitmap_R;
		private Bitmap bitmap_marker;
		private Bitmap bitmap_selectedMarker;
		private Bitmap bitmap_playIcon;
		private Bitmap bitmap_pauseIcon;
		private Bitmap bitmap_peakLevelMeter;

		// ラベルボタン
		private LabelButton labelButton_open;
		private LabelButton labelButton_save;
		private LabelButton labelButton_saveAs;
		private LabelButton labelButton_mark;
		private LabelButton labelButton_deleteMark;
		private LabelButton labelButton_divide;
		private LabelButton labelButton_combine;
		private LabelButton labelButton_delete;
		private LabelButton labelButton_rewind;
		private LabelButton labelButton_forward;
		private LabelButton labelButton_stop;
		private LabelButton labelButton_pause;
		private LabelButton labelButton_play;
		private MuteButton labelButton_mute;
		private LabelButton labelButton_reduce;
		private LabelButton labelButton_enlarge;

		// 保存・分割・結合・インポートの進捗とその後の処理
		private DDJProgressDlg.ProgressDlg prgrsDlg;
		/// <summary>
		/// Used only by ImportOldMark; prgrsDlg serves save, divide and combine.
		/// </summary>
		private DDJProgressDlg.ProgressDlg importPrgrsDlg;
		/// <summary>
		/// Exists only while ImportOldMark runs and is disposed and set to null when its dialog
		/// closes.
		/// </summary>
		private EDLMarkEditor.EDLMarkImporter markImporter;
		/// <summary>
		/// Flags of ProgressCallbackOperationType combined with OR, e.g. SAVE | CLOSE. It is reset
		/// to 0 when a job fails to start.
		/// </summary>
		private int progressCallbackOperationType;
		/// <summary>
		/// Cleared while an import starts and set again if it fails to start.
		/// </summary>
		private bool acceptingWindowMessage;
		/// <summary>
		/// Given to the player with SetProtection when a decoded protected file is opened; -1 until
		/// set.
		/// </summary>
		private int m_passcode = -1;

		// 自動オープン・クローズ・終了のスレッド
		private Thread autoOpenProc;
		private bool autoOpenAbort;
		/// <summary>
		/// File to open once a save finishes with OPENAS. Open(string) sets it before saving, and
		/// Save sets it for Save As.
		/// </summary>
		private string autoOpenFilename;
		private Thread autoCloseProc;
		private bool autoCloseAbort;
		private Thread autoExitProc;

		// ウィンドウとスプリッタの状態(Params.confに保存する)
		private Point lastFormLoc;
		private Size lastFormSize;
		private int lastSplitterDistance0;
		private int lastSplitterDistance1;
		private int lastSplitterDistance2;
		/// <summary>
		/// Kept as a float, unlike the three int splitter distances; saved as SplitterDistance3.
		/// </summary>
		private float lastSplitterDistance3;
		#endregion

		#region ========== コンストラクタ ==========
		public Form1()
		{
			// Must come first: the player needs the window handle, and the seek bars wrap designer
			// controls.
			InitializeComponent();

			// プレイヤー
			player = new EVTARELPlayer(Handle.ToInt32());

			// マークポイント・マーカー
			markPoint = new List<long>();
			// markPoint, marker and markerSelected start empty and are filled in step when a
			// file's marks load.
			marker = new List<Label>();
			markerSelected = new List<bool>();

			// マークリスト
			DataTable markPointTable = new DataTable();
			markPointTable.Columns.Add("ID", typeof(int));
			markPointTable.Columns.Add("Time(H:M:S.F)", typeof(string));
			markPointTable.Columns.Add(" ", typeof(string));
			dataViewMarkPoint = new DataView(markPointTable);
			// Passed -1 widths; UpdateDataViewFileList passes real widths when it wants to keep
			// them.
			AttatchDataGridViewMarkPoint(-1, -1);

			// ファイルリスト
			DataTable fileListTable = new DataTable();
			fileListTable.Columns.Add("FileName", typeof(string));
			fileListTable.Columns.Add("RecordedTime", typeof(string));
			fileListTable.Columns.Add("Size(MB)", typeof(double));
			fileListTable.Columns.Add(" ", typeof(string));
			dataViewFileList = new DataView(fileListTable);
			// Same as the mark list: no column widths are carried over at construction.
			AttatchDataGridViewFileList(-1, -1, -1);

			// ビットマップ
			bitmap_marker = (Bitmap)imageList_marker.Images[0];
			// Images 0 and 1 of imageList_marker serve as the normal and selected marker.
			bitmap_selectedMarker = (Bitmap)imageList_marker.Images[1];
			bitmap_playIcon = (Bitmap)imageList_icon.Images[1];
			bitmap_pauseIcon = (Bitmap)imageList_icon.Images[2];
			// 再生していない時のピークレベルメーター(レベル0)
			using (PeakLevelMeterBitmapGen meterGen = new PeakLevelMeterBitmapGen(16, 200))
			{
				// A clone is kept because the generator is disposed at the end of the using block.
				bitmap_peakLevelMeter = (Bitmap)meterGen.GetBitmap().Clone();
			}

			// シークバー
			seekBar_mixedLR = new MixedLRSeekBar(pictureBox_mixedLR, 0, bitmap_marker, bitmap_selectedMarker);
			seekBar_L = new WaveSeekBar(pictureBox_L, 0);
			seekBar_R = new WaveSeekBar(pictureBox_R, 0);
			seekBar_expandingRange = new RangeSeekBar(label_expandingRange, 0);
			seekBar_volume = new VolumeSeekBar(label_volume, (Bitmap)imageList_volumeBar.Images[0]);

			InitControlColor();
			InitFont();
			InitLabelButton();
			InitControlLayout();
			LoadLogoBitmap();
			AnalyzeMarkerTagBitmap();
			// Comes last, so every control that needs an open file starts disabled;
			// loadMarkPointSucceeded is still false here.
			SetOpenedControlsEnabled(false);
		}
		#endregion

		// 保存・分割・結合で書き戻す保護ファイル
		/// <summary>開いている保護ファイル(.was/.mps)の名前。保護されていなければnull</summary>
		private string protectedFilename;
	}
}
