using System;
using System.IO;
using UnityEngine;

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

	public virtual void Dispose()
	{
		EngineHost.Reset();
		File.Delete(prefsFile);
	}
}
