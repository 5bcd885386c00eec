using UnityEngine;

/// <summary>
/// Tweens a filled sprite's fill amount from m_from to m_to over m_duration seconds of game time,
/// then calls m_cb.
/// </summary>
public class TweenFilledTypeSprite : MonoBehaviour
{
	public UISprite	m_sprite;
	public float	m_duration = 1f;
	public float	m_from;
	public float	m_to;
	public EventDelegate.Callback m_cb;

	private float	m_time;
	private bool	m_playing;

	public void StartTween()
	{
		if( m_sprite == null )
		{
			m_sprite = GetComponent<UISprite>();
		}
		m_time = 0f;
		m_playing = true;
		m_sprite.fillAmount = m_from;
	}

	void Update()
	{
		if( !m_playing )
		{
			return;
		}
		m_time += Time.deltaTime;
		float rate = ( m_duration <= 0f ) ? 1f : Mathf.Clamp01( m_time / m_duration );
		m_sprite.fillAmount = Mathf.Lerp( m_from, m_to, rate );
		if( rate >= 1f )
		{
			m_playing = false;
			if( m_cb != null )
			{
				m_cb();
			}
		}
	}
}
