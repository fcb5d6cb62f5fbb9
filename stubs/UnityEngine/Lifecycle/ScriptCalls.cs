// Stand-in for the Unity engine (UnityEngine): calling script methods by name (lifecycle, triggers, SendMessage). Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>Finds methods of any access level on the script's class or its base classes (below MonoBehaviour).</summary>
	internal static class ScriptCalls {
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static MethodInfo[] Find(Type type, string name) {
			MethodInfo[] found;
			if (cache.TryGetValue((type, name), out found)) {
				return found;
			}
			found = Array.Empty<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				List<MethodInfo> list = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(Flags)) {
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) {
						list.Add(m);
					}
				}
				if (list.Count > 0) {
					found = list.ToArray();
					break;
				}
			}
			cache[(type, name)] = found;
			return found;
		}

		/// <summary>A parameterless message such as Awake or Update; an IEnumerator Start runs as a coroutine.</summary>
		internal static void Lifecycle(MonoBehaviour mb, string name) {
			foreach (MethodInfo m in Find(mb.GetType(), name)) {
				if (m.GetParameters().Length == 0) {
					// Any parameterless message that returns an IEnumerator is started as a
					// coroutine here, while Unity reports a script error for a coroutine Update,
					// FixedUpdate or LateUpdate.
					IEnumerator routine = Invoke(m, mb, null) as IEnumerator;
					if (routine != null && !mb.destroyed && mb.owner.activeInHierarchy) {
						mb.StartCoroutine(routine);
					}
					return;
				}
			}
		}

		internal static void Trigger(MonoBehaviour mb, string name, Collider2D other) {
			foreach (MethodInfo m in Find(mb.GetType(), name)) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) {
					Invoke(m, mb, null);
					return;
				}
				if (ps[0].ParameterType.IsAssignableFrom(typeof(Collider2D))) {
					Invoke(m, mb, new object[] { other });
					return;
				}
			}
		}

		/// <summary>True when the script has the method.</summary>
		internal static bool Send(MonoBehaviour mb, string name, object value) {
			MethodInfo[] ms = Find(mb.GetType(), name);
			if (ms.Length == 0) {
				return false;
			}
			MethodInfo pick = null;
			foreach (MethodInfo m in ms) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value)) {
					pick = m;
					break;
				}
				if (ps.Length == 0 && (pick == null || value == null)) {
					pick = m;
				}
			}
			if (pick == null) {
				pick = ms[0];
			}
			Invoke(pick, mb, pick.GetParameters().Length == 1 ? new object[] { value } : null);
			return true;
		}

		static object Invoke(MethodInfo m, MonoBehaviour mb, object[] args) {
			try {
				return m.Invoke(mb, args);
			} catch (TargetInvocationException e) {
				EngineHost.ReportException(e.InnerException ?? e);
			} catch (ArgumentException e) {
				EngineHost.ReportException(e);
			}
			return null;
		}
	}
}
