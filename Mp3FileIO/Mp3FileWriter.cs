/*
 * Writes MP3 data through a BinaryWriter, either over a FileStream the caller passes in or over a
 * newly created file that replaces any existing one. Dispose flushes and closes the writer, which
 * also closes the underlying stream, including one supplied by the caller.
 */
using System;


namespace Mp3FileIO
{
	public class Mp3FileWriter : IDisposable
	{

		System.IO.BinaryWriter bw;
		System.IO.FileStream fs;

		public Mp3FileWriter(System.IO.FileStream _fs)
		{
			bw = null;
			fs = null;
			bw = new System.IO.BinaryWriter(_fs);
			fs = (System.IO.FileStream)bw.BaseStream;
		}
		public Mp3FileWriter(string _filename)
		{
			bw = null;
			fs = null;
			bw = new System.IO.BinaryWriter(System.IO.File.Open(_filename, System.IO.FileMode.Create, System.IO.FileAccess.Write));
			fs = (System.IO.FileStream)bw.BaseStream;
		}
		/// <summary>
		/// Appends the bytes (frames from Mp3FileReader.ReadFrame, tags) at the end.
		/// </summary>
		public void Write(byte[] _data)
		{
			bw.Write(_data);
		}
		private void _Dispose()
		{
			if (bw != null) 
			{
				bw.Flush();
				bw.Close();
				bw.Dispose();
				bw = null;
			}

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
