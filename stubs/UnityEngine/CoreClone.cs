// Stand-in for Unity's Object.Instantiate: copies a GameObject tree with its components' field values; not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Clones a GameObject tree: same names, tags, layers, active states, local transforms and
	/// components, whose fields (public and private, base classes too) are copied. References to
	/// objects inside the tree point at their clones; arrays, lists and the game's [Serializable]
	/// classes are copied; other reference values (dictionaries, delegates) keep the clone's own.
	/// Awake/OnEnable run once the whole tree is built.
	/// </summary>
	internal static class Cloner
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		internal static Object Clone(Object original) {
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return original.ShallowCopy();

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Engine.BeginDefer();
			try {
				var root = CopyTree(source, null, map);
				root.name = source.name + "(Clone)";
				root.transform.localPosition = source.transform.position;
				root.transform.localRotation = source.transform.rotation;
				var pairs = new List<KeyValuePair<object, object>>(map);
				foreach (var pair in pairs)
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
			} finally {
				Engine.EndDefer();
			}
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map) {
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			map[src] = go;
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(src.activeSelf);
			var st = src.transform;
			if (st.GetType() != typeof(Transform)) {
				go.AddComponent(st.GetType());
				CopyFields(st, go.transform, map);
			}
			map[st] = go.transform;
			go.transform.localPosition = st.localPosition;
			go.transform.localRotation = st.localRotation;
			go.transform.localScale = st.localScale;
			foreach (var c in src.components.ToArray()) {
				if (c is Transform || c.destroyed) continue;
				var copy = go.AddComponent(c.GetType());
				if (c is Behaviour b) ((Behaviour)copy).enabledField = b.enabledField;
				map[c] = copy;
			}
			foreach (var child in st.children.ToArray()) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static List<FieldInfo> Fields(Type type) {
			List<FieldInfo> list;
			if (fieldCache.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
				list.AddRange(t.GetFields(Declared));
			fieldCache[type] = list;
			return list;
		}

		static bool IsEngineBase(Type t) {
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map) {
			foreach (var f in Fields(src.GetType())) {
				object value;
				if (TryCopy(f.GetValue(src), map, out value)) f.SetValue(dst, value);
			}
		}

		/// <summary>The value for the clone; false when the clone should keep its own (fresh) value.</summary>
		static bool TryCopy(object v, Dictionary<object, object> map, out object copy) {
			copy = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			object mapped;
			if (map.TryGetValue(v, out mapped)) { copy = mapped; return true; }
			if (v is Object) return true;   // outside the tree: same reference
			var t = v.GetType();
			if (v is Array a) {
				if (a.Rank != 1) { copy = a.Clone(); return true; }
				var arr = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = arr;
				for (int i = 0; i < a.Length; i++) {
					object e;
					arr.SetValue(TryCopy(a.GetValue(i), map, out e) ? e : a.GetValue(i), i);
				}
				copy = arr;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var list = (IList)Activator.CreateInstance(t);
				map[v] = list;
				foreach (var item in (IList)v) {
					object e;
					list.Add(TryCopy(item, map, out e) ? e : item);
				}
				copy = list;
				return true;
			}
			if (t.Assembly == typeof(Cloner).Assembly && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)) {
				var obj = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = obj;
				for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (var f in bt.GetFields(Declared)) {
						object e;
						f.SetValue(obj, TryCopy(f.GetValue(v), map, out e) ? e : f.GetValue(v));
					}
				copy = obj;
				return true;
			}
			return false;
		}
	}
}
