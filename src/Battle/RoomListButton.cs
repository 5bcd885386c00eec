using UnityEngine;

/// <summary>
/// A row of the test lobby's room list: the room's name and players; a tap hands the room to itemSelectCB.
/// </summary>
public class RoomListButton : MonoBehaviour
{
	public delegate void CallBack(RoomInfo roominfo);

	public UnityEngine.UI.Text m_roomName;
	public UnityEngine.UI.Text m_playerNum;
	public CallBack itemSelectCB;
	private RoomInfo m_roomInfo;

	public void setup(RoomInfo roominfo)
	{
		m_roomInfo = roominfo;
		m_roomName.text = roominfo.name;
		m_playerNum.text = roominfo.playerCount + "/" + roominfo.maxPlayers;
		UnityEngine.UI.Button button = GetComponent<UnityEngine.UI.Button>();
		if (button != null) {
			button.onClick.AddListener(OnClick);
		}
	}

	public void OnClick()
	{
		if (itemSelectCB != null) {
			itemSelectCB(m_roomInfo);
		}
	}
}
