using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The lobby's room list: one button per room; choosing one joins it through the room manager.
/// </summary>
public class ShowLobbyScript : MonoBehaviour
{
	public PhotonRoomManager	m_photonManager;		// 入室を頼む先
	public GameObject			m_roomButtonPrefab;		// ルームボタンのプレハブ
	public Transform			m_listRoot;				// ボタンを並べる親
	public float				m_buttonInterval = 60f;	// ボタンの間隔

	private List<GameObject> m_buttons = new List<GameObject>();

	// ルーム一覧を作り直す
	public void SetRoomInfo( RoomInfo[] rooms )
	{
		foreach( GameObject obj in m_buttons )
		{
			Destroy( obj );
		}
		m_buttons.Clear();

		Transform root = ( m_listRoot != null ) ? m_listRoot : transform;
		for( int i = 0; i < rooms.Length; i++ )
		{
			GameObject obj = Instantiate( m_roomButtonPrefab ) as GameObject;
			obj.transform.parent = root;
			obj.transform.localPosition = new Vector3( 0f, -m_buttonInterval * i, 0f );
			obj.transform.localScale = Vector3.one;
			RoomListButton button = obj.GetComponent<RoomListButton>();
			button.setup( rooms[i] );
			button.itemSelectCB = OnSelectRoom;
			m_buttons.Add( obj );
		}
	}

	private void OnSelectRoom( RoomInfo room )
	{
		m_photonManager.JoinRoomEntry( room.name );
	}
}
