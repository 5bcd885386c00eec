// Stand-in for UnityEngine's GameObject: components, activation (with Awake/OnEnable/OnDisable), tags, layers, lookups and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		internal bool m_keep;        // DontDestroyOnLoad
		internal bool m_asset;       // prefab / loaded asset: not in the scene, no life cycle
		internal bool m_placeholder; // blank art: missing components are added on demand
		internal int m_fill;         // placeholder levels left for blank fields
		internal bool m_bare;        // art only: on demand it gets engine/UI components, never game scripts
		internal bool m_copy;        // the root of an Instantiate copy: a prefab of its own, whose blanks take scripts from inside it
		internal bool m_dying;       // in Destroy: inactive while its components' OnDestroy run
		Transform m_transform;

		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Engine.Register(this);
			m_transform = new Transform();
			Attach(m_transform);
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_asset = asset;
			Engine.Register(this);
			m_transform = new Transform();
			Attach(m_transform);
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is Transform) m_transform = (Transform)c;
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_active; } }
		public bool GetActive() { return m_active; }
		public bool activeInHierarchy
		{
			get { return m_active && !m_asset && !m_dying && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value)
		{
			if (m_active == value) return;
			List<GameObject> before = Engine.ActiveSubtree(this);
			m_active = value;
			Engine.ActivationChanged(this, before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
			Component c = (Component)Activator.CreateInstance(type, true);
			if (c is Transform) {
				// A RectTransform takes the plain Transform's place, children and all.
				Transform old = m_transform, t = (Transform)c;
				t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
				t.m_parent = old.m_parent;
				t.m_children = old.m_children;
				foreach (Transform ch in t.m_children) ch.m_parent = t;
				if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = t;
				m_components[0] = t;
				t.m_gameObject = this;
				m_transform = t;
				return t;
			}
			Attach(c);
			if (m_placeholder && !(m_bare && !m_asset && type.Assembly != typeof(GameObject).Assembly)) Engine.FillPlaceholder(c);	// scripts the code adds to bare art start as the code makes them
			if (activeInHierarchy) Engine.Awaken(c);
			return c;
		}

		internal Component Find(Type type)
		{
			foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(Type type)
		{
			Component c = Find(type);
			// Unlike Unity, whose GetComponent never adds anything, a placeholder object here
			// creates and attaches a missing concrete component when asked for it. Bare art gets
			// this only for engine types.
			if (c == null && m_placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !(m_bare && type.Assembly != typeof(GameObject).Assembly)) {
				m_fill = Math.Max(m_fill, 1);	// a blank asked for is a blank with its own fields blank
				c = AddComponent(type);
			}
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components) if (!c.m_destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public Component[] GetComponents(Type type) { return Engine.Collect(this, type, false, true, false).ToArray(); }
		public T[] GetComponents<T>() { return Engine.Collect(this, typeof(T), false, true, false).ConvertAll(c => (T)(object)c).ToArray(); }
		public Component GetComponentInChildren(Type type)
		{
			List<Component> all = Engine.Collect(this, type, true, false, true);
			// When nothing matches, a placeholder falls back to GetComponent and so gets a new
			// component; Unity returns null. GetComponentInParent below does the same.
			return all.Count > 0 ? all[0] : (m_placeholder ? GetComponent(type) : null);
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return Engine.Collect(this, type, true, includeInactive, false).ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Engine.Collect(this, typeof(T), true, includeInactive, false).ConvertAll(c => (T)(object)c).ToArray(); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; t != null; t = t.m_parent) {
				Component c = t.m_gameObject.Find(type);
				if (c != null && t.m_gameObject.activeInHierarchy) return c;
			}
			return m_placeholder ? GetComponent(type) : null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject go in Engine.Subtree(this)) if (go.activeInHierarchy) any |= Engine.Send(go, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/")) {
				string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
				foreach (GameObject root in Engine.Roots()) {
					if (root.name != parts[0] || !root.activeInHierarchy) continue;
					Transform t = root.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.Objects) if (Alive(go) && go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.Objects) if (Alive(go) && go.tag == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}
	}
}
