using UnityEngine;

/// <summary>
/// The "now loading" screen, opened and closed from anywhere.
/// </summary>
public class UINowLoadingScript : MonoBehaviour
{
	private static UINowLoadingScript m_instance;

	public UILabel m_label;

	public static void Open()
	{
		if( m_instance == null )
		{
			GameObject obj = new GameObject( "NowLoading" );
			DontDestroyOnLoad( obj );
			m_instance = obj.AddComponent<UINowLoadingScript>();
			m_instance.m_label = obj.AddComponent<UILabel>();
			m_instance.m_label.text = "NOW LOADING";
		}
		m_instance.gameObject.SetActive( true );
	}

	public static void Close()
	{
		if( m_instance != null )
		{
			m_instance.gameObject.SetActive( false );
		}
	}

	void OnDestroy()
	{
		if( m_instance == this )
		{
			m_instance = null;
		}
	}
}
