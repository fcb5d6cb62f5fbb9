using UnityEngine;
using DG.Tweening;

/// <summary>
/// Payload sent with OnEffetiveItemMessqage so the receiver knows which icon and which message.
/// </summary>
public class EffetiveItemInfo {
		public EffetiveItemController item;
		public string messageParam;
}

/// <summary>
/// Effetive item controller.
/// </summary>
public class EffetiveItemController : MonoBehaviour {
	/// <summary>
	/// The effective item grid.
	/// </summary>
	public UIGrid effectiveItemGrid;

	/// <summary>
	/// The life time.
	/// </summary>
	public float lifeTime = 0f;

	public GameObject messageReceiver;
	public string beginMessage;
	public string endMessage;

	/// <summary>
	/// The remaining time.
	/// </summary>
	private float remainingTime;

	/// <summary>
	/// The slider.
	/// </summary>
	private UISlider slider;

	private bool messageSent = false;

	/// <summary>
	/// The data.
	/// </summary>
	[HideInInspector]
	public Object data;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
	}

	/// <summary>
	/// Restarts the countdown to the new time and refreshes the bar at once.
	/// </summary>
	public void SetLifeTime(float time) {
		lifeTime = time;
		remainingTime = lifeTime;
		UpdateSlider (slider);
	}

	/// <summary>
	/// Dos the reset.
	/// </summary>
	/// <param name="scale">Scale.</param>
	public void DoReset (Vector3 scale)
	{
		messageSent = false;

		remainingTime = lifeTime;

		if(messageReceiver) {
			EffetiveItemInfo info = new EffetiveItemInfo();
			info.item = this;
			info.messageParam = beginMessage;
			// RequireReceiver makes Unity log an error if the receiver lacks the handler; the end
			// message does not require one.
			messageReceiver.SendMessage("OnEffetiveItemMessqage", info, SendMessageOptions.RequireReceiver);
		}

		if (effectiveItemGrid) {
			effectiveItemGrid.AddChild (transform);
			transform.localScale = scale;

			// Re-enables every child's SpringPosition so grid cells move to their new slots; each
			// child must have one.
			FixUIGridBug();
		}

		slider = GetComponentInChildren<UISlider> ();
		UpdateSlider (slider);
	}

	/// <summary>
	///  No panel container cell pos Respond problem , fix it.
	/// </summary>
	void FixUIGridBug() {
		for (int i = 0; i < effectiveItemGrid.transform.childCount; i++) {
			Transform item = effectiveItemGrid.transform.GetChild(i);
			SpringPosition springPos = item.GetComponent<SpringPosition>();
			if(!springPos.enabled) {
				springPos.enabled = true;
			}
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		remainingTime -= Time.deltaTime;

		if (remainingTime <= 0f) {

			// The end message and shrink-destroy run only once, though Update keeps running during
			// the 0.1 second tween.
			if(!messageSent) {
				messageSent = true;

				remainingTime = 0f;
				if(messageReceiver) {
					EffetiveItemInfo info = new EffetiveItemInfo();
					info.item = this;
					info.messageParam = endMessage;
					messageReceiver.SendMessage("OnEffetiveItemMessqage", info, SendMessageOptions.DontRequireReceiver);
				}
				
				gameObject.transform.DOScale(Vector3.zero, 0.1f).SetEase(Ease.InOutBack).OnComplete(delegate() {
					Destroy(gameObject);
				});
			}
		}

		UpdateSlider (slider);
	}

	/// <summary>
	/// Updates the slider.
	/// </summary>
	/// <param name="slider">Slider.</param>
	void UpdateSlider (UISlider slider)
	{
		if (slider) {
			// Fill grows from 0 to 1 as time runs out; a lifeTime of 0 divides by zero.
			float value = 1f - remainingTime / lifeTime;
			slider.value = value;
		}
	}

	void OnDestroy() {
		// Removing from the grid on destroy lets the remaining icons close the gap.
		if(effectiveItemGrid) {
			effectiveItemGrid.RemoveChild(transform);

			FixUIGridBug();
		}
	}
}
