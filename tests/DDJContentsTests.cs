using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DDJContents;
using DDJUtility;
using Xunit;
using ZenraVo;

// Marks in the file's tag through DDJContents.Content, as the player's save and Form1.LoadMarkPoint use it.
public class DDJContentsTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

    public DDJContentsTests() { Directory.CreateDirectory(dir); }
    public void Dispose() { Directory.Delete(dir, true); }

    // tests/data/tone440.mp3: 0.5 s of 440 Hz, 22050 Hz mono, no tag, made with
    //   sox -n -r 22050 -c 1 -b 16 tone.wav synth 0.5 sine 440 && lame --silent -b 32 tone.wav tone440.mp3
    static byte[] Mp3Fixture() {
        return File.ReadAllBytes(TestFiles.Data("tone440.mp3"));
    }

    // The bytes of the first chunk with this id, or null.
    static byte[] Chunk(byte[] file, string id) {
        for (int pos = 12; pos + 8 <= file.Length; ) {
            int size = BitConverter.ToInt32(file, pos + 4);
            if (Encoding.ASCII.GetString(file, pos, 4) == id) return file.Skip(pos + 8).Take(size).ToArray();
            pos += 8 + size + (size & 1);
        }
        return null;
    }

    static int Count(byte[] file, string text) {
        string s = Encoding.ASCII.GetString(file);
        int n = 0;
        for (int i = s.IndexOf(text); i >= 0; i = s.IndexOf(text, i + 1)) n++;
        return n;
    }

    static void SaveMarks(string path, params long[] marks) {
        var c = new Content();
        Assert.True(c.LoadByFullPath(path));
        c.ClearMark();
        foreach (long m in marks) c.AddMark(m);
        Assert.True(c.SaveByFullPath(path));
    }

    [Fact]
    public void WaveMarksGoIntoOneID32ChunkAndTheAudioStays() {
        string path = Path.Combine(dir, "a.wav");
        // a WAV with a LIST chunk after the data
        byte[] original = TestFiles.Wave(8000, 1, 125, 0.5, TestFiles.Chunk("LIST", Encoding.ASCII.GetBytes("INFOx")));
        File.WriteAllBytes(path, original);

        SaveMarks(path, 100, 2000, 35000);
        Assert.Equal(new long[] { 100, 2000, 35000 }, TestFiles.Marks(path));

        // a second save replaces the tag; the removed last mark's frame is not written
        SaveMarks(path, 100, 2000);
        Assert.Equal(new long[] { 100, 2000 }, TestFiles.Marks(path));

        byte[] file = File.ReadAllBytes(path);
        Assert.Equal(file.Length - 8, BitConverter.ToInt32(file, 4));
        Assert.Equal(Chunk(original, "data"), Chunk(file, "data"));
        Assert.NotNull(Chunk(file, "LIST"));
        Assert.Equal(1, Count(file, "ID32"));
        Assert.Equal(0, Count(file, "DDJ/MK03"));
    }

    [Fact]
    public void Mp3MarksGoIntoAnID3v2TagBeforeTheUnchangedAudio() {
        string path = Path.Combine(dir, "a.mp3");
        byte[] audio = Mp3Fixture();
        File.WriteAllBytes(path, audio);

        SaveMarks(path, 7, 80, 900);
        Assert.Equal(new long[] { 7, 80, 900 }, TestFiles.Marks(path));

        byte[] file = File.ReadAllBytes(path);
        Assert.Equal("ID3", Encoding.ASCII.GetString(file, 0, 3));
        int tagEnd = 10 + ((file[6] << 21) | (file[7] << 14) | (file[8] << 7) | file[9]);
        Assert.Equal(audio, file.Skip(tagEnd).ToArray());
    }

    [Fact]
    public void AnMp3WithOnlyAnID3v1TagKeepsItsValuesInTheNewID3v2Tag() {
        string path = Path.Combine(dir, "v1.mp3");
        byte[] v1 = new byte[128];
        Encoding.ASCII.GetBytes("TAGTone").CopyTo(v1, 0);
        Encoding.ASCII.GetBytes("2011").CopyTo(v1, 93);
        v1[127] = 13;                                    // genre 13: Pop
        byte[] original = Mp3Fixture().Concat(v1).ToArray();
        File.WriteAllBytes(path, original);

        var c = new Content();
        Assert.True(c.LoadByFullPath(path));
        Assert.Equal("Tone", Content.GetString(c.MusicName));
        Assert.Equal("Pop", Content.GetString(c.MusicGenre));
        Assert.Equal(2011, c.RecYearN);
        Assert.Equal(0, c.GetMarkNum());

        c.AddMark(42);
        Assert.True(c.SaveByFullPath(path));

        byte[] file = File.ReadAllBytes(path);
        Assert.Equal("ID3", Encoding.ASCII.GetString(file, 0, 3));
        Assert.Equal(original, file.Skip(file.Length - original.Length).ToArray());
        c = new Content();
        Assert.True(c.LoadByFullPath(path));
        Assert.Equal(42, c[0]);
        Assert.Equal("Tone", Content.GetString(c.MusicName));
    }

    [Fact]
    public void AContentMadeFromAFullPathLoadsFromItsOwnFolder() {
        string sub = Path.Combine(dir, "sub");
        Directory.CreateDirectory(sub);
        string path = TestFiles.WriteWave(Path.Combine(sub, "a.wav"), 8000, 1, 125, 0.5);
        SaveMarks(path, 100, 2000);

        var c = new Content(path);
        Assert.Equal(2, c.GetMarkNum());
        // The stand-in of GetShortPathName gives back the long path, as Windows does where a
        // volume has no short names.
        string shortPath = null, shortName = null;
        Assert.Equal(Path.GetPathRoot(path), Content.GetShortPath(path, ref shortPath, ref shortName));
        Assert.Equal(new[] { sub, "a.wav" }, new[] { shortPath, shortName });

        // A load on its own thread counts as loading from the call on, so a caller that waits
        // while IsLoding gets the result of the load.
        c.LoadAsync(Path.GetPathRoot(path));
        while (c.IsLoding()) Thread.Sleep(1);
        Assert.True(c.IsLodingResult());
    }

    [Fact]
    public void TagTextKeepsItsLastCharacterAndANonNumberGivesTheDefault() {
        Assert.Equal("abcd", Content.GetStringMultiLine(new DDJString.ByteString(Encoding.ASCII.GetBytes("ab\0cd"))));
        Assert.Equal(7, Content.GetUInt16(Content.GetBytes("x"), 7));
        Assert.Equal(-1, Content.GetDouble(Content.GetBytes("x"), -1));
    }

    [Fact]
    public void ASaveThatFailsReturnsFalseAndWritesTheErrorLog() {
        var c = new Content();
        c.AddMark(1);
        string missing = Path.Combine(dir, "missing.mp3");
        Assert.False(c.SaveByFullPath(missing));
        // the log is kept across runs: this run's entry is the one that names this folder
        string log = File.ReadAllText(ApplicationLog.FilePath);
        Assert.Contains("[Content::SaveByFullPath]", log);
        Assert.Contains(missing, log);
    }

    [Fact]
    public void ConfigSavesTheWindowsSettingsAndLoadsThemBack() {
        string path = Path.Combine(dir, "Params.conf");
        Assert.ThrowsAny<Exception>(() => new Config(path).Load(typeof(ConfigData)));   // no file yet: Form1 catches it

        // As Form1.ReleaseResources saves them and InitControlLayout loads them.
        var config = new Config(path);
        config.configParams = new ConfigData { MainWndState = FormWindowState.Minimized, MainWndLocation = new Point(12, 34), SplitterDistance3 = 0.25f, Volume = 0.75f, DirectoryName = "/music" };
        config.Save();

        config = new Config(path);
        config.configParams = new ConfigData();
        config.Load(config.configParams.GetType());
        var data = (ConfigData)config.configParams;
        Assert.Equal(FormWindowState.Normal, data.MainWndState);    // the window never starts minimized
        Assert.Equal(new Point(12, 34), data.MainWndLocation);
        Assert.Equal(0.25f, data.SplitterDistance3);
        Assert.Equal(0.75f, data.Volume);
        Assert.Equal("/music", data.DirectoryName);
    }
}
