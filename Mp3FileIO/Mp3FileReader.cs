/*
 * Opens an MP3 file for reading and exposes audio properties that Init and the frame-reading
 * methods store in cached fields. The constructor opens the file read-only, wraps it in a
 * BinaryReader that shares its position, and calls Init. SetPos, GetPos and the frame reads all
 * move that one shared stream position. Header bytes are tested against MPEG-1 Layer III header
 * rules, and VbrJudgment compares bit rates across frames.
 */
using System;


namespace Mp3FileIO
{
	public partial class Mp3FileReader : IDisposable
	{
		private  static int syncCode = 0xE0FF;
		private static long SIZE_16KB = 16384;
		private static long SIZE_1MB = 0x100000;
		private System.IO.FileStream fs;
		private System.IO.BinaryReader br;
		private MpegAudioFrameHeaderInfo headerInfo;
		private XingHeaderInfo xing;
		private VbriHeaderInfo vbri;
		private bool isVbr;
		private long firstFramePos;
		private double frameLen;
		private ushort channels;
		private UInt32 samplesPerSec;
		private double samplesPerFrame;
		private UInt32 bitRate;
		private ushort bitsPerSample;
		private long lastReadedFrameLen;
		private long lastFrameEndPos;
		private long numFrames;
		private bool isMp3File;


		/// <summary>
		/// Every field is reset before the file is opened; if the file cannot be opened, the
		/// FileStream constructor throws and Init never runs.
		/// </summary>
		public Mp3FileReader(string _filename)
		{
			fs = null;
			br = null;
			headerInfo = null;
			xing = null;
			vbri = null;
			isVbr = false;
			firstFramePos = 0;
			frameLen = 0;
			channels = 0;
			samplesPerSec = 0;
			samplesPerFrame = 0;
			bitRate = 0;
			bitsPerSample = 0;
			lastReadedFrameLen = 0;
			lastFrameEndPos = 0;
			numFrames = 0;
			isMp3File = false;
			fs = new System.IO.FileStream(_filename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			br = new System.IO.BinaryReader(fs);
			headerInfo = new MpegAudioFrameHeaderInfo();
			Init();

		}
		private void _Dispose()
		{

			if (vbri != null) 
			{
				vbri.Dispose();
				vbri = null;
			}
			if (xing != null) 
			{
				xing.Dispose();
				xing = null;
			}
			if (headerInfo != null) 
			{
				headerInfo.Dispose();
				headerInfo = null;
			}
			if (br != null) 
			{
				br.Dispose();
				br = null;
			}
			if (fs != null) 
			{
				fs.Close();
				fs.Dispose();
				fs = null;
			}

		}
		public bool IsMp3File()
		{
			return isMp3File;
		}
		public bool IsVbr()
		{
			return isVbr;
		}
		public long GetFirstFramePos()
		{
			return firstFramePos;
		}
		public double GetFrameLen()
		{
			return frameLen;
		}
		public long GetLastReadedFrameLen()
		{
			return lastReadedFrameLen;
		}
		public ushort GetChannels()
		{
			return channels;
		}
		public UInt32 GetSamplesPerSec()
		{
			return samplesPerSec;
		}
		public UInt32 GetBitRate()
		{
			return bitRate;
		}
		public ushort GetBitsPerSample()
		{
			return bitsPerSample;
		}
		public long GetLastFrameEndPos()
		{
			return lastFrameEndPos;
		}
		public long GetFrameCount()
		{
			return numFrames;
		}
		public bool SetPos(long _pos)
		{
			if (fs == null)
				return false;
			// The stream is null only after Dispose, which is when this returns false; the
			// position is not checked against the file length.
			fs.Position = _pos;
			return true;
		}
		public long GetPos()
		{
			if (fs != null)
				return fs.Position;
			else
				return -1;
		}
		public double GetSamplesPerFrame()
		{
			return samplesPerFrame;
		}
		public double GetSamplesPerSubFrame()
		{
			// For example, 1152 samples per frame gives 96.
			return (samplesPerFrame / 12.0);
		}

		private bool VbrJudgment()
		{

			// Rewinds to the first frame and scans about ten seconds of frames: at 44100 samples
			// per second, 441000 / 1152 truncates to 382. The first frame whose bit rate differs
			// from the cached bitRate returns true. Reaching the limit or running out of frames
			// returns false, and the stream is left after the last frame read.
			fs.Position = firstFramePos;
			int checkedFrames = 0;
			int framesToCheck = (int)(samplesPerSec * 10 / 1152);
			if (SeekToNextFrame())
			{
				for (;;)
				{
					ReadFrame();
					if (headerInfo.bitRate != (int)bitRate)
						return true;
					if (++checkedFrames >= framesToCheck)
						break;
					if (!SeekToNextFrame())
						break;
				}
			}
			return false;

		}

		#region unsafe code

		unsafe private int CharsToInt(sbyte* _chars)
		{
			return *(Int32*)(_chars);
		}
		unsafe private int BigEndianCharsToInt(sbyte* _chars)
		{
			// Builds the value most significant byte first, so bytes 00 00 01 02 give 258; each
			// sbyte is cast to byte so values above 0x7F are not sign-extended.
			int result = (byte)_chars[0];
			result = (result << 8) | (byte)_chars[1];
			result = (result << 8) | (byte)_chars[2];
			result = (result << 8) | (byte)_chars[3];
			return result;
		}
		unsafe private short BigEndianCharsToShort(sbyte* _chars)
		{
			short result = (byte)_chars[0];
			result = (short)((uint)(result << 8) | (byte)_chars[1]);
			return result;
		}
		#endregion

	
		private bool IsSync(int _header)
		{
			// The mask covers the 11 frame-sync bits of a header read as a little-endian int: the
			// low byte (the first header byte) must be 0xFF and the top three bits of the next
			// byte must be set.
			return ((_header & syncCode) == syncCode);
		}

		private bool IsMpegAudioHeader(byte[] _header)
		{
			// Version bits 11 mean MPEG-1, and layer bits 01 mean Layer III.
			if ((byte)(_header[1] & 0x18) != 0x18)
				return false;
			if ((byte)(_header[1] & 0x6) != 0x2)
				return false;
			byte data = _header[2];
		
				int  bitRateIndex = (byte)(data >> 4);
		
			// Index 0 (free format) and index 15 are rejected.
			if ((bitRateIndex < 1) || (bitRateIndex > 14))
				return false;
		
			// Sampling-rate index 3 (0xc) is reserved.
			if ((byte)(data & 0xc) > 8)
				return false;
		
				data = _header[3];
			
			if ((byte)(_header[3] & 0xc0) > 0xc0)
				return false;
			// Emphasis value 2 is reserved.
			if ((byte)(data & 3) == 2)
				return false;
			return true;

		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				_Dispose();
		}
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}


	}
}
