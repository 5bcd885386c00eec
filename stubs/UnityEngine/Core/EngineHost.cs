// Stand-in for the Unity player's own start-up: the entry the host example and tests use to build scenes, run frames and poke the UI.
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public interface IScreenText
	{
		string ScreenText { get; }
	}

	public static class EngineHost
	{
		static string s_resourcesPath, s_dataPath;
		// What the host knows of prefab fields ("Owner.m_field" -> value): a Resources path for an object, a length for an array.
		public static readonly Dictionary<string, string> PrefabFields = new Dictionary<string, string>();

		public static string ResourcesPath
		{
			get {
				if (s_resourcesPath == null)
					for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null && s_resourcesPath == null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) s_resourcesPath = Path.Combine(d.FullName, "Assets", "Resources");
				return s_resourcesPath ?? "Assets/Resources";
			}
			set { s_resourcesPath = value; }
		}
		public static string DataPath
		{
			get {
				if (s_dataPath == null) s_dataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");
				Directory.CreateDirectory(s_dataPath);
				return s_dataPath;
			}
			set { s_dataPath = value; PlayerPrefs.Reset(); }
		}

		// Resources folders of bare art (models): their placeholders never guess game scripts; the code adds its own.
		public static List<string> BarePaths = new List<string>();
		// Resources folders (path prefixes) of art that is not a prefab: missing art there, loaded without a type, is a blank of that kind.
		public static List<KeyValuePair<string, Type>> AssetKinds = new List<KeyValuePair<string, Type>>();

		// Forgets every object and all static engine state.
		public static void Reset()
		{
			Engine.Reset();
			BarePaths.Clear();
			AssetKinds.Clear();
			Time.Reset();
			Random.Reset();
			Input.Reset();
			Application.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			PhotonNetwork.Reset();
		}

		// A scene the game can load by name or index (Application.LoadLevel); build makes its root objects.
		public static void AddScene(string name, Action build) { Application.s_scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void LoadScene(string name)
		{
			Engine.PendingLevel = name;
			Application.DoLoadLevel();
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) {
				foreach (WWW w in Engine.AwaitedRequests()) w.Wait(TimeSpan.FromSeconds(30));
				Engine.Frame();
			}
		}

		// By name, or by the end of its path ("row/m_button": the first active m_button under an object named row).
		public static GameObject FindActive(string name)
		{
			GameObject found = GameObject.Find(name);
			if (found != null || !name.Contains("/")) return found;
			foreach (GameObject go in Engine.Objects)
				if (Object.Alive(go) && go.activeInHierarchy && ("/" + HierarchyPath(go.transform)).EndsWith("/" + name)) return go;
			return null;
		}
		static string HierarchyPath(Transform t) { return t.m_parent == null ? t.name : HierarchyPath(t.m_parent) + "/" + t.name; }

		// typeName may be "Ancestor/Type": the instance under an active object of that name.
		public static bool Click(string typeName, string method, params string[] args)
		{
			string under = typeName.Contains("/") ? typeName.Substring(0, typeName.LastIndexOf('/')) : null;
			if (under != null) typeName = typeName.Substring(under.Length + 1);
			foreach (GameObject go in Engine.Objects.ToArray()) {
				if (!Object.Alive(go) || !go.activeInHierarchy) continue;
				if (under != null && !Under(go.transform, under)) continue;
				foreach (Component c in go.m_components.ToArray()) {
					if (c.m_destroyed || (c.GetType().Name != typeName && c.GetType().FullName != typeName)) continue;
					MethodInfo m = Array.Find(c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), x => x.Name == method && x.GetParameters().Length == args.Length);
					if (m == null) continue;
					m.Invoke(c, Array.ConvertAll(m.GetParameters(), p => Convert.ChangeType(args[p.Position], p.ParameterType)));
					return true;
				}
			}
			return false;
		}

		static bool Under(Transform t, string name)
		{
			for (; t != null; t = t.m_parent) if (t.name == name) return true;
			return false;
		}

		public static bool Tap(string name)
		{
			GameObject go = FindActive(name) ?? Labelled(name);
			if (go == null) return false;
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			return true;
		}

		// A finger on the screen (pixels from the bottom left): pressed at from, held for frames frames while it moves
		// linearly to to, then lifted (one more frame). Input reports it as touch 0 and as the left mouse button, as a handheld does.
		public static void Touch(Vector2 from, Vector2 to, int frames)
		{
			frames = Math.Max(frames, 1);
			Vector2 last = from;
			for (int i = 0; i <= frames; i++) {
				Vector2 p = i == frames ? to : frames > 1 ? from + (to - from) * ((float)i / (frames - 1)) : from;
				TouchPhase phase = i == 0 ? TouchPhase.Began : i == frames ? TouchPhase.Ended : p == last ? TouchPhase.Stationary : TouchPhase.Moved;
				Input.SetTouches(new Touch { fingerId = 0, position = p, phase = phase });
				Input.mousePosition = p;
				Input.SetMouseButton(0, i < frames);
				RunFrames(1);
				last = p;
			}
			Input.SetTouches();
		}

		// The same on the centre of the active object of that name (its collider's, else its own), seen through the camera
		// that shows it, dragged by drag pixels.
		public static bool Touch(string name, int frames, Vector2 drag)
		{
			GameObject go = FindActive(name);
			if (go == null) return false;
			Collider c = Array.Find(go.GetComponents<Collider>(), x => x.enabled);
			Vector3 centre = c != null ? c.bounds.center : go.transform.position;
			Camera cam = ShownBy(go, centre);
			if (cam == null) return false;
			Vector2 p = cam.WorldToScreenPoint(centre);
			Touch(p, p + drag, frames);
			return true;
		}

		// The camera an object sits under (NGUI's UI), else the main camera or, failing that, the one drawn last of those that
		// draw its layer and have the point in view.
		static Camera ShownBy(GameObject go, Vector3 point)
		{
			for (Transform t = go.transform; t != null; t = t.m_parent) {
				Camera c = Array.Find(t.m_gameObject.GetComponents<Camera>(), x => x.enabled);
				if (c != null) return c;
			}
			List<Camera> cams = Camera.allCameras.Reverse().ToList();
			if (Camera.main != null) cams.Insert(0, Camera.main);
			return cams.FirstOrDefault(c => (c.cullingMask & (1 << go.layer)) != 0 && InView(c, point));
		}
		static bool InView(Camera c, Vector3 point)
		{
			Vector3 v = c.WorldToViewportPoint(point);
			return v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f && v.z >= c.nearClipPlane && v.z <= c.farClipPlane;
		}

		// With no object of that name: the nearest object up from a label reading that text that takes OnClick, or the first
		// one under it (a list row and its button); the newest such label (what opened last lies on top).
		static GameObject Labelled(string text)
		{
			foreach (GameObject g in Engine.Objects.ToArray().Reverse()) {
				if (!Object.Alive(g) || !g.activeInHierarchy || !g.m_components.Exists(c => c is IScreenText && ((IScreenText)c).ScreenText == text)) continue;
				for (Transform t = g.transform; t != null; t = t.m_parent) {
					GameObject b = Clicker(t);
					if (b != null) return b;
				}
			}
			return null;
		}
		static GameObject Clicker(Transform t)
		{
			if (!t.m_gameObject.activeInHierarchy) return null;
			if (t.m_gameObject.m_components.Exists(TakesClick)) return t.m_gameObject;
			foreach (Transform c in t.m_children) { GameObject b = Clicker(c); if (b != null) return b; }
			return null;
		}

		static bool TakesClick(Component c)
		{
			for (Type t = c.GetType(); t != null && c is MonoBehaviour; t = t.BaseType)
				if (t.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null) return true;
			return false;
		}

		public static void PressGui(string label) { GUI.Press(label); }

		public static string Screen()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in Engine.Roots()) if (root.activeInHierarchy) Print(root.transform, 0, sb);
			foreach (string s in GUI.Drawn) sb.Append("[gui] ").AppendLine(s);
			return sb.ToString();
		}
		static void Print(Transform t, int depth, StringBuilder sb)
		{
			if (!t.gameObject.activeInHierarchy) return;
			List<string> texts = new List<string>();
			foreach (Component c in t.gameObject.m_components)
				if (c is IScreenText && !c.m_destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled)) texts.Add(((IScreenText)c).ScreenText);
			if (texts.Count > 0) sb.Append(' ', depth * 2).Append(t.name).Append(": ").AppendLine(string.Join(" | ", texts));
			foreach (Transform c in t.m_children.ToArray()) Print(c, depth + 1, sb);
		}

		// A type of the loaded assemblies by short name (the game's scripts live outside this library).
		internal static Type FindType(string name, Type baseType)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types) if (t != null && t.Name == name && baseType.IsAssignableFrom(t)) return t;
			}
			return null;
		}
	}
}
