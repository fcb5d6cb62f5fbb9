// Stand-in for HOTween (Holoville.HOTween): linear tweens of a named float property or field,
// found by reflection and advanced each frame by a hidden runner. Not the plug-in's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween {
	public enum UpdateType { Update, TimeScaleIndependentUpdate }

	public class TweenParms {
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal UpdateType updateType = Holoville.HOTween.UpdateType.Update;

		public TweenParms Prop(string propName, object endValue) {
			props.Add(new KeyValuePair<string, object>(propName, endValue));
			return this;
		}

		public TweenParms UpdateType(UpdateType updateType) {
			this.updateType = updateType;
			return this;
		}
	}

	public static class HOTween {
		public static void Init() { }

		/// <summary>
		/// This stub returns nothing and converts each end value to float, so only numeric members
		/// move, and always linearly. HOTween.To returns the tweener and also tweens vectors,
		/// colours and other types.
		/// </summary>
		public static void To(object target, float duration, TweenParms parms) {
			if (target == null || parms == null) return;
			foreach (KeyValuePair<string, object> p in parms.props) {
				PropTween t = new PropTween(target, p.Key, Convert.ToSingle(p.Value), duration, parms.updateType);
				if (t.Valid) HOTweenRunner.Add(t);
			}
		}
	}

	// Hidden object whose Update advances the running property tweens.
	internal class HOTweenRunner : MonoBehaviour {
		static HOTweenRunner instance;
		readonly List<PropTween> running = new List<PropTween>();

		internal static void Add(PropTween t) {
			if (instance == null) instance = new GameObject("[HOTween]").AddComponent<HOTweenRunner>();
			instance.running.Add(t);
		}

		void Update() {
			foreach (PropTween t in running.ToArray())
				if (!t.Step()) running.Remove(t);
		}
	}

	// One float member moving linearly from its value at the first update to the end value.
	internal class PropTween {
		readonly object target;
		readonly PropertyInfo propInfo;
		readonly FieldInfo fieldInfo;
		readonly float to, duration;
		readonly bool unscaled;
		float from, elapsed;
		bool started;

		internal PropTween(object target, string name, float to, float duration, UpdateType type) {
			this.target = target; this.to = to; this.duration = duration;
			unscaled = type == Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			propInfo = target.GetType().GetProperty(name, flags);
			if (propInfo == null) fieldInfo = target.GetType().GetField(name, flags);
			if (propInfo == null && fieldInfo == null) Debug.Log("HOTween: no member " + name + " on " + target.GetType().Name);
		}

		internal bool Valid { get { return propInfo != null || fieldInfo != null; } }

		internal bool Step() {
			UnityEngine.Object unityTarget = target as UnityEngine.Object;
			if (!ReferenceEquals(unityTarget, null) && unityTarget == null) return false;
			if (!started) { started = true; from = Get(); }
			elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
			if (duration <= 0f || elapsed >= duration) { Set(to); return false; }
			Set(from + (to - from) * (elapsed / duration));
			return true;
		}

		float Get() { return Convert.ToSingle(propInfo != null ? propInfo.GetValue(target) : fieldInfo.GetValue(target)); }

		void Set(float v) {
			if (propInfo != null) propInfo.SetValue(target, Convert.ChangeType(v, propInfo.PropertyType));
			else fieldInfo.SetValue(target, Convert.ChangeType(v, fieldInfo.FieldType));
		}
	}
}
