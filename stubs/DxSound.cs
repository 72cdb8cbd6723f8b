// Stand-in for the native DirectSound output of AudioDeviceIO: the C++ class CDxSound and the module
// functions new/delete (operator new/delete) and CDxSoundConstruct, CDxSoundDestruct, CDxSoundOpen, CDxSoundClose
// and CDxSoundIsOpened (CDxSound constructor, destructor, Open, Close, IsOpened) that AudioDeviceWriter calls. No
// sound is played: while a device is open, a thread asks the player's callback for stereo buffers of the opened
// length at the real-time pace of the opened sample rate and discards them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// The 4-byte native object: the number of its device in the table.
/// </summary>
public struct CDxSound
{
	/// <summary>
	/// Function pointer of the callback that the next constructed device calls for each buffer, as
	/// void (float** _buf, int _len) with one buffer per channel (2): the Player sets it before it makes its device.
	/// </summary>
	public static IntPtr callbackProc;

	internal static Dictionary<int, DxSoundDevice> devices = new Dictionary<int, DxSoundDevice>();
	internal static int lastId;

	internal int id;
}

internal class DxSoundDevice
{
	private IntPtr callback;
	private Thread thread;
	private volatile bool running;
	private int msec;
	private uint samplesPerSec;

	public DxSoundDevice( IntPtr _callbackProc ) {
		callback = _callbackProc;
	}

	public bool Open( int _msec, uint _samplesPerSec ) {
		if ( _msec <= 0 || _samplesPerSec == 0 ) return false;
		Close();
		msec = _msec;
		samplesPerSec = _samplesPerSec;
		running = true;
		thread = new Thread( Run );
		thread.IsBackground = true;
		thread.Start();
		return true;
	}

	public bool Close() {
		running = false;
		if ( thread != null && thread != Thread.CurrentThread ) {
			thread.Join();
		}
		thread = null;
		return true;
	}

	public bool IsOpened() {
		return running;
	}

	private unsafe void Run() {
		int len = (int)( samplesPerSec * msec / 1000 );
		float** buf = (float**)Marshal.AllocHGlobal( 2 * sizeof( float* ) ).ToPointer();
		buf[ 0 ] = (float*)Marshal.AllocHGlobal( len * sizeof( float ) ).ToPointer();
		buf[ 1 ] = (float*)Marshal.AllocHGlobal( len * sizeof( float ) ).ToPointer();
		Stopwatch clock = Stopwatch.StartNew();
		long played = 0;	// 渡したサンプル数
		try {
			while ( running ) {
				// 前のバッファの再生時間が過ぎたら次のバッファを要求する
				if ( played * 1000 > clock.ElapsedMilliseconds * samplesPerSec ) {
					Thread.Sleep( 1 );
					continue;
				}
				if ( callback != IntPtr.Zero ) ( (delegate* unmanaged[Cdecl]<float**, int, void>)callback )( buf, len );
				played += len;
			}
		} finally {
			Marshal.FreeHGlobal( (IntPtr)buf[ 0 ] );
			Marshal.FreeHGlobal( (IntPtr)buf[ 1 ] );
			Marshal.FreeHGlobal( (IntPtr)buf );
		}
	}
}

internal static class Module1
{
	public static unsafe void* @new( uint _size ) {
		return Marshal.AllocHGlobal( (int)_size ).ToPointer();
	}

	public static unsafe void delete( void* _p ) {
		Marshal.FreeHGlobal( (IntPtr)_p );
	}

	// CDxSound::CDxSound
	public static unsafe CDxSound* CDxSoundConstruct( CDxSound* _p ) {
		lock ( CDxSound.devices ) {
			_p->id = ++CDxSound.lastId;
			CDxSound.devices[ _p->id ] = new DxSoundDevice( CDxSound.callbackProc );
		}
		return _p;
	}

	// CDxSound::~CDxSound
	public static unsafe void CDxSoundDestruct( CDxSound* _p ) {
		Device( _p ).Close();
		lock ( CDxSound.devices ) {
			CDxSound.devices.Remove( _p->id );
		}
	}

	// CDxSound::Open
	public static unsafe bool CDxSoundOpen( CDxSound* _p, int _unused, int _msec, int _hWnd, uint _samplesPerSec ) {
		return Device( _p ).Open( _msec, _samplesPerSec );
	}

	// CDxSound::Close
	public static unsafe bool CDxSoundClose( CDxSound* _p ) {
		return Device( _p ).Close();
	}

	// CDxSound::IsOpened
	public static unsafe bool CDxSoundIsOpened( CDxSound* _p ) {
		return Device( _p ).IsOpened();
	}

	private static unsafe DxSoundDevice Device( CDxSound* _p ) {
		lock ( CDxSound.devices ) {
			return CDxSound.devices[ _p->id ];
		}
	}
}
