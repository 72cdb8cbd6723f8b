/*
 * Holds the playback steps the players share. The constructor registers the device callback.
 * OpenFile runs a derived class's PeculiarOpen, then sizes the two double-speed buffers and opens
 * the device at the file's rate. Decimate, MeasurePeakLevel and FinishBuffer are the steps a
 * derived AudioDeviceCallbackProc calls, in that order, to fill one device buffer. FinishBuffer is
 * where a short read while playing turns status to STOPPED. The callbacks call it while holding
 * syncObj.
 */
using System;
using System.Runtime.InteropServices;

namespace AudioPlayer
{
	public partial class Player
	{
		protected const int DEVICE_BUFFER_MSEC = 50;		// デバイスのバッファの長さ[ms]

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="_hWnd">デバイス制御用ウィンドウハンドル</param>
		public unsafe Player( int _hWnd ) {
			hWnd = _hWnd;
			duration = 0;
			pos = 0;
			oldPos = 0;
			status = PlayerStatus.STOPPED;
			volume = 1;
			meterGen = null;
			peakLevel = new float[ 2 ];
			lastError = "";
			syncObj = new object();

			// デバイスはバッファが要るたびにこのコールバックを呼ぶ (GCHandle で生かしておく)
			AudioDeviceCallback callback = new AudioDeviceCallback( AudioDeviceCallbackProc );
			// The GCHandle keeps the delegate from being collected while native code holds only
			// the function pointer made from it.
			gcHandle = GCHandle.Alloc( callback );
			CDxSound.callbackProc = Marshal.GetFunctionPointerForDelegate( callback );
			device = new AudioDeviceIO.AudioDeviceWriter();
		}

		/// <summary>
		/// 破棄
		/// </summary>
		protected void Destruct() {
			if ( device != null ) {
				device.Dispose();
				device = null;
			}
			DeleteMeterGen();
			// gcHandle is set to null after Free, so a second Destruct leaves it alone.
			if ( gcHandle != null ) {
				( (GCHandle)gcHandle ).Free();
				gcHandle = null;
			}
		}

		/// <summary>
		/// 派生クラスの Open: ファイルを開き、メータを作り、倍速用のバッファ (2 チャンネル分) を取り直して、
		/// ファイルのサンプリングレートでデバイスを開く。開いた後は停止状態で位置 0
		/// </summary>
		protected unsafe bool OpenFile( string _filename, float** _doubleSpeedBuffer ) {
			// Closing first releases any file already open. On failure, PeculiarClose drops
			// whatever the failed PeculiarOpen left behind.
			Close();
			if ( !PeculiarOpen( _filename ) ) {
				lastError = "unsupported file: " + _filename;
				PeculiarClose();
				return false;
			}
			duration = GetTotalSamples();
			pos = 0;
			status = PlayerStatus.STOPPED;
			CreateMeterGen();
			// Twice the samples in DEVICE_BUFFER_MSEC, because the double-speed paths read _len *
			// 2 into it. At 44100 per second: 44100 * 50 / 1000 = 2205, times 2 = 4410 floats per
			// channel.
			int samples = (int)( GetSamplesPerSec() * DEVICE_BUFFER_MSEC / 1000 ) * 2;
			for ( int ch = 0; ch < 2; ch++ ) {
				// The old buffer is freed first, so reopening at another rate gets a buffer of the
				// new size.
				if ( _doubleSpeedBuffer[ ch ] != null ) Marshal.FreeHGlobal( new IntPtr( _doubleSpeedBuffer[ ch ] ) );
				_doubleSpeedBuffer[ ch ] = (float*)Marshal.AllocHGlobal( samples * sizeof( float ) ).ToPointer();
			}
			return DeviceOpen( DEVICE_BUFFER_MSEC, GetSamplesPerSec() );
		}

		/// <summary>
		/// 倍速: _src の _count サンプルを 1 つおきに _dest へ移す (_reverse なら後ろから)。移した数を返す。
		/// バッファは 2 チャンネル分なので 3 チャンネル目からは移さない
		/// </summary>
		protected unsafe int Decimate( float** _dest, float** _src, int _count, bool _reverse ) {
			// An odd count drops its last sample. With _count 6, forward copies indices 0, 2, 4
			// and reverse copies 5, 3, 1.
			int n = _count / 2;
			for ( int ch = 0; ch < GetChannels() && ch < 2; ch++ ) {
				for ( int i = 0; i < n; i++ ) {
					_dest[ ch ][ i ] = _src[ ch ][ _reverse ? _count - 1 - 2 * i : 2 * i ];
				}
			}
			return n;
		}

		/// <summary>
		/// ピークレベルを測る
		/// </summary>
		protected unsafe void MeasurePeakLevel( float** _buf, int _count ) {
			for ( int ch = 0; ch < GetChannels() && ch < peakLevel.Length; ch++ ) {
				// Each channel restarts at 0, so a _count of 0 leaves a peak of 0.
				peakLevel[ ch ] = 0;
				for ( int i = 0; i < _count; i++ ) {
					peakLevel[ ch ] = Math.Max( peakLevel[ ch ], Math.Abs( _buf[ ch ][ i ] ) );
				}
			}
		}

		/// <summary>
		/// コールバックの仕上げ: 読めなかった残りを無音にし、モノラルは右へ写し、メータへピークを渡す。
		/// 再生中に読めたのが _len に足りなければ曲の端なので停止にする。_status はバッファを読んだときの状態。
		/// _read が負 (デコーダが使えない) なら何も読めなかったものとする
		/// </summary>
		protected unsafe void FinishBuffer( float** _buf, int _len, int _read, PlayerStatus _status ) {
			bool playing = _status == PlayerStatus.RUNNING || _status == PlayerStatus.FORWARD || _status == PlayerStatus.REWIND;
			if ( !playing || _read < 0 ) _read = 0;
			for ( int ch = 0; ch < 2; ch++ ) {
				// A channel the file lacks is filled from index 0. For mono with _read 100 and
				// _len 441, the left channel gets zeros from 100 on. The whole right channel then
				// copies the left, zeros included, because channel 0 is done first.
				for ( int i = ( ch < GetChannels() ? _read : 0 ); i < _len; i++ ) {
					_buf[ ch ][ i ] = ( ch == 1 && GetChannels() == 1 ) ? _buf[ 0 ][ i ] : 0;
				}
			}
			if ( !playing ) return;
			if ( meterGen != null ) {
				for ( int i = 0; i < meterGen.Length; i++ ) {
					// Meters are matched to peakLevel by index.
					meterGen[ i ].SetValue( peakLevel[ i ] );
				}
			}
			// A short read while playing is taken as the edge of the track and stops playback; the
			// tail of the buffer is already silent.
			if ( _read < _len ) {
				status = PlayerStatus.STOPPED;
			}
		}
	}
}
