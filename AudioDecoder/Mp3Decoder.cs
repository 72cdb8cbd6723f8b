/*
 * Wraps a native WMAudioDecoder that lives in unmanaged memory and exposes its open, read,
 * reverse-read, seek and query calls to managed code. The constructor allocates the decoder block,
 * initializes it in place and opens the file. Each public method checks the pointer first and
 * returns -1, false or 0 when it is null. Dispose closes the decoder, runs its cleanup and frees
 * the block.
 */
using System;
using System.Runtime.InteropServices;

namespace AudioDecoder
{
	public class Mp3Decoder : IDisposable
	{
		private unsafe WMAudioDecoder* decoder;

		public unsafe Mp3Decoder(string _filename, long _duration, long _totalSamples)
		{
			decoder = null;
			// The fixed 72-byte block is freed in the finally only if Initialize throws; otherwise
			// the decoder field takes ownership of it.
			WMAudioDecoder* memory = (WMAudioDecoder*)Marshal.AllocHGlobal(72).ToPointer();
			bool constructed = false;
			WMAudioDecoder* created;
			try
			{
				created = (memory != null) ? memory->Initialize() : null;
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					Marshal.FreeHGlobal((IntPtr)memory);
				}
			}
			decoder = created;
			// Open's result is discarded, so a null or empty file name still yields an object with
			// an initialized but unopened decoder.
			Open(_filename, _duration, _totalSamples);
		}

		private unsafe void CleanUp()
		{
			if (decoder != null)
			{
				// Close runs before the decoder's own CleanUp. Nulling the field afterwards makes
				// a repeated call do nothing.
				decoder->Close();
			}
			WMAudioDecoder* p = decoder;
			if (p != null)
			{
				p->CleanUp();
				Marshal.FreeHGlobal((IntPtr)p);
				decoder = null;
			}
		}

		public unsafe uint GetSamplesPerSec()
		{
			// The double rate is truncated to uint, so 44100.0 becomes 44100.
			return (uint)((decoder != null) ? (decoder->sampleRate_double) : 0);
		}

		public unsafe int Read(float** _buf, int _numSamples, float _volume, float* _peakLevel)
		{
			int result;
			if (_buf != null)
			{
				WMAudioDecoder* p = decoder;
				if (p == null)
				{
					result = -1;
				}
				else
				{
					result = p->Read(_buf, (uint)_numSamples, _volume, _peakLevel);
				}
			}
			else
			{
				result = -1;
			}
			return result;
		}

		public unsafe int Read(float** _buf, int _numSamples, float _volume)
		{
			int result;
			if (_buf != null)
			{
				WMAudioDecoder* p = decoder;
				if (p == null)
				{
					result = -1;
				}
				else
				{
					result = p->Read(_buf, (uint)_numSamples, _volume, null);
				}
			}
			else
			{
				result = -1;
			}
			return result;
		}

		public unsafe int ReverseRead(float** _buf, int _numSamples, float _volume, float* _peakLevel)
		{
			int result;
			if (_buf != null)
			{
				WMAudioDecoder* p = decoder;
				if (p == null)
				{
					result = -1;
				}
				else
				{
					result = p->ReverseRead(_buf, (uint)_numSamples, _volume, _peakLevel);
				}
			}
			else
			{
				result = -1;
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool SetPos(long _pos)
		{
			WMAudioDecoder* p = decoder;
			if (p == null)
			{
				return false;
			}
			p->SetPosition(_pos);
			return true;
		}

		public unsafe long GetPos()
		{
			return (decoder != null) ? decoder->GetPosition() : 0;
		}

		public unsafe long GetDuration()
		{
			return (decoder != null) ? decoder->GetDuration() : 0;
		}

		public unsafe long GetTotalSamples()
		{
			return (decoder != null) ? (decoder->totalSamples) : 0;
		}

		public unsafe uint GetBitrate()
		{
			return (decoder != null) ? decoder->GetWmBitrate() : 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool Open(string _filename, long _duration, long _totalSamples)
		{
			if (_filename != null && !(_filename == string.Empty))
			{
				if (decoder == null)
				{
					return false;
				}
				IntPtr nativeFilename = Marshal.StringToHGlobalUni(_filename);
				// The duration is scaled by 10,000 before it is passed, so 5 becomes 50,000. The
				// UTF-16 copy of the name is freed once Open returns.
				bool result = decoder->Open((char*)nativeFilename.ToPointer(), _duration * 10000, _totalSamples);
				Marshal.FreeHGlobal(nativeFilename);
				return result;
			}
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool Close()
		{
			WMAudioDecoder* p = decoder;
			if (p == null)
			{
				return false;
			}
			p->Close();
			return true;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Native memory is released only on this explicit dispose path; Dispose(false) does
			// nothing.
			if (disposing)
			{
				CleanUp();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
