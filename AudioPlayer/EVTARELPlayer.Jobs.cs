using System;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using Graphic;
using WaveFileIO;
using Mp3FileIO;
using AudioDecoder;

namespace AudioPlayer
{
	public delegate void PlayerProgressCallback(int _percentage, bool _isFinish);
	public delegate void PlayerBitmapCallback(Graphic.WaveDataBitmapGen _gen, bool _isFinish);

	public partial class EVTARELPlayer
	{
		// 呼び出し側のデリゲートの GCHandle (0 = なし)。ジョブの終わりに解放する
		private long			saveCallback;
		private long			combineCallback;
		private long			splitCallback;
		private long			createBitmapCallback;
		private long			drawBitmapCallback;

		private const int		BUFSIZE = 1048576;
		private const int		BITMAP_M = 1024;	// Form1 の最大拡大率

		/// <summary>
		/// After this a save (and a split or combine) writes its file in the protected form of
		/// EncAndProgWindow with _passcode.
		/// </summary>
		public void SetProtection(bool _isEnc, int _passcode)
		{
			isEnc = _isEnc;
			passcode = _passcode;
		}

		/// <summary>
		/// _dstFilename null overwrites the open file (Save), otherwise the file is saved as
		/// _dstFilename (Save As). _markPoint is in ms.
		/// </summary>
		public bool Save(string _dstFilename, long[] _markPoint, PlayerProgressCallback _callback)
		{
			if (type == MediaType.NONE || IsSaving())
				return false;

			// Saving as the open file itself is an overwrite.
			if (_dstFilename != null && isEnc == false &&
				string.Compare(Path.GetFullPath(_dstFilename), Path.GetFullPath(filename), true) == 0) {
				_dstFilename = null;
			}
			saveDstFile = _dstFilename;
			saveMarkPoint = _markPoint;
			saveTmpFile = Path.GetTempFileName();
			saveCallback = ToHandle(_callback);
			saveAbort = false;

			saveProc = StartJob(SaveProc);
			return true;
		}

		/// <summary>
		/// Piece i runs from cut i-1 (or 0) to cut i, the last piece to the end; _markPoints[i]
		/// are its marks in ms from its start.
		/// </summary>
		public bool Split(long[] _splitPos, long[][] _markPoints, string[] _dstFile, PlayerProgressCallback _callback)
		{
			if (type == MediaType.NONE || IsSplitting())
				return false;

			splitPos = _splitPos;
			splitMarkPoints = _markPoints;
			splitDstFile = _dstFile;
			splitCallback = ToHandle(_callback);
			splitAbort = false;

			splitProc = StartJob(SplitProc);
			return true;
		}

		/// <summary>
		/// Joins the open file and _otherFile (same format) into _dstFile. _markPoint are the open
		/// file's marks in ms; the other file's marks follow them, shifted by the open file.
		/// </summary>
		public bool Combine(string _otherFile, long[] _markPoint, string _dstFile, PlayerProgressCallback _callback)
		{
			if (type == MediaType.NONE || IsCombining())
				return false;

			try {
				if (type == MediaType.WAVE) {
					combineWaveFileReader = new WaveFileReader(_otherFile);
					if (combineWaveFileReader.IsWaveFile() == false ||
						combineWaveFileReader.GetChannels() != channels ||
						combineWaveFileReader.GetSamplesPerSec() != samplesPerSec ||
						combineWaveFileReader.GetBitsPerSample() != bitsPerSample) {
						AbortCombine();
						return false;
					}
				} else {
					combineMp3FileReader = new Mp3FileReader(_otherFile);
					if (combineMp3FileReader.IsMp3File() == false ||
						combineMp3FileReader.GetChannels() != channels ||
						combineMp3FileReader.GetSamplesPerSec() != samplesPerSec) {
						AbortCombine();
						return false;
					}
				}
			} catch (Exception ex) {
				lastError = ex.Message;
				AbortCombine();
				return false;
			}

			combineMarkPoint = _markPoint;
			combineDstFile = _dstFile;
			combineTmpFile = Path.GetTempFileName();
			combineCallback = ToHandle(_callback);
			combineAbort = false;

			combineProc = StartJob(delegate { CombineProc(_otherFile); });
			return true;
		}

