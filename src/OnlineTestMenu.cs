/*
 * Lists Photon rooms and lets the user create one. Start turns offline mode off and connects with
 * the app version, showing a loading icon. Once the lobby is joined, the icon and loading screen
 * are closed, buttons are built from the room list and the create button appears. Each room list
 * update rebuilds the buttons, and the static JoinRoom joins whichever room is stored in
 * m_joinRoom, then clears it.
 */
using UnityEngine;

public class OnlineTestMenu : MonoBehaviour {
	
	public GameObject m_roomListRootObj;
	public GameObject m_roomListButtonPrefab;
	public UnityEngine.UI.Text m_roomName;
	public UnityEngine.UI.Text m_roomPlayerNum;

	public GameObject m_createButton;

	private GameObject[] m_roomListObj;
	
	
	static private SceneNo m_backSceneNo = SceneNo.MyPage;
	static public SceneNo BackSceneNo {set { m_backSceneNo = value; } }
	static private RoomInfo m_joinRoom =  null;
	static public RoomInfo JoinRoomInfo {get { return m_joinRoom;}}
	
	// Use this for initialization
	void Start () {
		
		// The button stays hidden until the lobby is joined, so rooms cannot be created before the
		// connection is ready.
		m_createButton.SetActive(false);
		if( PhotonRoomManager.Ref != null ) {
			PhotonRoomManager.Ref.m_offlineEnable = false;	
			PhotonNetwork.offlineMode = PhotonRoomManager.Ref.m_offlineEnable;//ここでスイッチ
			PhotonNetwork.ConnectUsingSettings( AppMainScript.appVersion );// ここでルームリストを取得している
		
			//オンラインロード用アイコンを表示 
			GssSiteServer.ForceDispShortLoadingIcon(true);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnJoinedLobby(){//通信終了のシグナル
		
		//オンラインロード用アイコンを終了
		GssSiteServer.ForceDispShortLoadingIcon(false);
		//通信终了后 关闭NowLoading画面
		LoadingManager.Ref.LoadingDisable();
		
		CreateRoomList (PhotonNetwork.GetRoomList ());
		m_createButton.SetActive (true);
	}
	void OnReceivedRoomListUpdate(){
		CreateRoomList (PhotonNetwork.GetRoomList ());
	}
	
	
	void CreateRoomList(RoomInfo[] roominfo){

		// Old buttons are destroyed before building, so each rebuild matches the current list.
		if (m_roomListObj != null) {
			for (int i = 0; i < m_roomListObj.Length; i++) {
				Destroy (m_roomListObj [i]);
			}
		}
		//リスト表示の下にボタン
		m_roomListObj = new GameObject[roominfo.Length];
		for (int i = 0; i < roominfo.Length; i++) {
			GameObject obj = (GameObject)Instantiate (m_roomListButtonPrefab);
			RectTransform rect = obj.GetComponent<RectTransform> ();
			rect.parent = m_roomListRootObj.transform;
			// Buttons are stacked 85 units apart from the root: the third room (index 2) sits at y
			// 170.
			rect.anchoredPosition3D = new Vector3 (0, i*85, 0);
			rect.localScale = new Vector3 (1, 1, 1);
			rect.localRotation = new Quaternion ();
			RoomListButton bn = obj.GetComponent<RoomListButton>();
			bn.setup(roominfo[i]);
			// Each button reports its room to SelectRoom when it is selected.
			bn.itemSelectCB = SelectRoom;
			m_roomListObj [i] = obj;
		}
	}
	
	void SelectRoom(RoomInfo roominfo)
	{
	}

	//通信の画面
	public void backButton(){
		//オンラインロード用アイコンを終了
		GssSiteServer.ForceDispShortLoadingIcon(false);
		LoadingManager.Ref.LoadingDisable();
	}
	
	//ボタン入力
	static public void JoinRoom () {
		// Clearing after the call means a stored room is joined at most once.
		if(m_joinRoom != null){
			PhotonNetwork.playerName = StorageData.MyUserName;
			PhotonNetwork.JoinRoom(m_joinRoom.name);		
			m_joinRoom = null;
		}
	}
	
	//ボタン入力
	public void CreateRoom() {
		// The player limit comes from the text field; int.Parse throws on text that is not a whole
		// number, and the value is cast to byte for the room options.
		int MaxPlayer = int.Parse (m_roomPlayerNum.text);	
		
		RoomOptions roomOptions = new RoomOptions();
		TypedLobby plb = new TypedLobby();
		roomOptions.maxPlayers = (byte)MaxPlayer; 
		
		// The room name is taken from the text field, and a default TypedLobby is passed.
		PhotonNetwork.CreateRoom(m_roomName.text,roomOptions,plb);
	}
	
	public void OnJoinedRoom(){
		
	}
	
	private static EventDelegate.Callback aga;
	void OnFailedToConnectToPhoton(DisconnectCause cause) {
			// The empty callback is created once and shared by every dialog opened here.
			if(aga == null)
			{
				aga = () => {
				};
			}	
			// The dialog appends the disconnect cause to its message.
			CommonMessageDialogScript.Ref.OpenDialog(
				"Photonサーバーに繋げませんでした\n原因：" + cause
				,"再接続", true
				,aga );
			
    }
}
