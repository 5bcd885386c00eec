using UnityEngine;

/// <summary>
/// The twinkle of a gacha star: while enabled, the star's sprite grows and fades in a loop.
/// Reset puts it back to the start.
/// </summary>
public class BrilliantEffect : MonoBehaviour
{
	public float m_cycle = 1.0f;		// 一回のきらめきの時間
	public float m_maxScale = 1.3f;
	private UISprite m_sprite;
	private Vector3 m_baseScale = Vector3.one;
	private float m_time;

	void Awake()
	{
		m_sprite = GetComponent<UISprite>();
		m_baseScale = transform.localScale;
	}

	public void Reset()
	{
		m_time = 0f;
		transform.localScale = m_baseScale;
		if (m_sprite != null) {
			m_sprite.alpha = 1f;
		}
	}

	void Update()
	{
		m_time += Time.deltaTime;
		float rate = (m_cycle > 0f) ? (m_time % m_cycle) / m_cycle : 0f;
		transform.localScale = m_baseScale * Mathf.Lerp(1f, m_maxScale, rate);
		if (m_sprite != null) {
			m_sprite.alpha = 1f - rate;
		}
	}
}
