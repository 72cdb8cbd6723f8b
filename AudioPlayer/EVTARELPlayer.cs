/*
 * Wraps a wave player and an MP3 player behind one interface: each playback call goes to the
 * player that matches the open media type. It also keeps the format data of the open file and the
 * state of background save, combine, split, bitmap-creation and bitmap-drawing jobs. The type
 * field picks the target, and with MediaType.NONE the playback calls do nothing and return false,
 * zero, STOPPED or null. Each job has a thread field, an abort flag and data fields; its Abort
 * method sets the flag, waits for the thread to end and clears them. Volume can be set as a gain
 * or through a table of decibel steps.
 */
using System;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using Graphic;
using WaveFileIO;
using Mp3FileIO;
using AudioDecoder;
using AudioDeviceIO;

using System.Drawing;

namespace AudioPlayer
{
	public partial class EVTARELPlayer	: IDisposable
	{
		/// <summary>
		/// Native COM setup for the calling thread; Init and Term are thin wrappers over these two
		/// imports.
		/// </summary>
		[DllImport("ole32.dll")]
		private static extern int CoInitialize(IntPtr pvReserved);
		
		[DllImport("ole32.dll")]
		private static extern void CoUninitialize();

		private int				hWnd;

		/// <summary>
		/// Volume kept while no file is open, so GetVolume and SetVolume still work with
		/// MediaType.NONE.
		/// </summary>
		private float			volume;

		private WavePlayer		wavePlayer;
		private Mp3Player		mp3Player;

		private ushort			channels;	// 1 or 2
		private uint			samplesPerSec;
		private uint			bitRate;
		private ushort			bitsPerSample;
		private long			duration;	// ms
		private long			totalSamples;
		/// <summary>
		/// Grid size in samples used by ToMarkPointPos to snap wave positions;
		/// mp3sSamplesPerSubFrame plays the same role for MP3.
		/// </summary>
		private double			wavesSamplesPerSubFrame;
		private double			mp3sSamplesPerSubFrame;

		/// <summary>
		/// Chooses which player every dispatching method calls; with WAVE or MP3 the matching
		/// player field is expected to be non-null.
		/// </summary>
		private MediaType		type;
		private string			filename;

		/// <summary>
		/// Save job state: the thread, its mark points, a temporary file and the destination;
		/// AbortSave deletes the temporary file.
		/// </summary>
		private Thread			saveProc;
		private long[]			saveMarkPoint;
		private string			saveTmpFile;
		private string			saveDstFile;
		private bool			saveAbort;
		
		private Thread			combineProc;
		private WaveFileReader	combineWaveFileReader;
		private Mp3FileReader	combineMp3FileReader;
		private long[]			combineMarkPoint;
		private string			combineTmpFile;
		private string			combineDstFile;
		private bool			combineAbort;
		
		private Thread			splitProc;
		private long[]			splitPos;
		private long[][]		splitMarkPoints;
		private string[]		splitDstFile;
		private bool			splitAbort;

		private Thread			createBitmapProc;
		private WaveDataBitmapGen gen;
		private bool			createBitmapAbort;

		private Thread			drawBitmapProc;
		private long			drawBitmapStartSample;
		private long			drawBitmapEndSample;
		private int				drawBitmapM;
		private bool			drawBitmapAbort;

		private string			lastError;

		/// <summary>
		/// Ascending decibel steps built by InitDecibel; the volume index methods map between
		/// positions in this list and linear gain.
		/// </summary>
		private List<int>		decibel;
		
		private bool			isEnc;
		private int				passcode;

		/// <summary>
		/// Returns the HRESULT from CoInitialize unchanged; a caller should pair each successful
		/// Init with a Term on the same thread, as COM requires.
		/// </summary>
		public static int Init()
		{
			return CoInitialize(IntPtr.Zero);
		}

		public static void Term()
		{
			CoUninitialize();
		}

