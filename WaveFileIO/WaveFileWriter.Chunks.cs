using System;
using System.Text;

using System.IO;

namespace WaveFileIO
{
#if !MANAGED_BUILD

public partial class WaveFileWriter : WaveFile
{
	// prvate						private			private			private			private			private			private			private			private			private			private

	// 先頭から RIFF, fmt (拡張データ込み), 未使用チャンク, data チャンクのヘッダを書き、波形データの先頭に位置を置く。
	// 閉じる時にもう一度呼ばれて長さを書き直す
	private void			WriteHeader				(			        )
	{
		if(fs == null)					return;

		fs.Position	= 0;

		bw.Write(Encoding.ASCII.GetBytes("RIFF"));
		bw.Write(fileLength);
		bw.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
		bw.Write(fmtLength);
		bw.Write(format);
		bw.Write(channels);
		bw.Write(samplesPerSec);
		bw.Write(bytesPerSec);
		bw.Write(blockAlign);
		bw.Write(bitsPerSample);

		byte[] exData	= new byte[Math.Max(0, (long)fmtLength - 16)];		// fmt チャンクの残りは拡張データ (足りなければ 0)
		if(fmtExData != null)			Array.Copy(fmtExData, exData, Math.Min(fmtExData.Length, exData.Length));
		bw.Write(exData);

		if(unusedData != null)
		{
			foreach(byte[] chunk in unusedData)
				if(chunk != null)		bw.Write(chunk);
		}

		bw.Write(Encoding.ASCII.GetBytes("data"));
		bw.Write(dataLength);

		headerLength	= (uint)fs.Position;
	}



	// public						public			public			public			public			public			public			public			public			public			public

	// 波形データを書き足す
	public void				Write					( byte[] _data )
	{
		bw.Write(_data);
		dataLength	+= (uint)_data.Length;
	}

	// 波形データを書き終えた後、コンストラクタに渡した ID32 チャンク (ID・サイズ込み) を書く
	public void				WriteID32Data			( byte[] _id32Data )
	{
		if((dataLength & 1) != 0)		{ bw.Write((byte)0); id32DataLength++; }		// data チャンクの詰め物
		bw.Write(_id32Data);
	}
}

#endif
}
