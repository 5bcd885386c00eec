using UnityEngine;

/// <summary>
/// Calls Callback when the animator on this object has played its current animation to the end,
/// once for each play.
/// </summary>
public class AnimationEnd : MonoBehaviour
{
	public delegate void CallBack();

	public CallBack Callback;
	private Animator m_animator;
	private bool m_ended;

	void Awake()
	{
		m_animator = GetComponent<Animator>();
	}

	void Update()
	{
		if (m_animator == null || !m_animator.enabled) {
			return;
		}
		float time = UtilityScript.AnimatorGetNormalizeTime(m_animator, 0);
		if (time < 1f) {
			m_ended = false;
			return;
		}
		if (!m_ended) {
			m_ended = true;
			if (Callback != null) {
				Callback();
			}
		}
	}
}
