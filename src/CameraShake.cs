using UnityEngine;

/// <summary>
/// Shakes the camera about its rest position; the shake dies away. A disabled shake adds nothing and
/// does not move the camera.
/// </summary>
public class CameraShake : MonoBehaviour {
	public float shakeScale = 0.01f;
	public float decay = 16f;

	private float shakeValue;
	private Vector3 restPosition;

	void Awake () {
		restPosition = transform.localPosition;
	}

	public void AddShakeVaule (float value) {
		if (enabled) {
			shakeValue += value;
		}
	}

	void Update () {
		if (shakeValue > 0f) {
			shakeValue = Mathf.MoveTowards (shakeValue, 0f, decay * Time.deltaTime);
			Vector3 offset = Random.insideUnitCircle * shakeValue * shakeScale;
			transform.localPosition = restPosition + offset;
		}
	}

	void OnDisable () {
		shakeValue = 0f;
		transform.localPosition = restPosition;
	}
}