		/// <summary>
		/// Every field starts empty; the decibel table is built here, so the decibel methods can be
		/// used before any file is opened.
		/// </summary>
		public EVTARELPlayer(int _hWnd)
		{
			hWnd = _hWnd;

			volume = 1;
			
			wavePlayer = null;
			mp3Player = null;
			
			channels = 0;
			samplesPerSec = 0;
			bitRate = 0;
			bitsPerSample = 0;
			duration = 0;
			totalSamples = 0;
			wavesSamplesPerSubFrame = 0;
			mp3sSamplesPerSubFrame = 0;

			type = MediaType.NONE;
			filename = null;

			saveProc = null;
			saveMarkPoint = null;
			saveTmpFile = null;
			saveDstFile = null;
			saveCallback = 0;
			saveAbort = false;
			
			combineProc = null;
			combineWaveFileReader = null;
			combineMp3FileReader = null;
			combineMarkPoint = null;
			combineTmpFile = null;
			combineDstFile = null;
			combineCallback = 0;
			combineAbort = false;

			splitProc = null;
			splitPos = null;
			splitMarkPoints = null;
			splitDstFile = null;
			splitCallback = 0;
			splitAbort = false;

			createBitmapProc = null;
			gen = null;
			createBitmapCallback = 0;
			createBitmapAbort = false;

			drawBitmapProc = null;
			drawBitmapStartSample = 0;
			drawBitmapEndSample = 0;
			drawBitmapM = 0;
			drawBitmapCallback = 0;
			drawBitmapAbort = false;

			lastError = "";

			decibel = null;

			InitDecibel();
		}

		/// <summary>
		/// Called only from Close's callers through Dispose; releasing resources is the same work
		/// as closing the file.
		/// </summary>
		private void ReleaseResources()
		{
			Close();
		}
		
		/// <summary>
		/// Ends bitmap work first, then clears the format data and closes the MP3 player before the
		/// wave player. Returns false as soon as a player's Close fails; that player field then
		/// stays set even though type is already NONE, so a later Close tries it again.
		/// </summary>
		public bool Close()
		{
			// AbortCreateBitmap also calls AbortDrawBitmap, so both bitmap jobs are over before
			// the players go away.
			AbortCreateBitmap();
			
			filename = null;
			type = MediaType.NONE;

			totalSamples = 0;
			duration = 0;
			bitsPerSample = 0;
			bitRate = 0;
			samplesPerSec = 0;
			channels = 0;

			if (mp3Player != null) {
				if (mp3Player.Close() == false) {
					return false;
				}
				mp3Player.Dispose();
				mp3Player = null;
			}

			if (wavePlayer != null) {
				if (wavePlayer.Close() == false) {
					return false;
				}
				wavePlayer.Dispose();
				wavePlayer = null;
			}

			return true;
		}

		/// <summary>
		/// False with no file; otherwise the active player decides.
		/// </summary>
		public bool IsOpened()
		{
			var isOpened = false;
			switch (type) {
			case MediaType.WAVE:
				isOpened = wavePlayer.IsOpened();
				break;
			case MediaType.MP3:
				isOpened = mp3Player.IsOpened();
				break;
			case MediaType.NONE:
				break;
			}
			return isOpened;
		}

		/// <summary>
		/// Only an MP3 file can be VBR; other types give false without touching the MP3 player.
		/// </summary>
		public bool IsVbr()
		{
			if (type != MediaType.MP3)
				return false;
			return mp3Player.GetFileReader().IsVbr();
		}

		/// <summary>
		/// Sets the flag before waiting, then polls every 1 ms until the thread has exited, and
		/// only after that deletes the temporary file. Called with no job running, it still clears
		/// the fields and returns true.
		/// </summary>
		public bool AbortSave()
		{
			saveAbort = true;
			if (saveProc != null) {
				if (saveProc.IsAlive) {
					do {
						Thread.Sleep(1);
					} while (saveProc.IsAlive);
				}
				saveProc = null;
			}
			if (saveDstFile != null) {
				saveDstFile = null;
			}
			if (saveTmpFile != null) {
				File.Delete(saveTmpFile);
				saveTmpFile = null;
			}
			if (saveMarkPoint != null) {
				saveMarkPoint = null;
			}
			saveCallback = 0;

			return true;
		}

		public bool IsSaving()
		{
			return (saveProc != null) ? saveProc.IsAlive : false;
		}
		
		/// <summary>
		/// Only sets the flag; unlike AbortSave it neither waits nor clears the fields.
		/// </summary>
		public void SetSaveAbort(bool _saveAbort)
		{
			saveAbort = _saveAbort;
		}
		
