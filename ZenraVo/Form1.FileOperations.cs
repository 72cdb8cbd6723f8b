/*
 * Handles the main form's file work: opening (protected .was/.mps files are decoded first),
 * closing, saving, Save As, dividing and combining. It also covers importing .EDL marks, the L/R
 * zoom window and the folder's file list. Open, Close and the form's closing handler ask about
 * unsaved marks first. A "Yes" starts a save tagged with the next step (OPENAS, CLOSE or EXIT) and
 * returns at once, and that step runs when the save's progress callback reports the end. Save,
 * divide and combine share RunWithProgress, which starts a player job and blocks in a modal
 * progress dialog. Player threads reach the UI through BeginInvoke or Invoke.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using AudioPlayer;
using FileSearcher;
using Graphic;

namespace ZenraVo
{
    /// <summary>
    /// メインフォームクラス(ファイルの操作)
    /// </summary>
    public partial class Form1 : Form
    {
        #region File operations

        /// <summary>
        /// Opens a file chosen in the file dialog. Returns true on failure (see OpenDelegate).
        /// </summary>
        private bool Open()
        {
            // Starts in the folder shown in the directory box, which Open(string) sets to the last
            // opened file's folder.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Audio files (*.wav;*.mp3;*.was;*.mps)|*.wav;*.mp3;*.was;*.mps";
            dialog.InitialDirectory = textBox_directoryName.Text;
            dialog.Title = "Open";

            // ダイアログを閉じたときのマウス操作を波形側で拾わないようにする
            SetState(Status.SHOWING_OPEN_FILE_DIALOG);
            // ShowDialog blocks until the dialog closes; state is set around it so the mouse-up
            // that closes it is ignored.
            DialogResult result = dialog.ShowDialog(this);
            SetState(Status.NONE);
            dialog.Dispose();

            if (result != DialogResult.OK)
            {
                // Cancelling is not a failure, so false is returned.
                return false;
            }
            return Open(dialog.FileName);
        }

        /// <summary>
        /// Opens _filename (a protected .was/.mps file is decoded first). Changed marks are offered
        /// for saving first; a "Yes" saves and opens the file after the save (OPENAS).
        /// Returns true on failure (see OpenAsDelegate).
        /// </summary>
        private bool Open(string _filename)
        {
            // Unsaved marks are checked before anything is closed, so a Cancel leaves the current
            // file open and untouched.
            if (IsSaveNeeded())
            {
                DialogResult answer = SaveConfirmationWindow();
                if (answer == DialogResult.Cancel)
                {
                    return false;
                }
                if (answer == DialogResult.Yes)
                {
                    // Save is called with _openSaved false, so autoOpenFilename set here is what
                    // opens after the save. The method returns now, and the actual opening happens
                    // when the save finishes.
                    autoOpenFilename = _filename;
                    Save(null, false, (int)ProgressCallbackOperationType.OPENAS);
                    return false;
                }
            }
            // An answer of No falls through here and drops the changes.
            CloseFile();

            string filename = _filename;
            if (EncAndProgWindow.isProtectedFile(_filename))
            {
                // 保護ファイルは作業フォルダに復号したものを開く
                filename = DecodeFile(_filename);
                // DecodeFile gives string.Empty when decoding fails. Its own handling is relied
                // on, so only failure is returned here.
                if (filename == string.Empty)
                {
                    return true;
                }
            }
            if (player.Open(filename) == false)
            {
                FailureNoticeWindow("Unable to open the file.");
                return true;
            }
            // The names differ only when a decoded copy was opened. The player is switched to
            // protection and the original path is kept for writing back.
            if (filename != _filename)
            {
                player.SetProtection(true, m_passcode);
                protectedFilename = _filename;
            }

            // ファイル情報
            FileInfo info = new FileInfo(_filename);
            // File details come from _filename, the original, so a protected file shows its own
            // type and size, not the decoded copy's.
            label_filename.Text = info.Name;
            label_type2.Text = info.Extension.TrimStart('.').ToUpper();
            // The bit rate is in bits per second, e.g. 128000 becomes "128 kbps".
            label_bitRate2.Text = (player.GetBitRate() / 1000) + " kbps";
            label_samplesPerSec2.Text = GetSampleRateString(player.GetSamplesPerSec()) + " kHz";
            label_duration2.Text = TimeSpanToHMSF(TimeSpan.FromMilliseconds(player.GetDuration()));
            label_recordedTime2.Text = GetRecordedTimeString(info);
            label_fileLength2.Text = GetFileLengthString(info.Length) + " MB";

            // 保存・分割の後に開いたとき(OPENAS)も、できたファイルが一覧に出るように毎回読み直す
            textBox_directoryName.Text = info.DirectoryName;
            // Reloads the list every time, so files just created by a save or division appear in
            // it.
            UpdateDataViewFileList(info.DirectoryName, SearcherCallbackOperationType.NORMAL);

            // シークバー(L/Rは等倍で全体を表示する)
            long duration = player.GetDuration();
            seekBar_mixedLR.SetDuration(duration);
            seekBar_expandingRange.SetDuration(duration);
            // Shows the whole file, since CloseFile has reset magnification to 1.
            UpdateBitmapWindow(0, duration);
            if (player.GetChannels() == 1)
            {
                // A mono file takes a different layout path from a stereo one.
                splitContainer4_SizeChanged(splitContainer4, EventArgs.Empty);
            }
            else
            {
                InitSplitContainer3and4();
            }

            // Marks come from the file actually opened, i.e. the decoded copy for a protected
            // file. The result must be stored before SetOpenedControlsEnabled reads it below.
            loadMarkPointSucceeded = LoadMarkPoint(filename);

            // The waveform image is built asynchronously at the L bar's size;
            // PlayerCreateBitmapCallback receives its progress.
            player.CreateBitmap(seekBar_L.GetWidth(), seekBar_L.GetHeight(), new PlayerBitmapCallback(PlayerCreateBitmapCallback));

            // Save and zoom stay disabled here until the waveform image is finished.
            SetOpenedControlsEnabled(true);
            UpdateCursorUI(0);

            return false;
        }

        /// <summary>
        /// Closes the open file; changed marks are offered for saving first and a "Yes" closes after
        /// the save (CLOSE). Returns true on failure (see CloseDelegate).
        /// </summary>
        private new bool Close()
        {
            // The new modifier hides Form.Close, so Close() inside this class closes the file, not
            // the window.
            if (IsSaveNeeded())
            {
                DialogResult answer = SaveConfirmationWindow();
                if (answer == DialogResult.Cancel)
                {
                    return false;
                }
                if (answer == DialogResult.Yes)
                {
                    // Returns at once; CloseFile runs when the save reports completion.
                    Save(null, false, (int)ProgressCallbackOperationType.CLOSE);
                    return false;
                }
            }
            return CloseFile();
        }

        // 確認なしに閉じて、ウィンドウを初期状態に戻す
        private bool CloseFile()
        {
            // Playback is stopped before the player closes the file.
            Stop();
            // A failed close is only remembered; the window is still reset fully and the failure
            // is returned at the end.
            bool failed = (player.Close() == false);
            protectedFilename = null;

            for (int i = 0; i < marker.Count; i++)
            {
                // Each marker label is taken off the panel before it is disposed, so no disposed
                // control stays on screen.
                splitContainer3.Panel2.Controls.Remove(marker[i]);
                marker[i].Dispose();
            }
            marker.Clear();
            markPoint.Clear();
            markerSelected.Clear();
            oldMarkPoint = null;
            // The seek bar receives the now empty arrays so it draws no markers.
            seekBar_mixedLR.SetMarkPoint(markPoint.ToArray());
            seekBar_mixedLR.SetMarkerSelected(markerSelected.ToArray());
            // 新しい行は最初(デザイナ)と同じく閉じている間は出さない。出したまま消すと、Monoでは
            // 次に読んだ最後のマークが新しい行に隠れる
            dataGridView_markPoint.AllowUserToAddRows = false;
            dataViewMarkPoint.Table.Rows.Clear();

            // Backgrounds are detached before the bitmaps are disposed, so no seek bar keeps a
            // disposed image.
            seekBar_mixedLR.SetBg(null);
            seekBar_L.SetBg(null);
            seekBar_R.SetBg(null);
            Bitmap[] bitmaps = { bitmap_mixedLR, bitmap_L, bitmap_R };
            for (int i = 0; i < bitmaps.Length; i++)
            {
                if (bitmaps[i] != null)
                {
                    bitmaps[i].Dispose();
                }
            }
            bitmap_mixedLR = null;
            bitmap_L = null;
            bitmap_R = null;

            label_filename.Text = string.Empty;
            label_type2.Text = string.Empty;
            label_bitRate2.Text = string.Empty;
            label_samplesPerSec2.Text = string.Empty;
            label_duration2.Text = string.Empty;
            label_recordedTime2.Text = string.Empty;
            label_fileLength2.Text = string.Empty;

            magnification = 1;
            label_magnification.Text = "x1";
            // A zero-length window leaves the L/R bars empty.
            UpdateBitmapWindow(0, 0);

            SetOpenedControlsEnabled(false);
            UpdateCursorUI(0);

            return failed;
        }

        // ファイルを開いている間だけ使える操作の有効/無効
        private void SetOpenedControlsEnabled(bool _opened)
        {
            closeToolStripMenuItem.Enabled = _opened;
            saveAsToolStripMenuItem.Enabled = _opened;
            label_saveAs.Enabled = _opened;
            // 上書き保存と拡大は波形イメージができあがってから有効になる
            SetControlEnabled(ControlType.Save, false);
            label_enlarge.Enabled = false;
            label_reduce.Enabled = false;
            // Division at the cursor needs marks that loaded successfully.
            SetControlEnabled(ControlType.DivideOnCursor, _opened && loadMarkPointSucceeded);
            SetControlEnabled(ControlType.Combine, _opened);
            label_play.Enabled = _opened;
            label_rewind.Enabled = _opened;
            label_forward.Enabled = _opened;
            // Nothing plays right after opening or closing, so stop and pause start disabled
            // either way.
            label_stop.Enabled = false;
            label_pause.Enabled = false;
            if (_opened == false)
            {
                // Mark controls are only switched off here; when a file opens they are left as
                // they are.
                SetControlEnabled(ControlType.AddMarker, false);
                SetControlEnabled(ControlType.DeleteMarker, false);
                SetControlEnabled(ControlType.DivideOnMarkPoint, false);
            }
        }

        /// <summary>
        /// Saves the marks. _filename null overwrites the open file (a protected file is written
        /// back, protected, to the file it was decoded from); otherwise the file is saved as
        /// _filename. _openSaved opens _filename once it is saved (OPENAS). _nextOperation is a
        /// ProgressCallbackOperationType (OPEN, OPENAS, CLOSE or EXIT) run after the save, -1 for
        /// none. The saved marks become the baseline of IsSaveNeeded (SAVE).
        /// </summary>
        private void Save(string _filename, bool _openSaved, int _nextOperation)
        {
            // Taken now, so edits made while the save runs do not change what is written.
            long[] markArray = GetLiveMarkPoint();

            string dstFilename = _filename;
            if (dstFilename == null)
            {
                // For an unprotected file protectedFilename is null, so dstFilename stays null and
                // is passed to the player as such.
                dstFilename = protectedFilename;
            }

            int operation = (int)ProgressCallbackOperationType.SAVE;
            if (_openSaved)
            {
                autoOpenFilename = _filename;
                // With Save As this yields SAVE | OPENAS, and the saved file is then opened in
                // place of the current one.
                operation |= (int)ProgressCallbackOperationType.OPENAS;
            }
            if (_nextOperation >= 0)
            {
                // Adds the caller's follow-up step, e.g. Save(null, false, CLOSE) gives SAVE |
                // CLOSE.
                operation |= _nextOperation;
            }
            RunWithProgress("Save", operation, "Unable to save the file.",
                delegate(PlayerProgressCallback _callback) { return player.Save(dstFilename, markArray, _callback); });
        }

        private void SaveAs()
        {
            // A protected file is named after its original, not after the decoded copy the player
            // holds.
            string source = (protectedFilename != null) ? protectedFilename : player.GetFileName();
            string extension = Path.GetExtension(source);

            SaveFileDialog dialog = new SaveFileDialog();
            // Only the source's type is offered, e.g. ".wav" becomes "WAV files (*.wav)|*.wav".
            dialog.Filter = extension.TrimStart('.').ToUpper() + " files (*" + extension + ")|*" + extension;
            dialog.InitialDirectory = textBox_directoryName.Text;
            dialog.FileName = Path.GetFileName(source);
            dialog.Title = "Save As...";
            DialogResult result = dialog.ShowDialog(this);
            dialog.Dispose();

            if (result == DialogResult.OK)
            {
                // 保存先のファイルを開き直して編集を続ける
                Save(dialog.FileName, true, -1);
            }
        }

        /// <summary>
        /// Divides the open file at _divisionMarkPoint (ms); piece i gets the marks _markPoint[i]
        /// and is written beside the source as name_001.ext, name_002.ext, ...
        /// Returns true if the division started.
        /// </summary>
        private bool Divide(List<long> _divisionMarkPoint, long[][] _markPoint)
        {
            // The pieces sit next to the original file, even for a protected one.
            string source = (protectedFilename != null) ? protectedFilename : player.GetFileName();
            string[] dstFilename = new string[_markPoint.Length];
            for (int i = 0; i < dstFilename.Length; i++)
            {
                // For example, C:\rec\talk.wav in three pieces becomes talk_001.wav, talk_002.wav
                // and talk_003.wav. The count follows _markPoint, not the division points.
                dstFilename[i] = Path.Combine(Path.GetDirectoryName(source),
                    Path.GetFileNameWithoutExtension(source) + "_" + (i + 1).ToString("000") + Path.GetExtension(source));
            }

            long[] splitPos = _divisionMarkPoint.ToArray();
            // True only if the player accepted the job; the progress dialog has closed by the time
            // this returns.
            return RunWithProgress("Divide", (int)ProgressCallbackOperationType.DIVIDE, "Unable to save the divided file.",
                delegate(PlayerProgressCallback _callback) { return player.Split(splitPos, _markPoint, dstFilename, _callback); });
        }

        /// <summary>
        /// Joins the open file and a file of the same type chosen in a dialog into
        /// name_othername.ext beside the open file.
        /// </summary>
        private void Combine()
        {
            string source = (protectedFilename != null) ? protectedFilename : player.GetFileName();
            string extension = Path.GetExtension(source);

            OpenFileDialog dialog = new OpenFileDialog();
            // Only files of the open file's media type are offered, protected ones included.
            if (player.GetMediaType() == MediaType.MP3)
            {
                dialog.Filter = "MP3 files (*.mp3;*.mps)|*.mp3;*.mps";
            }
            else
            {
                dialog.Filter = "WAV files (*.wav;*.was)|*.wav;*.was";
            }
            dialog.InitialDirectory = textBox_directoryName.Text;
            dialog.Title = "Combine";
            DialogResult result = dialog.ShowDialog(this);
            dialog.Dispose();
            if (result != DialogResult.OK)
            {
                return;
            }

            string otherFilename = dialog.FileName;
            if (EncAndProgWindow.isProtectedFile(otherFilename))
            {
                // A protected choice is decoded, and its decoded path is handed to the player.
                otherFilename = DecodeFile(otherFilename);
                if (otherFilename == string.Empty)
                {
                    return;
                }
            }
            // The name is built from the chosen file as picked, not the decoded copy. For example,
            // talk.wav combined with memo.was gives talk_memo.wav beside talk.wav.
            string dstFilename = Path.Combine(Path.GetDirectoryName(source),
                Path.GetFileNameWithoutExtension(source) + "_" + Path.GetFileNameWithoutExtension(dialog.FileName) + extension);

            // Only the open file's marks are passed along.
            long[] markArray = GetLiveMarkPoint();
            RunWithProgress("Combine", (int)ProgressCallbackOperationType.COMBINE, "Unable to save the combined file.",
                delegate(PlayerProgressCallback _callback) { return player.Combine(otherFilename, markArray, dstFilename, _callback); });
        }

        // 削除済みでないマーク(ミリ秒)を昇順で
        private long[] GetLiveMarkPoint()
        {
            List<long> marks = new List<long>();
            for (int i = 0; i < markPoint.Count; i++)
            {
                // Deleted marks hold -1 and are left out.
                if (markPoint[i] >= 0)
                {
                    marks.Add(markPoint[i]);
                }
            }
            long[] markArray = marks.ToArray();
            // For example, {5000, -1, 1200} becomes {1200, 5000}.
            Array.Sort(markArray);
            return markArray;
        }

        /// <summary>
        /// Starts a player job that reports through the given callback; returns false if it could
        /// not start.
        /// </summary>
        private delegate bool StartPlayerJob(PlayerProgressCallback _callback);

        // 保存・分割・結合を始めて、終わるまで進捗ダイアログを出しておく
        private bool RunWithProgress(string _title, int _operation, string _failureMessage, StartPlayerJob _start)
        {
            // Set before the job starts, so the progress callback knows which steps follow.
            progressCallbackOperationType = _operation;
            prgrsDlg = new DDJProgressDlg.ProgressDlg(_title, ProgressDlg_cancelBtn_Click);
            // 進捗の通知がInvokeできるように、始める前にハンドルを作っておく
            IntPtr handle = prgrsDlg.Handle;

            // The job runs on the player's side and reports through ProgressCallbackProc.
            bool result = _start(new PlayerProgressCallback(ProgressCallbackProc));
            if (result)
            {
                // Blocks in a modal loop until the progress handling closes the dialog or it is
                // cancelled.
                prgrsDlg.ShowDialog(this);
            }
            else
            {
                // On failure no follow-up step runs, and the form accepts window messages again.
                progressCallbackOperationType = 0;
                acceptingWindowMessage = true;
                FailureNoticeWindow(_failureMessage);
            }
            // The dialog is disposed on both paths.
            prgrsDlg.Dispose();
            return result;
        }

        /// <summary>
        /// Imports the marks of an old device's .EDL file into the recordings of its folder.
        /// </summary>
        private void ImportOldMark()
        {
            string edlFilename;
            using (EDLMarkEditor.EDLMarkReader reader = new EDLMarkEditor.EDLMarkReader())
            {
                // The reader serves only to pick the file; Import opens it again.
                edlFilename = reader.ShowOpenDialog(textBox_directoryName.Text);
            }
            // Null means the user cancelled.
            if (edlFilename == null)
            {
                return;
            }

            markImporter = new EDLMarkEditor.EDLMarkImporter();
            importPrgrsDlg = new DDJProgressDlg.ProgressDlg("Import Old Mark", ImportProgressDlg_cancelBtn_Click);
            // Forces the handle now, as RunWithProgress does, before the importer can report
            // progress.
            IntPtr handle = importPrgrsDlg.Handle;

            acceptingWindowMessage = false;
            // Import returns once the marks are read; the writing runs on its own thread while the
            // dialog is shown.
            if (markImporter.Import(edlFilename, new EDLMarkEditor.EDLMarkImporter.ImportProgressCallback(ImportProgressCallbackProc)))
            {
                importPrgrsDlg.ShowDialog(this);
            }
            else
            {
                acceptingWindowMessage = true;
                // The message is the importer's last error: either the reader's own message or
                // "Unable to read the file.".
                FailureNoticeWindow(markImporter.GetLastError().message);
            }
            importPrgrsDlg.Dispose();
            // The importer is released only after its progress dialog has closed.
            markImporter.Dispose();
            markImporter = null;
        }

        #endregion

        #region Waveform and file list

        /// <summary>
        /// Moves the L/R zoom window (duration / magnification long) so that its left edge
        /// (LeftEdge) or its centre (Center) is at _pos, kept inside the file, and redraws L/R.
        /// </summary>
        private void UpdateBitmap(UpdateBitmapOperationType _type, long _pos)
        {
            long duration = player.GetDuration();
            // Integer division: a 60000 ms file at magnification 4 gives a 15000 ms window.
            long windowDuration = duration / magnification;
            long startPos = _pos;
            if (_type == UpdateBitmapOperationType.Center)
            {
                // Centring at 58000 ms with that window gives 50500, which the next check lowers
                // to 45000 so the window ends at the end of the file.
                startPos = _pos - windowDuration / 2;
            }
            if (startPos > duration - windowDuration)
            {
                startPos = duration - windowDuration;
            }
            // Checked after the upper limit, so the start can never end up negative.
            if (startPos < 0)
            {
                startPos = 0;
            }
            UpdateBitmapWindow(startPos, windowDuration);

            // The player draws the L/R images for the new window and reports through
            // PlayerDrawBitmapCallback.
            player.DrawBitmap(startPos, startPos + windowDuration, magnification, new PlayerBitmapCallback(PlayerDrawBitmapCallback));
        }

        private void UpdateBitmapWindow(long _startPos, long _duration)
        {
            seekBar_L_startPos = _startPos;
            seekBar_L_endPos = _startPos + _duration;
            seekBar_L_duration = _duration;
            seekBar_L.SetDuration(_duration);
            seekBar_R.SetDuration(_duration);
            seekBar_expandingRange.SetMagnification(magnification);
            // The handler is called directly so the range bar redraws for the new window and
            // magnification.
            label_expandingRange_SizeChanged(label_expandingRange, EventArgs.Empty);
        }

        private void PlayerCreateBitmapCallback(WaveDataBitmapGen _gen, bool _isFinish)
        {
            PostBitmapCallback(new CreateBitmapCallback(CreateBitmapCallbackProc), _gen, _isFinish);
        }

        private void PlayerDrawBitmapCallback(WaveDataBitmapGen _gen, bool _isFinish)
        {
            PostBitmapCallback(new DrawBitmapCallback(DrawBitmapCallbackProc), _gen, _isFinish);
        }

        // プレイヤーのスレッドからの通知をUIスレッドで受ける。Invokeで待つと、プレイヤーが
        // 処理の終わりを待つ間(Close等)に互いに待ち合うので待たない。
        private void PostBitmapCallback(Delegate _proc, WaveDataBitmapGen _gen, bool _isFinish)
        {
            // Without a window handle, the notification is dropped.
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(delegate
                {
                    // 閉じた後に届いた通知(イメージは破棄済み)は捨てる。描画中のスレッドとは gen で排他する
                    lock (_gen)
                    {
                        if (_gen.GetBitmap() != null)
                        {
                            // Runs the given handler on the UI thread with the generator and the
                            // finished flag.
                            _proc.DynamicInvoke(_gen, _isFinish);
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Lists the folder's .wav, .mp3, .was and .mps files. The selected file stays selected
        /// (NORMAL); after a delete the row at the deleted file's place is selected (DELETE).
        /// Runs on the UI thread, also when called from a player's thread.
        /// </summary>
        private void UpdateDataViewFileList(string _directory, SearcherCallbackOperationType _type)
        {
            if (InvokeRequired)
            {
                // Invoke waits, so the list is complete when the call returns, even from another
                // thread.
                Invoke(new MethodInvoker(delegate { UpdateDataViewFileList(_directory, _type); }));
                return;
            }

            string selectedFilename = null;
            int selectedIdx = -1;
            // Selection, scroll position and column widths are captured before the grid is
            // detached so they can be restored after refilling.
            if (dataGridView_fileList.SelectedRows.Count > 0)
            {
                selectedIdx = dataGridView_fileList.SelectedRows[0].Index;
                selectedFilename = (string)dataGridView_fileList.SelectedRows[0].Cells["FileName"].Value;
            }
            int firstDisplayedIdx = dataGridView_fileList.FirstDisplayedScrollingRowIndex;
            int width0 = dataGridView_fileList.Columns["FileName"].Width;
            int width1 = dataGridView_fileList.Columns["RecordedTime"].Width;
            int width2 = dataGridView_fileList.Columns["Size(MB)"].Width;

            // The grid is detached before its rows are cleared and refilled, then reattached with
            // the saved widths.
            SetDataGridViewFileListDataSourceProc(null, width0, width1, width2);
            DataTable table = dataViewFileList.Table;
            table.Rows.Clear();
            // An empty or missing folder leaves the list empty.
            if (_directory != string.Empty && Directory.Exists(_directory))
            {
                using (MFileSearcher searcher = new MFileSearcher())
                {
                    string[] rule = {
                        Path.Combine(_directory, "*.wav"),
                        Path.Combine(_directory, "*.mp3"),
                        Path.Combine(_directory, "*.was"),
                        Path.Combine(_directory, "*.mps"),
                    };
                    searcher.SetRule(rule, (int)RuleType.FILE);
                    searcher.WaitForEnumFile();
                    string[] files = searcher.GetFileList();
                    // Sorted case-insensitively, so "B.wav" follows "a.wav".
                    Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < files.Length; i++)
                    {
                        FileInfo info = new FileInfo(files[i]);
                        // Size in MB, e.g. 1572864 bytes gives 1.5.
                        table.Rows.Add(info.Name, GetRecordedTimeString(info), info.Length / 1024.0 / 1024.0, string.Empty);
                    }
                }
            }
            AttatchDataGridViewFileList(width0, width1, width2);

            // 選択と表示位置を戻す
            int rowIdx = -1;
            if (_type == SearcherCallbackOperationType.DELETE)
            {
                // For example, deleting the selected sixth row leaves five rows, so min(5, 4)
                // selects the new last row. With no prior selection this gives -1 and nothing is
                // selected.
                rowIdx = Math.Min(selectedIdx, dataGridView_fileList.Rows.Count - 1);
            }
            else
            {
                for (int i = 0; i < dataGridView_fileList.Rows.Count; i++)
                {
                    // Selection is restored by name, so the file stays selected wherever sorting
                    // puts it.
                    if ((string)dataGridView_fileList.Rows[i].Cells["FileName"].Value == selectedFilename)
                    {
                        rowIdx = i;
                        break;
                    }
                }
            }
            dataGridView_fileList.ClearSelection();
            if (rowIdx >= 0)
            {
                // 行全体を選ぶ(Monoではセルの選択だけでは行が選ばれない)
                dataGridView_fileList.CurrentCell = dataGridView_fileList.Rows[rowIdx].Cells["FileName"];
            }
            // The old scroll position is kept only if that row still exists.
            if (firstDisplayedIdx >= 0 && firstDisplayedIdx < dataGridView_fileList.Rows.Count)
            {
                SetDataGridViewFileListFirstDisplayedScrollingRowIndexProc(firstDisplayedIdx);
            }
            UpdateDeleteUIEnabled();
        }

        // ファイルリストと情報パネルの録音日時(ファイルの更新日時)
        private string GetRecordedTimeString(FileInfo _info)
        {
            // Local write time. In a custom format "/" is the current culture's date separator.
            return _info.LastWriteTime.ToString("yyyy/MM/dd HH:mm:ss");
        }

        #endregion

        #region State and resources

        private void SetState(Status _state)
        {
            // Only records the state; the mouse handlers read it.
            state = _state;
        }

        /// <summary>
        /// Saves the window, splitter, folder, volume and column settings to Params.conf (the
        /// reverse of InitControlLayout) and releases the player.
        /// </summary>
        private void ReleaseResources()
        {
            if (config != null)
            {
                ConfigData data = (ConfigData)config.configParams;
                data.MainWndState = this.WindowState;
                data.MainWndLocation = lastFormLoc;
                data.MainWndSize = lastFormSize;
                data.SplitterDistance0 = lastSplitterDistance0;
                data.SplitterDistance1 = lastSplitterDistance1;
                data.SplitterDistance2 = lastSplitterDistance2;
                data.SplitterDistance3 = lastSplitterDistance3;
                data.DirectoryName = textBox_directoryName.Text;
                // ミュート中はミュート前の音量を残す
                data.Volume = seekBar_volume.GetEnabled() ? player.GetDecibelIndex() : oldVolume;
                data.MarkPointWidth0 = dataGridView_markPoint.Columns["ID"].Width;
                data.MarkPointWidth1 = dataGridView_markPoint.Columns["Time(H:M:S.F)"].Width;
                data.FileListWidth0 = dataGridView_fileList.Columns["FileName"].Width;
                data.FileListWidth1 = dataGridView_fileList.Columns["RecordedTime"].Width;
                data.FileListWidth2 = dataGridView_fileList.Columns["Size(MB)"].Width;
                try
                {
                    config.Save();
                }
                catch (Exception e)
                {
                    // A failed config save is only logged, so the player and controls are still
                    // released.
                    System.Diagnostics.Debug.WriteLine(e.Message);
                }
                // Set to null, and the player below likewise, so a repeated call skips work
                // already done.
                config = null;
            }

            TermLabelButton();
            if (components != null)
            {
                components.Dispose();
            }
            if (player != null)
            {
                player.Dispose();
                player = null;
            }
        }

        #endregion

        #region Designer events

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Open();
        }

        private void label_open_Click(object sender, EventArgs e)
        {
            SetDummyFocus();

            Open();
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Calls this class's Close, which closes the file, not the window.
            Close();
        }

        private void dataGridView_fileList_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Row -1 is the header.
            if (e.RowIndex >= 0)
            {
                string filename = (string)dataGridView_fileList.Rows[e.RowIndex].Cells["FileName"].Value;
                // The grid lists names only, so the path comes from the folder in the directory
                // box.
                Open(Path.Combine(textBox_directoryName.Text, filename));
            }
        }

        private void dataGridView_markPoint_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;
            // Only edits to the time column are handled.
            if (e.RowIndex < 0 || dgv.Columns[e.ColumnIndex].Name != "Time(H:M:S.F)")
            {
                return;
            }
            DataRowView view = (DataRowView)dgv.Rows[e.RowIndex].DataBoundItem;
            if (view == null || view.Row["Time(H:M:S.F)"] is DBNull)
            {
                return;
            }
            string text = (string)view.Row["Time(H:M:S.F)"];
            // The typed text becomes milliseconds, which the player maps to a mark position.
            long pos = player.ToMarkPointPos((long)ImprovedTimeSpanParse(text).TotalMilliseconds);

            // No ID means the text was typed into the new-row line rather than an existing mark.
            if (view.Row["ID"] is DBNull)
            {
                // 新しい行に入力された時刻にマークを追加する(編集が終わってから)
                BeginInvoke(new MethodInvoker(delegate
                {
                    if (view.IsNew)
                    {
                        // The typed row is discarded, and the mark is added through the normal add
                        // path at that position so the list is rebuilt from markPoint.
                        view.CancelEdit();
                    }
                    else
                    {
                        view.Delete();
                    }
                    player.SetPos(pos);
                    UserAddMark();
                    UpdateCursorUI(player.GetPos());
                }));
                return;
            }

            // 表示中の時刻と変わらなければ(プログラムからの更新)何もしない
            int idx = (int)view.Row["ID"] - 1;
            // Text equal to the current formatted value means the program wrote it, so there is
            // nothing to apply.
            if (text == TimeSpanToHMSF(TimeSpan.FromMilliseconds(markPoint[idx])))
            {
                return;
            }
            // Updates the position, then the list row, then the marker label.
            UpdateMarkPoint(pos, idx);
            UpdateDataViewMarkPoint(pos, idx);
            UpdateMarker(idx);
        }

        private void Form1_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            if (files != null && files.Length > 0)
            {
                // Only the first dropped file is opened.
                Open(files[0]);
            }
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // 設定はDispose(ReleaseResources)で保存する
            if (IsSaveNeeded())
            {
                DialogResult answer = SaveConfirmationWindow();
                if (answer == DialogResult.Cancel)
                {
                    // Cancel keeps the window and the file open.
                    e.Cancel = true;
                }
                else if (answer == DialogResult.Yes)
                {
                    // 保存が終わってから終了する
                    e.Cancel = true;
                    // Closing is cancelled for now; EXIT closes the window after the save
                    // finishes. An answer of No lets the window close without saving.
                    Save(null, false, (int)ProgressCallbackOperationType.EXIT);
                }
            }
        }

        private void label_rewind_MouseUp(object sender, MouseEventArgs e)
        {
            // Acts only while the player is still rewinding, and not on the click that closed the
            // open dialog.
            if (state != Status.SHOWING_OPEN_FILE_DIALOG && e.Button == MouseButtons.Left &&
                player.GetStatus() == PlayerStatus.REWIND)
            {
                ReturnToPreviousStatus();
            }
        }

        private void label_forward_MouseUp(object sender, MouseEventArgs e)
        {
            // Same rule as rewind, for forward.
            if (state != Status.SHOWING_OPEN_FILE_DIALOG && e.Button == MouseButtons.Left &&
                player.GetStatus() == PlayerStatus.FORWARD)
            {
                ReturnToPreviousStatus();
            }
        }

        // 早送り・早戻しの前の状態に戻す(停止中からの早送りは、その位置で一時停止にする)
        private void ReturnToPreviousStatus()
        {
            if (previousStatusOnRewind == PlayerStatus.RUNNING)
            {
                Play();
            }
            else
            {
                Pause();
            }
        }

        #endregion
    }
}
