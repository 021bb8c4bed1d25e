// Stand-in for the Unity engine (UnityEngine): Resources, and the art (textures, sprites, materials, renderers, text meshes,
// animations, particles, sound sources) as blank placeholders that keep the values set on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Text assets are read from Resources/ under the program's folder; any other asset is a blank placeholder of
	/// the asked type, named after the last segment of the path, the same one for the same path.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path)
		{
			return LoadText(path);
		}

		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset))
			{
				return LoadText(path) as T;
			}
			string key = typeof(T).FullName + ":" + path;
			Object asset;
			if (placeholders.TryGetValue(key, out asset) && !asset.destroyed)
			{
				return (T)asset;
			}
			// A path with no asset behind it still yields a placeholder here, while Unity returns
			// null for it.
			string name = path.Split('/').Last();
			if (typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T)))
			{
				GameObject prefab = new GameObject(name, false);
				asset = typeof(T) == typeof(GameObject) ? prefab : (Object)(typeof(T) == typeof(Transform) ? prefab.transform : prefab.AddComponent(typeof(T)));
			}
			else
			{
				asset = (Object)Activator.CreateInstance(typeof(T), true);
				asset.name = name;
			}
			placeholders[key] = asset;
			return (T)asset;
		}

		/// <summary>The text assets in that folder of Resources/.</summary>
		public static Object[] LoadAll(string path)
		{
			string dir = Path.Combine(Folder, path);
			if (!Directory.Exists(dir))
			{
				return new Object[0];
			}
			return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f)
				.Select(f => (Object)new TextAsset { name = Path.GetFileNameWithoutExtension(f), text = File.ReadAllText(f) }).ToArray();
		}

		/// <summary>
		/// Does nothing here, while Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		/// <summary>
		/// Completes at once here, while Unity unloads in the background and finishes later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true, progress = 1f };
		}

		internal static void Clear()
		{
			placeholders.Clear();
		}

		static TextAsset LoadText(string path)
		{
			string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
			string file = Path.GetFileName(path);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			foreach (string f in Directory.GetFiles(dir, file + ".*").OrderBy(f => f))
			{
				if (!f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == file)
				{
					return new TextAsset { name = file, text = File.ReadAllText(f) };
				}
			}
			return null;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class ScriptableObject : Object
	{
	}

	public class Font : Object
	{
	}

	public class AudioClip : Object
	{
	}

	/// <summary>Plays nothing: `screen` shows it while it plays and is not muted, with its clip and volume.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public override string ScreenText
		{
			get
			{
				if (!isPlaying || mute)
				{
					return null;
				}
				return "[sound " + (ReferenceEquals(clip, null) ? "" : clip.name) + " volume " + volume.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "]";
			}
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Any name, even one that matches no shader, gives a new shader here, while Unity
			// returns null when none is found.
			return new Shader { name = name };
		}
	}

	public class Texture : Object
	{
	}

	public class Cubemap : Texture
	{
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;

		internal Texture2D() : this(2, 2)
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			name = "";
		}

		public int width { get; private set; }
		public int height { get; private set; }

		/// <summary>
		/// Does nothing here, while Unity uploads the set pixels to the graphics card.
		/// </summary>
		public void Apply()
		{
		}

		public Color32[] GetPixels32()
		{
			return pixels == null ? new Color32[width * height] : (Color32[])pixels.Clone();
		}

		public void SetPixels32(Color32[] colors)
		{
			pixels = (Color32[])colors.Clone();
		}

		/// <summary>
		/// Coordinates outside the texture are ignored here, while Unity clamps or repeats them
		/// according to the texture's wrap mode.
		/// </summary>
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height)
			{
				return;
			}
			if (pixels == null)
			{
				pixels = new Color32[width * height];
			}
			pixels[y * width + x] = new Color32(ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a));
		}

		/// <summary>Takes the size from a PNG's header; the pixels stay blank.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				return false;
			}
			if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				pixels = null;
			}
			return true;
		}

		static byte ToByte(float f)
		{
			return (byte)Math.Round(Mathf.Clamp01(f) * 255f);
		}
	}

	public class Sprite : Object
	{
		/// <summary>
		/// The rect, pivot and pixelsPerUnit are ignored here, while Unity builds the sprite from
		/// them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { name = ReferenceEquals(texture, null) ? "" : texture.name };
		}
	}

	/// <summary>Keeps the colours, floats, textures and matrices set on it by property name; color is "_Color".</summary>
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();

		public Shader shader { get; set; }
		public Vector2 mainTextureOffset { get; set; }

		internal Material Copy()
		{
			Material copy = new Material { name = name + " (Instance)", shader = shader, mainTextureOffset = mainTextureOffset };
			foreach (KeyValuePair<string, Color> p in colors)
			{
				copy.colors[p.Key] = p.Value;
			}
			foreach (KeyValuePair<string, float> p in floats)
			{
				copy.floats[p.Key] = p.Value;
			}
			foreach (KeyValuePair<string, Texture> p in textures)
			{
				copy.textures[p.Key] = p.Value;
			}
			foreach (KeyValuePair<string, Matrix4x4> p in matrices)
			{
				copy.matrices[p.Key] = p.Value;
			}
			return copy;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get
			{
				Texture t;
				return textures.TryGetValue("_MainTex", out t) ? t : null;
			}
			set { SetTexture("_MainTex", value); }
		}

		/// <summary>A colour never set reads as white.</summary>
		public Color GetColor(string name)
		{
			Color c;
			return colors.TryGetValue(name, out c) ? c : Color.white;
		}

		public void SetColor(string name, Color value)
		{
			colors[name] = value;
		}

		public float GetFloat(string name)
		{
			float f;
			return floats.TryGetValue(name, out f) ? f : 0f;
		}

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		public void SetTexture(string name, Texture value)
		{
			textures[name] = value;
		}

		public void SetMatrix(string name, Matrix4x4 value)
		{
			matrices[name] = value;
		}

		/// <summary>True for a property that has been set.</summary>
		public bool HasProperty(string name)
		{
			return colors.ContainsKey(name) || floats.ContainsKey(name) || textures.ContainsKey(name) || matrices.ContainsKey(name);
		}

		public void SetAlpha(float alpha)
		{
			Color c = color;
			c.a = alpha;
			color = c;
		}
	}

	/// <summary>
	/// Reading material (or materials) gives the renderer its own copy of the shared material, made once, as Unity does.
	/// </summary>
	public class Renderer : Component
	{
		Material[] shared = new Material[1];
		readonly HashSet<Material> instances = new HashSet<Material>();

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set
			{
				if (shared.Length == 0)
				{
					shared = new Material[1];
				}
				shared[0] = value;
			}
		}

		public Material material
		{
			get { return shared.Length > 0 ? Instance(0) : null; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				Material[] result = new Material[shared.Length];
				for (int i = 0; i < shared.Length; i++)
				{
					result[i] = Instance(i);
				}
				return result;
			}
			set { shared = (Material[])value.Clone(); }
		}

		Material Instance(int slot)
		{
			Material m = shared[slot];
			if (ReferenceEquals(m, null) || !instances.Contains(m))
			{
				m = ReferenceEquals(m, null) ? new Material { name = "Default-Material (Instance)" } : m.Copy();
				instances.Add(m);
				shared[slot] = m;
			}
			return m;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		Mesh mesh;

		public Mesh sharedMesh
		{
			get
			{
				if (ReferenceEquals(mesh, null))
				{
					// With no mesh assigned, this makes an empty one, while Unity returns null.
					mesh = new Mesh { name = name };
				}
				return mesh;
			}
			set { mesh = value; }
		}
	}

	public class Mesh : Object
	{
		public Bounds bounds { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		public void SetSpriteAlpha(float alpha)
		{
			Color c = color;
			c.a = alpha;
			color = c;
		}

		public override string ScreenText
		{
			get
			{
				if (!enabled || ReferenceEquals(sprite, null) || sprite.destroyed)
				{
					return null;
				}
				return string.IsNullOrEmpty(sprite.name) ? "[sprite]" : "[sprite " + sprite.name + "]";
			}
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public Color color { get; set; } = Color.white;

		public void SetAlpha(float alpha)
		{
			Color c = color;
			c.a = alpha;
			color = c;
		}

		public override string ScreenText { get { return text; } }
	}

	public class AnimationClip : Object
	{
	}

	public class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
		public float normalizedTime { get; set; }
	}

	/// <summary>Keeps its clips and the state of each; playing does nothing.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationClip clip { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				return states.TryGetValue(name, out state) ? state : null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState { name = newName, clip = clip };
		}

		public bool Play()
		{
			return !ReferenceEquals(clip, null);
		}

		public bool Play(string animation)
		{
			return states.ContainsKey(animation);
		}

		public void Sample()
		{
		}
	}

	/// <summary>A linear placeholder curve: Evaluate gives the time clamped to 0..1.</summary>
	public class AnimationCurve
	{
		public float Evaluate(float time)
		{
			return Mathf.Clamp01(time);
		}
	}

	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;

		/// <summary>
		/// Does nothing here, while Unity switches the Animator to that state.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
		}
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Neither Play nor Stop does anything here, while Unity starts and stops emitting
		/// particles.
		/// </summary>
		public void Play()
		{
		}

		public void Stop()
		{
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;

		/// <summary>In place of the picture, the angle it is seen from: its parents' turn about y, in whole degrees.</summary>
		public override string ScreenText
		{
			get
			{
				if (!enabled)
				{
					return null;
				}
				float turn = 0f;
				for (Transform t = transform; t != null; t = t.parent)
				{
					turn += t.localEulerAngles.y;
				}
				return "[view turned " + (int)Math.Round(Mathf.Repeat(turn, 360f)) % 360 + "°]";
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class PropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : PropertyAttribute
	{
		public SpaceAttribute(float height)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : PropertyAttribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}
}
