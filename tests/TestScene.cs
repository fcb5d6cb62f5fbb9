using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one shared world, and GameManager.Instance a static.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scene on an empty save folder, as a new player's first start.
/// </summary>
public static class TestScene {

	public static GameScene Start (RuntimePlatform platform = RuntimePlatform.Android, Action<string> beforeLoad = null) {
		Application.platform = platform;
		Application.persistentDataPath = Path.Combine (Path.GetTempPath (), "game-tests", Guid.NewGuid ().ToString ());
		if (beforeLoad != null) {
			beforeLoad (Application.persistentDataPath);
		}
		UnityEngine.Random.InitState (7);
		Time.timeScale = 1f;
		EngineHost.SetScreenSize (1080, 1920);
		GameScene scene = GameScene.Build ();
		EngineHost.Frames (2);
		return scene;
	}

	/// <summary>
	/// No script of the game threw while the test ran.
	/// </summary>
	public static void NoErrors () {
		Assert.Empty (EngineHost.Errors);
	}
}
