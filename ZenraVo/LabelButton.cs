/*
 * Turns a WinForms Label into an image button by switching its ImageIndex among six ImageList
 * entries as the label is enabled or disabled, hovered, left, pressed and released. The
 * constructor only stores the indices. Init must run before any image changes: it attaches the
 * label's events, creates the tooltip and shows the starting image. Term detaches those handlers
 * and disposes the tooltip. MuteButton holds two index sets and swaps which array the shared index
 * field points to, so the base class's drawing code uses the active set.
 */
using System;
using System.Windows.Forms;

namespace ZenraVo
{
	// ラベルを ImageList の画像で表示するボタンにするクラス
	// 画像番号: 通常, 無効, マウスオーバー, マウスが離れた時, 押下中, ボタンを離した時
	// (ダイアログを開くボタンは離した時に通常、それ以外はオーバーの画像を渡している)
	public class LabelButton
	{
		protected Label label;
		/// <summary>
		/// ShowImage(int) takes a position in this array, so the handlers pass 2 to 5 and the order
		/// must match the constructor's.
		/// </summary>
		protected int[] index;	// normal, disable, over, leave, down, up
		private string toolTipText;
		private ToolTip toolTip;
		/// <summary>
		/// This flag is kept so that the no-argument ShowImage, for example after the label is
		/// re-enabled, can choose between the hover and normal images.
		/// </summary>
		private bool isOver;

		public LabelButton( Label _label, int _normal, int _disable, int _over, int _leave, int _down, int _up, string _toolTip )
		{
			label = _label;
			index = new int[] { _normal, _disable, _over, _leave, _down, _up };
			toolTipText = _toolTip;
		}

		public void Init( ImageList _imageList )
		{
			label.ImageList = _imageList;
			label.EnabledChanged += label_EnabledChanged;
			label.MouseEnter += label_MouseEnter;
			label.MouseLeave += label_MouseLeave;
			label.MouseDown += label_MouseDown;
			label.MouseUp += label_MouseUp;

			toolTip = new ToolTip();
			toolTip.SetToolTip( label, toolTipText );

			ShowImage();
		}

		public void Term()
		{
			label.EnabledChanged -= label_EnabledChanged;
			label.MouseEnter -= label_MouseEnter;
			label.MouseLeave -= label_MouseLeave;
			label.MouseDown -= label_MouseDown;
			label.MouseUp -= label_MouseUp;

			if( toolTip != null )
			{
				toolTip.Dispose();
				toolTip = null;
			}
		}

		// 現在の状態(無効/オーバー/通常)の画像を表示する
		protected void ShowImage()
		{
			// The disabled state takes priority, so a disabled label shows index[1] even while the
			// pointer is over it.
			if( !label.Enabled )
				label.ImageIndex = index[1];
			else
				label.ImageIndex = isOver ? index[2] : index[0];
		}

		private void ShowImage( int _idx )
		{
			// While the label is disabled, mouse events leave the disabled image in place.
			if( label.Enabled )
				label.ImageIndex = index[_idx];
		}

		private void label_EnabledChanged( object sender, EventArgs e )
		{
			// The hover flag is cleared on disable, so re-enabling shows the normal image until
			// the pointer enters again.
			if( !label.Enabled )
				isOver = false;
			ShowImage();
		}

		private void label_MouseEnter( object sender, EventArgs e )
		{
			isOver = true;
			ShowImage( 2 );
		}

		private void label_MouseLeave( object sender, EventArgs e )
		{
			isOver = false;
			ShowImage( 3 );
		}

		private void label_MouseDown( object sender, MouseEventArgs e )
		{
			if( e.Button == MouseButtons.Left )
				ShowImage( 4 );
		}

		private void label_MouseUp( object sender, MouseEventArgs e )
		{
			if( e.Button == MouseButtons.Left )
				ShowImage( 5 );
		}
	}

	// ミュートボタン: SetStatus(true) で 2 組目の画像に切り替える
	public class MuteButton : LabelButton
	{
		private int[] index1;
		private int[] index2;
		private bool status;

		public MuteButton( Label _label, int _normal, int _disable, int _over, int _leave, int _down, int _up, string _toolTip,
			int _normal2, int _disable2, int _over2, int _leave2, int _down2, int _up2 )
			: base( _label, _normal, _disable, _over, _leave, _down, _up, _toolTip )
		{
			// This keeps the first set's array, so SetStatus(false) can restore it after index has
			// been pointed at index2.
			index1 = index;
			index2 = new int[] { _normal2, _disable2, _over2, _leave2, _down2, _up2 };
		}

		public void SetStatus( bool _status )
		{
			status = _status;
			index = status ? index2 : index1;
			// Before Init, ImageList is still null, so only the set is chosen; Init's ShowImage
			// then draws from it.
			if( label.ImageList != null )
				ShowImage();
		}

		public bool GetStatus()
		{
			return status;
		}
	}
}
