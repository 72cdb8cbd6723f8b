/*
 * Plays MP3 data through the Player base class, using a file reader for header facts and a decoder
 * for values known only while decoding. Format queries answer 0 when no reader is set, and VBR
 * queries also answer 0 until a decoder exists. Close stops playback and closes the device before
 * releasing decoder and reader. PeculiarClose releases them under the shared lock without touching
 * the device. Disposal frees a native two-slot pointer array, then closes.
 */
using System;
using System.Runtime.InteropServices;
using Mp3FileIO;
using AudioDecoder;

namespace AudioPlayer
{
    public partial class Mp3Player : Player
    {
        private Mp3FileReader reader;               
        private Mp3Decoder decoder;               
        /// <summary>
        /// Native array of two float pointers, both null after construction; each non-null slot is
        /// freed as an HGlobal block on disposal.
        /// </summary>
        private unsafe float** doubleSpeedBuffer;
        public unsafe Mp3Player(int _hWnd)
            : base(_hWnd)
        {
            reader = null;
            decoder = null;
            doubleSpeedBuffer = null;

            bool constructed = false;
            try
            {
                doubleSpeedBuffer = (float**)Marshal.AllocHGlobal(2 * sizeof(float*)).ToPointer();
                doubleSpeedBuffer[1] = (float*)0;
                *doubleSpeedBuffer = (float*)0;
                constructed = true;
            }
            finally
            {
                // If allocation throws, constructed stays false and base.Dispose(true) runs before
                // the exception propagates.
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        private unsafe void FreeBuffersAndClose()
        {
            if (doubleSpeedBuffer != null)
            {
                // Stepping by pointer size over byte offsets visits exactly two slots, freeing and
                // nulling each before the array itself is freed.
                for (int i = 0; i < 2 * sizeof(float*); i += 1 * sizeof(float*))
                {
                    float** entry = (float**)((byte*)(doubleSpeedBuffer) + i);
                    if (entry[0] != (float*)(0))
                    {
                        Marshal.FreeHGlobal(new IntPtr(entry[0]));
                        entry[0] = (float*)(0);
                    }
                }
                Marshal.FreeHGlobal(new IntPtr(doubleSpeedBuffer));
                doubleSpeedBuffer = null;
            }
            Close();
        }

        public override bool Close()
        {
            bool result = false;
            // If Stop or DeviceClose fails, nothing is released and false is returned.
            if (Stop() && DeviceClose())
            {
                DeleteMeterGen();

                if (decoder != null)
                {
                    decoder.Dispose();
                    decoder = null;
                }
                if (reader != null)
                {
                    reader.Dispose();
                    reader = null;
                }
                result = true;
            }
            return result;
        }
        public override bool PeculiarClose()
        {
            // Device state is left as is and the result is always true.
            lock (syncObj)
            {
                if (decoder != null)
                {
                    decoder.Dispose();
                    decoder = null;
                }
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
            bool result;
            // A reader without an open device counts as closed.
            if (device.IsOpened() && reader != null)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }
        public Mp3FileReader GetFileReader()
        {
            return reader;
        }
        public override ushort GetChannels()
        {
            return (ushort)((reader != null) ? reader.GetChannels() : 0);
        }
        public override uint GetSamplesPerSec()
        {
            return (reader != null) ? reader.GetSamplesPerSec() : 0;
        }
        public override uint GetBitRate()
        {
            if (reader == null)
            {
                return 0;
            }
            if (!reader.IsMp3File())
            {
                return 0;
            }
            // Constant bit rate comes from the reader; VBR streams need the decoder's value.
            if (!reader.IsVbr())
            {
                return reader.GetBitRate();
            }
            else
            {
                if (decoder == null)
                {
                    return 0;
                }
                return decoder.GetBitrate();
            }
        }
        public override ushort GetBitsPerSample()
        {
            return (ushort)(reader != null ? reader.GetBitsPerSample() : 0);
        }
        public override long GetTotalSamples()
        {
            if (reader == null)
            {
                return 0;
            }
            if (!reader.IsMp3File())
            {
                return 0;
            }
            if (!reader.IsVbr())
            {
                // Each frame holds the reader's samples per frame: 100 frames of 1152 give 115200.
                return (long)(reader.GetFrameCount() * reader.GetSamplesPerFrame());
            }
            else
            {
                if (decoder == null)
                {
                    return 0;
                }
                return decoder.GetTotalSamples();
            }
        }
        public override bool Stop()
        {
            // Status reads STOPPED even when SetPos(0) fails.
            status = PlayerStatus.STOPPED;

            return SetPos(0);
        }
        public long ToSamplePosNearestFrameBoundary(long _pos)
        {
            // Milliseconds become samples rounded to a multiple of 1152: at 44100 Hz, 1000 ms
            // gives 44100, remainder 324, not above 576, so 43776; a remainder of exactly 576
            // rounds down.
            long samples = GetSamplesPerSec() * _pos / 1000;
            long remainder = samples % 1152;
            samples -= remainder;
            if (remainder > 1152 / 2)
            {
                samples += 1152;
            }
            return samples;
        }
        public double GetSamplesPerFrame()
        {
            return reader != null ? reader.GetSamplesPerFrame() : 0.0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally runs base.Dispose(true) even if closing throws; the return skips
                // base.Dispose(false).
                try
                {
                    FreeBuffersAndClose();
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }
    }
}
