using System;
using System.Text;


namespace Mp3FileIO
{
	public partial class Mp3FileReader
	{
		/// <summary>
		/// MPEG-1 Layer III bit rates in kbps by the header's bit-rate index (IsMpegAudioHeader lets
		/// only MPEG-1 Layer III through).
		/// </summary>
		private static int[] bitRateTable = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 0 };
		/// <summary>
		/// MPEG-1 sample rates by the header's rate index.
		/// </summary>
		private static int[] sampleRateTable = { 44100, 48000, 32000, 0 };
		private long streamStartPos;	// end of the ID3v2 tags
		private bool isSyncAtStart;		// the first frame header sits right at streamStartPos
		private bool isXingTag;			// LAME writes "Xing" for VBR and "Info" for CBR


		/// <summary>
		/// Skips the ID3v2 tags, finds the first frame (one that the next frame header follows),
		/// reads a Xing/Info or VBRI frame if it is the first, and takes the format from the
		/// first audio frame. The stream is left at the first audio frame.
		/// </summary>
		private void Init()
		{
			streamStartPos = 0;
			for (;;)
			{
				fs.Position = streamStartPos;
				byte[] tag = br.ReadBytes(10);
				if (tag.Length < 10 || tag[0] != 'I' || tag[1] != 'D' || tag[2] != '3')
					break;
				// The size is synchsafe: 7 bits in each of 4 bytes; a footer adds 10 more bytes.
				long size = (tag[6] & 0x7f) << 21 | (tag[7] & 0x7f) << 14 | (tag[8] & 0x7f) << 7 | (tag[9] & 0x7f);
				streamStartPos += 10 + size + (((tag[5] & 0x10) != 0) ? 10 : 0);
			}

			fs.Position = streamStartPos;
			while (!isMp3File && SeekToSync(streamStartPos + SIZE_1MB))
			{
				long pos = fs.Position;
				byte[] frame = ReadFrame();
				if (!IsNextFrameHeader())
				{
					fs.Position = pos + 1;
					continue;
				}
				isMp3File = true;
				isSyncAtStart = (pos == streamStartPos);
				firstFramePos = pos;
				if (ReadVbrHeader(frame))
				{
					// The header frame holds no audio; the audio starts at the next frame.
					firstFramePos = lastFrameEndPos;
					fs.Position = firstFramePos;
					ReadFrame();
				}
			}
			if (!isMp3File)
				return;

			channels = (ushort)((headerInfo.channelMode == 3) ? 1 : 2);
			samplesPerSec = (uint)headerInfo.samplesPerSec;
			bitRate = (uint)headerInfo.bitRate;
			bitsPerSample = 16;
			samplesPerFrame = 1152;
			frameLen = samplesPerFrame / 8 * bitRate / samplesPerSec;

			if (xing != null && (xing.flag & XingHeaderInfo.FRAMES_FLAG) != 0)
				numFrames = xing.frames;
			else if (vbri != null)
				numFrames = vbri.streamFrames;
			else
			{
				long endPos = fs.Length;
				if (endPos - 128 >= firstFramePos)
				{
					fs.Position = endPos - 128;
					if (Encoding.ASCII.GetString(br.ReadBytes(3)) == "TAG")
						endPos -= 128;		// ID3v1 tag
				}
				numFrames = (long)((endPos - firstFramePos) / frameLen + 0.5);
			}

			isVbr = vbri != null || isXingTag || VbrJudgment();
			fs.Position = firstFramePos;
		}

