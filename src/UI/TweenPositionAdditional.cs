using UnityEngine;

/// <summary>
/// Tweens an offset added to the position the object had when the tween started.
/// </summary>
public class TweenPositionAdditional : UITweener
{
	public Vector3 from;
	public Vector3 to;

	private bool	m_hasBase;
	private Vector3	m_basePosition;

	protected override void OnUpdate( float factor, bool isFinished )
	{
		if( !m_hasBase )
		{
			m_hasBase = true;
			m_basePosition = transform.localPosition;
		}
		transform.localPosition = m_basePosition + from + ( to - from ) * factor;
	}

	// 終わりの位置にして止める
	public void Finish()
	{
		Sample( 1f, true );
		enabled = false;
	}
}
