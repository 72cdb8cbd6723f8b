using System;
using WaveFileIO;

namespace AudioPlayer
{
	public partial class EVTARELPlayer
	{
		/// <summary>
		/// Opens a WAVE or MP3 file, chosen by its content, and takes its format. The player is then
		/// STOPPED at 0 with the volume last set.
		/// </summary>
		public bool Open(string _filename)
		{
			Close();
			// 保護されたファイルなら Form1 が開いた後に SetProtection で付け直す
			isEnc = false;

			bool isWave;
			using (WaveFileReader reader = new WaveFileReader(_filename)) {
				isWave = reader.IsWaveFile();
			}

			Player player;
			if (isWave) {
				wavePlayer = new WavePlayer(hWnd);
				player = wavePlayer;
			} else {
				mp3Player = new Mp3Player(hWnd);
				player = mp3Player;
			}
			if (player.Open(_filename) == false) {
				lastError = player.GetLastError();
				Close();
				return false;
			}
			player.SetVolume(volume);

			type = isWave ? MediaType.WAVE : MediaType.MP3;
			filename = _filename;
			channels = player.GetChannels();
			samplesPerSec = player.GetSamplesPerSec();
			bitRate = player.GetBitRate();
			bitsPerSample = player.GetBitsPerSample();
			totalSamples = player.GetTotalSamples();
			duration = ToMs(totalSamples);		// 終わりまで再生した GetPos と同じ値
			if (isWave) {
				wavesSamplesPerSubFrame = wavePlayer.GetFileReader().GetSamplesPerSubFrame();
			} else {
				mp3sSamplesPerSubFrame = mp3Player.GetFileReader().GetSamplesPerSubFrame();
			}
			return true;
		}

		/// <summary>
		/// ms -> samples of the open file
		/// </summary>
		private long ToSamples(long _ms)
		{
			return (long)Math.Round(_ms * (double)samplesPerSec / 1000.0);
		}

		/// <summary>
		/// samples of the open file -> ms
		/// </summary>
		private long ToMs(long _samples)
		{
			return (samplesPerSec == 0) ? 0 : (long)Math.Round(_samples * 1000.0 / samplesPerSec);
		}
	}
}
