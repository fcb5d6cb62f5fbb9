using UnityEngine;

/// <summary>
/// A bullet of the battery or of an enemy's chain. It damages the enemies it touches; a normal
/// bullet goes back to the pool on its first hit, a piercing one flies on.
/// </summary>
public class BulletController : MonoBehaviour {
	public float damage = 1f;
	public int hit;
	public bool isFromBattery;
	public bool isPiercing;
	public GameObject hitGroundParticle;

	/// <summary>
	/// angle is in degrees, counter-clockwise from the right.
	/// </summary>
	public void shoot (int hit, float angle, float speed) {
		this.hit = hit;
		float radian = angle * Mathf.Deg2Rad;
		rigidbody2D.velocity = new Vector2 (Mathf.Cos (radian), Mathf.Sin (radian)) * speed;
	}

	public void makeHitGroundParticles () {
		if (hitGroundParticle) {
			GameObject particle = CFX_SpawnSystem.GetNextObject (hitGroundParticle, true);
			particle.transform.position = transform.position;
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.gameObject.tag == "Enemy" && gameObject.activeSelf) {
			EnemyController enemy = other.gameObject.GetComponent<EnemyController> ();
			if (enemy && !enemy.isDied) {
				enemy.Damage (this);
				if (!isPiercing) {
					GameManager.Instance.poolManager.bulletPool.Despawn (gameObject);
				}
			}
		}
	}
}
