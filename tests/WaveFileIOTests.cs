/*
 * Checks WaveFileReader against WAV bytes built by TestFiles and written to temp files, each
 * deleted in a finally block. The hand-made test covers the format fields, header and data
 * lengths, and the raw data, which must stop before a trailing chunk. It then converts that data
 * into per-channel float buffers scaled by a volume. A second test makes sure that files without a
 * RIFF/WAVE form are refused.
 */
using System;
using System.IO;
using System.Text;
using WaveFileIO;
using Xunit;

public class WaveFileIOTests
{
    static string Temp(byte[] _bytes) {
        string path = Path.GetTempFileName();
        File.WriteAllBytes(path, _bytes);
        return path;
    }

    static unsafe float[][] ToFloats(WaveFileReader _r, byte[] _src, float _volume) {
        // Frames = data bytes / block align; for 2 channels of 16 bits, 8 bytes / 4 = 2 frames per
        // buffer.
        int n = _src.Length / _r.GetBlockAlign();
        float[][] dest = { new float[n], new float[n] };
        fixed (float* l = dest[0]) fixed (float* r = dest[1]) {
            // ToFloatBuffer takes an array of channel pointers, so both arrays stay pinned by the
            // fixed statements while it runs.
            float** p = stackalloc float*[2];
            p[0] = l; p[1] = r;
            Assert.True(_r.ToFloatBuffer(p, _src, _volume));
        }
        return dest;
    }

    // A WAV built here byte by byte, with a chunk after the data that Read must not return.
    [Theory]
    [InlineData(1, 8)]
    [InlineData(2, 16)]
    public void ReadsFormatAndSamplesOfAWaveMadeByHand(int _channels, int _bits) {
        byte[] samples = (_bits == 8)
            ? new byte[] { 128, 255, 0, 192 }                                   // 0, ~1, -1, 0.5
            : new byte[] { 0, 0x40, 0, 0xC0, 0xFF, 0x7F, 0x00, 0x80 };          // L 0.5 R -0.5, L ~1 R -1
        string path = Temp(TestFiles.Riff(TestFiles.Fmt(_channels, 8000, _bits), TestFiles.Chunk("data", samples), TestFiles.Chunk("junk", new byte[6])));
        try {
            using (var r = new WaveFileReader(path)) {
                Assert.True(r.IsWaveFile());
                Assert.Equal(_channels, r.GetChannels());
                Assert.Equal(8000u, r.GetSamplesPerSec());
                Assert.Equal(_bits, r.GetBitsPerSample());
                // 12 bytes of RIFF header, 8 + 16 for the PCM fmt chunk and 8 for the data chunk
                // header give 44.
                Assert.Equal(44u, r.GetHeaderLength());
                Assert.Equal((uint)samples.Length, r.GetDataLength());
                Assert.Equal(8000 / 75.0 / 12, r.GetSamplesPerSubFrame());

                byte[] data = r.Read(1000);
                Assert.Equal(samples, data);
                float[][] f = ToFloats(r, data, 0.5f);
                // Volume 0.5 halves each sample: 8-bit 255 gives (255-128)/128 * 0.5 ≈ 0.4961 and
                // 192 gives 0.25; 16-bit 0x4000 gives 16384/32768 * 0.5 = 0.25.
                float[] expected = (_bits == 8) ? new[] { 0f, 0.4961f, -0.5f, 0.25f } : new[] { 0.25f, -0.25f, 0.5f, -0.5f };
                for (int i = 0; i < expected.Length; i++)
                    Assert.Equal(expected[i], f[i % _channels][i / _channels], 3);
            }
        } finally { File.Delete(path); }
    }

    [Fact]
    public void IsWaveFileIsFalseForOtherFiles() {
        byte[] avi = new byte[64];
        // A RIFF header whose form type is AVI rather than WAVE.
        Encoding.ASCII.GetBytes("RIFF\0\0\0\0AVI ").CopyTo(avi, 0);
        foreach (byte[] bytes in new[] { Encoding.ASCII.GetBytes("not a wave file"), avi }) {
            string path = Temp(bytes);
            try {
                using (var r = new WaveFileReader(path))
                    Assert.False(r.IsWaveFile());
            } finally { File.Delete(path); }
        }
    }
}
