// Stand-in for the Flurry analytics plugin: each event the game logs goes to the host's log as "analytics: <event>".
using UnityEngine;

public class FlurryAgent
{
	private static readonly FlurryAgent mInstance = new FlurryAgent();

	public static FlurryAgent Instance { get { return mInstance; } }

	public void logEvent(string eventId)
	{
		Host.Log("analytics: " + eventId);
	}
}