		public MediaType GetMediaType()
		{
			return type;
		}

		public string GetFileName()
		{
			return filename;
		}

		/// <summary>
		/// Same order as AbortSave; the two source readers are disposed only after the thread has
		/// ended, and the temporary file is deleted last.
		/// </summary>
		public bool AbortCombine()
		{
			combineAbort = true;
			if (combineProc != null) {
				if (combineProc.IsAlive) {
					do {
						Thread.Sleep(1);
					} while (combineProc.IsAlive);
				}
				combineProc = null;
			}
			if (combineWaveFileReader != null) {
				combineWaveFileReader.Dispose();
				combineWaveFileReader = null;
			}
			if (combineMp3FileReader != null) {
				combineMp3FileReader.Dispose();
				combineMp3FileReader = null;
			}
			if (combineDstFile != null) {
				combineDstFile = null;
			}
			if (combineTmpFile != null) {
				File.Delete(combineTmpFile);
				combineTmpFile = null;
			}
			if (combineMarkPoint != null) {
				combineMarkPoint = null;
			}
			combineCallback = 0;

			return true;
		}

		public bool IsCombining()
		{
			return (combineProc != null) ? combineProc.IsAlive : false;
		}

		public void SetCombineAbort(bool _combineAbort)
		{
			combineAbort = _combineAbort;
		}

		/// <summary>
		/// Same wait as AbortSave; a split job has no temporary file, so only the fields are
		/// cleared.
		/// </summary>
		public bool AbortSplit()
		{
			splitAbort = true;
			if (splitProc != null) {
				if (splitProc.IsAlive) {
					do {
						Thread.Sleep(1);
					} while (splitProc.IsAlive);
				}
				splitProc = null;
			}
			if (splitPos != null) {
				splitPos = null;
			}
			// Each inner array is released before the outer one is dropped.
			if (splitMarkPoints != null) {
				for (int i = 0; i < splitMarkPoints.Length; i++) {
					if (splitMarkPoints[i] != null) {
						splitMarkPoints[i] = null;
					}
				}
				splitMarkPoints = null;
			}
			if (splitDstFile != null) {
				splitDstFile = null;
			}
			splitCallback = 0;
			
			return true;
		}

		public bool IsSplitting()
		{
			return (splitProc != null) ? splitProc.IsAlive : false;
		}

		public void SetSplitAbort(bool _splitAbort)
		{
			splitAbort = _splitAbort;
		}

		public ushort GetChannels()
		{
			return channels;
		}

		public uint GetSamplesPerSec()
		{
			return samplesPerSec;
		}

		public uint GetBitRate()
		{
			return bitRate;
		}

		public ushort GetBitsPerSample()
		{
			return bitsPerSample;
		}

		public long GetDuration()
		{
			return duration;
		}

		public long GetTotalSamples()
		{
			return totalSamples;
		}

		public double GetWavesSamplesPerSubFrame()
		{
			return wavesSamplesPerSubFrame;
		}

		public double GetMp3sSamplesPerSubFrame()
		{
			return mp3sSamplesPerSubFrame;
		}

		public bool Play()
		{
			var status = false;
			switch (type) {
			case MediaType.WAVE:
				status = wavePlayer.Play();
				break;
			case MediaType.MP3:
				status = mp3Player.Play();
				break;
			case MediaType.NONE:
				break;
			}
			return status;
		}
		
		public bool Forward()
		{
			var status = false;
			switch (type) {
			case MediaType.WAVE:
				status = wavePlayer.Forward();
				break;
			case MediaType.MP3:
				status = mp3Player.Forward();
				break;
			case MediaType.NONE:
				break;
			}
			return status;
		}
		
		public bool Rewind()
		{
			var status = false;
			switch (type) {
			case MediaType.WAVE:
				status = wavePlayer.Rewind();
				break;
			case MediaType.MP3:
				status = mp3Player.Rewind();
				break;
			case MediaType.NONE:
				break;
			}
			return status;
		}
		
