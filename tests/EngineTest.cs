using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// Base of every test: an empty engine, no Facebook user, and a PlayerPrefs file of its own.
public abstract class EngineTest : IDisposable
{
	protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

	protected EngineTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		EngineHost.Reset();
		FB.HostSignOut();
	}

	// Steps frames while real HTTP to the local server is under way, for at most 5 s of wall time.
	protected static void Until(Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done() && clock.ElapsedMilliseconds < 5000)
		{
			EngineHost.Step(1f / 60f);
			Thread.Sleep(1);
		}
		Assert.True(done(), "not done within 5 s");
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		File.Delete(prefsFile);
	}
}
