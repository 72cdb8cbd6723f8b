using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using AudioPlayer;
using Xunit;

// Playback through EVTARELPlayer as Form1 uses it: positions and durations in ms. The sound device
// is the stand-in of stubs/DxSound.cs, which takes buffers at the real-time pace.
public class PlayerTests : IDisposable
{
    readonly string wav = Path.Combine(Path.GetTempPath(), "PlayerTests_" + Guid.NewGuid().ToString("N") + ".wav");
    // tone_cbr_id3.mp3 (made for Mp3FileIOTests): sox -n -r 44100 -c 1 -b 16 t.wav synth 0.4 sine 440 vol 0.5;
    // lame -b 64 --tt Tone --id3v2-only t.wav tone_cbr_id3.mp3 -> 17 frames of 1152 samples after the Info frame.
    readonly string mp3 = TestFiles.Data("tone_cbr_id3.mp3");
    readonly EVTARELPlayer player = new EVTARELPlayer(0);

    // 2 s of a 441 Hz tone, 22050 Hz 16-bit stereo.
    public PlayerTests() { TestFiles.WriteWave(wav, 22050, 2, 2000, 0.5); }

    public void Dispose() {
        player.Dispose();
        File.Delete(wav);
    }

    [Fact]
    public void OpensWaveAndMp3WithTheirFormatAndDurationInMs() {
        Assert.True(player.Open(wav));
        Assert.Equal(MediaType.WAVE, player.GetMediaType());
        Assert.Equal(new object[] { (ushort)2, 22050u, 22050u * 32, (ushort)16, 2000L, 44100L },
            new object[] { player.GetChannels(), player.GetSamplesPerSec(), player.GetBitRate(), player.GetBitsPerSample(), player.GetDuration(), player.GetTotalSamples() });
        Assert.Equal(22050 / 75.0 / 12, player.GetWavesSamplesPerSubFrame());

        Assert.True(player.Open(mp3));
        Assert.Equal(MediaType.MP3, player.GetMediaType());
        Assert.Equal(new object[] { (ushort)1, 44100u, 64000u, 17 * 1152L * 1000 / 44100, 17 * 1152L },
            new object[] { player.GetChannels(), player.GetSamplesPerSec(), player.GetBitRate(), player.GetDuration(), player.GetTotalSamples() });
        Assert.Equal(96.0, player.GetMp3sSamplesPerSubFrame());
        Assert.True(player.IsOpened());
    }

    [Fact]
    public void PlayMovesOnPauseSnapsToTheMarkGridAndStopGoesBackToTheStart() {
        // Form1 brackets the program with Init/Term (CoInitialize through the ole32 stand-in).
        Assert.Equal(0, EVTARELPlayer.Init());
        try {
            Assert.True(player.Open(wav));
            // 1005 ms lies between two sub-frames (1/900 s), and so does every 50 ms device
            // buffer after it: only the snap of Pause puts the position onto the grid.
            Assert.True(player.SetPos(1005));
            Assert.True(player.Play());
            Thread.Sleep(300);
            Assert.True(player.Pause());
            long pos = player.GetPos();
            Assert.InRange(pos, 1150, 2000);
            Assert.Equal(player.ToMarkPointPos(pos), pos);
            Thread.Sleep(150);
            Assert.Equal(pos, player.GetPos());     // paused: the device gets silence, the position stays

            Assert.True(player.Stop());
            Assert.Equal(PlayerStatus.STOPPED, player.GetStatus());
            Assert.Equal(0, player.GetPos());
        } finally {
            EVTARELPlayer.Term();
        }
    }

    [Fact]
    public void ForwardMovesAheadAndRewindGoesBackOnAWaveOfThreeChannels() {
        // The player's buffers hold two channels: the third is left out.
        TestFiles.WriteWave(wav, 22050, 3, 2000, 0.5);
        Assert.True(player.Open(wav));
        Assert.True(player.SetPos(1000));
        Assert.True(player.Forward());
        Thread.Sleep(200);
        Assert.True(player.Pause());
        long ahead = player.GetPos();
        Assert.InRange(ahead, 1200, 2000);      // double speed
        Assert.True(player.Rewind());
        Thread.Sleep(200);
        Assert.True(player.Pause());
        Assert.InRange(player.GetPos(), 0, ahead - 200);
    }

    [Fact]
    public void PlayingToTheEndStops() {
        Assert.True(player.Open(mp3));       // 444 ms
        Assert.True(player.Play());
        var clock = Stopwatch.StartNew();
        while (player.GetStatus() == PlayerStatus.RUNNING && clock.ElapsedMilliseconds < 3000)
            Thread.Sleep(20);
        Assert.Equal(PlayerStatus.STOPPED, player.GetStatus());
        Assert.Equal(player.GetDuration(), player.GetPos());
    }

    [Fact]
    public void PeakMeterBitmapsExistOnlyWhileAFileIsOpen() {
        using (var wave = new WavePlayer(0)) {
            Assert.Null(wave.GetPeakLevelMeterBitmap(0));
            Assert.True(wave.Open(wav));
            Assert.NotNull(wave.GetPeakLevelMeterBitmap(1));
            Assert.Null(wave.GetPeakLevelMeterBitmap(2));
            Assert.True(wave.Close());
            Assert.Null(wave.GetPeakLevelMeterBitmap(0));
        }
    }

    [Fact]
    public void DecibelIndexRoundTripsThroughTheVolumeTable() {
        // 46 steps: silence, -60..-45 dB by 5, -40..0 dB by 1. 0.5 picks step 23, -22 dB.
        Assert.True(player.SetDecibelIndex(0.5f));
        Assert.Equal(Math.Pow(10, -22 / 20.0), player.GetVolume(), 5);
        Assert.Equal(23 / 45f, player.GetDecibelIndex());
        for (int i = 0; i <= 45; i++) {
            Assert.True(player.SetDecibelRealIndex(i));
            Assert.Equal(i, player.GetDecibelRealIndex());
        }
        player.SetDecibelIndex(0f);
        Assert.Equal(0f, player.GetVolume());
    }
}
