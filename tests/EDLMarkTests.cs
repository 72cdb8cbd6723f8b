/*
 * Tests EDLMarkImporter and EDLMarkReader in a temporary folder. An .EDL file of eight-byte
 * records is written beside two WAV recordings and imported, and each recording's saved marks are
 * read back in WAV sub-frames. A second test checks that a nonexistent MARKS.EDL path is refused
 * with its error message.
 */
using System;
using System.IO;
using System.Threading;
using EDLMarkEditor;
using Xunit;

public class EDLMarkTests
{
    // One .EDL record: big-endian track number and elapsed time (ms), attribute, reserved.
    static byte[] Record(ushort _track, uint _ms) {
        // Bytes are track high, track low, then the ms from the most to the least significant
        // byte. For example, Record(1, 1000) is 00 01 00 00 03 E8 01 00.
        return new byte[] { (byte)(_track >> 8), (byte)_track,
            (byte)(_ms >> 24), (byte)(_ms >> 16), (byte)(_ms >> 8), (byte)_ms, 1, 0 };
    }

    [Fact]
    public void ImportWritesEachTracksMarksIntoItsFile() {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        try {
            TestFiles.WriteWave(Path.Combine(dir, "REC001.wav"), 44100, 1, 1000, 0);
            TestFiles.WriteWave(Path.Combine(dir, "REC002.wav"), 44100, 1, 1000, 0);
            using (var fs = File.Create(Path.Combine(dir, "EVTAREL660.EDL"))) {
                // Track 1 gets marks at 1000 and 2500 ms and track 2 at 500 ms, with the records
                // out of track order.
                foreach (byte[] r in new[] { Record(1, 1000), Record(2, 500), Record(1, 2500) })
                    fs.Write(r, 0, r.Length);
            }
            int last = 0;
            var finished = new ManualResetEvent(false);
            var importer = new EDLMarkImporter();
            // The callback keeps the last progress value and signals on finish, because the test
            // waits for the import after Import returns.
            Assert.True(importer.Import(Path.Combine(dir, "EVTAREL660.EDL"), (p, fin) => { last = p; if (fin) finished.Set(); }));
            Assert.True(finished.WaitOne(30000));
            Assert.Equal(100, last);
            // ms -> WAV sub-frames (1/900 s: a frame is 1/75 s, twelve sub-frames), the inverse of Form1.LoadMarkPoint
            Assert.Equal(new long[] { 900, 2250 }, TestFiles.Marks(Path.Combine(dir, "REC001.wav")));
            // Each ms value times 0.9 gives sub-frames: 500 gives 450, just as 1000 and 2500 gave
            // 900 and 2250 for REC001.
            Assert.Equal(new long[] { 450 }, TestFiles.Marks(Path.Combine(dir, "REC002.wav")));
            // A second Read of the same open file gives the marks again.
            using (var reader = new EDLMarkReader()) {
                Assert.True(reader.Open(Path.Combine(dir, "EVTAREL660.EDL")));
                reader.Read();
                // Only the second Read is checked, and it returns all three records.
                Assert.Equal(3, reader.Read().Count);
            }
        }
        finally {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void ImportRefusesAFileThatIsNotAnEVTARELEdl() {
        var importer = new EDLMarkImporter();
        Assert.False(importer.Import(Path.Combine(Path.GetTempPath(), "MARKS.EDL"), (p, fin) => { }));
        Assert.Equal("Unable to open the file out of support.", importer.GetLastError().message);
    }
}
