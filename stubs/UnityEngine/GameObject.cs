// Stand-in for the Unity engine (UnityEngine): GameObject (activation, components, SendMessage, tags). Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		readonly Transform ownTransform;

		/// <summary>
		/// Any string can be assigned here, while Unity's tag setter throws for a tag that is not
		/// defined in the project.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept here, while Unity takes only layers 0 to 31 and reports an error for
		/// other values.
		/// </summary>
		public int layer;

		public GameObject(string name) {
			this.name = name;
			ownTransform = new Transform();
			ownTransform.owner = this;
			components.Add(ownTransform);
			EngineHost.objects.Add(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get {
				if (destroyed) {
					return false;
				}
				for (Transform t = ownTransform; t != null; t = t.parent) {
					if (!t.gameObject.active) {
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value) {
			if (active == value) {
				return;
			}
			bool before = activeInHierarchy;
			active = value;
			if (before != activeInHierarchy) {
				EngineHost.ActiveChanged(this, !before);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>On an active object a script gets Awake (and OnEnable when enabled) at once.</summary>
		public Component AddComponent(Type type) {
			Component c = AddRaw(type);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy) {
				EngineHost.Wake(mb);
			}
			return c;
		}

		internal Component AddRaw(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			EngineHost.Register(c);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> list = new List<T>();
			foreach (Component c in components) {
				if (c is T) {
					list.Add((T)(object)c);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>Depth first, this object included; children that are inactive are skipped unless asked for.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list) {
			foreach (Component c in go.components) {
				if (c is T) {
					list.Add((T)(object)c);
				}
			}
			foreach (Transform child in go.transform.children) {
				if (includeInactive || child.gameObject.active) {
					Collect(child.gameObject, includeInactive, list);
				}
			}
		}

		/// <summary>Calls the named method on every script of this object.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) {
					continue;
				}
				if (ScriptCalls.Send(mb, methodName, value)) {
					received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
			}
		}

		/// <summary>
		/// A tag that no object has, or one never defined, gives an empty array here, while Unity
		/// throws for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in EngineHost.objects) {
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy) {
					list.Add(go);
				}
			}
			return list.ToArray();
		}

		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
	}
}
