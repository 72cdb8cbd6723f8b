/*
 * Builds waveform overview bitmaps for the left channel, the right channel and their combined
 * envelope. AddData folds incoming samples into per-entry maximum and minimum lists, sized at Init
 * so that the whole expected input fills m entries per pixel column. After each call it draws the
 * new entries onto the bitmaps without clearing them. DrawBitmap instead clears the selected views
 * and redraws a sample range from their left edge at a chosen zoom. Both paths end in
 * InternalDrawBitmap, which merges entries into one top and one bottom point per column and joins
 * them with a polyline. Init must run before the other calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace Graphic {
    /// <summary>
    /// Bit flags that callers OR into the int _type arguments; Init creates views for LEFT, RIGHT
    /// and MIXED_LR only, in that order.
    /// </summary>
    public enum WaveDataBitmapType {
        NONE = 0,
        LEFT = 1,
        RIGHT = 2,
        MIXED_LR = 4,
        MAX = 8
    };

    public class WaveDataBitmapGen : IDisposable {
        private static int RGB_PEN = unchecked( (int)0xff7B7B7B );

        /// <summary>
        /// Total sample count given to Init; DrawBitmap scales sample positions by it to get entry
        /// indices.
        /// </summary>
        private long totalSamples;
        /// <summary>
        /// Entries per pixel column in the full-width view; InternalDrawBitmap divides it by its _m
        /// argument.
        /// </summary>
        private int m;
        /// <summary>
        /// Whole samples per entry; the fractional rest is kept in paddingPerSamplesPerPixel and
        /// carried forward by AddData.
        /// </summary>
        private uint samplesPerPixel;
        private double paddingPerSamplesPerPixel;
        /// <summary>
        /// Requested views, parallel to bitmap: type[i] is drawn into bitmap[i].
        /// </summary>
        List<WaveDataBitmapType> type;
        Bitmap[] bitmap;
        Pen pen;
        /// <summary>
        /// Row of value 0. A sample v maps to row halfHeight − v·halfHeight, so 1 lands on row 0
        /// and −1 on row 2·halfHeight.
        /// </summary>
        int halfHeight;
        /// <summary>
        /// Index 0 holds each entry's maximum and index 1 its minimum, and the last entry is the
        /// one AddData is filling. Every entry starts at 0, so each maximum is at least 0, each
        /// minimum at most 0, and every band touches the centre line.
        /// </summary>
        List<float>[] left;
        List<float>[] right;

        /// <summary>
        /// Puts every field in a neutral state so the Term call at the start of Init has nothing to
        /// release.
        /// </summary>
        public WaveDataBitmapGen( long _totalSamples, int _m, int _width, int _height, int _type ) {
            totalSamples = 0;
            m = 0;
            samplesPerPixel = 0;
            paddingPerSamplesPerPixel = 0;
            type = null;
            bitmap = null;
            pen = null;
            halfHeight = 0;
            left = null;
            right = null;

            count = 0;
            padding = 0;
            oldBufCount = 0;
            Init( _totalSamples, _m, _width, _height, _type );
        }

        private void Destroy() {
            Term();
        }

        /***********************************************************************
        機能      ：全てのビットマップ領域、スケール情報を初期化する。

        引数      ：
        _m			長さ m/256 [ms]あたりの若数
        _totalSamples			全バッファのデータサイズ[Byte]
        _width		始めのブロック(Graphic1要素分)の幅[pixel]
        _height		ビットマップの高さ

        戻り値    ：
        true	 ： 正常終了
        false    ： エラー終了
         ***********************************************************************/
        public bool  Init( long _totalSamples, int _m, int _width, int _height, int _type ) {
            bool result = false;
            try {
                Term();	/* 初期化 */

                totalSamples = _totalSamples;
                m = _m;

                // Example: 441000 total samples, m = 4 and width 500 give 220.5 samples per entry,
                // so samplesPerPixel is 220 and the fraction is 0.5. The 2000 entries that input
                // fills then cover 500 columns at 4 entries each.
                double samples_per_pixel = (double)_totalSamples / (double)_m / (double)_width;
                samplesPerPixel = (uint)samples_per_pixel;				/* 1pixelあたりのサンプル数 */
                paddingPerSamplesPerPixel = samples_per_pixel - (double)samplesPerPixel;

                type = new List<WaveDataBitmapType>();
                // Example: _type 5 (LEFT | MIXED_LR) yields two views, bitmap[0] for the left
                // channel and bitmap[1] for the mix; _type 0 yields none.
                if ( ( _type & (int)WaveDataBitmapType.LEFT ) != 0 ) {
                    type.Add( WaveDataBitmapType.LEFT );
                }
                if ( ( _type & (int)WaveDataBitmapType.RIGHT ) != 0 ) {
                    type.Add( WaveDataBitmapType.RIGHT );
                }
                if ( ( _type & (int)WaveDataBitmapType.MIXED_LR ) != 0 ) {
                    type.Add( WaveDataBitmapType.MIXED_LR );
                }

                bitmap = new Bitmap[type.Count];
                for ( int i = 0; i < type.Count; i++ ) {
                    bitmap[i] = new Bitmap( _width, _height );
                }

                pen = new Pen( Color.FromArgb( RGB_PEN ) );

                halfHeight = _height / 2;

                left = new List<float>[2];
                right = new List<float>[2];
                // Each list starts with one open entry at 0, which AddData widens sample by
                // sample.
                for ( int ch = 0; ch < 2; ch++ ) {
                    left[ch] = new List<float>();
                    left[ch].Add( 0f );
                    right[ch] = new List<float>();
                    right[ch].Add( 0f );
                }
                result = true;
            } catch ( Exception ) {
                result = false;
            }
            return result;
        }

        /***********************************************************************
        機能      ：ビットマップの終了処理。

        引数      ：なし

        戻り値    ：true ： 正常終了

        備考      ：

        作成日付  ：2003/07/04
        ***********************************************************************/
        public bool Term() {
            // Also resets the AddData position, so data added after a new Init starts at entry 0
            // and column 0.
            oldBufCount = 0;
            padding = 0;
            count = 0;

            if ( right != null ) {
                for ( int i = 0; i < right.Length; i++ ) {
                    if ( right[i] != null ) {
                        IDisposable disposable = right[i] as IDisposable;
                        if ( disposable != null ) disposable.Dispose();
                        right[i] = null;
                    }
                }
                right = null;
            }
            if ( left != null ) {
                for ( int i = 0; i < left.Length; i++ ) {
                    if ( left[i] != null ) {
                        IDisposable disposable = left[i] as IDisposable;
                        if ( disposable != null ) disposable.Dispose();
                        left[i] = null;
                    }
                }
                left = null;
            }

            halfHeight = 0;

            if ( pen != null ) {
                pen.Dispose();
                pen = null;
            }

            // Disposes every bitmap, including any that callers got from GetBitmap.
            if ( bitmap != null ) {
                for ( int i = 0; i < bitmap.Length; i++ ) {
                    if ( bitmap[i] != null ) bitmap[i].Dispose();
                    bitmap[i] = null;
                }
                bitmap = null;
            }

            if ( type != null ) {
                IDisposable disposable = type as IDisposable;
                if ( disposable != null ) disposable.Dispose();
                type = null;
            }

            paddingPerSamplesPerPixel = 0;
            samplesPerPixel = 0;
            m = 0;
            totalSamples = 0;


            return true;
        }

        /***********************************************************************
        引数	：
        _start	：ビットマップにする始めのインデックス
        _end	：ビットマップにする終りのインデックス
        戻り値	：
        true	 ：正常終了
        false	：エラー終了
        備考	：
        ***********************************************************************/
        public bool DrawBitmap( long _start, long _end, int _m, int _type ) {
            // Converts sample positions to entry indices by proportion, multiplying in long
            // arithmetic before dividing. With 2001 entries and 441000 total samples, position
            // 220500 maps to 2001·220500/441000 = 1000. A zero totalSamples throws here instead of
            // returning false. _m sets the zoom: _m = 1 shows m entries per column and _m = m
            // shows one.
            return InternalDrawBitmap( (int)( left[0].Count * _start / totalSamples ), (int)( left[0].Count * _end / totalSamples ), _m, _type, true );
        }

        /// <summary>
        /// Returns null when _type was not among the views Init set up, including any combination
        /// of flags, since each view holds a single flag.
        /// </summary>
        public Bitmap GetBitmap( WaveDataBitmapType _type ) {
            Bitmap result = null;
            for ( int i = 0; i < type.Count; i++ ) {
                if ( type[i] == _type ) {
                    result = bitmap[i];
                    break;
                }
            }
            return result;
        }
        public Bitmap[] GetBitmap() {
            return bitmap;
        }

        /// <summary>
        /// Ties return _a. Max and Min widen entries in AddData and merge the two channels in the
        /// mixed view.
        /// </summary>
        private float Max( float _a, float _b ) {
            if ( _a >= _b ) return _a;
            return _b;
        }

        private float Min( float _a, float _b ) {
            if ( _a <= _b ) return _a;
            return _b;
        }

        /***********************************************************************
        機能    ：_start, _endとm（init時に設定した値）に基づいてList<float>の配列から画像を作る

        引数    ：
        _start  ：描画する領域の開始インデックス。(インデックスはバッファのインデックス。1要素はsamples_per_pexelバイト)
        _end     ：描画する領域の終了インデックス。(インデックスはバッファのインデックス。1要素はsamples_per_pexelバイト)
        _m      : 描画領域の全体長  _m/256[ms]

        戻り値  ：
        true ：正常終了
        false ：エラー終了
         ***********************************************************************/
        private bool InternalDrawBitmap( int _start, int _end, int _m, int _type, bool _fromLeftEdge ) {
            // Draws a min/max outline. Each pixel column gets two points, top and bottom, and
            // DrawLines zig-zags between them, so dense data reads as a filled band. Views whose
            // flag is missing from _type are neither cleared nor redrawn, and they keep their
            // previous image. A view with fewer than two points in the range gets no line.
            bool result = false;
            try {
                // One point list per view. The lists are filled while scanning the whole range and
                // drawn only afterwards.
                List<Point>[] point = new List<Point>[type.Count];

                for ( int iFig = 0; iFig < type.Count; iFig++ ) {
                    point[iFig] = new List<Point>();
                    // Only a left-edge redraw clears the views; incremental draws from AddData
                    // paint over what is already there.
                    if ( _fromLeftEdge ) {
                        switch ( type[iFig] ) {
                            case WaveDataBitmapType.LEFT:
                                if ( ( _type & (int)WaveDataBitmapType.LEFT ) != 0 ) {
                                    Graphics g = Graphics.FromImage( bitmap[iFig] );
                                    g.Clear( Color.Transparent );
                                    g.Dispose();
                                    g = null;
                                }
                                break;

                            case WaveDataBitmapType.RIGHT:
                                if ( ( _type & (int)WaveDataBitmapType.RIGHT ) != 0 ) {
                                    Graphics g = Graphics.FromImage( bitmap[iFig] );
                                    g.Clear( Color.Transparent );
                                    g.Dispose();
                                    g = null;
                                }
                                break;

                            case WaveDataBitmapType.MIXED_LR:
                                if ( ( _type & (int)WaveDataBitmapType.MIXED_LR ) != 0 ) {
                                    Graphics g = Graphics.FromImage( bitmap[iFig] );
                                    g.Clear( Color.Transparent );
                                    g.Dispose();
                                    g = null;
                                }
                                break;
                        }
                    }
                }
                // Example: m = 4 with _m = 1 gives 4 entries per column, and _m = 4 gives 1. An _m
                // above m makes this 0, so the division below throws and the method returns false.
                int entriesPerColumn = m / _m;			/* sample_pre_bitmap_size */

                // −1 matches no column, so the first entry of each view starts a new pair of
                // points.
                int[] lastColumn = new int[type.Count];
                for ( int iFig = 0; iFig < type.Count; iFig++ ) {
                    lastColumn[iFig] = -1;
                }
                // Entries past the end of the data are skipped, so _end may exceed the list.
                for ( int i = _start; i <= _end && i < left[0].Count; i++ ) {
                    for ( int iFig = 0; iFig < type.Count; iFig++ ) {
                        int index;
                        // A left-edge redraw puts _start at column 0. Incremental drawing uses the
                        // absolute entry index, so each entry lands on its fixed column whichever
                        // AddData call draws it.
                        if ( _fromLeftEdge ) {
                            index = ( i - _start ) / entriesPerColumn;
                        } else {
                            index = i / entriesPerColumn;
                        }
                        switch ( type[iFig] ) {
                            case WaveDataBitmapType.LEFT:
                                if ( ( _type & (int)WaveDataBitmapType.LEFT ) != 0 ) {
                                    // An entry in a column already started only moves that
                                    // column's pair outward: the top point keeps the smaller y
                                    // (higher value) and the bottom point the larger. Example with
                                    // halfHeight 50: maxima 0.2 and 0.6 give rows 40 and 20, and
                                    // 20 is kept.
                                    if ( index == lastColumn[iFig] && point[iFig].Count >= 2 ) {
                                        double s = (double)halfHeight - left[0][i] * (double)halfHeight;
                                        int height = (int)s;
                                        int last = point[iFig].Count - 2;
                                        if ( height < point[iFig][last].Y ) {
                                            point[iFig][last] = new Point( index, height );
                                        }
                                        s = (double)halfHeight - left[1][i] * (double)halfHeight;
                                        height = (int)s;
                                        int last2 = last + 1;
                                        if ( height > point[iFig][last2].Y ) {
                                            point[iFig][last2] = new Point( index, height );
                                        }
                                    } else {
                                        // A new column appends its top point, then its bottom
                                        // point, so the polyline runs down each column and then to
                                        // the next column's top.
                                        double s = (double)halfHeight - left[0][i] * (double)halfHeight;
                                        int height = (int)s;
                                        point[iFig].Add( new Point( index, height ) );
                                        s = (double)halfHeight - left[1][i] * (double)halfHeight;
                                        height = (int)s;
                                        point[iFig].Add( new Point( index, height ) );
                                        lastColumn[iFig] = index;	/*一致を合わせる*/
                                    }
                                }
                                break;

                            case WaveDataBitmapType.RIGHT:
                                if ( ( _type & (int)WaveDataBitmapType.RIGHT ) != 0 ) {
                                    if ( index == lastColumn[iFig] && point[iFig].Count >= 2 ) {
                                        double s = (double)halfHeight - right[0][i] * (double)halfHeight;
                                        int height = (int)s;
                                        int last = point[iFig].Count - 2;
                                        if ( height < point[iFig][last].Y ) {
                                            point[iFig][last] = new Point( index, height );
                                        }
                                        s = (double)halfHeight - right[1][i] * (double)halfHeight;
                                        height = (int)s;
                                        int last2 = last + 1;
                                        if ( height > point[iFig][last2].Y ) {
                                            point[iFig][last2] = new Point( index, height );
                                        }
                                    } else {
                                        double s = (double)halfHeight - right[0][i] * (double)halfHeight;
                                        int height = (int)s;
                                        point[iFig].Add( new Point( index, height ) );
                                        s = (double)halfHeight - right[1][i] * (double)halfHeight;
                                        height = (int)s;
                                        point[iFig].Add( new Point( index, height ) );
                                        lastColumn[iFig] = index;	/*一致を合わせる*/
                                    }
                                }
                                break;

                            case WaveDataBitmapType.MIXED_LR:
                                if ( ( _type & (int)WaveDataBitmapType.MIXED_LR ) != 0 ) {
                                    if ( index == lastColumn[iFig] && point[iFig].Count >= 2 ) {
                                        // The mixed view's top is the higher of the two channel
                                        // maxima and its bottom the lower of the two minima, so
                                        // its band encloses both channels.
                                        double s = (double)halfHeight - Max( left[0][i], right[0][i] ) * (double)halfHeight;
                                        int height = (int)s;
                                        int last = point[iFig].Count - 2;
                                        if ( height < point[iFig][last].Y ) {
                                            point[iFig][last] = new Point( index, height );
                                        }
                                        s = (double)halfHeight - Min( left[1][i], right[1][i] ) * (double)halfHeight;
                                        height = (int)s;
                                        int last2 = last + 1;
                                        if ( height > point[iFig][last2].Y ) {
                                            point[iFig][last2] = new Point( index, height );
                                        }
                                    } else {
                                        double s = (double)halfHeight - Max( left[0][i], right[0][i] ) * (double)halfHeight;
                                        int height = (int)s;
                                        point[iFig].Add( new Point( index, height ) );
                                        s = (double)halfHeight - Min( left[1][i], right[1][i] ) * (double)halfHeight;
                                        height = (int)s;
                                        point[iFig].Add( new Point( index, height ) );
                                        lastColumn[iFig] = index;	/*一致を合わせる*/
                                    }
                                }
                                break;
                        }
                    }
                }
                // DrawLines needs at least two points, hence the count check; a single column
                // already supplies two.
                for ( int iFig = 0; iFig < type.Count; iFig++ ) {
                    switch ( type[iFig] ) {
                        case WaveDataBitmapType.LEFT:
                            if ( ( _type & (int)WaveDataBitmapType.LEFT ) != 0 && point[iFig].Count >= 2 ) {
                                Graphics g = Graphics.FromImage( bitmap[iFig] );
                                g.DrawLines( pen, point[iFig].ToArray() );
                                g.Dispose();
                                g = null;
                            }
                            break;

                        case WaveDataBitmapType.RIGHT:
                            if ( ( _type & (int)WaveDataBitmapType.RIGHT ) != 0 && point[iFig].Count >= 2 ) {
                                Graphics g = Graphics.FromImage( bitmap[iFig] );
                                g.DrawLines( pen, point[iFig].ToArray() );
                                g.Dispose();
                                g = null;
                            }
                            break;

                        case WaveDataBitmapType.MIXED_LR:
                            if ( ( _type & (int)WaveDataBitmapType.MIXED_LR ) != 0 && point[iFig].Count >= 2 ) {
                                Graphics g = Graphics.FromImage( bitmap[iFig] );
                                g.DrawLines( pen, point[iFig].ToArray() );
                                g.Dispose();
                                g = null;
                            }
                            break;
                    }
                }

                if ( point != null ) {
                    for ( int i = 0; i < point.Length; i++ ) {
                        if ( point[i] != null ) {
                            IDisposable disposable = point[i] as IDisposable;
                            if ( disposable != null ) disposable.Dispose();
                            point[i] = null;
                        }
                    }
                    point = null;
                }

                result = true;
            } catch ( Exception ) {	/* エラー処理 */
                result = false;
            }
            return result;
        }

        /***********************************************************************
        機能    ：波形データを追加し、追加分を全体表示(1倍)で描き足す

        引数    ：
        _left   ：Lのサンプル(-1～1)
        _right  ：Rのサンプル(モノラルならLと同じもの)
        _numSamples ：サンプル数

        戻り値  ：
        true ：正常終了
        false ：エラー終了
         ***********************************************************************/
        public unsafe bool AddData( float* _left, float* _right, int _numSamples ) {
            bool result = false;
            try {
                // _left and _right must each point to at least _numSamples floats.
                for ( int i = 0; i < _numSamples; i++ ) {
                    for ( ; ; ) {
                        // The last entry of each list is the one being filled. It holds
                        // samplesPerPixel samples, one more whenever the carried fraction reaches
                        // 1. An entry whose length is 0 (fewer samples than entries) repeats the
                        // next sample and is closed at once.
                        int last = left[0].Count - 1;
                        left[0][last] = Max( left[0][last], _left[i] );
                        left[1][last] = Min( left[1][last], _left[i] );
                        right[0][last] = Max( right[0][last], _right[i] );
                        right[1][last] = Min( right[1][last], _right[i] );

                        // Example with samplesPerPixel 220 and fraction 0.5: padding runs 0, 0.5,
                        // 1.0, 0.5, 1.0 …, so entry lengths are 220, 220, 221, 220, 221 …,
                        // averaging 220.5 after the first. The integer part of padding is only 0
                        // or 1, because the kept fraction and the added fraction are each below 1.
                        uint length = samplesPerPixel + (uint)padding;
                        if ( length > 0 ) {
                            count++;
                            if ( count < length ) break;
                        }
                        // Keeps only the fraction of padding, adds the per-entry fraction, and
                        // restarts the sample count for the new entry.
                        padding = padding - (uint)padding + paddingPerSamplesPerPixel;
                        count = 0;
                        // The new 0 entries become the open entry for the following samples.
                        for ( int ch = 0; ch < 2; ch++ ) {
                            left[ch].Add( 0f );
                            right[ch].Add( 0f );
                        }
                        if ( length > 0 ) break;
                    }
                }

                // The entries since the last call (from the one that was still open) are drawn
                // over the whole width, m entries per pixel column.
                int end = left[0].Count - 1;
                // With _m = 1 each column holds m entries, which is the full-width scale set up in
                // Init.
                result = InternalDrawBitmap( oldBufCount, end, 1, (int)( WaveDataBitmapType.LEFT | WaveDataBitmapType.RIGHT | WaveDataBitmapType.MIXED_LR ), false );
                // The still-open entry is drawn again on the next call, once it holds more
                // samples.
                oldBufCount = end;
            } catch ( Exception ) {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Samples folded into the open entry so far.
        /// </summary>
        ulong count;
        /// <summary>
        /// Carried fractional samples; its integer part adds one sample to the open entry's length.
        /// </summary>
        double padding;
        /// <summary>
        /// First entry index that the next AddData call draws.
        /// </summary>
        int oldBufCount;

        #region IDisposable メンバ

        /// <summary>
        /// Both Dispose paths end in Term; the disposing flag only gates that call.
        /// </summary>
        protected virtual void Dispose( bool disposing ) {
            if ( disposing ) {
                Term();
                // Free, release, or resetmanaged resources.
            }
        }

        public void Dispose() {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        #endregion
    }
}
