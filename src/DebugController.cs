/*
 * Debug hooks that drive other game systems on demand. Each test method spawns one enemy wave
 * shape, using the spawner's own stored definition. The other methods toggle the debug panel, copy
 * slider and toggle values into the spawner and camera shake, spawn an effect item, play the
 * grabber pick-up animation, reset upgrade levels and show the rating prompt. Every method is
 * public and takes no arguments. Most of them do nothing when the component they reference is
 * unassigned.
 */
using UnityEngine;

public class DebugController : MonoBehaviour {
	public UIRoot uiRoot;
	public GamePoolManager poolManager;
	public EnemySpawner enemySpawner;
	public EffetiveItemController effetiveItemPrefab;
	public GrabberController grabber;

	public void testLineEnemy() {
		if (enemySpawner) {
			enemySpawner.SpawnOneLineWave(enemySpawner.oneLineWaveDefine, null);
		}
	}

	public void testTriangleEnemy() {
		if (enemySpawner) {
			enemySpawner.SpawnTriangleWave(enemySpawner.triangleWaveDefine, null);
		}
	}

	/// <summary>
	/// Unlike the other wave tests, the mini wave passes the mini spawn definition's drop items
	/// instead of null.
	/// </summary>
	public void testMiniWave() {
		if (enemySpawner) {
			enemySpawner.SpawnMiniWave(enemySpawner.miniWaveDefine, enemySpawner.miniSpawnDefine.dropItemsDefine);
		}
	}

	public void testObliqueEnemy() {
		if (enemySpawner) {
			enemySpawner.SpawnObliqueWave(enemySpawner.obliqueWaveDefine, null);
		}
	}

	public void testWaveEnemy() {
		if (enemySpawner) {
			enemySpawner.SpawnWaveWave(enemySpawner.waveWaveDefine, null);
		}
	}

	public void ShowDebug() {
		if (uiRoot) {
			// Both children are looked up by name under the UI root on every call, so the panel's
			// active state mirrors the checkbox value.
			UIToggle toggle = uiRoot.transform.Find("ShowDebugCheckBox").gameObject.GetComponent<UIToggle>();
			GameObject obj = uiRoot.transform.Find("DebugPanel").gameObject;
			obj.SetActive(toggle.value);
		}
	}

	public void ChangeSpawnIntervalScale() {
		if (uiRoot && enemySpawner) {
			// The slider is looked up under this object's own transform, not under the UI root,
			// and its value is written straight into the spawner's interval scale.
			UISlider slider = transform.Find("SpawnIntervalScale").gameObject.GetComponent<UISlider>();
			enemySpawner.spawnIntervalScale = slider.value;
		}
	}

	public void EnableCameraShake() {
		if (uiRoot && enemySpawner) {
			UIToggle toggle = transform.Find("EnableCameraShake").gameObject.GetComponent<UIToggle>();
			// Only the main camera's CameraShake is toggled, and nothing happens if that camera
			// has none.
			CameraShake cameraShake = Camera.main.GetComponent<CameraShake>();
			if (cameraShake) {
				cameraShake.enabled = toggle.value;
			}
		}
	}

	public void NewGrabber() {
		GameObject obj = Instantiate(effetiveItemPrefab.gameObject) as GameObject;
		if (obj) {
			Camera uiCamera = GameManager.Instance.uiController.uiCamera;

			// This object's world position goes to screen space through the main camera, then back
			// to world space through the UI camera, so the item appears at the same screen spot on
			// the UI.
			Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
			obj.transform.position = uiCamera.ScreenToWorldPoint(pos);

			pos = obj.transform.localPosition;
			// Zeroing z drops the depth that the screen-to-world conversion adds, keeping the item
			// on the z = 0 plane.
			pos.z = 0.0f;
			obj.transform.localPosition = pos;

			EffetiveItemController ctrl = obj.GetComponent<EffetiveItemController>();
			ctrl.DoReset(effetiveItemPrefab.transform.localScale);
			obj.SetActive(true);
		}
	}

	public void GrabberPickingUpAnim() {
		if (grabber) {
			grabber.PickingUpAnim();
		}
	}

	public void ResetLevel() {
		LevelDatas datas = GameManager.Instance.levelDatas;
		// Clears the coin-double flag and zeroes every listed upgrade level, then syncs level data
		// into game data; the sync comes last so that it sees the zeroed levels.
		GameManager.Instance.gameData.isCoinDouble = false;
		datas.grabberSpeedUp.level = 0;
		datas.grabberTime.level = 0;
		datas.combo.level = 0;
		datas.specialWave.level = 0;
		datas.scoreToCoin.level = 0;
		datas.comboToCoin.level = 0;
		datas.damage.level = 0;
		datas.boosters.level = 0;
		datas.coinRainTime.level = 0;
		datas.coinRainAmount.level = 0;
		datas.bulletPiercingTime.level = 0;
		datas.bigBulletTime.level = 0;
		datas.bigBulletSize.level = 0;
		datas.freeBulletTime.level = 0;
		datas.moreEnemyTime.level = 0;
		datas.score2XTime.level = 0;

		GameManager.Instance.SyncLevelDatasToGameData();
	}

	public void showUniRate() {
		UniRate.Instance.PromptIfNetworkAvailable();
	}
}
