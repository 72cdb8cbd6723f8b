using System;
using System.Runtime.InteropServices;
using System.Reflection.Emit;

using System.IO;
using System.Collections.Generic;

namespace WaveFileIO
{
#if !MANAGED_BUILD

public partial class WaveFileReader : WaveFile
{
	private BinaryReader br;

	private UInt16	bytesPerSample;

	private Boolean	isWaveFile;

	private List<long> unusedDataStartPos;
	private List<long> unusedDataEndPos;




	public							WaveFileReader			(			        string			_filename	)
	{
		br					= null;

		bytesPerSample		= 0;
		isWaveFile			= false;

		unusedDataStartPos	= null;
		unusedDataEndPos		= null;

		bool success	= false;

		try
		{
			fs = new FileStream(_filename,FileMode.Open,FileAccess.Read);

			br				= new BinaryReader(fs);

			unusedDataStartPos	= new List<long>();
			unusedDataEndPos	= new List<long>();


			ReadHeader();

			success	= true;
		}
		finally
		{
			if(!success)	base.Dispose(true);
		}
	}


	// prvate						private			private			private			private			private			private			private			private			private			private

	private void			Release					(			        )
	{
		if(unusedDataEndPos != null)		{ if(unusedDataEndPos   is IDisposable)	(unusedDataEndPos   as IDisposable).Dispose(); unusedDataEndPos		= null; }
		if(unusedDataStartPos != null)		{ if(unusedDataStartPos is IDisposable)	(unusedDataStartPos as IDisposable).Dispose(); unusedDataStartPos	= null; }
		if(br != null)						{ br.Dispose()																								; br					= null; }
		if(fs != null)						{
			fs.Close()																													;
			if(fs is IDisposable)			(fs as IDisposable).Dispose()																;
			fs					= null																									; }
	}



	// public						public			public			public			public			public			public			public			public			public			public

	[return: MarshalAs(UnmanagedType.U1)]
	public bool				IsWaveFile				(			        ) { return isWaveFile; }

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe bool		ToFloatBuffer			( float** _dest, byte[] _src, float _volume )
	{
		return ToFloatBuffer(_dest,_src,_volume,0);
	}

	public byte[]		GetFmtExData		( )
	{
		if(fs == null)					return null;
		if(fmtExDataLength <= 0)		return null;

		long startPos	= fs.Position;

		fs.Position		= fmtExDataStartPos;
		byte[] data		= br.ReadBytes(fmtExDataLength);
		fs.Position		= startPos;

		return data;
	}

	public byte[][]		GetUnusedData		( )
	{
		if(fs == null)					return null;

		if(unusedDataStartPos.Count != unusedDataEndPos.Count)
			return null;		// error

		long pos	= fs.Position;

		byte[][] data	= new byte[unusedDataStartPos.Count][];

		for(int i=0; i<unusedDataStartPos.Count; i++)
		{
			long length	= (unusedDataEndPos[i] - unusedDataStartPos[i]);

			fs.Position	= unusedDataStartPos[i];

			if(length <= 0 || length > Int32.MaxValue)
				data[i]	= null;
			else
				data[i]	= br.ReadBytes((int)length);
		}

		fs.Position	= pos;

		return data;
	}


	// IDisposable

	protected override void Dispose	(bool _disposing)
	{
		if(_disposing)
		{
			try
			{
				Release();
			}
			finally
			{
				base.Dispose(true);
			}
		}
		else
			base.Dispose(false);
	}
}

#endif
}
