using System;
using System.IO;
using System.Text;
using DDJContents;
using Xunit;

// What the test files share: the fixtures of tests/data, WAV files made in code, and the marks
// that a file's tag holds.
static class TestFiles
{
    public static string Data(string _name) {
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", _name);
    }

    // One RIFF chunk, padded to an even length.
    public static byte[] Chunk(string _id, byte[] _data) {
        var m = new MemoryStream();
        using (var w = new BinaryWriter(m)) {
            w.Write(Encoding.ASCII.GetBytes(_id)); w.Write(_data.Length); w.Write(_data);
            if ((_data.Length & 1) != 0) w.Write((byte)0);
        }
        return m.ToArray();
    }

    // A PCM "fmt " chunk.
    public static byte[] Fmt(int _channels, int _rate, int _bits) {
        int align = _channels * _bits / 8;
        var m = new MemoryStream();
        using (var w = new BinaryWriter(m)) {
            w.Write((short)1); w.Write((short)_channels); w.Write(_rate); w.Write(_rate * align);
            w.Write((short)align); w.Write((short)_bits);
        }
        return Chunk("fmt ", m.ToArray());
    }

    // A RIFF/WAVE file of these chunks.
    public static byte[] Riff(params byte[][] _chunks) {
        var m = new MemoryStream();
        using (var w = new BinaryWriter(m)) {
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(0); w.Write(Encoding.ASCII.GetBytes("WAVE"));
            foreach (byte[] c in _chunks) w.Write(c);
            w.Seek(4, SeekOrigin.Begin); w.Write((int)m.Length - 8);
        }
        return m.ToArray();
    }

    // 16-bit PCM of a 441 Hz tone (amplitude 0: silence), then the chunks given.
    public static byte[] Wave(int _rate, int _channels, int _ms, double _amplitude, params byte[][] _after) {
        int samples = _rate * _ms / 1000;
        var pcm = new MemoryStream();
        using (var w = new BinaryWriter(pcm))
            for (int i = 0; i < samples * _channels; i++)
                w.Write((short)(_amplitude * 32767 * Math.Sin(2 * Math.PI * 441 * (i / _channels) / _rate)));
        var chunks = new byte[_after.Length + 2][];
        chunks[0] = Fmt(_channels, _rate, 16);
        chunks[1] = Chunk("data", pcm.ToArray());
        _after.CopyTo(chunks, 2);
        return Riff(chunks);
    }

    public static string WriteWave(string _path, int _rate, int _channels, int _ms, double _amplitude) {
        File.WriteAllBytes(_path, Wave(_rate, _channels, _ms, _amplitude));
        return _path;
    }

    // The marks of a file's tag as a new Content reads them (in the file's own units).
    public static long[] Marks(string _path) {
        var c = new Content();
        Assert.True(c.LoadByFullPath(_path));
        var marks = new long[c.GetMarkNum()];
        for (int i = 0; i < marks.Length; i++) marks[i] = c[i];
        return marks;
    }
}
