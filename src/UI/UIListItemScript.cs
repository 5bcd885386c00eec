using UnityEngine;

/// <summary>
/// Base of the list items: an item knows its key and calls the select callback with it when it
/// is clicked, while selection is allowed.
/// </summary>
public class UIListItemScript : MonoBehaviour
{
	protected System.Action<int>	m_itemSelectCB;		// 選択時のコールバック
	protected int					m_uniqID;			// アイテムのキー

	public bool isSelectOK = true;		// 選択できるか

	public int uniqID
	{
		get { return m_uniqID; }
		set { m_uniqID = value; }
	}

	public System.Action<int> itemSelectCB
	{
		get { return m_itemSelectCB; }
		set { m_itemSelectCB = value; }
	}

	void OnClick()
	{
		if( isSelectOK && m_itemSelectCB != null )
		{
			m_itemSelectCB( m_uniqID );
		}
	}
}
