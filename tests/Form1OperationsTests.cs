using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AudioPlayer;
using Xunit;
using ZenraVo;

// One main window is shared by the Form1 test classes of this collection, which therefore do not
// run in parallel (two windows built at once on two threads crash fontconfig under Mono).
[CollectionDefinition("Form1")]
public class Form1Collection : ICollectionFixture<Form1Fixture> { }

// Form1's file operations as the program runs them, on the main window of Form1Fixture
// (Form1Tests.cs); private members are reached by reflection.
[Collection("Form1")]
public class Form1OperationsTests
{
	readonly Form1Fixture f;
	public Form1OperationsTests(Form1Fixture _f) { f = _f; }

	T Field<T>(string _name)
	{
		return (T)typeof(Form1).GetField(_name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f.Form);
	}

	// A 3 s 44.1 kHz mono 16-bit WAV of silence, without tags or marks.
	static void MakeWave(string _path)
	{
		int dataLength = 44100 * 2 * 3;
		using (BinaryWriter w = new BinaryWriter(File.Create(_path)))
		{
			w.Write("RIFF".ToCharArray()); w.Write(36 + dataLength); w.Write("WAVE".ToCharArray());
			w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
			w.Write(44100); w.Write(44100 * 2); w.Write((short)2); w.Write((short)16);
			w.Write("data".ToCharArray()); w.Write(dataLength); w.Write(new byte[dataLength]);
		}
	}

	[Fact]
	public void DivideByMarksCutsAtTheInnerMarksAndGivesEachPieceItsMarksFromItsStart()
	{
		string dir = Path.Combine(Path.GetTempPath(), "form1ops_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		try
		{
			MakeWave(Path.Combine(dir, "rec.wav"));
			f.Call("Open", Path.Combine(dir, "rec.wav"));
			// Marks at the start and the end cut nothing, nor does a deleted mark (-1); the marks
			// need not be in order.
			foreach (long ms in new long[] { 1800, 0, -1, 1000, 3000 })
				f.Call("AddMarkPoint", ms);

			// Returns when the player has written the pieces and closed the progress dialog.
			Assert.True((bool)f.Call("DivideOnMarkPoint"));
			f.Call("CloseFile");

			long[] durations = { 1000, 800, 1200 };
			long[][] marks = { new long[] { 0, 1000 }, new long[] { 0, 800 }, new long[] { 0, 1200 } };
			for (int i = 0; i < 3; i++)
			{
				f.Call("Open", Path.Combine(dir, "rec_00" + (i + 1) + ".wav"));
				Assert.InRange(Field<EVTARELPlayer>("player").GetDuration(), durations[i] - 3, durations[i] + 3);
				List<long> loaded = Field<List<long>>("markPoint");
				Assert.Equal(marks[i].Length, loaded.Count);
				for (int j = 0; j < marks[i].Length; j++)
					Assert.InRange(loaded[j], marks[i][j] - 3, marks[i][j] + 3);
				f.Call("CloseFile");
			}
			Assert.False(File.Exists(Path.Combine(dir, "rec_004.wav")));
		}
		finally
		{
			f.Call("CloseFile");
			Directory.Delete(dir, true);
		}
	}
}
