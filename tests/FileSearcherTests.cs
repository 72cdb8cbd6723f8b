/*
 * Tests MFileSearcher in a temporary folder that holds five files and one folder named like a WAV.
 * A FILE rule set lists the matching files, then a DIRECTORY rule lists the folders.
 */
using System;
using System.IO;
using System.Linq;
using FileSearcher;
using Xunit;

public class FileSearcherTests
{
    // The file rules list the matching files of the rule's folder (case ignored), never a folder;
    // the directory rule lists only its folders.
    [Fact]
    public void SearchReturnsExactlyTheFilesAndFoldersItsRulesMatch() {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(Path.Combine(dir, "sub.wav"));
        foreach (string n in new[] { "a001.wav", "B002.WAV", "c.mp3", "d.txt", "e.wav.bak" })
            File.WriteAllText(Path.Combine(dir, n), "x");
        try {
            using (var s = new MFileSearcher()) {
                // SetRule and WaitForEnumFile return 0 on success. '*.wav' matches a001.wav and
                // B002.WAV but not e.wav.bak or the folder sub.wav, and '?.mp3' matches c.mp3.
                Assert.Equal(0, s.SetRule(new[] { Path.Combine(dir, "*.wav"), Path.Combine(dir, "?.mp3") }, (int)RuleType.FILE));
                Assert.Equal(0, s.WaitForEnumFile());
                Assert.Equal(new[] { "B002.WAV", "a001.wav", "c.mp3" }, s.GetFileList().Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
                // The listed entries are full paths.
                Assert.Equal(Path.Combine(dir, "a001.wav"), s.GetFileList().Single(f => f.EndsWith("a001.wav")));

                Assert.Equal(0, s.SetRule(new[] { Path.Combine(dir, "*") }, (int)RuleType.DIRECTORY));
                Assert.Equal(0, s.WaitForEnumFile());
                Assert.Equal(new[] { Path.Combine(dir, "sub.wav") }, s.GetDirectoryList());
            }
        }
        finally {
            Directory.Delete(dir, true);
        }
    }
}
