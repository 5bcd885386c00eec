/*
 * Registers itself as the Ref instance of ScreenSwitchingSystem. It keeps m_twObject non-empty
 * after Awake and after each LateUpdate by falling back to a placeholder object that carries show
 * and hide tweens. LateUpdate also drops destroyed entries every frame.
 */
using UnityEngine;

/// <summary>
/// The screen-switching direction that the screens reach through Ref; the work is done by
/// ScreenSwitchingSystem, of which this is the resident, registered instance.
/// </summary>
public class ScreenSwitchingDirecting : ScreenSwitchingSystem
{
	private static ScreenSwitchingDirecting m_instance;

	public static ScreenSwitchingDirecting Ref
	{
		get
		{
			if( m_instance == null )
			{
				m_instance = GameObject.FindObjectOfType<ScreenSwitchingDirecting>();
			}
			return m_instance;
		}
	}

	private GameObject m_defaultTwObject;	// 画面が何も登録していない時に動かす空のオブジェクト

	void Awake()
	{
		m_instance = this;

		// 表示(グループ0)と非表示(グループ1)の移動を持つ空のオブジェクト:
		// 画面に動かす物が無くても演出の時間と終了のコールバックを保つ
		m_defaultTwObject = new GameObject( "ScreenSwitchingTween" );
		m_defaultTwObject.transform.parent = transform;
		m_defaultTwObject.transform.localPosition = Vector3.zero;
		// The tweens start disabled and only move this empty object: right to zero in group 0, and
		// back again in group 1.
		AddTween( 0, Vector3.right, Vector3.zero );
		AddTween( 1, Vector3.zero, Vector3.right );

		if( m_twObject == null || m_twObject.Length == 0 )
		{
			m_twObject = new GameObject[]{ m_defaultTwObject };
		}
	}

	private void AddTween( int group, Vector3 from, Vector3 to )
	{
		TweenPosition tw = m_defaultTwObject.AddComponent<TweenPosition>();
		tw.tweenGroup = group;
		tw.from = from;
		tw.to = to;
		tw.enabled = false;
	}

	// 破棄された画面のオブジェクトは登録から外す(無くなれば空のオブジェクトに戻す)
	void LateUpdate()
	{
		foreach( GameObject obj in m_twObject )
		{
			// Destroyed Unity objects compare equal to null, so one filtering pass removes them
			// all as soon as any is found.
			if( obj == null )
			{
				m_twObject = System.Array.FindAll( m_twObject, o => o != null );
				break;
			}
		}
		if( m_twObject.Length == 0 )
		{
			m_twObject = new GameObject[]{ m_defaultTwObject };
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
