using UnityEngine;

/// <summary>
/// The one object with T: found in the scene, or made when there is none.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour {
	static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<T> ();
				if (_instance == null) {
					_instance = new GameObject (typeof(T).Name).AddComponent<T> ();
				}
			}
			return _instance;
		}
	}
}
