/*
 * Decodes an MP3 file into per-channel float buffers, read forward or backward from a sample
 * position. WMAudioDecoder holds the format, the position and a GCHandle to an MpegSource, which
 * Open creates and Close frees. MpegSource indexes the MPEG1 Layer III frames when opened. It then
 * serves each frame's decoded PCM from a 32-slot cache, feeding frames to NLayer's
 * MpegFrameDecoder through its own IMpegFrame members. Decoding any frame other than the one after
 * the last decoded resets NLayer and first rebuilds its bit reservoir from earlier frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using NLayer;

/// <summary>
/// MP3 デコーダ (Mp3Decoder がネイティブメモリ上で使う)。位置はサンプル単位。
/// デコードは NLayer の MpegFrameDecoder が行い、フレームの索引とデコード済みフレームはこのブロックに置いた
/// GCHandle の先 (MpegSource) に持つ。
/// </summary>
internal unsafe struct WMAudioDecoder
{
	public double sampleRate_double;
	public long totalSamples;
	private long duration;		// 100ns 単位
	private long position;		// 次に返すサンプル位置
	private uint bitrate;		// bps (平均)
	/// <summary>
	/// Zero while closed; Close, SetPosition and Transfer check it first.
	/// </summary>
	private IntPtr source;		// MpegSource の GCHandle

	/// <summary>
	/// Clears every field so raw native memory becomes a closed decoder, and returns its own
	/// address.
	/// </summary>
	public WMAudioDecoder* Initialize() {
		sampleRate_double = 0;
		totalSamples = 0;
		duration = 0;
		position = 0;
		bitrate = 0;
		source = IntPtr.Zero;
		fixed ( WMAudioDecoder* self = &this ) {
			return self;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool Open( char* _filename, long _duration, long _totalSamples ) {
		// Reopening frees any earlier source, so one handle is held at a time.
		Close();
		MpegSource src = new MpegSource();
		if ( !src.Open( new string( _filename ) ) ) {
			src.Close();
			return false;
		}
		source = GCHandle.ToIntPtr( GCHandle.Alloc( src ) );
		sampleRate_double = src.sampleRate;
		// 呼び出し側が知らない (0) ときはデコーダが数える
		totalSamples = _totalSamples > 0 ? _totalSamples : src.GetSamples();
		// In 100 ns units: e.g. 441000 samples at 44100 Hz give 100000000 (10 s).
		duration = _duration > 0 ? _duration : (long)( totalSamples * 10000000.0 / sampleRate_double );
		// Average of the indexed frame bytes over the decoded length, e.g. 417000 bytes, 1152000
		// samples at 44100 Hz: about 127706 bps.
		bitrate = (uint)( src.GetSamples() > 0 ? src.totalBytes * 8 * sampleRate_double / src.GetSamples() : 0 );
		position = 0;
		return true;
	}

	public void Close() {
		if ( source == IntPtr.Zero ) return;
		GCHandle handle = GCHandle.FromIntPtr( source );
		( (MpegSource)handle.Target ).Close();
		handle.Free();
		source = IntPtr.Zero;
	}

	public void CleanUp() {
		Close();
	}

	/// <summary>
	/// 現在位置から前へ _numSamples 読む。読んだサンプル数 (終端では 0) を返す。
	/// </summary>
	public int Read( float** _buf, uint _numSamples, float _volume, float* _peakLevel ) {
		return Transfer( _buf, (int)_numSamples, _volume, _peakLevel, 1 );
	}

	/// <summary>
	/// 現在位置から後ろへ _numSamples 読み、逆順に並べる (_buf[ch][0] は現在位置の直前のサンプル)。位置はその分戻る。
	/// </summary>
	public int ReverseRead( float** _buf, uint _numSamples, float _volume, float* _peakLevel ) {
		return Transfer( _buf, (int)_numSamples, _volume, _peakLevel, -1 );
	}

	public void SetPosition( long _pos ) {
		if ( source == IntPtr.Zero ) return;
		position = Math.Max( 0, Math.Min( _pos, Source().GetSamples() ) );
	}

	public long GetPosition() {
		return position;
	}

	public long GetDuration() {
		return duration;
	}

	public uint GetWmBitrate() {
		return bitrate;
	}

	private MpegSource Source() {
		return (MpegSource)GCHandle.FromIntPtr( source ).Target;
	}

	/// <summary>
	/// _direction 方向 (1: 前へ、-1: 後ろへ) に _numSamples 読み、チャンネル毎のバッファへ音量を掛けて移し、ピークを求める。
	/// </summary>
	private int Transfer( float** _buf, int _numSamples, float _volume, float* _peakLevel, int _direction ) {
		// -1 means closed, unlike 0 at either end of the file.
		if ( source == IntPtr.Zero ) return -1;
		MpegSource src = Source();
		int channels = src.channels;
		int samplesPerFrame = src.samplesPerFrame;
		if ( _peakLevel != null ) {
			for ( int ch = 0; ch < channels; ch++ ) _peakLevel[ ch ] = 0;
		}
		int done = 0;
		while ( done < _numSamples ) {
			// Backward reads take the sample before the position, so nothing is read backward from
			// 0 or forward from the end.
			long p = _direction > 0 ? position : position - 1;
			if ( p < 0 || p >= src.GetSamples() ) break;
			float[] pcm = src.GetFrame( (int)( p / samplesPerFrame ) );
			int offset = (int)( p % samplesPerFrame );
			// A step stops at a frame edge. E.g. backward from 1153 with 1152 samples per frame: p
			// = 1152, frame 1, offset 0, count 1; the next step reads frame 0 down from offset
			// 1151.
			int count = Math.Min( _numSamples - done, _direction > 0 ? samplesPerFrame - offset : offset + 1 );
			for ( int ch = 0; ch < channels; ch++ ) {
				for ( int i = 0; i < count; i++ ) {
					// PCM is interleaved; with direction -1 the index walks down, so the buffer
					// comes out in reverse time order.
					float v = pcm[ ( offset + i * _direction ) * channels + ch ] * _volume;
					_buf[ ch ][ done + i ] = v;
					if ( _peakLevel != null && Math.Abs( v ) > _peakLevel[ ch ] ) _peakLevel[ ch ] = Math.Abs( v );
				}
			}
			position += count * _direction;
			done += count;
		}
		return done;
	}
}

/// <summary>
/// MP3 ファイルのフレームの索引を作り、フレームを NLayer の MpegFrameDecoder に IMpegFrame として渡してデコードする。
/// </summary>
internal class MpegSource : IMpegFrame
{
	private const int CACHE = 32;		// デコード済みフレームを持つ数 (逆再生は 1 ブロックずつ前からデコードする)

	// MPEG1 Layer III (Mp3FileReader はこれしか開かない)
	private static readonly int[] BITRATES = { 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
	private static readonly int[] SAMPLERATES = { 44100, 48000, 32000 };

	public int channels;
	public int sampleRate;
	public int samplesPerFrame;
	public long totalBytes;

	private FileStream fs;
	private List<long> offsets = new List<long>();
	private MpegFrameDecoder decoder = new MpegFrameDecoder();
	/// <summary>
	/// Starts at -1, so the first request resets as a forward jump does.
	/// </summary>
	private int nextFrame = -1;			// デコーダがリセットなしで続けられるフレーム
	private bool filled;				// リザーバが次のフレームの主データを頭から持っている
	private float[][] cache = new float[ CACHE ][];
	private int[] cacheFrame = new int[ CACHE ];

	// 読み込んだフレーム
	private byte[] data = new byte[ 2048 ];
	private int header;
	private int length;
	private int readOffset;
	private int bitsRead;
	private ulong bitBucket;

	public bool Open( string _filename ) {
		try {
			fs = new FileStream( _filename, FileMode.Open, FileAccess.Read, FileShare.Read );
		} catch ( IOException ) {
			return false;
		}
		byte[] id3 = new byte[ 10 ];
		long p = 0;
		if ( fs.Read( id3, 0, 10 ) == 10 && id3[ 0 ] == 'I' && id3[ 1 ] == 'D' && id3[ 2 ] == '3' ) {
			// The ID3v2 size is four 7-bit bytes, plus the 10-byte header and a 10-byte footer
			// when flag 0x10 is set; e.g. size bytes 00 00 02 01 start the scan at 267.
			p = 10 + ( ( id3[ 6 ] << 21 ) | ( id3[ 7 ] << 14 ) | ( id3[ 8 ] << 7 ) | id3[ 9 ] ) + ( ( id3[ 5 ] & 0x10 ) != 0 ? 10 : 0 );
		}
		int first = 0;
		while ( p + 4 <= fs.Length ) {
			int h = ReadHeader( p );
			int len = LengthOf( h );
			// 最初のフレームは次のフレームが続くことで、以降は最初のフレームと同じ版・層・周波数・モノラルかどうかで確かめる
			bool valid = len > 0 && p + len <= fs.Length &&
				( first != 0 ? ( h & 0xFFFE0C00 ) == ( first & 0xFFFE0C00 ) && ( ( h >> 6 ) & 3 ) / 3 == ( ( first >> 6 ) & 3 ) / 3 : ( p + len == fs.Length || LengthOf( ReadHeader( p + len ) ) > 0 ) );
			// Advance one byte and retry; at the end ReadHeader gives 0 and LengthOf(0) is 0, so a
			// cut-off tail is not indexed.
			if ( !valid ) {
				p++;
				continue;
			}
			if ( first == 0 ) {
				first = h;
				LoadFrame( p );
				sampleRate = SampleRate;
				// Mode 3 is mono; the three stereo modes all give 2 channels.
				channels = ( ( h >> 6 ) & 3 ) == 3 ? 1 : 2;
				samplesPerFrame = SampleCount;
				// Xing/Info/VBRI のフレームは音ではない
				string head = System.Text.Encoding.ASCII.GetString( data, 0, Math.Min( len, 64 ) );
				// The format is still taken from a tag frame, but that frame stays out of the
				// index and of totalBytes.
				if ( head.Contains( "Xing" ) || head.Contains( "Info" ) || head.Contains( "VBRI" ) ) {
					p += len;
					continue;
				}
			}
			offsets.Add( p );
			totalBytes += len;
			p += len;
		}
		for ( int i = 0; i < CACHE; i++ ) {
			// -1 marks an empty slot, as no frame index is negative.
			cache[ i ] = new float[ samplesPerFrame * channels ];
			cacheFrame[ i ] = -1;
		}
		return offsets.Count > 0;
	}

	public void Close() {
		if ( fs != null ) {
			fs.Dispose();
			fs = null;
		}
	}

	public long GetSamples() {
		return (long)offsets.Count * samplesPerFrame;
	}

	/// <summary>
	/// フレーム _f のデコード結果 (インターリーブ) を得る。
	/// </summary>
	public float[] GetFrame( int _f ) {
		// Frame f always uses slot f % 32, so 32 consecutive frames fill each slot once.
		int slot = _f % CACHE;
		if ( cacheFrame[ slot ] == _f ) return cache[ slot ];
		int first = _f;
		if ( _f != nextFrame ) {
			// 後ろへ戻るときは _f で終わる 1 ブロックをまとめてデコードしておく
			if ( _f < nextFrame ) first = Math.Max( 0, _f - CACHE + 1 );
			// Makes the first Decode below rebuild the reservoir.
			filled = false;
			if ( first > 0 ) {
				// 1 つ前のフレームで合成フィルタを満たす (その出力は捨てる)
				Decode( first - 1, new float[ samplesPerFrame * channels ] );
			}
		}
		for ( int i = first; i <= _f; i++ ) {
			Decode( i, cache[ i % CACHE ] );
			cacheFrame[ i % CACHE ] = i;
		}
		nextFrame = _f + 1;
		return cache[ slot ];
	}

	/// <summary>
	/// デコーダをリセットし、ビットリザーバにフレーム _f より前の主データを入れる。NLayer はリセット直後のリザーバが
	/// main_data_begin に足りないと、足りるようになるまでフレームを捨て続けるので、前のフレームの主データを
	/// 511 バイト以上 (ファイルの先頭近くではそこまでの全部) まとめた 1 フレームを作って渡す
	/// (main_data_begin を 0 でなくしておくと、このフレームはデコードされない)。
	/// _f の主データがそろった (ファイルの先頭より前から始まらない) とき true。
	/// </summary>
	private bool FillReservoir( int _f ) {
		decoder.Reset();
		LoadFrame( offsets[ _f ] );
		// Right after Reset the reader is at the side info, whose first 9 bits are
		// main_data_begin.
		int begin = ReadBits( 9 );
		int side = ( HasCrc ? 6 : 4 ) + ( channels == 1 ? 17 : 32 );
		List<byte> main = new List<byte>();
		// Prepends earlier frames' main data until there are 511 bytes, the most main_data_begin
		// can reach, or the file's start is reached.
		for ( int i = _f - 1; i >= 0 && main.Count < 511; i-- ) {
			LoadFrame( offsets[ i ] );
			main.InsertRange( 0, new ArraySegment<byte>( data, side, length - side ) );
		}
		byte[] frame = new byte[ side + main.Count ];
		// data now holds the earliest frame loaded (frame f when f is 0), whose header and side
		// info head the built frame.
		Array.Copy( data, frame, side );
		frame[ HasCrc ? 6 : 4 ] = 0xFF;
		main.CopyTo( frame, side );
		data = frame;
		length = frame.Length;
		Reset();
		decoder.DecodeFrame( this, new float[ samplesPerFrame * channels ], 0 );
		// E.g. main_data_begin 300 with only 200 earlier bytes returns false, and Decode writes
		// silence.
		return main.Count >= begin;
	}

	/// <summary>
	/// フレーム _f をデコードする。リセットの後は先にリザーバを満たす。
	/// </summary>
	private void Decode( int _f, float[] _dest ) {
		int decoded = 0;
		// The assignment keeps the result: after one fill, consecutive frames decode straight on;
		// after a failed fill the next frame tries again.
		if ( filled || ( filled = FillReservoir( _f ) ) ) {
			LoadFrame( offsets[ _f ] );
			try {
				decoded = decoder.DecodeFrame( this, _dest, 0 );
			} catch ( Exception ) {
				// NLayer は壊れたフレームで例外を投げる (IndexOutOfRange 等)。次のフレームはリザーバを満たし直して続ける
				filled = false;
			}
		}
		// 主データがファイルの先頭より前から始まるフレームと壊れたフレームは無音にして長さを保つ
		Array.Clear( _dest, Math.Max( 0, decoded ), _dest.Length - Math.Max( 0, decoded ) );
	}

	private void LoadFrame( long _offset ) {
		header = ReadHeader( _offset );
		length = LengthOf( header );
		if ( data.Length < length ) data = new byte[ length ];
		fs.Position = _offset;
		fs.Read( data, 0, length );
		Reset();
	}

	private int ReadHeader( long _offset ) {
		fs.Position = _offset;
		int h = 0;
		for ( int i = 0; i < 4; i++ ) {
			int b = fs.ReadByte();
			if ( b < 0 ) return 0;
			h = ( h << 8 ) | b;
		}
		return h;
	}

	/// <summary>
	/// ヘッダーからフレームの長さを求める。MPEG1 Layer III のヘッダーでなければ 0。
	/// </summary>
	private static int LengthOf( int _h ) {
		int bitRateIndex = ( _h >> 12 ) & 15, sampleRateIndex = ( _h >> 10 ) & 3;
		// Needs the 11-bit sync, MPEG1 and Layer III, with the CRC bit ignored; bitrate indexes 0
		// and 15 and rate index 3 give 0.
		if ( ( _h & 0xFFFE0000 ) != 0xFFFA0000 || bitRateIndex == 0 || bitRateIndex == 15 || sampleRateIndex == 3 ) return 0;
		// E.g. 128 kbps at 44100 Hz: 144 * 128000 / 44100 = 417 bytes, 418 with the padding bit.
		return 144 * BITRATES[ bitRateIndex - 1 ] * 1000 / SAMPLERATES[ sampleRateIndex ] + ( ( _h >> 9 ) & 1 );
	}

	// IMpegFrame

	public int SampleRate { get { return SAMPLERATES[ SampleRateIndex ]; } }
	public int SampleRateIndex { get { return ( header >> 10 ) & 3; } }
	public int FrameLength { get { return length; } }
	public int BitRate { get { return BITRATES[ BitRateIndex - 1 ] * 1000; } }
	public MpegVersion Version { get { return MpegVersion.Version1; } }
	public MpegLayer Layer { get { return MpegLayer.LayerIII; } }
	public MpegChannelMode ChannelMode { get { return (MpegChannelMode)( ( header >> 6 ) & 3 ); } }
	public int ChannelModeExtension { get { return ( header >> 4 ) & 3; } }
	public int SampleCount { get { return 1152; } }
	public int BitRateIndex { get { return ( header >> 12 ) & 15; } }
	public bool IsCopyrighted { get { return ( ( header >> 3 ) & 1 ) != 0; } }
	/// <summary>
	/// A 0 protection bit means a 16-bit CRC follows the header, so reading starts at byte 6.
	/// </summary>
	public bool HasCrc { get { return ( ( header >> 16 ) & 1 ) == 0; } }
	public bool IsCorrupted { get { return false; } }

	public void Reset() {
		readOffset = HasCrc ? 6 : 4;
		bitsRead = 0;
	}

	public int ReadBits( int _bitCount ) {
		while ( bitsRead < _bitCount ) {
			// Past the frame's end this throws; inside Decode that counts as a broken frame.
			if ( readOffset >= length ) throw new EndOfStreamException();
			bitBucket = ( bitBucket << 8 ) | data[ readOffset++ ];
			bitsRead += 8;
		}
		bitsRead -= _bitCount;
		// E.g. ReadBits(9) on an empty bucket pulls two bytes, returns the top 9 and keeps 7;
		// stale bits after Reset are ignored since bitsRead is 0.
		return (int)( ( bitBucket >> bitsRead ) & ( ( 1UL << _bitCount ) - 1 ) );
	}
}
