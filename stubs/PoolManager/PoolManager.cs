// Stand-in for PoolManager (PathologicalGames): a SpawnPool that preloads, reuses and despawns
// inactive instances of its prefabs, kept as children of the pool. Not the plug-in's code.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
	public class PrefabPool {
		public Transform prefab;
		public int preloadAmount;
		/// <summary>
		/// Stored but never read in this stub, whereas PoolManager's limitFIFO makes a full,
		/// limited pool reuse its oldest spawned instance.
		/// </summary>
		public bool limitFIFO;
		internal readonly List<Transform> instances = new List<Transform>();

		public PrefabPool(Transform prefab) {
			this.prefab = prefab;
		}
	}

	public class SpawnPool : MonoBehaviour {
		public Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();
		readonly List<Transform> spawned = new List<Transform>();

		public int Count {
			get { Prune(); return spawned.Count; }
		}

		public Transform this[int index] {
			get { Prune(); return spawned[index]; }
		}

		public void CreatePrefabPool(PrefabPool pool) {
			prefabPools[pool.prefab.gameObject.name] = pool;
			for (int i = 0; i < pool.preloadAmount; i++) {
				Transform t = Make(pool);
				t.gameObject.SetActive(false);
			}
		}

		public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation) {
			PrefabPool pool;
			if (!prefabPools.TryGetValue(prefab.gameObject.name, out pool)) {
				pool = new PrefabPool(prefab);
				CreatePrefabPool(pool);
			}
			pool.instances.RemoveAll(t => t == null);
			Transform inst = pool.instances.Find(t => !t.gameObject.activeSelf && !spawned.Contains(t));
			if (inst == null) inst = Make(pool);
			inst.parent = transform;
			inst.position = position;
			inst.rotation = rotation;
			inst.gameObject.SetActive(true);
			spawned.Add(inst);
			return inst;
		}

		// Deactivates a spawned instance so a later Spawn can reuse it.
		public void Despawn(Transform instance) {
			if (instance == null || !spawned.Remove(instance)) return;
			instance.gameObject.SetActive(false);
		}

		Transform Make(PrefabPool pool) {
			GameObject go = (GameObject)Object.Instantiate(pool.prefab.gameObject);
			go.transform.parent = transform;
			pool.instances.Add(go.transform);
			return go.transform;
		}

		void Prune() {
			spawned.RemoveAll(t => t == null);
		}
	}
}
