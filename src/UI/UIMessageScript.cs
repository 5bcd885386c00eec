using UnityEngine;

/// <summary>
/// Plays a message like speech: m_messageSpeed characters a second of game time appear in the
/// label (an NGUI colour tag such as [ffff00] appears whole), then the named message is sent to
/// the given object.
/// </summary>
public class UIMessageScript : MonoBehaviour
{
	public UILabel	m_label;				// 表示ラベル
	public float	m_messageSpeed = 20f;	// 1秒に表示する文字数

	private string		m_text = string.Empty;
	private float		m_count;
	private int			m_length;
	private bool		m_playing;
	private GameObject	m_target;
	private string		m_method;

	public void PlayMessage( string text, GameObject target, string method )
	{
		if( m_label == null )
		{
			m_label = GetComponent<UILabel>();
		}
		m_text = text;
		m_target = target;
		m_method = method;
		m_count = 0f;
		m_length = 0;
		m_playing = true;
		m_label.text = string.Empty;
	}

	// 残りを一気に表示する
	public void ShowAllText()
	{
		if( m_playing )
		{
			m_length = m_text.Length;
			Finish();
		}
	}

	void Update()
	{
		if( !m_playing )
		{
			return;
		}
		m_count += m_messageSpeed * Time.deltaTime;
		while( m_count >= 1f && m_length < m_text.Length )
		{
			m_count -= 1f;
			m_length = NextLength( m_length );
		}
		if( m_length >= m_text.Length )
		{
			Finish();
		}
		else
		{
			m_label.text = m_text.Substring( 0, m_length );
		}
	}

	// 1文字進める(色タグはまとめて進める)
	private int NextLength( int length )
	{
		while( length < m_text.Length && m_text[ length ] == '[' )
		{
			int end = m_text.IndexOf( ']', length );
			if( end < 0 )
			{
				break;
			}
			length = end + 1;
		}
		return Mathf.Min( length + 1, m_text.Length );
	}

	private void Finish()
	{
		m_playing = false;
		m_label.text = m_text;
		if( m_target != null && !string.IsNullOrEmpty( m_method ) )
		{
			m_target.SendMessage( m_method, SendMessageOptions.DontRequireReceiver );
		}
	}
}
