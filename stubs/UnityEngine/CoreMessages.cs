// Stand-in for Unity's by-name message dispatch (Awake, Update, SendMessage, Invoke...); not the real library.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Finds script methods by name (private and inherited ones too) and calls them, logging what they throw.</summary>
	internal static class Messages
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> all = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<(Type, string, int), MethodInfo> picked = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>Every method of that name, most derived first, overridden ones once.</summary>
		internal static MethodInfo[] All(Type type, string name) {
			MethodInfo[] found;
			if (all.TryGetValue((type, name), out found)) return found;
			var list = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (var m in t.GetMethods(Declared))
					if (m.Name == name && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			found = list.ToArray();
			all[(type, name)] = found;
			return found;
		}

		/// <summary>The overload taking argCount arguments (or more, when the rest are optional).</summary>
		internal static MethodInfo Pick(Type type, string name, int argCount) {
			MethodInfo m;
			if (picked.TryGetValue((type, name, argCount), out m)) return m;
			m = Choose(All(type, name), argCount, null, false);
			picked[(type, name, argCount)] = m;
			return m;
		}

		/// <summary>The one-argument overload fitting this value.</summary>
		internal static MethodInfo PickFor(Type type, string name, object arg) {
			return Choose(All(type, name), 1, arg, true);
		}

		static MethodInfo Choose(MethodInfo[] methods, int argCount, object arg, bool checkArg) {
			foreach (var m in methods) {
				var ps = m.GetParameters();
				if (ps.Length == argCount && (!checkArg || Fits(ps[0].ParameterType, arg))) return m;
			}
			foreach (var m in methods) {
				var ps = m.GetParameters();
				if (ps.Length > argCount && ps[argCount].IsOptional && (!checkArg || Fits(ps[0].ParameterType, arg))) return m;
			}
			return null;
		}

		static bool Fits(Type t, object arg) {
			if (arg == null) return !t.IsValueType || Nullable.GetUnderlyingType(t) != null;
			return t.IsInstanceOfType(arg);
		}

		/// <summary>Calls m; optional parameters not given take their defaults. Exceptions are logged.</summary>
		internal static object Call(object target, MethodInfo m, object[] args) {
			var ps = m.GetParameters();
			if (args.Length < ps.Length) {
				var full = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
					full[i] = i < args.Length ? args[i] : ps[i].HasDefaultValue ? ps[i].DefaultValue : Type.Missing;
				args = full;
			}
			try {
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception ex) {
				Engine.LogException(ex);
				return null;
			}
		}

		static readonly object[] none = new object[0];

		/// <summary>An engine message with no argument; false when the script has none of that name.</summary>
		internal static bool Call(MonoBehaviour mb, string name) {
			var m = Pick(mb.GetType(), name, 0);
			if (m == null) return false;
			Call(mb, m, none);
			return true;
		}

		/// <summary>An engine message with one argument (a parameterless declaration is fine too).</summary>
		internal static bool Call(MonoBehaviour mb, string name, object arg) {
			var m = Pick(mb.GetType(), name, 1);
			if (m != null) { Call(mb, m, new[] { arg }); return true; }
			return Call(mb, name);
		}

		internal static void Send(GameObject go, string name, bool hasArg, object arg, SendMessageOptions options) {
			if (!go.activeInHierarchy) return;   // not sent to inactive objects
			bool received = false;
			foreach (var c in go.components.ToArray()) {
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				var m = hasArg ? PickFor(mb.GetType(), name, arg) ?? Pick(mb.GetType(), name, 0) : Pick(mb.GetType(), name, 0);
				if (m == null) continue;
				received = true;
				// A receiver that is a coroutine runs as one, as the engine does.
				if (Call(mb, m, m.GetParameters().Length > 0 ? new[] { arg } : none) is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Engine.Log("SendMessage " + name + " has no receiver! (" + go.name + ")");
		}
	}
}