		/// <summary>
		/// After pausing, the position is snapped to the nearest mark point through ToMarkPointPos,
		/// except for a VBR MP3, which keeps its exact position.
		/// </summary>
		public bool Pause()
		{
			var status = false;
			switch (type) {
			case MediaType.WAVE:
				status = wavePlayer.Pause();
				break;
			case MediaType.MP3:
				status = mp3Player.Pause();
				break;
			case MediaType.NONE:
				break;
			}

			if (type == MediaType.MP3 && mp3Player.GetFileReader().IsVbr() == true)
				return status;

			// GetPos gives milliseconds, ToMarkPointPos rounds them and SetPos converts back to
			// samples for the player.
			SetPos(ToMarkPointPos(GetPos()));

			return status;
		}
		
		public bool Stop()
		{
			var status = false;
			switch (type) {
			case MediaType.WAVE:
				status = wavePlayer.Stop();
				break;
			case MediaType.MP3:
				status = mp3Player.Stop();
				break;
			case MediaType.NONE:
				break;
			}
			return status;
		}
		
		public PlayerStatus GetStatus()
		{
			var status = PlayerStatus.STOPPED;
			switch (type) {
			case MediaType.WAVE:
				status = wavePlayer.GetStatus();
				break;
			case MediaType.MP3:
				status = mp3Player.GetStatus();
				break;
			case MediaType.NONE:
				break;
			}
			return status;
		}
		
		/// <summary>
		/// Position is given in milliseconds and converted with ToSamples before it reaches the
		/// player.
		/// </summary>
		public bool SetPos(long _pos)
		{
			var status = false;
			switch (type) {
			case MediaType.WAVE:
				status = wavePlayer.SetPos(ToSamples(_pos));
				break;
			case MediaType.MP3:
				status = mp3Player.SetPos(ToSamples(_pos));
				break;
			case MediaType.NONE:
				break;
			}
			return status;
		}
		
		/// <summary>
		/// Reverse of SetPos: the player's sample position is converted with ToMs; 0 with no file.
		/// </summary>
		public long GetPos()
		{
			long pos = 0;
			switch (type) {
			case MediaType.WAVE:
				pos = ToMs(wavePlayer.GetPos());
				break;
			case MediaType.MP3:
				pos = ToMs(mp3Player.GetPos());
				break;
			case MediaType.NONE:
				break;
			}
			return pos;
		}
		
		/// <summary>
		/// Distance is in milliseconds, converted with ToSamples like SetPos.
		/// </summary>
		public bool Jump(long _distance)
		{
			var status = false;
			switch (type) {
			case MediaType.WAVE:
				status = wavePlayer.Jump(ToSamples(_distance));
				break;
			case MediaType.MP3:
				status = mp3Player.Jump(ToSamples(_distance));
				break;
			case MediaType.NONE:
				break;
			}
			return status;
		}

		/// <summary>
		/// Rounds a millisecond position to the nearest multiple of the sub-frame size in samples.
		/// Example: 100 ms at 44100 samples/s gives 4410 samples; with a grid of 1000 the floor
		/// multiple is 4000 and the surplus is 410, not above 500, so 4000 samples remain, and
		/// 4000*1000/44100 = 90.7 rounds to 91 ms.
		/// </summary>
		public long ToMarkPointPos(long _pos)
		{
			// Any position at or past the end maps to the duration itself, so the result never
			// exceeds it.
			if (_pos >= duration) {
				return duration;
			}

			double samplesPerSubFrame;
			if (type == MediaType.WAVE) {
				samplesPerSubFrame = wavesSamplesPerSubFrame;
			} else if (type == MediaType.MP3) {
				samplesPerSubFrame = mp3sSamplesPerSubFrame;
			} else {
				return 0;
			}
			double sps = samplesPerSec;
 
			double samples = _pos * sps / 1000.0;
			// Remainder of the division by truncation, the same formula as Surplus.
			double surplus = samples - (long)(samples / samplesPerSubFrame) * samplesPerSubFrame;
			samples = samples - surplus;
			// A surplus of exactly half the grid rounds down; only a larger one moves to the next
			// multiple.
			if (surplus > samplesPerSubFrame * 0.5) {
				samples += samplesPerSubFrame;
			}

			return (long)(samples * 1000.0 / sps + 0.5);
		}

