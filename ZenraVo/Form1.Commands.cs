/*
 * Handles Form1's user commands: decoding a protected audio file with a passcode retry loop,
 * keyboard shortcuts, marker navigation, deleting files to the Recycle Bin, transport and volume
 * controls, import progress reporting and path cleanup. Much of the state is shared through form
 * fields: m_passcode is kept across decodes, player and markPoint drive both shortcuts and marker
 * cycling, and ReverseMarkerSearch remembers the last backward marker jump. Progress and menu
 * updates that can arrive from another thread are routed through Invoke onto the owning control's
 * thread.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using Microsoft.VisualBasic;


/**
 * @file Form1.Commands.cs
 *
 * Implementation of user interface class
 */

namespace ZenraVo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Returns the path of the decoded file, or an empty string when the user cancels the
        /// passcode prompt or decoding fails for any reason other than a wrong passcode.
        /// </summary>
        string DecodeFile(string _protectedFilename)
        {
            string wavFilePath = string.Empty;

            // A negative m_passcode means no usable code is stored, so the user is asked. The
            // cancel value -2 is also negative, so a later call prompts again.
            if (m_passcode < 0)
            {
                m_passcode = callPasscodeWindow();
            }
            if (m_passcode != -2)
            {
                EncAndProgWindow EAPWindow = new EncAndProgWindow();
                // Decoded output goes to a MARKEDITORWORK folder next to the running executable,
                // created on demand.
                string tempLocation =
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\"
                    + "MARKEDITORWORK";
                makeLocation(tempLocation);

                if (wavFilePath == string.Empty)
                {
                    do
                    {
                        // An empty return from procStart signals failure, and the reason is then
                        // read from getErrorCode.
                        wavFilePath = EAPWindow.procStart(_protectedFilename, tempLocation, EncAndProgWindow.ProcType.PROCTYPE_DECODE, m_passcode);
                        if (wavFilePath == string.Empty)
                        {
                            EncAndProgWindow.ErrorCode errcode = EAPWindow.getErrorCode();
                            // Only WRONG_CODE leads to a retry. Any other error leaves the loop
                            // with an empty path.
                            if (errcode != EncAndProgWindow.ErrorCode.WRONG_CODE)
                            {
                                break;
                            }
                            MessageBox.Show("Passcode Fail.", "DMP Mark Editor", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            // The new code replaces m_passcode so later decodes reuse it. A cancel
                            // (-2) ends the loop and also makes the next DecodeFile prompt again.
                            int res = callPasscodeWindow();
                            m_passcode = res;
                            if (res == -2)
                            {
                                break;
                            }
                        }
                    } while (wavFilePath == string.Empty);
                }
            }

            return wavFilePath;
        }

        /// <summary>
        /// Creates the folder only if it does not exist yet. Missing parent folders are created as
        /// well by DirectoryInfo.Create.
        /// </summary>
        void makeLocation(string _tempLocation)
        {
            DirectoryInfo dir = new DirectoryInfo(_tempLocation);

            if (!dir.Exists)
            {
                dir.Create();
            }
        }

        /// <summary>
        /// Chooses its handling from the runtime type name of the event args. The PreviewKeyDown
        /// path does the work: Space toggles play and pause, and Tab or Shift+Tab cycles markers.
        /// The KeyDown path only sets Handled for those keys so the control does not act on them a
        /// second time.
        /// </summary>
        void ShortCutKey(EventArgs _e)
        {
            string eventType = _e.GetType().Name;

            if (eventType == "PreviewKeyDownEventArgs")
            {
                // プレビューイベント
                System.Diagnostics.Debug.Write("PreviewKeyDownEventArgs : ");
                PreviewKeyDownEventArgs e = (PreviewKeyDownEventArgs)_e;

                switch (e.KeyCode)
                {
                    case Keys.Space:
                        System.Diagnostics.Debug.Write("Space");
                        // Stopped or paused starts playback, while running, forward or rewind
                        // pauses it. Any other status does nothing.
                        if (player.IsOpened())
                        {
                            AudioPlayer.PlayerStatus status = player.GetStatus();
                            switch (status)
                            {
                                case AudioPlayer.PlayerStatus.STOPPED:
                                case AudioPlayer.PlayerStatus.PAUSED:
                                    Play();
                                    break;
                                case AudioPlayer.PlayerStatus.RUNNING:
                                case AudioPlayer.PlayerStatus.FORWARD:
                                case AudioPlayer.PlayerStatus.REWIND:
                                    Pause();
                                    break;
                            }
                        }
                        break;

                    case Keys.Tab:
                        // The match on Keys.Shift is exact, so Ctrl+Shift+Tab counts as plain Tab
                        // and moves forward.
                        if (e.Modifiers == Keys.Shift)
                        {
                            System.Diagnostics.Debug.Write("Shift + Tab");
                            CycleTargetMarker(false);
                        }
                        else
                        {
                            System.Diagnostics.Debug.Write("Tab");
                            CycleTargetMarker(true);
                        }
                        break;
                }
                System.Diagnostics.Debug.WriteLine("");
            }
            else if (eventType == "KeyEventArgs")
            {
                // ハンドルイベント
                System.Diagnostics.Debug.Write("KeyEventArgs : ");
                KeyEventArgs e = (KeyEventArgs)_e;

                switch (e.KeyCode)
                {
                    case Keys.Space:
                        System.Diagnostics.Debug.Write("Space");
                        // 動画中は再生ボタンの処理をさせない(pauseにならないように)
                        if (player.IsOpened())
                        {
                            e.Handled = true;
                        }
                        break;

                    // Playerコントロールでタブオーダー無効のため
                    case Keys.Tab:
                        // Both branches set Handled, so Tab never moves focus between controls.
                        if (e.Modifiers == Keys.Shift)
                        {
                            System.Diagnostics.Debug.Write("Shift + Tab");
                            e.Handled = true;
                        }
                        else
                        {
                            System.Diagnostics.Debug.Write("Tab");
                            e.Handled = true;
                        }
                        break;
                }

                System.Diagnostics.Debug.WriteLine("");
            }
        }

        /// <summary>
        /// Picks a marker index and then selects it, scrolls a zoomed view to it and seeks the
        /// cursor there. Entries below zero in markPoint are ignored. With no usable marker, the
        /// index stays -1 and nothing is selected.
        /// </summary>
        void CycleTargetMarker(Boolean _ascending)
        {
            if (markPoint.Count > 0)
            {
                int index = -1;
                // When stopped, the search is absolute: Tab picks the earliest marker and
                // Shift+Tab the latest. Otherwise it is relative to the playback position.
                if (player.GetStatus() == AudioPlayer.PlayerStatus.STOPPED)
                {
                    if (_ascending)
                    {
                        // 昇順ソート
                        long minimum = Int64.MaxValue;
                        for (int i = 0; i < markPoint.Count; i++)
                        {
                            if (markPoint[i] >= 0)
                            {
                                if (markPoint[i] < minimum)
                                {
                                    minimum = markPoint[i];
                                    index = i;
                                    // Zero is the smallest value accepted, so no later entry can
                                    // beat it.
                                    if (0 == minimum)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // 降順ソート
                        long maximum = Int64.MinValue;
                        for (int i = 0; i < markPoint.Count; i++)
                        {
                            if (markPoint[i] >= 0)
                            {
                                if (markPoint[i] > maximum)
                                {
                                    maximum = markPoint[i];
                                    index = i;
                                }
                            }
                        }
                    }
                    // Pause runs in the stopped case even if no marker was found.
                    Pause();
                }
                else
                {
                    if (_ascending)
                    {
                        long current_pos = player.GetPos();
                        long diff;

                        long minimum = Int64.MaxValue;
                        for (int i = 0; i < markPoint.Count; i++)
                        {
                            if (markPoint[i] >= 0)
                            {
                                diff = markPoint[i] - current_pos;
                                // Only markers strictly after the position count. For example, at
                                // position 1000 with markers 800, 1000 and 3000, it picks 3000,
                                // since 1000 gives a diff of 0.
                                if (diff > 0)
                                {
                                    if (diff < minimum)
                                    {
                                        minimum = diff;
                                        index = i;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        int nowTicks = System.Environment.TickCount;

                        long pos;
                        // Within 500 ms of the last backward jump, the search starts from that
                        // jump's marker instead of the live position. For example, with markers
                        // 800 and 1500 and playback at 2000, the first Shift+Tab goes to 1500.
                        // Playback then moves slightly past 1500, yet a second press within 500 ms
                        // searches from 1500 and reaches 800 rather than 1500 again.
                        if (nowTicks - ReverseMarkerSearch.searchStartTick > 500)
                        {
                            pos = player.GetPos();
                        }
                        else
                        {
                            pos = ReverseMarkerSearch.searchStartPos;

                        }

                        long diff;
                        long maximum = Int64.MinValue;
                        for (int i = 0; i < markPoint.Count; i++)
                        {
                            if (markPoint[i] >= 0)
                            {
                                diff = markPoint[i] - pos;

                                if (diff < 0)
                                {
                                    if (diff > maximum)
                                    {
                                        maximum = diff;
                                        index = i;
                                    }
                                }
                            }
                        }
                        // The tick and position are remembered only when a marker was actually
                        // found.
                        if (index >= 0)
                        {
                            ReverseMarkerSearch.searchStartTick = nowTicks;
                            ReverseMarkerSearch.searchStartPos = markPoint[index];
                        }
                    }
                }

                if (index >= 0)
                {

                    UpdateMarkerSelected(true, index);
                    UpdateDataGridViewMarkPointSelected(true, index);

                    if (magnification > 1)
                    {
                        // ズームしてて見えない位置だったら見えるところまでsetする
                        UpdateBitmap(UpdateBitmapOperationType.Center, markPoint[index]);
                    }

                    // カーソルを移動
                    SeekCursorToMarkerPos(index);

                    // When zoomed in, the markers are redrawn after the cursor seek.
                    if (magnification > 1)
                    {
                        UpdateMarker();
                    }
                }
            }


        }


        // ファイル削除確認ウィンドウ
        DialogResult DeleteConfirmationWindow(string _filename)
        {
            // With no selected row, this returns No without showing anything. Otherwise it returns
            // the OK or Cancel result, and Delete proceeds only on OK.
            if (1 > dataGridView_fileList.SelectedRows.Count)
            {
                return DialogResult.No;
            }

            return MessageBox.Show(this,
                "Hit \"OK\" if you wish to delete the \"" + _filename + "\", or hit \"Cancel\".",
                Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }

        // ファイルの消去
        void Delete()
        {
            // Only the first selected row's FileName cell is used.
            if (0 < dataGridView_fileList.SelectedRows.Count)
            {
                // 選択されたファイルネームを取得
                string filename = (string)dataGridView_fileList.SelectedRows[0].Cells["FileName"].Value;

                if (DeleteConfirmationWindow(filename) == DialogResult.OK)
                {
                    // DIRをPlayerで開いていれば閉じる
                    if (player.IsOpened() && Path.GetFileName(player.GetFileName()) == filename)
                    {
                        Close();
                    }

                    // WAVのフルファイルパス名を作る
                    string fullFilenamePath = AdjustDirectory(textBox_directoryName.Text) + "\\" + filename;

                    // UICancelOption.DoNothing means a user cancel in the shell dialog does not
                    // throw. A missing file shows a notice but still refreshes the list. An
                    // IOException returns silently, with debug output only, and any other
                    // exception shows its message and returns without a refresh.
                    try
                    {
                        // ファイルを「ごみ箱」に削除する
                        Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(fullFilenamePath,
                            Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs,
                            Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin,
                            Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing);
                    }
                    catch (FileNotFoundException e)
                    {
                        System.Diagnostics.Debug.WriteLine(e.Message);
                        FailureNoticeWindow("File not found.");
                    }
                    catch (IOException e)
                    {
                        // Deleteのアクセス権限の問題(普通はアクセス権限を管理者権限にすれば解決する)
                        System.Diagnostics.Debug.WriteLine(e.Message);
                        return;
                    }
                    catch (Exception e)
                    {
                        FailureNoticeWindow(e.Message);
                        return;
                    }

                    // 最新のファイルリストを表示
                    UpdateDataViewFileList(textBox_directoryName.Text, SearcherCallbackOperationType.DELETE);
                }
            }
        }

        // DeleteのUIの有効化/無効化
        void UpdateDeleteUIEnabled()
        {
            // The menu item and the label stay in step: both are enabled only while at least one
            // row is selected.
            if (0 >= dataGridView_fileList.SelectedRows.Count)
            {
                deleteToolStripMenuItem.Enabled = false;
                label_delete.Enabled = false;
            }
            else
            {
                deleteToolStripMenuItem.Enabled = true;
                label_delete.Enabled = true;
            }
        }

        // DeleteのUIの有効化/無効化(メニューバーが別スレッドからアクセスされていもたまに発生する例外対応)
        void UpdateDeleteUIEnabledOnOtherThread()
        {
            // Control.Invoke runs UpdateDeleteUIEnabled on the menu strip's thread and blocks the
            // caller until it finishes.
            UpdateDeleteUIEnabledDelegate updateDeleteUIEnabled = new UpdateDeleteUIEnabledDelegate(UpdateDeleteUIEnabled);
            menuStrip.Invoke(updateDeleteUIEnabled);
        }

        // 早送り
        bool Forward()
        {
            // The UI is switched to the playing state before the player is asked, and it stays
            // that way even if player.Forward returns false.
            UpdatePlayUIEnabled();
            return player.Forward();
        }

        // 早送り戻し
        bool Rewind()
        {
            UpdatePlayUIEnabled();
            return player.Rewind();
        }

        /// <summary>
        /// Puts the controls in the playing state. Both timers start, divide-on-cursor and save are
        /// disabled, stop and pause are enabled, and play is disabled.
        /// </summary>
        void UpdatePlayUIEnabled()
        {
            // Play表示
            label_statusIcon.Image = bitmap_playIcon;

            // 時刻表示、cursor表示更新タイマー動作開始
            timer1.Enabled = true;
            timer2.Enabled = true;

            // UIの変更
            SetControlEnabled(ControlType.DivideOnCursor, false);
            SetControlEnabled(ControlType.Save, false);
            label_stop.Enabled = true;
            label_pause.Enabled = true;
            label_play.Enabled = false;
        }

        // 指定位置に移動
        bool Jump(long _distance)
        {
            // Returns false without moving when no file is open, the file is VBR, a fast forward
            // or rewind is running, or a stopped player is asked to jump backwards.
            bool jumped = false;

            if (!player.IsOpened())
            {
                return jumped;
            }

            // Vbr再生不可のため
            if (player.IsVbr())
            {
                return jumped;
            }

            switch (player.GetStatus())
            {
                case AudioPlayer.PlayerStatus.STOPPED:
                    // ストップの場合スキップは前しか無かろう(0未満に移動させない)
                    if (_distance < 0)
                    {
                        return jumped;
                    }
                    // A forward jump from stopped first pauses, so the jump leaves the player
                    // paused at the new spot.
                    Pause();
                    break;
                case AudioPlayer.PlayerStatus.FORWARD:
                case AudioPlayer.PlayerStatus.REWIND:
                    // 早送り、早送り戻し中は移動しない
                    return jumped;

                // During playback, a jump that would pass either end pauses first. For example, at
                // 9800 of a 10000 duration, a distance of 500 gives 10300, which is over, so the
                // player pauses before the jump.
                case AudioPlayer.PlayerStatus.RUNNING:
                    // 再生状態ならば500ミリ秒分進めても再生から抜けない場合は一時停止、抜けるならばフレームを指定

                    if (_distance >= 0)
                    {
                        // 正数
                        if (player.GetPos() + _distance > player.GetDuration())
                        {
                            // 一時停止
                            Pause();
                        }
                    }
                    else
                    {
                        // 負数
                        if (player.GetPos() + _distance < 0)
                        {
                            // 一時停止
                            Pause();
                        }
                    }
                    break;
            }



            // The cursor and time display are refreshed from the player's position only when the
            // jump succeeded.
            jumped = player.Jump(_distance);

            if (jumped)
            {
                // カーソルの位置を変更
                UpdateCursorUI(player.GetPos());
            }

            return jumped;
        }

        // ボリュームを上げる
        bool VolumeUp(int _step)
        {
            // The volume bar's enabled state gates the change, so nothing happens while it is
            // disabled.
            if (!seekBar_volume.GetEnabled())
            {
                return false;
            }

            // The new level is the current real index plus _step. If the player accepts it, the
            // bar thumb moves to GetDecibelIndex() times the bar width, truncated to int.
            bool changed = player.SetDecibelRealIndex(player.GetDecibelRealIndex() + _step);
            if (changed)
            {
                double width = seekBar_volume.GetWidth();
                seekBar_volume.Seek((int)(player.GetDecibelIndex() * width));
                seekBar_volume.Invalidate();
            }

            return changed;
        }

        // カーソルの位置を変更
        void UpdateCursorUI(long _pos)
        {
            // 時刻表示を更新
            DrawCurrentTimeText(_pos);
            // カーソルの位置を更新
            UpdatePictureBox(_pos);
        }

        /// <summary>
        /// Reports import progress and runs on a thread other than the dialog's, so every dialog
        /// update goes through Invoke. Percentages outside the dialog's min and max are skipped,
        /// and so is any update made before the dialog has a window handle. On finish, the dialog
        /// is closed, -1 is reported as a failed save, and acceptingWindowMessage is set back to
        /// true. Exceptions are written to debug output only.
        /// </summary>
        void ImportProgressCallbackProc(int _percentage, Boolean _isFinish)
        {
            if (importPrgrsDlg != null)
            {
                try
                {
                    if (_percentage >= importPrgrsDlg.ProgressMin &&
                        _percentage <= importPrgrsDlg.ProgressMax && importPrgrsDlg.IsHandleCreated)
                    {
                        Form1.SetProgressNowValue setProgressNowValue = new Form1.SetProgressNowValue(this.SetImportProgressNowValueProc);
                        importPrgrsDlg.Invoke(setProgressNowValue, new object[] { _percentage });
                    }

                    if (_isFinish)
                    {
                        CloseProgress closeProgress = new CloseProgress(this.CloseImportProgressProc);
                        if (importPrgrsDlg.IsHandleCreated) importPrgrsDlg.Invoke(closeProgress);

                        // 起動時にファイル(.wav)を開いた場合、タグなしで
                        // カレントのファイルリストのみタグ付きで保存しようとすると
                        // エラーが起こるため対策
                        // WMPPlayerのハンドルが微妙に残っているため
                        if (_percentage == -1)
                        {
                            MessageBox.Show(null, "Unable to save the imported file. The file may already be open.", "DMP Mark Editor", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }

                        acceptingWindowMessage = true;
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debug.WriteLine(e.Message); ;
                }
            }
        }

        /// <summary>
        /// Runs on the dialog's thread through Invoke from ImportProgressCallbackProc.
        /// </summary>
        void SetImportProgressNowValueProc(int _value)
        {
            importPrgrsDlg.NowValue = _value;
        }

        /// <summary>
        /// Runs on the dialog's thread through Invoke when the import reports it has finished.
        /// </summary>
        void CloseImportProgressProc()
        {
            importPrgrsDlg.Close();
        }

        /// <summary>
        /// Only raises the importer's abort flag. The dialog is not closed here.
        /// </summary>
        void ImportProgressDlg_cancelBtn_Click(object _sender, EventArgs _e)
        {
            // インポートを中断する
            markImporter.SetImportAbort(true);
        }

        string AdjustDirectory(string _directory)
        {
            // Null or one-character input gives an empty string; otherwise a copy is returned, a
            // drive root without its trailing backslash.
            if (_directory == null)
            {
                return string.Empty;
            }

            if (2 > _directory.Length)
            {
                return string.Empty;
            }

            string directory = string.Copy(_directory);

            // A drive root loses its trailing backslash: "C:\" has ':' second from the end, so it
            // becomes "C:". "C:\Work\" is returned unchanged.
            if (':' == directory[directory.Length - 2])
            {
                directory = directory.TrimEnd("\\".ToCharArray());
            }

            return directory;
        }

        /// <summary>
        /// Returns the entered passcode on OK, and -2 for any other dialog result. The using block
        /// disposes the window either way.
        /// </summary>
        int callPasscodeWindow()
        {
            using (PasscodeWindow passcodeWindow = new PasscodeWindow())
            {
                if (passcodeWindow.ShowDialog() == DialogResult.OK)
                {
                    return passcodeWindow.getPasscode();
                }
            }

            return -2;
        }
    }
}