		/// <summary>
		/// Reads a Xing/Info header (after the side information) or a VBRI header (32 bytes after
		/// the frame header) from the frame; true if there is one.
		/// </summary>
		unsafe private bool ReadVbrHeader(byte[] _frame)
		{
			int pos = (headerInfo.channelMode == 3) ? 21 : 36;

			fixed (byte* frame = _frame)
			{
				if (_frame.Length >= pos + 8 && (Encoding.ASCII.GetString(_frame, pos, 4) == "Xing" || Encoding.ASCII.GetString(_frame, pos, 4) == "Info"))
				{
					isXingTag = (Encoding.ASCII.GetString(_frame, pos, 4) == "Xing");
					xing = new XingHeaderInfo();
					xing.flag = BigEndianCharsToInt((sbyte*)frame + pos + 4);
					if ((xing.flag & XingHeaderInfo.FRAMES_FLAG) != 0 && _frame.Length >= pos + 12)
						xing.frames = (uint)BigEndianCharsToInt((sbyte*)frame + pos + 8);
					return true;
				}
				if (_frame.Length >= 54 && Encoding.ASCII.GetString(_frame, 36, 4) == "VBRI")
				{
					vbri = new VbriHeaderInfo();
					vbri.streamFrames = (uint)BigEndianCharsToInt((sbyte*)frame + 50);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// From the current position, finds the next header that passes IsSync and
		/// IsMpegAudioHeader before _endPos and leaves the stream on it.
		/// </summary>
		unsafe private bool SeekToSync(long _endPos)
		{
			long pos = fs.Position;
			int size = 4;		// the next frame usually starts right here
			while (pos < _endPos)
			{
				fs.Position = pos;
				byte[] buf = br.ReadBytes(size);
				if (buf.Length < 4)
					break;
				fixed (byte* p = buf)
				{
					for (int i = 0; i + 4 <= buf.Length && pos + i < _endPos; i++)
					{
						if (IsSync(CharsToInt((sbyte*)(p + i))) && IsMpegAudioHeader(new byte[] { buf[i], buf[i + 1], buf[i + 2], buf[i + 3] }))
						{
							fs.Position = pos + i;
							return true;
						}
					}
				}
				pos += buf.Length - 3;
				size = (int)SIZE_16KB;
			}
			return false;
		}

		/// <summary>
		/// True if a header with the same sample rate as headerInfo starts at the current position.
		/// </summary>
		unsafe private bool IsNextFrameHeader()
		{
			byte[] header = br.ReadBytes(4);
			if (header.Length < 4)
				return false;
			fixed (byte* p = header)
			{
				if (!IsSync(CharsToInt((sbyte*)p)) || !IsMpegAudioHeader(header))
					return false;
			}
			return sampleRateTable[(header[2] >> 2) & 3] == headerInfo.samplesPerSec;
		}

		/// <summary>
		/// Finds the next frame header within 16 KB of the current position and leaves the stream on it.
		/// </summary>
		public bool SeekToNextFrame()
		{
			return SeekToSync(fs.Position + SIZE_16KB);
		}

		/// <summary>
		/// Reads the frame whose header is at the current position (one found by SeekToNextFrame):
		/// decodes the header into headerInfo, returns the whole frame and leaves the stream at
		/// its end. Bit rates are in bits per second.
		/// </summary>
		public byte[] ReadFrame()
		{
			long pos = fs.Position;
			byte[] header = br.ReadBytes(4);
			if (header.Length < 4)
				return null;
			headerInfo.version = (header[1] >> 3) & 3;
			headerInfo.layer = (header[1] >> 1) & 3;
			headerInfo.errorProtection = ((header[1] & 1) == 0) ? 1 : 0;	// the bit is set when there is no CRC
			headerInfo.bitRate = bitRateTable[header[2] >> 4] * 1000;
			headerInfo.samplesPerSec = sampleRateTable[(header[2] >> 2) & 3];
			headerInfo.padding = (header[2] >> 1) & 1;
			headerInfo.extension = header[2] & 1;
			headerInfo.channelMode = header[3] >> 6;
			headerInfo.modeExtension = (header[3] >> 4) & 3;
			headerInfo.copyright = (header[3] >> 3) & 1;
			headerInfo.original = (header[3] >> 2) & 1;
			headerInfo.emphasis = header[3] & 3;

			// 144 * bit rate / sample rate (MPEG-1 Layer III), plus the padding byte.
			lastReadedFrameLen = 144 * headerInfo.bitRate / headerInfo.samplesPerSec + headerInfo.padding;
			fs.Position = pos;
			byte[] frame = br.ReadBytes((int)lastReadedFrameLen);
			lastFrameEndPos = fs.Position;
			return frame;
		}

		/// <summary>
		/// After a protected file is decoded: true only if the decoded bytes are an MPEG audio
		/// stream from their start (after any ID3v2 tag). A wrong passcode garbles both the
		/// "ID3" mark and the first frame header.
		/// </summary>
		public bool isDecodeSuccess()
		{
			return isMp3File && isSyncAtStart;
		}
	}
}