		/// <summary>
		/// The value is stored even when a player is open; with no file, true is returned.
		/// </summary>
		public bool SetVolume(float _volume)
		{ 
			volume = _volume;
			var status = false;
			switch (type) {
			case MediaType.WAVE:
				status = wavePlayer.SetVolume(_volume);
				break;
			case MediaType.MP3:
				status = mp3Player.SetVolume(_volume);
				break;
			case MediaType.NONE:
			default:
				status = true;
				break;
			}
			return status;
		}
		
		/// <summary>
		/// With a file open the player's own volume is read, not the stored field.
		/// </summary>
		public float GetVolume()
		{
			float volume;
			switch (type) {
			case MediaType.WAVE:
				volume = wavePlayer.GetVolume();
				break;
			case MediaType.MP3:
				volume = mp3Player.GetVolume();
				break;
			case MediaType.NONE:
			default:
				volume = this.volume;
				break;
			}
			return volume;
		}
		
		/// <summary>
		/// Out-of-range indexes are clamped to the table ends; the decibel value becomes a gain as
		/// 10^(dB/20), so index 0 at -10000 dB yields 0.
		/// </summary>
		public bool SetDecibelRealIndex(int _index)
		{
			if (_index < 0) {
				_index = 0;
			} else if (_index >= decibel.Count) {
				_index = decibel.Count - 1;
			}
			return SetVolume((float)Math.Pow(10, decibel[_index] / 20.0));
		}

		/// <summary>
		/// Maps 0..1 linearly onto the table and rounds. With 46 entries, 0.5 gives
		/// (int)(45*0.5+0.5) = 23, which is -22 dB, a gain of about 0.079.
		/// </summary>
		public bool SetDecibelIndex(float _index)
		{
			if (_index < 0) {
				_index = 0;
			} else if (_index > 1) {
				_index = 1;
			}
			int i = (int)(((float)(decibel.Count - 1)) * (double)_index + 0.5);
			return SetVolume((float)Math.Pow(10, decibel[i] / 20.0));
		}
		
		/// <summary>
		/// Converts the current gain to decibels and returns the index of the nearer of the two
		/// neighbouring table entries. Example: gain 0.5 is about -6.02 dB, between -7 and -6, and
		/// -6 is nearer. A gain of 0 gives negative infinity and so index 0.
		/// </summary>
		public int GetDecibelRealIndex()
		{
			double db = GetVolume();
			db = Math.Log10(db) * 20;
			if (db < -60) {
				return 0;
			}
			int lastIndex = decibel.Count - 1;
			int index = 0;
			// The search starts at 1, past the -10000 entry, and pairs each entry with the next
			// one; on a tie the lower index is taken.
			for (int i = 1; i < lastIndex; i++) {
				int j = i + 1;
				if (db >= decibel[i] && db <= decibel[i + 1]) {
					if (Math.Abs(db - decibel[i]) <= Math.Abs(db - decibel[j])) {
						index = i;
					} else {
						index = j;
					}
					break;
				}
			}
			return index;
		}

		/// <summary>
		/// Real index divided by the last index, the reverse of SetDecibelIndex; with 46 entries
		/// index 23 gives about 0.511.
		/// </summary>
		public float GetDecibelIndex()
		{
			double index = GetDecibelRealIndex();
			return (float)(index/(decibel.Count - 1));
		}

		/// <summary>
		/// Drawing is stopped first, then the creation thread is waited for, and the generator is
		/// disposed only once no thread can use it.
		/// </summary>
		public bool AbortCreateBitmap()
		{
			AbortDrawBitmap();
			createBitmapAbort = true;
			if (createBitmapProc != null) {
				if (createBitmapProc.IsAlive) {
					do {
						// A suspended job is resumed, so that it sees the abort flag and ends.
						if ((createBitmapProc.ThreadState & (ThreadState.Suspended | ThreadState.SuspendRequested)) != 0)
							createBitmapProc.Resume();
						Thread.Sleep(1);
					} while (createBitmapProc.IsAlive);
				}
				createBitmapProc = null;
			}
			if (gen != null) {
				gen.Dispose();
				gen = null;
			}
			createBitmapCallback = 0;

			return true;
		}
		
