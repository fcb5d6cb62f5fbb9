/*
 * Collectible drop items that check on each physics step whether they rest on the ground or on
 * another item. They can be claimed by a grabber and vanish after their lifetime with a blink.
 * Picking one up marks it taken and shrinks it to nothing. It then messages a receiver with a
 * DropItemPickupInfo, spawns an effect item at the matching UI position, plays a sound and
 * destroys itself. A static search finds the nearest grounded, untaken, unlocked item, skipping
 * time items while slots are full.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Payload sent with the pickup message: the picked item and its configured parameter string.
/// </summary>
public class DropItemPickupInfo
{
	public GameObject item;
	public string messageParam;
}

public class DropItemBase : MonoBehaviour 
{
	public bool isTimeItem = false;
	[HideInInspector] public GameObject lockedByGrabber = null;
	public EffetiveItemController effetiveItemPrefab;
	[HideInInspector] public bool isGrounded = false;
	public GameObject messageReceiver;
	public string messageMethodName;
	public string messageParam;
	public AudioClip pickupSound;
	public float lifeTime = 10.0f;
	public float blankTime = 2.0f;
	private bool pickuped = false;
	private LayerMask isGroundedRaycastLayerMask = Physics2D.DefaultRaycastLayers;
	
	void Awake() {
		// Grounding casts hit only the Ground and DropItem layers, so items can rest on each
		// other.
		isGroundedRaycastLayerMask = LayerMask.GetMask("Ground", "DropItem");
	}

	void Start () {
		DOTween.Init(true, true, LogBehaviour.ErrorsOnly).SetCapacity(300, 20);
	}

	void OnDestroy() {

	}

	/// <summary>
	/// While no grabber holds the item, a circle matching its collider's radius or half box width
	/// is cast 0.05 units down from its bottom edge; it is grounded if any hit belongs to a
	/// collider other than its own.
	/// </summary>
	void FixedUpdate () {
		if (lockedByGrabber == null) {
			Vector2 pos = transform.position;
			pos.y -= gameObject.collider2D.bounds.extents.y;
			
			float checkRadius = 0;
			// if CircleCollider2D
			if (collider2D is CircleCollider2D) {
				CircleCollider2D circle = collider2D as CircleCollider2D;
				checkRadius = circle.radius;
			} else {
				// if BoxCollider2D
				BoxCollider2D box = collider2D as BoxCollider2D;
				checkRadius = box.size.x / 2;
			}
			
			RaycastHit2D[] rayCastHitArray = Physics2D.CircleCastAll(pos, checkRadius, -Vector2.up,
			                                                         0.05f, isGroundedRaycastLayerMask);
			
			// Reset on each step so that an item losing its support stops counting as grounded.
			isGrounded = false;
			foreach (RaycastHit2D rayCastHit in rayCastHitArray) {
				isGrounded = (rayCastHit.collider != collider2D);
				if (isGrounded) {
					break;
				}
			}
		}
	}

	IEnumerator Blink() {
		BlinkGameObject blink = gameObject.GetComponent<BlinkGameObject>();
		blink.Blink(blankTime, 15);
		yield return new WaitForSeconds(blankTime);
		Destroy(gameObject);
	}

	IEnumerator DoDisappear() {
		// With lifeTime 10 and blankTime 2, the item waits 8 seconds, blinks for 2, then is
		// destroyed 10 seconds after Disappear.
		yield return new WaitForSeconds(lifeTime - blankTime);
		StartCoroutine(Blink());
	}

	public void Disappear() {
		StartCoroutine(DoDisappear());
	}

	public bool IsGrounded() {
		return isGrounded;
	}

	public void SetPickuped(bool value = true) {
		pickuped = value;
	}

	public bool CanPickup() {
		return IsGrounded() && !pickuped;
	}

	public void DoPickup() {
		// Marked taken before the tween, so CanPickup and the closest-item search skip it during
		// the 0.2 second shrink; SetUpdate(true) runs the tween regardless of time scale.
		SetPickuped();
		gameObject.transform.DOScale(Vector3.zero, 0.2f)
			.SetEase(Ease.InBack)
				.SetUpdate(true)
				.SetAutoKill(true)
				.OnComplete(OnPick);
	}

	public static DropItemBase findClosestDropItem(GameObject fromObject, DropItemBase defaultDropItem) {
		bool isSlotFull = GameManager.Instance.gameSceneController.IsSlotFull();
		GameObject[] gos = GameObject.FindGameObjectsWithTag("DropItem"); 
		DropItemBase closest = null;
		float distance = Mathf.Infinity;
		// A given default seeds the search, so only a strictly closer eligible item replaces it;
		// squared distances avoid square roots.
		if (defaultDropItem != null) {
			closest = defaultDropItem;
			distance = (fromObject.transform.position - closest.transform.position).sqrMagnitude;
		}
		foreach (GameObject go in gos) { 
			float curDistance = (fromObject.transform.position - go.transform.position).sqrMagnitude; 
			if (curDistance < distance) { 
				DropItemBase ctrl = go.GetComponent<DropItemBase>();
				// Time items are skipped while the game scene reports its slots full.
				if (isSlotFull && ctrl.isTimeItem) {
					continue;
				}
				if (ctrl && ctrl.IsGrounded() && !ctrl.pickuped && !ctrl.lockedByGrabber) {
					distance = curDistance;
					closest = ctrl;
				}
			}
		}

		return closest;
	}

	void OnPick() {
		if (messageReceiver) {
			DropItemPickupInfo info = new DropItemPickupInfo();
			info.item = gameObject;
			info.messageParam = messageParam;
			// DontRequireReceiver lets the send pass silently when the receiver has no method of
			// that name.
			messageReceiver.SendMessage(messageMethodName, info, SendMessageOptions.DontRequireReceiver);
		}
		makeEffetiveItem();
		if (pickupSound) {
			NGUITools.PlaySound(pickupSound);
		}
		Destroy(gameObject);
	}

	void makeEffetiveItem() {
		if (effetiveItemPrefab) {
			GameObject obj = Instantiate(effetiveItemPrefab.gameObject) as GameObject;
			if (obj) {
				Camera uiCamera = GameManager.Instance.uiController.uiCamera;

				// Goes to screen space through the main camera and back through the UI camera,
				// then z is flattened, so the effect appears over the item's on-screen spot.
				Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
				obj.transform.position = uiCamera.ScreenToWorldPoint(pos);
				
				pos = obj.transform.localPosition;
				pos.z = 0.0f;
				obj.transform.localPosition = pos;

				EffetiveItemController ctrl = obj.GetComponent<EffetiveItemController>();
				ctrl.DoReset(effetiveItemPrefab.transform.localScale);
				obj.SetActive(true);
			}
		}
	}
}
