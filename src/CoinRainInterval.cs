/*
 * A serializable min/max float range, editable in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class CoinRainInterval {
	public float min = 1.0f;
	public float max = 1.5f;
}