		/// <summary>
		/// Returns false when no job is running: none was started, it has been aborted or it has
		/// finished.
		/// </summary>
		public bool SuspendCreateBitmap()
		{
			if (createBitmapProc == null || !createBitmapProc.IsAlive)
				return false;
			createBitmapProc.Suspend();
			return true;
		}

		/// <summary>
		/// Checks only for a thread object, not whether it is still alive.
		/// </summary>
		public bool ResumeCreateBitmap()
		{
			if (createBitmapProc == null)
				return false;
			createBitmapProc.Resume();
			return true;
		}

		public bool IsCreatingBitmap()
		{
			return (createBitmapProc != null) ? createBitmapProc.IsAlive : false;
		}

		/// <summary>
		/// Same loop as AbortCreateBitmap: a suspended drawing thread is resumed so it can run to
		/// its end.
		/// </summary>
		public bool AbortDrawBitmap()
		{
			drawBitmapAbort = true;
			if (drawBitmapProc != null) {
				if (drawBitmapProc.IsAlive) {
					do {
						if ((drawBitmapProc.ThreadState & (ThreadState.Suspended | ThreadState.SuspendRequested)) != 0)
							drawBitmapProc.Resume();
						Thread.Sleep(1);
					} while (drawBitmapProc.IsAlive);
				}
				drawBitmapProc = null;
			}

			drawBitmapCallback = 0;

			return true;
		}

		public bool SuspendDrawBitmap()
		{
			if (drawBitmapProc == null || !drawBitmapProc.IsAlive)
				return false;
			drawBitmapProc.Suspend();
			return true;
		}

		public bool ResumeDrawBitmap()
		{
			if (drawBitmapProc == null)
				return false;
			drawBitmapProc.Resume();
			return true;
		}

		public bool IsDrawingBitmap()
		{
			return (drawBitmapProc != null) ? drawBitmapProc.IsAlive : false;
		}

		/// <summary>
		/// Null with no file; otherwise the active player builds the bitmap for the given index.
		/// </summary>
		public Bitmap GetPeakLevelMeterBitmap(int _idx)
		{
			switch (type) {
			case MediaType.WAVE:
				return wavePlayer.GetPeakLevelMeterBitmap(_idx);
			case MediaType.MP3:
				return mp3Player.GetPeakLevelMeterBitmap(_idx);
			case MediaType.NONE:
			default:
				return null;
			}
		}

		public string GetLastError()
		{
			return lastError;
		}

		private bool PeculiarOpen(string _filename)
		{
			var status = false;
			switch (type) {
			case MediaType.WAVE:
				status = wavePlayer.PeculiarOpen(_filename);
				break;
			case MediaType.MP3:
				status = mp3Player.PeculiarOpen(_filename);
				break;
			case MediaType.NONE:
				break;
			}
			return status;
		}
		
		/// <summary>
		/// True only when each player that exists closes; the MP3 player goes first, and if it
		/// fails the wave player is left untouched.
		/// </summary>
		private bool PeculiarClose()
		{
			var status = false;
			if (mp3Player == null || mp3Player.PeculiarClose()) {
				if (wavePlayer == null || wavePlayer.PeculiarClose()) {
					status = true;
				}
			}
			return status;
		}
		
		/// <summary>
		/// Builds 46 entries: a -10000 dB floor, then -60 to -45 in steps of 5, then -40 to 0 in
		/// steps of 1.
		/// </summary>
		private void InitDecibel()
		{
			decibel = new List<int>();
			int n;
			decibel.Add(-10000);
			for (n = -60 ; n < -40 ; n += 5) {
				decibel.Add(n);
			}
			for (n = -40 ; n <= 0 ; n++) {
				decibel.Add(n);
			}
		}

		/// <summary>
		/// Remainder of a division by truncation toward zero; Surplus(4410, 1000) is 410, and a
		/// negative numerator gives a negative result.
		/// </summary>
		private double Surplus(double _numerator, double _denominator)
		{
			return _numerator - (long)(_numerator / _denominator) * _denominator;
		}

		/// <summary>
		/// Only the disposing path does work; with false nothing is released.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing) {
				Close();
			}
		}

		/// <summary>
		/// Runs Close through Dispose(true) and suppresses finalization for this object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
