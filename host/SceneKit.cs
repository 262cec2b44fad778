using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// What a scene file would hold: the builders create the game's own components, then Finish fills
/// every inspector reference the code reads with a blank placeholder (arrays sized by Sizes) and
/// activates the objects, so Awake runs after the references are set, as in the engine.
/// </summary>
public static class SceneKit
{
	static readonly List<GameObject> pending = new List<GameObject>();
	/// <summary>"Type.field" → array length; other arrays get DefaultSize.</summary>
	public static readonly Dictionary<string, int> Sizes = new Dictionary<string, int>();
	public const int DefaultSize = 8;
	/// <summary>"Type.field" that Finish leaves as the builder set it (the code fills it itself).</summary>
	public static readonly HashSet<string> Leave = new HashSet<string>();

	/// <summary>A new inactive object holding the components; active once Finish runs.</summary>
	public static GameObject Obj(string name, Transform parent, params Type[] types)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (var t in types) go.AddComponent(t);
		pending.Add(go);
		return go;
	}

	/// <summary>A child object of parent holding the components, made at once (inside a prefab, or art the code reaches).</summary>
	public static GameObject Child(Transform parent, string name, params Type[] types)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		foreach (var t in types) go.AddComponent(t);
		return go;
	}

	/// <summary>A button (Button, GameButton or RaterButton) under parent calling method on control when tapped; the call
	/// step taps it, and a hidden one does nothing. Not shown: the scene holds it off until the code shows it.</summary>
	public static T Tap<T>(string name, Transform parent, MonoBehaviour control, string method, bool shown = true) where T : Component
	{
		return Wire((shown ? Obj(name, parent, typeof(T)) : Hidden(name, parent, typeof(T))).GetComponent<T>(), control, method);
	}

	/// <summary>Makes the button b (Button, GameButton or RaterButton) call method on control when tapped.</summary>
	public static T Wire<T>(T b, MonoBehaviour control, string method) where T : Component
	{
		typeof(T).GetField("control").SetValue(b, control);
		typeof(T).GetField("methodName").SetValue(b, method);
		return b;
	}

	/// <summary>The static captions under parent, one a text id: text meshes that TextController texts and
	/// FontController fonts in the current language, again on a language change.</summary>
	public static void Captions(Transform parent, params TextsData.textId[] ids)
	{
		foreach (var id in ids)
			Child(parent, id.ToString(), typeof(MeshRenderer), typeof(TextMesh), typeof(FontController), typeof(TextController)).GetComponent<TextController>().id = id;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Obj(name, parent, typeof(T)).GetComponent<T>();
	}

	static readonly HashSet<GameObject> hidden = new HashSet<GameObject>();

	/// <summary>As Obj, but the scene holds it inactive: Finish fills it and leaves it off (a window or popup
	/// the code opens with SetActive(true)).</summary>
	public static GameObject Hidden(string name, Transform parent, params Type[] types)
	{
		var go = Obj(name, parent, types);
		hidden.Add(go);
		return go;
	}

	/// <summary>The component of that type on an object built for this scene so far (another partial builder's).</summary>
	public static T Pending<T>() where T : Component
	{
		return FindPending(typeof(T)) as T;
	}

	/// <summary>A prefab (template for Instantiate or Resources.Load): build makes it with new GameObject and
	/// AddComponent; its references are then filled as Finish does.</summary>
	public static GameObject Prefab(Func<GameObject> build)
	{
		return Engine.MakePrefab(() =>
		{
			var go = build();
			foreach (var c in go.GetComponentsInChildren<MonoBehaviour>(true))
				Fill(c, 0);
			return go;
		});
	}

	/// <summary>Fills the references of every pending object, then activates them in order.</summary>
	public static void Finish()
	{
		var list = new List<GameObject>(pending);
		foreach (var go in list)
			foreach (var c in go.GetComponents<MonoBehaviour>())
				Fill(c, 0);
		pending.Clear();
		foreach (var go in list)
			if (!hidden.Remove(go) && (go.transform.parent == null || go.transform.parent.gameObject.activeSelf || list.Contains(go.transform.parent.gameObject)))
				go.SetActive(true);
	}

	static bool IsGameType(Type t)
	{
		return t.Namespace == null || !t.Namespace.StartsWith("UnityEngine");
	}

	static void Fill(Component c, int depth)
	{
		for (var type = c.GetType(); type != null && IsGameType(type) && type != typeof(MonoBehaviour); type = type.BaseType)
			foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || Leave.Contains(type.Name + "." + f.Name)) continue;
				var ft = f.FieldType;
				var value = f.GetValue(c);
				if (ft == typeof(string)) { if (value == null) f.SetValue(c, ""); continue; }
				if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
				{
					var arr = value as Array;
					if (arr == null || arr.Length == 0)
					{
						int n;
						if (!Sizes.TryGetValue(type.Name + "." + f.Name, out n)) n = DefaultSize;
						arr = Array.CreateInstance(ft.GetElementType(), n);
						f.SetValue(c, arr);
					}
					for (int i = 0; i < arr.Length; i++)
						if (arr.GetValue(i) as Object == null) arr.SetValue(Placeholder(ft.GetElementType(), f.Name + i, c, depth), i);
					continue;
				}
				if (ft.IsArray && value == null) { f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0)); continue; }
				if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && value == null) { f.SetValue(c, Activator.CreateInstance(ft)); continue; }
				if (typeof(Object).IsAssignableFrom(ft) && value as Object == null)
					f.SetValue(c, Placeholder(ft, f.Name, c, depth));
			}
	}

	static Object Placeholder(Type t, string name, Component owner, int depth)
	{
		if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
			return t.IsAbstract ? null : (Object)Activator.CreateInstance(t);
		if (IsGameType(t))
		{
			var live = Object.FindObjectOfType(t) as Component ?? FindPending(t);
			if (live != null) return live;
		}
		if (depth > 3) return null;
		var go = new GameObject(name);
		go.transform.SetParent(Refs(owner), false);
		if (t == typeof(GameObject)) return go;
		if (t == typeof(Transform)) return go.transform;
		var ct = t == typeof(Renderer) ? typeof(MeshRenderer) : t == typeof(Collider) ? typeof(BoxCollider) : t;
		if (ct.IsAbstract) return null;
		if (ct == typeof(TextMesh)) go.AddComponent<MeshRenderer>();
		var comp = go.GetComponent(ct) ?? go.AddComponent(ct);
		if (comp is MonoBehaviour) Fill(comp, depth + 1);
		return comp;
	}

	static Component FindPending(Type t)
	{
		foreach (var go in pending)
		{
			var c = go.GetComponent(t);
			if (c != null) return c;
		}
		return null;
	}

	/// <summary>Placeholders hang under one hidden child, so they live and die with their owner.</summary>
	static Transform Refs(Component owner)
	{
		var t = owner.transform.Find("_refs");
		if (t == null)
		{
			t = new GameObject("_refs").transform;
			t.SetParent(owner.transform, false);
		}
		return t;
	}
}
