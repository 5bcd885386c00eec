// Stand-in for UnityEngine's Animator and its state records: keeps parameters and the played state per layer; state time follows game time (clips last 1 s);
// a bool parameter moves a layer to the state its controller's transition names; the first layer starts in the controller's default state.
using System.Collections.Generic;

namespace UnityEngine
{
	// The controller asset: of its state machine, the transitions a bool parameter drives (layer, parameter, value, state), as
	// the art gives them; a blank controller has none.
	public class RuntimeAnimatorController : Object
	{
		internal readonly List<KeyValuePair<int, string>> m_BoolStates = new List<KeyValuePair<int, string>>();
		internal string m_DefaultState;	// the state the first layer starts in (none: no state)
		public void SetDefaultState(string state) { m_DefaultState = state; }
		public void AddBoolTransition(int layer, string parameter, bool value, string state)
		{
			m_BoolStates.Add(new KeyValuePair<int, string>(layer, parameter + "=" + value + "=" + state));
		}
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		public int nameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool loop { get; internal set; }
		public bool IsName(string name)
		{
			if (m_Name == null) return Animator.StringToHash(name) == nameHash;
			return name == m_Name || m_Name.EndsWith("." + name) || name.EndsWith("." + m_Name);
		}
	}

	public struct AnimatorTransitionInfo
	{
		public bool IsUserName(string name) { return false; }
	}

	public struct AnimationInfo
	{
		public AnimationClip clip { get; internal set; }
		public float weight { get; internal set; }
	}

	public class Animator : Behaviour
	{
		class LayerState { public string name; public int hash; public float time; public float last; public float weight; }

		// Run-time state, not copied: an Instantiate copy starts afresh, as in Unity.
		Dictionary<int, object> m_Params;
		List<LayerState> m_LayerList;
		int m_Owner;
		List<LayerState> m_Layers { get { Own(); return m_LayerList; } }
		Dictionary<int, object> Params { get { Own(); return m_Params; } }
		void Own()
		{
			if (m_Owner == GetInstanceID() && m_Params != null) return;
			m_Owner = GetInstanceID();
			m_Params = new Dictionary<int, object>();
			m_LayerList = new List<LayerState>();
		}
		float m_Speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public int layerCount
		{
			get
			{
				int n = Mathf.Max(1, m_Layers.Count);
				if (runtimeAnimatorController != null) foreach (KeyValuePair<int, string> t in runtimeAnimatorController.m_BoolStates) n = Mathf.Max(n, t.Key + 1);
				return n;
			}
		}
		public float speed { get { return m_Speed; } set { foreach (LayerState l in m_Layers) Advance(l); m_Speed = value; } }

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (char ch in name)
			{
				crc ^= (byte)ch;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		LayerState Layer(int layer)
		{
			if (layer < 0) layer = 0;
			bool fresh = m_Layers.Count == 0;
			while (m_Layers.Count <= layer) m_Layers.Add(new LayerState { weight = m_Layers.Count == 0 ? 1f : 0f, last = Time.time });
			// the first layer starts in its controller's default state, as an animator with a controller does
			if (fresh && runtimeAnimatorController != null && runtimeAnimatorController.m_DefaultState != null)
				Start(m_Layers[0], runtimeAnimatorController.m_DefaultState, StringToHash(runtimeAnimatorController.m_DefaultState), 0f);
			return m_Layers[layer];
		}
		void Advance(LayerState l) { l.time += (Time.time - l.last) * m_Speed; l.last = Time.time; }

		T Get<T>(string name) { object v; return Params.TryGetValue(StringToHash(name), out v) && v is T ? (T)v : default(T); }
		public void SetBool(string name, bool value)
		{
			Params[StringToHash(name)] = value;
			if (runtimeAnimatorController == null) return;
			foreach (KeyValuePair<int, string> t in runtimeAnimatorController.m_BoolStates) {
				string[] p = t.Value.Split('=');
				// The state switches at once on this call, whereas Unity applies a transition
				// during its next update and may blend over the transition's duration.
				if (p[0] == name && p[1] == value.ToString() && Layer(t.Key).name != p[2]) Play(p[2], t.Key);
			}
		}
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetFloat(string name, float value) { Params[StringToHash(name)] = value; }
		/// <summary>
		/// dampTime and deltaTime are ignored and the value is set straight away, whereas Unity
		/// moves the parameter toward value with damping.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetInteger(string name, int value) { Params[StringToHash(name)] = value; }
		public void SetLayerWeight(int layer, float weight) { Layer(layer).weight = weight; }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Start(Layer(layer), stateName, StringToHash(stateName), normalizedTime);
		}
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			LayerState l = Layer(layer);
			Start(l, l.hash == stateNameHash ? l.name : null, stateNameHash, normalizedTime);
		}
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			// transitionDuration is ignored and the state simply plays, whereas Unity blends from
			// the current state over that duration.
			Play(stateName, layer, normalizedTime);
		}
		void Start(LayerState l, string name, int hash, float normalizedTime)
		{
			bool same = l.hash == hash;
			l.name = name;
			l.hash = hash;
			l.last = Time.time;
			if (!float.IsNegativeInfinity(normalizedTime)) l.time = normalizedTime;
			else if (!same) l.time = 0f;
		}
		public void Update(float deltaTime) { foreach (LayerState l in m_Layers) { Advance(l); l.time += deltaTime * m_Speed; } }
		public void Rebind() { m_Layers.Clear(); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			LayerState l = Layer(layer);
			Advance(l);
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_Name = l.name;
			info.nameHash = l.hash;
			info.normalizedTime = l.hash == 0 ? 0f : l.time;
			info.length = 1f;
			return info;
		}
		/// <summary>
		/// Always empty here because no transition is ever in progress, whereas Unity reports the
		/// target state while a transition runs.
		/// </summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layer) { return new AnimatorTransitionInfo(); }
		public AnimationInfo[] GetCurrentAnimationClipState(int layer)
		{
			LayerState l = Layer(layer);
			if (l.hash == 0) return new AnimationInfo[0];
			AnimationClip clip = new AnimationClip();
			clip.name = l.name ?? "";
			return new AnimationInfo[] { new AnimationInfo { clip = clip, weight = 1f } };
		}
	}
}
