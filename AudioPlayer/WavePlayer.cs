/*
 * Plays a WAVE file by reading raw frames from the file reader, converting them to floats at the
 * current volume and handing them to the device. pos counts frames. It is turned into a byte
 * offset (header length plus pos times block align) whenever the reader is seeked: in
 * PeculiarOpen, in SetPos and on the rewind path. OpenFile fills the two pointers in
 * doubleSpeedBuffer with native buffers, and Dispose frees them and then the table itself. The
 * callback, SetPos, PeculiarOpen and PeculiarClose all hold syncObj while they touch the reader.
 */
using System;
using System.Runtime.InteropServices;
using WaveFileIO;

namespace AudioPlayer
{
    /// <summary>
    /// Playback of a WAVE file through the base player's device; owns a file reader and a
    /// two-entry native pointer table for double speed.
    /// </summary>
    public class WavePlayer : Player
    {
        private WaveFileReader reader;
        private unsafe float** doubleSpeedBuffer;

        public unsafe WavePlayer(int _hWnd)
            : base(_hWnd)
        {
            reader = null;
            // Both entries start null, so OpenFile's free step skips them on the first open.
            doubleSpeedBuffer = (float**)Marshal.AllocHGlobal(2 * sizeof(float*)).ToPointer();
            doubleSpeedBuffer[0] = null;
            doubleSpeedBuffer[1] = null;
        }

        public override unsafe bool Open(string _filename)
        {
            return OpenFile(_filename, doubleSpeedBuffer);
        }

        public override bool Close()
        {
            // As in Mp3Player, the reader is kept when Stop or DeviceClose fails.
            if (Stop() && DeviceClose())
            {
                // Meters and reader are released only after the device has been stopped and
                // closed.
                DeleteMeterGen();
                PeculiarClose();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the reader again (after PeculiarClose) and goes on from the same position.
        /// </summary>
        public override bool PeculiarOpen(string _filename)
        {
            lock (syncObj)
            {
                reader = new WaveFileReader(_filename);
                // A non-WAVE file returns false with the reader still assigned; OpenFile then
                // calls PeculiarClose, which disposes it.
                if (!reader.IsWaveFile())
                {
                    return false;
                }
                // Byte offset of frame pos: with a header length of 44, block align 4 and pos 1000
                // it is 44 + 4000 = 4044. The seek result becomes the result of the open.
                return reader.SetPos(reader.GetHeaderLength() + pos * reader.GetBlockAlign());
            }
        }

        /// <summary>
        /// Releases the reader without stopping or closing the device.
        /// </summary>
        public override bool PeculiarClose()
        {
            lock (syncObj)
            {
                if (reader != null)
                {
                    reader.Dispose();
                    reader = null;
                }
            }
            return true;
        }

        public override bool IsOpened()
        {
            // The player counts as open only with both a device and a reader.
            return device.IsOpened() && reader != null;
        }

        public WaveFileReader GetFileReader()
        {
            return reader;
        }

        public override ushort GetChannels()
        {
            // This and the getters below return 0 while no reader is open.
            return (ushort)((reader != null) ? reader.GetChannels() : 0);
        }

        public override uint GetSamplesPerSec()
        {
            return (reader != null) ? reader.GetSamplesPerSec() : 0;
        }

        public override uint GetBitRate()
        {
            // Bytes per second times 8: 176400 gives 1411200.
            return (reader != null) ? reader.GetBytesPerSec() * 8 : 0;
        }

        public override ushort GetBitsPerSample()
        {
            return (ushort)((reader != null) ? reader.GetBitsPerSample() : 0);
        }

        public override long GetTotalSamples()
        {
            // Data bytes divided by bytes per frame: 1764000 bytes at block align 4 give 441000
            // samples.
            return (reader != null) ? reader.GetDataLength() / reader.GetBlockAlign() : 0;
        }

        public override bool Stop()
        {
            status = PlayerStatus.STOPPED;
            // Stopping also rewinds to the start.
            return SetPos(0);
        }

        /// <param name="_pos">in samples</param>
        public override bool SetPos(long _pos)
        {
            lock (syncObj)
            {
                // Clamped to 0..duration in frames before being turned into a byte offset.
                pos = Math.Max(0, Math.Min(_pos, duration));
                if (reader != null)
                {
                    reader.SetPos(reader.GetHeaderLength() + pos * reader.GetBlockAlign());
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
                PlayerStatus current = status;
                if (reader != null)
                {
                    int blockAlign = reader.GetBlockAlign();
                    byte[] data;
                    switch (current)
                    {
                        case PlayerStatus.RUNNING:
                            // Asks for _len frames. Near the end fewer bytes come back, so read
                            // falls short and FinishBuffer then stops playback.
                            data = reader.Read(_len * blockAlign);
                            reader.ToFloatBuffer(_buf, data, volume);
                            read = data.Length / blockAlign;
                            pos += read;
                            break;
                        case PlayerStatus.FORWARD:
                            data = reader.Read(_len * 2 * blockAlign);
                            reader.ToFloatBuffer(doubleSpeedBuffer, data, volume);
                            read = Decimate(_buf, doubleSpeedBuffer, data.Length / blockAlign, false);
                            // pos moves by every frame read, the skipped ones too, so the file
                            // advances twice as fast as the output.
                            pos += data.Length / blockAlign;
                            break;
                        case PlayerStatus.REWIND:
                            // The samples just before the position, played backwards.
                            int count = (int)Math.Min(_len * 2, pos);
                            pos -= count;
                            reader.SetPos(reader.GetHeaderLength() + pos * blockAlign);
                            data = reader.Read(count * blockAlign);
                            reader.ToFloatBuffer(doubleSpeedBuffer, data, volume);
                            read = Decimate(_buf, doubleSpeedBuffer, count, true);
                            // Read moved the reader forward past the data just played. Seeking
                            // back to the new pos places the next rewind buffer just before it.
                            reader.SetPos(reader.GetHeaderLength() + pos * blockAlign);
                            break;
                    }
                    // Peaks are measured on the output samples, after volume and decimation.
                    MeasurePeakLevel(_buf, read);
                }
                FinishBuffer(_buf, _len, read, current);
            }
        }

        protected override unsafe void Dispose(bool disposing)
        {
            // Runs once: the table is set to null at the end, so a second Dispose goes straight to
            // the base.
            if (disposing && doubleSpeedBuffer != null)
            {
                Close();
                for (int ch = 0; ch < 2; ch++)
                {
                    if (doubleSpeedBuffer[ch] != null)
                    {
                        Marshal.FreeHGlobal(new IntPtr(doubleSpeedBuffer[ch]));
                    }
                }
                Marshal.FreeHGlobal(new IntPtr(doubleSpeedBuffer));
                doubleSpeedBuffer = null;
            }
            base.Dispose(disposing);
        }
    }
}
