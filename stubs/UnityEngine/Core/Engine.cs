// Stand-in for UnityEngine's native player loop: object registry, life-cycle messages, the frame, coroutines, invokes, Instantiate copies and blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal class Invocation
		{
			public string method;
			public float at, rate;
			public Invocation(string method, float at, float rate) { this.method = method; this.at = at; this.rate = rate; }
		}

		internal static List<GameObject> Objects = new List<GameObject>();
		static List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		static Dictionary<Type, Dictionary<string, MethodInfo[]>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		internal static string PendingLevel;

		internal static void Reset()
		{
			foreach (GameObject go in Objects) {	// what the last world left in statics now reads as destroyed (== null)
				go.m_destroyed = true;
				foreach (Component c in go.m_components) c.m_destroyed = true;
			}
			Objects.Clear();
			s_destroyQueue.Clear();
			PendingLevel = null;
		}

		internal static void Register(GameObject go) { Objects.Add(go); }

		internal static IEnumerable<GameObject> Roots()
		{
			foreach (GameObject go in Objects.ToArray()) if (Object.Alive(go) && go.transform.m_parent == null && !go.m_asset) yield return go;
		}

		internal static List<GameObject> Subtree(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(go.transform, list);
			return list;
		}
		static void AddSubtree(Transform t, List<GameObject> list)
		{
			list.Add(t.m_gameObject);
			foreach (Transform c in t.m_children.ToArray()) AddSubtree(c, list);
		}

		internal static List<GameObject> ActiveSubtree(GameObject go)
		{
			return Subtree(go).FindAll(g => g.activeInHierarchy);
		}

		// After a SetActive / reparent: Awake+OnEnable for what became active, OnDisable for what stopped.
		internal static void ActivationChanged(GameObject go, List<GameObject> before)
		{
			HashSet<GameObject> active = new HashSet<GameObject>(before);
			foreach (GameObject g in Subtree(go)) {
				bool was = active.Contains(g), now = g.activeInHierarchy;
				if (was == now) continue;
				foreach (Component c in g.m_components.ToArray()) {
					if (!(c is Behaviour) || c.m_destroyed) continue;
					if (now) { Awaken(c); continue; }
					if (c is MonoBehaviour) foreach (Coroutine co in ((MonoBehaviour)c).m_coroutines.ToArray()) co.Stop();
					if (((Behaviour)c).m_enabled && Awoken(c)) Call(c, "OnDisable", null, false);
				}
			}
		}

		internal static void Awaken(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.m_awoken) {
				mb.m_awoken = true;
				Call(c, "Awake", null, false);
			}
			if (c is Behaviour && ((Behaviour)c).m_enabled && !c.m_destroyed && c.gameObject.activeInHierarchy) Call(c, "OnEnable", null, false);
		}

		static bool Awoken(Component c) { return !(c is MonoBehaviour) || ((MonoBehaviour)c).m_awoken; }
		internal static void EnabledChanged(Behaviour b)
		{
			if (b.m_enabled) Awaken(b);
			else if (Awoken(b)) Call(b, "OnDisable", null, false);
		}

		// Methods by name, any access level, declared anywhere in the class chain.
		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_methods.TryGetValue(type, out byName)) s_methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found)) {
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
				byName[name] = found = list.ToArray();
			}
			return found;
		}
		internal static bool Has(Component c, string name) { return Methods(c.GetType(), name).Length > 0; }

		// Calls a message method; returns its result (coroutine methods give an IEnumerator). Exceptions are logged as the engine does.
		internal static object Call(Component c, string name, object arg, bool withArg) { bool found; return Call(c, name, arg, withArg, out found); }
		internal static object Call(Component c, string name, object arg, bool withArg, out bool found)
		{
			found = false;
			foreach (MethodInfo m in Methods(c.GetType(), name)) {
				ParameterInfo[] ps = m.GetParameters();
				object[] args;
				if (ps.Length == 0) args = null;
				else if (withArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) args = new object[] { arg };
				else if (!withArg && ps[0].IsOptional) args = new object[] { ps[0].DefaultValue };
				else continue;
				found = true;
				try { return m.Invoke(c, args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			}
			return null;
		}

		internal static bool Send(GameObject go, string name, object arg)
		{
			bool any = false;
			foreach (Component c in go.m_components.ToArray()) {
				if (!(c is MonoBehaviour) || c.m_destroyed) continue;
				bool found;
				object r = Call(c, name, arg, true, out found);
				if (r is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, name);
				any |= found;
			}
			return any;
		}

		internal static List<Component> Collect(GameObject go, Type type, bool recursive, bool includeInactive, bool firstOnly)
		{
			List<Component> found = new List<Component>();
			foreach (GameObject g in recursive ? Subtree(go) : new List<GameObject> { go }) {
				if (recursive && !includeInactive && !g.activeInHierarchy && !g.m_asset) continue;
				foreach (Component c in g.m_components) {
					if (c.m_destroyed || !type.IsInstanceOfType(c)) continue;
					found.Add(c);
					if (firstOnly) return found;
				}
			}
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			Coroutine co = new Coroutine { m_owner = owner, m_method = method };
			if (routine == null) { co.m_done = true; return co; }
			co.m_stack.Add(routine);
			owner.m_coroutines.Add(co);
			co.Step();
			return co;
		}

		// ---- the frame -------------------------------------------------------------------------------

		internal static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in Objects.ToArray())
				if (Object.Alive(go) && go.activeInHierarchy)
					foreach (Component c in go.m_components.ToArray())
						if (c is MonoBehaviour && !c.m_destroyed) list.Add((MonoBehaviour)c);
			return list;
		}
		static bool Live(MonoBehaviour b) { return !b.m_destroyed && b.gameObject.activeInHierarchy; }

		internal static void Frame()
		{
			Time.Advance();
			foreach (MonoBehaviour b in Behaviours())
				if (!b.m_started && b.m_enabled && Live(b)) {
					b.m_started = true;
					object r = Call(b, "Start", null, false);
					if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, "Start");
				}
			Physics.Step();
			foreach (MonoBehaviour b in Behaviours()) if (b.m_enabled && b.m_started && Live(b)) Call(b, "Update", null, false);
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour b in Behaviours()) if (b.m_enabled && b.m_started && Live(b)) Call(b, "LateUpdate", null, false);
			GUI.BeginFrame();
			foreach (MonoBehaviour b in Behaviours()) if (b.m_enabled && Live(b) && Has(b, "OnGUI")) Call(b, "OnGUI", null, false);
			GUI.EndFrame();
			RunCoroutines(true);
			Input.EndFrame();
			FlushDestroyQueue();
			if (PendingLevel != null) Application.DoLoadLevel();
		}

		static void RunInvokes()
		{
			foreach (GameObject go in Objects.ToArray()) {
				if (!Object.Alive(go) || go.m_asset) continue;
				foreach (Component c in go.m_components.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.m_invokes.Count == 0) continue;
					foreach (Invocation inv in b.m_invokes.ToArray()) {
						if (b.m_destroyed || inv.at > Time.time || !b.m_invokes.Contains(inv)) continue;
						if (inv.rate < 0f) b.m_invokes.Remove(inv); else inv.at += Math.Max(inv.rate, 0.0001f);
						Call(b, inv.method, null, false);
					}
				}
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (MonoBehaviour b in Behaviours())
				foreach (Coroutine co in b.m_coroutines.ToArray())
					if (!co.m_done && Live(b) && co.Ready(endOfFrame)) co.Step();
		}

		// WWW requests that coroutines wait on; the host blocks on them so runs repeat.
		internal static List<WWW> AwaitedRequests()
		{
			List<WWW> list = new List<WWW>();
			foreach (MonoBehaviour b in Behaviours())
				foreach (Coroutine co in b.m_coroutines) if (co.m_wait is WWW && !((WWW)co.m_wait).isDone) list.Add((WWW)co.m_wait);
			return list;
		}

		// ---- destruction -----------------------------------------------------------------------------

		internal static void QueueDestroy(Object o, float t) { s_destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

		internal static void FlushDestroyQueue()
		{
			List<KeyValuePair<Object, float>> due = s_destroyQueue.FindAll(p => p.Value <= Time.time);
			s_destroyQueue.RemoveAll(p => p.Value <= Time.time);
			foreach (KeyValuePair<Object, float> p in due) if (Object.Alive(p.Key)) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object o)
		{
			Component comp = o as Component;
			if (comp is Transform) o = comp.gameObject;
			else if (comp != null) {
				DestroyComponent(comp);
				comp.m_gameObject.m_components.RemoveAll(x => ReferenceEquals(x, comp));
				return;
			}
			GameObject go = o as GameObject;
			if (go == null) { o.m_destroyed = true; return; }
			List<GameObject> tree = Subtree(go), before = ActiveSubtree(go);
			// As in the engine: the whole tree goes inactive first (every live behaviour's OnDisable), then each component ends
			// while the tree's others are still there, inactive (not found by FindObjectsOfType); then all are gone.
			foreach (GameObject g in tree) g.m_dying = true;
			ActivationChanged(go, before);
			foreach (GameObject g in tree) foreach (Component c in g.m_components.ToArray()) DestroyComponent(c, false);
			foreach (GameObject g in tree) { foreach (Component c in g.m_components) c.m_destroyed = true; g.m_destroyed = true; }
			Objects.RemoveAll(g => g.m_destroyed);
			if (go.transform.m_parent != null) go.transform.m_parent.m_children.RemoveAll(t => ReferenceEquals(t, go.transform));
			go.transform.m_parent = null;
		}

		static void DestroyComponent(Component c, bool gone = true)
		{
			if (c.m_destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				bool live = c.gameObject.activeInHierarchy;
				if (live && mb.m_enabled && mb.m_awoken) Call(c, "OnDisable", null, false);
				foreach (Coroutine co in mb.m_coroutines.ToArray()) co.Stop();
				mb.m_invokes.Clear();
				if (mb.m_awoken) Call(c, "OnDestroy", null, false);
			}
			c.m_destroyed = gone;
		}

		// ---- Instantiate -----------------------------------------------------------------------------

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null) {
				Object copy = (Object)Clone(original);
				copy.m_id = Object.NextId();
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, null, map);
			root.m_copy = true;
			foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
				if (p.Key is Component && !(p.Key is Transform)) CopyFields((Component)p.Key, (Component)p.Value, map);
			// A copy of blank art is a prefab of its own: its blanks' null fields get blanks two levels down.
			foreach (GameObject g in Subtree(root))
				if (g.m_placeholder && g.m_fill < 2) {	// (those filled deeper already keep what the host cleared)
					g.m_fill = 2;
					foreach (Component c in g.m_components.ToArray()) if (!(c is Transform)) FillPlaceholder(c);
				}
			root.name = src.name + "(Clone)";
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			if (src.transform.m_parent != null && position == null) {
				root.transform.position = src.transform.position;
				root.transform.rotation = src.transform.rotation;
			}
			foreach (GameObject g in Subtree(root))
				if (g.activeInHierarchy) foreach (Component c in g.m_components.ToArray()) if (!c.m_destroyed) Awaken(c);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, false);
			map[src] = go;
			go.m_active = src.m_active;
			go.tag = src.tag;
			go.layer = src.layer;
			go.isStatic = src.isStatic;
			go.m_placeholder = src.m_placeholder;
			go.m_fill = src.m_fill;
			go.m_bare = src.m_bare;
			Transform st = src.transform, t = go.transform;
			if (st.GetType() != typeof(Transform)) {
				go.m_components.Clear();
				t = (Transform)Activator.CreateInstance(st.GetType(), true);
				go.Attach(t);
				CopyFields(st, t, map);
			}
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			t.m_parent = parent;
			if (parent != null) parent.m_children.Add(t);
			foreach (Component c in src.m_components) {
				if (c is Transform || c.m_destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				if (c is Behaviour) ((Behaviour)copy).m_enabled = ((Behaviour)c).m_enabled;
				map[c] = copy;
			}
			foreach (Transform child in st.m_children.ToArray()) if (!child.m_destroyed) CopyTree(child.gameObject, t, map);
			return go;
		}

		static bool IsStub(Type t) { return t.Assembly == typeof(Object).Assembly; }

		// Copies what the engine would serialize (every field for stand-in types), re-pointing references into the copied tree.
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType) {
				if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform)) continue;
				bool stub = IsStub(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!stub && !Serialized(f)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, stub, 0));
				}
			}
		}

		internal static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			Type t = f.FieldType;
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>);
			return !typeof(Delegate).IsAssignableFrom(t) && !t.IsInterface && !t.IsPointer
				&& (t.IsValueType || t.IsArray || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsSerializable);
		}

		static object CopyValue(object v, Dictionary<object, object> map, bool stub, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Delegate) {
				Delegate d = (Delegate)v;
				object target;
				if (d.Target == null || d.GetInvocationList().Length > 1 || !map.TryGetValue(d.Target, out target)) return v;
				return Delegate.CreateDelegate(d.GetType(), target, d.Method);
			}
			if (v is Object) { object m; return map.TryGetValue(v, out m) ? m : v; }
			if (depth > 6) return v;
			if (v is Array) {
				Array a = (Array)((Array)v).Clone();
				if (a.Rank == 1) for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map, stub, depth + 1), i);
				return a;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList src = (IList)v, dst = (IList)Activator.CreateInstance(t);
				foreach (object o in src) dst.Add(CopyValue(o, map, stub, depth + 1));
				return dst;
			}
			if (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System")) {
				object copy = Clone(v);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(copy, CopyValue(f.GetValue(v), map, stub, depth + 1));
				return copy;
			}
			return v;
		}

		static MethodInfo s_clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object Clone(object o) { return s_clone.Invoke(o, null); }

		// ---- blank placeholders ----------------------------------------------------------------------

		// Null serialized fields of Unity object types get blank stand-ins (child GameObjects named after the field); arrays get a
		// few blanks and null entries a blank (unless the code makes the array itself and the host gives that field no count); a field named after a prefab gets a blank
		// prefab asset outside the scene.
		internal static void FillPlaceholder(Component c)
		{
			int levels = c.gameObject.m_fill;
			if (c is Renderer && ((Renderer)c).sharedMaterial == null) ((Renderer)c).sharedMaterial = new Material((Shader)null);	// blank art has a blank material
			if (c is Animator && ((Animator)c).runtimeAnimatorController == null) ((Animator)c).runtimeAnimatorController = new RuntimeAnimatorController();	// blank art animates
			if (c is SkinnedMeshRenderer && ((SkinnedMeshRenderer)c).sharedMesh == null) ((SkinnedMeshRenderer)c).sharedMesh = new Mesh();
			if (IsStub(c.GetType())) return;
			for (Type t = c.GetType(); t != null && !IsStub(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!Serialized(f)) continue;
					object v = f.GetValue(c);
					Type ft = f.FieldType;
					string path;
					bool dressed = EngineHost.PrefabFields.TryGetValue(t.Name + "." + f.Name, out path) || (ft.IsArray && EngineHost.PrefabFields.TryGetValue(t.Name + ".*", out path));
					// Strings and arrays are never null (as serialized); past the last level only widgets (stand-in components) are still given.
					if (v == null && ft == typeof(string)) f.SetValue(c, "");
					else if (dressed && path == "-") { if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0)); }	// the prefab leaves it empty
					else if (ft.IsArray && ft.GetArrayRank() == 1 && !EngineHost.PrefabFields.ContainsKey(t.Name + "." + f.Name) && SetByCode(f)) { if (v == null) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0)); }
					else if (v == null && ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(c, levels > 0 ? BlankArray(ft.GetElementType(), f.Name, c.gameObject, levels - 1, dressed ? int.Parse(path) : 6) : Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsArray && ft.GetArrayRank() == 1 && levels > 0 && (ft.GetElementType() == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft.GetElementType())) && !ft.GetElementType().IsAbstract)
						for (int i = 0; i < ((Array)v).Length; i++) { if (!Object.Alive((Object)((Array)v).GetValue(i))) ((Array)v).SetValue(Blank(ft.GetElementType(), f.Name + i, c.gameObject, levels - 1), i); }
					else if (levels <= 0 && !(typeof(Component).IsAssignableFrom(ft) && IsStub(ft))) continue;
					else if (v == null && ft.IsGenericType) f.SetValue(c, Activator.CreateInstance(ft));
					else if ((v == null || (v is Object && !Object.Alive((Object)v))) && typeof(Object).IsAssignableFrom(ft)) f.SetValue(c, dressed ? Resources.Load(path, ft) : Owner(ft, c.gameObject) ?? Sibling(ft, Prefab(c.transform), c) ?? Blank(ft, f.Name, c.gameObject, levels - 1));
				}
		}

		// A field of one of the game's scripts that this object or one above it carries points at that one, as a prefab's would.
		static object Owner(Type type, GameObject go)
		{
			if (!typeof(Component).IsAssignableFrom(type) || IsStub(type)) return null;
			for (Transform t = go.transform; t != null; t = t.m_parent) {
				Component c = t.m_gameObject.Find(type);
				if (c != null) return c;
			}
			return null;
		}

		// The prefab an object belongs to: the copy it was made in (a list row, a title board put under a screen), else its root.
		static Transform Prefab(Transform t)
		{
			while (t.m_parent != null && !t.m_gameObject.m_copy) t = t.m_parent;
			return t;
		}

		// A game script the same prefab already holds: a prefab's scripts point at one another (a screen and its managers), not
		// into copies put under it (each row its own); one that another field of this component holds is not handed again (a
		// prefab gives each field its own object).
		static Component Sibling(Type type, Transform t, Component self)
		{
			if (IsStub(type) || !typeof(MonoBehaviour).IsAssignableFrom(type)) return null;
			foreach (Component c in t.gameObject.m_components) if (c != self && !c.m_destroyed && type.IsInstanceOfType(c) && !Held(self, c)) return c;
			foreach (Transform child in t.m_children) if (!child.m_gameObject.m_copy) { Component c = Sibling(type, child, self); if (c != null) return c; }
			return null;
		}

		static bool Held(Component self, Component c)
		{
			for (Type t = self.GetType(); t != null && !IsStub(t); t = t.BaseType)
				if (Array.Exists(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), f => f.GetValue(self) == (object)c)) return true;
			return false;
		}

		// A blank array holds a few blanks, as a prefab's list would (Unity objects, "" strings, default values): the game indexes up to [5] by hand.
		static Array BlankArray(Type type, string name, GameObject owner, int levels, int count)
		{
			if (type == typeof(TextAsset)) count = 0;	// a data file the game lacks is missing, not blank
			Array a = Array.CreateInstance(type, count);
			for (int i = 0; i < a.Length; i++)
				if (typeof(Object).IsAssignableFrom(type)) a.SetValue(type.IsAbstract ? null : Blank(type, name + i, owner, levels), i);
				else if (type == typeof(string)) a.SetValue("", i);
			return a;
		}

		internal const int PrefabLevels = 3;

		static object Blank(Type type, string name, GameObject owner, int levels)
		{
			if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type)) {
				if (type.IsAbstract && type != typeof(Object)) return null;
				// A field named after a prefab holds a blank prefab asset outside the scene (no life cycle until instantiated).
				if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) {
					GameObject asset = new GameObject(name, true);
					asset.m_placeholder = true;
					asset.m_fill = levels;
					if (type == typeof(GameObject) || type == typeof(Object)) return asset;
					if (type == typeof(Transform)) return asset.transform;
					return asset.AddComponent(type);
				}
				// Each blank sits in a blank frame of its own, as prefab widgets sit in their panels: code that hides a widget's parent hides only it.
				GameObject frame = new GameObject("frame", owner.m_asset);
				frame.m_placeholder = true;
				frame.transform.SetParent(owner.transform, false);
				GameObject go = new GameObject(name, owner.m_asset);
				go.m_placeholder = true;
				go.m_fill = type == typeof(GameObject) ? PrefabLevels : levels;	// a GameObject field holds a prefab or object of its own: blank to full depth (filled only as scripts are asked for)
				go.transform.SetParent(frame.transform, false);
				if (type == typeof(GameObject) || type == typeof(Object)) return go;
				if (type == typeof(Transform)) return go.transform;
				return go.AddComponent(type);
			}
			return BlankAsset(type, name);
		}

		// An array the game's code stores into (outside constructors) is the code's to make: no blanks there.
		static Dictionary<Module, HashSet<int>> s_stored = new Dictionary<Module, HashSet<int>>();
		static bool SetByCode(FieldInfo f)
		{
			HashSet<int> tokens;
			if (!s_stored.TryGetValue(f.Module, out tokens)) {
				s_stored[f.Module] = tokens = new HashSet<int>();
				Type[] types;
				try { types = f.Module.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
				foreach (Type t in types)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						byte[] il = m.GetMethodBody() == null ? null : m.GetMethodBody().GetILAsByteArray();
						for (int i = 0; il != null && i + 4 < il.Length; i++) if (il[i] == 0x7D) tokens.Add(BitConverter.ToInt32(il, i + 1));	// stfld
					}
			}
			return tokens.Contains(f.MetadataToken);
		}

		internal static Object BlankAsset(Type type, string name)
		{
			if (type.IsAbstract) return null;
			try {
				Object o = (Object)Activator.CreateInstance(type, true);
				o.name = name;
				return o;
			}
			catch (MissingMethodException) { return null; }
		}
	}
}
