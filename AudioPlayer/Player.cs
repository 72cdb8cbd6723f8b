using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace AudioPlayer
{
	/// <summary>
	/// 音声プレーヤー
	/// </summary>
	public partial class Player :
		IDisposable
	{
		[System.Security.SuppressUnmanagedCodeSecurity]
		[DllImport("ole32.dll")]
		private static extern int CoInitialize( IntPtr _reserved );

		[System.Security.SuppressUnmanagedCodeSecurity]
		[DllImport("ole32.dll")]
		private static extern void CoUninitialize();

		/// <summary>
		/// 初期化
		/// </summary>
		public static int Init() {
			// The HRESULT from CoInitialize is passed back unchanged. Each successful call on a
			// thread must be balanced by one Term on that same thread.
			return CoInitialize( IntPtr.Zero );
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public static void Term() {
			CoUninitialize();
		}

		/// <summary>
		/// 開く
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Open(string _filename) {
			return false;
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Close() {
			return false;
		}

		/// <summary>
		/// 変則的な場合に使用します
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool PeculiarOpen(string _filename) {
			return false;
		}

		/// <summary>
		/// 変則的な場合に使用します
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool PeculiarClose() {
			return false;
		}

		/// <summary>
		/// 開いているかどうか
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsOpened() {
			return false;
		}

		/// <summary>
		/// チャンネル数を得る
		/// </summary>
		/// <returns></returns>
		public virtual ushort GetChannels() {
			return 0;
		}

		/// <summary>
		/// サンプリングレートを得る
		/// </summary>
		/// <returns></returns>
		public virtual uint GetSamplesPerSec() {
			return 0;
		}

		/// <summary>
		/// ビットレートを得る
		/// </summary>
		/// <returns></returns>
		public virtual uint GetBitRate() {
			return 0;
		}

		/// <summary>
		/// 量子化ビット数を得る
		/// </summary>
		/// <returns></returns>
		public virtual ushort GetBitsPerSample() {
			return 0;
		}

		/// <summary>
		/// 曲の長さを得る
		/// </summary>
		/// <returns></returns>
		public virtual long GetDuration() {
			// This is counted in samples, not time.
			return duration;
		}

		/// <summary>
		/// 曲のサンプル数を得る
		/// </summary>
		/// <returns></returns>
		public virtual long GetTotalSamples() {
			return 0;
		}

		/// <summary>
		/// 再生
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Play() {
			// These methods only record the requested state. They do not touch the output device
			// here.
			status = PlayerStatus.RUNNING;
			return true;
		}

		/// <summary>
		/// 早送り
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Forward() {
			status = PlayerStatus.FORWARD;
			return true;
		}

		/// <summary>
		/// 早戻し
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Rewind() {
			status = PlayerStatus.REWIND;
			return true;
		}

		/// <summary>
		/// ポーズ
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Pause() {
			status = PlayerStatus.PAUSED;
			return true;
		}

		/// <summary>
		/// 停止
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Stop() {
			status = PlayerStatus.STOPPED;
			return true;
		}

		/// <summary>
		/// 状態を得る
		/// </summary>
		public PlayerStatus GetStatus() {
			return status;
		}

		/// <summary>
		/// 再生位置を設定する
		/// </summary>
		/// <param name="_pos">サンプル単位</param>
		/// <returns></returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SetPos(long _pos) {
			return false;
		}

		/// <summary>
		/// 現在の再生位置を得る
		/// </summary>
		/// <returns>サンプル単位</returns>
		public virtual long GetPos() {
			return pos;
		}

		/// <summary>
		/// 指定量再生位置変更
		/// </summary>
		/// <param name="_distance">サンプル単位</param>
		/// <returns></returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Jump(
			long _distance
		) {
			// The target is clamped to 0..duration before SetPos, so SetPos never sees a position
			// outside the song. For example, pos 1000 with distance -3000 gives 0. The base reads
			// the pos field, not GetPos().
			long target = pos + _distance;
			if ( target > duration ) {
				target = duration;
			} else if ( target < 0 ) {
				target = 0;
			}
			return SetPos( target );
		}

		/// <summary>
		/// 音量を設定する
		/// </summary>
		/// <param name="_volume">0～1</param>
		/// <returns></returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool SetVolume(float _volume) {
			// Out-of-range values are clamped rather than rejected, so this always returns true.
			// For example, 1.5 becomes 1 and -0.2 becomes 0. NaN fails both comparisons and is
			// stored as given.
			if ( _volume < 0f ) {
				volume = 0f;
			} else if ( _volume > 1f ) {
				volume = 1f;
			} else {
				volume = _volume;
			}
			return true;
		}

		/// <summary>
		/// 音量を得る
		/// </summary>
		/// <returns></returns>
		public float GetVolume() {
			return volume;
		}

		/// <summary>
		/// ピークレベルメータgenerator作成
		/// </summary>
		public void CreateMeterGen() {
			// At most two meters are made. A 6-channel source gets 2 generators, and 0 channels
			// gives an empty array.
			int channels = GetChannels() <= 2 ? GetChannels() : 2;
			meterGen = new Graphic.PeakLevelMeterBitmapGen[ channels ];
			for ( int i = 0; i < meterGen.Length; i++ ) {
				meterGen[ i ] = new Graphic.PeakLevelMeterBitmapGen( 16, 200 );
			}
		}

		/// <summary>
		/// ピークレベルメータgenerator削除
		/// </summary>
		public void DeleteMeterGen() {
			// The null checks let this run before CreateMeterGen or more than once.
			if ( meterGen == null ) return;
			for ( int i = 0; i < meterGen.Length; i++ ) {
				if ( meterGen[ i ] != null ) {
					meterGen[ i ].Dispose();
					meterGen[ i ] = null;
				}
			}
			meterGen = null;
		}

		/// <summary>
		/// ピークレベルメータのビットマップを得る
		/// </summary>
		/// <param name="_idx">メータのインデックス</param>
		/// <returns></returns>
		public Bitmap GetPeakLevelMeterBitmap(
			int _idx
		) {
			// No meters (before CreateMeterGen or after DeleteMeterGen), an out-of-range index or a
			// failed DrawBitmap yields null, so callers must check the result.
			if ( meterGen == null ) return null;
			if ( _idx >= meterGen.Length ) return null;
			if ( _idx < 0 ) return null;
			if ( !meterGen[ _idx ].DrawBitmap() ) return null;
			return meterGen[ _idx ].GetBitmap();
		}

		public string GetLastError() { return lastError; }

		protected unsafe delegate void AudioDeviceCallback( float** _buf, int _len );
		protected virtual unsafe void AudioDeviceCallbackProc( float** _buf, int _len ) {}

		// 以下、派生クラスで操作可能なもの

		protected AudioDeviceIO.AudioDeviceWriter device;
		protected ValueType gcHandle;

		protected object syncObj;
		protected int hWnd;							// デバイス制御用ウィンドウハンドル
		protected long duration;					// サンプル数
		protected long pos;							// サンプル位置
		protected long oldPos;
		protected PlayerStatus status;
		protected float volume;
		protected Graphic.PeakLevelMeterBitmapGen[] meterGen;
		protected float[] peakLevel;
		protected string lastError;

		/// <summary>
		/// デバイスをオープンする
		/// </summary>
		/// <param name="_msec">バッファリングサイズ[ms]</param>
		/// <param name="_samplesPerSec">サンプリングレート[Hz]</param>
		/// <returns></returns>
		[return: MarshalAs(UnmanagedType.U1)]
		protected bool DeviceOpen(
			int _msec,
			uint _samplesPerSec
		) {
			// Any previous open is closed first, so reopening with a new buffer size or rate
			// replaces it.
			device.Close();
			return device.Open(
				_msec,
				hWnd,
				_samplesPerSec
			);
		}

		/// <summary>
		/// デバイスをクローズする
		/// </summary>
		/// <returns></returns>
		[return: MarshalAs(UnmanagedType.U1)]
		protected bool DeviceClose() {
			return device.Close();
		}

		protected virtual void Dispose( [MarshalAs(UnmanagedType.U1)] bool disposing ) {
			if ( disposing ) {
				Destruct();
			}
		}

		public void Dispose() {
			Dispose( true );
			// The finalizer is suppressed only after Dispose(true) has run.
			GC.SuppressFinalize( this );
		}
	}
}
