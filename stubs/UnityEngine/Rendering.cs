// Stand-in for UnityEngine rendering types (Material, Texture, Sprite, Mesh, Font, the renderers, TextMesh,
// ParticleSystem, Camera, Canvas, RenderSettings, StaticBatchingUtility); not the real library. They hold values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine {

	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	public class Texture : Object { }

	public class Sprite : Object { }

	public class Mesh : Object {
		public bool isReadable { get { return true; } }
	}

	/// <summary>Named shader values, held and not drawn; color is "_Color", mainTexture is "_MainTex". Unset colors read white.</summary>
	public class Material : Object {
		// One table for every kind of value; a texture's offset and scale sit under "<name>.offset" / "<name>.scale".
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		// The renderer this is the per-renderer instance of (see Renderer.material).
		internal Renderer owner;

		public Material() { }

		public Material(Material source) {
			name = source.name;
			values = new Dictionary<string, object>(source.values);
		}

		T Get<T>(string key, T unset) {
			object v;
			return values.TryGetValue(key, out v) ? (T)v : unset;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string name, Color value) { values[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetFloat(string name, float value) { values[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetVector(string name, Vector4 value) { values[name] = value; }
		public void SetMatrix(string name, Matrix4x4 value) { values[name] = value; }
		public void SetTexture(string name, Texture value) { values[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { values[name + ".offset"] = value; }
		public void SetTextureScale(string name, Vector2 value) { values[name + ".scale"] = value; }
	}

	public class Font : Object {
		Material fontMaterial;

		public Material material {
			get {
				if (fontMaterial == null) fontMaterial = new Material { name = name };
				return fontMaterial;
			}
			set { fontMaterial = value; }
		}
	}

	/// <summary>
	/// material: the renderer's own instance, copied from the shared one on first read (a blank one when none
	/// is set); sharedMaterial: the one set, shared with clones.
	/// </summary>
	public class Renderer : Component {
		public bool enabled = true;
		Material[] mats = new Material[0];

		public bool isVisible { get { return false; } }

		public Material sharedMaterial {
			get { return mats.Length > 0 ? mats[0] : null; }
			set { mats = value == null ? new Material[0] : new Material[] { value }; }
		}

		public Material[] sharedMaterials {
			get { return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		public Material material {
			get {
				if (mats.Length == 0) mats = new Material[] { new Material { name = name, owner = this } };
				return Instance(0);
			}
			set {
				sharedMaterial = value;
				if (value != null && value.owner == null) value.owner = this;
			}
		}

		public Material[] materials {
			get {
				var r = new Material[mats.Length];
				for (int i = 0; i < r.Length; i++) r[i] = Instance(i);
				return r;
			}
			set { sharedMaterials = value; }
		}

		Material Instance(int i) {
			var m = mats[i];
			if (m == null || m.owner == this) return m;
			m = new Material(m) { owner = this };
			m.name = mats[i].name + " (Instance)";
			mats[i] = m;
			return m;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshFilter : Component {
		public Mesh mesh;
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class TextMesh : Component {
		public string text = "";
		public Color color = Color.white;
		public Font font;
		public TextAlignment alignment;
		public float characterSize = 1f;
	}

	public class ParticleSystem : Component {
		public float emissionRate = 10f;
		public float startLifetime = 5f;
		public float startSize = 1f;
		public float startSpeed = 5f;

		bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Clear() { }
	}

	public static class RenderSettings {
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
	}

	public static class StaticBatchingUtility {
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}

	/// <summary>
	/// A view from the transform along its forward axis. Screen points map linearly over Screen.width x
	/// Screen.height: orthographic onto a 2*orthographicSize tall box, perspective through the fieldOfView frustum.
	/// </summary>
	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
		public static Camera main {
			get {
				Camera first = null;
				foreach (var c in FindObjectsOfType<Camera>()) {
					if (!c.enabled) continue;
					if (c.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		// half height and half width of the view at distance z
		void HalfSize(float z, out float halfW, out float halfH) {
			halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			halfW = halfH * aspect;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float halfW, halfH;
			HalfSize(position.z, out halfW, out halfH);
			float nx = position.x / Screen.width * 2f - 1f;
			float ny = position.y / Screen.height * 2f - 1f;
			Transform t = transform;
			return t.position + t.rotation * new Vector3(nx * halfW, ny * halfH, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float halfW, halfH;
			HalfSize(local.z, out halfW, out halfH);
			if (halfW == 0f || halfH == 0f) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, local.z);
			return new Vector3((local.x / halfW + 1f) * 0.5f * Screen.width, (local.y / halfH + 1f) * 0.5f * Screen.height, local.z);
		}

		/// <summary>From the near plane at that screen point: along forward when orthographic, else away from the camera.</summary>
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Transform t = transform;
			return new Ray(origin, orthographic ? t.forward : origin - t.position);
		}
	}

	public class Canvas : Behaviour {
		public static void ForceUpdateCanvases() { }
	}
}
