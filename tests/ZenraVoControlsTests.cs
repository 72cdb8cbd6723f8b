/*
 * Exercises WinForms controls with little or no window shown. A seek bar's cursor is found by
 * painting the bar onto a black bitmap and scanning its middle row. A label-backed button's image
 * index follows the label's Enabled state until Term. The passcode dialog refuses empty or
 * non-numeric text and closes with OK on digits.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Utility;
using ZenraVo;
using Xunit;

public class ZenraVoControlsTests
{
	// The column in which the bar painted its cursor onto a black canvas, -1 if none.
	static int CursorColumn(SeekBar _bar, int _width, int _height)
	{
		using (var bmp = new Bitmap(_width, _height))
		using (var g = Graphics.FromImage(bmp))
		{
			g.Clear(Color.Black);
			// OnPaint is called directly with a PaintEventArgs over the bitmap's Graphics, so no
			// visible host is needed.
			_bar.OnPaint(null, new PaintEventArgs(g, new Rectangle(0, 0, _width, _height)));
			for (int x = 0; x < _width; x++)
				if (bmp.GetPixel(x, _height / 2).ToArgb() != Color.Black.ToArgb())
					return x;
			return -1;
		}
	}

	[Fact]
	public void CursorBarMapsMillisecondsToPixelsAndBack()
	{
		using (var host = new PictureBox { Size = new Size(200, 20) })
		{
			var bar = new WaveSeekBar(host, 10000);
			bar.SetDrawCursor(true);

			bar.Seek(2500);
			// 2500 of 10000 ms across 200 pixels maps to column 50.
			Assert.Equal(50, CursorColumn(bar, 200, 20));
			// The end of the duration lands on the last pixel, not past it.
			bar.Seek(10000);
			Assert.Equal(199, CursorColumn(bar, 200, 20));

			// A left click at x = 150 moves the cursor there, which is 7500 ms by the same scale.
			bar.OnMouseDown(host, new MouseEventArgs(MouseButtons.Left, 1, 150, 5, 0));
			Assert.Equal(150, CursorColumn(bar, 200, 20));

			// A hidden cursor is not drawn.
			bar.SetDrawCursor(false);
			Assert.Equal(-1, CursorColumn(bar, 200, 20));
		}
	}

	[Fact]
	public void LabelButtonShowsDisableImageWhileLabelIsDisabled()
	{
		using (var images = new ImageList())
		using (var label = new Label())
		{
			for (int i = 0; i < 4; i++)
				images.Images.Add(new Bitmap(4, 4));
			var button = new LabelButton(label, 0, 1, 2, 0, 3, 2, "Save");
			button.Init(images);
			// Init sets the enabled image, index 0 here, and disabling the label switches it to
			// index 1.
			Assert.Equal(0, label.ImageIndex);

			label.Enabled = false;
			Assert.Equal(1, label.ImageIndex);
			label.Enabled = true;
			Assert.Equal(0, label.ImageIndex);

			// After Term the label no longer follows its state.
			button.Term();
			label.Enabled = false;
			Assert.Equal(0, label.ImageIndex);
		}
	}

	[Fact]
	public void PasscodeWindowRefusesEmptyAndNonNumericEntry()
	{
		using (var window = new PasscodeWindow())
		{
			var refused = new DialogResult[2];
			// The Shown handler runs inside ShowDialog: refused clicks leave DialogResult at None
			// so the dialog stays open, and the last click closes it with OK.
			window.Shown += (s, e) =>
			{
				var text = window.Controls.OfType<TextBox>().Single();
				var ok = (Button)window.AcceptButton;
				text.Text = "";
				ok.PerformClick();
				refused[0] = window.DialogResult;
				text.Text = "12a4";
				ok.PerformClick();
				refused[1] = window.DialogResult;
				text.Text = "4321";
				ok.PerformClick();
			};

			Assert.Equal(DialogResult.OK, window.ShowDialog());
			Assert.Equal(new[] { DialogResult.None, DialogResult.None }, refused);
			Assert.Equal(4321, window.getPasscode());
		}
	}
}
