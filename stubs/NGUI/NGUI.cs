// Stand-in for NGUI: the widgets, grid, spring, rotation tween, event delegates and sound helper
// the game uses, reduced to their data and plain behaviour. Not the plug-in's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIRoot : MonoBehaviour { }

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UITexture : MonoBehaviour {
	public int width = 100;
	public int height = 100;
}

public class UIToggle : MonoBehaviour {
	public bool value;
}

public class UISlider : MonoBehaviour {
	public float value;
}

// Lays its children out in one row, cellWidth apart, moving them through their SpringPosition.
public class UIGrid : MonoBehaviour {
	public float cellWidth = 100f;

	public void AddChild(Transform t) {
		if (t == null) return;
		t.parent = transform;
		Reposition();
	}

	public bool RemoveChild(Transform t) {
		if (t == null || t.parent != transform) return false;
		t.parent = null;
		Reposition();
		return true;
	}

	void Reposition() {
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			Vector3 pos = new Vector3(i * cellWidth, 0f, child.localPosition.z);
			SpringPosition spring = child.GetComponent<SpringPosition>();
			if (spring != null) {
				spring.target = pos;
				spring.enabled = true;
			} else {
				child.localPosition = pos;
			}
		}
	}
}

// Moves the local position toward target, closing the gap exponentially in unscaled time.
public class SpringPosition : MonoBehaviour {
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update() {
		Vector3 pos = transform.localPosition;
		float k = 1f - (float)Math.Exp(-strength * Time.unscaledDeltaTime);
		pos = pos + (target - pos) * k;
		if ((target - pos).sqrMagnitude < 0.001f * 0.001f) {
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
	}
}

// Swings the local rotation's Euler angles from `from` to `to` and back, duration each way.
public class TweenRotation : MonoBehaviour {
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;
	public float duration = 1f;
	float elapsed;

	void Update() {
		elapsed += Time.deltaTime;
		float f = duration > 0f ? (elapsed / duration) % 2f : 1f;
		if (f > 1f) f = 2f - f;
		Vector3 e = from + (to - from) * f;
		transform.localRotation = Quaternion.Euler(e.x, e.y, e.z);
	}
}

// A method named on a target behaviour, called by reflection.
[Serializable]
public class EventDelegate {
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate() { }

	public EventDelegate(MonoBehaviour target, string methodName) {
		this.target = target;
		this.methodName = methodName;
	}

	public bool Execute() {
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type type = target.GetType(); type != null; type = type.BaseType) {
			MethodInfo method = type.GetMethod(methodName, flags, null, Type.EmptyTypes, null);
			if (method != null) {
				method.Invoke(target, null);
				return true;
			}
		}
		Debug.Log("EventDelegate: no method " + methodName + " on " + target.GetType().Name);
		return false;
	}

	public static void Execute(List<EventDelegate> list) {
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
			if (d != null) d.Execute();
	}
}

public static class NGUITools {
	public static float soundVolume = 1f;
	static GameObject soundObject;

	// Plays the clip once on the listener's AudioSource (the main camera's object, else a made one).
	public static AudioSource PlaySound(AudioClip clip) {
		if (clip == null || soundVolume <= 0.01f) return null;
		GameObject listener;
		Camera cam = Camera.main;
		if (cam != null) {
			listener = cam.gameObject;
		} else {
			if (soundObject == null) soundObject = new GameObject("NGUI Sound");
			listener = soundObject;
		}
		AudioSource source = listener.GetComponent<AudioSource>();
		if (source == null) source = listener.AddComponent<AudioSource>();
		source.PlayOneShot(clip, soundVolume);
		return source;
	}
}
