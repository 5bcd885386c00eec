// Stand-in for UnityEngine's Resources and TextAsset: files under Assets/Resources as TextAssets, blank placeholder prefabs for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_bytes = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
		public byte[] bytes { get { return m_bytes; } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static readonly string[] s_textExtensions = { ".bytes", ".txt", ".json" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			string key = path.ToLowerInvariant();	// one asset a path, whatever type it is asked with (paths are not case-sensitive in the engine)
			Object o;
			if (s_cache.TryGetValue(key, out o) && Object.Alive(o)) {
				if (type.IsInstanceOfType(o)) return o;
				if (o is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)o).GetComponent(type);
			}
			// A path with no file gives a blank placeholder instead of the null Unity returns. The
			// only exception is a TextAsset request.
			o = LoadFile(path, type) ?? Placeholder(path, type);
			if (o == null) return null;
			Object asset = o is Component ? ((Component)o).gameObject : o;
			if (!s_cache.ContainsKey(key) || !Object.Alive(s_cache[key]) || !(s_cache[key] is GameObject)) s_cache[key] = asset;
			return o;
		}

		static Object LoadFile(string path, Type type)
		{
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			string full = Path.Combine(EngineHost.ResourcesPath, path), dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string ext in s_textExtensions)
				foreach (string file in Directory.GetFiles(dir)) // paths are not case-sensitive in the engine
					if (string.Equals(file, full + ext, StringComparison.OrdinalIgnoreCase))
						return new TextAsset { name = Path.GetFileName(path), m_bytes = File.ReadAllBytes(file) };
			return null;
		}

		static Object Placeholder(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type == typeof(TextAsset)) return null;
			if (type == typeof(Object)) type = EngineHost.AssetKinds.Find(k => path.StartsWith(k.Key, StringComparison.OrdinalIgnoreCase)).Value ?? type;
			if (type != typeof(Object) && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return Engine.BlankAsset(type, name);
			GameObject go = new GameObject(name, true);
			go.m_placeholder = true;
			go.m_fill = Engine.PrefabLevels;
			go.m_bare = EngineHost.BarePaths.Exists(p => path.StartsWith(p, StringComparison.OrdinalIgnoreCase));
			if (path.StartsWith("Scene/") && name.EndsWith("Scene")) {
				Type script = EngineHost.FindType(name.Substring(0, name.Length - 5), typeof(MonoBehaviour));
				if (script != null) go.AddComponent(script);
			}
			return typeof(Component).IsAssignableFrom(type) ? (Object)go.GetComponent(type) : go;
		}

		/// <summary>
		/// Nothing is unloaded here. UnloadAsset below also does nothing, whereas Unity frees the
		/// asset's memory.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		public static void UnloadAsset(Object assetToUnload) { }
		internal static void Reset() { s_cache.Clear(); }
	}
}
