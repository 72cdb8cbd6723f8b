using System;
using System.Runtime.InteropServices;
using System.Text;

using System.IO;

namespace WaveFileIO
{
#if !MANAGED_BUILD

public partial class WaveFileReader : WaveFile
{
	// prvate						private			private			private			private			private			private			private			private			private			private

	// RIFF/WAVE のヘッダを読む。fmt と data 以外のチャンク (ID32 も) は未使用データとして位置を覚える。
	// 読み終えたら波形データの先頭に位置を置く。WAVE でなければ isWaveFile は false のまま
	private void			ReadHeader				(			        )
	{
		long length	= fs.Length;
		if(length < 12)					return;

		if(Encoding.ASCII.GetString(br.ReadBytes(4)) != "RIFF")	return;
		fileLength	= br.ReadUInt32();
		if(Encoding.ASCII.GetString(br.ReadBytes(4)) != "WAVE")	return;

		bool hasFmt		= false;
		bool hasData	= false;

		while(fs.Position + 8 <= length)
		{
			long	chunkPos	= fs.Position;
			string	id			= Encoding.ASCII.GetString(br.ReadBytes(4));
			uint	size		= br.ReadUInt32();
			long	nextPos		= Math.Min(length, fs.Position + size + (size & 1));		// チャンクは 2 バイト境界

			if(id == "fmt " && size >= 16 && fs.Position + 16 <= length)
			{
				fmtLength		= size;
				format			= br.ReadUInt16();
				channels		= br.ReadUInt16();
				samplesPerSec	= br.ReadUInt32();
				bytesPerSec		= br.ReadUInt32();
				blockAlign		= br.ReadUInt16();
				bitsPerSample	= br.ReadUInt16();
				fmtExDataLength	= (int)(size - 16);
				fmtExDataStartPos	= fs.Position;
				if(format == 0xFFFE && size >= 40)		// WAVE_FORMAT_EXTENSIBLE: サブフォーマットが PCM なら PCM
				{
					fs.Position		= fmtExDataStartPos + 8;
					if(br.ReadUInt16() == 1)	format	= 1;
				}
				hasFmt			= true;
			}
			else if(id == "data")
			{
				headerLength	= (uint)fs.Position;
				dataLength		= (uint)Math.Min(size, length - fs.Position);
				hasData			= true;
			}
			else
			{
				unusedDataStartPos.Add(chunkPos);
				unusedDataEndPos.Add(nextPos);
			}

			fs.Position	= nextPos;
		}

		if(!hasFmt || !hasData || format != 1 || channels == 0 || blockAlign == 0)	return;

		bytesPerSample	= (UInt16)((bitsPerSample + 7) / 8);
		samplesPerFrame	= samplesPerSec / 75.0;		// 1 フレーム = 1/75 秒
		fs.Position		= headerLength;
		isWaveFile		= true;
	}



	// public						public			public			public			public			public			public			public			public			public			public

	// 現在位置から波形データを最大 _length バイト読む (data チャンクの終わりまで)
	public byte[]			Read					( int _length )
	{
		if(fs == null)					return null;

		long rest	= (long)headerLength + dataLength - fs.Position;
		return br.ReadBytes((int)Math.Max(0, Math.Min(_length, rest)));
	}

	// PCM のサンプルをチャンネル毎の float バッファ (_dest[ch][_offset + i]) に音量を掛けて入れる。
	// バッファはプレイヤーと同じく 2 チャンネル分なので、3 チャンネル目からは入れない
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe bool		ToFloatBuffer			( float** _dest, byte[] _src, float _volume, int _offset )
	{
		if(_src == null || blockAlign == 0)	return false;

		int count	= _src.Length / blockAlign;

		fixed(byte* src = _src)
		{
			for(int i=0; i<count; i++)
			{
				byte* p	= src + (long)i * blockAlign;

				for(int ch=0; ch<channels && ch<2; ch++, p+=bytesPerSample)
				{
					float value;
					switch(bytesPerSample)
					{
					case 1:	value	= (p[0] - 128) / 128.0f;									break;
					case 2:	value	= *(short*)p / 32768.0f;									break;
					case 3:	value	= ((p[0] << 8 | p[1] << 16 | p[2] << 24) >> 8) / 8388608.0f;	break;
					case 4:	value	= *(int*)p / 2147483648.0f;								break;
					default:								return false;
					}
					_dest[ch][_offset + i]	= value * _volume;
				}
			}
		}
		return true;
	}
}

#endif
}
