/*
 * Sets up the player form's appearance and restores its saved state at startup. It applies fixed
 * colors and DPI-scaled Arial fonts to the controls, and wraps each image label in a LabelButton,
 * with most of them disabled at first. It then reads the window, splitter, directory, volume and
 * column settings from Params.conf. InitControlLayout loads the saved ConfigData, applies it, and
 * ends with InitSplitContainer3and4, which works out minimum panel sizes from the current heights
 * before placing the last two splitters. The rest are helpers used later: the
 * hour/minute/second/frame time display, a per-row edge scan of the marker tag bitmaps, text
 * formatting for file size and sample rate, seeking to a mark, and moving focus to a hidden
 * button.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Utility;
using Path = System.IO.Path;
using File = System.IO.File;

namespace ZenraVo
{
	// マーカー機能付き再生プレイヤーフォームクラス
	public partial class Form1 : Form
	{
		/// <summary>
		/// Applies hard-coded colors to the form and its child controls. Each hex literal is a uint
		/// whose value is larger than int.MaxValue, so the cast to int for Color.FromArgb must be
		/// wrapped in unchecked or it will not compile as a constant conversion.
		/// </summary>
		private void InitControlColor()
		{
			// 各コントロールのデザインカラー設定
			this.BackColor = Color.FromArgb( unchecked( (int)0xFF1E1E1E ) );

			menuStrip.BackColor = Color.FromArgb( unchecked( (int)0xFF1E1E1E ) );
			menuStrip.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );

			label_title_directoryName.BackColor = Color.FromArgb( unchecked( (int)0xFF323232 ) );
			label_title_directoryName.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );
			textBox_directoryName.BackColor = Color.FromArgb( unchecked( (int)0xFF4C4C4C ) );
			textBox_directoryName.ForeColor = Color.FromArgb( unchecked( (int)0xFFE4E4E4 ) );

			label_title_fileList.BackColor = Color.FromArgb( unchecked( (int)0xFF323232 ) );
			label_title_fileList.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );

			label_title_markList.BackColor = Color.FromArgb( unchecked( (int)0xFF323232 ) );
			label_title_markList.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );

			dataGridView_markPoint.BackgroundColor = Color.FromArgb( unchecked( (int)0xFF4C4C4C ) );
			// Both grids get the same scheme: RowsDefaultCellStyle for ordinary rows and
			// AlternatingRowsDefaultCellStyle for every other row, each with its own background
			// and selection colors.
			dataGridView_markPoint.RowsDefaultCellStyle.BackColor = Color.FromArgb( unchecked( (int)0xFF4C4C4C ) );
			dataGridView_markPoint.RowsDefaultCellStyle.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );
			dataGridView_markPoint.RowsDefaultCellStyle.SelectionBackColor = Color.FromArgb( unchecked( (int)0xFFC9C8C5 ) );
			dataGridView_markPoint.RowsDefaultCellStyle.SelectionForeColor = Color.FromArgb( unchecked( (int)0xFF3C3C3C ) );
			dataGridView_markPoint.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb( unchecked( (int)0xFF5C5C5C ) );
			dataGridView_markPoint.AlternatingRowsDefaultCellStyle.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );
			dataGridView_markPoint.AlternatingRowsDefaultCellStyle.SelectionBackColor = Color.FromArgb( unchecked( (int)0xFFC9C8C5 ) );
			dataGridView_markPoint.AlternatingRowsDefaultCellStyle.SelectionForeColor = Color.FromArgb( unchecked( (int)0xFF3C3C3C ) );

			dataGridView_markPoint.GridColor = Color.FromArgb( unchecked( (int)0xFF323232 ) );

			dataGridView_fileList.BackgroundColor = Color.FromArgb( unchecked( (int)0xFF4C4C4C ) );
			dataGridView_fileList.RowsDefaultCellStyle.BackColor = Color.FromArgb( unchecked( (int)0xFF4C4C4C ) );
			dataGridView_fileList.RowsDefaultCellStyle.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );
			dataGridView_fileList.RowsDefaultCellStyle.SelectionBackColor = Color.FromArgb( unchecked( (int)0xFFC9C8C5 ) );
			dataGridView_fileList.RowsDefaultCellStyle.SelectionForeColor = Color.FromArgb( unchecked( (int)0xFF3C3C3C ) );
			dataGridView_fileList.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb( unchecked( (int)0xFF5C5C5C ) );
			dataGridView_fileList.AlternatingRowsDefaultCellStyle.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );
			dataGridView_fileList.AlternatingRowsDefaultCellStyle.SelectionBackColor = Color.FromArgb( unchecked( (int)0xFFC9C8C5 ) );
			dataGridView_fileList.AlternatingRowsDefaultCellStyle.SelectionForeColor = Color.FromArgb( unchecked( (int)0xFF3C3C3C ) );

			dataGridView_fileList.GridColor = Color.FromArgb( unchecked( (int)0xFF323232 ) );

			// Transparent backgrounds let the time and icon labels show the color of the panel
			// behind them.
			label_musicIcon.BackColor = Color.Transparent;
			label_statusIcon.BackColor = Color.Transparent;
			label_filename.BackColor = Color.Transparent;
			label_filename.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );
			label_currentTime_h.BackColor = Color.Transparent;
			label_currentTime_h.ForeColor = Color.FromArgb( unchecked( (int)0xFF878787 ) );
			label_colon.BackColor = Color.Transparent;
			label_colon.ForeColor = Color.FromArgb( unchecked( (int)0xFF878787 ) );
			label_currentTime_m.BackColor = Color.Transparent;
			label_currentTime_m.ForeColor = Color.FromArgb( unchecked( (int)0xFF878787 ) );
			label_colon2.BackColor = Color.Transparent;
			label_colon2.ForeColor = Color.FromArgb( unchecked( (int)0xFF878787 ) );
			label_currentTime_s.BackColor = Color.Transparent;
			label_currentTime_s.ForeColor = Color.FromArgb( unchecked( (int)0xFF878787 ) );
			label_currentTime_f.BackColor = Color.Transparent;
			label_currentTime_f.ForeColor = Color.FromArgb( unchecked( (int)0xFF878787 ) );
			label_h.BackColor = Color.Transparent;
			label_m.BackColor = Color.Transparent;
			label_s.BackColor = Color.Transparent;
			label_f.BackColor = Color.Transparent;
			label_type.ForeColor = Color.FromArgb( unchecked( (int)0xFF878787 ) );
			label_bitRate.ForeColor = Color.FromArgb( unchecked( (int)0xFF878787 ) );
			label_samplesPerSec.ForeColor = Color.FromArgb( unchecked( (int)0xFF878787 ) );
			label_duration.ForeColor = Color.FromArgb( unchecked( (int)0xFF878787 ) );
			label_recordedTime.ForeColor = Color.FromArgb( unchecked( (int)0xFF878787 ) );
			label_fileLength.ForeColor = Color.FromArgb( unchecked( (int)0xFF878787 ) );
			label_type2.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );
			label_bitRate2.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );
			label_samplesPerSec2.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );
			label_duration2.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );
			label_recordedTime2.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );
			label_fileLength2.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );

			splitContainer3.BackColor = Color.FromArgb( unchecked( (int)0xFF1E1E1E ) );
			splitContainer3.Panel1.BackColor = Color.FromArgb( unchecked( (int)0xFF323232 ) );
			label_title_mixedLR.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );
			pictureBox_mixedLR.BackColor = Color.FromArgb( unchecked( (int)0xFF292929 ) );
			label_expandingRange.BackColor = Color.FromArgb( unchecked( (int)0xFF292929 ) );

			splitContainer4.BackColor = Color.FromArgb( unchecked( (int)0xFF1E1E1E ) );
			panel_markEditor.BackColor = Color.FromArgb( unchecked( (int)0xFF323232 ) );
			label_title_markEditor.BackColor = Color.Transparent;
			label_title_markEditor.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );
			label_magnification.BackColor = Color.Transparent;
			label_magnification.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );

			label_title_L.BackColor = Color.FromArgb( unchecked( (int)0xFF323232 ) );
			label_title_L.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );
			pictureBox_L.BackColor = Color.FromArgb( unchecked( (int)0xFF292929 ) );
			label_title_R.BackColor = Color.FromArgb( unchecked( (int)0xFF323232 ) );
			label_title_R.ForeColor = Color.FromArgb( unchecked( (int)0xFFC8C8C8 ) );
			pictureBox_R.BackColor = Color.FromArgb( unchecked( (int)0xFF292929 ) );
		}

		/// <summary>
		/// Builds the image buttons that sit on top of plain labels. The label text is cleared
		/// first so that only the bitmap shows. Each LabelButton then takes its images from the
		/// ImageList passed to Init.
		/// </summary>
		private void InitLabelButton()
		{
			// ビットマップを設定する前にラベルのテキストを空欄にしておく。
			// そうしないとビットマップ表示の後にラベルテキストが表示される。
			label_open.Text = "";
			label_save.Text = "";
			label_saveAs.Text = "";
			label_mark.Text = "";
			label_deleteMark.Text = "";
			label_divide.Text = "";
			label_combine.Text = "";
			label_delete.Text = "";
			label_rewind.Text = "";
			label_forward.Text = "";
			label_stop.Text = "";
			label_pause.Text = "";
			label_play.Text = "";
			label_mute.Text = "";
			label_reduce.Text = "";
			label_enlarge.Text = "";

			// ラベルボタンクラスの初期化
			labelButton_open = new LabelButton( label_open, 0, 1, 2, 0, 3, 0, "Open" );
			labelButton_open.Init( imageList_open );
			labelButton_save = new LabelButton( label_save, 0, 1, 2, 0, 3, 2, "Save" );
			labelButton_save.Init( imageList_save );
			labelButton_saveAs = new LabelButton( label_saveAs, 0, 1, 2, 0, 3, 0, "Save As..." );
			labelButton_saveAs.Init( imageList_saveAs );
			labelButton_mark = new LabelButton( label_mark, 0, 1, 2, 0, 3, 2, "Add Mark" );
			labelButton_mark.Init( imageList_mark );
			labelButton_deleteMark = new LabelButton( label_deleteMark, 0, 1, 2, 0, 3, 2, "Delete Mark" );
			labelButton_deleteMark.Init( imageList_deleteMark );
			labelButton_divide = new LabelButton( label_divide, 0, 1, 2, 0, 3, 0, "Divide by Playing Position" );
			labelButton_divide.Init( imageList_divide );
			labelButton_combine = new LabelButton( label_combine, 0, 1, 2, 0, 3, 0, "Combine" );
			labelButton_combine.Init( imageList_combine );
			labelButton_delete = new LabelButton( label_delete, 0, 1, 2, 0, 3, 0, "Delete" );
			labelButton_delete.Init( imageList_delete );
			labelButton_rewind = new LabelButton( label_rewind, 0, 1, 2, 0, 3, 2, "Rewind" );
			labelButton_rewind.Init( imageList_rewind );
			labelButton_forward = new LabelButton( label_forward, 0, 1, 2, 0, 3, 2, "Forward" );
			labelButton_forward.Init( imageList_forward );
			labelButton_stop = new LabelButton( label_stop, 0, 1, 2, 0, 3, 2, "Stop" );
			labelButton_stop.Init( imageList_stop );
			labelButton_pause = new LabelButton( label_pause, 0, 1, 2, 0, 3, 2, "Pause" );
			labelButton_pause.Init( imageList_pause );
			labelButton_play = new LabelButton( label_play, 0, 1, 2, 0, 3, 2, "Play" );
			labelButton_play.Init( imageList_play );
			// The mute button is a MuteButton, which takes a second set of index arguments on top
			// of those the other buttons get.
			labelButton_mute = new MuteButton( label_mute, 0, 1, 2, 0, 3, 2, "Mute", 4, 5, 6, 4, 7, 6 );
			labelButton_mute.Init( imageList_mute );
			labelButton_reduce = new LabelButton( label_reduce, 0, 1, 2, 0, 3, 2, "Reduce" );
			labelButton_reduce.Init( imageList_reduce );
			labelButton_enlarge = new LabelButton( label_enlarge, 0, 1, 2, 0, 3, 2, "Enlarge" );
			labelButton_enlarge.Init( imageList_enlarge );

			// 初期状態ではスタート状態に準じた以下のボタンを無効化しておく
			label_save.Enabled = false;
			label_saveAs.Enabled = false;
			label_mark.Enabled = false;
			label_deleteMark.Enabled = false;
			label_divide.Enabled = false;
			label_combine.Enabled = false;
			label_rewind.Enabled = false;
			label_forward.Enabled = false;
			label_stop.Enabled = false;
			label_pause.Enabled = false;
			label_play.Enabled = false;
			label_reduce.Enabled = false;
			label_enlarge.Enabled = false;
		}

		/// <summary>
		/// Calls Term on the listed buttons in reverse order of their creation and sets each field
		/// to null, so a second call skips buttons that are already terminated.
		/// </summary>
		private void TermLabelButton()
		{
			if( labelButton_delete != null )
			{
				labelButton_delete.Term();
				labelButton_delete = null;
			}
			if( labelButton_combine != null )
			{
				labelButton_combine.Term();
				labelButton_combine = null;
			}
			if( labelButton_divide != null )
			{
				labelButton_divide.Term();
				labelButton_divide = null;
			}
			if( labelButton_deleteMark != null )
			{
				labelButton_deleteMark.Term();
				labelButton_deleteMark = null;
			}
			if( labelButton_mark != null )
			{
				labelButton_mark.Term();
				labelButton_mark = null;
			}
			if( labelButton_saveAs != null )
			{
				labelButton_saveAs.Term();
				labelButton_saveAs = null;
			}
			if( labelButton_save != null )
			{
				labelButton_save.Term();
				labelButton_save = null;
			}
			if( labelButton_open != null )
			{
				labelButton_open.Term();
				labelButton_open = null;
			}
		}

		/// <summary>
		/// Restores the last session's layout from the settings file. Any exception in the outer
		/// block is only written to debug output and leaves config set to null; the steps after the
		/// one that failed are skipped.
		/// </summary>
		private void InitControlLayout()
		{
			try
			{
				// 前回終了時(アプリ起動時)の状態を再現する
				config = new DDJUtility.Config( "Params.conf" );

				// デフォルト値を設定しておく
				config.configParams = new ConfigData();
				// Whatever configParams holds when Load returns or throws is what the rest of the
				// method uses. An exception here only goes to debug output and does not stop the
				// restore.
				try
				{
					// 設定ファイルが見つからない等のエラーが発生するかもしれないのでtry-catchで囲んでおく
					config.Load( config.configParams.GetType() );
				}
				catch( Exception e )
				{
					// デバッグ出力するのみとし、アプリケーションの終了には繋げない
					System.Diagnostics.Debug.WriteLine( e.Message );
				}

				// configParams is known to be a ConfigData because it was assigned that type just
				// above; this cast relies on Load not replacing it with another type.
				ConfigData data = (ConfigData)config.configParams;

				// ウィンドウ状態・ウィンドウ座標・ウィンドウサイズを再現する
				this.WindowState = data.MainWndState;
				this.Location = data.MainWndLocation;
				this.Size = data.MainWndSize;
				// The restored location and size are also stored as the last known values, so
				// later code that compares against them starts from the restored window.
				lastFormLoc = this.Location;
				lastFormSize = this.Size;

				// スプリッタ0 - 3の状態を再現する
				lastSplitterDistance0 = data.SplitterDistance0;
				// Distances 0 and 1 are later applied directly as pixel values. Distance 3 is used
				// as a fraction of splitContainer4's height, and distance 2 is applied in
				// InitSplitContainer3and4.
				lastSplitterDistance1 = data.SplitterDistance1;
				lastSplitterDistance2 = data.SplitterDistance2;
				lastSplitterDistance3 = data.SplitterDistance3;

				// ディレクトリパスとそのディレクトリに存在するファイルのリストを再現する
				if( Directory.Exists( data.DirectoryName ) )
				{
					// If the saved directory no longer exists, the text box is cleared and the
					// file list is rebuilt from an empty path instead.
					this.textBox_directoryName.Text = data.DirectoryName;
					UpdateDataViewFileList( data.DirectoryName, SearcherCallbackOperationType.NORMAL );
				}
				else
				{
					this.textBox_directoryName.Text = string.Empty;
					UpdateDataViewFileList( string.Empty, SearcherCallbackOperationType.NORMAL );
				}

				// ファイル情報パネル内の項目ラベルを最前面に配置する
				this.label_colon.BringToFront();
				// BringToFront changes the z-order, so controls brought to front later sit on top
				// of earlier ones; panel_fileInfo is moved last and ends up topmost of this group.
				this.label_currentTime_m.BringToFront();
				this.label_colon2.BringToFront();
				this.label_currentTime_s.BringToFront();
				this.label_h.BringToFront();
				this.label_m.BringToFront();
				this.label_s.BringToFront();
				this.label_f.BringToFront();
				this.panel_fileInfo.BringToFront();

				// ファイル情報パネル内の実体項目ラベルのスタイルを再設定しておく
				this.label_type2.BorderStyle = BorderStyle.None;
				this.label_bitRate2.BorderStyle = BorderStyle.None;
				this.label_samplesPerSec2.BorderStyle = BorderStyle.None;
				this.label_duration2.BorderStyle = BorderStyle.None;
				this.label_recordedTime2.BorderStyle = BorderStyle.None;
				this.label_fileLength2.BorderStyle = BorderStyle.None;

				// ボリュームノブを再現する
				seekBar_volume.Seek( (int)( (float)seekBar_volume.GetWidth() * (double)data.Volume ) );
				// The same saved Volume value moves the knob, sets the player's decibel index and
				// becomes oldVolume. The knob position is the bar width multiplied by Volume and
				// truncated to an int.
				player.SetDecibelIndex( data.Volume );
				oldVolume = data.Volume;

				// マークデータビューの各列の幅を再現する
				InitDataGridViewMarkPoint( data.MarkPointWidth0, data.MarkPointWidth1 );

				// ファイルリストビューの各列の幅を再現する
				InitDataGridViewFileList( data.FileListWidth0, data.FileListWidth1, data.FileListWidth2 );

				// マーカーエディターパネルタイトルラベルを最前面に配置する
				label_title_markEditor.BringToFront();

				// マーカーエディターパネル内の実体項目ラベルのスタイルを再設定しておく
				label_zoomIcon.BorderStyle = BorderStyle.None;
				label_magnification.BorderStyle = BorderStyle.None;
				label_reduce.BorderStyle = BorderStyle.None;
				label_enlarge.BorderStyle = BorderStyle.None;

				// スプリッタ0 - 1を再現する
				splitContainer1.SplitterDistance = lastSplitterDistance0;
				// Distances 0 and 1 are set here, before InitSplitContainer3and4, which reads the
				// panel heights that result from them.
				splitContainer2.SplitterDistance = lastSplitterDistance1;

				// スプリッタ3 - 4を再現する
				InitSplitContainer3and4();

				// ダミーフォーカス用ボタンの位置を領域外に設定する
				this.button_dummy.Location = new Point( 0, -10 - (this.button_dummy.Width) );
			}
			catch( Exception e )
			{
				// デバッグ出力するのみとし、アプリケーションの終了には繋げない
				System.Diagnostics.Debug.WriteLine( e.Message );
				// A null config after startup means the layout could not be restored.
				config = null;
			}
		}

		private void InitFont()
		{
			// フォントサイズはポイント指定なので、現在のディスプレイの解像度を考慮してピクセル値に変換する。
			// ポイント数＝ピクセル数×(72ポイント／解像度)

			Graphics g = this.CreateGraphics();
			// The Graphics object is only needed to read the horizontal DPI, so it is disposed
			// right away.
			float dpiX = g.DpiX;
			g.Dispose();

			// Each size is BASE_DPI times the nominal point size divided by the current DPI. When
			// dpiX equals BASE_DPI, 9 stays 9; at twice BASE_DPI it becomes 4.5, which cancels the
			// system's own scaling of point sizes.
			this.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			menuStrip.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			panel_shortCut.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_logo.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_logo2.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_open.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_save.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_saveAs.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_mark.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_deleteMark.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_divide.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_combine.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_delete.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );

			splitContainer1.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_title_directoryName.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			textBox_directoryName.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );

			splitContainer2.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_title_fileList.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_title_markList.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );

			panel_player.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_musicIcon.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_filename.Font = new Font( "Arial", (float)( BASE_DPI * 12.0 / dpiX ), FontStyle.Bold );
			label_statusIcon.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_currentTime_h.Font = new Font( "Arial", (float)( BASE_DPI * 20.25 / dpiX ) );
			label_colon.Font = new Font( "Arial", (float)( BASE_DPI * 14.25 / dpiX ), FontStyle.Bold );
			label_currentTime_m.Font = new Font( "Arial", (float)( BASE_DPI * 20.25 / dpiX ) );
			label_colon2.Font = new Font( "Arial", (float)( BASE_DPI * 14.25 / dpiX ), FontStyle.Bold );
			label_currentTime_s.Font = new Font( "Arial", (float)( BASE_DPI * 20.25 / dpiX ) );
			label_currentTime_f.Font = new Font( "Arial", (float)( BASE_DPI * 14.25 / dpiX ) );
			label_h.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_m.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_s.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_f.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );

			panel_fileInfo.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_type.Font = new Font( "Arial", (float)( BASE_DPI * 8.25 / dpiX ) );
			label_bitRate.Font = new Font( "Arial", (float)( BASE_DPI * 8.25 / dpiX ) );
			label_samplesPerSec.Font = new Font( "Arial", (float)( BASE_DPI * 8.25 / dpiX ) );
			label_duration.Font = new Font( "Arial", (float)( BASE_DPI * 8.25 / dpiX ) );
			label_recordedTime.Font = new Font( "Arial", (float)( BASE_DPI * 8.25 / dpiX ) );
			label_fileLength.Font = new Font( "Arial", (float)( BASE_DPI * 8.25 / dpiX ) );
			label_type2.Font = new Font( "Arial", (float)( BASE_DPI * 8.25 / dpiX ) );
			label_bitRate2.Font = new Font( "Arial", (float)( BASE_DPI * 8.25 / dpiX ) );
			label_samplesPerSec2.Font = new Font( "Arial", (float)( BASE_DPI * 8.25 / dpiX ) );
			label_duration2.Font = new Font( "Arial", (float)( BASE_DPI * 8.25 / dpiX ) );
			label_recordedTime2.Font = new Font( "Arial", (float)( BASE_DPI * 8.25 / dpiX ) );
			label_fileLength2.Font = new Font( "Arial", (float)( BASE_DPI * 8.25 / dpiX ) );

			label_rewind.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_forward.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_stop.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_pause.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_play.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );

			panel_volume.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_volume.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_mute.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );

			splitContainer3.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_title_mixedLR.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_expandingRange.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );

			panel_markEditor.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_title_markEditor.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_zoomIcon.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_magnification.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_reduce.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_enlarge.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );

			splitContainer4.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_title_L.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );
			label_title_R.Font = new Font( "Arial", (float)( BASE_DPI * 9.0 / dpiX ) );

			// font_marker is not assigned to any control here; it is kept in a field at the
			// 6-point size, scaled in the same way as the others.
			font_marker = new Font( "Arial", (float)( BASE_DPI * 6.0 / dpiX ) );
		}

		private void InitSplitContainer3and4()
		{
			// マーカーエディターパネルのスプリッタ3 - 4の分割パネルの最小サイズを初期化する
			splitContainer3.Panel1MinSize = this.label_title_mixedLR.Height + this.label_expandingRange.Height + 25;
			splitContainer4.Panel2MinSize = 25;
			splitContainer4.SplitterWidth = 12;
			// マーカーエディターパネルのスプリッタ3 - 4の分割位置を初期化する
			splitContainer4.SplitterDistance = (int)( (float)( splitContainer4.Height ) * (double)lastSplitterDistance3 + 0.5 );
			// マーカーエディターパネルのスプリッタ3 - 4の分割パネルの最小サイズを再初期化する
			int min = splitContainer4.Panel1MinSize + ( splitContainer3.Panel2.Height - splitContainer4.Height ) + splitContainer4.Panel2MinSize;
			splitContainer3.Panel2MinSize = splitContainer4.SplitterWidth + min;
			// マーカーエディターパネルのスプリッタ3 - 4の分割位置を再初期化する
			splitContainer3.SplitterDistance = lastSplitterDistance2;
		}

		private void LoadLogoBitmap()
		{
			// ロゴビットマップのロード
			label_logo.Image = imageList_logo.Images[0];
			label_logo2.Image = imageList_logo2.Images[0];
		}

		private void DrawCurrentTimeText( long _pos )
		{
			// _pos is a time in milliseconds. The display is split into hours, minutes, seconds
			// and frames, each in its own label.
			TimeSpan measureTimeSpan = TimeSpan.FromMilliseconds( _pos );

			// Days are folded into the hour count so that times of 24 hours or more do not wrap;
			// 90,000,000 ms is 1 day 1 hour and shows as "025".
			int dayHours = measureTimeSpan.Days * 24;
			int hour = measureTimeSpan.Hours + dayHours;
			// In "#000" the zeros force at least three digits, so 5 hours shows as "005". Minutes
			// and seconds get two digits from "#00".
			label_currentTime_h.Text = hour.ToString( "#000" );
			int min = measureTimeSpan.Minutes;
			label_currentTime_m.Text = min.ToString( "#00" );
			int sec = measureTimeSpan.Seconds;
			label_currentTime_s.Text = sec.ToString( "#00" );
			// Only the leftover milliseconds under one second are turned into a frame number by
			// MillisecondToFrame.
			long frame = MillisecondToFrame( measureTimeSpan.Milliseconds );
			label_currentTime_f.Text = frame.ToString( "#00" );

			// The hour, minute and second labels are marked for repaint, while Update makes the
			// frame label paint its pending invalid area right away.
			label_currentTime_h.Invalidate();
			label_currentTime_m.Invalidate();
			label_currentTime_s.Invalidate();
			label_currentTime_f.Update();
		}

		/// <summary>
		/// Scans both marker tag bitmaps, normal and selected, and stores the left and right edge
		/// of each row. The top-left pixel of each bitmap is taken as its transparent color.
		/// </summary>
		private void AnalyzeMarkerTagBitmap()
		{
			List<List<Point>> selectedTagEdges;

			// Index 0 of the result holds the left-edge points and index 1 holds the right-edge
			// points.
			Color transColor = this.bitmap_marker.GetPixel( 0, 0 );
			List<List<Point>> tagEdges = AnalyzeBitmap( this.bitmap_marker, transColor );
			this.markerTagStartPoint = tagEdges[0].ToArray();
			this.markerTagEndPoint = tagEdges[1].ToArray();

			Color selectedTransColor = this.bitmap_selectedMarker.GetPixel( 0, 0 );
			selectedTagEdges = AnalyzeBitmap( this.bitmap_selectedMarker, selectedTransColor );
			this.selectedMarkerTagStartPoint = selectedTagEdges[0].ToArray();
			this.selectedMarkerTagEndPoint = selectedTagEdges[1].ToArray();
		}

		/// <summary>
		/// Returns two lists with Height + 1 points each. For every row it stores the first
		/// non-transparent x and one past the last non-transparent x. A row that is fully
		/// transparent gives (-1, -1) in both lists.
		/// </summary>
		private List<List<Point>> AnalyzeBitmap( Bitmap _bitmap, Color _transColor )
		{
			List<Point> startPoints = new List<Point>();
			List<Point> endPoints = new List<Point>();

			for( int y = 0; y < _bitmap.Height; y++ )
			{
				// Each row starts at (-1, -1); that value is kept only if no pixel differs from
				// _transColor.
				Point start = new Point( -1, -1 ), end = new Point( -1, -1 );
				for( int x = 0; x < _bitmap.Width; x++ )
				{
					if( _bitmap.GetPixel( x, y ) != _transColor && start.X < 0 )
					{
						start.X = x;
						start.Y = y;
						break;
					}
				}
				// Scans from the right so that it finds the last opaque pixel. In an 8-pixel row
				// that is opaque from x=2 to x=5, start is (2, y) and end is (6, y).
				for( int x = _bitmap.Width - 1; x >= 0; x-- )
				{
					if( _bitmap.GetPixel( x, y ) != _transColor && end.X < 0 )
					{
						// The end x is exclusive: one past the last opaque pixel.
						end.X = x + 1;
						end.Y = y;
						break;
					}
				}
				// One point is added per row, so list index equals row y.
				startPoints.Add( start );
				endPoints.Add( end );
			}
			// リストの最後にダミーの座標を追加する
			Point startDummyPoint = new Point( startPoints[startPoints.Count - 1].X, startPoints[startPoints.Count - 1].Y + 1 );
			// The extra point copies the last row's X with Y one below it, one row past the
			// bitmap. A bitmap with zero height would make the index -1 here and throw.
			startPoints.Add( startDummyPoint );
			Point endDummyPoint = new Point( endPoints[endPoints.Count - 1].X, endPoints[endPoints.Count - 1].Y + 1 );
			endPoints.Add( endDummyPoint );

			List<List<Point>> returnList = new List<List<Point>>();
			returnList.Add( startPoints );
			returnList.Add( endPoints );

			return ( returnList );
		}

		private string GetFileLengthString( Int64 _length )
		{
			// Converts bytes to mebibytes (divides by 1024 twice); 5,242,880 bytes becomes "5.00".
			// Group and decimal separators follow the current culture.
			double fileLength = _length / 1024.0 / 1024.0;
			return fileLength.ToString( "#,##0.00" );
		}

		private string GetSampleRateString( uint _sampleRate )
		{
			char[] trimChars = new char[1] { '0' };
			// Converts Hz to kHz; for example, 44100 gives "44.1" and 22050 gives "22.05". The
			// decimal separator follows the current culture.
			double sampleRate = _sampleRate / 1000.0;

			return ( sampleRate.ToString().TrimEnd( trimChars ) );
		}

		private void SeekCursorToMarkerPos( Int32 _markerIdx )
		{
			// Does nothing when there are no marks or the player reports VBR. _markerIdx itself is
			// not range-checked, so the caller must pass a valid mark index.
			if( markPoint.Count > 0 && !player.IsVbr() )
			{
				Int64 pos = this.markPoint[_markerIdx];

				// The player position and the cursor UI are set to the same mark position so that
				// they stay in step.
				this.player.SetPos( pos );
				UpdateCursorUI( pos );
			}
		}

		private void SetDummyFocus()
		{
			// button_dummy was moved above the visible area in InitControlLayout. Focusing it
			// takes focus away from the other controls without any visible focus change.
			button_dummy.Focus();
		}
	}
}
