using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using AudioPlayer;
using DDJContents;
using Graphic;
using Xunit;

// EVTARELPlayer's background jobs as Form1 runs them: open a WAV made here, start a job with a
// callback, wait for the final call.
public class PlayerJobsTests : IDisposable
{
    const int RATE = 44100;     // 49 samples per WAV sub-frame, so whole ms marks round-trip exactly
    readonly string dir = Path.Combine(Path.GetTempPath(), "PlayerJobsTests_" + Guid.NewGuid().ToString("N"));
    readonly EVTARELPlayer player = new EVTARELPlayer(0);

    public PlayerJobsTests() { Directory.CreateDirectory(dir); }

    public void Dispose() {
        player.Close();
        Directory.Delete(dir, true);
    }

    // 16-bit mono PCM; amplitude 0 is silence, otherwise a 441 Hz tone.
    string MakeWav(string _name, int _ms, double _amplitude) {
        return TestFiles.WriteWave(Path.Combine(dir, _name), RATE, 1, _ms, _amplitude);
    }

    // Runs a progress job; returns the final code (100 on success, a negative code on failure).
    static int Run(Func<PlayerProgressCallback, bool> _start, Action<int> _onProgress = null) {
        int final = int.MinValue;
        var done = new ManualResetEvent(false);
        Assert.True(_start((p, finish) => {
            if (finish) { final = p; done.Set(); }
            else if (_onProgress != null) _onProgress(p);
        }));
        Assert.True(done.WaitOne(30000));
        return final;
    }

    // Marks of a file in ms, as Form1.LoadMarkPoint converts them.
    long[] MarksMs(string _path) {
        return Array.ConvertAll(TestFiles.Marks(_path), m => (long)(player.GetWavesSamplesPerSubFrame() * m * 1000 / RATE + 0.5));
    }

    static long DataBytes(string _path) {
        using (var reader = new WaveFileIO.WaveFileReader(_path))
            return reader.GetDataLength();
    }

    [Fact]
    public void SaveWritesTheMarksIntoTheOpenFile() {
        string path = MakeWav("a.wav", 3000, 0.5);
        Assert.True(player.Open(path));
        Assert.Equal(100, Run(cb => player.Save(null, new long[] { 1000, 2500 }, cb)));
        Assert.Equal(new long[] { 1000, 2500 }, MarksMs(path));
        Assert.True(player.IsOpened());
    }

    [Fact]
    public void SaveAbortedLeavesTheFileAsItWas() {
        string path = MakeWav("a.wav", 3000, 0.5);
        byte[] before = File.ReadAllBytes(path);
        Assert.True(player.Open(path));
        // The cancel button of the progress dialog sets the flag while the job runs.
        Assert.Equal((int)EVTARELPlayerSpOperationType.ABORTED,
            Run(cb => player.Save(null, new long[] { 1000 }, cb), p => player.SetSaveAbort(true)));
        Assert.Equal(before, File.ReadAllBytes(path));
    }

    [Fact]
    public void SplitKeepsTheWavesOtherChunksAndTagInEachPiece() {
        // A WAV with a LIST/INFO chunk and a title in its tag.
        byte[] list = TestFiles.Chunk("LIST", Encoding.ASCII.GetBytes("INFOISFT\x03\0\0\0ab\0"));
        string path = Path.Combine(dir, "a.wav");
        File.WriteAllBytes(path, TestFiles.Wave(RATE, 1, 3000, 0.5, list));
        var tag = new Content();
        Assert.True(tag.LoadByFullPath(path));
        tag.MusicName = Content.GetBytes("Title");
        Assert.True(tag.SaveByFullPath(path));
        byte[] data;
        using (var reader = new WaveFileIO.WaveFileReader(path))
            data = reader.Read(int.MaxValue);

        Assert.True(player.Open(path));
        string[] dst = { Path.Combine(dir, "a_001.wav"), Path.Combine(dir, "a_002.wav") };
        long[][] marks = { new long[] { 500 }, new long[] { 200 } };
        Assert.Equal(100, Run(cb => player.Split(new long[] { 1000 }, marks, dst, cb)));
        for (int i = 0; i < 2; i++) {
            Assert.Equal(marks[i], MarksMs(dst[i]));
            Assert.True(tag.LoadByFullPath(dst[i]));
            Assert.Equal("Title", Content.GetString(tag.MusicName));
            using (var reader = new WaveFileIO.WaveFileReader(dst[i])) {
                Assert.Equal(list, reader.GetUnusedData()[0]);
                Assert.Equal(i == 0 ? data.Take(RATE * 2) : data.Skip(RATE * 2), reader.Read(int.MaxValue));
            }
        }
    }

