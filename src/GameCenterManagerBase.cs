/*
 * Defines leaderboard and achievement identifiers plus a set of virtual hooks for showing
 * leaderboards, reporting scores and submitting achievements. Every base hook only writes its name
 * and arguments to the Unity console, so behaviour comes from subclasses that override them.
 * Unity's Awake calls init, so an overriding init runs when the component wakes.
 */
using UnityEngine;

public class GameCenterManagerBase : MonoBehaviour {

    /// <summary>
    /// The identifiers are public static and not readonly, so any code can reassign them at
    /// runtime; they are plain strings for the leaderBoardId and achievementId parameters below.
    /// </summary>
    public static string SCORE_LEADERBOARDS_ID = "grp.gong.score.leaderboards";
    public static string MAX_COMBO_LEADERBOARDS_ID = "grp.gong.combo.leaderboards";

	public static string SHARE_WITH_FRIENDS_ACHIEVEMEENT_ID = "grp.gong.achievements.share";
	public static string UNLOCK_DOUBLE_COINS_ACHIEVEMEENT_ID = "grp.gong.achievements.unlock2x";
	
	public static string UPGRADE_ANY_ITEM_TO_MAX_ACHIEVEMEENT_ID = "grp.gong.achievements.upgradeAny";
	public static string UPGRADE_ALL_ITEM_TO_MAX_ACHIEVEMEENT_ID = "grp.gong.achievements.upgradeAll";
	
	/// <summary>
	/// These achievement identifiers reuse GameConstants upgrade names, so each one equals the
	/// matching item or charm name, and renaming a constant there changes the identifier submitted.
	/// </summary>
	public static string UPGRADE_SPECIAL_WAVE_TO_MAX_ACHIEVEMEENT_ID =GameConstants.UPGRADE_ITEM_1_NAME;
	public static string UPGRADE_SCORE2COIN_TO_MAX_ACHIEVEMEENT_ID = GameConstants.UPGRADE_ITEM_2_NAME;
	public static string UPGRADE_COMBO2COIN_TO_MAX_ACHIEVEMEENT_ID = GameConstants.UPGRADE_ITEM_3_NAME;
	public static string UPGRADE_DAMAGE_LEVEL_TO_MAX_ACHIEVEMEENT_ID = GameConstants.UPGRADE_ITEM_4_NAME;
	public static string UPGRADE_BOOSTER_SLOT_TO_MAX_ACHIEVEMEENT_ID = GameConstants.UPGRADE_ITEM_5_NAME;
	public static string UPGRADE_COINRAIN_TIME_TO_MAX_ACHIEVEMEENT_ID = GameConstants.UPGRADE_CHARM_1_NAME;
	public static string UPGRADE_COINRAIN_AMOUNT_TO_MAX_ACHIEVEMEENT_ID = GameConstants.UPGRADE_CHARM_2_NAME;
	public static string UPGRADE_BULLET_PIERCING_TIME_TO_MAX_ACHIEVEMEENT_ID = GameConstants.UPGRADE_CHARM_3_NAME;
	public static string UPGRADE_BIG_BULLET_TIME_TO_MAX_ACHIEVEMEENT_ID = GameConstants.UPGRADE_CHARM_4_NAME;
	public static string UPGRADE_BIG_BULLET_SIZE_TO_MAX_ACHIEVEMEENT_ID = GameConstants.UPGRADE_CHARM_5_NAME;
	public static string UPGRADE_FREE_BULLET_TIME_TO_MAX_ACHIEVEMEENT_ID = GameConstants.UPGRADE_CHARM_6_NAME;
	public static string UPGRADE_MORE_ENEMY_TIME_TO_MAX_ACHIEVEMEENT_ID = GameConstants.UPGRADE_CHARM_7_NAME;
	public static string UPGRADE_SCORE2X_TIME_TO_MAX_ACHIEVEMEENT_ID = GameConstants.UPGRADE_CHARM_8_NAME;
	public static string UPGRADE_GRABBER_SPEED_UP_TO_MAX_ACHIEVEMEENT_ID = GameConstants.UPGRADE_CHARM_9_NAME;
	public static string UPGRADE_GRABBER_TIME_TO_MAX_ACHIEVEMEENT_ID = GameConstants.UPGRADE_CHARM_10_NAME;
	public static string UPGRADE_DIVISION_LEVEL_TO_MAX_ACHIEVEMEENT_ID = GameConstants.UPGRADE_CHARM_11_NAME;
	
	/// <summary>
	/// Because init is virtual, a subclass override runs here without needing its own Awake; a
	/// subclass that declares Awake replaces this call.
	/// </summary>
	void Awake(){
		init();
	}
	
	public virtual void init(){
		Debug.Log("GameCenterManagerBase.init");
	}
	public virtual void showLeaderBoards(){
		Debug.Log("GameCenterManagerBase.showLeaderBoards");
	}
	public virtual void showLeaderBoard(string leaderBoardId){
		Debug.Log("GameCenterManagerBase.showLeaderBoard:" + leaderBoardId);
	}
	/// <summary>
	/// The base version only logs, joining the identifier and score with colons.
	/// </summary>
	public virtual void reportScore(string leaderBoardId, int score){
		Debug.Log("GameCenterManagerBase.reportScore:" + leaderBoardId + ":" + score);
	}
	public virtual void showAchievements(){
		Debug.Log("GameCenterManagerBase.showAchievements");
	}
	public virtual void resetAchievements(){
		Debug.Log("GameCenterManagerBase.resetAchievements");
	}
	/// <summary>
	/// The base version only logs all three arguments; an override decides how percent and
	/// isCompleteNotification are used.
	/// </summary>
	public virtual void submitAchievement(float percent, string achievementId, bool isCompleteNotification){
		Debug.Log("GameCenterManagerBase.submitAchievement: id=" + achievementId + "    percent=" + percent + "  isCompleteNotification=" + isCompleteNotification);
	}
}
