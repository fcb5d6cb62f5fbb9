/*
 * Trigger border that removes whatever enters it, chosen by tag. Bullets go back to the bullet
 * pool, and ground borders first spawn hit-ground particles for them. Enemies go back to the
 * spawner. Drop items are destroyed only when allowed, and without the pool manager bullets and
 * enemies fall back to Destroy.
 */
using UnityEngine;

public class DestroyBorder : MonoBehaviour {
	public GamePoolManager poolManager;
	public bool isGround;
	public bool destoryDropItem = true;

	private BulletPool bulletPool;
	private EnemySpawner enemySpawner;

	void Start () {
		if (poolManager) {
			bulletPool = poolManager.bulletPool;
			enemySpawner = poolManager.enemySpawner;
		}
	}
	
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.tag == "Bullet") {
			if (bulletPool) {
				if (isGround) {
					BulletController ctrl = other.gameObject.GetComponent<BulletController>();
					ctrl.makeHitGroundParticles();
				}
				bulletPool.Despawn(other.gameObject);
			} else {
				Destroy(other.gameObject);
			}
		} else if (other.gameObject.tag == "Enemy") {
			if (enemySpawner) {
				enemySpawner.Despawn(other.gameObject);
			} else {
				Destroy(other.gameObject);
			}
		} else if (other.gameObject.tag == "DropItem" && destoryDropItem) {
			Destroy(other.gameObject);
		}
	}
}
