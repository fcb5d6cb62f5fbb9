using UnityEngine;

/// <summary>
/// The player's gun. A press on the field that is not on a drop item fires one bullet toward the
/// pressed point. Once no bullet is left to fire or in flight, the round is over.
/// </summary>
public class BatteryController : MonoBehaviour {
	public bool isBulletPiercing;
	public bool isBigBullet;
	public float bulletSpeed = 8f;

	private bool isRoundOver;

	void Update () {
		GameManager gameManager = GameManager.Instance;
		BulletPool bulletPool = gameManager.poolManager.bulletPool;

		if (Input.GetMouseButtonDown (0)) {
			Vector3 target = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			// Drop items take the press for a pickup, see GameSceneController.
			bool onDropItem = Physics2D.OverlapCircle (target, gameManager.gameSceneController.dropItemClickRadius, LayerMask.GetMask ("DropItem"));
			if (!onDropItem && (gameManager.isFreeBullet || gameManager.bulletNumber > 0)) {
				if (!gameManager.isFreeBullet) {
					gameManager.setBulletNumber (gameManager.bulletNumber - 1);
				}
				BulletController bullet = isBulletPiercing ? bulletPool.SpawnPiercingBullet (transform.position, isBigBullet) : bulletPool.SpawnNormalBullet (transform.position, isBigBullet);
				bullet.isFromBattery = true;
				Vector3 direction = target - transform.position;
				bullet.shoot (0, Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg, bulletSpeed);
			}
		}

		bool noBulletLeft = gameManager.bulletNumber == 0 && !gameManager.isFreeBullet && bulletPool.GetSpawnedCount () == 0;
		if (noBulletLeft && !isRoundOver) {
			gameManager.uiController.ShowGameOverPanel ();
		}
		isRoundOver = noBulletLeft;
	}
}
