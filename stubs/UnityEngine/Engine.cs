// Stand-in for the Unity player loop and scene handling: the control surface the host and tests drive; not the real library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The engine loop. Frame(dt): time; due scene loads; Start of new scripts; OnMouseDown/Up;
	/// Update; due Invokes; coroutines; LateUpdate; collisions; the destroy queue.
	/// </summary>
	public static class Engine
	{
		// ---- set by the host
		public static Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
		public static Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
		public static Dictionary<string, string> UrlMap = new Dictionary<string, string>();
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static Action<string> Log = Console.WriteLine;
		public static string ActiveScene = "";
		public static bool QuitRequested;

		// ---- the world
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
		internal static int assetDepth;
		static int deferDepth;
		static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> timedDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static GameObject mouseTarget;
		static bool prefsReady;   // a Reset has chosen the prefs folder

		class Invocation
		{
			public MonoBehaviour mb;
			public MethodInfo method;
			public float due, repeat;
			public bool cancelled;
		}

		/// <summary>A fresh world: no objects, time 0, input cleared, prefs read from that folder, Random seeded.</summary>
		public static void Reset(string persistentDataPath, int seed) {
			TearDown();
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			Resources.ClearCache();
			Application.Reset(Path.GetFullPath(persistentDataPath));
			Directory.CreateDirectory(Application.persistentDataPath);
			PlayerPrefs.Load();
			prefsReady = true;
			ActiveScene = "";
			QuitRequested = false;
			Random.InitState(seed);
		}

		/// <summary>As the app closing: OnApplicationQuit, then every object destroyed, then prefs saved.</summary>
		public static void Shutdown() {
			Broadcast("OnApplicationQuit", null, false);
			TearDown();
		}

		/// <summary>OnApplicationPause(paused) to every script, as when the app goes to or comes from the background.</summary>
		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused, true); }

		static void Broadcast(string message, object arg, bool hasArg) {
			foreach (var mb in behaviours.ToArray())
				if (!mb.destroyed && mb.awoken) {
					if (hasArg) Messages.Call(mb, message, arg);
					else Messages.Call(mb, message);
				}
		}

		static void TearDown() {
			foreach (var go in objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			Purge();
			objects.Clear(); behaviours.Clear(); colliders.Clear();
			deferred.Clear(); deferDepth = 0; assetDepth = 0;
			destroyQueue.Clear(); timedDestroys.Clear(); invokes.Clear(); pendingLoads.Clear();
			Coroutine.Clear();
			mouseTarget = null;
			if (prefsReady) PlayerPrefs.Save();
		}

		/// <summary>As Application.LoadLevel, at once: objects not kept by DontDestroyOnLoad go, then the scene's builder runs.</summary>
		public static void LoadScene(string name) {
			foreach (var go in objects.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			Purge();
			ActiveScene = name;
			Time.levelLoadTime = Time.time;
			Log("[scene] " + name);
			Action build;
			if (!SceneBuilders.TryGetValue(name, out build)) {
				Log("[scene] no builder for '" + name + "': the scene is empty");
				return;
			}
			BeginDefer();
			try { build(); } catch (Exception ex) { LogException(ex); } finally { EndDefer(); }
			ProcessDestroys();   // what the new scene's Awakes destroyed (duplicate singletons) goes before any Start
		}

		/// <summary>Builds a prefab (template): its objects stay out of the scene and get no messages until instantiated.</summary>
		public static GameObject MakePrefab(Func<GameObject> build) {
			assetDepth++;
			try { return build(); } finally { assetDepth--; }
		}

		public static void Run(float seconds) {
			int frames = (int)Math.Round(seconds * 60f);
			for (int i = 0; i < frames && !QuitRequested; i++) Frame(1f / 60f);
		}

		public static void Frame(float dt) {
			Time.Advance(Math.Max(0f, dt));
			Input.BeginFrame();
			foreach (var op in pendingLoads.ToArray()) {
				if (op.requestFrame >= Time.frameCount) continue;
				if (!op.allowSceneActivation) { op.progress = 0.9f; continue; }
				pendingLoads.Remove(op);
				LoadScene(op.sceneName);
				op.Finish();
			}
			var scripts = behaviours.ToArray();
			foreach (var mb in scripts)
				if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled) CallStart(mb);
			MouseEvents();
			foreach (var mb in scripts)
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Messages.Call(mb, "Update");
			RunInvokes();
			Coroutine.RunAll();
			foreach (var mb in scripts)
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Messages.Call(mb, "LateUpdate");
			Physics.Step();
			ProcessDestroys();
			Input.EndFrame();
		}

		static void CallStart(MonoBehaviour mb) {
			mb.started = true;
			var m = Messages.Pick(mb.GetType(), "Start", 0);
			if (m == null) return;
			var result = Messages.Call(mb, m, new object[0]);
			if (result is System.Collections.IEnumerator e) Coroutine.Start(mb, e, null);
		}

		// OnMouseDown/OnMouseUp: the collider under the mouse, seen through any enabled camera.
		static void MouseEvents() {
			if (Input.GetMouseButtonDown(0)) {
				mouseTarget = null;
				foreach (var cam in Object.FindObjectsOfType<Camera>()) {
					RaycastHit hit;
					if (cam.enabled && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, Physics.DefaultRaycastLayers)) {
						mouseTarget = hit.collider.gameObject;
						break;
					}
				}
				if (mouseTarget != null) Messages.Send(mouseTarget, "OnMouseDown", false, null, SendMessageOptions.DontRequireReceiver);
			}
			if (Input.GetMouseButtonUp(0) && mouseTarget != null) {
				Messages.Send(mouseTarget, "OnMouseUp", false, null, SendMessageOptions.DontRequireReceiver);
				mouseTarget = null;
			}
		}

		// ---- scene loads asked by the game (done at the start of a later frame)
		internal static AsyncOperation RequestLoad(string name) {
			var op = new AsyncOperation { sceneName = name, requestFrame = Time.frameCount };
			pendingLoads.Add(op);
			return op;
		}

		// ---- lifecycle
		internal static void BeginDefer() { deferDepth++; }

		/// <summary>Awake/OnEnable for what was created while deferred (a scene build, an Instantiate), in creation order.</summary>
		internal static void EndDefer() {
			if (--deferDepth > 0) return;
			for (int i = 0; i < deferred.Count; i++) {
				deferred[i].deferred = false;
				Activate(deferred[i]);
			}
			deferred.Clear();
		}

		internal static void ComponentAdded(Component c) {
			if (c is Collider col) colliders.Add(col);
			if (c is MonoBehaviour mb) {
				behaviours.Add(mb);
				Activate(mb);
			}
		}

		static void Activate(MonoBehaviour mb) {
			if (mb.destroyed || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy) return;
			if (deferDepth > 0) {
				if (!mb.deferred) { mb.deferred = true; deferred.Add(mb); }
				return;
			}
			if (!mb.awoken) {
				mb.awoken = true;
				Messages.Call(mb, "Awake");
				if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			}
			SendOnEnable(mb);
		}

		// OnEnable / OnDisable once per change of the enabled-and-active state.
		static void SendOnEnable(MonoBehaviour mb) {
			if (!mb.enabledField || mb.onEnableSent) return;
			mb.onEnableSent = true;
			Messages.Call(mb, "OnEnable");
		}

		static void SendOnDisable(MonoBehaviour mb) {
			if (!mb.onEnableSent) return;
			mb.onEnableSent = false;
			Messages.Call(mb, "OnDisable");
		}

		static void Deactivate(MonoBehaviour mb) {
			if (mb.gameObject.activeInHierarchy) return;
			Coroutine.StopOwner(mb);
			SendOnDisable(mb);
		}

		/// <summary>The object's activeInHierarchy flipped: walk it and its active children.</summary>
		internal static void ActivationChanged(GameObject go, bool nowActive) {
			if (go.isAsset) return;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb) {
					if (nowActive) Activate(mb); else Deactivate(mb);
				}
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, nowActive);
		}

		internal static void EnabledChanged(MonoBehaviour mb) {
			if (mb.destroyed || mb.gameObject == null || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabledField) SendOnEnable(mb); else SendOnDisable(mb);
		}

		/// <summary>Live scene objects of a type (GameObjects or components) on active objects.</summary>
		internal static IEnumerable<Object> LiveObjects(Type type) {
			foreach (var go in objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (var c in go.components.ToArray())
					if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
			}
		}

		/// <summary>Every component on the scene's objects, active or not (the host finds a hidden button with it).</summary>
		public static IEnumerable<Component> AllComponents() {
			foreach (var go in objects.ToArray())
				foreach (var c in go.components.ToArray())
					if (!c.destroyed) yield return c;
		}

		// ---- destroy
		internal static void QueueDestroy(Object obj, float t) {
			if (t > 0f) timedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else destroyQueue.Add(obj);
		}

		static void ProcessDestroys() {
			for (int i = timedDestroys.Count - 1; i >= 0; i--)
				if (Time.time >= timedDestroys[i].Value) {
					destroyQueue.Add(timedDestroys[i].Key);
					timedDestroys.RemoveAt(i);
				}
			while (destroyQueue.Count > 0) {
				var batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (var o in batch) DestroyNow(o);
			}
			Purge();
		}

		static void DestroyNow(Object o) {
			if (o.destroyed) return;
			if (o is GameObject go) DestroyTree(go);
			else if (o is Transform) Log("[engine] Destroying the Transform of '" + o.name + "' is not allowed; destroy the GameObject.");
			else if (o is Component c) DestroyComponent(c);
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject root) {
			var tree = new List<GameObject>();
			Collect(root, tree);
			foreach (var go in tree)
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour mb) SendOnDisable(mb);
			foreach (var go in tree)
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour mb) Unhook(mb);
			root.transform.parent?.children.Remove(root.transform);
			foreach (var go in tree) {   // from here on they compare equal to null
				go.destroyed = true;
				foreach (var c in go.components) c.destroyed = true;
			}
		}

		static void Collect(GameObject go, List<GameObject> tree) {
			tree.Add(go);
			foreach (var child in go.transform.children) Collect(child.gameObject, tree);
		}

		static void DestroyComponent(Component c) {
			if (c is MonoBehaviour mb) {
				SendOnDisable(mb);
				Unhook(mb);
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		// Stops its coroutines and invokes, then OnDestroy (only for scripts that had their Awake).
		static void Unhook(MonoBehaviour mb) {
			Coroutine.StopOwner(mb);
			CancelInvoke(mb, null, false);
			if (mb.awoken) Messages.Call(mb, "OnDestroy");
		}

		static void Purge() {
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(mb => mb.destroyed);
			colliders.RemoveAll(c => c.destroyed);
		}

		// ---- Invoke
		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat) {
			var m = Messages.Pick(mb.GetType(), name, 0);
			if (m == null) {
				Log("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
				return;
			}
			invokes.Add(new Invocation { mb = mb, method = m, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name, bool logMissing = true) {
			if (name != null && logMissing && Messages.All(mb.GetType(), name).Length == 0)
				Log("[engine] CancelInvoke: " + mb.GetType().Name + " has no method '" + name + "'");
			foreach (var i in invokes)
				if (i.mb == (object)mb && (name == null || i.method.Name == name)) i.cancelled = true;
		}

		static void RunInvokes() {
			var due = invokes.FindAll(i => !i.cancelled && i.due <= Time.time);
			due.Sort((a, b) => a.due.CompareTo(b.due));
			foreach (var i in due) {
				if (i.cancelled || i.mb.destroyed) continue;
				if (i.repeat > 0f) i.due += i.repeat; else i.cancelled = true;
				Messages.Call(i.mb, i.method, new object[0]);
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		// ---- helpers
		internal static void LogException(Exception ex) {
			var trace = ex.StackTrace ?? "";
			int nl = trace.IndexOf('\n');
			Log("[exception] " + ex.GetType().Name + ": " + ex.Message + "\n  " + (nl < 0 ? trace : trace.Substring(0, nl)).Trim());
		}

		/// <summary>The address with its UrlMap prefix replaced (longest prefix wins).</summary>
		internal static string MapUrl(string url) {
			string best = null;
			foreach (var k in UrlMap.Keys)
				if (url.StartsWith(k, StringComparison.Ordinal) && (best == null || k.Length > best.Length)) best = k;
			return best == null ? url : UrlMap[best] + url.Substring(best.Length);
		}
	}
}
