using UnityEngine;

/// <summary>
/// Tweens a widget's width and height from one size to another.
/// </summary>
public class TweenDimensions : UITweener
{
	public Vector2 from;
	public Vector2 to;

	private UIWidget m_widget;

	protected override void OnUpdate( float factor, bool isFinished )
	{
		if( m_widget == null )
		{
			m_widget = GetComponent<UIWidget>();
		}
		Vector2 size = from + ( to - from ) * factor;
		m_widget.width = Mathf.RoundToInt( size.x );
		m_widget.height = Mathf.RoundToInt( size.y );
	}
}
