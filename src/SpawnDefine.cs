using UnityEngine;

/// <summary>
/// Bullet define.
/// </summary>
[System.Serializable]
public class BulletDefine
{
		/// <summary>
		/// The fewest and the most bullets a killed enemy bursts into; min should not exceed max.
		/// </summary>
		public int min = 2;
	
		public int max = 10;
	
		public float speed = 4f;
}

/// <summary>
/// Spawn define.
/// </summary>
[System.Serializable]
public class SpawnDefine
{
	public SpawnInterval spawnInterval;
	
	public DropItemDefine dropItemsDefine;
	
	public BulletDefine bulletDefine;
	
	public GameObject[] prefabs;

	/// <summary>
	/// The prefab preload amount.
	/// </summary>
	public int prefabPreloadAmount;
	
	public bool spawnEnabled = true;
	
	/// <summary>
	/// Spawned enemies take this speed and health per spawn group.
	/// </summary>
	public float moveSpeed = 4f;
	
	public int health = 1;
}
