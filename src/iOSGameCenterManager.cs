/*
 * Implements the iOS side of GameCenterManagerBase by forwarding calls to the plugin's static
 * GameCenterManager. init runs its setup once per run, guarded by a static flag. That setup fills
 * the base class's static leaderboard and achievement id strings, registers every achievement id,
 * attaches the dispatcher event handlers and the auth callback, and only then calls
 * GameCenterManager.init. The other public overrides log their arguments and pass them straight
 * through. The private handlers mostly log what Game Center returns; the achievements-loaded
 * handler also calls GameManager.Instance.updateAllAchievements.
 */
using UnityEngine;
using UnionAssets.FLE;

public class iOSGameCenterManager:GameCenterManagerBase
{
	/// <summary>
	/// Static, so one flag is shared by every instance of this class; nothing shown here resets it,
	/// so a second init call on any instance does nothing.
	/// </summary>
	static bool IsInited = false;

	public override void init()
	{
		if(IsInited == false)
		{
			Debug.Log("iOSGameCenterManager.init");
			// These ids are static fields on the base class, so the values assigned here are what
			// any code reading GameCenterManagerBase sees once init has run.
			GameCenterManagerBase.SCORE_LEADERBOARDS_ID = "grp.BulletCrush.score";
			GameCenterManagerBase.MAX_COMBO_LEADERBOARDS_ID = "grp.BulletCrush.MaxCombo";
			GameCenterManagerBase.SHARE_WITH_FRIENDS_ACHIEVEMEENT_ID = "grp.BulletCrush.ShareWithFriends";
			GameCenterManagerBase.UNLOCK_DOUBLE_COINS_ACHIEVEMEENT_ID = "grp.BulletCrush.UnlockDoubleTokens";
			GameCenterManagerBase.UPGRADE_ANY_ITEM_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeAnyItemToMax";
			GameCenterManagerBase.UPGRADE_ALL_ITEM_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeAllItemToMax";
			GameCenterManagerBase.UPGRADE_SPECIAL_WAVE_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeSpecialWaveToMax";
			GameCenterManagerBase.UPGRADE_SCORE2COIN_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeScore2TokenToMax";
			GameCenterManagerBase.UPGRADE_COMBO2COIN_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeCombo2TokenToMax";
			GameCenterManagerBase.UPGRADE_DAMAGE_LEVEL_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeDamageLevelToMax";
			GameCenterManagerBase.UPGRADE_BOOSTER_SLOT_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeBoosterSlotToMax";
			GameCenterManagerBase.UPGRADE_COINRAIN_TIME_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeTokenRainTimeToMax";
			GameCenterManagerBase.UPGRADE_COINRAIN_AMOUNT_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeTokenRainAmountToMax";	
			GameCenterManagerBase.UPGRADE_BULLET_PIERCING_TIME_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeBulletPiercingTimeToMax";
			GameCenterManagerBase.UPGRADE_BIG_BULLET_TIME_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeBigBulletTimeToMax";
			GameCenterManagerBase.UPGRADE_BIG_BULLET_SIZE_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeBigBulletSizeToMax";
			GameCenterManagerBase.UPGRADE_FREE_BULLET_TIME_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeFreeBulletTimeToMax";
			GameCenterManagerBase.UPGRADE_MORE_ENEMY_TIME_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeMoreEnemyTimeToMax";
			GameCenterManagerBase.UPGRADE_SCORE2X_TIME_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeScore2XTimeToMax";
			GameCenterManagerBase.UPGRADE_GRABBER_SPEED_UP_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeGrabberSpeedUpToMax";
			GameCenterManagerBase.UPGRADE_GRABBER_TIME_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeGrabberTimeToMax";
			GameCenterManagerBase.UPGRADE_DIVISION_LEVEL_TO_MAX_ACHIEVEMEENT_ID = "grp.BulletCrush.UpgradeDivisionLevelToMax";

			// Registration reads the ids assigned above, so these calls must stay after the
			// assignments; the two leaderboard ids are not registered.
			GameCenterManager.registerAchievement (SHARE_WITH_FRIENDS_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UNLOCK_DOUBLE_COINS_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_ANY_ITEM_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_ALL_ITEM_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_SPECIAL_WAVE_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_SCORE2COIN_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_COMBO2COIN_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_DAMAGE_LEVEL_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_BOOSTER_SLOT_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_COINRAIN_TIME_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_COINRAIN_AMOUNT_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_BULLET_PIERCING_TIME_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_BIG_BULLET_TIME_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_BIG_BULLET_SIZE_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_FREE_BULLET_TIME_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_MORE_ENEMY_TIME_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_SCORE2X_TIME_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_GRABBER_SPEED_UP_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_GRABBER_TIME_TO_MAX_ACHIEVEMEENT_ID);
			GameCenterManager.registerAchievement (UPGRADE_DIVISION_LEVEL_TO_MAX_ACHIEVEMEENT_ID);

			// Handlers and the auth callback are attached before GameCenterManager.init is called
			// at the end of this block.
			GameCenterManager.dispatcher.addEventListener("game_center_achievements_loaded", OnAchievementsLoaded);
			GameCenterManager.dispatcher.addEventListener("game_center_achievement_progress", OnAchievementProgress);
			GameCenterManager.dispatcher.addEventListener("game_center_achievements_reset", OnAchievementsReset);
			GameCenterManager.dispatcher.addEventListener("game_center_leader_board_score_loaded", OnLeaderBoarScoreLoaded);
	
			// The once-only guard keeps this += from subscribing the handler more than once.
			GameCenterManager.OnAuthFinished += OnAuthFinished;
			
			GameCenterManager.init();
			// The flag is set only after every step above; if any call throws first, it stays
			// false and a later init repeats the whole setup.
			IsInited = true;
		}
	}

