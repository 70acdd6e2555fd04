// Stand-in for the Flurry analytics plug-in: sessions and events are logged.
using UnityEngine;

public class FlurryPlugin
{
	public static readonly FlurryPlugin instance = new FlurryPlugin();

	public void StartSession(string apiKey)
	{
		Debug.Log("[flurry] session " + apiKey);
	}

	public void LogEvent(string name)
	{
		Debug.Log("[flurry] " + name);
	}

	public void LogEvent(string name, string key, string value)
	{
		Debug.Log("[flurry] " + name + " " + key + "=" + value);
	}
}
