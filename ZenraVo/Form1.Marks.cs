/*
 * Manages the user-placed marks on an audio timeline, which are kept in parallel stores: markPoint
 * holds positions, the marker list holds draggable controls on the seek-bar panel, markerSelected
 * holds selection flags, and dataViewMarkPoint holds grid rows whose ID is the slot index plus
 * one. Deleting a mark sets its markPoint slot to -1 rather than removing it, and the next add
 * reuses the first such slot, so the other marks keep their indices, control names and IDs.
 * LoadMarkPoint records a sorted baseline in oldMarkPoint, which IsSaveNeeded compares against.
 * Background threads wait for the player to finish saving before they run open, close or exit on
 * the UI thread. Helpers convert between TimeSpan values and an H:M:S.F text whose frame part
 * stays below 75.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Data;
using System.Runtime;
using Microsoft.VisualBasic;
using DDJString;
using Graphic;
using Utility;
using FileSearcher;
using DDJContents;
using DDJProgressDlg;
using DDJUtility;

namespace ZenraVo
{
    public partial class Form1 : Form
    {
        #region Mark Point functions

        /// <summary>
        /// Remove the specified mark point.
        /// </summary>
        /// <param name="_idx">Remove mark point index.</param>
        /// <returns>
        /// Returns false if succeeded.
        /// Returns true if failed.
        /// </returns>
        private bool RemoveDataViewMarkPoint(int _idx) {
            // The range check uses the markPoint count, not the table's row count, and any
            // in-range index returns false even if no row with a matching ID is found.
            if (_idx >= 0 && _idx < markPoint.Count) {
                {
                    int rowIdx = 0;
                    if (0 < dataViewMarkPoint.Table.Rows.Count) {
                        // Grid rows are keyed by slot index plus one, so slot 0 is the row with ID
                        // 1.
                        int _id = _idx + 1;
                        do {
                            DataRow _markPointRow = dataViewMarkPoint.Table.Rows[rowIdx];
                            // After a Remove, the next row shifts into the current position and
                            // rowIdx still increases, so the row following a removed one is not
                            // checked.
                            if ((int)_markPointRow["ID"] == _id) {
                                dataViewMarkPoint.Table.Rows.Remove(_markPointRow);
                            }

                            rowIdx++;
                        }
                        while (rowIdx < dataViewMarkPoint.Table.Rows.Count);
                    }
                }
                // New rows can be typed into the grid only while the table holds fewer than 30
                // rows, which is the same cap applied to the add-marker commands.
                dataGridView_markPoint.AllowUserToAddRows = dataViewMarkPoint.Table.Rows.Count < 30;
                return false;
            }

            return true;
        }

        #endregion

        #region Marker functions

        /// <summary>
        /// Remove the marker.
        /// </summary>
        /// <param name="_idx">Remove marker index.</param>
        /// <returns>
        /// Returns true if succeeded.
        /// Returns false if failed.
        /// </returns>
        private bool RemoveMarker(int _idx) {
            // The bound is taken from markPoint.Count because marker, markPoint and markerSelected
            // are indexed by the same slot number throughout this file. Unlike the other helpers
            // here, this one returns true on success.
            if (_idx >= 0 && _idx < markPoint.Count) {
                marker.RemoveAt(_idx);

                // Disable or enable the adding marker function if needed
                SetControlEnabled(ControlType.AddMarker, marker.Count < 30);

                // Disable or enable the dividing function on the marker if needed
                SetControlEnabled(ControlType.DivideOnMarkPoint, marker.Count > 0);

                return true;
            }

            return false;
        }
        #endregion

        #region Get or Set private members functions

        /// <summary>
        /// Marker controls are named with the prefix followed by their zero-based slot number.
        /// TrimStart removes every leading character found in the prefix's character set, so
        /// "Marker3" yields "3" and the result is 3. If the rest of the name is not an integer,
        /// int.Parse throws.
        /// </summary>
        private int GetMarkerIdx(Control _control) {
            string name = "Marker";
            return int.Parse(_control.Name.TrimStart(name.ToCharArray()));
        }

        /// <summary>
        /// Obtain the index of the removed mark point. If "removed mark point" is not exists, returns -1.
        /// </summary>
        /// <returns>
        /// Returns the index of the "removed mark point".
        /// If "removed mark point" is not exists, returns -1.
        /// </returns>
        private int GetRemovedMarkPointIdx() {
            // Finds the first free slot, meaning a markPoint entry equal to -1. For example,
            // [1200, -1, 800, -1] gives 1, and a list with no -1 entry, or an empty list, gives
            // -1.
            int idx;
            int removedMarkPointIdx = -1;

            idx = 0;
            if (0 < markPoint.Count) {
                do {
                    if (markPoint[idx] == -1) {
                        removedMarkPointIdx = idx;
                        break;
                    }
                    idx++;
                }
                while (idx < markPoint.Count);
            }

            return removedMarkPointIdx;
        }

        /// <summary>
        /// Returns the first slot whose flag is true, or -1 when no marker is selected. The callers
        /// treat that -1 as "no target".
        /// </summary>
        private int GetSelectedMarkerIdx() {
            int idx;
            int selectedMarkerIdx = -1;

            idx = 0;
            if (0 < markerSelected.Count) {
                do {
                    if (markerSelected[idx] == true) {
                        selectedMarkerIdx = idx;
                        break;
                    }
                    idx++;
                }
                while (idx < markerSelected.Count);
            }

            return selectedMarkerIdx;
        }

        /// <summary>
        /// Maps a slot index to the grid's display row by matching the bound row's ID against
        /// idx+1. The display position can differ from the slot once rows are sorted or reused,
        /// which is why the rows are searched rather than indexed directly.
        /// </summary>
        private int GetDataGridViewMarkPointRowIdx(int _idx) {
            int idx;
            int markPointRowIdx = -1;

            idx = 0;
            if (0 < dataGridView_markPoint.Rows.Count) {
                int _id = _idx + 1;
                do {
                    DataRowView _markPointRow = (DataRowView)dataGridView_markPoint.Rows[idx].DataBoundItem;
                    if ((int)_markPointRow.Row["ID"] == _id) {
                        markPointRowIdx = idx;
                        break;
                    }

                    idx++;
                }
                while (idx < dataGridView_markPoint.Rows.Count);
            }

            return markPointRowIdx;
        }

        /// <summary>
        /// Counts the slots that are not marked removed. For example, [1200, -1, 800] gives 2.
        /// </summary>
        private int GetAvailableMarkPointCount() {
            int idx;
            int numOfAvailableMarkPoint = 0;

            idx = 0;
            if (0 < markPoint.Count) {
                do {
                    if (markPoint[idx] != -1) {
                        numOfAvailableMarkPoint++;
                    }
                    idx++;
                }
                while (idx < markPoint.Count);
            }

            return numOfAvailableMarkPoint;
        }

        #endregion

        #region Marker events

        /// <summary>
        /// Each marker control sizes and reshapes itself on every paint. It becomes a thin vertical
        /// line spanning both seek bars, with a 17×17 numbered tag below the line whose image and
        /// colour depend on whether the marker is selected.
        /// </summary>
        private void marker_Paint(object _sender, PaintEventArgs _e) {
            Control _control = (Control)_sender;
            int _idx = GetMarkerIdx(_control);
            bool _selected = markerSelected[_idx];

            List<Point> _pointCollection = new List<Point>();
            Point _pt;
            Brush _brsh;

            Point _seekBar_L_pos = seekBar_L.PointToScreen(new Point(0, 0));
            Point _seekBar_R_pos = seekBar_R.PointToScreen(new Point(0, seekBar_R.GetHeight()));
            // The height is measured in screen coordinates from the top of seekBar_L to the bottom
            // of seekBar_R, plus one. For example, a top of 100 and a bottom of 260 give 161.
            int _h = (1 - _seekBar_L_pos.Y) + _seekBar_R_pos.Y;
            var _w = _control.Width;
            // Extra 17 pixels leave room for the tag image drawn below the line.
            _control.Height = (_h + 17);

            /////////////////////////////////////////////////////////////
            // Create the region which to be "Water drop" shape
            _pt = new Point((int)(_w * 0.5), _h - 1);
            // These four points outline the line strip. For a width of 17, the strip runs from x =
            // 8 ((int)8.5) to x = 9, from the top down to h-1.
            _pointCollection.Add(_pt);
            _pt = new Point((int)(_w * 0.5), 0);
            _pointCollection.Add(_pt);
            _pt = new Point(_w / 2 + 1, 0);
            _pointCollection.Add(_pt);
            _pt = new Point(_w / 2 + 1, _h - 1);
            _pointCollection.Add(_pt);

            // The tag outline is shifted down to the line's foot at h-1. End points are added in
            // forward order and start points in reverse, so together with the strip they form one
            // closed polygon.
            if (_selected == true) {
                for (int _idx0 = 0; _idx0 < selectedMarkerTagEndPoint.Length; ++_idx0) {
                    _pt = new Point(selectedMarkerTagEndPoint[_idx0].X, selectedMarkerTagEndPoint[_idx0].Y + (_h - 1));
                    _pointCollection.Add(_pt);
                }
                for (int _idx0 = selectedMarkerTagStartPoint.Length - 1; _idx0 >= 0; --_idx0) {
                    _pt = new Point(selectedMarkerTagStartPoint[_idx0].X, selectedMarkerTagStartPoint[_idx0].Y + (_h - 1));
                    _pointCollection.Add(_pt);
                }
            }
            else {
                for (int _idx0 = 0; _idx0 < markerTagEndPoint.Length; ++_idx0) {
                    _pt = new Point(markerTagEndPoint[_idx0].X, markerTagEndPoint[_idx0].Y + (_h - 1));
                    _pointCollection.Add(_pt);
                }
                for (int _idx0 = markerTagStartPoint.Length - 1; _idx0 >= 0; --_idx0) {
                    _pt = new Point(markerTagStartPoint[_idx0].X, markerTagStartPoint[_idx0].Y + (_h - 1));
                    _pointCollection.Add(_pt);
                }
            }

            GraphicsPath _gpath = new GraphicsPath();
            _gpath.AddPolygon(_pointCollection.ToArray());
            // Any previous region is disposed before it is replaced, because a new Region is built
            // on every paint.
            if (_control.Region != null) {
                IDisposable free = _control.Region as IDisposable;
                if (free != null) {
                    free.Dispose();
                }
                _control.Region = null;
            }
            _control.Region = new Region(_gpath);

            // Draw and filling the region with image
            Bitmap _bmp;
            if (_selected == true) {
                _bmp = bitmap_selectedMarker;
            }
            else {
                _bmp = bitmap_marker;
            }
            // The tag image fills the 17×17 box whose top edge sits at h-1.
            Rectangle _dstRect = new Rectangle(0, _h - 1, 17, 17);
            _e.Graphics.DrawImage(_bmp, _dstRect);

            /////////////////////////////////////////////////////////////
            // Draw the line
            int _alpha = 0xFF;
            int _red;
            int _green;
            int _blue;
            // The line colour depends only on the selection state.
            if (_selected == false) {
                _red = 0xF8;
                _green = 0x44;
                _blue = 0x44;
            }
            else {
                _red = 0xF2;
                _green = 0x8E;
                _blue = 0x37;
            }

            _brsh = new SolidBrush(Color.FromArgb(_alpha, _red, _green, _blue));
            // The line is drawn one pixel wide at the same x as the strip's left edge, from the
            // top to h, so it falls inside the clipped region.
            _e.Graphics.FillRectangle(_brsh, (int)(_w * 0.5), 0, 1, _h);
            if (_brsh != null) {
                _brsh.Dispose();
            }

            ////////////////////////////
            // Draw the string
            int _str_idx = _idx + 1;
            string _str = _str_idx.ToString();
            SizeF _txtSize = _e.Graphics.MeasureString(_str, font_marker);
            _brsh = new SolidBrush(Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF));
            // The label is the slot number plus one, centred in the 17×17 tag. For example, a text
            // width of 7 gives x = (17 − 7) × 0.5 = 5, and the y value is offset by h.
            _e.Graphics.DrawString(_str, font_marker, _brsh, (float)((17 - _txtSize.Width) * 0.5), (float)(((17 - _txtSize.Height) * 0.5) + _h));
            if (_brsh != null) {
                _brsh.Dispose();
            }

            if (_gpath != null) {
                _gpath.Dispose();
            }
            {
                IDisposable free = _pointCollection as IDisposable;
                if (free != null) {
                    free.Dispose();
                }
            }
        }

        /// <summary>
        /// Mouse input on markers is ignored while the open-file dialog state is active.
        /// </summary>
        private void marker_MouseDown(object _sender, MouseEventArgs _e) {
            if (state == Status.SHOWING_OPEN_FILE_DIALOG) {
                return;
            }

            SetDummyFocus();

            {
                int _idx;
                Point _pt;

                // A left press selects both the marker and its grid row, then stores the screen
                // position so that MouseMove can tell a click from a drag.
                if (_e.Button == MouseButtons.Left) {
                    _idx = GetMarkerIdx((Control)_sender);
                    UpdateMarkerSelected(true, _idx);
                    UpdateDataGridViewMarkPointSelected(true, _idx);

                    // marker move start
                    _pt = MousePosition;
                    this.marker_mouseDownedPoint = _pt;
                }
            }
        }

        /// <summary>
        /// Dragging is a two-stage state. A marker does not move until the pointer has gone more
        /// than 10 screen pixels horizontally from the press point, and after that every move
        /// repositions it.
        /// </summary>
        private void marker_MouseMove(object _sender, MouseEventArgs _e) {
            if (_e.Button == MouseButtons.Left) {
                if (allowMarkerMove == false) { 
                    // marker move mode
                    Point _pt = MousePosition;
                    if (Math.Abs(this.marker_mouseDownedPoint.X - _pt.X) > 10) {
                        allowMarkerMove = true;
                    }
                }

                if (allowMarkerMove == true) {
                    { // marker move mode
                        Point _pt = MousePosition;
                        Point _client_pt = seekBar_L.PointToClient(_pt);
                        int _clientX = _client_pt.X;

                        // The pointer is clamped to seekBar_L's client width, so a marker dragged
                        // past either end stops at the bar's start or end.
                        if (_clientX < 0) {
                            _clientX = 0;
                        }
                        else {
                            if (_clientX > seekBar_L.GetWidth()) {
                                _clientX = seekBar_L.GetWidth();
                            }
                        }

                        // Pixels are mapped proportionally onto the visible time range and
                        // rounded, then offset by the visible start. For example, a width of 500,
                        // a duration of 60000 and x = 250 give 30000 + seekBar_L_startPos, which
                        // ToMarkPointPos then adjusts.
                        double doublePos = ((double)seekBar_L_duration * _clientX);
                        long posNew = player.ToMarkPointPos((long)((doublePos / seekBar_L.GetWidth()) + 0.5) + seekBar_L_startPos);

                        int _idx = GetMarkerIdx((Control)_sender);
                        // The new position is written in this order: to the slot, then to its grid
                        // row, then to the marker controls.
                        UpdateMarkPoint(posNew, _idx);
                        UpdateDataViewMarkPoint(posNew, _idx);
                        UpdateMarker();

                        // Update forces each seek bar to repaint immediately instead of waiting
                        // for the next paint cycle.
                        seekBar_mixedLR.Update();
                        seekBar_L.Update();
                        seekBar_R.Update();
                    }
                }
            }
        }

        private void marker_MouseUp(object _sender, MouseEventArgs _e) {
            // The move handler runs once more at the release point so the final position is
            // recorded before drag mode is cleared.
            if (allowMarkerMove == true) {
                marker_MouseMove(_sender, _e);
                allowMarkerMove = false;
            }

            if (_e.Button == MouseButtons.Left) {
                // On a left release, including a plain click, the playback cursor is moved to this
                // marker's position.
                SeekCursorToMarkerPos(GetMarkerIdx((Control)_sender));
            }
        }

        private void marker_DoubleClick(object _sender, EventArgs _e) {
        }

        #endregion

        #region Controls' events

        /// <summary>
        /// Column setup runs only when a source is bound, because the named columns exist only
        /// after binding.
        /// </summary>
        private void SetDataGridViewFileListDataSourceProc(object _dataSource, int _width0, int _width1, int _width2) {
            dataGridView_fileList.DataSource = _dataSource;
            if (_dataSource != null) {
                InitDataGridViewFileList(_width0, _width1, _width2);
            }
        }

        private void SetDataGridViewFileListCellSelectedProc(DataGridViewCell _cell, bool _selected) {
            _cell.Selected = _selected;
        }

        private void SetDataGridViewFileListFirstDisplayedScrollingRowIndexProc(int _idx) {
            dataGridView_fileList.FirstDisplayedScrollingRowIndex = _idx;
        }

        /// <summary>
        /// A negative width leaves that column's current width unchanged, so callers can pass -1 to
        /// keep the existing layout.
        /// </summary>
        private void InitDataGridViewFileList(int _width0, int _width1, int _width2) {
            if (_width0 >= 0) {
                dataGridView_fileList.Columns["FileName"].Width = _width0;
            }
            if (_width1 >= 0) {
                dataGridView_fileList.Columns["RecordedTime"].Width = _width1;
            }
            if (_width2 >= 0) {
                dataGridView_fileList.Columns["Size(MB)"].Width = _width2;
            }
            // The "F" format shows the size column as fixed-point.
            dataGridView_fileList.Columns["Size(MB)"].DefaultCellStyle.Format = "F";

            // The blank-named column takes up the leftover width and cannot be used for sorting.
            dataGridView_fileList.Columns[" "].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridView_fileList.Columns[" "].SortMode = DataGridViewColumnSortMode.NotSortable;
        }

        private void AttatchDataGridViewFileList(int _width0, int _width1, int _width2) {
            SetDataGridViewFileListDataSourceProc(dataViewFileList, _width0, _width1, _width2);
        }

        /// <summary>
        /// ID is read-only because it is the slot index plus one and identifies the row to the rest
        /// of the code.
        /// </summary>
        private void InitDataGridViewMarkPoint(int _width0, int _width1) {
            dataGridView_markPoint.Columns["ID"].ReadOnly = true;
            if (_width0 >= 0) {
                dataGridView_markPoint.Columns["ID"].Width = _width0;
            }
            if (_width1 >= 0) {
                dataGridView_markPoint.Columns["Time(H:M:S.F)"].Width = _width1;
            }

            dataGridView_markPoint.Columns[" "].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridView_markPoint.Columns[" "].ReadOnly = true;
            dataGridView_markPoint.Columns[" "].SortMode = DataGridViewColumnSortMode.NotSortable;
        }

        private void AttatchDataGridViewMarkPoint(int _width0, int _width1) {
            // Rebinds the mark-point view and reapplies the column setup. UserAddMark uses this to
            // restore the grid after detaching it.
            dataGridView_markPoint.DataSource = dataViewMarkPoint;
            InitDataGridViewMarkPoint(_width0, _width1);
        }

        /// <summary>
        /// Enable or disable the specified control.
        /// </summary>
        /// <param name="_type">Control type constant.</param>
        /// <param name="_enabled">Enable or disable.</param>
        private void SetControlEnabled(ControlType _type, bool _enabled) {
            // The combined Divide menu item is enabled whenever either divide variant is enabled.
            // Each variant's case recurses into the Divide case, passing true or the other
            // variant's current state.
            switch (_type) {
                default:
                    break;

                case ControlType.AddMarker:
                    addMarkToolStripMenuItem.Enabled = _enabled;
                    addMarkerToolStripMenuItem.Enabled = _enabled;
                    label_mark.Enabled = _enabled;
                    break;

                case ControlType.DeleteMarker:
                    deleteMarkToolStripMenuItem.Enabled = _enabled;
                    label_deleteMark.Enabled = _enabled;
                    break;

                case ControlType.Divide:
                    divideToolStripMenuItem.Enabled = _enabled;
                    break;

                case ControlType.DivideOnMarkPoint:
                    divideByEachMarksToolStripMenuItem.Enabled = _enabled;
                    if (_enabled == true) {
                        SetControlEnabled(ControlType.Divide, true);
                    }
                    else {
                        SetControlEnabled(ControlType.Divide, divideByPlayingPositionToolStripMenuItem.Enabled);
                    }
                    break;

                case ControlType.DivideOnCursor:
                    divideByPlayingPositionToolStripMenuItem.Enabled = _enabled;
                    label_divide.Enabled = _enabled;
                    if (_enabled == true) {
                        SetControlEnabled(ControlType.Divide, true);
                    }
                    else {
                        SetControlEnabled(ControlType.Divide, divideByEachMarksToolStripMenuItem.Enabled);
                    }
                    break;

                case ControlType.Save:
                    saveToolStripMenuItem.Enabled = _enabled;
                    label_save.Enabled = _enabled;
                    break;
                case ControlType.SaveMenu:
                    saveToolStripMenuItem.Enabled = _enabled;
                    break;

                case ControlType.SaveButton:
                    label_save.Enabled = _enabled;
                    break;

                case ControlType.Combine:
                    label_combine.Enabled = _enabled;
                    combineToolStripMenuItem.Enabled = _enabled;
                    break;
                case ControlType.CombineMenu:
                    combineToolStripMenuItem.Enabled = _enabled;
                    break;
                case ControlType.CombineButton:
                    label_combine.Enabled = _enabled;
                    break;
            }

            return;
        }

        /// <summary>
        /// A key is marked handled, so the cell does not receive it, unless its code equals 0x08,
        /// equals 0x2E, or lies in the range 0x30 to 0x3A inclusive. Each (c &lt; X || c &gt; X)
        /// test means c is not equal to X.
        /// </summary>
        private void dataGridViewTextBox_markPoint_KeyPress(object _sender, KeyPressEventArgs _e) {
            if ((_e.KeyChar < 0x08 || _e.KeyChar > 0x08) && (_e.KeyChar < 0x2E || _e.KeyChar > 0x2E) && (_e.KeyChar < 0x30 || _e.KeyChar > 0x3A)) {
                _e.Handled = true;
            }
        }

        #endregion

        #region user event

        /// <summary>
        /// Adds a mark at the current playback position, either by filling the first removed slot
        /// or by appending a new slot, control and row. The grid is detached during the change and
        /// reattached afterwards, with its selection and column widths preserved.
        /// </summary>
        private void UserAddMark() {
            int idx;
            int removedMarkPointIdx = GetRemovedMarkPointIdx();
            long posNew = player.ToMarkPointPos(player.GetPos());

            {
                int idx0;
                int selectedPos = 0;
                List<int> selectedRowList = new List<int>();
                // The selected display row indices are saved now, because the selection is lost
                // when the DataSource is cleared.
                for (idx0 = 0; idx0 < dataGridView_markPoint.SelectedRows.Count; ++idx0) {
                    selectedRowList.Add(dataGridView_markPoint.SelectedRows[idx0].Index);
                }
                int[] selectedRows = selectedRowList.ToArray();

                {
                    IDisposable free = selectedRowList as IDisposable;
                    if (free != null) {
                        free.Dispose();
                    }
                }

                // The indices are sorted ascending so that the later restore loop can match them
                // with a single forward pass.
                Array.Sort(selectedRows);

                // The column widths are read while the grid is still bound and are passed back
                // into AttatchDataGridViewMarkPoint.
                int dataGridView_width0 = dataGridView_markPoint.Columns["ID"].Width;
                int dataGridView_width1 = dataGridView_markPoint.Columns["Time(H:M:S.F)"].Width;
                dataGridView_markPoint.DataSource = null;

                // A negative value means no slot is free, so every store grows by one and the new
                // mark takes index Count-1.
                if (removedMarkPointIdx < 0) {
                    // add the marker
                    Point _seekBar_L_pos;
                    Point _markesPanelClientPos;

                    AddMarkPoint(posNew);
                    AddDataViewMarkPoint(posNew, markPoint.Count - 1);

                    // The new marker control is placed at seekBar_L's origin, converted into the
                    // coordinates of the panel that hosts the markers.
                    _seekBar_L_pos = seekBar_L.PointToScreen(new Point(0, 0));
                    _markesPanelClientPos = splitContainer3.Panel2.PointToClient(_seekBar_L_pos);
                    AddMarker(splitContainer3.Panel2, _markesPanelClientPos);
                    AddMarkerSelected(false);

                    UpdateMarker(markPoint.Count - 1);
                }
                else {
                    // update marker
                    UpdateMarkPoint(posNew, removedMarkPointIdx);
                    // update marker
                    AddDataViewMarkPoint(posNew, removedMarkPointIdx);
                    // In the reuse branch, adding stays enabled if another removed slot remains or
                    // fewer than 30 marker controls exist. Dividing on marks becomes enabled
                    // because at least one mark now exists.
                    UpdateMarker(removedMarkPointIdx);

                    // Disable or enable the adding marker function if needed
                    SetControlEnabled(ControlType.AddMarker, GetRemovedMarkPointIdx() >= 0 || marker.Count < 30);
                    SetControlEnabled(ControlType.DivideOnMarkPoint, true);

                    UpdateMarkerSelected(false, removedMarkPointIdx);
                }

                // Rebinds the grid with the saved widths.
                AttatchDataGridViewMarkPoint(dataGridView_width0, dataGridView_width1);

                {
                    // This loop merges the sorted indices with the rows. For example, saved rows
                    // {3,1} are sorted to {1,3}, so row 0 is deselected, row 1 selected, row 2
                    // deselected, row 3 selected and all later rows deselected.
                    idx = 0;
                    selectedPos = 0;
                    if (0 < dataGridView_markPoint.Rows.Count) {
                        do {
                            if (selectedPos < selectedRows.Length) {
                                if (idx == selectedRows[selectedPos]) {
                                    dataGridView_markPoint.Rows[idx].Selected = true;
                                    ++selectedPos;
                                }
                                else {
                                    dataGridView_markPoint.Rows[idx].Selected = false;
                                }
                            }
                            else {
                                dataGridView_markPoint.Rows[idx].Selected = false;
                            }
                            ++idx;
                        }
                        while (idx < dataGridView_markPoint.Rows.Count);
                    }
                }
            }
            // The grid scrolls to its last row.
            dataGridView_markPoint.FirstDisplayedScrollingRowIndex = dataGridView_markPoint.Rows.Count - 1;
        }

        /// <summary>
        /// Deletes the selected marker by setting its slot to -1, the value treated as a free slot.
        /// The slot, its control and the other indices all remain, and the slot's grid row is
        /// removed.
        /// </summary>
        private void UserDeleteMark() {
            // If no marker is selected, this is -1, and RemoveDataViewMarkPoint rejects that
            // index.
            int idx = GetSelectedMarkerIdx();

            // update marker
            UpdateMarkPoint(-1, idx);
            RemoveDataViewMarkPoint(idx);
            UpdateMarker(idx);
            UpdateMarkerSelected(false, idx);

            // Disable or enable the adding marker function if needed
            SetControlEnabled(ControlType.AddMarker, GetRemovedMarkPointIdx() >= 0);

            // Dividing on marks stays enabled only while at least one slot still holds a position.
            SetControlEnabled(ControlType.DivideOnMarkPoint, GetAvailableMarkPointCount() > 0);
        }

        /// <summary>
        /// Reads the mark file and adds each stored mark through the same add-or-reuse logic as
        /// UserAddMark. It then records a sorted copy of the resulting positions as the baseline
        /// for IsSaveNeeded. It returns false only when the file fails to load.
        /// </summary>
        private bool LoadMarkPoint(string _filename) {
            Content contents = new Content();
            if (contents.LoadByFullPath(_filename) == false) {
                return false;
            }

            // With no stored marks, the else branch resets the commands to their empty state: add
            // enabled, divide-on-marks and delete disabled.
            int numOfMark = contents.GetMarkNum();
            if (numOfMark != 0) {
                long posNew = 0;
                AudioPlayer.MediaType playerType = player.GetMediaType();

                {
                    int idx = 0;
                    if (0 < numOfMark) {
                        do {
                            if (playerType == AudioPlayer.MediaType.MP3) {
                                // A stored value is converted as samples per sub-frame × value ×
                                // 1000 ÷ samples per second, rounded. For example, 1152 × 100 ×
                                // 1000 ÷ 44100 ≈ 2612.24, which gives 2612.
                                double positionNew = (double)player.GetMp3sSamplesPerSubFrame() * contents[idx] * 1000;
                                posNew = (long)((positionNew / player.GetSamplesPerSec()) + 0.5);
                            }
                            else if (playerType == AudioPlayer.MediaType.WAVE) {
                                double positionNew = (double)player.GetWavesSamplesPerSubFrame() * contents[idx] * 1000;
                                posNew = (long)((positionNew / player.GetSamplesPerSec()) + 0.5);
                            }

                            // Positions beyond the track length are clamped to the duration.
                            long nMaxPos = player.GetDuration();
                            if (posNew > nMaxPos) {
                                posNew = nMaxPos;
                            }

                            {
                                // add the marker
                                Point _seekBar_L_pos;
                                Point _markesPanelClientPos;

                                // A free slot is checked for each mark, so removed slots are
                                // refilled before new ones are appended.
                                int removedMarkPointIdx = GetRemovedMarkPointIdx();
                                if (removedMarkPointIdx < 0) {
                                    AddMarkPoint(posNew);
                                    AddDataViewMarkPoint(posNew, markPoint.Count - 1);

                                    _seekBar_L_pos = seekBar_L.PointToScreen(new Point(0, 0));
                                    _markesPanelClientPos = splitContainer3.Panel2.PointToClient(_seekBar_L_pos);
                                    AddMarker(splitContainer3.Panel2, _markesPanelClientPos);
                                    AddMarkerSelected(false);

                                    UpdateMarker(markPoint.Count - 1);
                                }
                                else {
                                    // update marker
                                    UpdateMarkPoint(posNew, removedMarkPointIdx);
                                    // update marker
                                    AddDataViewMarkPoint(posNew, removedMarkPointIdx);
                                    UpdateMarker(removedMarkPointIdx);

                                    // Disable or enable the adding marker function if needed
                                    SetControlEnabled(ControlType.AddMarker, GetRemovedMarkPointIdx() >= 0 || marker.Count < 30);
                                    SetControlEnabled(ControlType.DivideOnMarkPoint, true);

                                    UpdateMarkerSelected(false, removedMarkPointIdx);
                                }
                            }

                            ++idx;
                        }
                        while (idx < numOfMark);
                    }
                }
            }
            else {
                SetControlEnabled(ControlType.AddMarker, true);
                SetControlEnabled(ControlType.DivideOnMarkPoint, false);
                dataGridView_markPoint.AllowUserToAddRows = true;
                SetControlEnabled(ControlType.DeleteMarker, false);
            }

            {
                // The baseline keeps only slots holding a position (≥ 0), so removed slots do not
                // count.
                List<long> markPointViewList = new List<long>();
                int idx = 0;
                if (0 < markPoint.Count) {
                    do {
                        if (markPoint[idx] >= 0) {
                            markPointViewList.Add(markPoint[idx]);
                        }

                        ++idx;
                    }
                    while (idx < markPoint.Count);
                }

                if (oldMarkPoint != null) {
                    oldMarkPoint = null;
                }
                long[] _markPointArray = markPointViewList.ToArray();
                oldMarkPoint = _markPointArray;
                // Sorting after the assignment still sorts oldMarkPoint, because both names refer
                // to the same array.
                Array.Sort(_markPointArray);

                {
                    IDisposable free = markPointViewList as IDisposable;
                    if (free != null) {
                        free.Dispose();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reports whether the current marks differ from the loaded baseline as a set of positions.
        /// Slot order is ignored, so [5000, -1, 1000] matches a baseline of {1000, 5000} and
        /// returns false.
        /// </summary>
        private bool IsSaveNeeded() {
            int idx;
            long[] _oldMarkPoint = oldMarkPoint;
            // With no baseline recorded by LoadMarkPoint, nothing is considered changed.
            if (_oldMarkPoint == null) {
                return false;
            }

            int oldMarkPointCount = _oldMarkPoint.Length;
            // A different number of live marks means a change without comparing any values.
            if (GetAvailableMarkPointCount() != oldMarkPointCount) {
                return true;
            }

            List<long> markPointViewList = new List<long>();
            {
                int idx0 = 0;
                if (0 < markPoint.Count) {
                    do {
                        if (markPoint[idx0] >= 0) {
                            markPointViewList.Add(markPoint[idx0]);
                        }

                        ++idx0;
                    }
                    while (idx0 < markPoint.Count);
                }
            }

            long[] markPointArray = markPointViewList.ToArray();
            // Sorting puts the live positions in the same order as the baseline, so the two can be
            // compared index by index.
            Array.Sort(markPointArray);

            bool saveNeeded = false;
            idx = 0;
            int markPointArrayCount = markPointArray.Length;
            if (0 < markPointArrayCount) {
                _oldMarkPoint = oldMarkPoint;
                do {
                    if (markPointArray[idx] != _oldMarkPoint[idx]) {
                        saveNeeded = true;
                        break;
                    }
                    ++idx;
                }
                while (idx < markPointArrayCount);
            }

            {
                IDisposable free = markPointViewList as IDisposable;
                if (free != null) {
                    free.Dispose();
                }
            }
            return saveNeeded;
        }

        /// <summary>
        /// Returns the Yes, No or Cancel choice to the caller. The message names the currently
        /// loaded file.
        /// </summary>
        private DialogResult SaveConfirmationWindow() {
            return MessageBox.Show(this, "The marks in the " + player.GetFileName() + " file have changed.\nDo you want to save the changes?", this.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
        }

        #endregion

        #region FormControl member functions

        /// <summary>
        /// Any earlier open worker is stopped first, so at most one is tracked at a time. The abort
        /// flag is cleared before the new thread starts so that it does not see a stale request.
        /// </summary>
        private void AutoOpen() {
            this.AbortAutoOpen();

            this.autoOpenAbort = false;
            Thread _proc = new Thread(AutoOpenProc);
            autoOpenProc = _proc;
            _proc.Start(this);
        }

        private void AbortAutoOpen() {
            Thread _proc = autoOpenProc;
            if (_proc != null) {
                // The abort flag is set and then the caller busy-waits until the thread ends. A
                // worker still waiting for a save sees the flag and ends without opening.
                this.autoOpenAbort = true;
                if (_proc.IsAlive == true) {
                    do {
                        Thread.Sleep(1);
                    } while (autoOpenProc.IsAlive == true);
                }

                autoOpenProc = null;
            }
        }

        /// <summary>
        /// Runs on a worker thread. Form members are reached through the passed form, and Open is
        /// marshalled to the UI thread with Invoke.
        /// </summary>
        private static void AutoOpenProc(object _param) {
            Form1 f1 = (Form1)_param;

            // Waits for any save in progress to finish before opening, unless aborted meanwhile.
            if (f1.player.IsSaving() == true) {
                do {
                    Thread.Sleep(1);
                }
                while (f1.player.IsSaving() == true && f1.autoOpenAbort == false);
            }
            if (f1.autoOpenAbort == true) return;

            {
                // The operation value is a set of flags. If the OPEN bit is set, the open with no
                // arguments wins, and OPENAS with autoOpenFilename is used only when the OPEN bit
                // is clear.
                int _operation = f1.progressCallbackOperationType;
                if ((_operation & (int)ProgressCallbackOperationType.OPEN) != 0x00000000) {
                    OpenDelegate new_proc = new OpenDelegate(f1.Open);
                    // Invoke blocks this worker until Open has returned on the UI thread.
                    f1.Invoke(new_proc);

                }
                else if ((_operation & (int)ProgressCallbackOperationType.OPENAS) != 0x00000000) {
                    OpenAsDelegate new_proc = new OpenAsDelegate(f1.Open);
                    f1.Invoke(new_proc, new object[] { f1.autoOpenFilename });

                }
            }
        }

        /// <summary>
        /// Follows the same pattern as AutoOpen: stop any earlier close worker, clear its abort
        /// flag, then start a new worker that waits for saving before closing.
        /// </summary>
        private void AutoClose() {
            this.AbortAutoClose();

            this.autoCloseAbort = false;
            Thread _proc = new Thread(AutoCloseProc);
            autoCloseProc = _proc;
            _proc.Start(this);
        }

        /// <summary>
        /// Sets the abort flag, then polls every millisecond until the worker thread has ended
        /// before clearing the reference.
        /// </summary>
        private void AbortAutoClose() {
            Thread _proc = autoCloseProc;
            if (_proc != null) {
                this.autoCloseAbort = true;
                if (_proc.IsAlive == true) {
                    do {
                        Thread.Sleep(1);
                    } while (autoCloseProc.IsAlive == true);
                }

                autoCloseProc = null;
            }
        }

        private static void AutoCloseProc(object _param) {
            Form1 f1 = (Form1)_param;

            // Waits for any save in progress to finish before closing on the UI thread, unless
            // aborted meanwhile.
            if (f1.player.IsSaving() == true) {
                do {
                    Thread.Sleep(1);
                }
                while (f1.player.IsSaving() == true && f1.autoCloseAbort == false);
            }
            if (f1.autoCloseAbort == true) return;

            // The form closes through Invoke, so Close runs on the UI thread.
            CloseDelegate new_proc = new CloseDelegate(f1.Close);
            f1.Invoke(new_proc);
        }

        /// <summary>
        /// Unlike open and close, this worker has no abort flag. It always waits for any save to
        /// finish and then exits.
        /// </summary>
        private void AutoExit() {
            Thread _proc = new Thread(AutoExitProc);
            autoExitProc = _proc;
            _proc.Start(this);
        }

        /// <summary>
        /// Polls the player's saving state every millisecond with no timeout before invoking Exit
        /// on the UI thread.
        /// </summary>
        private static void AutoExitProc(object _param) {
            Form1 f1 = (Form1)_param;

            if (f1.player.IsSaving() == true) {
                do {
                    Thread.Sleep(1);
                }
                while (f1.player.IsSaving() == true);
            }

            ExitDelegate new_proc = new ExitDelegate(f1.Exit);
            f1.Invoke(new_proc);
        }

        #endregion


        #region Utility functions

        /// <summary>
        /// Makes a new TimeSpan object that represents the specified String(H:M:S.F).
        /// </summary>
        /// <param name="_s">A string(H:M:S.F) representing hours, minutes, seconds and frames. </param>
        /// <returns>Returns a TimeSpan object that represents the value of the specified String object.</returns>
        private TimeSpan ImprovedTimeSpanParse(string _s) {
            // Rewrites the grid's H:M:S.F text into a form TimeSpan.Parse accepts, converting the
            // frame part to milliseconds and hours of 24 or more to days. Any invalid shape, a
            // frame of 75 or more, a frame part longer than two digits, or any thrown exception
            // results in zero.
            string _text = _s;
            TimeSpan _time;

            try {
                int _colonIdx = _text.IndexOf(":");
                int _dotIdx = _text.IndexOf(".");
                // The text needs a colon at position 1 or later and a dot at position 5 or later,
                // with the colon before the dot, as in "0:00:00.00".
                if (_colonIdx >= 1 && _dotIdx >= 5 && _colonIdx < _dotIdx) {
                    // More than two digits after the dot is treated as invalid and parsed as zero.
                    if ((_text.Length - _dotIdx - 1) > 2) {
                        _text = "00:00:00.00";
                    }
                    else {
                        {
                            const int max = 75;
                            int _frame = int.Parse(_text.Substring(_dotIdx + 1, _text.Length - _dotIdx - 1));
                            if (_frame >= max) {
                                _text = "00:00:00.00";
                            }
                            else {
                                // The hour part is everything before the first colon, and the
                                // minute and second part between the colon and the dot is copied
                                // unchanged.
                                int _hour = int.Parse(_text.Substring(0, _colonIdx));
                                int _millisecond = (int)FrameToMillisecond(_frame);
                                if (_hour >= 24) {
                                    int _day;
                                    int _cappedDay;
                                    // For example, hours 25 give day 1 and "1.01:mm:ss.fff", the
                                    // day.hours form that TimeSpan parses. The day count is capped
                                    // at 99.
                                    _day = _hour / 24;
                                    _cappedDay = _day;
                                    if (_cappedDay > 99) {
                                        _cappedDay = 99;
                                    }
                                    _text = _cappedDay.ToString() + "." + (_hour - _day * 24).ToString("#00") + _text.Substring(_colonIdx, _dotIdx - _colonIdx) + "." + _millisecond.ToString("#000");
                                }
                                else {
                                    // For example, "1:02:03.10" becomes "01:02:03." followed by
                                    // the three-digit millisecond value of 10 frames.
                                    _text = _hour.ToString("#00") + _text.Substring(_colonIdx, _dotIdx - _colonIdx) + "." + _millisecond.ToString("#000");
                                }
                            }
                        }
                    }
                }
                else {
                    _text = "00:00:00.00";
                }

                _time = TimeSpan.Parse(_text);
            }
            catch (Exception e) {
                Debug.WriteLine(e.Message);

                // Any parse failure falls back to zero rather than raising an exception to the
                // caller.
                _time = TimeSpan.FromSeconds(0);
            }

            return _time;
        }


        /// <summary>
        /// Convert the millisecond to frame.
        /// </summary>
        /// <param name="_millisecond">Millisecond to be converted.</param>
        /// <returns>Returns frame.</returns>
        private long MillisecondToFrame(long _millisecond) {
            // Divides by the frame length and adds 0.5 before the cast truncates, which rounds to
            // the nearest frame.
            return (long)((_millisecond / LENGTH_ONE_FRAME) + 0.5);
        }

        /// <summary>
        /// Convert the frame to millisecond.
        /// </summary>
        /// <param name="_frame">Frame to be converted.</param>
        /// <returns>Returns millisecond.</returns>
        private long FrameToMillisecond(long _frame) {
            // Multiplies the frame count by the frame length and truncates the result to whole
            // milliseconds.
            return (long)(LENGTH_ONE_FRAME * _frame);
        }


        /// <summary>
        /// Convert the instance of TimeSpan to the time string of H:M:S.F format.
        /// </summary>
        /// <param name="_timeSpan">TimeSpan object to be converted.</param>
        /// <returns>Returns the time string of H:M:S.F format.</returns>
        private string TimeSpanToHMSF(TimeSpan _timeSpan) {
            {
                // When the milliseconds would round up to frame 75, which is outside the range the
                // parser accepts, the remainder of the second is added, so the text shows the next
                // whole second with frame 00.
                long _maxFrame = 75;
                if (MillisecondToFrame(_timeSpan.Milliseconds) == _maxFrame) {
                    TimeSpan _timeSpan1 = new TimeSpan(0, 0, 0, 0, (1000 - _timeSpan.Milliseconds));
                    _timeSpan = _timeSpan.Add(_timeSpan1);
                }
            }

            // Days are folded into hours, so a span longer than 24 hours shows as a single hour
            // count rather than wrapping around.
            int _day = _timeSpan.Days;
            int _hour = (_day * 24) + _timeSpan.Hours;
            if (_hour <= 999) {
                return _hour.ToString("#000") + ":" + _timeSpan.Minutes.ToString("#00") + ":" + _timeSpan.Seconds.ToString("#00") + "." + MillisecondToFrame(_timeSpan.Milliseconds).ToString("#00");
            }
            else {
                // Hour counts above 999 are written without padding and keep all their digits.
                return _hour.ToString() + ":" + _timeSpan.Minutes.ToString("#00") + ":" + _timeSpan.Seconds.ToString("#00") + "." + MillisecondToFrame(_timeSpan.Milliseconds).ToString("#00");
            }
        }

        #endregion

        #region Notice Window

        /// <summary>
        /// Only the revision part of the executing assembly's version is read; the rest of the
        /// version text is fixed in the message.
        /// </summary>
        private void VerInfoNoticeWindow() {
            Version _verInfo = Assembly.GetExecutingAssembly().GetName().Version;
            MessageBox.Show(this, "QUABETRO Mark Editor" + "\n\n" + "Version 2.0.0." + _verInfo.Revision + "\n\n" + "(C) 2012. Example Audio Corp. All rights reserved.", this.Text + "                                      ", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Shows a warning box with the form's title and a single OK button.
        /// </summary>
        private void FailureNoticeWindow(string _msg) {
            MessageBox.Show(this, _msg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        #endregion
    }
}
