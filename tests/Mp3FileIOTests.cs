using System;
using System.IO;
using Mp3FileIO;
using Xunit;

// Fixtures in tests/data, made from a 440 Hz sine of half amplitude, 44100 Hz mono 16-bit:
//   tone_cbr_id3.mp3: sox -n -r 44100 -c 1 -b 16 t.wav synth 0.4 sine 440 vol 0.5
//                     lame -b 64 --tt Tone --id3v2-only t.wav tone_cbr_id3.mp3
//                     (ID3v2 tag of 10 + 92 bytes, LAME "Info" frame, 17 audio frames)
//   tone_vbr.mp3:     sox -n -r 44100 -c 1 -b 16 t.wav synth 0.4 sine 440 pad 0 0.3
//                     lame -t -V 9 --resample 44.1 t.wav tone_vbr.mp3   (-t: no Xing header)
public class Mp3FileIOTests
{
    [Fact]
    public void CbrFileWithID3v2TagAndInfoFrame() {
        using (var r = new Mp3FileReader(TestFiles.Data("tone_cbr_id3.mp3"))) {
            Assert.True(r.IsMp3File());
            Assert.True(r.isDecodeSuccess());
            Assert.False(r.IsVbr());
            Assert.Equal(1, r.GetChannels());
            Assert.Equal(44100u, r.GetSamplesPerSec());
            Assert.Equal(64000u, r.GetBitRate());
            Assert.Equal(1152.0, r.GetSamplesPerFrame());
            Assert.Equal(17, r.GetFrameCount());                 // from the Info frame, as lame --decode counts
            Assert.Equal(102 + 208, r.GetFirstFramePos());       // after the tag and the 208-byte Info frame
            Assert.Equal(102 + 208, r.GetPos());

            int frames = 0;
            while (r.SeekToNextFrame()) {
                byte[] frame = r.ReadFrame();
                Assert.Equal(r.GetLastReadedFrameLen(), frame.Length);
                frames++;
            }
            Assert.Equal(17, frames);
            Assert.Equal(new FileInfo(TestFiles.Data("tone_cbr_id3.mp3")).Length, r.GetLastFrameEndPos());
        }

        // An Info frame count whose low byte is 0x80 or more (200 frames) is read as it stands.
        byte[] bytes = File.ReadAllBytes(TestFiles.Data("tone_cbr_id3.mp3"));
        bytes[102 + 4 + 17 + 11] = 200;                         // after the header, side info, "Info", flags
        string path = Path.GetTempFileName();
        File.WriteAllBytes(path, bytes);
        try {
            using (var r = new Mp3FileReader(path))
                Assert.Equal(200, r.GetFrameCount());
        } finally { File.Delete(path); }
    }

    [Fact]
    public void VbrFileWithoutXingHeaderIsFoundByItsBitRates() {
        using (var r = new Mp3FileReader(TestFiles.Data("tone_vbr.mp3"))) {
            Assert.True(r.IsMp3File());
            Assert.True(r.IsVbr());
            Assert.Equal(0, r.GetFirstFramePos());
            Assert.Equal(44100u, r.GetSamplesPerSec());
        }
    }

    // Bytes that are no MP3, and the CBR fixture put through EncAndProgWindow's XOR decoding with
    // a passcode one off (its frames are still found further on, but not from the start).
    [Fact]
    public void IsDecodeSuccessIsFalseForBytesThatAreNotAnMp3Stream() {
        byte[] random = new byte[20000];
        new Random(1).NextBytes(random);
        byte[] wrong = File.ReadAllBytes(TestFiles.Data("tone_cbr_id3.mp3"));
        for (int i = 1; i < wrong.Length; i += 2)
            wrong[i] ^= 1;
        foreach (byte[] bytes in new[] { random, wrong }) {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, bytes);
            try {
                using (var r = new Mp3FileReader(path))
                    Assert.False(r.isDecodeSuccess());
            } finally { File.Delete(path); }
        }
    }
}
