// Stand-in for UnityEngine.Resources and TextAsset: text from Engine.ResourcesPath, blank placeholders for art; not the real library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { data = bytes; }

		public string text {
			get {
				int bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, bom, data.Length - bom);
			}
		}
		public override string ToString() { return text; }
	}

	/// <summary>
	/// Load(path): a text file under Engine.ResourcesPath (path + .txt, .json, ...) gives a TextAsset.
	/// A GameObject ask gives the host's prefab (Engine.Prefabs[path]) or a blank template named after
	/// the path; Sprite/Texture/Material/AudioClip/... asks give a blank instance. Same asset each time.
	/// </summary>
	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".json", ".csv", ".tsv", ".xml", ".bytes", ".html", ".htm", ".yaml" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance) {
			var type = systemTypeInstance ?? typeof(Object);
			var key = path + "|" + type.FullName;
			Object asset;
			if (loaded.TryGetValue(key, out asset) && asset) return asset;
			asset = Find(path, type);
			loaded[key] = asset;
			return asset;
		}

		static Object Find(string path, Type type) {
			var name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object) || type == typeof(TextAsset)) {
				foreach (var ext in textExtensions) {
					var file = Path.Combine(Engine.ResourcesPath, path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = name };
				}
				if (type == typeof(TextAsset)) return null;
			}
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				Func<GameObject> factory;
				var go = Engine.MakePrefab(Engine.Prefabs.TryGetValue(path, out factory) ? factory : () => new GameObject(name));
				if (!typeof(Component).IsAssignableFrom(type)) return go;
				return go.GetComponent(type) ?? go.AddComponent(type);
			}
			if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract) {
				var blank = (Object)Activator.CreateInstance(type, true);
				blank.name = name;
				return blank;
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets() {
			var op = new AsyncOperation();
			op.Finish();
			return op;
		}

		internal static void ClearCache() { loaded.Clear(); }
	}
}
