using UnityEngine;

/// <summary>
/// A check box: each click turns the mark on or off and reports the new state.
/// </summary>
public class CheckBoxMarkScript : MonoBehaviour
{
	public UISprite m_mark;					// チェックマーク
	public System.Action<bool> m_callBack;	// 状態が変わった時

	private bool m_isCheck;

	void Start()
	{
		if( m_mark != null )
		{
			m_mark.enabled = m_isCheck;
		}
	}

	void OnClick()
	{
		m_isCheck = !m_isCheck;
		if( m_mark != null )
		{
			m_mark.enabled = m_isCheck;
		}
		if( m_callBack != null )
		{
			m_callBack( m_isCheck );
		}
	}
}
