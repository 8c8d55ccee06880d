using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Analytics events. No analytics service is connected, so each event is written to the log.
/// Reached through HBFlurryManager.Instance (the Singleton base).
/// </summary>
public class HBFlurryManager : Singleton<HBFlurryManager>
{
	public void LogEvent(string _eventName, bool _isTimed)
	{
		Debug.Log("Analytics event: " + _eventName + (_isTimed ? " (timed)" : string.Empty));
	}

	public void LogEvent(string _eventName, Dictionary<string, string> _parameters, bool _isTimed)
	{
		string parameters = string.Empty;
		foreach (KeyValuePair<string, string> pair in _parameters)
		{
			parameters += " " + pair.Key + "=" + pair.Value;
		}
		Debug.Log("Analytics event: " + _eventName + (_isTimed ? " (timed)" : string.Empty) + parameters);
	}
}
