// Stand-in for iOS Native's Game Center part and its event dispatcher (UnionAssets.FLE): a local
// Game Center keeping achievements and best scores in memory and answering through the same
// events and results. Not the plug-in's code.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;

namespace UnionAssets.FLE {
	public delegate void EventHandlerFunction();
	public delegate void DataEventHandlerFunction(CEvent e);

	public class CEvent {
		public string name;
		public object data;

		public CEvent(string name, object data) {
			this.name = name;
			this.data = data;
		}
	}

	public class EventDispatcher {
		readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

		public void addEventListener(string eventName, EventHandlerFunction handler) { Add(eventName, handler); }
		public void addEventListener(string eventName, DataEventHandlerFunction handler) { Add(eventName, handler); }

		void Add(string eventName, Delegate handler) {
			List<Delegate> list;
			if (!listeners.TryGetValue(eventName, out list)) listeners[eventName] = list = new List<Delegate>();
			list.Add(handler);
		}

		// Calls the listeners of that event; those on destroyed objects are dropped.
		public void dispatch(string eventName, object data = null) {
			List<Delegate> list;
			if (!listeners.TryGetValue(eventName, out list)) return;
			list.RemoveAll(GameCenterManager.IsDead);
			foreach (Delegate d in list.ToArray()) {
				EventHandlerFunction plain = d as EventHandlerFunction;
				if (plain != null) plain();
				else ((DataEventHandlerFunction)d)(new CEvent(eventName, data));
			}
		}
	}
}

public class ISN_Result {
	readonly bool succeeded;

	public ISN_Result(bool success) { succeeded = success; }

	public bool IsSucceeded { get { return succeeded; } }
}

public class ISN_AcheivmentProgressResult : ISN_Result {
	public AchievementTemplate info;

	public ISN_AcheivmentProgressResult(AchievementTemplate info) : base(true) { this.info = info; }
}

public class ISN_PlayerScoreLoadedResult : ISN_Result {
	public GCScore loadedScore;

	public ISN_PlayerScoreLoadedResult(GCScore loadedScore) : base(true) { this.loadedScore = loadedScore; }
}

public class GCScore {
	public string leaderboardId;
	public long score;
	public int rank;
}

public class AchievementTemplate {
	public string id;
	public float progress;
}

public class GameCenterPlayerTemplate {
	public string playerId;
	public string alias;
}

public class GameCenterManager {
	public static List<AchievementTemplate> achievements = new List<AchievementTemplate>();
	public static GameCenterPlayerTemplate player;
	public static EventDispatcher dispatcher = new EventDispatcher();
	public static event Action<ISN_Result> OnAuthFinished;
	static readonly Dictionary<string, int> bestScores = new Dictionary<string, int>();
	static Runner runner;

	// Best score per leaderboard id.
	public static Dictionary<string, int> scores { get { return bestScores; } }

	class Runner : MonoBehaviour { }

	public static void registerAchievement(string achievementId) {
		if (Find(achievementId) == null) achievements.Add(new AchievementTemplate { id = achievementId });
	}

	// The local player signs in one frame later, as the native callback would arrive.
	public static void init() {
		if (runner == null) runner = new GameObject("[GameCenter]").AddComponent<Runner>();
		runner.StartCoroutine(Authenticate());
	}

	static IEnumerator Authenticate() {
		yield return null;
		player = new GameCenterPlayerTemplate { playerId = "G:local", alias = "Local Player" };
		if (OnAuthFinished != null) {
			foreach (Delegate d in OnAuthFinished.GetInvocationList())
				if (IsDead(d)) OnAuthFinished -= (Action<ISN_Result>)d;
		}
		if (OnAuthFinished != null) OnAuthFinished(new ISN_Result(true));
		dispatcher.dispatch("game_center_achievements_loaded");
	}

	public static void submitAchievement(float percent, string achievementId, bool isCompleteNotification) {
		AchievementTemplate tpl = Find(achievementId);
		if (tpl == null) {
			tpl = new AchievementTemplate { id = achievementId };
			achievements.Add(tpl);
		}
		tpl.progress = percent;
		dispatcher.dispatch("game_center_achievement_progress", new ISN_AcheivmentProgressResult(tpl));
	}

	public static void reportScore(int score, string leaderboardId) {
		int best;
		if (!bestScores.TryGetValue(leaderboardId, out best) || score > best) bestScores[leaderboardId] = score;
	}

	public static void resetAchievements() {
		foreach (AchievementTemplate tpl in achievements) tpl.progress = 0f;
		dispatcher.dispatch("game_center_achievements_reset");
	}

	public static void showLeaderBoards() {
		Debug.Log("Game Center leaderboards: " + bestScores.Count);
		foreach (KeyValuePair<string, int> kv in bestScores) Debug.Log(kv.Key + ": " + kv.Value);
	}

	public static void showLeaderBoard(string leaderboardId) {
		int best;
		Debug.Log("Game Center leaderboard " + leaderboardId + ": " + (bestScores.TryGetValue(leaderboardId, out best) ? best.ToString() : "no score"));
	}

	public static void showAchievements() {
		Debug.Log("Game Center achievements: " + achievements.Count);
		foreach (AchievementTemplate tpl in achievements) Debug.Log(tpl.id + ": " + tpl.progress);
	}

	static AchievementTemplate Find(string achievementId) {
		return achievements.Find(a => a.id == achievementId);
	}

	// A handler whose target is a destroyed UnityEngine object is no longer called.
	internal static bool IsDead(Delegate d) {
		UnityEngine.Object o = d.Target as UnityEngine.Object;
		return !ReferenceEquals(o, null) && o == null;
	}
}
