/*
 * Switches listed GameObjects on or off at two points of startup: the Awake lists in Awake, the
 * Start lists in Start. Null entries are skipped, and SetActive is called only when an object's
 * activeSelf differs from the wanted state.
 */
using UnityEngine;

//-----------------------------------------------------------
// 自動アクティブオン、オフ
//-----------------------------------------------------------
public class AutoActiveObject : MonoBehaviour
{
	public GameObject[]			m_EnableOnAwake = null;		// Awake時にアクティブオンするオブジェクト
	public GameObject[]			m_DisableOnAwake = null;	// Awake時にアクティブオフするオブジェクト

	public GameObject[]			m_EnableOnStart = null;		// スタート時にアクティブオンするオブジェクト
	public GameObject[]			m_DisableOnStart = null;	// スタート時にアクティブオフするオブジェクト

	void Awake()
	{
		foreach ( GameObject nowObj in m_EnableOnAwake )
		{
			if ( nowObj != null && !nowObj.activeSelf )
			{
				nowObj.SetActive(true);
			}
		}

		// Runs after the enable loop, so an object placed in both Awake lists ends up inactive.
		foreach ( GameObject nowObj in m_DisableOnAwake )
		{
			if ( nowObj != null && nowObj.activeSelf )
			{
				nowObj.SetActive(false);
			}
		}
	}

	void Start()
	{
		foreach ( GameObject nowObj in m_EnableOnStart )
		{
			if ( nowObj != null && !nowObj.activeSelf )
			{
				nowObj.SetActive(true);
			}
		}

		foreach ( GameObject nowObj in m_DisableOnStart )
		{
			if ( nowObj != null && nowObj.activeSelf )
			{
				nowObj.SetActive(false);
			}
		}
	}

	void Update()
	{
	}
}