    [Fact]
    public void CombineJoinsTheFilesWithBothFilesMarks() {
        string other = MakeWav("b.wav", 2000, 0.5);
        Assert.True(player.Open(other));
        Assert.Equal(100, Run(cb => player.Save(null, new long[] { 1000 }, cb)));
        player.Close();

        string path = MakeWav("a.wav", 1000, 0.5);
        Assert.True(player.Open(path));
        string dst = Path.Combine(dir, "a_b.wav");
        Assert.Equal(100, Run(cb => player.Combine(other, new long[] { 500 }, dst, cb)));
        Assert.Equal(RATE * 3 * 2, DataBytes(dst));
        Assert.Equal(new long[] { 500, 2000 }, MarksMs(dst));
    }

    // Rows of column _x that are lit (not transparent) in the LEFT bitmap after CreateBitmap.
    int[] LitRows(string _path, int _x) {
        Assert.True(player.Open(_path));
        WaveDataBitmapGen finished = null;
        var done = new ManualResetEvent(false);
        Assert.True(player.CreateBitmap(200, 100, (gen, finish) => { if (finish) { finished = gen; done.Set(); } }));
        Assert.True(done.WaitOne(30000));
        Bitmap bmp = finished.GetBitmap(WaveDataBitmapType.LEFT);
        var rows = new System.Collections.Generic.List<int>();
        for (int y = 0; y < bmp.Height; y++)
            if (bmp.GetPixel(_x, y).A != 0) rows.Add(y);
        player.Close();
        return rows.ToArray();
    }

    [Fact]
    public void Mp3PieceWhoseFirstFrameReachesBackDecodesAfterItsFirstFrames() {
        // tone_cbr_id3.mp3 (see PlayerTests): from its 9th audio frame on, each frame's main data
        // begins 297 to 491 bytes back, more than one frame (188 bytes) carries.
        string path = Path.Combine(dir, "tone.mp3");
        File.Copy(TestFiles.Data("tone_cbr_id3.mp3"), path);
        Assert.True(player.Open(path));
        string[] dst = { Path.Combine(dir, "tone_001.mp3"), Path.Combine(dir, "tone_002.mp3") };
        Assert.Equal(100, Run(cb => player.Split(new long[] { 209 }, new[] { new long[0], new long[0] }, dst, cb)));
        player.Close();
        // The second piece (9 frames, 10368 samples over 200 pixels) is silent for its first three
        // frames, whose main data lies in the first piece, then shows the 0.5 tone up to the end
        // of the tone (column 180; lame pads the last frame).
        Assert.Equal(new[] { 50 }, LitRows(dst[1], 50));
        Assert.Contains(LitRows(dst[1], 80), y => y <= 30);
        Assert.Contains(LitRows(dst[1], 170), y => y <= 30);
    }

    [Fact]
    public void SuspendedBitmapJobsEndOnCloseAndFinishedOnesAreNotSuspended() {
        Assert.True(player.Open(MakeWav("tone.wav", 4000, 0.5)));      // three reads of 65536 samples
        var created = new ManualResetEvent(false);
        var drawn = new ManualResetEvent(false);
        // Each job suspends itself from its own callback: create at its first progress, draw at its end.
        Assert.True(player.CreateBitmap(200, 100, (gen, finish) => { created.Set(); player.SuspendCreateBitmap(); }));
        Assert.True(created.WaitOne(30000));
        Assert.True(player.DrawBitmap(0, 1000, 1, (gen, finish) => { drawn.Set(); player.SuspendDrawBitmap(); }));
        Assert.True(drawn.WaitOne(30000));
        var close = new Thread(() => player.Close());
        close.Start();
        bool closed = close.Join(10000);
        if (!closed) { player.ResumeDrawBitmap(); player.ResumeCreateBitmap(); }
        Assert.True(closed);

        Assert.True(player.Open(MakeWav("short.wav", 500, 0.5)));
        Assert.True(player.CreateBitmap(200, 100, (gen, finish) => { }));
        Assert.True(player.DrawBitmap(0, 500, 1, (gen, finish) => { }));
        while (player.IsCreatingBitmap() || player.IsDrawingBitmap()) Thread.Sleep(1);
        Assert.False(player.SuspendCreateBitmap());
        Assert.False(player.SuspendDrawBitmap());
    }

    [Fact]
    public void CreateBitmapDrawsTheEnvelopeOfATone() {
        // A 0.8 tone reaches 10 and 90 of a 100-pixel bitmap; silence stays on the centre line.
        int[] tone = LitRows(MakeWav("tone.wav", 2000, 0.8), 100);
        Assert.Contains(tone, y => y <= 15);
        Assert.Contains(tone, y => y >= 85);
        Assert.Equal(new[] { 50 }, LitRows(MakeWav("silence.wav", 2000, 0), 100));
    }
}
