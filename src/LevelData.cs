/*
 * Serializable data only: a level number with value and price entries, two description strings and
 * an achievement id.
 */
using System;

[Serializable]
public class LevelDefine
{
    public float value;
    public int price;
}

[Serializable]
public class LevelData
{
    public int level;
    public LevelDefine[] defines;
    public string upgradeDescription;
	public string maxLevelDescription;
	public string achievementId;
}
