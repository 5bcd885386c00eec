// Stand-in for UnityEngine's legacy Animation, AnimationState and AnimationClip: keeps the playing states; state time follows game time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		float m_Time, m_Last;
		internal bool m_Playing;
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public float speed = 1f;
		public float weight = 1f;
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip.length; } }
		public float time
		{
			get { if (m_Playing) { m_Time += (Time.time - m_Last) * speed; } m_Last = Time.time; return m_Time; }
			set { m_Time = value; m_Last = Time.time; }
		}
		internal bool Playing
		{
			get
			{
				if (!m_Playing) return false;
				if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever) return true;
				float t = time;
				if (speed >= 0f ? t >= length : t <= 0f) m_Playing = false;
				return m_Playing;
			}
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		// Run-time state, not copied: an Instantiate copy starts afresh, as in Unity.
		Dictionary<string, AnimationState> m_StateMap;
		int m_Owner;
		Dictionary<string, AnimationState> m_States
		{
			get
			{
				if (m_Owner != GetInstanceID() || m_StateMap == null) { m_Owner = GetInstanceID(); m_StateMap = new Dictionary<string, AnimationState>(); }
				return m_StateMap;
			}
		}
		public AnimationClip clip;
		public WrapMode wrapMode;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				// An unknown name creates a state with a fresh 1-second clip here, whereas Unity
				// returns null for a name it has no state for.
				if (!m_States.TryGetValue(name, out s))
				{
					AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip();
					c.name = name;
					s = new AnimationState { name = name, clip = c, wrapMode = wrapMode != WrapMode.Default ? wrapMode : c.wrapMode };
					m_States[name] = s;
				}
				return s;
			}
		}
		public AnimationClip GetClip(string name) { return this[name].clip; }
		public bool Play(string name)
		{
			foreach (AnimationState o in m_States.Values) o.m_Playing = false;
			AnimationState s = this[name];
			s.time = 0f;
			s.m_Playing = true;
			return true;
		}
		public void Blend(string name) { Blend(name, 1f, 0.3f); }
		public void Blend(string name, float targetWeight, float fadeLength)
		{
			AnimationState s = this[name];
			if (!s.m_Playing) { s.time = 0f; s.m_Playing = true; }
			// fadeLength is ignored and the weight is set at once, whereas Unity fades the weight
			// toward targetWeight over fadeLength seconds.
			s.weight = targetWeight;
		}
		public bool IsPlaying(string name) { AnimationState s; return m_States.TryGetValue(name, out s) && s.Playing; }
		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States.Values).GetEnumerator(); }
		public bool isPlaying { get { foreach (AnimationState s in m_States.Values) if (s.Playing) return true; return false; } }
	}
}
