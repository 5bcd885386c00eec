using UnityEngine;

/// <summary>
/// The "now loading" screen, opened and closed from anywhere: a resident, closed until opened.
/// </summary>
public class UINowLoadingScript : MonoBehaviour
{
	private static UINowLoadingScript m_instance;

	public UILabel m_label;

	public static void Open()
	{
		m_instance.gameObject.SetActive( true );
	}

	public static void Close()
	{
		if( m_instance != null )
		{
			m_instance.gameObject.SetActive( false );
		}
	}

	void Awake()
	{
		m_instance = this;
		gameObject.SetActive( false );
	}

	void OnDestroy()
	{
		if( m_instance == this )
		{
			m_instance = null;
		}
	}
}
