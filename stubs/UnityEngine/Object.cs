// Stand-in for the Unity engine (UnityEngine): the base Object (null-like after Destroy, Instantiate, Destroy, FindObjectOfType) and attributes. Not Unity's code.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Object {
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>Copies a GameObject (or a component's GameObject) with its hierarchy; see Cloner.</summary>
		public static Object Instantiate(Object original) {
			return Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Cloner.Clone(original, true, position, rotation);
		}

		/// <summary>Takes effect at the end of the current frame.</summary>
		public static void Destroy(Object obj) {
			if (!IsNull(obj)) {
				EngineHost.QueueDestroy(obj);
			}
		}

		/// <summary>A component of type T on a live, active object, or null.</summary>
		public static T FindObjectOfType<T>() where T : Object {
			foreach (GameObject go in EngineHost.objects) {
				if (go.destroyed || !go.activeInHierarchy) {
					continue;
				}
				foreach (Component c in go.components) {
					if (c is T && !c.destroyed) {
						return (T)(object)c;
					}
				}
			}
			return null;
		}

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) {
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other) {
			if (other == null) {
				return destroyed;
			}
			Object o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}

		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
	}
}
