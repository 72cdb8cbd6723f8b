/*
 * Holds a Xing header, where flag tells which optional fields are present. The constructor
 * allocates toc with 100 bytes, and Dispose drops that reference.
 */
using System;

namespace Mp3FileIO
{
	public class XingHeaderInfo : IDisposable
	{
		// Values to read from the flag field:
		public static int FRAMES_FLAG = 1;
		public static int BYTES_FLAG = 2;
		public static int TOC_FLAG = 4;
		public static int SCALE_FLAG = 8;
		/// <summary>
		/// Tested bitwise against the constants above; for example, flag 5 contains FRAMES_FLAG and
		/// TOC_FLAG.
		/// </summary>
		public int flag;
		public uint frames;
		public uint bytes;
		public byte[] toc;
		public uint scale;
		public XingHeaderInfo()
		{
			flag = 0;
			frames = 0;
			bytes = 0;
			toc = null;
			scale = 0;
			toc = new byte[100];
		}
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (toc != null) 
					toc = null;
			}
		}
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}