		/// <summary>
		/// Reads the whole file into a new generator with MIXED_LR, LEFT and RIGHT (no RIGHT for
		/// mono) of _width x _height, calling back as the bitmaps fill and at the end.
		/// </summary>
		public bool CreateBitmap(int _width, int _height, PlayerBitmapCallback _callback)
		{
			if (type == MediaType.NONE)
				return false;

			AbortCreateBitmap();

			int bitmapType = (int)(WaveDataBitmapType.LEFT | WaveDataBitmapType.MIXED_LR);
			if (channels == 2)
				bitmapType |= (int)WaveDataBitmapType.RIGHT;
			gen = new WaveDataBitmapGen(totalSamples, BITMAP_M, _width, _height, bitmapType);
			createBitmapCallback = ToHandle(_callback);
			createBitmapAbort = false;

			createBitmapProc = StartJob(CreateBitmapProc);
			return true;
		}

		/// <summary>
		/// Redraws LEFT/RIGHT of the generator for _startPos.._endPos (ms) at magnification _m.
		/// </summary>
		public bool DrawBitmap(long _startPos, long _endPos, int _m, PlayerBitmapCallback _callback)
		{
			if (gen == null)
				return false;

			AbortDrawBitmap();

			drawBitmapStartSample = _startPos * samplesPerSec / 1000;
			drawBitmapEndSample = _endPos * samplesPerSec / 1000;
			drawBitmapM = _m;
			drawBitmapCallback = ToHandle(_callback);
			drawBitmapAbort = false;

			drawBitmapProc = StartJob(DrawBitmapProc);
			return true;
		}

		private void SaveProc()
		{
			PlayerProgressCallback callback = (PlayerProgressCallback)GCHandle.FromIntPtr(new IntPtr(saveCallback)).Target;
			int result = (int)((saveDstFile == null) ? EVTARELPlayerSpOperationType.SAVE_FAILED : EVTARELPlayerSpOperationType.SAVEAS_FAILED);
			try {
				callback(0, false);
				// 開いているファイルを一時ファイルに写してマークを書き、それで置き換える
				if (CopyFile(filename, saveTmpFile, false, delegate { return saveAbort; }, callback, 0, 80) == false) {
					result = (int)EVTARELPlayerSpOperationType.ABORTED;
				} else if (WriteMarks(saveTmpFile, ToSubFrames(saveMarkPoint, 0, 0))) {
					callback(85, false);
					if (saveAbort) {
						result = (int)EVTARELPlayerSpOperationType.ABORTED;
					} else if (saveDstFile == null) {
						// The player lets go of the file while it is replaced and then reads it again,
						// also when the copy fails (the file may be open in another program). A file it
						// cannot read any more stays closed, as after a failed Open.
						if (PeculiarClose()) {
							bool copied = false;
							try {
								File.Copy(saveTmpFile, filename, true);
								copied = true;
							} finally {
								if (PeculiarOpen(filename) == false)
									PeculiarClose();
								else if (copied)
									result = 100;
							}
						}
					} else if (WriteResult(saveTmpFile, saveDstFile, callback, 85)) {
						result = 100;
					}
				}
			} catch (Exception ex) {
				lastError = ex.Message;
			}
			File.Delete(saveTmpFile);
			saveTmpFile = null;
			FreeHandle(ref saveCallback);
			callback(result, true);
		}

		private void SplitProc()
		{
			PlayerProgressCallback callback = (PlayerProgressCallback)GCHandle.FromIntPtr(new IntPtr(splitCallback)).Target;
			int result = (int)EVTARELPlayerSpOperationType.SPLIT_FAILED;
			string tmpFile = null;
			WaveFileReader waveReader = null;
			Mp3FileReader mp3Reader = null;
			try {
				callback(0, false);
				long total;
				double samplesPerUnit;		// WAVE はサンプル、MP3 はフレームを単位に切る
				if (type == MediaType.WAVE) {
					waveReader = new WaveFileReader(filename);
					total = waveReader.GetDataLength() / waveReader.GetBlockAlign();
					samplesPerUnit = 1;
				} else {
					mp3Reader = new Mp3FileReader(filename);
					mp3Reader.SetPos(mp3Reader.GetFirstFramePos());
					total = mp3Reader.GetFrameCount();
					samplesPerUnit = mp3Reader.GetSamplesPerFrame();
				}

				long start = 0;
				int i;
				for (i = 0; i < splitDstFile.Length; i++) {
					long end = total;
					if (i < splitPos.Length)
						end = Math.Min(total, (long)(splitPos[i] * (double)samplesPerSec / 1000.0 / samplesPerUnit + 0.5));
					long startMs = (i == 0) ? 0 : splitPos[i - 1];

					tmpFile = Path.GetTempFileName();
					bool copied;
					if (type == MediaType.WAVE) {
						byte[] id32;
						using (WaveFileWriter writer = NewWaveFileWriter(tmpFile, waveReader, out id32)) {
							copied = CopyWaveData(waveReader, end - start, writer, delegate { return splitAbort; }, callback, start, total);
							if (id32 != null)
								writer.WriteID32Data(id32);
						}
					} else {
						using (Mp3FileWriter writer = new Mp3FileWriter(tmpFile)) {
							// The last piece takes every frame left, however many the header counted.
							copied = CopyFrames(mp3Reader, (i < splitPos.Length) ? end - start : long.MaxValue, writer, delegate { return splitAbort; }, callback, start, total) >= 0;
						}
					}
					if (copied == false) {
						result = (int)EVTARELPlayerSpOperationType.ABORTED;
						break;
					}

					if (WriteMarks(tmpFile, ToSubFrames(splitMarkPoints[i], startMs, (long)(start * samplesPerUnit))) == false ||
						WriteResult(tmpFile, splitDstFile[i], null, 0) == false)
						break;
					File.Delete(tmpFile);
					tmpFile = null;
					start = end;
				}
				if (i == splitDstFile.Length)
					result = 100;
			} catch (Exception ex) {
				lastError = ex.Message;
			}
			if (waveReader != null)
				waveReader.Dispose();
			if (mp3Reader != null)
				mp3Reader.Dispose();
			if (tmpFile != null)
				File.Delete(tmpFile);
			FreeHandle(ref splitCallback);
			callback(result, true);
		}

