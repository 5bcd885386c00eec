/*
 * Registers m_id with Bulletins while this object is active and removes it when the object is
 * disabled or destroyed. With m_autoAdd false, registration waits for SetScreenNumber, but removal
 * still happens.
 */
using UnityEngine;

/// <summary>
/// ゲーム開始から終了までスクリーンのIDを追加、削除する。
/// IDの追加の時間を管理したかったらm_autoAddをfalseにしてSetScreenNumber()で自分で追加
/// </summary>
public class TickerUpdate : MonoBehaviour
{
	public int m_id;
	public bool m_autoAdd = true;
	
	private void Start()
	{
		if( m_autoAdd && Bulletins.Ref != null )
		{
			Bulletins.Ref.ScreenNumberAdd(m_id);
		}
	}
	
	private void OnEnable()
	{
		if( m_autoAdd && Bulletins.Ref != null )
		{
			Bulletins.Ref.ScreenNumberAdd(m_id);
		}
	}
	
	private void OnDestroy()
	{
		ManualDelete();
	}
	
	private void OnDisable()
	{
		ManualDelete();
	}

	/// <summary>
	/// Registers the new id. Any earlier id is not removed here.
	/// </summary>
	public void SetScreenNumber(int id)
	{
		m_id = id;
		
		if( Bulletins.Ref != null )
		{
			Bulletins.Ref.ScreenNumberAdd(m_id);
		}
	}

	public void ManualDelete()
	{
		if( Bulletins.Ref != null )
		{
			Bulletins.Ref.ScreenNumberDelete(m_id);
		}
	}

	private void Update()
	{
	}
}
