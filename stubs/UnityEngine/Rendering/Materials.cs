// Stand-in for UnityEngine's Material, Shader, Texture, Texture2D, RenderTexture, Sprite, Font and Light: data holders.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name yields a shader here, created once and cached, while Unity returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!s_Shaders.TryGetValue(name, out s)) { s = new Shader(); s.name = name; s_Shaders[name] = s; }
			return s;
		}
	}

	public class Material : Object
	{
		// Properties by kind and name; a copy made by Instantiate takes its own copy on first use.
		Dictionary<string, object> m_Props = new Dictionary<string, object>();
		int m_Owner;
		public Shader shader;
		internal Material() : this((Shader)null) { }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; m_Owner = GetInstanceID(); }
		public Material(Material source) : this(source.shader) { name = source.name; m_Props = new Dictionary<string, object>(source.Props); }
		Dictionary<string, object> Props
		{
			get { if (m_Owner != GetInstanceID()) { m_Props = new Dictionary<string, object>(m_Props); m_Owner = GetInstanceID(); } return m_Props; }
		}
		T Get<T>(string key, T fallback) { object v; return Props.TryGetValue(key, out v) ? (T)v : fallback; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string prop, Color c) { Props["c" + prop] = c; }
		public Color GetColor(string prop) { return Get("c" + prop, Color.white); }
		public void SetFloat(string prop, float f) { Props["f" + prop] = f; }
		public void SetTexture(string prop, Texture t) { Props["t" + prop] = t; }
		public Texture GetTexture(string prop) { return Get<Texture>("t" + prop, null); }
		public void SetTextureOffset(string prop, Vector2 o) { Props["o" + prop] = o; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;
		public TextureFormat format { get; private set; }
		internal Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			m_Pixels = new Color[width * height];
		}
		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return m_Pixels[y * width + x];
		}
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = c; }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		/// <summary>
		/// Does nothing, while Unity uploads the pixels to the GPU. Pixel reads here see SetPixel
		/// changes at once.
		/// </summary>
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			// Stores the pivot as passed, while Unity takes it normalised to the rect and reports
			// pivot in pixels, so (0.5, 0.5) on a 64-pixel rect reads back as (32, 32) there.
			s.pivot = pivot;
			return s;
		}
	}

	public class Font : Object { }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public float intensity = 1f;
		public Color color = Color.white;
	}
}