		private void CombineProc(string _otherFile)
		{
			PlayerProgressCallback callback = (PlayerProgressCallback)GCHandle.FromIntPtr(new IntPtr(combineCallback)).Target;
			int result = (int)EVTARELPlayerSpOperationType.COMBINE_FAILED;
			long openSamples;
			bool copied;
			try {
				callback(0, false);
				if (type == MediaType.WAVE) {
					byte[] id32;
					using (WaveFileReader reader = new WaveFileReader(filename))
					using (WaveFileWriter writer = NewWaveFileWriter(combineTmpFile, reader, out id32)) {
						long length = reader.GetDataLength() / reader.GetBlockAlign();
						long otherLength = combineWaveFileReader.GetDataLength() / combineWaveFileReader.GetBlockAlign();
						openSamples = length;
						copied = CopyWaveData(reader, length, writer, delegate { return combineAbort; }, callback, 0, length + otherLength) &&
							CopyWaveData(combineWaveFileReader, otherLength, writer, delegate { return combineAbort; }, callback, length, length + otherLength);
						if (id32 != null)
							writer.WriteID32Data(id32);
					}
				} else {
					using (Mp3FileReader reader = new Mp3FileReader(filename))
					using (Mp3FileWriter writer = new Mp3FileWriter(combineTmpFile)) {
						long length = reader.GetFrameCount();
						long all = length + combineMp3FileReader.GetFrameCount();
						reader.SetPos(reader.GetFirstFramePos());
						combineMp3FileReader.SetPos(combineMp3FileReader.GetFirstFramePos());
						long frames = CopyFrames(reader, long.MaxValue, writer, delegate { return combineAbort; }, callback, 0, all);
						openSamples = (long)(frames * reader.GetSamplesPerFrame());
						copied = frames >= 0 && CopyFrames(combineMp3FileReader, long.MaxValue, writer, delegate { return combineAbort; }, callback, length, all) >= 0;
					}
				}

				if (copied == false) {
					result = (int)EVTARELPlayerSpOperationType.ABORTED;
				} else {
					// 他方のマーク (サブフレーム単位) を開いているファイルの長さだけずらして後ろに足す
					List<long> marks = new List<long>(ToSubFrames(combineMarkPoint, 0, 0));
					DDJContents.Content content = new DDJContents.Content();
					if (content.LoadByFullPath(_otherFile)) {
						double samplesPerSubFrame = (type == MediaType.MP3) ? mp3sSamplesPerSubFrame : wavesSamplesPerSubFrame;
						for (int i = 0; i < content.GetMarkNum(); i++)
							marks.Add((long)((openSamples + content[i] * samplesPerSubFrame) / samplesPerSubFrame + 0.5));
					}
					if (WriteMarks(combineTmpFile, marks.ToArray()) && WriteResult(combineTmpFile, combineDstFile, callback, 90))
						result = 100;
				}
			} catch (Exception ex) {
				lastError = ex.Message;
			}
			if (combineWaveFileReader != null) {
				combineWaveFileReader.Dispose();
				combineWaveFileReader = null;
			}
			if (combineMp3FileReader != null) {
				combineMp3FileReader.Dispose();
				combineMp3FileReader = null;
			}
			File.Delete(combineTmpFile);
			combineTmpFile = null;
			FreeHandle(ref combineCallback);
			callback(result, true);
		}