	public override void showLeaderBoards()
	{
		Debug.Log("iOSGameCenterManager.showLeaderBoards");
		GameCenterManager.showLeaderBoards();
	}

	public override void showLeaderBoard(string leaderBoardId)
	{
		Debug.Log("iOSGameCenterManager.showLeaderBoard:" + leaderBoardId);
		GameCenterManager.showLeaderBoard(leaderBoardId);
	}

	public override void reportScore(string leaderBoardId, int score)
	{
		Debug.Log("iOSGameCenterManager.reportScore:" + leaderBoardId + ":" + score);
		// The plugin takes the score first and the id second, the reverse of this method's own
		// parameter order.
		GameCenterManager.reportScore(score, leaderBoardId);
	}

	public override void showAchievements()
	{
		Debug.Log("iOSGameCenterManager.showAchievements");
		GameCenterManager.showAchievements();
	}

	public override void resetAchievements()
	{
		Debug.Log("iOSGameCenterManager.resetAchievements");
		GameCenterManager.resetAchievements();
	}

	public override void submitAchievement(float percent, string achievementId, bool isCompleteNotification)
	{
		Debug.Log("iOSGameCenterManager.submitAchievement: id=" + achievementId + "    percent=" + percent + "  isCompleteNotification=" + isCompleteNotification);
		// The percent is passed through unchanged; no range check is made here.
		GameCenterManager.submitAchievement(percent, achievementId, isCompleteNotification);
	}


	private void OnAchievementsLoaded() {
		Debug.Log("Achievemnts was loaded from IOS Game Center");
		
		// This loop only logs each achievement's id and progress before the game-side refresh
		// below.
		foreach(AchievementTemplate tpl in GameCenterManager.achievements) {
			Debug.Log(tpl.id + ":  " + tpl.progress);
		}

		// Control then passes to GameManager.Instance.updateAllAchievements, so its work starts
		// only after the plugin reports that achievements were loaded.
		GameManager.Instance.updateAllAchievements();
	}

	private void OnAchievementsReset() {
		Debug.Log("All  Achievemnts was reseted");
	}

	private void OnAchievementProgress(CEvent e) {
		Debug.Log("OnAchievementProgress");
		// The handler casts e.data to ISN_AcheivmentProgressResult; only a successful result is
		// logged, and a failed one is ignored.
		ISN_AcheivmentProgressResult result = e.data as ISN_AcheivmentProgressResult;
		if(result.IsSucceeded) {
			AchievementTemplate tpl = result.info;
			Debug.Log(tpl.id + ":  " + tpl.progress);
		}
	}

	private void OnLeaderBoarScoreLoaded(CEvent e) {
		// Only a successful load is logged, with the leaderboard id, score and rank; nothing is
		// stored.
		ISN_PlayerScoreLoadedResult result = e.data as ISN_PlayerScoreLoadedResult;
		if(result.IsSucceeded) {
			GCScore score = result.loadedScore;
			Debug.Log("Leader Board: " + score.leaderboardId + 
			          " Score: " + score.score + 
			          "\nRank:" + score.rank);
			
		}
	}

	/// <summary>
	/// Both outcomes only log; on success the player id and alias come from
	/// GameCenterManager.player.
	/// </summary>
	private void OnAuthFinished(ISN_Result res) {
		if(res.IsSucceeded) {
			Debug.Log("Player Authed,  ID: " + GameCenterManager.player.playerId + "\nAlias: " + GameCenterManager.player.alias);
		} else {
			Debug.Log("Game Cneter, Player auntification failed");
		}
	}
}
