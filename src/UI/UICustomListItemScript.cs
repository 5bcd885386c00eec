using UnityEngine;

/// <summary>
/// Base of the list items that carry a label: the key, the label text and the select callback,
/// called with the key when the item is clicked; an item with a check box shows the state its
/// owner reports.
/// </summary>
public class UICustomListItemScript : MonoBehaviour
{
	public UILabel		m_label;		// 表示ラベル
	public GameObject	m_checkMark;	// チェックボックスのチェック

	// チェックボックスの状態を問い合わせる
	public delegate void CheckBoxCB( int uniqID, out bool checkBox );
	public CheckBoxCB itemCheckBoxCB;

	protected System.Action<int>	m_itemSelectCB;		// 選択時のコールバック
	protected int					m_uniqID;			// アイテムのキー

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

	public string LabelText
	{
		get { return m_label.text; }
		set { m_label.text = value; }
	}

	// チェックの表示を問い合わせた状態に合わせる
	void LateUpdate()
	{
		if( itemCheckBoxCB != null && m_checkMark != null )
		{
			bool check;
			itemCheckBoxCB( m_uniqID, out check );
			m_checkMark.SetActive( check );
		}
	}

	void OnClick()
	{
		if( m_itemSelectCB != null )
		{
			m_itemSelectCB( m_uniqID );
		}
	}
}
