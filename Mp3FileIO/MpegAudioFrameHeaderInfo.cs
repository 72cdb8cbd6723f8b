/*
 * Holds the decoded fields of one MPEG audio frame header as plain ints, all zero until a reader
 * fills them. Mp3FileReader compares bitRate across frames when judging variable bit rate. Dispose
 * has nothing to release.
 */
using System;

namespace Mp3FileIO
{
	public class MpegAudioFrameHeaderInfo : IDisposable
	{
		public int version;
		public int layer;
		public int errorProtection;
		public int bitRate;
		public int samplesPerSec;
		public int padding;
		public int extension;
		public int channelMode;
		public int modeExtension;
		public int copyright;
		public int original;
		public int emphasis;
		public MpegAudioFrameHeaderInfo()
		{
			version = 0;
			layer = 0;
			errorProtection = 0;
			bitRate = 0;
			samplesPerSec = 0;
			padding = 0;
			extension = 0;
			channelMode = 0;
			modeExtension = 0;
			copyright = 0;
			original = 0;
			emphasis = 0;
		}
		protected virtual void Dispose(bool disposing)
		{
		}
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}


}
