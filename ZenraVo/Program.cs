/*
 * Initializes the player, runs Form1 until the window closes, then terminates the player.
 */
using System;
using System.Windows.Forms;

using AudioPlayer;

namespace ZenraVo
{
	static class Program
	{
		/// <summary>
		/// アプリケーションのメイン エントリ ポイント
		/// </summary>
		[STAThread]
		static void Main()
		{
			EVTARELPlayer.Init();

			Application.EnableVisualStyles();
			Application.Run(new Form1());

			EVTARELPlayer.Term();
		}
	}
}
