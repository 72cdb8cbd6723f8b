/*
 * Holds the main window's saved layout and playback settings: window state, position and size,
 * four splitter positions, a directory name, a volume and column widths for the marker and file
 * lists. Public static DEFAULT_ fields give starting values. Each instance field starts at a
 * matching value and is read and written through plain properties with no checks. Dispose does no
 * work of its own; a subclass can override Dispose(bool) to release anything it adds.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ZenraVo
{
	/// <summary>
	/// 設定値保持クラス
	/// </summary>
	public class ConfigData : IDisposable
	{
		/// <summary>起動時のウィンドウ座標x初期値</summary>
		public static int DEFAULT_LOCATION_X = 0;
		
		/// <summary>起動時のウィンドウ座標y初期値</summary>
		public static int DEFAULT_LOCATION_Y = 0;
		
		/// <summary>起動時のウィンドウサイズw初期値</summary>
		public static int DEFAULT_SIZE_W = 875;
		
		/// <summary>起動時のウィンドウサイズh初期値</summary>
		public static int DEFAULT_SIZE_H = 596;
		
		/// <summary>スプリッタ２初期値</summary>
		public static int DEFAULT_SPLITTER_DISTANCE_0 = 176;
		
		/// <summary>スプリッタ３初期値</summary>
		public static int DEFAULT_SPLITTER_DISTANCE_1 = 192;
		
		/// <summary>スプリッタ４初期値</summary>
		public static int DEFAULT_SPLITTER_DISTANCE_2 = 67;

		/// <summary>スプリッタ５初期値</summary>
		public static float DEFAULT_SPLITTER_DISTANCE_3 = 0.45578232f;
		
		/// <summary>volume値初期値</summary>
		public static float DEFAULT_VOLUME = 0.5f;
		
		/// <summary>マーカー一覧テキストボックス１列目の幅初期値</summary>
		public static int DEFAULT_MARKPOINT_WIDTH = -1;
		
		/// <summary>ファイル一覧テキストボックス１列目の幅初期値</summary>
		public static int DEFAULT_FILELIST_WIDTH = -1;
		
		private FormWindowState mainWndState = FormWindowState.Normal;
		/// <summary>
		/// Initializers from here through splitterDistance2, and the column widths below, repeat
		/// the DEFAULT_ numbers as literals rather than reading the static fields. Changing a
		/// DEFAULT_ value, in source or at run time, therefore leaves these starting values
		/// unchanged; only splitterDistance3 and volume take theirs from the static fields.
		/// </summary>
		private Point mainWndLocation = new Point(0, 0);
		private Size mainWndSize = new Size(875, 596);
		private int splitterDistance0 = 176;
		private int splitterDistance1 = 192;
		private int splitterDistance2 = 67;
		/// <summary>
		/// Held as a float, unlike the three int splitter distances above.
		/// </summary>
		private float splitterDistance3 = DEFAULT_SPLITTER_DISTANCE_3;
		/// <summary>
		/// Starts empty rather than null, so string members can be called on it unless a caller
		/// stores null through DirectoryName.
		/// </summary>
		private string directoryName = string.Empty;
		/// <summary>
		/// The Volume setter applies no range check, so any float a caller passes is stored as is.
		/// </summary>
		private float volume = DEFAULT_VOLUME;
		/// <summary>
		/// Every list column width starts at -1, and each width property stores whatever value it
		/// is given.
		/// </summary>
		private int markPointWidth0 = -1;
		private int markPointWidth1 = -1;
		private int fileListWidth0 = -1;
		private int fileListWidth1 = -1;
		private int fileListWidth2 = -1;
		
		/// <summary>
		/// ウィンドウ状態
		/// </summary>
		public FormWindowState MainWndState
		{
			get
			{
				return mainWndState;
			}
			set
			{
				if (value == FormWindowState.Normal)
				{
					mainWndState = FormWindowState.Normal;
				}
				else
				{
					mainWndState = FormWindowState.Normal;
				}
			}
		}
		
		/// <summary>
		/// ウィンドウ位置
		/// </summary>
		public Point MainWndLocation
		{
			get
			{
				return mainWndLocation;
			}
			set
			{
				mainWndLocation = value;
			}
		}
		
		/// <summary>
		/// ウィンドウサイズ
		/// </summary>
		public Size MainWndSize
		{
			get
			{
				return mainWndSize;
			}
			set
			{
				mainWndSize = value;
			}
		}
		
		/// <summary>
		/// スプリッタ２
		/// </summary>
		public int SplitterDistance0
		{
			get
			{
				return splitterDistance0;
			}
			set
			{
				splitterDistance0 = value;
			}
		}
		
		/// <summary>
		/// スプリッタ３
		/// </summary>
		public int SplitterDistance1
		{
			get
			{
				return splitterDistance1;
			}
			set
			{
				splitterDistance1 = value;
			}
		}
		
		/// <summary>
		/// スプリッタ４
		/// </summary>
		public int SplitterDistance2
		{
			get
			{
				return splitterDistance2;
			}
			set
			{
				splitterDistance2 = value;
			}
		}

		/// <summary>
		/// スプリッタ５
		/// </summary>
		public float SplitterDistance3
		{
			get
			{
				return splitterDistance3;
			}
			set
			{
				splitterDistance3 = value;
			}
		}
		
		/// <summary>
		/// ディレクトリ名
		/// </summary>
		public string DirectoryName
		{
			get
			{
				return directoryName;
			}
			set
			{
				directoryName = value;
			}
		}
		
		/// <summary>
		/// 音量
		/// </summary>
		public float Volume
		{
			get
			{
				return volume;
			}
			set
			{
				volume = value;
			}
		}
		
		/// <summary>
		/// マーカー一覧テキストボックスの１列目の幅
		/// </summary>
		public int MarkPointWidth0
		{
			get
			{
				return markPointWidth0;
			}
			set
			{
				markPointWidth0 = value;
			}
		}
		
		/// <summary>
		/// マーカー一覧テキストボックスの２列目の幅
		/// </summary>
		public int MarkPointWidth1
		{
			get
			{
				return markPointWidth1;
			}
			set
			{
				markPointWidth1 = value;
			}
		}
		
		/// <summary>
		/// ファイル一覧テキストボックスの１列目の幅
		/// </summary>
		public int FileListWidth0
		{
			get
			{
				return fileListWidth0;
			}
			set
			{
				fileListWidth0 = value;
			}
		}
		
		/// <summary>
		/// ファイル一覧テキストボックスの２列目の幅
		/// </summary>
		public int FileListWidth1
		{
			get
			{
				return fileListWidth1;
			}
			set
			{
				fileListWidth1 = value;
			}
		}
		
		/// <summary>
		/// ファイル一覧テキストボックスの３列目の幅
		/// </summary>
		public int FileListWidth2
		{
			get
			{
				return fileListWidth2;
			}
			set
			{
				fileListWidth2 = value;
			}
		}
		
		/// <summary>
		/// The class owns nothing to release, so this hook is empty; a subclass overrides it to
		/// free its own resources when disposing is true.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}
		
		public void Dispose()
		{
			// Runs the overridable hook with true, then tells the garbage collector to skip
			// finalization for this object.
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
