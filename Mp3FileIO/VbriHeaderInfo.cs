/*
 * Holds the fields of a VBRI header as public values, all zero after construction until a reader
 * fills them. Dispose has nothing to release and only suppresses finalization.
 */
using System;

namespace Mp3FileIO
{
	public class VbriHeaderInfo : IDisposable
	{

		public ushort version;
		public ushort delay;
		public ushort quality;
		public uint streamBytes;
		public uint streamFrames;
		public ushort tableLen;
		public ushort tableScale;
		public ushort entryBytes;
		public ushort entryFrames;

		public VbriHeaderInfo()
		{
			version = 0;
			delay = 0;
			quality = 0;
			streamBytes = 0;
			streamFrames = 0;
			tableLen = 0;
			tableScale = 0;
			entryBytes = 0;
			entryFrames = 0;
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
