using UnityEngine;

/// <summary>
/// Holds the pools of the play field, so scripts and prefabs reach them through one reference.
/// </summary>
public class GamePoolManager : MonoBehaviour {
	public BulletPool bulletPool;
	public EnemySpawner enemySpawner;
}
