// Stand-in for the Unity engine: cameras, renderers, materials, textures, colliders, particles and sound; nothing is drawn or heard, they keep what scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 1f;
		public bool orthographic { get; set; } = true;
		public int cullingMask { get; set; } = -1;
		// the part of the screen drawn to, 0..1
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float depth { get; set; }

		// the enabled cameras on active objects, the first tagged MainCamera for main
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Object o in Engine.AllComponents(typeof(Camera), false))
				{
					if (((Camera)o).enabled) list.Add((Camera)o);
				}
				return list.ToArray();
			}
		}

		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
				{
					if (c.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}

		// an orthographic view centred on the camera: orthographicSize world units for half the screen height
		float UnitsPerPixel
		{
			get { return 2f * orthographicSize / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// The view is always taken as orthographic and unrotated, whatever orthographic, rect
			// or the transform's rotation say, while Unity projects through the camera's real
			// setup. For example, on the default 640x1136 screen, the centre (320, 568) maps to
			// the camera's own x and y.
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 s = WorldToScreenPoint(p);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(p), transform.rotation * new Vector3(0f, 0f, 1f));
		}
	}

	public class Renderer : Component
	{
		Material m_material;

		public bool enabled { get; set; } = true;

		public Material material
		{
			get { return m_material ?? (m_material = new Material((Shader)null)); }
			set { m_material = value; }
		}

		public Material sharedMaterial
		{
			// sharedMaterial is the very same object as material here, whereas reading material in
			// Unity gives the renderer its own copy of the shared material.
			get { return material; }
			set { material = value; }
		}

		public Material[] materials
		{
			get { return new Material[] { material }; }
			// Only the first material is kept and materials always returns one entry; a Unity
			// renderer can hold several materials.
			set { material = value.Length > 0 ? value[0] : null; }
		}

		public Bounds bounds
		{
			// The box has no size here; Unity gives the world-space box around what the renderer
			// draws.
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Any name gives a new shader here; Unity returns null for a shader it cannot find.
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			m_values = new Dictionary<string, object>(source.m_values);
		}

		public Shader shader { get; set; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return Get("_MainTex_ST_offset", Vector2.zero); }
			set { SetTextureOffset("_MainTex", value); }
		}

		T Get<T>(string key, T fallback)
		{
			return m_values.TryGetValue(key, out object v) && v is T t ? t : fallback;
		}

		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetColor(string name, Color color) { m_values[name] = color; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetFloat(string name, float value) { m_values[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTexture(string name, Texture texture) { m_values[name] = texture; }
		public void SetTextureOffset(string name, Vector2 offset) { m_values[name + "_ST_offset"] = offset; }
		public void SetTextureScale(string name, Vector2 scale) { m_values[name + "_ST_scale"] = scale; }
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp,
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	// pixels are kept, nothing more
	public class Texture2D : Texture
	{
		Color[] m_pixels = new Color[0];

		public Texture2D(int width, int height)
		{
			Resize(width, height);
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_pixels = new Color[width * height];
			return true;
		}

		public void SetPixel(int x, int y, Color color)
		{
			m_pixels[y * width + x] = color;
		}

		public Color GetPixel(int x, int y)
		{
			return m_pixels[y * width + x];
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length));
		}

		public void Apply()
		{
		}

		// the screen is not drawn: the texture keeps its pixels
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		// no image encoder here
		public byte[] EncodeToPNG()
		{
			return new byte[0];
		}

		// the bytes are kept as they are; the size stays
		public bool LoadImage(byte[] data)
		{
			return data != null && data.Length > 0;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// the box it takes in the world: its own box at its transform's position, in its scale (no rotation)
		public Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(Center), Vector3.Scale(Size, transform.lossyScale)); }
		}

		internal virtual Vector3 Center { get { return Vector3.zero; } }
		internal virtual Vector3 Size { get { return Vector3.zero; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 Center { get { return center; } }
		internal override Vector3 Size { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Vector3 Center { get { return center; } }
		internal override Vector3 Size { get { return Vector3.one * (2f * radius); } }
	}

	// no particles: plays from its creation (play on awake) or Play for its duration of game time, then is no longer alive
	public class ParticleSystem : Component
	{
		float m_startTime = Time.time;

		public float duration { get; set; } = 5f;
		public float startDelay { get; set; }

		// seconds since Play, up to the duration (wrapping when looping)
		public float time
		{
			get
			{
				if (m_startTime < 0f) return 0f;
				float t = Time.time - m_startTime;
				return loop && duration > 0f ? t % duration : Mathf.Min(t, duration);
			}
		}
		public bool loop { get; set; }
		public float startSize { get; set; } = 1f;
		public float startLifetime { get; set; } = 5f;
		public Color startColor { get; set; } = Color.white;
		public bool enableEmission { get; set; } = true;

		public bool isPlaying
		{
			get { return m_startTime >= 0f && (loop || Time.time - m_startTime < duration); }
		}

		public void Play()
		{
			m_startTime = Time.time;
		}

		public void Stop()
		{
			m_startTime = -1f;
		}

		public void Clear()
		{
		}

		public bool IsAlive()
		{
			return isPlaying;
		}

		public bool IsAlive(bool withChildren)
		{
			// withChildren is ignored; Unity also counts child particle systems when it is true.
			return isPlaying;
		}
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	// nothing is heard: the source keeps its state
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			time = 0f;
			// isPlaying stays true until Stop or Pause and time does not advance, whereas in Unity
			// a non-looping clip stops playing when it ends.
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
