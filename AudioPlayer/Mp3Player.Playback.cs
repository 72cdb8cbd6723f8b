/*
 * Plays an MP3 file by pulling float samples from a decoder inside the device callback. Open
 * passes the shared double-speed buffer to the base OpenFile, which calls PeculiarOpen to build
 * the reader and decoder. SetPos and the callback both work on pos and the decoder while holding
 * syncObj, and FinishBuffer completes every buffer the callback fills.
 */
using System;
using Mp3FileIO;
using AudioDecoder;

namespace AudioPlayer
{
    public partial class Mp3Player
    {
        public override unsafe bool Open(string _filename)
        {
            return OpenFile(_filename, doubleSpeedBuffer);
        }

        /// <summary>
        /// Opens the reader and decoder again (after PeculiarClose) and goes on from the same position.
        /// </summary>
        public override bool PeculiarOpen(string _filename)
        {
            lock (syncObj)
            {
                reader = new Mp3FileReader(_filename);
                if (!reader.IsMp3File())
                {
                    return false;
                }
                // VBR gives 0 here, and the decoder counts the samples itself.
                long totalSamples = GetTotalSamples();
                // The second argument is the length in milliseconds: 441000 samples at 44100 per
                // second give 10000.
                decoder = new Mp3Decoder(_filename, totalSamples * 1000 / GetSamplesPerSec(), totalSamples);
                // pos is in samples and keeps whatever value it had before the reopen.
                decoder.SetPos(pos);
                return true;
            }
        }

        /// <param name="_pos">in samples</param>
        public override bool SetPos(long _pos)
        {
            lock (syncObj)
            {
                // Clamps into 0..duration: with duration 1000, -5 becomes 0 and 1500 becomes 1000.
                pos = Math.Max(0, Math.Min(_pos, duration));
                if (decoder != null)
                {
                    decoder.SetPos(pos);
                }
            }
            return true;
        }

        /// <summary>
        /// Fills the device's buffer: plays on, forward at double speed or rewinds at double speed.
        /// </summary>
        protected override unsafe void AudioDeviceCallbackProc(float** _buf, int _len)
        {
            lock (syncObj)
            {
                int read = 0;
                // The status is read once, so one buffer is filled in a single mode and
                // FinishBuffer is told the mode that was actually used.
                PlayerStatus current = status;
                if (decoder != null)
                {
                    // peakLevel is pinned so the decoder can write the peaks through the pointer.
                    fixed (float* peak = peakLevel)
                    {
                        switch (current)
                        {
                            case PlayerStatus.RUNNING:
                                read = decoder.Read(_buf, _len, volume, peak);
                                break;
                            case PlayerStatus.FORWARD:
                                // Reads 2 * _len samples into the double-speed buffer and keeps
                                // every other one, so _len output samples cover twice as much of
                                // the file. A zero or negative count from the decoder makes
                                // Decimate copy nothing.
                                read = Decimate(_buf, doubleSpeedBuffer, decoder.Read(doubleSpeedBuffer, _len * 2, volume, peak), false);
                                break;
                            case PlayerStatus.REWIND:
                                read = Decimate(_buf, doubleSpeedBuffer, decoder.ReverseRead(doubleSpeedBuffer, _len * 2, volume, peak), false);
                                break;
                        }
                    }
                    // The decoder owns the position, so pos is read back from it after each
                    // buffer.
                    pos = decoder.GetPos();
                }
                FinishBuffer(_buf, _len, read, current);
            }
        }
    }
}
