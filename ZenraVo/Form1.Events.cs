/*
 * Routes the form's timer, mouse, paint, resize, grid, drag-and-drop and menu events into the
 * player, the seek-bar objects and the mark-point helpers. The left button on a waveform pane
 * drags that pane's cursor, and on release seeks the player. The right button either opens the
 * marker context menu or, when dragged vertically, zooms the shared `magnification` by powers of
 * two between 1 and 1024. Most pointer handlers first check `state` and do nothing while the
 * open-file dialog is showing. A MouseDown sets a MOVING_CURSOR state and the matching MouseUp
 * resets it to NONE. Both waveform panes read the same `seekBar_L_startPos`/`seekBar_L_duration`
 * window. Adding a mark point detaches and reattaches the grid's data source, and saves and
 * restores the row selection around that.
 */
using AudioPlayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraVo
{
    public partial class Form1 : Form
    {
        #region Timer process
        /////////////////////////////////////////////////////////////////////////////
        // Timer
        /////////////////////////////////////////////////////////////////////////////
        private void timer1_Tick(object sender, EventArgs e)
        {
            // timer1 drives the main periodic update; all of its work is in TimerProc.
            TimerProc();
        }
        private void timer2_Tick(object sender, EventArgs e)
        {
            // timer2 only refreshes the peak level meters, separate from the main timer.
            PeakLevelMeterTimerProc();
        }
        #endregion


        #region Event process
        /////////////////////////////////////////////////////////////////////////////
        // Event Handler
        /////////////////////////////////////////////////////////////////////////////
        private void label_volume_Paint(object sender, PaintEventArgs e)
        {
            seekBar_volume.OnPaint(sender, e);
        }
        private void label_volume_MouseDown(object sender, MouseEventArgs e)
        {
            // Runs for every mouse button, before the left-button check.
            SetDummyFocus();

            if (e.Button == MouseButtons.Left)
            {
                seekBar_volume.OnMouseDown(sender, e);
                // Volume is the click position as a fraction of the bar width, e.g. X=50 on a
                // 200-pixel bar gives 0.25; the ratio is passed on without clamping here.
                player.SetDecibelIndex((float)e.Location.X / (float)seekBar_volume.GetWidth());
            }
        }
        private void label_volume_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                seekBar_volume.OnMouseMove(sender, e);
                // Repeats the same mapping while the left button stays down, so the volume follows
                // the drag.
                player.SetDecibelIndex((float)e.Location.X / (float)seekBar_volume.GetWidth());
            }
        }
        private void pictureBox_mixedLR_Paint(object sender, PaintEventArgs e)
        {
            Color color = Color.FromArgb(0x7F3B547D);

            // The mixed bar is painted using the expanding-range cursor's centre and width, which
            // is why label_expandingRange_Paint invalidates this bar after painting itself.
            seekBar_mixedLR.OnPaint(
                sender,
                e,
                color,
                seekBar_expandingRange.GetCursorCenterPos(),
                (int)seekBar_expandingRange.GetCursorWidth()
            );
        }
        private void pictureBox_mixedLR_MouseDown(object sender, MouseEventArgs e)
        {
            // All mouse input on the mixed bar is dropped while the open-file dialog is up.
            if (state == Status.SHOWING_OPEN_FILE_DIALOG) return;

            SetDummyFocus();

            if (e.Button == MouseButtons.Left)
            {
                // VBR files can't be seeked by position, so only a notice is shown; state stays
                // unchanged and MouseUp will also skip the seek.
                if (player.IsVbr())
                {
                    FailureNoticeWindow("Not supported VBR file");
                }
                else
                {
                    // The state is set before the bar handles the press;
                    // pictureBox_mixedLR_MouseUp sets it back to NONE when the drag ends.
                    SetState(Status.MOVING_CURSOR_MIXEDLR);
                    seekBar_mixedLR.OnMouseDown(sender, e);
                }
            }
        }
        private void pictureBox_mixedLR_MouseMove(object sender, MouseEventArgs e)
        {
            if (state == Status.SHOWING_OPEN_FILE_DIALOG) return;

            if (e.Button == MouseButtons.Left)
            {
                if (!player.IsVbr())
                {
                    // The moving state is re-set on every drag step, so it holds even if something
                    // reset it mid-drag.
                    SetState(Status.MOVING_CURSOR_MIXEDLR);
                    seekBar_mixedLR.OnMouseMove(sender, e);
                }
            }
        }
        private void pictureBox_mixedLR_MouseUp(object sender, MouseEventArgs e)
        {
            if (state == Status.SHOWING_OPEN_FILE_DIALOG) return;

            if (e.Button == MouseButtons.Left)
            {
                if (!player.IsVbr())
                {
                    int x;
                    long newPos;
                    double durationTimesX;

                    x = e.Location.X;

                    // Clamps x to 0..width inclusive, because a captured drag can end outside the
                    // control; width itself maps to the full duration.
                    if (x < 0) x = 0;
                    else if (x >= seekBar_mixedLR.GetWidth())
                        x = seekBar_mixedLR.GetWidth();

                    // The multiplication is done in double before dividing, so no integer
                    // truncation happens at this step.
                    durationTimesX = player.GetDuration() * x;

                    // Position = duration * x / width, rounded by adding 0.5 and truncating; e.g.
                    // duration 1000, width 300, x 100 gives 333.33 + 0.5 = 333. The value then
                    // goes through ToMarkPointPos before SetPos.
                    player.SetPos(player.ToMarkPointPos((long)(durationTimesX / seekBar_mixedLR.GetWidth() + 0.5)));

                    // The position is read back from the player instead of reusing the computed
                    // value, so the time text and pictures follow what the player actually holds.
                    newPos = player.GetPos();
                    DrawCurrentTimeText(newPos);
                    UpdatePictureBox(newPos);

                    // Ends the drag begun in MouseDown.
                    SetState(Status.NONE);
                }
            }
        }
        private void pictureBox_mixedLR_SizeChanged(object sender, EventArgs e)
        {
            // After a resize the cursor is re-seeked to the current position so it lands on the
            // right pixel for the new width.
            seekBar_mixedLR.Seek(player.GetPos());
            seekBar_mixedLR.Invalidate();
        }
        private void label_expandingRange_Paint(object sender, PaintEventArgs e)
        {
            seekBar_expandingRange.OnPaint(sender, e);
            // The mixed bar draws its overlay from this bar's cursor, so it must repaint whenever
            // this bar does.
            seekBar_mixedLR.Invalidate();
        }
        private void label_expandingRange_MouseDown(object sender, MouseEventArgs e)
        {
            // Like the other seek bars, input is ignored while the open-file dialog is up.
            if (state == Status.SHOWING_OPEN_FILE_DIALOG) return;

            SetDummyFocus();

            if (e.Button == MouseButtons.Left)
            {
                seekBar_expandingRange.OnMouseDown(sender, e);
            }
        }
        private void label_expandingRange_MouseMove(object sender, MouseEventArgs e)
        {
            if (state == Status.SHOWING_OPEN_FILE_DIALOG) return;

            if (e.Button == MouseButtons.Left)
            {
                seekBar_expandingRange.OnMouseMove(sender, e);
            }
        }
        private void label_expandingRange_MouseUp(object sender, MouseEventArgs e)
        {
            if (state == Status.SHOWING_OPEN_FILE_DIALOG) return;

            if (e.Button == MouseButtons.Left)
            {
                long cursorPosInLabel;

                // Special case: when the cursor is less than one pixel wide and its left edge sits
                // on the last pixel (width - leftEdge == 1), the full duration is used so the
                // window is pinned to the end.
                if (((int)seekBar_expandingRange.GetCursorWidth()) < 1 &&
                    seekBar_expandingRange.GetWidth() - seekBar_expandingRange.GetCursorLeftEdgePos() == 1
                    )
                {
                    // The window's left edge becomes the end of the file in this edge case.
                    cursorPosInLabel = player.GetDuration();
                }
                else
                {
                    // Otherwise the left edge maps proportionally with integer division, e.g.
                    // duration 10000, width 500, left edge 125 gives 2500.
                    long pos = seekBar_expandingRange.GetCursorLeftEdgePos();
                    // Both factors are long, so duration times pixel position does not overflow.
                    cursorPosInLabel = player.GetDuration() * pos / seekBar_expandingRange.GetWidth();
                }

                // At x1 the zoomed view already spans the whole file, so moving the range cursor
                // only redraws when zoomed in.
                if (magnification > 1)
                {
                    // The bitmap is rebuilt with this time as its left edge first; markers are
                    // repositioned afterwards against the new window.
                    UpdateBitmap(UpdateBitmapOperationType.LeftEdge, cursorPosInLabel);
                    UpdateMarker();
                }
            }
        }
        private void label_expandingRange_SizeChanged(object sender, EventArgs e)
        {
            // The range cursor is centred on the middle of the zoomed window, start + duration/2,
            // e.g. start 4000 and duration 2000 give 5000; a window starting at 0 is seeked to 0
            // instead.
            long seekPos = seekBar_L_startPos;

            if (seekPos == 0)
                seekBar_expandingRange.Seek(0);
            else
                seekBar_expandingRange.Seek(seekBar_L_duration/2 + seekPos);

            seekBar_expandingRange.Invalidate();
        }
        private void pictureBox_L_Paint(object sender, PaintEventArgs e)
        {
            seekBar_L.OnPaint(sender, e);
        }
        private void pictureBox_L_MouseDown(object sender, MouseEventArgs e)
        {
            if (state == Status.SHOWING_OPEN_FILE_DIALOG) return;

            SetDummyFocus();

            if (e.Button == MouseButtons.Left)
            {
                if (player.IsVbr())
                {
                    FailureNoticeWindow("Not supported VBR file");
                }
                else
                {
                    // The context menu is detached so the left press can't pop it up. Cursor
                    // drawing is turned back on because SizeChanged hides it when the position
                    // lies outside the window.
                    SetState(Status.MOVING_CURSOR_L);
                    ((PictureBox)sender).ContextMenuStrip = null;
                    seekBar_L.SetDrawCursor(true);
                    seekBar_L.OnMouseDown(sender, e);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right press during a left-button drag is ignored.
                if (state != Status.MOVING_CURSOR_L)
                {
                    double baseXPos;

                    // Screen coordinates are stored; MouseMove measures the vertical zoom gesture
                    // against this point.
                    pictureBox_L_mouseDownPoint = System.Windows.Forms.Control.MousePosition;

                    Point pt = seekBar_L.PointToClient(pictureBox_L_mouseDownPoint);

                    // Time under the pointer = x * windowDuration / width, rounded, plus the
                    // window start; e.g. start 5000, duration 2000, width 400, x 100 gives 5500.
                    // This time is the centre for any zoom done by the drag that follows.
                    baseXPos = (double)pt.X * (double)seekBar_L_duration;
                    pictureBox_L_baseTime = (long)(baseXPos / seekBar_L.GetWidth() + 0.5) + seekBar_L_startPos;

                    ((PictureBox)sender).ContextMenuStrip = contextMenuStrip_L;
                }
            }
        }
        private void pictureBox_L_MouseMove(object sender, MouseEventArgs e)
        {
            if (state == Status.SHOWING_OPEN_FILE_DIALOG) return;

            if (e.Button == MouseButtons.Left)
            {
                if (!player.IsVbr())
                {
                    SetState(Status.MOVING_CURSOR_L);
                    seekBar_L.OnMouseMove(sender, e);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                if(state != Status.MOVING_CURSOR_L)
                {
                    // Zooming is skipped while a bitmap is still being built.
                    if( !player.IsCreatingBitmap() )
                    {
                        var now = System.Windows.Forms.Control.MousePosition;
                        // Screen Y grows downward, so a negative difference means the pointer
                        // moved up, which zooms in.
                        int diffY = now.Y - pictureBox_L_mouseDownPoint.Y;
                        bool isZoomIn = diffY < 0;

                        int operationCount;
                        int step;
                        int workMag;

                        // Every 20 pixels of vertical travel is one step, e.g. 65 pixels up gives
                        // 3 doublings, x4 becoming x32.
                        operationCount = Math.Abs(diffY)/ 20;

                        {
                            // The old value is kept to detect whether any step actually changed
                            // the zoom.
                            long keepMagnification = magnification;

                            if (isZoomIn)
                            {
                                for (step = 0; step < operationCount; step++)
                                {
                                    workMag = magnification;
                                    // Zoom in stops at x1024, even if more steps remain.
                                    if (workMag >= 1024) break;

                                    magnification = workMag * 2;
                                }
                            }
                            else
                            {
                                for (step = 0; step < operationCount; step++)
                                {
                                    workMag = magnification;
                                    // Zoom out stops at x1.
                                    if (workMag <= 1) break;

                                    magnification = workMag / 2;
                                }
                            }

                            if (magnification != keepMagnification)
                            {
                                // Rebuilds around the time captured at mouse down, so the zoom
                                // stays centred on the point first right-clicked.
                                UpdateBitmap(UpdateBitmapOperationType.Center, pictureBox_L_baseTime);

                                UpdateMarker();

                                workMag = magnification;
                                // Shows the new factor as "x" followed by the number, e.g. "x32".
                                label_magnification.Text = "x" + workMag;

                                if(isZoomIn)
                                {
                                    // Keeps the enlarge and reduce buttons consistent with the
                                    // 1..1024 limits; label_reduce_Click and label_enlarge_Click
                                    // depend on that to stay in range.
                                    if (magnification == 1024)
                                        label_enlarge.Enabled = false;

                                    label_reduce.Enabled = true;
                                }
                                else
                                {
                                    if (magnification == 1)
                                        label_reduce.Enabled = false;

                                    label_enlarge.Enabled = true;
                                }

                                // The reference Y moves to the current pointer only when the zoom
                                // changed, so further steps are counted from here. Motion that hit
                                // a limit keeps counting from the old point.
                                pictureBox_L_mouseDownPoint.Y = now.Y;

                                ((PictureBox)sender).ContextMenuStrip = null;
                            }
                        }
                    }
                }
            }
        }
        private void pictureBox_L_MouseUp(object sender, MouseEventArgs e)
        {
            if (state == Status.SHOWING_OPEN_FILE_DIALOG) return;

            if (e.Button == MouseButtons.Left)
            {
                if (!player.IsVbr())
                {
                    int x;
                    long newPos;
                    double durationTimesX;

                    x = e.Location.X;

                    if (x < 0) x = 0;
                    else if (x >= seekBar_L.GetWidth())
                        x = seekBar_L.GetWidth();

                    // Unlike the mixed bar, only the visible window's duration is scaled, and its
                    // start is added, so the release point maps into the zoomed range.
                    durationTimesX = seekBar_L_duration * x;

                    player.SetPos(player.ToMarkPointPos((long)(durationTimesX / seekBar_L.GetWidth() + 0.5) + seekBar_L_startPos));

                    newPos = player.GetPos();
                    DrawCurrentTimeText(newPos);
                    UpdatePictureBox(newPos);

                    SetState(Status.NONE);
                }
            }
        }
        private void pictureBox_L_SizeChanged(object sender, EventArgs e)
        {
            // The cursor is drawn only when the player position lies inside the window,
            // start..start+duration inclusive; the seek value is relative to the window start.
            long seekPos = player.GetPos() - seekBar_L_startPos;
            if (seekPos >= 0L && seekPos <= seekBar_L_duration)
            {
                seekBar_L.SetDrawCursor(true);
                seekBar_L.Seek(seekPos);
            }
            else
            {
                seekBar_L.SetDrawCursor(false);
            }

            seekBar_L.Invalidate();

            // Markers are re-laid out for the new pane width.
            UpdateMarker();
        }
        private void pictureBox_R_Paint(object sender, PaintEventArgs e)
        {
            seekBar_R.OnPaint(sender, e);
        }
        /// <summary>
        /// Mirrors the L pane handlers, but for the R channel's seek bar and its own state and
        /// mouse-down fields.
        /// </summary>
        private void pictureBox_R_MouseDown(object sender, MouseEventArgs e)
        {
            if (state == Status.SHOWING_OPEN_FILE_DIALOG) return;

            SetDummyFocus();

            if (e.Button == MouseButtons.Left)
            {
                if (player.IsVbr())
                {
                    FailureNoticeWindow("Not supported VBR file");
                }
                else
                {
                    SetState(Status.MOVING_CURSOR_R);
                    ((PictureBox)sender).ContextMenuStrip = null;
                    seekBar_R.SetDrawCursor(true);
                    seekBar_R.OnMouseDown(sender, e);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right press during a left-button drag of this pane is ignored.
                if (state != Status.MOVING_CURSOR_R)
                {
                    double baseXPos;

                    pictureBox_R_mouseDownPoint = System.Windows.Forms.Control.MousePosition;

                    Point pt = seekBar_R.PointToClient(pictureBox_R_mouseDownPoint);

                    // The R pane reuses the L window fields and contextMenuStrip_L, so both panes
                    // map pixels to the same time range and offer the same menu.
                    baseXPos = (double)pt.X * (double)seekBar_L_duration;
                    pictureBox_R_baseTime = (long)(baseXPos / seekBar_R.GetWidth() + 0.5) + seekBar_L_startPos;

                    ((PictureBox)sender).ContextMenuStrip = contextMenuStrip_L;
                }
            }
        }
        private void pictureBox_R_MouseMove(object sender, MouseEventArgs e)
        {
            if (state == Status.SHOWING_OPEN_FILE_DIALOG) return;

            if (e.Button == MouseButtons.Left)
            {
                if (!player.IsVbr())
                {
                    SetState(Status.MOVING_CURSOR_R);
                    seekBar_R.OnMouseMove(sender, e);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (state != Status.MOVING_CURSOR_R)
                {
                    if (!player.IsCreatingBitmap())
                    {
                        var now = System.Windows.Forms.Control.MousePosition;
                        int diffY = now.Y - pictureBox_R_mouseDownPoint.Y;
                        bool isZoomIn = diffY < 0;

                        int operationCount;
                        int step;
                        int workMag;

                        // Same 20-pixels-per-step gesture as the L pane, with the same 1..1024
                        // limits.
                        operationCount = Math.Abs(diffY) / 20;

                        {
                            long keepMagnification = magnification;

                            if (isZoomIn)
                            {
                                for (step = 0; step < operationCount; step++)
                                {
                                    workMag = magnification;
                                    if (workMag >= 1024) break;

                                    magnification = workMag * 2;
                                }
                            }
                            else
                            {
                                for (step = 0; step < operationCount; step++)
                                {
                                    workMag = magnification;
                                    if (workMag <= 1) break;

                                    magnification = workMag / 2;
                                }
                            }

                            if (magnification != keepMagnification)
                            {
                                // Centres the rebuild on the time captured at the R pane's mouse
                                // down.
                                UpdateBitmap(UpdateBitmapOperationType.Center, pictureBox_R_baseTime);

                                UpdateMarker();

                                workMag = magnification;
                                label_magnification.Text = "x" + workMag;

                                if (isZoomIn)
                                {
                                    if (magnification == 1024)
                                        label_enlarge.Enabled = false;

                                    label_reduce.Enabled = true;
                                }
                                else
                                {
                                    if (magnification == 1)
                                        label_reduce.Enabled = false;

                                    label_enlarge.Enabled = true;
                                }

                                // Only the R pane's reference point is advanced; the L pane's is
                                // untouched.
                                pictureBox_R_mouseDownPoint.Y = now.Y;

                                ((PictureBox)sender).ContextMenuStrip = null;
                            }
                        }
                    }
                }
            }
        }
        private void pictureBox_R_MouseUp(object sender, MouseEventArgs e)
        {
            if (state == Status.SHOWING_OPEN_FILE_DIALOG) return;

            if (e.Button == MouseButtons.Left)
            {
                if (!player.IsVbr())
                {
                    int x;
                    long newPos;
                    double durationTimesX;

                    x = e.Location.X;

                    if (x < 0) x = 0;
                    else if (x >= seekBar_R.GetWidth())
                        x = seekBar_R.GetWidth();

                    // Maps the release point through the shared L window, like
                    // pictureBox_L_MouseUp.
                    durationTimesX = seekBar_L_duration * x;

                    player.SetPos(player.ToMarkPointPos((long)(durationTimesX / seekBar_R.GetWidth() + 0.5) + seekBar_L_startPos));

                    newPos = player.GetPos();
                    DrawCurrentTimeText(newPos);
                    UpdatePictureBox(newPos);

                    SetState(Status.NONE);
                }
            }
        }
        private void pictureBox_R_SizeChanged(object sender, EventArgs e)
        {
            // Same visibility test as the L pane, using the shared window.
            long seekPos = player.GetPos() - seekBar_L_startPos;
            if (seekPos >= 0L && seekPos <= seekBar_L_duration)
            {
                seekBar_R.SetDrawCursor(true);
                seekBar_R.Seek(seekPos);
            }
            else
            {
                seekBar_R.SetDrawCursor(false);
            }

            seekBar_R.Invalidate();

            UpdateMarker();
        }

        private void pictureBox_peakLevelMeter_L_Paint(object sender, PaintEventArgs e)
        {
            // Only the background is drawn on paint; the level values are updated by
            // PeakLevelMeterTimerProc.
            DrawPeakLevelMeterBG(sender, e);
        }
        /// <summary>
        /// A resize forces a full repaint so the background is redrawn at the new size.
        /// </summary>
        private void pictureBox_peakLevelMeter_L_SizeChanged(object sender, EventArgs e)
        {
            ((PictureBox)sender).Invalidate();
        }
        private void pictureBox_peakLevelMeter_R_Paint(object sender, PaintEventArgs e)
        {
            DrawPeakLevelMeterBG(sender, e);
        }
        private void pictureBox_peakLevelMeter_R_SizeChanged(object sender, EventArgs e)
        {
            ((PictureBox)sender).Invalidate();
        }

        private void contextMenuStrip_L_Opened(object sender, EventArgs e)
        {
            // The pointer position is captured when the menu opens, because by the time an item is
            // clicked the pointer is over the menu, not the waveform.
            contextMenuStrip_L_openedPoint = System.Windows.Forms.Control.MousePosition;
        }
        private void addMarkerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int removedMarkIdx;
            // A negative index means no removed slot is free to reuse, so a new mark point is
            // appended below.
            removedMarkIdx = GetRemovedMarkPointIdx();

            // Uses the same pixel-to-time mapping as a left-button seek, applied to the point
            // where the menu opened.
            Point pt = seekBar_L.PointToClient(contextMenuStrip_L_openedPoint);

            double cursorM;
            cursorM = pt.X * (double)seekBar_L_duration;
            long newMarkPos = player.ToMarkPointPos((long)(cursorM / seekBar_L.GetWidth() + 0.5) + seekBar_L_startPos);

            #region Select backup
            //////////////////////////////////////////////////////////////////
            // DataGridView の選択状態を退避
            //////////////////////////////////////////////////////////////////
            var rows = new List<int>();

            // The selected row indexes are saved before the data source is detached, since
            // rebinding loses the selection.
            for (int i = 0; i < dataGridView_markPoint.SelectedRows.Count; i++)
                rows.Add(dataGridView_markPoint.SelectedRows[i].Index);

            // Sorted so the restore loop can match rows in one ascending pass.
            int[] selectRowsIndex = rows.ToArray();

            Array.Sort(selectRowsIndex);
            //////////////////////////////////////////////////////////////////
            #endregion

            int colWidthId = dataGridView_markPoint.Columns["ID"].Width;
            // Column widths are saved here and handed to AttatchDataGridViewMarkPoint after
            // rebinding.
            int colWidthTime = dataGridView_markPoint.Columns["Time(H:M:S.F)"].Width;

            // The grid is detached while the mark-point data changes and is reattached afterwards.
            dataGridView_markPoint.DataSource = null;

            if (removedMarkIdx < 0)
            {
                Point lblPt1;
                Point lblPt2;
                int lblPosX;

                // Pixel x of the new mark = width * (pos - start) / duration, e.g. width 400,
                // start 5000, duration 2000, pos 5500 gives 100; a zero-length window falls back
                // to 0.
                if (seekBar_L_duration > 0)
                    lblPosX = (int)(seekBar_L.GetWidth() * (newMarkPos - seekBar_L_startPos) / seekBar_L_duration);
                else
                    lblPosX = 0;

                lblPt1 = new Point(lblPosX, 0);
                // Converts the point from the seek bar's client area to the screen and then to
                // Panel2's client area, where the marker control is placed.
                lblPt2 = seekBar_L.PointToScreen(lblPt1);
                lblPt1 = splitContainer3.Panel2.PointToClient(lblPt2);

                AddMarkPoint(newMarkPos);
                // The new point was just appended, so its index is Count - 1.
                AddDataViewMarkPoint(newMarkPos, markPoint.Count - 1);
                AddMarker(splitContainer3.Panel2, lblPt1);
                AddMarkerSelected(false);
            }
            else // use removed mark point
            {
                // The freed slot is filled with the new position, and the grid row and marker for
                // that index are updated in place.
                UpdateMarkPoint(newMarkPos, removedMarkIdx);
                AddDataViewMarkPoint(newMarkPos, removedMarkIdx);
                UpdateMarker(removedMarkIdx);

                // Adding stays possible while another removed slot exists or fewer than 30 markers
                // have been created.
                SetControlEnabled(ControlType.AddMarker, GetRemovedMarkPointIdx() >= 0 || marker.Count < 30);

                SetControlEnabled(ControlType.DivideOnMarkPoint, true);

                UpdateMarkerSelected(false, removedMarkIdx);
            }

            AttatchDataGridViewMarkPoint(colWidthId, colWidthTime);

            #region Select
            //////////////////////////////////////////////////////////////////
            // DataGridView の選択状態を復活
            //////////////////////////////////////////////////////////////////
            var idx = 0;
            var selIdx = 0;

            // idx advances with i until every saved index is matched, so a row is selected exactly
            // when its index is the next sorted saved index; e.g. saved {1, 3} reselects rows 1
            // and 3 and clears the rest, including the new row.
            for (int i = 0; i < dataGridView_markPoint.Rows.Count; i++)
            {
                if (selIdx >= selectRowsIndex.Length)
                {
                    dataGridView_markPoint.Rows[i].Selected = false;
                    continue;
                }

                if (idx == selectRowsIndex[selIdx])
                {
                    dataGridView_markPoint.Rows[i].Selected = true;
                    selIdx++;
                }
                else
                {
                    dataGridView_markPoint.Rows[i].Selected = false;
                }

                idx++;
            }
            //////////////////////////////////////////////////////////////////
            #endregion

            dataGridView_markPoint.FirstDisplayedScrollingRowIndex = (dataGridView_markPoint.Rows.Count - 1);
        }
        private void deleteMarkerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int removedMarkerIdx;
            // The marker index comes from the control the context menu was opened on, through the
            // owning ContextMenuStrip's SourceControl.
            removedMarkerIdx = GetMarkerIdx(((ContextMenuStrip)((ToolStripMenuItem)sender).Owner).SourceControl);

            // Writes -1 as the slot's position, using the same call that
            // addMarkerToolStripMenuItem_Click uses to refill a slot, then updates the grid, the
            // marker and its selection for that index.
            UpdateMarkPoint(-1, removedMarkerIdx);
            RemoveDataViewMarkPoint(removedMarkerIdx);
            UpdateMarker(removedMarkerIdx);
            UpdateMarkerSelected(false, removedMarkerIdx);

            {
                SetControlEnabled(ControlType.AddMarker, GetRemovedMarkPointIdx() >= 0);
                // Dividing stays enabled only while some mark point remains available.
                SetControlEnabled(ControlType.DivideOnMarkPoint, GetAvailableMarkPointCount() > 0);
            }
        }

        private void dataGridView_markPoint_KeyDown(object sender, KeyEventArgs e)
        {
            // ShortCutKey gets the key first; if it marks the key handled, the grid does no
            // further processing.
            ShortCutKey(e);

            if (!e.Handled)
            {
                DataGridView dgv = (DataGridView)sender;
                if (dataGridView_markPoint.SelectedRows.Count > 0)
                {
                    if (e.KeyData == Keys.Delete)
                    {
                        // Deletion is skipped when the grid holds a single row.
                        if (dgv.RowCount != 1)
                        {
                            // Indexes are collected before any removal, so the loop doesn't read
                            // SelectedRows while rows are being removed.
                            var removeMarkerIdx = new List<Int32>();

                            for (int i = 0; i < dgv.SelectedRows.Count; i++)
                            {
                                var dv = (DataRowView)dgv.SelectedRows[i].DataBoundItem;

                                // The uncommitted new-row item and unbound rows are skipped; the
                                // ID column is 1-based, so 1 is subtracted to get the mark-point
                                // index.
                                if (dv != null && dv.IsNew == false)
                                    removeMarkerIdx.Add((int)dv.Row["ID"] - 1);
                            }

                            for (int i = 0; i < removeMarkerIdx.Count; i++)
                            {
                                // Each index is removed in the same order of calls as the
                                // context-menu delete, and the enabled flags are re-evaluated
                                // after every removal.
                                UpdateMarkPoint(-1, removeMarkerIdx[i]);
                                RemoveDataViewMarkPoint(removeMarkerIdx[i]);
                                UpdateMarker(removeMarkerIdx[i]);
                                UpdateMarkerSelected(false, removeMarkerIdx[i]);

                                {
                                    SetControlEnabled(ControlType.AddMarker, GetRemovedMarkPointIdx() >= 0);
                                    SetControlEnabled(ControlType.DivideOnMarkPoint, GetAvailableMarkPointCount() > 0);
                                }
                            }
                        }
                    }
                }
            }
        }
        private void dataGridView_markPoint_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the header row, index -1, are ignored.
            if (e.RowIndex >= 0)
            {
                DataGridView dgv = (DataGridView)sender;

                // The handler acts only on a real, committed row that isn't being edited, and it
                // uses the first selected row.
                if (dgv.SelectedRows.Count != 0 &&
                    !dgv.SelectedRows[0].IsNewRow &&
                    !dgv.CurrentCell.IsInEditMode)
                {
                    int idx = (int)((DataRowView)dgv.SelectedRows[0].DataBoundItem).Row["ID"] - 1;

                    // When zoomed, the bitmap is rebuilt centred on the mark before the cursor is
                    // seeked, so the cursor lands inside the new window; markers follow
                    // afterwards.
                    if(magnification > 1)
                        UpdateBitmap(UpdateBitmapOperationType.Center, markPoint[idx]);

                    SeekCursorToMarkerPos(idx);

                    if (magnification > 1)
                        UpdateMarker();
                }
            }
        }
        private void dataGridView_markPoint_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
        }
        private void dataGridView_markPoint_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;

            // The cast assumes every column edits through a text box control.
            DataGridViewTextBoxEditingControl tb = (DataGridViewTextBoxEditingControl)e.Control;
           
            // ？個別にイベントを外して付けないといけない
            tb.KeyPress -= new KeyPressEventHandler(dataGridViewTextBox_markPoint_KeyPress);

            //Time列の時だけイベントハンドラを付ける
            if (dgv.CurrentCell.OwningColumn.Name == "Time(H:M:S.F)")
            {
                //イベントハンドラを付ける
                tb.KeyPress +=
                    new KeyPressEventHandler(dataGridViewTextBox_markPoint_KeyPress);

                // Turning off clipboard shortcuts keeps text from being pasted in past the
                // KeyPress filter.
                tb.ShortcutsEnabled = false;
            }
        }
        private void dataGridView_markPoint_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Only non-null values in the Time column are reformatted.
            if (
                e.ColumnIndex >= 0 &&
                e.Value != null &&
                ((DataGridView)sender).Columns[e.ColumnIndex].Name == "Time(H:M:S.F)"
                )
            {
                var valueStr = e.Value.ToString();

                // An empty value is left as is.
                if (valueStr == String.Empty) return;
                
                TimeSpan timeSpan;
                // The stored text is parsed and re-rendered, so every row shows the same H:M:S.F
                // form whatever format it was stored in.
                timeSpan = ImprovedTimeSpanParse(valueStr);

                e.Value = TimeSpanToHMSF(timeSpan);
                e.FormattingApplied = true;
            }
        }
        private void dataGridView_markPoint_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;

            if(dgv.Columns[e.ColumnIndex].Name == "Time(H:M:S.F)")
            {
                // Runs only for values committed from edit mode; the typed text is normalized to
                // the same H:M:S.F form before it is stored.
                if (dgv.CurrentCell.IsInEditMode) // binding value into cell
                {
                    TimeSpan timeSpan;
                    timeSpan = ImprovedTimeSpanParse((string)e.Value);

                    e.Value = TimeSpanToHMSF(timeSpan);

                    e.ParsingApplied = true;
                }
            }
        }

        private void Form1_DragEnter(object sender, DragEventArgs e)
        {
            // ドラッグされているデータがFileDropか調べる
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // ファイルのドラッグの時はドロップ可能にする
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                // Anything other than a file drop is refused.
                e.Effect = DragDropEffects.None;
            }
        }
        private void Form1_LocationChanged(object sender, EventArgs e)
        {
            // Only the normal-state location is kept, so maximized or minimized positions don't
            // overwrite it.
            if(this.WindowState == FormWindowState.Normal)
                lastFormLoc = Location;
        }
        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            // Same rule as LocationChanged, for the window size.
            if (this.WindowState == FormWindowState.Normal)
                lastFormSize = Size;
        }

        private void splitContainer4_SizeChanged(object sender, EventArgs e)
        {
            // With a single channel the splitter is pushed to the full height, collapsing the
            // second pane, and it is forced back on every resize.
            if(player.GetChannels() == 1)
            {
                SplitContainer splitContainer4 = (SplitContainer)sender;
                splitContainer4.SplitterDistance = splitContainer4.Size.Height;
            }
        }
        private void splitContainer4_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {
            // Any attempt to move the splitter on a mono file is undone the same way.
            if (player.GetChannels() == 1)
            {
                SplitContainer splitContainer4 = (SplitContainer)sender;
                splitContainer4.SplitterDistance = splitContainer4.Size.Height;
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same call as label_save_Click.
            Save(null, false, -1);
        }
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveAs();
        }
        private void divideByEachMarksToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DivideOnMarkPoint();
        }
        private void divideByPlayingPositionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DivideOnCursor();
        }
        private void combineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Combine();
        }
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Exit();
        }
        private void addMarkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UserAddMark();
        }
        private void deleteMarkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UserDeleteMark();
        }
        private void versionInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            VerInfoNoticeWindow();
        }
        /// <summary>
        /// The label buttons below each call SetDummyFocus and then run the same action as the
        /// matching menu item.
        /// </summary>
        private void label_save_Click(object sender, EventArgs e)
        {
            SetDummyFocus();
            
            Save(null, false, -1);
        }
        private void label_saveAs_Click(object sender, EventArgs e)
        {
            SetDummyFocus();

            SaveAs();
        }
        private void label_mark_Click(object sender, EventArgs e)
        {
            SetDummyFocus();

            UserAddMark();
        }
        private void label_deleteMark_Click(object sender, EventArgs e)
        {
            SetDummyFocus();

            UserDeleteMark();
        }
        private void label_divide_Click(object sender, EventArgs e)
        {
            SetDummyFocus();

            DivideOnCursor();
        }
        private void label_combine_Click(object sender, EventArgs e)
        {
            SetDummyFocus();

            Combine();
        }
        private void label_stop_Click(object sender, EventArgs e)
        {
            SetDummyFocus();

            Stop();
        }
        private void label_pause_Click(object sender, EventArgs e)
        {
            SetDummyFocus();

            Pause();
        }
        private void label_play_Click(object sender, EventArgs e)
        {
            SetDummyFocus();

            Play();
        }
        private void label_mute_Click(object sender, EventArgs e)
        {
            SetDummyFocus();
            
            // Mute toggles the button, and the volume bar's enabled flag tracks the unmuted state.
            labelButton_mute.SetStatus(!labelButton_mute.GetStatus());

            seekBar_volume.SetEnabled(!seekBar_volume.GetEnabled());

            seekBar_volume.Invalidate();

            if (seekBar_volume.GetEnabled())
            {
                // Unmuting restores the level saved when muting.
                player.SetDecibelIndex(oldVolume);
            }
            else
            {
                // Muting saves the current level and then drops it to 0.
                oldVolume = player.GetDecibelIndex();
                player.SetDecibelIndex(0.0f);
            }
        }
        private void label_reduce_Click(object sender, EventArgs e)
        {
            SetDummyFocus();

            // Integer halving. The button is disabled at x1, which keeps the value from going
            // below 1.
            magnification /= 2;

            // Unlike right-drag zoom, the window keeps its current left edge instead of
            // recentring.
            UpdateBitmap(UpdateBitmapOperationType.LeftEdge, seekBar_L_startPos);

            UpdateMarker();

            label_magnification.Text = "x" + magnification;

            if (magnification == 1)
                label_reduce.Enabled = false;

            label_enlarge.Enabled = true;
        }
        private void label_enlarge_Click(object sender, EventArgs e)
        {
            SetDummyFocus();

            // Doubling by shift. The button is disabled at x1024, which keeps the value from going
            // above that.
            magnification <<= 1;

            UpdateBitmap(UpdateBitmapOperationType.LeftEdge, seekBar_L_startPos);
            
            UpdateMarker();

            label_magnification.Text = "x" + magnification;

            if (magnification == 1024)
                label_enlarge.Enabled = false;

            label_reduce.Enabled = true;
        }
        #endregion
    }
}
