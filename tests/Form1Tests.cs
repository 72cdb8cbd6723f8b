using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using AudioPlayer;
using Xunit;
using ZenraVo;

// One main window for every test here: it is built as Program.Main builds it, and its private
// members are reached by reflection.
public class Form1Fixture : IDisposable
{
	public readonly Form1 Form = new Form1();

	public object Call(string _name, params object[] _args)
	{
		Type[] types = Array.ConvertAll(_args, a => a.GetType());
		MethodInfo m = typeof(Form1).GetMethod(_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
		return m.Invoke(Form, _args);
	}

	public T Field<T>(string _name)
	{
		return (T)typeof(Form1).GetField(_name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
	}

	public void Dispose() { Form.Dispose(); }
}

// The tests of the one window do not run in parallel (two windows built at once on two threads
// crash fontconfig under Mono).
[CollectionDefinition("Form1")]
public class Form1Collection : ICollectionFixture<Form1Fixture> { }

[Collection("Form1")]
public class Form1Tests : IDisposable
{
	readonly Form1Fixture f;
	readonly string dir = Path.Combine(Path.GetTempPath(), "form1test_" + Guid.NewGuid().ToString("N"));

	public Form1Tests(Form1Fixture _f) { f = _f; Directory.CreateDirectory(dir); }

	public void Dispose()
	{
		f.Call("CloseFile");
		Directory.Delete(dir, true);
	}

	string Hmsf(TimeSpan _t) { return (string)f.Call("TimeSpanToHMSF", _t); }
	TimeSpan Parse(string _s) { return (TimeSpan)f.Call("ImprovedTimeSpanParse", _s); }

	[Fact]
	public void TimeTextIsHoursMinutesSecondsAndCdFrames()
	{
		// 45 frames of 1/75 s are 600 ms.
		Assert.Equal(new TimeSpan(0, 1, 2, 3, 600), Parse("1:02:03.45"));
		Assert.Equal("001:02:03.45", Hmsf(new TimeSpan(0, 1, 2, 3, 600)));
		// 24 hours or more go through a day part and come back as hours.
		Assert.Equal(new TimeSpan(1, 6, 15, 0, 133), Parse("30:15:00.10"));
		Assert.Equal("030:15:00.10", Hmsf(Parse("30:15:00.10")));
		// 995 ms rounds to frame 75, so the text shows the next whole second.
		Assert.Equal("000:00:01.00", Hmsf(TimeSpan.FromMilliseconds(995)));
	}

	[Fact]
	public void MalformedTimeTextIsZero()
	{
		Assert.Equal(TimeSpan.Zero, Parse("0:00:01.75"));   // frame 75 is out of range
		Assert.Equal(TimeSpan.Zero, Parse("0:00:01.010"));  // three frame digits
		Assert.Equal(TimeSpan.Zero, Parse("12345"));        // no ':' and '.'
	}

	[Fact]
	public void AddingAMarkNeedsASaveAndDeletingItAgainDoesNot()
	{
		f.Call("Open", TestFiles.WriteWave(Path.Combine(dir, "a.wav"), 44100, 2, 1000, 0));
		Assert.False((bool)f.Call("IsSaveNeeded"));

		f.Call("UserAddMark");
		Assert.True((bool)f.Call("IsSaveNeeded"));

		// Delete works on the selected marker, as after a click on it.
		f.Call("UpdateMarkerSelected", true, 0);
		f.Call("UserDeleteMark");
		Assert.False((bool)f.Call("IsSaveNeeded"));
	}

	[Fact]
	public void AnAutoOpenOrCloseAskedAgainWhileTheFormerWaitsForASaveReturns()
	{
		f.Call("Open", TestFiles.WriteWave(Path.Combine(dir, "a.wav"), 44100, 1, 1000, 0));
		// A save held at its first progress report.
		var release = new ManualResetEvent(false);
		EVTARELPlayer player = f.Field<EVTARELPlayer>("player");
		Assert.True(player.Save(null, new long[] { 500 }, (p, finish) => release.WaitOne()));
		try
		{
			// Each second call stops the waiting worker before it starts its own; the last
			// workers are stopped too, so none opens or closes after the save.
			foreach (string[] names in new[] { new[] { "AutoOpen", "AbortAutoOpen" }, new[] { "AutoClose", "AbortAutoClose" } })
			{
				f.Call(names[0]);
				var again = new Thread(() => { f.Call(names[0]); f.Call(names[1]); });
				again.Start();
				Assert.True(again.Join(10000), names[0]);
			}
		}
		finally
		{
			release.Set();
			while (player.IsSaving()) Thread.Sleep(1);
		}
	}

	[Fact]
	public void AJobsFinishRefreshesTheFileListAlsoWhenTheUserHasClosedItsDialog()
	{
		f.Call("Open", TestFiles.WriteWave(Path.Combine(dir, "a.wav"), 44100, 1, 1000, 0));
		TestFiles.WriteWave(Path.Combine(dir, "a_001.wav"), 44100, 1, 500, 0);
		var dialog = new DDJProgressDlg.ProgressDlg("Divide", null);
		dialog.Dispose();
		typeof(Form1).GetField("prgrsDlg", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(f.Form, dialog);
		typeof(Form1).GetField("progressCallbackOperationType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(f.Form, 0);

		f.Call("ProgressCallbackProc", 100, true);
		Assert.Equal(2, f.Field<System.Data.DataView>("dataViewFileList").Count);
	}

	[Fact]
	public void DivideByMarksCutsAtTheInnerMarksAndGivesEachPieceItsMarksFromItsStart()
	{
		f.Call("Open", TestFiles.WriteWave(Path.Combine(dir, "rec.wav"), 44100, 1, 3000, 0));
		// Marks at the start and the end cut nothing, nor does a deleted mark (-1); the marks
		// need not be in order.
		foreach (long ms in new long[] { 1800, 0, -1, 1000, 3000 })
			f.Call("AddMarkPoint", ms);

		// Returns when the player has written the pieces and closed the progress dialog.
		Assert.True((bool)f.Call("DivideOnMarkPoint"));
		f.Call("CloseFile");

		long[] durations = { 1000, 800, 1200 };
		for (int i = 0; i < 3; i++)
		{
			f.Call("Open", Path.Combine(dir, "rec_00" + (i + 1) + ".wav"));
			Assert.InRange(f.Field<EVTARELPlayer>("player").GetDuration(), durations[i] - 3, durations[i] + 3);
			// Each piece has a mark at its start and its end.
			List<long> loaded = f.Field<List<long>>("markPoint");
			Assert.Equal(2, loaded.Count);
			Assert.InRange(loaded[0], 0, 3);
			Assert.InRange(loaded[1], durations[i] - 3, durations[i] + 3);
			f.Call("CloseFile");
		}
		Assert.False(File.Exists(Path.Combine(dir, "rec_004.wav")));
	}
}
