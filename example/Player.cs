using UnityEngine;

/// <summary>
/// A scripted player: presses and releases the mouse at points of the field, as a finger would.
/// </summary>
public static class Player {

	public static void Press (Vector3 worldPoint) {
		EngineHost.Press (Camera.main.WorldToScreenPoint (worldPoint));
		EngineHost.Frame ();
	}

	public static void Release (Vector3 worldPoint) {
		EngineHost.Release (Camera.main.WorldToScreenPoint (worldPoint));
		EngineHost.Frame ();
	}

	public static void Tap (Vector3 worldPoint) {
		Press (worldPoint);
		Release (worldPoint);
	}

	/// <summary>
	/// Aims at where the enemy will be when a bullet from the battery reaches it.
	/// </summary>
	public static void ShootAt (GameScene scene, EnemyController enemy) {
		Vector3 from = scene.gameManager.battery.transform.position;
		Vector3 target = enemy.transform.position;
		float time = (target - from).magnitude / scene.gameManager.battery.bulletSpeed;
		Tap (target + (Vector3)enemy.rigidbody2D.velocity * time);
	}

	/// <summary>
	/// The live enemy in view that is nearest the field's middle, or null.
	/// </summary>
	public static EnemyController VisibleEnemy () {
		EnemyController found = null;
		foreach (GameObject go in GameObject.FindGameObjectsWithTag ("Enemy")) {
			EnemyController enemy = go.GetComponent<EnemyController> ();
			float x = Mathf.Abs (go.transform.position.x);
			if (!enemy.isDied && x < 2.2f && (found == null || x < Mathf.Abs (found.transform.position.x))) {
				found = enemy;
			}
		}
		return found;
	}

	/// <summary>
	/// A drop item lying on the ground, or null.
	/// </summary>
	public static DropItemBase GroundedItem (string name) {
		foreach (GameObject go in GameObject.FindGameObjectsWithTag ("DropItem")) {
			DropItemBase item = go.GetComponent<DropItemBase> ();
			if (go.name == name + "(Clone)" && item.CanPickup () && go.transform.position.y < -3.5f && Mathf.Abs (go.transform.position.x) < 2.6f) {
				return item;
			}
		}
		return null;
	}
}
