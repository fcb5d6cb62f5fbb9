using UnityEngine;
using PathologicalGames;

/// <summary>
/// Bullets pooled in a SpawnPool on the same object, one prefab pool for normal bullets and one for
/// piercing bullets.
/// </summary>
public class BulletPool : MonoBehaviour {
	public GameObject normalBulletPrefab;
	public GameObject piercingBulletPrefab;
	public int prefabPreloadAmount = 20;

	private SpawnPool bulletPool;

	void Awake () {
		bulletPool = GetComponent<SpawnPool> ();
	}

	void Start () {
		AddPrefabPool (normalBulletPrefab);
		AddPrefabPool (piercingBulletPrefab);
	}

	void AddPrefabPool (GameObject prefab) {
		PrefabPool pool = new PrefabPool (prefab.transform);
		pool.preloadAmount = prefabPreloadAmount;
		bulletPool.CreatePrefabPool (pool);
	}

	BulletController SpawnBullet (GameObject prefab, Vector3 position, bool isBig) {
		Transform bullet = bulletPool.Spawn (prefab.transform, position, Quaternion.identity);
		// Big bullets grow by the upgrade's size value; a reused bullet gets its normal scale back.
		bullet.localScale = isBig ? prefab.transform.localScale * GameManager.Instance.GetBigBulletSizeLevelValue () : prefab.transform.localScale;
		BulletController controller = bullet.GetComponent<BulletController> ();
		controller.damage = GameManager.Instance.GetDamageLevelValue ();
		return controller;
	}

	public BulletController SpawnNormalBullet (Vector3 position, bool isBig) {
		return SpawnBullet (normalBulletPrefab, position, isBig);
	}

	public BulletController SpawnPiercingBullet (Vector3 position, bool isBig) {
		return SpawnBullet (piercingBulletPrefab, position, isBig);
	}

	/// <summary>
	/// When the last bullet in flight is gone the chain is over, so the combo starts again.
	/// </summary>
	public void Despawn (GameObject bullet) {
		bullet.rigidbody2D.velocity = Vector2.zero;
		bulletPool.Despawn (bullet.transform);
		if (bulletPool.Count == 0) {
			GameManager.Instance.currentCombo = 0;
			GameManager.Instance.uiController.DoComboChange ();
		}
	}

	public int GetSpawnedCount () {
		return bulletPool.Count;
	}
}
