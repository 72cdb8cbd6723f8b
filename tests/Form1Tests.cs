using System;
using System.IO;
using System.Reflection;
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

	public void Dispose() { Form.Dispose(); }
}

[Collection("Form1")]
public class Form1Tests
{
	readonly Form1Fixture f;
	public Form1Tests(Form1Fixture _f) { f = _f; }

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
	}

	[Fact]
	public void MalformedTimeTextIsZero()
	{
		Assert.Equal(TimeSpan.Zero, Parse("0:00:01.75"));   // frame 75 is out of range
		Assert.Equal(TimeSpan.Zero, Parse("0:00:01.123"));  // three frame digits
		Assert.Equal(TimeSpan.Zero, Parse("12345"));        // no ':' and '.'
	}

	[Fact]
	public void FrameRoundingUpToSeventyFiveCarriesIntoTheSecond()
	{
		// 995 ms rounds to frame 75, so the text shows the next whole second.
		Assert.Equal("000:00:01.00", Hmsf(TimeSpan.FromMilliseconds(995)));
	}

	// A 1 s 16-bit stereo 44.1 kHz WAV of silence, without tags or marks.
	static string MakeWave()
	{
		string path = Path.Combine(Path.GetTempPath(), "form1test_" + Guid.NewGuid().ToString("N") + ".wav");
		int dataLength = 44100 * 4;
		using (BinaryWriter w = new BinaryWriter(File.Create(path)))
		{
			w.Write(new[] { 'R', 'I', 'F', 'F' }); w.Write(36 + dataLength);
			w.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' }); w.Write(16);
			w.Write((short)1); w.Write((short)2); w.Write(44100); w.Write(44100 * 4);
			w.Write((short)4); w.Write((short)16);
			w.Write(new[] { 'd', 'a', 't', 'a' }); w.Write(dataLength);
			w.Write(new byte[dataLength]);
		}
		return path;
	}

	[Fact]
	public void AddingAMarkNeedsASaveAndDeletingItAgainDoesNot()
	{
		string path = MakeWave();
		try
		{
			f.Call("Open", path);
			Assert.False((bool)f.Call("IsSaveNeeded"));

			f.Call("UserAddMark");
			Assert.True((bool)f.Call("IsSaveNeeded"));

			// Delete works on the selected marker, as after a click on it.
			f.Call("UpdateMarkerSelected", true, 0);
			f.Call("UserDeleteMark");
			Assert.False((bool)f.Call("IsSaveNeeded"));
		}
		finally
		{
			File.Delete(path);
		}
	}
}