		private unsafe void CreateBitmapProc()
		{
			PlayerBitmapCallback callback = (PlayerBitmapCallback)GCHandle.FromIntPtr(new IntPtr(createBitmapCallback)).Target;
			const int NUM_SAMPLES = 65536;
			float[] left = new float[NUM_SAMPLES];
			float[] right = new float[NUM_SAMPLES];
			float** buf = stackalloc float*[2];
			WaveFileReader waveReader = null;
			Mp3Decoder decoder = null;
			try {
				if (type == MediaType.WAVE)
					waveReader = new WaveFileReader(filename);
				else
					decoder = new Mp3Decoder(filename, duration, totalSamples);

				long read = 0;
				int step = 1;
				fixed (float* l = left, r = right) {
					buf[0] = l;
					buf[1] = r;
					while (createBitmapAbort == false) {
						int count;
						if (waveReader != null) {
							byte[] data = waveReader.Read(NUM_SAMPLES * waveReader.GetBlockAlign());
							count = data.Length / waveReader.GetBlockAlign();
							waveReader.ToFloatBuffer(buf, data, 1.0f, 0);
						} else {
							count = decoder.Read(buf, NUM_SAMPLES, 1.0f);
						}
						if (count <= 0)
							break;
						// The callback's receiver may copy the bitmaps on its own thread under the same lock.
						lock (gen) {
							gen.AddData(l, (channels == 2) ? r : l, count);
						}

						// 1 割進むごとに途中のイメージを知らせる
						read += count;
						if (totalSamples > 0 && read * 10 / totalSamples >= step) {
							step = (int)(read * 10 / totalSamples) + 1;
							callback(gen, false);
						}
					}
				}
			} catch (Exception ex) {
				lastError = ex.Message;
			}
			if (waveReader != null)
				waveReader.Dispose();
			if (decoder != null)
				decoder.Dispose();
			FreeHandle(ref createBitmapCallback);
			// An aborted job does not call back: its generator is disposed by AbortCreateBitmap.
			if (createBitmapAbort == false)
				callback(gen, true);
		}

		private void DrawBitmapProc()
		{
			PlayerBitmapCallback callback = (PlayerBitmapCallback)GCHandle.FromIntPtr(new IntPtr(drawBitmapCallback)).Target;
			bool result = false;
			try {
				lock (gen) {
					result = gen.DrawBitmap(drawBitmapStartSample, drawBitmapEndSample, drawBitmapM, (int)(WaveDataBitmapType.LEFT | WaveDataBitmapType.RIGHT));
				}
			} catch (Exception ex) {
				lastError = ex.Message;
			}
			FreeHandle(ref drawBitmapCallback);
			if (drawBitmapAbort == false && result)
				callback(gen, true);
		}

		private static Thread StartJob(ThreadStart _proc)
		{
			Thread thread = new Thread(_proc);
			thread.IsBackground = true;
			thread.Start();
			return thread;
		}

		private static long ToHandle(Delegate _callback)
		{
			return GCHandle.ToIntPtr(GCHandle.Alloc(_callback)).ToInt64();
		}

		private static void FreeHandle(ref long _handle)
		{
			if (_handle != 0) {
				GCHandle.FromIntPtr(new IntPtr(_handle)).Free();
				_handle = 0;
			}
		}

		/// <summary>
		/// Marks in ms from _startMs to the file's sub-frame units (the inverse of
		/// Form1.LoadMarkPoint), counted from _startSample (a piece's first sample).
		/// </summary>
		private long[] ToSubFrames(long[] _markPoint, long _startMs, long _startSample)
		{
			double samplesPerSubFrame = (type == MediaType.MP3) ? mp3sSamplesPerSubFrame : wavesSamplesPerSubFrame;
			long[] marks = new long[_markPoint.Length];
			for (int i = 0; i < marks.Length; i++)
				marks[i] = Math.Max(0, (long)(((_markPoint[i] + _startMs) * (double)samplesPerSec / 1000.0 - _startSample) / samplesPerSubFrame + 0.5));
			return marks;
		}

		// マークをファイルのタグに書く
		private static bool WriteMarks(string _filename, long[] _marks)
		{
			DDJContents.Content content = new DDJContents.Content();
			if (content.LoadByFullPath(_filename) == false)
				return false;
			content.ClearMark();
			for (int i = 0; i < _marks.Length; i++)
				content.AddMark(_marks[i]);
			return content.SaveByFullPath(_filename);
		}

