// Stand-in for UnityEngine.GameObject (components, active state, tags, finding, messages); not the real library.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;      // a prefab/template: not in the scene, gets no messages
		internal bool keepOnLoad;   // DontDestroyOnLoad
		bool active = true;

		/// <summary>
		/// Any string can be set as the tag here, while Unity throws when the tag is not defined in
		/// its tag manager.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept as the layer here, while Unity rejects a layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			this.name = name;
			isAsset = Engine.assetDepth > 0;
			var tr = new Transform();
			tr.go = this;
			components.Add(tr);
			if (!isAsset) Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get {
				if (destroyed || !active) return false;
				var p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		/// <summary>Sends OnEnable/OnDisable (and a first Awake) down the hierarchy whose state changes.</summary>
		public void SetActive(bool value) {
			if (active == value || destroyed) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (!isAsset) Engine.ComponentAdded(c);
			return c;
		}

		// A GameObject has one Transform; asking for a RectTransform swaps it in place.
		Transform ReplaceTransform(Type type) {
			var old = transform;
			if (type.IsInstanceOfType(old)) return old;
			var t = (Transform)Activator.CreateInstance(type, true);
			t.go = this;
			t.TakeOver(old);
			components[0] = t;
			return t;
		}

		public T GetComponent<T>() {
			foreach (var c in components) if (c is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type) {
			foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type) {
			foreach (var c in components) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
			return null;
		}
		public T[] GetComponents<T>() {
			var list = new List<T>();
			foreach (var c in components) if (c is T t) list.Add(t);
			return list.ToArray();
		}

		/// <summary>The object's own component whatever its active state, else the first in its active children.</summary>
		public T GetComponentInChildren<T>() {
			var own = GetComponent<T>();
			if (own != null) return own;
			var all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list) {
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (var c in go.components) if (c is T t) list.Add(t);
			foreach (var child in go.transform.children) Collect(child.gameObject, includeInactive, list);
		}

		internal T GetComponentInParent<T>() where T : Component {
			for (var t = transform; t != null; t = t.parent) {
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}

		/// <summary>An active object by name, or by path "a/b/c" from a root.</summary>
		public static GameObject Find(string name) {
			if (name.Contains("/")) {
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var go in Engine.objects)
					if (go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy) {
						var t = go.transform.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (var go in Engine.objects) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, and FindGameObjectWithTag below
		/// gives null, while Unity throws for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			var list = new List<GameObject>();
			foreach (var go in Engine.objects) if (go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (var go in Engine.objects) if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>Calls the method of that name on every MonoBehaviour of this object.</summary>
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, true, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, true, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, false, null, options); }
	}
}
