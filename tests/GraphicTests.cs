using System.Drawing;
using Graphic;
using Xunit;

public class GraphicTests
{
    // The fader darkens every row above the level; the rows below it keep the meter's colours.
    static bool Dark(Bitmap bmp, int y) {
        Color c = bmp.GetPixel(bmp.Width / 2, y);
        return c.R < 100 && c.G < 100;
    }

    [Fact]
    public void PeakLevelMeterLightsTheRowsBelowTheLevel() {
        using (var gen = new PeakLevelMeterBitmapGen(16, 200)) {
            Assert.True(gen.DrawBitmap());
            Assert.True(Dark(gen.GetBitmap(), 190));     // silence: nothing lit

            gen.SetValue(1.0f);                          // -6 dB: 0.875 of the height lit
            Assert.True(gen.DrawBitmap());
            Bitmap bmp = gen.GetBitmap();
            Assert.True(Dark(bmp, 10));
            Assert.False(Dark(bmp, 100));
            Assert.False(Dark(bmp, 190));
        }
    }
}
