using System;
using System.Reflection.Emit;

using System.IO;

namespace WaveFileIO
{
#if !MANAGED_BUILD

public class WaveFile : IDisposable
{
	protected FileStream	fs;

	protected uint			fileLength;		// ファイルの長さ - 8
	protected uint			fmtLength;		// fmt チャンクのサイズ
	protected UInt16		format;			// フォーマット
	protected UInt16		channels;		// チャンネル数
	protected uint			samplesPerSec;	// サンプリングレート
	protected uint			bytesPerSec;	// データ速度
	protected UInt16		blockAlign;		// ブロックサイズ
	protected UInt16		bitsPerSample;	// サンプルあたりのビット数
	protected int			fmtExDataLength;
	protected long			fmtExDataStartPos;
	protected uint			dataLength;		// data チャンクのサイズ
	protected uint			headerLength;
	protected double		samplesPerFrame;


	public																																			WaveFile(																							)
	{
		fs				= null;

		fileLength		= 0;		// ファイルの長さ - 8
		fmtLength		= 0;		// fmt チャンクのサイズ
		format			= 0;		// フォーマット
		channels		= 0;		// チャンネル数
		samplesPerSec	= 0;		// サンプリングレート
		bytesPerSec		= 0;		// データ速度
		blockAlign		= 0;		// ブロックサイズ
		bitsPerSample	= 0;		//サンプルあたりのビット数
		fmtExDataLength	= 0;
		fmtExDataStartPos		= 0;

		dataLength		= 0;		// data チャンクのサイズ
		headerLength	= 0;
		samplesPerFrame	= 0;
	}


	// public						public			public			public			public			public			public			public			public			public			public

	public uint         GetFmtLength        ( ) { return fmtLength      ; }
	public UInt16       GetFormat           ( ) { return format         ; }
	public UInt16       GetChannels         ( ) { return channels       ; }
	public uint         GetSamplesPerSec    ( ) { return samplesPerSec  ; }
	public uint         GetBytesPerSec      ( ) { return bytesPerSec    ; }
	public UInt16       GetBlockAlign       ( ) { return blockAlign     ; }
	public UInt16       GetBitsPerSample    ( ) { return bitsPerSample  ; }
	public uint         GetDataLength       ( ) { return dataLength; }
	public uint         GetHeaderLength     ( ) { return headerLength; }

	public virtual bool SetPos              ( long _pos        )
	{
		if(fs == null)					return false;
		fs.Position	= _pos;				return true;
	}

	public long			GetPos				( 			            )
	{
		return fs != null ? fs.Position : -1;
	}

	public double		GetSamplesPerFrame	( 			            ) { return samplesPerFrame; }
	public double		GetSamplesPerSubFrame(			            ) { return samplesPerFrame / 12; }



	// protected					protected		protected		protected		protected		protected		protected		protected		protected		protected		protected

	protected unsafe int CharsToInt( sbyte *_chars )
	{
		return *(int *)_chars;
	}



	// IDisposable

	protected virtual void Dispose	( bool disposing )
	{
	}

	public void Dispose			( )
	{
		Dispose(true);
		System.GC.SuppressFinalize(this);
	}
}

#endif
}
