// Stand-in for the Unity engine (UnityEngine): Instantiate's copy of a hierarchy and its serialized fields. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	/// <summary>
	/// Copies objects, transforms and components. Scripts get their serialized fields (public and not
	/// [NonSerialized], or non-public with [SerializeField]); references into the copied hierarchy are
	/// remapped to the copies, arrays, lists and [Serializable] plain classes are copied the same way.
	/// </summary>
	internal sealed class Cloner {
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation) {
			if (original == null) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject src = original as GameObject;
			if (src == null && original is Component) {
				src = ((Component)original).gameObject;
			}
			if (src == null) {
				// Other object types throw here, while Unity's Instantiate also copies other Unity
				// objects such as ScriptableObjects.
				throw new ArgumentException("Instantiate supports GameObjects and components, not " + original.GetType().Name);
			}
			Cloner cloner = new Cloner();
			GameObject copy = cloner.CopyObject(src, null);
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(cloner.map)) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					cloner.CopyComponent((Component)pair.Key, (Component)pair.Value);
				}
			}
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = place ? position : src.transform.position;
			copy.transform.localRotation = place ? rotation : src.transform.rotation;
			if (copy.active) {
				EngineHost.ActiveChanged(copy, true);
			}
			return cloner.map[original];
		}

		GameObject CopyObject(GameObject src, Transform parent) {
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.active = src.active;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			go.transform.Attach(parent);
			foreach (Component c in src.components) {
				if (!(c is Transform) && !c.destroyed) {
					map[c] = go.AddRaw(c.GetType());
				}
			}
			foreach (Transform child in src.transform.children) {
				CopyObject(child.gameObject, go.transform);
			}
			return go;
		}

		void CopyComponent(Component src, Component dst) {
			if (src is MonoBehaviour) {
				((Behaviour)dst).enabledFlag = ((Behaviour)src).enabledFlag;
				CopyFields(src, dst, src.GetType(), typeof(MonoBehaviour), true, 0);
			} else {
				CopyFields(src, dst, src.GetType(), typeof(Component), false, 0);
			}
		}

		/// <summary>Fields declared from type down to (excluding) stop; built-in components copy all their fields.</summary>
		void CopyFields(object src, object dst, Type type, Type stop, bool serializedOnly, int depth) {
			for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(Flags)) {
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) {
						continue;
					}
					if (serializedOnly && ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || !IsSerializable(f.FieldType))) {
						continue;
					}
					f.SetValue(dst, CopyValue(f.GetValue(src), depth));
				}
			}
		}

		static bool IsSerializable(Type t) {
			// Every value type counts here, and CopyValue copies a struct whole, while Unity
			// serializes only built-in structs and those marked [Serializable], and then only
			// their serialized fields.
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) {
				return true;
			}
			if (t.IsArray) {
				// Nested collections such as int[][] or List<int[]> pass these checks and are
				// copied, while Unity does not serialize a collection of collections.
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				return IsSerializable(t.GetGenericArguments()[0]);
			}
			return IsPlainSerializable(t);
		}

		static bool IsPlainSerializable(Type t) {
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		object CopyValue(object v, int depth) {
			if (v == null) {
				return null;
			}
			Object uo = v as Object;
			if (!ReferenceEquals(uo, null)) {
				Object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			Type t = v.GetType();
			if (t.IsValueType || t == typeof(string)) {
				return v;
			}
			if (t.IsArray && t.GetArrayRank() == 1) {
				Array a = (Array)v;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) {
					copy.SetValue(CopyValue(a.GetValue(i), depth), i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) {
					copy.Add(CopyValue(e, depth));
				}
				return copy;
			}
			if (IsPlainSerializable(t) && depth < 10) {
				object copy = t.GetConstructor(Flags, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, copy, t, typeof(object), true, depth + 1);
				return copy;
			}
			return v;
		}
	}
}
