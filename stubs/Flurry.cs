// Stand-in for the Flurry analytics plug-in: session starts and ends are printed.
using UnityEngine;

public class FlurryAgent {
	public static readonly FlurryAgent Instance = new FlurryAgent();

	public void onStartSession (string apiKey) { Debug.Log("Flurry session started"); }
	public void onEndSession () { Debug.Log("Flurry session ended"); }
}
