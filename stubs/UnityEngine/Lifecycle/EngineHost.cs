// Stand-in for the Unity engine (UnityEngine): the host side (frame loop, activation, destroys, coroutines, script errors). Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Drives the scene for the example program and tests. A frame: advance time, apply pending input, Start,
	/// fixed steps (FixedUpdate, physics, trigger messages), Update, due coroutines, LateUpdate, pending
	/// Destroys, then the mouse down/up flags are cleared.
	/// </summary>
	public static class EngineHost {
		public const float FrameTime = 1f / 60f;

		/// <summary>Exceptions thrown by scripts or coroutines (they are also logged and the frame goes on).</summary>
		public static readonly List<string> Errors = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly HashSet<Object> pendingSet = new HashSet<Object>(ReferenceEqualityComparer.Instance);

		public static void Frame() {
			Time.BeginFrame(FrameTime);
			Input.Apply();
			foreach (MonoBehaviour mb in scripts.ToArray()) {
				if (!mb.started && mb.awoken && mb.enabledFlag && !mb.destroyed && mb.owner.activeInHierarchy) {
					mb.started = true;
					ScriptCalls.Lifecycle(mb, "Start");
				}
			}
			while (Time.TakeFixedStep()) {
				RunAll("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			RunAll("Update");
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) {
					continue;
				}
				if (co.owner.destroyed || !co.owner.owner.activeInHierarchy) {
					co.done = true;
				} else if (co.Due) {
					co.Step();
				}
			}
			coroutines.RemoveAll(c => c.done);
			RunAll("LateUpdate");
			ProcessDestroys();
			Input.EndFrame();
		}

		public static void Frames(int n) {
			for (int i = 0; i < n; i++) {
				Frame();
			}
		}

		/// <summary>Runs frames until that much unscaled time has passed.</summary>
		public static void Seconds(float s) {
			Frames((int)Math.Ceiling(s / FrameTime - 1e-4));
		}

		/// <summary>Mouse button 0 goes down at this screen point, seen during the next Frame.</summary>
		public static void Press(Vector2 screenPoint) { Input.Queue(screenPoint, true); }

		/// <summary>Mouse button 0 goes up at this screen point, seen during the next Frame.</summary>
		public static void Release(Vector2 screenPoint) { Input.Queue(screenPoint, false); }

		public static void SetScreenSize(int width, int height) {
			Screen.width = width;
			Screen.height = height;
		}

		/// <summary>OnApplicationQuit to every script of the active objects.</summary>
		public static void Quit() {
			foreach (MonoBehaviour mb in scripts.ToArray()) {
				if (!mb.destroyed && mb.owner.activeInHierarchy) {
					ScriptCalls.Lifecycle(mb, "OnApplicationQuit");
				}
			}
		}

		/// <summary>Destroys every live object at once and resets the host's state.</summary>
		public static void ClearScene() {
			pendingDestroy.Clear();
			pendingSet.Clear();
			for (int pass = 0; pass < 10; pass++) {
				GameObject[] roots = objects.FindAll(g => !g.destroyed && g.transform.parent == null).ToArray();
				if (roots.Length == 0) {
					break;
				}
				foreach (GameObject root in roots) {
					DestroyNow(root);
				}
			}
			pendingDestroy.Clear();
			pendingSet.Clear();
			coroutines.Clear();
			Physics2D.contacts.Clear();
			Input.Reset();
			Time.timeScale = 1f;
			Time.ResetFixed();
			Purge();
			Errors.Clear();
		}

		static void RunAll(string method) {
			foreach (MonoBehaviour mb in scripts.ToArray()) {
				if (mb.started && mb.enabledFlag && !mb.destroyed && mb.owner.activeInHierarchy) {
					ScriptCalls.Lifecycle(mb, method);
				}
			}
		}

		internal static void Register(Component c) {
			if (c is MonoBehaviour) {
				scripts.Add((MonoBehaviour)c);
			} else if (c is Collider2D) {
				colliders.Add((Collider2D)c);
			} else if (c is Rigidbody2D) {
				bodies.Add((Rigidbody2D)c);
			} else if (c is Camera) {
				cameras.Add((Camera)c);
			}
		}

		internal static void ReportException(Exception e) {
			string text = e.ToString();
			Errors.Add(text);
			Debug.LogError(text);
		}

		/// <summary>Awake once, then OnEnable when enabled and still active.</summary>
		internal static void Wake(MonoBehaviour mb) {
			if (!mb.awoken) {
				mb.awoken = true;
				ScriptCalls.Lifecycle(mb, "Awake");
			}
			if (mb.enabledFlag && !mb.destroyed && mb.owner.activeInHierarchy) {
				ScriptCalls.Lifecycle(mb, "OnEnable");
			}
		}

		/// <summary>Called when root's activeInHierarchy changed; its active descendants changed with it.</summary>
		internal static void ActiveChanged(GameObject root, bool nowActive) {
			List<GameObject> changed = new List<GameObject>();
			CollectActive(root, changed);
			foreach (GameObject go in changed) {
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) {
						continue;
					}
					if (nowActive) {
						if (go.activeInHierarchy) {
							Wake(mb);
						}
					} else {
						if (mb.awoken && mb.enabledFlag) {
							ScriptCalls.Lifecycle(mb, "OnDisable");
						}
						StopCoroutines(mb);
					}
				}
			}
			if (!nowActive) {
				Physics2D.DropInactive();
			}
		}

		static void CollectActive(GameObject go, List<GameObject> list) {
			list.Add(go);
			foreach (Transform child in go.transform.children) {
				if (child.gameObject.active) {
					CollectActive(child.gameObject, list);
				}
			}
		}

		static void CollectAll(GameObject go, List<GameObject> list) {
			list.Add(go);
			foreach (Transform child in go.transform.children) {
				CollectAll(child.gameObject, list);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb) {
			foreach (Coroutine co in coroutines) {
				if (ReferenceEquals(co.owner, mb)) {
					co.done = true;
				}
			}
		}

		internal static void QueueDestroy(Object o) {
			if (pendingSet.Add(o)) {
				pendingDestroy.Add(o);
			}
		}

		static void ProcessDestroys() {
			for (int pass = 0; pass < 100 && pendingDestroy.Count > 0; pass++) {
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				pendingSet.Clear();
				foreach (Object o in batch) {
					DestroyNow(o);
				}
			}
			Purge();
		}

		/// <summary>OnDisable (enabled and active scripts), then OnDestroy (awoken scripts), then gone.</summary>
		static void DestroyNow(Object o) {
			if (o.destroyed) {
				return;
			}
			if (o is Transform) {
				Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
				return;
			}
			GameObject go = o as GameObject;
			List<GameObject> all = new List<GameObject>();
			List<Component> comps = new List<Component>();
			if (go != null) {
				CollectAll(go, all);
				all.ForEach(g => comps.AddRange(g.components));
			} else if (o is Component) {
				comps.Add((Component)o);
			}
			List<MonoBehaviour> mbs = comps.FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour)c);
			foreach (MonoBehaviour mb in mbs) {
				if (mb.awoken && mb.enabledFlag && !mb.destroyed && mb.owner.activeInHierarchy) {
					ScriptCalls.Lifecycle(mb, "OnDisable");
				}
			}
			foreach (MonoBehaviour mb in mbs) {
				if (mb.awoken && !mb.destroyed) {
					ScriptCalls.Lifecycle(mb, "OnDestroy");
				}
			}
			if (go != null) {
				go.transform.Attach(null);
			} else if (o is Component) {
				((Component)o).owner.components.Remove((Component)o);
			}
			o.destroyed = true;
			all.ForEach(g => g.destroyed = true);
			comps.ForEach(c => c.destroyed = true);
			mbs.ForEach(StopCoroutines);
		}

		static void Purge() {
			objects.RemoveAll(x => x.destroyed);
			scripts.RemoveAll(x => x.destroyed);
			colliders.RemoveAll(x => x.destroyed);
			bodies.RemoveAll(x => x.destroyed);
			cameras.RemoveAll(x => x.destroyed);
		}
	}
}
