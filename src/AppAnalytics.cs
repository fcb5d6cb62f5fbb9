using UnityEngine;

/// <summary>
/// Logs the game's analytics events; the analytics service itself is not part of the game.
/// </summary>
public class AppAnalytics : MonoSingleton<AppAnalytics> {

	public void LogVersion (string version) {
		Debug.Log ("AppAnalytics.LogVersion: " + version);
	}

	public void BeginShare (SocialShareBase.ShareTo shareTo, string text) {
		Debug.Log ("AppAnalytics.BeginShare: " + shareTo + " " + text);
	}

	public void ShareFaild (SocialShareBase.ShareTo shareTo) {
		Debug.Log ("AppAnalytics.ShareFaild: " + shareTo);
	}

	public void ShareSuccses (SocialShareBase.ShareTo shareTo) {
		Debug.Log ("AppAnalytics.ShareSuccses: " + shareTo);
	}
}
