/*
 * Seek bars drawn on a host control, whose Paint, MouseDown and MouseMove handlers forward to the
 * bar. CursorSeekBar maps a position in ms to a pixel column through duration, and the derived
 * bars add layers: the whole-file waveform with a zoom band and markers, the zoomed waveform, the
 * zoom-range band and a volume knob. A click or drag sets pos from the mouse X and invalidates the
 * host, so the next paint shows it. Callers set duration, backgrounds and marks before painting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Utility
{
	// ホストコントロール(Label/PictureBox)に描画するシークバーの基底クラス
	// ホストの Paint/MouseDown/MouseMove ハンドラから OnPaint/OnMouseDown/OnMouseMove が呼ばれる
	public class SeekBar
	{
		/// <summary>
		/// The bar has no surface of its own; its size, enablement and repaints all go through the
		/// host's client area.
		/// </summary>
		protected Control host;

		public SeekBar( Control _host )
		{
			host = _host;
		}

		public bool GetEnabled()
		{
			return host.Enabled;
		}

		// 無効にするとホストがマウスを受け付けなくなる
		public void SetEnabled( bool _enabled )
		{
			host.Enabled = _enabled;
		}

		public int GetWidth()
		{
			return host.ClientSize.Width;
		}

		public int GetHeight()
		{
			return host.ClientSize.Height;
		}

		public void Invalidate()
		{
			host.Invalidate();
		}

		public void Update()
		{
			host.Update();
		}

		public Point PointToClient( Point _p )
		{
			return host.PointToClient( _p );
		}

		public Point PointToScreen( Point _p )
		{
			return host.PointToScreen( _p );
		}

		public virtual void OnPaint( object sender, PaintEventArgs e )
		{
		}

		public virtual void OnMouseDown( object sender, MouseEventArgs e )
		{
		}

		public virtual void OnMouseMove( object sender, MouseEventArgs e )
		{
		}
	}

	// カーソル付きシークバー: 位置(ms)を duration で 0..幅-1 のピクセルに割り当てる
	public class CursorSeekBar : SeekBar
	{
		protected static readonly Color cursorColor = Color.FromArgb( unchecked( (int)0xFFFF8C00 ) );

		protected long duration;
		protected long pos;

		public CursorSeekBar( Control _host, long _duration ) : base( _host )
		{
			duration = _duration;
		}

		public void Seek( long _pos )
		{
			pos = _pos;
		}

		public void SetDuration( long _duration )
		{
			duration = _duration;
		}

		// 位置 -> ピクセル(0..幅-1)
		protected int ToPixel( long _pos )
		{
			int width = GetWidth();
			// A zero duration or zero-width host maps every position to pixel 0, which also avoids
			// dividing by zero.
			if( duration <= 0 || width <= 0 )
				return 0;

			// Example: width 200 and duration 10000 ms put pos 2500 at 50; pos 10000 gives 200,
			// which is clamped to 199 so the cursor stays visible.
			long x = _pos * width / duration;
			if( x < 0 ) x = 0;
			else if( x > width - 1 ) x = width - 1;
			return (int)x;
		}

		// ピクセル -> 位置 (Form1 の MouseUp と同じく四捨五入)
		protected long ToPos( int _x )
		{
			int width = GetWidth();
			if( width <= 0 )
				return 0;

			if( _x < 0 ) _x = 0;
			else if( _x > width ) _x = width;
			// Unlike ToPixel, x is clamped to width, so the right edge maps to the full duration.
			// Example: duration 1000 and width 300 map x 200 to 666.67 + 0.5, which gives 667.
			return (long)( (double)duration * _x / width + 0.5 );
		}

		protected void DrawCursor( Graphics _g )
		{
			int x = ToPixel( pos );
			using( Pen pen = new Pen( cursorColor ) )
			{
				_g.DrawLine( pen, x, 0, x, GetHeight() - 1 );
			}
		}

		protected void DrawBg( Graphics _g, Bitmap _bg )
		{
			if( _bg != null )
				_g.DrawImage( _bg, 0, 0, GetWidth(), GetHeight() );
		}

		public override void OnPaint( object sender, PaintEventArgs e )
		{
			DrawCursor( e.Graphics );
		}

		public override void OnMouseDown( object sender, MouseEventArgs e )
		{
			// A click only moves the cursor and repaints the host; no position is reported from
			// here.
			pos = ToPos( e.X );
			host.Invalidate();
		}

		public override void OnMouseMove( object sender, MouseEventArgs e )
		{
			pos = ToPos( e.X );
			host.Invalidate();
		}
	}

	// ファイル全体の波形(L+R): 背景、拡大範囲、マーク、カーソル
	public class MixedLRSeekBar : CursorSeekBar
	{
		private Bitmap bg;
		private Bitmap marker;
		private Bitmap selectedMarker;
		/// <summary>
		/// The arrays start empty, so OnPaint can loop before any marks are set.
		/// </summary>
		private long[] markPoint = new long[0];
		private bool[] markerSelected = new bool[0];

		public MixedLRSeekBar( Control _host, long _duration, Bitmap _marker, Bitmap _selectedMarker ) : base( _host, _duration )
		{
			marker = _marker;
			selectedMarker = _selectedMarker;
		}

		public void SetBg( Bitmap _bg )
		{
			bg = _bg;
		}

		public void SetMarkPoint( long[] _markPoint )
		{
			markPoint = _markPoint;
		}

		public void SetMarkerSelected( bool[] _selected )
		{
			markerSelected = _selected;
		}

		// _rangeCenter(ms) を中心に幅 _rangeWidth ピクセルの拡大範囲を重ねて描く
		public void OnPaint( object sender, PaintEventArgs e, Color _rangeColor, long _rangeCenter, int _rangeWidth )
		{
			// This is an overload, not an override, so the host must call this five-argument form;
			// the inherited OnPaint draws only the cursor.
			Graphics g = e.Graphics;

			DrawBg( g, bg );

			using( SolidBrush brush = new SolidBrush( _rangeColor ) )
			{
				// The band is at least one pixel wide and is centered on the center's column. For
				// example, width 40 at column 50 fills columns 30..69.
				int w = Math.Max( _rangeWidth, 1 );
				g.FillRectangle( brush, ToPixel( _rangeCenter ) - w / 2, 0, w, GetHeight() );
			}

			// 削除済み(-1)のマークは描かない
			for( int i = 0; i < markPoint.Length; i++ )
			{
				if( markPoint[i] < 0 )
					continue;

				// If the selection array is shorter than the marks, the marks beyond its end count
				// as unselected.
				bool selected = i < markerSelected.Length && markerSelected[i];
				Bitmap bmp = selected ? selectedMarker : marker;
				if( bmp != null )
					g.DrawImage( bmp, ToPixel( markPoint[i] ) - bmp.Width / 2, 0, bmp.Width, bmp.Height );
			}

			// The cursor is drawn last so it lies over the background, the band and the markers.
			DrawCursor( g );
		}
	}

	// 拡大表示中の L/R 波形: duration は表示範囲(ms)
	public class WaveSeekBar : CursorSeekBar
	{
		private Bitmap bg;
		/// <summary>
		/// This is false by default, so the cursor stays hidden until SetDrawCursor(true) is
		/// called.
		/// </summary>
		private bool drawCursor;

		public WaveSeekBar( Control _host, long _duration ) : base( _host, _duration )
		{
		}

		public void SetBg( Bitmap _bg )
		{
			bg = _bg;
		}

		public void SetDrawCursor( bool _draw )
		{
			drawCursor = _draw;
		}

		public override void OnPaint( object sender, PaintEventArgs e )
		{
			DrawBg( e.Graphics, bg );
			if( drawCursor )
				DrawCursor( e.Graphics );
		}
	}

	// 拡大範囲: カーソルは幅 (バー幅 / 倍率) の帯で、位置はその中心(ms)
	public class RangeSeekBar : CursorSeekBar
	{
		private int magnification = 1;

		public RangeSeekBar( Control _host, long _duration ) : base( _host, _duration )
		{
		}

		public void SetMagnification( int _magnification )
		{
			magnification = _magnification;
		}

		public double GetCursorWidth()
		{
			return (double)GetWidth() / magnification;
		}

		// バーの中に収まるように寄せた左端(ピクセル、小数)
		private double GetLeftEdge()
		{
			double width = GetWidth();
			double cursorWidth = GetCursorWidth();
			// Example: width 300 with magnification 4 gives a 75-pixel band; pos 9000 of 10000
			// centers it at 270, so left is 232.5, pulled back to 225 so the band ends at the
			// right edge.
			double left = ( duration > 0 ? (double)pos * width / duration : 0.0 ) - cursorWidth / 2;

			if( left > width - cursorWidth ) left = width - cursorWidth;
			// This check runs after the right-hand clamp, so when both limits apply, the left edge
			// wins.
			if( left < 0 ) left = 0;
			return left;
		}

		public int GetCursorLeftEdgePos()
		{
			return (int)GetLeftEdge();
		}

		public long GetCursorCenterPos()
		{
			int width = GetWidth();
			if( width <= 0 )
				return 0;
			// This converts the clamped band's center back to ms, so near the ends it differs from
			// pos. In the example above, 262.5 px gives 8750 ms.
			return (long)( ( GetLeftEdge() + GetCursorWidth() / 2 ) * duration / width + 0.5 );
		}

		public override void OnPaint( object sender, PaintEventArgs e )
		{
			using( SolidBrush brush = new SolidBrush( cursorColor ) )
			{
				// The band width is cut to whole pixels but is never less than 1.
				e.Graphics.FillRectangle( brush, GetCursorLeftEdgePos(), 0, Math.Max( (int)GetCursorWidth(), 1 ), GetHeight() );
			}
		}
	}

	// 音量: 単位はピクセル(duration = ホストの幅)、カーソル位置にノブを描く
	public class VolumeSeekBar : CursorSeekBar
	{
		private Bitmap knob;

		/// <summary>
		/// Duration is the host width in pixels, taken once here, so ToPos returns the mouse X
		/// itself and ToPixel returns pos, capped at width-1.
		/// </summary>
		public VolumeSeekBar( Control _host, Bitmap _knob ) : base( _host, _host.ClientSize.Width )
		{
			knob = _knob;
		}

		public override void OnPaint( object sender, PaintEventArgs e )
		{
			if( knob == null )
				return;

			// ノブはバーの中に収める
			int x = Math.Max( Math.Min( ToPixel( pos ) - knob.Width / 2, GetWidth() - knob.Width ), 0 );
			int y = ( GetHeight() - knob.Height ) / 2;
			// A disabled bar draws the knob greyed through ControlPaint.
			if( GetEnabled() )
				e.Graphics.DrawImage( knob, x, y, knob.Width, knob.Height );
			else
				ControlPaint.DrawImageDisabled( e.Graphics, knob, x, y, Color.Transparent );
		}
	}
}
