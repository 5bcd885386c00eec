using UnityEngine;

/// <summary>
/// Turns the object round and round about its z axis while m_isEnabled is set, one turn every
/// m_duration seconds of game time.
/// </summary>
public class TweenRotation360 : MonoBehaviour
{
	public bool		m_isEnabled;
	public float	m_duration = 1f;	// 1回転の秒数

	private float m_angle;

	void Update()
	{
		if( !m_isEnabled )
		{
			return;
		}
		m_angle = Mathf.Repeat( m_angle + 360f * Time.deltaTime / m_duration, 360f );
		transform.localRotation = Quaternion.Euler( 0f, 0f, m_angle );
	}
}
