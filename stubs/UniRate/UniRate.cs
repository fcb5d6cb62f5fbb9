// Stand-in for UniRate: the rate-this-app prompt, shown only when the network is marked
// available (off by default, as these machines have no internet). Not the plug-in's code.
using UnityEngine;

public class UniRate {
	static UniRate instance;
	public static UniRate Instance {
		get { if (instance == null) instance = new UniRate(); return instance; }
	}

	public bool networkAvailable = false;
	public int promptCount;

	public void PromptIfNetworkAvailable() {
		if (!networkAvailable) return;
		promptCount++;
		Debug.Log("UniRate: asking the player to rate the app");
	}
}
