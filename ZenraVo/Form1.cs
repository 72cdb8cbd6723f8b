/*
 * Drives the editor's main form while audio is played, marked and split. Progress reports from
 * save, split and combine work reach ProgressCallbackProc. That method updates the progress dialog
 * through Invoke and, when the work finishes, acts on the bit flags in
 * progressCallbackOperationType: it reports a failure, or records the saved mark points and chains
 * into AutoOpen, AutoClose or AutoExit. DivideOnMarkPoint and DivideOnCursor turn the markPoint
 * list into cut positions and per-piece mark lists for Divide. Waveform bitmap callbacks and timer
 * ticks keep the three seek bars, their cursors and the peak meters in step with the player. The
 * mark point helpers keep markPoint, marker and markerSelected aligned by index, which is the
 * index UpdateMarker and UpdateMarkerSelected use to reach all three lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.ComponentModel;
using Microsoft.Win32;
using AudioPlayer;
using AudioDecoder;
using Graphic;
using Utility;
using EDLMarkEditor;

namespace ZenraVo
{
    public partial class Form1
    {
        //---------------------------------------
        // 分割状態の通知コールバック処理
        //---------------------------------------
        private void ProgressCallbackProc(
            int _percentage,
            [MarshalAs(UnmanagedType.U1)] bool _isFinish )
        {
            // Once the dialog reference is null, the whole callback is ignored, including the
            // finish handling that would reset acceptingWindowMessage and run any pending open,
            // close or exit step.
            if ( ( prgrsDlg != null ) == true ) {
                try {
                    // The CHANGE_MSG code is a signal and not a percentage: it only replaces the
                    // dialog text. Because it is negative, it also falls outside the
                    // ProgressMin..ProgressMax check below.
                    if ( _percentage == (int)EVTARELPlayerSpOperationType.CHANGE_MSG ) {
                        // Invoke runs the delegate on the thread that owns the dialog, so the
                        // dialog is only touched there, whichever thread raises this callback.
                        SetProgressNewText setProgressNewText =
                            new SetProgressNewText(
                                SetProgressNewTextProc );
                        string text = "encrypting...";
                        object [] objs =
                            {
                                text,
                            };
                        // Invoke on a control whose handle has not been created throws, so the
                        // call is skipped when there is no handle.
                        if ( prgrsDlg.IsHandleCreated ) prgrsDlg.Invoke( setProgressNewText, objs );
                    }

                    {
                        // Anything outside ProgressMin..ProgressMax, including the negative codes,
                        // leaves the bar where it is, and so does a dialog the user has closed.
                        if ( ( _percentage >= prgrsDlg.ProgressMin ) &&
                             ( _percentage <= prgrsDlg.ProgressMax ) && prgrsDlg.IsHandleCreated ) {
                            SetProgressNowValue setProgressNowValue =
                                new SetProgressNowValue(
                                    SetProgressNowValueProc );
                            object [] objs =
                                {
                                    _percentage,
                                };
                            prgrsDlg.Invoke( setProgressNowValue, objs );
                        }
                    }
                    // On finish, the dialog is closed first and the result is then handled. A
                    // negative value is a failure code; any other value counts as success.
                    if ( _isFinish == true ) {
                        // When an open, open-as, close or exit step is pending, the file list is
                        // not refreshed here, because the Auto method that runs below takes over
                        // next.
                        if ( ( progressCallbackOperationType & (int)ProgressCallbackOperationType.OPEN ) == 0 &&
                             ( progressCallbackOperationType & (int)ProgressCallbackOperationType.OPENAS ) == 0 &&
                             ( progressCallbackOperationType & (int)ProgressCallbackOperationType.CLOSE ) == 0 &&
                             ( progressCallbackOperationType & (int)ProgressCallbackOperationType.EXIT ) == 0 ) {
                            UpdateDataViewFileList(
                                textBox_directoryName.Text,
                                SearcherCallbackOperationType.NORMAL);
                        }

                        // The dialog is closed before any message box appears, so the box is not
                        // left behind a progress window that has stopped updating.
                        CloseProgress closeProgress =
                            new CloseProgress( CloseProgressProc );
                        if ( prgrsDlg.IsHandleCreated ) prgrsDlg.Invoke( closeProgress );

                        // Each failure code has its own message. SAVE_FAILED and SAVEAS_FAILED
                        // share one message, and any other negative code closes the dialog
                        // silently.
                        if ( _percentage < 0 ) {

                            switch ( _percentage ) {
                            case (int)EVTARELPlayerSpOperationType.SPLIT_FAILED:
                                MessageBox.Show(
                                    null,
                                    "Unable to save the divided file.",
                                    "DMP Mark Editor",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation);
                                break;
                            case (int)EVTARELPlayerSpOperationType.COMBINE_FAILED:
                                MessageBox.Show(
                                    null,
                                    "Unable to save the combined file.\nThe file may already be open.",
                                    "DMP Mark Editor",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation);
                                break;
                            case (int)EVTARELPlayerSpOperationType.SAVEAS_FAILED:
                            case (int)EVTARELPlayerSpOperationType.SAVE_FAILED:
                                MessageBox.Show(
                                    null,
                                    "Unable to save the file.\nThe file may already be open.",
                                    "DMP Mark Editor",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation);
                                break;
                            default:
                                break;
                            }
                            // After a failure every pending flag is cleared, so no follow-up open,
                            // close or exit runs for a save that did not complete.
                            progressCallbackOperationType = 0;
                        } else {
                            // After a successful save, oldMarkPoint becomes a sorted snapshot of
                            // the saved marks with the negative entries dropped. For example,
                            // markPoint {5000, -1, 2000} gives oldMarkPoint {2000, 5000}.
                            if ( ( progressCallbackOperationType &
                                   (int)ProgressCallbackOperationType.SAVE ) !=
                                 0 ) {
                                List<long> tempMarkPoint =
                                    new List<long>();
                                for ( int index = 0;
                                          index < markPoint.Count;
                                      ++index ) {

                                    if ( markPoint[index] >= 0 ) {
                                        tempMarkPoint.Add(
                                            markPoint[index] );
                                    }
                                }
                                if ( oldMarkPoint != null ) {
                                    oldMarkPoint = null;
                                }
                                long [] tempArray =
                                    tempMarkPoint.ToArray();
                                // oldMarkPoint holds the same array object as tempArray, so the
                                // Array.Sort call that comes after the assignment still sorts the
                                // stored snapshot.
                                oldMarkPoint = tempArray;
                                Array.Sort( tempArray );
                            }

                            // The checks run in order and take the first match. If OPEN or OPENAS
                            // is set, AutoOpen runs even when CLOSE or EXIT is set as well.
                            if ( ( progressCallbackOperationType & (int)ProgressCallbackOperationType.OPEN ) != 0 ||
                                 ( progressCallbackOperationType & (int)ProgressCallbackOperationType.OPENAS ) != 0 ) {
                                AutoOpen();
                            } else if ( ( progressCallbackOperationType & (int)ProgressCallbackOperationType.CLOSE ) != 0 ) {
                                AutoClose();
                            } else if ( ( progressCallbackOperationType & (int)ProgressCallbackOperationType.EXIT ) != 0 ) {
                                AutoExit();
                            } else {
                                // When no follow-up step is pending, the flags are cleared here so
                                // the next progress run starts from zero.
                                progressCallbackOperationType = 0;
                            }
                        }
                        // Window messages are accepted again after any finish, whether it
                        // succeeded or failed. DivideOnCursor switches them off before it starts
                        // dividing.
                        acceptingWindowMessage = true;
                    }
                } catch ( Exception ex ) {
                    // An exception is only written to debug output. Whatever steps come after the
                    // throw are skipped, so acceptingWindowMessage may stay false.
                    Debug.WriteLine(ex.Message);
                }
            }
        }

        //---------------------------------------
        private void SetProgressNowValueProc( int _value )
        {
            // This method, SetProgressNewTextProc and CloseProgressProc are the Invoke targets
            // used by ProgressCallbackProc. They touch prgrsDlg directly and are reached through
            // prgrsDlg.Invoke.
            prgrsDlg.NowValue = _value;
        }

        //---------------------------------------
        private void SetProgressNewTextProc( string _text )
        {
            prgrsDlg.Message = _text;
        }

        //---------------------------------------
        private void CloseProgressProc()
        {
            prgrsDlg.Close();
        }

        //---------------------------------------
        // ProgressDlgのフォームを閉じる際の処理
        //---------------------------------------
        private void ProgressDlg_cancelBtn_Click(
            object  _sender,
            EventArgs    _e )
        {
            // All three abort flags are set, so whichever of save, split or combine is running is
            // asked to stop. Clearing the flags means a cancelled run chains into no open, close
            // or exit step.
            player.SetSaveAbort(true);
            player.SetSplitAbort(true);
            player.SetCombineAbort(true);
            progressCallbackOperationType = 0;
        }

        //---------------------------------------
        // 現在位置のマークポイント毎に分割
        //---------------------------------------
        [return: MarshalAs(UnmanagedType.U1)]
        private bool DivideOnMarkPoint()
        {
            // Sorting puts the marks in time order. The -1 entries, which are skipped below, move
            // to the front.
            long[] tempArray = markPoint.ToArray();
            Array.Sort( tempArray );
            long duration = player.GetDuration();

            List<long> divisionMarkPoint = new List<long>();
            for ( int listPos = 0; listPos < tempArray.Length; ++listPos ) {
                // Marks at -1, at 0 and at the very end are not used as cuts, since a cut at 0 or
                // at the duration would leave an empty piece. Every other mark becomes a cut.
                if ( ( tempArray[listPos] != -1 ) &&
                     ( tempArray[listPos] != 0 ) &&
                     ( tempArray[listPos] !=
                       duration ) ) {
                    divisionMarkPoint.Add( tempArray[listPos] );
                }
            }

            // There is one array for each piece, and there is always one more piece than there are
            // cuts. Each array holds the marks that fall inside its piece, shifted so the piece
            // starts at 0. For example, with duration 10000 and marks {3000, 7000}, the cuts are
            // {3000, 7000} and the pieces get {3000}, {0, 4000} and {0}. A cut mark therefore ends
            // one piece and starts the next.
            long[][] tempMarkPoint =
                new long[divisionMarkPoint.Count+1][];
            for ( int markPointPos = 0;
                      markPointPos < tempMarkPoint.Length;
                      ++markPointPos ) {
                List<long> tempList = new List<long>();
                for ( int listPos = 0; listPos < tempArray.Length;
                      ++listPos ) {
                    if ( tempArray[listPos] != -1 ) {
                        // A middle piece runs from the previous cut to its own cut, inclusive at
                        // both ends, and its marks are made relative to the previous cut.
                        if ( markPointPos > 0 &&
                             markPointPos <
                             tempMarkPoint.Length-1 ) {
                            if ( tempArray[listPos] >=
                                 divisionMarkPoint[markPointPos-1] &&
                                 tempArray[listPos] <=
                                 divisionMarkPoint[markPointPos] ) {
                                tempList.Add(
                                    tempArray[listPos] -
                                    divisionMarkPoint[markPointPos-1] );
                            }
                        } else if ( markPointPos == 0 ) {
                            // The first piece keeps marks up to and including the first cut,
                            // without shifting them.
                            if ( divisionMarkPoint.Count > 0 ) {
                                long pos = tempArray[listPos];
                                if ( pos > divisionMarkPoint[0] ) {
                                    // The array is sorted, so once a mark passes the first cut, no
                                    // later mark can belong to the first piece.
                                    break;
                                }
                                tempList.Add( pos );
                            } else {
                                // With no cuts there is a single piece, which keeps every mark
                                // other than -1 unchanged.
                                tempList.Add(
                                    tempArray[listPos] );
                            }
                        } else if ( markPointPos ==
                                    tempMarkPoint.Length-1 ) {
                            // The last piece runs from the final cut to the duration, and its
                            // marks are made relative to that cut.
                            long pos = tempArray[listPos];
                            if ( pos >=
                                 divisionMarkPoint[markPointPos-1] &&
                                 pos <= duration ) {
                                tempList.Add(
                                    tempArray[listPos] -
                                    divisionMarkPoint[markPointPos-1] );
                            }
                        }
                    }
                }
                tempMarkPoint[markPointPos] = tempList.ToArray();
            }

            // Divide receives the cut positions and the per-piece relative marks in matching
            // order, so piece i ends at cut i. Its result is passed straight back to the caller.
            bool result = Divide( divisionMarkPoint, tempMarkPoint );

            return result;
        }

        //---------------------------------------
        //  現在位置で分割
        //---------------------------------------
        [return: MarshalAs(UnmanagedType.U1)]
        private bool DivideOnCursor()
        {
            // Window messages stay blocked from here until ProgressCallbackProc sees the operation
            // finish.
            acceptingWindowMessage = false;
            List<long> divisionMarkPoint = new List<long>();

            long currentPos = player.GetPos();
            // The cursor is used as the single cut unless it sits at 0 or at the end. In that case
            // there is one piece holding all the marks.
            if ( currentPos != 0 &&
                 currentPos != player.GetDuration() ) {
                divisionMarkPoint.Add( currentPos );
            }
            long [] tempArray = markPoint.ToArray();
            Array.Sort( tempArray );
            long duration = player.GetDuration();

            // There are at most two pieces here. For example, with the cursor at 4000, duration
            // 10000 and marks {1000, 6000}, the pieces get {1000} and {2000}. The cursor is not a
            // mark, so it is not added to either piece.
            long[][] tempMarkPoint =
                new long[divisionMarkPoint.Count+1][];
            for ( int markPointPos = 0;
                      markPointPos < tempMarkPoint.Length;
                      ++markPointPos ) {
                List<long> tempList = new List<long>();
                for ( int listPos = 0;
                          listPos < tempArray.Length; ++listPos ) {

                    if ( tempArray[listPos] != -1 ) {
                        // With at most one cut, this middle-piece branch is not reached. The loop
                        // has the same shape as the one in DivideOnMarkPoint.
                        if ( markPointPos > 0 &&
                             markPointPos <
                             tempMarkPoint.Length-1 ) {
                            if ( tempArray[listPos] >=
                                 divisionMarkPoint[markPointPos-1] &&
                                 tempArray[listPos] <=
                                 divisionMarkPoint[markPointPos] ) {
                                tempList.Add(
                                    tempArray[listPos] -
                                    divisionMarkPoint[markPointPos-1] );
                            }
                        } else if ( markPointPos == 0 ) {
                            if ( divisionMarkPoint.Count > 0 ) {
                                long pos = tempArray[listPos];
                                if ( pos > divisionMarkPoint[0] ) {
                                    break;
                                }
                                tempList.Add( pos );
                            } else {
                                tempList.Add(
                                    tempArray[listPos] );
                            }
                        } else if ( markPointPos ==
                                    tempMarkPoint.Length-1 ) {
                            long pos = tempArray[listPos];
                            if ( pos >=
                                 divisionMarkPoint[markPointPos-1] &&
                                 pos <= duration ) {
                                tempList.Add(
                                    tempArray[listPos] -
                                    divisionMarkPoint[markPointPos-1] );
                            }
                        }
                    }
                }
                tempMarkPoint[markPointPos] = tempList.ToArray();
            }

            bool result = Divide( divisionMarkPoint, tempMarkPoint );

            return result;
        }

        //---------------------------------------
        // 終了
        //---------------------------------------
        private void Exit()
        {
            Application.Exit();
        }

        //---------------------------------------
        // CreateBitmap()のコールバックメソッド
        //---------------------------------------
        private void CreateBitmapCallbackProc(
            WaveDataBitmapGen    _gen,
            [MarshalAs(UnmanagedType.U1)] bool _isFinish )
        {
            //L/R波形画像
            {
                // The old background is detached from the seek bar before it is disposed, so the
                // bar never holds a disposed bitmap. The same order is used for the L and R bars
                // below.
                if ( bitmap_mixedLR != null ) {
                    seekBar_mixedLR.SetBg(null);
                    bitmap_mixedLR.Dispose();
                    bitmap_mixedLR = null;
                }

                Bitmap bitmap = _gen.GetBitmap(
                                    WaveDataBitmapType.MIXED_LR);
                Rectangle rect = new Rectangle(
                                    0, 0, bitmap.Width, bitmap.Height);
                // Clone gives the form its own Bitmap of the whole image, kept in the bitmap field
                // and disposed on the next callback, separate from the bitmap the generator
                // returned.
                Bitmap tempBitmap =
                    bitmap.Clone( rect, bitmap.PixelFormat );
                bitmap_mixedLR = tempBitmap;

                seekBar_mixedLR.SetBg( tempBitmap );
            }

            //L波形画像
            {
                if ( bitmap_L != null ) {
                    seekBar_L.SetBg( null );
                    bitmap_L.Dispose();
                    bitmap_L = null;
                }

                Bitmap bitmap =
                    _gen.GetBitmap(WaveDataBitmapType.LEFT);
                Rectangle rect = new Rectangle(
                                    0, 0, bitmap.Width, bitmap.Height);
                Bitmap tempBitmap =
                    bitmap.Clone( rect, bitmap.PixelFormat );
                bitmap_L = tempBitmap;

                seekBar_L.SetBg( tempBitmap );
            }

            //R波形画像
            {
                if ( bitmap_R != null ) {
                    seekBar_R.SetBg( null );
                    bitmap_R.Dispose();
                    bitmap_R = null;
                }

                Bitmap bitmap = 
                    _gen.GetBitmap(WaveDataBitmapType.RIGHT);
                // GetBitmap can return null for the right channel, and then the R bar is left
                // without a background. The mixed and left bitmaps are used without a null check.
                if ( bitmap != null ) {
                    Rectangle rect = new Rectangle(
                                        0, 0, bitmap.Width, bitmap.Height);
                    Bitmap tempBitmap =
                        bitmap.Clone( rect, bitmap.PixelFormat );
                    bitmap_R = tempBitmap;

                    seekBar_R.SetBg( tempBitmap );
                }
            }

            //カーソルの再描画
            //(LRは新たにビットマップが作られるからなぜか見えなくなる)
            {
                // A bar the user is dragging is skipped, so this redraw does not pull its cursor
                // away from the mouse.
                long currentPos = player.GetPos();

                if ( state != Status.MOVING_CURSOR_MIXEDLR ) {
                    seekBar_mixedLR.Seek( currentPos );
                }

                // The L and R bars show a zoomed window that starts at seekBar_L_startPos and is
                // seekBar_L_duration long, and both use that window. For example, with start 20000
                // and duration 5000, position 23000 is drawn at 3000, while position 26000 hides
                // the cursor.
                long seekPos = currentPos - seekBar_L_startPos;
                if ( state != Status.MOVING_CURSOR_L ) {
                    if ( seekPos >= 0 &&
                         seekPos <= seekBar_L_duration ) {
                        seekBar_L.SetDrawCursor(true);
                        seekBar_L.Seek( seekPos );
                    } else {
                        seekBar_L.SetDrawCursor(false);
                    }
                }
                if ( state != Status.MOVING_CURSOR_R ) {
                    if ( seekPos >= 0 &&
                         seekPos <= seekBar_L_duration ) {
                        seekBar_R.SetDrawCursor(true);
                        seekBar_R.Seek( seekPos );
                    } else {
                        seekBar_R.SetDrawCursor(false);
                    }
                }
            }

            seekBar_mixedLR.Invalidate();
            seekBar_L.Invalidate();
            seekBar_R.Invalidate();

            //終了
            if ( _isFinish == true ) {
                // Save is re-enabled only when the player is neither running nor paused, and only
                // if the mark points loaded. The Pause and Stop methods leave Save alone while
                // bitmap generation is still running.
                switch ( player.GetStatus() ) {
                case PlayerStatus.RUNNING:
                case PlayerStatus.PAUSED:
                    break;
                default:
                    SetMenuSaveEnabled setMenuSaveEnabled =
                        new SetMenuSaveEnabled(
                            SetMenuSaveEnabledProc );
                    object[] args0 =
                    {
                        loadMarkPointSucceeded,
                    };
                    menuStrip.Invoke(
                        setMenuSaveEnabled, args0 );
                    SetButtonSaveEnabled setButtonSaveEnabled =
                        new SetButtonSaveEnabled(
                            SetButtonSaveEnabledProc );
                    object[] args1 =
                    {
                        loadMarkPointSucceeded,
                    };
                    label_save.Invoke( 
                        setButtonSaveEnabled, args1 );
                    break;
                }

                // The enlarge label is enabled on every finish, whatever the player status is.
                SetLabelEnlargeEnabled setLabelEnlargeEnabled =
                    new SetLabelEnlargeEnabled(
                        SetLabelEnlargeEnabledProc );
                object[] args =
                {
                    true,
                };
                label_enlarge.Invoke(
                    setLabelEnlargeEnabled, args );
            }
        }

        //---------------------------------------
        private void SetMenuSaveEnabledProc(
            [MarshalAs(UnmanagedType.U1)] bool _enabled )
        {
            // These small methods are Invoke targets for menu, button and label state. Each passes
            // its flag through to SetControlEnabled or to the control itself.
            SetControlEnabled(
                ControlType.SaveMenu,
                _enabled );
        }

        //---------------------------------------
        private void SetButtonSaveEnabledProc(
            [MarshalAs(UnmanagedType.U1)] bool _enabled )
        {
            SetControlEnabled(
                ControlType.SaveButton,
                _enabled );
        }

        //---------------------------------------
        private void SetMenuCombineEnabledProc(
            [MarshalAs(UnmanagedType.U1)] bool _enabled )
        {
            SetControlEnabled(
                ControlType.CombineMenu,
                _enabled );
        }

        //---------------------------------------
        private void SetButtonCombineEnabledProc(
            [MarshalAs(UnmanagedType.U1)] bool _enabled )
        {
            SetControlEnabled(
                ControlType.CombineButton,
                _enabled );
        }

        //---------------------------------------
        private void SetLabelEnlargeEnabledProc(
            [MarshalAs(UnmanagedType.U1)] bool _enabled )
        {
            label_enlarge.Enabled = _enabled;
        }

        //---------------------------------------
        // PictureBoxの更新処理
        //---------------------------------------
        private void UpdatePictureBox( long _pos )
        {
            // Unlike TimerProc, this moves all three cursors without checking whether one is being
            // dragged.
            seekBar_mixedLR.Seek( _pos );

            // The position is shifted into the zoomed window shared by the L and R bars. Both
            // cursors are hidden when the position lies outside that window.
            long seekPos = _pos - seekBar_L_startPos;
            if ( seekPos >= 0 &&
                 seekPos <= seekBar_L_duration ) {
                seekBar_L.SetDrawCursor(true);
                seekBar_R.SetDrawCursor(true);
                seekBar_L.Seek( seekPos );
                seekBar_R.Seek( seekPos );
            } else {
                seekBar_L.SetDrawCursor(false);
                seekBar_R.SetDrawCursor(false);
            }
            seekBar_mixedLR.Invalidate();
            seekBar_L.Invalidate();
            seekBar_R.Invalidate();
        }
        //再生中オーバーロード
        private void UpdatePictureBox()
        {
            // This overload takes the live player position.
            UpdatePictureBox( player.GetPos() );
        }

        //---------------------------------------
        // CreateBitmap()のコールバックメソッド
        // 各波形の表示領域切り替え時に呼ばれる
        //---------------------------------------
        private void DrawBitmapCallbackProc(
            WaveDataBitmapGen    _gen,
            [MarshalAs(UnmanagedType.U1)] bool _isFinish )
        {
            //L波形画像
            if ( bitmap_L != null ) {
                // Only the L and R bars are rebuilt here. The mixed bar's bitmap stays as it is,
                // since only the zoomed window has changed.
                seekBar_L.SetBg( null );
                bitmap_L.Dispose();
                bitmap_L = null;
            }
            Bitmap bitmap = _gen.GetBitmap(
                                WaveDataBitmapType.LEFT);
            Rectangle rect = new Rectangle(
                                0, 0, bitmap.Width, bitmap.Height);
            Bitmap tempBitmap =
                bitmap.Clone( rect, bitmap.PixelFormat );
            bitmap_L = tempBitmap;

            seekBar_L.SetBg( tempBitmap );

            //R波形画像
            if ( bitmap_R != null ) {
                seekBar_R.SetBg( null );
                bitmap_R.Dispose();
                bitmap_R = null;
            }
            // The right-channel bitmap may be null, and then the R bar stays without a background.
            bitmap = _gen.GetBitmap(WaveDataBitmapType.RIGHT);
            if ( bitmap != null ) {
                rect = new Rectangle(
                            0, 0, bitmap.Width, bitmap.Height);
                tempBitmap =
                    bitmap.Clone( rect, bitmap.PixelFormat );
                bitmap_R = tempBitmap;

                seekBar_R.SetBg( tempBitmap );
            }

            //カーソル再描画
            //(LRは新たにビットマップが作られるからなぜか見えなくなる)
            long pos = player.GetPos() - seekBar_L_startPos;
            // After the new backgrounds are set, the cursors are placed again using the same
            // window rule as UpdatePictureBox.
            if ( pos >= 0 && pos <= seekBar_L_duration ) {
                seekBar_L.SetDrawCursor(true);
                seekBar_R.SetDrawCursor(true);
                seekBar_L.Seek( pos );
                seekBar_R.Seek( pos );
            } else {
                seekBar_L.SetDrawCursor(false);
                seekBar_R.SetDrawCursor(false);
            }

            seekBar_L.Invalidate();
            seekBar_R.Invalidate();
        }

        //---------------------------------------
        // timer1のタイマー更新ルーチン
        //---------------------------------------
        private void TimerProc()
        {
            long pos = player.GetPos();

            // The time text is updated on every tick, even while bitmaps are being generated.
            DrawCurrentTimeText( pos );

            // The seek bars are left alone while a bitmap is being generated, since the creation
            // callbacks are replacing their backgrounds and redrawing the cursors themselves.
            if ( player.IsCreatingBitmap() == false ) {

                //←の再描画
                if ( state != Status.MOVING_CURSOR_MIXEDLR ) {
                    seekBar_mixedLR.Seek( pos );
                    seekBar_mixedLR.Invalidate();
                }

                long seekPos = pos - seekBar_L_startPos;
                //左右の波形の←の再描画
                if ( state != Status.MOVING_CURSOR_L ) {
                    if ( seekPos >= 0 &&
                         seekPos <= seekBar_L_duration ) {
                        seekBar_L.SetDrawCursor(true);
                        seekBar_L.Seek( seekPos );
                    } else {
                        seekBar_L.SetDrawCursor(false);
                    }
                    seekBar_L.Invalidate();
                }
                if ( state != Status.MOVING_CURSOR_R ) {
                    if ( seekPos >= 0 &&
                         seekPos <= seekBar_L_duration ) {
                        seekBar_R.SetDrawCursor(true);
                        seekBar_R.Seek( seekPos );
                    } else {
                        seekBar_R.SetDrawCursor(false);
                    }
                    seekBar_R.Invalidate();
                }
            }

            //終了
            if ( player.GetStatus() == PlayerStatus.STOPPED ) {
                Stop();
            }
        }

        //---------------------------------------
        // ピークレベルメーターのタイマーの更新ルーチン
        //---------------------------------------
        private void PeakLevelMeterTimerProc()
        {
            //L
            {
                // Channel 0 feeds the L meter and channel 1 feeds the R meter. A null bitmap
                // leaves that meter unchanged for this tick.
                Bitmap bitmap =
                    player.GetPeakLevelMeterBitmap(0);

                if ( bitmap != null ) {
                    // The image is drawn straight onto the control through CreateGraphics, so it
                    // is not kept. A later repaint shows only what DrawPeakLevelMeterBG paints.
                    // The Graphics is disposed on every tick.
                    Graphics canvas =
                        pictureBox_peakLevelMeter_L.CreateGraphics();

                    Rectangle destRect =
                        new Rectangle(
                            0,
                            0,
                            pictureBox_peakLevelMeter_L.Width,
                            pictureBox_peakLevelMeter_L.Height);
                    canvas.DrawImage( bitmap, destRect );

                    if ( canvas != null ) {
                        canvas.Dispose();
                    }
                }
            }

            //R
            {
                Bitmap bitmap =
                    player.GetPeakLevelMeterBitmap(1);

                if ( bitmap != null ) {
                    Graphics canvas =
                        pictureBox_peakLevelMeter_R.CreateGraphics();

                    Rectangle destRect =
                        new Rectangle(
                            0,
                            0,
                            pictureBox_peakLevelMeter_R.Width,
                            pictureBox_peakLevelMeter_R.Height);
                    canvas.DrawImage( bitmap, destRect );

                    if ( canvas != null ) {
                        canvas.Dispose();
                    }
                }
            }
        }

        //---------------------------------------
        // ピークメーター背景(ピークレベルが0未満の時)
        //---------------------------------------
        private void DrawPeakLevelMeterBG(
            object          _sender,
            PaintEventArgs _e )
        {
            // This Paint handler draws the idle background only when the player is neither running
            // nor paused. While the player is running, the meter timer draws over the control
            // instead.
            switch ( player.GetStatus() ) {
            case PlayerStatus.RUNNING:
            case PlayerStatus.PAUSED:
                break;
            default:
                Control control = ( Control )_sender;
                Rectangle destRect =
                    new Rectangle(
                        0,
                        0,
                        control.Width,
                        control.Height);
                // The background bitmap is stretched to the control's full size.
                _e.Graphics.DrawImage(
                    bitmap_peakLevelMeter, destRect );
                break;
            }
        }

        //---------------------------------------
        // 再生
        //---------------------------------------
        [return: MarshalAs(UnmanagedType.U1)]
        private bool Play()
        {
            // The call returns false without touching any controls when no file is open. Otherwise
            // the controls are switched before playback starts, and player.Play's result is
            // returned.
            if ( player.IsOpened() == false ) {
                return false;
            }

            UpdatePlayUIEnabled();

            return player.Play();
        }

        //---------------------------------------
        // 一時停止
        //---------------------------------------
        [return: MarshalAs(UnmanagedType.U1)]
        private bool Pause()
        {
            if ( player.IsOpened() == false ) {
                return false;
            }
            //オーバーレイ
            label_statusIcon.Image =
                bitmap_pauseIcon;

            // Both timers are stopped so the cursor and the meters stop updating while paused.
            timer1.Enabled = false;
            timer2.Enabled = false;

            SetControlEnabled(
                ControlType.DivideOnCursor,
                loadMarkPointSucceeded );
            // Save stays unchanged while a bitmap is still being generated.
            // CreateBitmapCallbackProc enables it when the generation finishes.
            if ( player.IsCreatingBitmap() == false ) { 
                SetControlEnabled(
                    ControlType.Save,
                    loadMarkPointSucceeded );
            }
            label_stop.Enabled = true;
            label_pause.Enabled = false;
            label_play.Enabled = true;

            bool result = player.Pause();

            // The position is read after the player has paused, so the time text and cursors show
            // where playback actually stopped.
            long pos = player.GetPos();

            DrawCurrentTimeText( pos );

            UpdatePictureBox();

            // Invalidating the meters raises their Paint events, which DrawPeakLevelMeterBG
            // handles.
            pictureBox_peakLevelMeter_L.Invalidate();
            pictureBox_peakLevelMeter_R.Invalidate();

            return result;
        }

        //---------------------------------------
        // 停止
        //---------------------------------------
        [return: MarshalAs(UnmanagedType.U1)]
        private bool Stop()
        {
            //オーバーレイ
            label_statusIcon.Image = null;

            // Stop differs from Pause only in clearing the status icon, disabling the stop label
            // and calling player.Stop. Both timers are turned off in the same way.
            timer2.Enabled = false;
            timer1.Enabled = false;

            SetControlEnabled(
                ControlType.DivideOnCursor,
                loadMarkPointSucceeded );
            if ( player.IsCreatingBitmap() == false ) {
                SetControlEnabled(
                    ControlType.Save,
                    loadMarkPointSucceeded );
            }
            label_stop.Enabled = false;
            label_pause.Enabled = false;
            label_play.Enabled = true;

            bool result = player.Stop();

            // The position is read after stopping, so the time text and cursors match whatever
            // position the player reports once it has stopped.
            long pos = player.GetPos();

            DrawCurrentTimeText( pos );

            UpdatePictureBox();

            pictureBox_peakLevelMeter_L.Invalidate();
            pictureBox_peakLevelMeter_R.Invalidate();

            return result;
        }

        //---------------------------------------
        // マークポイントの追加処理
        //---------------------------------------
        [return: MarshalAs(UnmanagedType.U1)]
        private bool AddMarkPoint( long _pos )
        {
            // The seek bar gets a fresh array of all the marks in list order, including any -1
            // entries. It does not hold a view of the list.
            markPoint.Add( _pos );
            seekBar_mixedLR.SetMarkPoint(
                markPoint.ToArray() );
            seekBar_mixedLR.Invalidate();

            return true;
        }

        //---------------------------------------
        // マークポイントリスト用dataViewへの追加処理
        //---------------------------------------
        [return: MarshalAs(UnmanagedType.U1)]
        private bool AddDataViewMarkPoint( long _pos, int _idx )
        {
            // _pos is read as milliseconds here. The ID column is the marker index plus 1, and
            // UpdateDataViewMarkPoint finds the row again by that ID.
            TimeSpan timeSpan =
                TimeSpan.FromMilliseconds(_pos);
            object[] list = {
                _idx + 1,
                TimeSpanToHMSF(timeSpan)
            };            
            dataViewMarkPoint.Table.Rows.Add( list );

            // The user can add rows only while fewer than 30 exist. This is the same limit of 30
            // that AddMarker applies to markers.
            if(dataViewMarkPoint.Table.Rows.Count < 30) {
                dataGridView_markPoint.AllowUserToAddRows = true;
            } else {
                dataGridView_markPoint.AllowUserToAddRows = false;
            }

            return true;
        }

        //---------------------------------------
        // マーカーの追加処理
        //---------------------------------------
        [return: MarshalAs(UnmanagedType.U1)]
        private bool AddMarker(
            Control _control,
            Point _point )
        {
            // The new label's index is the old count, so it lines up with the mark point added at
            // the same index in markPoint.
            int pos = marker.Count;
            marker.Add( new Label() );

            //親コントロールに追加
            _control.Controls.Add( marker[pos] );

            //名前を付ける
            marker[pos].Name = "Marker" + pos;

            // The label is 17 wide, and half of that is 8 in integer division. A marker for point
            // X therefore starts at X - 8, so it is centred on X.
            Size size = new Size(17,17);
            marker[pos].Size = size;

            int width, x;

            width = marker[pos].Width / 2;
            x = _point.X - width;
            Point point = new Point(x, _point.Y);
            marker[pos].Location = point;

            Color color = Color.Transparent;
            marker[pos].BackColor = color;
            marker[pos].ContextMenuStrip =
                contextMenuStrip_marker;

            // All markers share these handlers, so each handler has to identify the marker through
            // the sender.
            marker[pos].Paint +=
                new PaintEventHandler( marker_Paint );
            marker[pos].MouseDown +=
                new MouseEventHandler( marker_MouseDown );
            marker[pos].MouseMove +=
                new MouseEventHandler( marker_MouseMove );
            marker[pos].MouseUp +=
                new MouseEventHandler( marker_MouseUp );
            marker[pos].DoubleClick +=
                new EventHandler( marker_DoubleClick );


            //最前面に移動する
            marker[pos].BringToFront();

            // The add-marker command is disabled once 30 markers exist.
            if ( marker.Count < 30 ) {
                SetControlEnabled(
                    ControlType.AddMarker, true );
            } else {
                SetControlEnabled(
                    ControlType.AddMarker, false );
            }

            // The list has just grown, so the count is at least 1 and dividing on mark points
            // becomes enabled.
            if ( marker.Count > 0 ) {
                SetControlEnabled(
                    ControlType.DivideOnMarkPoint,
                    true );
            } else {
                SetControlEnabled(
                    ControlType.DivideOnMarkPoint,
                    false );
            }

            return true;
        }

        //---------------------------------------
        // マーカーの選択処理
        //---------------------------------------
        [return: MarshalAs(UnmanagedType.U1)]
        private bool AddMarkerSelected(
            [MarshalAs(UnmanagedType.U1)] bool _selected )
        {
            markerSelected.Add( _selected );
            seekBar_mixedLR.SetMarkerSelected(
                markerSelected.ToArray() );
            // The bar gets the new flag array either way, but it is repainted only when a selected
            // marker is added.
            if ( _selected ) {
                seekBar_mixedLR.Invalidate();
            }

            return true;
        }

        //---------------------------------------
        // マークポイントの更新処理
        //---------------------------------------
        private void UpdateMarkPoint(
            long         _pos,
            int    _idx )
        {
            // An index out of range is ignored without an error.
            if ( _idx >= 0 &&
                 _idx < markPoint.Count ) {
                markPoint[_idx] = _pos;
                seekBar_mixedLR.SetMarkPoint(
                    markPoint.ToArray() );
                seekBar_mixedLR.Invalidate();
            }
        }

        //---------------------------------------
        // マークポイントリスト用dataViewの更新処理
        //---------------------------------------
        private void UpdateDataViewMarkPoint(
            long         _pos,
            int    _idx )
        {
            if ( _idx >= 0 &&
                 _idx < markPoint.Count ) {

                // The row is found by its ID column (index + 1) and not by its position in the
                // table. Column 1 receives the formatted time.
                for( int i = 0; i< dataViewMarkPoint.Table.Rows.Count; ++i) {
                    DataRow dataRow = dataViewMarkPoint.Table.Rows[i];

                    if ((int)dataRow["ID"] == _idx + 1) {
                        TimeSpan timeSpan =
                            TimeSpan.FromMilliseconds(_pos);
                        dataRow[1] =
                            TimeSpanToHMSF(timeSpan);
                        break;
                    }
                }
            }
        }

        //---------------------------------------
        // マーカー位置の更新処理
        //---------------------------------------
        private void UpdateMarker( int _idx )
        {
            if ( _idx >= 0 &&
                 _idx < markPoint.Count ) {
                // Marks inside the zoomed window map to x = width × (mark − start) / duration. For
                // example, width 800, start 20000, duration 5000 and mark 22500 give 400, minus 8
                // for half the marker, which is 392.
                if ( markPoint[_idx] >= seekBar_L_startPos &&
                     markPoint[_idx] <= seekBar_L_endPos ) {
                    int tempX;
                    // A zero-length window would make the division fail, so the marker is placed
                    // at 0 instead.
                    if ( seekBar_L_duration > 0 ) {
                        long tempPos =
                            markPoint[_idx] - seekBar_L_startPos;

                        tempX =
                            ( int )( ( seekBar_L.GetWidth() *
                                     tempPos ) /
                                     seekBar_L_duration );
                    } else {
                        tempX = 0;
                    }
                    tempX -= marker[_idx].Width / 2;

                    Point tempPoint1 = new Point(tempX, 0);
                    // The point is converted from seekBar_L coordinates through screen coordinates
                    // into splitContainer3.Panel2 coordinates, so that it is expressed relative to
                    // that panel.
                    Point tempPoint2 =
                        seekBar_L.PointToScreen( tempPoint1 );

                    Point point =
                        splitContainer3.Panel2.PointToClient( tempPoint2 );
                    marker[_idx].Location = point;
                    marker[_idx].Update();
                } else {
                    // A mark outside the window is moved to x = -50, which places the marker left
                    // of the visible area.
                    Point point = new Point( -50, 0 );

                    marker[_idx].Location = point;
                }
            }
        }
        //オーバーロード
        private void UpdateMarker()
        {
            // Every marker is repositioned. Callers are expected to use this after the zoomed
            // window changes.
            for ( int pos = 0; pos < markPoint.Count; ++pos ) {
                UpdateMarker(pos);
            }
        }

        //---------------------------------------
        // マーカー選択情報の更新処理
        //---------------------------------------
        private void UpdateMarkerSelected(
            [MarshalAs(UnmanagedType.U1)] bool _selected,
            int    _idx)
        {
            if ( _idx >= 0 &&
                 _idx < markPoint.Count ) {
                // Only one marker can be selected at a time: every other entry is cleared. The
                // delete command follows the state of the chosen marker.
                for ( int pos = 0;
                          pos < markPoint.Count;
                          ++pos ) {
                    if ( pos != _idx ) {
                        markerSelected[pos] = false;
                    } else {
                        markerSelected[pos] = _selected;

                        //Delキーが有効か
                        if ( markerSelected[pos] == true ) {
                            SetControlEnabled(
                                ControlType.DeleteMarker, true);
                            marker[pos].BringToFront();
                        } else {
                            SetControlEnabled(
                                ControlType.DeleteMarker, false);
                        }
                    }
                    // Every marker is invalidated so that each one repaints with its new selection
                    // state.
                    marker[pos].Invalidate();
                }
                seekBar_mixedLR.SetMarkerSelected(
                    markerSelected.ToArray() );
                seekBar_mixedLR.Invalidate();
            }
        }

        //---------------------------------------
        // マークポイントリスト用dataViewの選択情報更新処理
        //---------------------------------------
        private void UpdateDataGridViewMarkPointSelected(
            [MarshalAs(UnmanagedType.U1)] bool _selected,
            int    _idx)
        {
            //選択中のデータを未選択状態に変更する処理
            List<int> selectedRowsIdx =
                new List<int>();
            // The selected indices are collected first. Deselecting rows while looping over
            // SelectedRows would shrink that collection during the loop.
            for ( int i = 0;
                      i < dataGridView_markPoint.SelectedRows.Count;
                      ++i ) {
                selectedRowsIdx.Add(
                    dataGridView_markPoint.SelectedRows[i].Index );
            }
            for ( int i = 0;
                      i < selectedRowsIdx.Count;
                      ++i ) {
                dataGridView_markPoint.Rows[selectedRowsIdx[i]].Selected = false;
            }
            // The grid row is looked up through GetDataGridViewMarkPointRowIdx, since the row's
            // position need not equal the marker index.
            int rowIdx = GetDataGridViewMarkPointRowIdx( _idx );
            dataGridView_markPoint.Rows[rowIdx].Selected = _selected;

            //選択対象を表示範囲内にスクロールする
            if (rowIdx < dataGridView_markPoint.FirstDisplayedScrollingRowIndex ||
                rowIdx >= dataGridView_markPoint.FirstDisplayedScrollingRowIndex +
                         dataGridView_markPoint.Height / dataGridView_markPoint.Rows[0].Height - 2) {
                dataGridView_markPoint.FirstDisplayedScrollingRowIndex = rowIdx;
            }
        }

        //---------------------------------------
        // マークポイントの削除処理
        //---------------------------------------
        [return: MarshalAs(UnmanagedType.U1)]
        private bool RemoveMarkPoint( int _idx )
        {
            if ( ( _idx >= 0 ) &&
                 ( _idx < markPoint.Count ) ) {
                // Only markPoint shrinks here. This method leaves marker and markerSelected, which
                // are indexed alongside it, unchanged, and it returns false for an index out of
                // range.
                markPoint.RemoveAt( _idx );
                seekBar_mixedLR.SetMarkPoint(
                    markPoint.ToArray() );
                seekBar_mixedLR.Invalidate();

                return true;
            }

            return false;
        }
    }
}
