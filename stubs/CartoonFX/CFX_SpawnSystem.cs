// Stand-in for Cartoon FX's CFX_SpawnSystem: pooled copies of effect prefabs, reusing inactive
// ones and instantiating more when all are busy. Not the plug-in's code.
using System.Collections.Generic;
using UnityEngine;

public class CFX_SpawnSystem : MonoBehaviour {
	static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	public static GameObject GetNextObject(GameObject sourceObj, bool activateObject = true) {
		List<GameObject> pool;
		if (!pools.TryGetValue(sourceObj, out pool)) {
			foreach (GameObject key in new List<GameObject>(pools.Keys))
				if (key == null) pools.Remove(key);
			pool = new List<GameObject>();
			pools[sourceObj] = pool;
		}
		pool.RemoveAll(g => g == null);
		GameObject obj = pool.Find(g => !g.activeSelf);
		if (obj == null) {
			obj = (GameObject)Object.Instantiate(sourceObj);
			pool.Add(obj);
		}
		obj.SetActive(activateObject);
		return obj;
	}
}
