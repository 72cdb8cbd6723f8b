using System;
using System.Reflection.Emit;

using System.IO;

namespace WaveFileIO
{
#if !MANAGED_BUILD

public partial class WaveFileWriter : WaveFile
{
	BinaryWriter	bw;

	byte[]			fmtExData;
	byte[][]		unusedData;

	long			id32DataLength;

	uint			writableDataLength;		// 保存可能な波形データの長さ (高速化の為にキャッシュしておく)



	public						WaveFileWriter			( string _filename, uint _fmtLength, UInt16 _channels, uint _samplesPerSec, UInt16 _bitsPerSample, byte[] _fmtExData, byte[][] _unusedData, byte[] _id32Data )
	{
		bw					= null;

		fmtExData			= null;
		unusedData			= null;
		id32DataLength		= 0;
		writableDataLength	= 0;

		bool success	= false;

		try
		{
			bw					= new BinaryWriter(File.Open(_filename,FileMode.Create,FileAccess.Write))			;

			fs					= (FileStream)bw.BaseStream;

			fmtLength			= _fmtLength;
			format				= 1;
			channels			= _channels;
			samplesPerSec		= _samplesPerSec;
			blockAlign			= (UInt16)((uint)_channels * (uint)_bitsPerSample / 8);
			bytesPerSec			= (uint)blockAlign * _samplesPerSec;
			bitsPerSample		= _bitsPerSample;
			fmtExData			= _fmtExData;
			unusedData			= _unusedData;
			id32DataLength		= ((_id32Data != null) ? (long)(_id32Data.Length) : 0);

			WriteHeader();

			writableDataLength	= 7 - headerLength;
			writableDataLength	= (uint)(((long)writableDataLength <= id32DataLength) ? 0 : (writableDataLength - id32DataLength));
			writableDataLength	= writableDataLength - (writableDataLength % blockAlign);

			success				= true;
		}
		finally
		{
			if(!success)	base.Dispose(true);
		}
	}



	// prvate						private			private			private			private			private			private			private			private			private			private

	private void _Release( )
	{
		fileLength	= headerLength + dataLength - 8;		// must  subtract 8 bytes -- "RIFF" + length

		fileLength	= ((long)fileLength + id32DataLength < UInt32.MaxValue - 8) ? ((uint)id32DataLength + fileLength) : (UInt32.MaxValue - 8);

		WriteHeader();

		if(bw != null)			{ bw.Flush()																	; bw.Close()		; bw.Dispose()					; bw				= null; }
		fs				= null																										;
	}



	// public						public			public			public			public			public			public			public			public			public			public

	public uint			GetWritableDataLength	(	)
	{
		return writableDataLength;
	}

	public override bool		SetPos					(long _pos)
	{
		return false;
	}


	// IDisposable

	protected override void Dispose	(bool _disposing)
	{
		if(_disposing)
		{
			try
			{
				_Release();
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
