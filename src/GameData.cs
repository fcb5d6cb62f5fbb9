/*
 * Plain serializable data holders with no logic. LevelDatas keeps one LevelData per upgradeable
 * item. VolumeSettings keeps audio fade and volume values. GameData keeps the saved player state,
 * whose int level counters match the LevelDatas fields name for name with a Level suffix added.
 */
using System;

#region Levels

[Serializable]
public class LevelDatas
{
	public LevelData grabberSpeedUp;
	public LevelData grabberTime;
	public LevelData combo;
	public LevelData specialWave;
	public LevelData scoreToCoin;
	public LevelData comboToCoin;
	public LevelData damage;
	public LevelData boosters;
	public LevelData coinRainTime;
	public LevelData coinRainAmount;
	public LevelData bulletPiercingTime;
	public LevelData bigBulletTime;
	public LevelData bigBulletSize;
	public LevelData freeBulletTime;
	public LevelData moreEnemyTime;
	public LevelData score2XTime;
}
#endregion

[Serializable]
public class VolumeSettings
{
	/// <summary>
	/// These initializers give the values a newly constructed instance starts with.
	/// </summary>
	public float fadeDurtion = 2f;
	public float normalVolume = 0.5f;
	public float menuVolume = 0.15f;
}

[Serializable]
public class GameData 
{
	public bool isCoinDouble;
    public int coin;
    public int highestScore;
	public int highestCombo;

	public bool enableMusic = true;
	public bool enableSound = true;

	/// <summary>
	/// Every level counter starts at zero, so a newly created save has no upgrades bought.
	/// </summary>
	public int grabberSpeedUpLevel = 0;
	public int grabberTimeLevel = 0;
	public int comboLevel = 0;
	public int specialWaveLevel = 0;
	public int scoreToCoinLevel = 0;
	public int comboToCoinLevel = 0;
	public int damageLevel = 0;
	public int boostersLevel = 0;
	public int coinRainTimeLevel = 0;
	public int coinRainAmountLevel = 0;
	public int bulletPiercingTimeLevel = 0;
	public int bigBulletTimeLevel = 0;
	public int bigBulletSizeLevel = 0;
	public int freeBulletTimeLevel = 0;
	public int moreEnemyTimeLevel = 0;
	public int score2XTimeLevel = 0;

	/// <summary>
	/// Until it is assigned, this holds DateTime's default, DateTime.MinValue.
	/// </summary>
	public DateTime lastShareDate;
}