		/// <summary>
		/// Writes the finished temporary file to its destination, in the protected form when the
		/// open file is protected (the "encrypting..." message, -6, is shown first).
		/// </summary>
		private bool WriteResult(string _tmpFile, string _dstFile, PlayerProgressCallback _callback, int _from)
		{
			if (isEnc && _callback != null)
				_callback((int)EVTARELPlayerSpOperationType.CHANGE_MSG, false);
			return CopyFile(_tmpFile, _dstFile, isEnc, delegate { return false; }, _callback, _from, 100);
		}

		/// <summary>
		/// Copies _src to _dst, reporting _from.._to %, false if aborted. _protect writes the
		/// protected form of EncAndProgWindow: even bytes XOR the passcode's high byte, odd bytes
		/// its low byte (the scheme is its own inverse; ZenraVo holds it and AudioPlayer cannot
		/// reference ZenraVo).
		/// </summary>
		private bool CopyFile(string _src, string _dst, bool _protect, Func<bool> _isAbort, PlayerProgressCallback _callback, int _from, int _to)
		{
			byte passcodeHigh = (byte)(passcode >> 8);
			byte passcodeLow = (byte)passcode;
			using (FileStream src = new FileStream(_src, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			using (FileStream dst = new FileStream(_dst, FileMode.Create, FileAccess.Write)) {
				byte[] buf = new byte[BUFSIZE];
				long length = src.Length;
				int readBytes;
				while (_isAbort() == false) {
					long pos = src.Position;
					readBytes = src.Read(buf, 0, BUFSIZE);
					if (readBytes <= 0)
						return true;
					if (_protect) {
						for (int i = 0; i < readBytes; i++)
							buf[i] ^= (((pos + i) & 1) == 0) ? passcodeHigh : passcodeLow;
					}
					dst.Write(buf, 0, readBytes);
					if (_callback != null)
						_callback(_from + (int)((_to - _from) * src.Position / length), false);
				}
			}
			return false;
		}

		/// <summary>
		/// A writer of _reader's format and other chunks. The file's tag (its ID32 chunk) is given
		/// back in _id32, for WriteID32Data after the data, as a saved file holds it.
		/// </summary>
		private static WaveFileWriter NewWaveFileWriter(string _filename, WaveFileReader _reader, out byte[] _id32)
		{
			List<byte[]> unused = new List<byte[]>(_reader.GetUnusedData());
			_id32 = unused.Find(chunk => chunk != null && System.Text.Encoding.ASCII.GetString(chunk, 0, 4) == "ID32");
			unused.Remove(_id32);
			return new WaveFileWriter(_filename, _reader.GetFmtLength(), _reader.GetChannels(), _reader.GetSamplesPerSec(), _reader.GetBitsPerSample(), _reader.GetFmtExData(), unused.ToArray(), _id32);
		}

		/// <summary>
		/// Copies _samples samples from the reader's position (the data start after opening),
		/// reporting (_done + copied) of _total samples as 0..90 %. False if aborted.
		/// </summary>
		private static bool CopyWaveData(WaveFileReader _reader, long _samples, WaveFileWriter _writer, Func<bool> _isAbort, PlayerProgressCallback _callback, long _done, long _total)
		{
			int blockAlign = _reader.GetBlockAlign();
			long rest = _samples * blockAlign;
			while (rest > 0) {
				if (_isAbort())
					return false;
				byte[] data = _reader.Read((int)Math.Min(rest, BUFSIZE));
				if (data.Length == 0)
					break;
				_writer.Write(data);
				rest -= data.Length;
				_callback((int)((_done + _samples - rest / blockAlign) * 90 / Math.Max(1, _total)), false);
			}
			return true;
		}

		/// <summary>
		/// Copies up to _count frames from the reader's position, reporting (_done + copied) of
		/// _total frames as 0..90 %. Returns the frames copied, -1 if aborted.
		/// </summary>
		private static long CopyFrames(Mp3FileReader _reader, long _count, Mp3FileWriter _writer, Func<bool> _isAbort, PlayerProgressCallback _callback, long _done, long _total)
		{
			long frames;
			for (frames = 0; frames < _count && _reader.SeekToNextFrame(); frames++) {
				if (_isAbort())
					return -1;
				byte[] frame = _reader.ReadFrame();
				if (frame == null || frame.Length == 0)
					break;
				_writer.Write(frame);
				if (frames % 256 == 0)
					_callback((int)(Math.Min(_done + frames, _total) * 90 / Math.Max(1, _total)), false);
			}
			return frames;
		}
	}
}
