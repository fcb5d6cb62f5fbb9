// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour and coroutine handles. Not Unity's code.
using System;
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			owner.SendMessage(methodName, value, options);
		}

		/// <summary>
		/// Unity marks its own Component.collider2D and rigidbody2D obsolete as errors, so code
		/// using them does not compile there; this stub instead returns the object's first
		/// Collider2D or Rigidbody2D, or null.
		/// </summary>
		public Collider2D collider2D { get { return owner.collider2D; } }
		public Rigidbody2D rigidbody2D { get { return owner.rigidbody2D; } }
	}

	public class Behaviour : Component {
		internal bool enabledFlag = true;

		/// <summary>A script gets OnEnable/OnDisable when this changes while its object is active.</summary>
		public bool enabled {
			get { return enabledFlag; }
			set {
				if (enabledFlag == value) {
					return;
				}
				enabledFlag = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && !destroyed && owner != null && owner.activeInHierarchy) {
					ScriptCalls.Lifecycle(mb, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		/// <summary>Runs the iterator at once up to its first yield; it then resumes as the host's frames go by.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine co = new Coroutine(this, routine);
			if (destroyed || !owner.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				co.done = true;
				return co;
			}
			EngineHost.coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopAllCoroutines() { EngineHost.StopCoroutines(this); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A running coroutine; yielding it from another coroutine waits for it to finish.</summary>
	public sealed class Coroutine : YieldInstruction {
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal bool done;
		int frameYielded;
		double resumeAt = double.NegativeInfinity;
		Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}

		internal bool Due {
			get {
				if (waitFor != null) {
					return waitFor.done;
				}
				return Time.frameCount > frameYielded && Time.scaledTime >= resumeAt;
			}
		}

		internal void Step() {
			bool more;
			try {
				more = routine.MoveNext();
			} catch (Exception e) {
				EngineHost.ReportException(e);
				more = false;
			}
			if (!more) {
				done = true;
				foreach (Coroutine co in EngineHost.coroutines.ToArray()) {
					if (co.waitFor == this && !co.done && !co.owner.destroyed && co.owner.gameObject.activeInHierarchy) {
						co.Step();
					}
				}
				return;
			}
			object y = routine.Current;
			frameYielded = Time.frameCount;
			resumeAt = double.NegativeInfinity;
			waitFor = null;
			if (y is WaitForSeconds) {
				resumeAt = Time.scaledTime + ((WaitForSeconds)y).seconds;
			} else if (y is Coroutine) {
				waitFor = (Coroutine)y;
			} else if (y is IEnumerator) {
				waitFor = owner.StartCoroutine((IEnumerator)y);
			}
		}
	}
}
