// Stand-in for the Unity engine (UnityEngine): Transform (hierarchy, positions, scales, rotations as Euler angles). Not Unity's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// World position = parent.position + parent.lossyScale * localPosition (componentwise; rotation is not
	/// applied to positions). World rotation = parent Euler angles + local Euler angles.
	/// </summary>
	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value); }
		}

		/// <summary>Keeps the world position.</summary>
		public void SetParent(Transform newParent) {
			if (newParent == parentTransform) {
				return;
			}
			for (Transform t = newParent; t != null; t = t.parentTransform) {
				if (t == this) {
					Debug.LogError("Cannot make " + name + " a child of its own descendant " + newParent.name);
					return;
				}
			}
			Vector3 world = position;
			bool before = gameObject.activeInHierarchy;
			Attach(newParent);
			position = world;
			if (before != gameObject.activeInHierarchy) {
				EngineHost.ActiveChanged(gameObject, !before);
			}
		}

		internal void Attach(Transform newParent) {
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
			}
		}

		public Vector3 position {
			get {
				if (parentTransform == null) {
					return localPosition;
				}
				return parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
			}
			set {
				if (parentTransform == null) {
					localPosition = value;
					return;
				}
				Vector3 s = parentTransform.lossyScale;
				Vector3 d = value - parentTransform.position;
				localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Quaternion rotation {
			get {
				if (parentTransform == null) {
					return localRotation;
				}
				return Quaternion.Euler(parentTransform.rotation.eulerAngles + localRotation.eulerAngles);
			}
			set {
				Vector3 p = parentTransform == null ? Vector3.zero : parentTransform.rotation.eulerAngles;
				localRotation = Quaternion.Euler(value.eulerAngles - p);
			}
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>A path of direct-child names such as "A/B/C"; inactive children are included.</summary>
		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.children) {
					if (c.name == part) {
						next = c;
						break;
					}
				}
				if (next == null) {
					return null;
				}
				t = next;
			}
			return t;
		}

		/// <summary>Over a snapshot of the children, so they may be moved or destroyed meanwhile.</summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
