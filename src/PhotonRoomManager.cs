/*
 * Drives the lobby and room flow on Photon, from startup to game start. One scene instance is kept
 * in a static and either connects with the app version or stays offline, then shows the lobby room
 * list. UI button callbacks fill m_roomName, m_roomMaxPlayer and m_roomCreateFlag through the
 * create and join panels, and Login or GuestLogin later consume them to create or join a room.
 * Photon callbacks update the message label, the member list and the player name. The static
 * RoomState is read through roomState; CreateMap, ResourcesLoad, ResourcesLoadWait and StartGame
 * only move it forward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[RequireComponent(typeof(PhotonView))]
public class PhotonRoomManager : Photon.MonoBehaviour
{
	/// <summary>
	/// Stages of a session in order. Out, In, CreateMap, ResourcesLoad, ResourcesLoadWait and Game
	/// are set by this class; Last is not assigned here.
	/// </summary>
	public enum RoomState
	{
		Out,			// 未入室状態
		
		In,				// 入室
		
		CreateMap,		// マップの再生成
		ResourcesLoad,	// マップで使用されるリソースのダウンロード
		ResourcesLoadWait,
		Game, Last,			// ゲームスタート
	}
	
	/// <summary>
	/// When true, OnJoinedLobby leaves the team choice and the lobby panels as they are.
	/// </summary>
	public bool m_roomOutage = false;
	
	public UILabel m_stateLabel = null;
	public UILabel m_networkMessageLabel = null;
	
	public GameObject m_characterManagerObject;
	
	public GameObject m_EntryObject = null;				// ROOM入室時 プレーヤ名入力UI
	public GameObject m_LeavingObject = null;			// 入室完了時 ROOM退室ボタンUI
	public GameObject m_lobbyObject = null;				// ロビー(ROOM一覧, ROOM作成ボタン)UI
	public GameObject m_CreateRoomObject = null;		// ROOM作成時 ROOM設定UI
	
	public UILabel m_roomNameLabel = null;				// 作成ROOM名
	public UILabel m_roomNumLabel = null;				// 作成ROOM人数
	public UILabel m_playerNameLabel = null;			// 入室プレーヤ名
	public UILabel m_menberListLabel = null;
	
	public Transform[] m_spornPositionArray;

	private UILabel[] m_teamMSName = new UILabel[3];

	public ScrollMenu m_scrollMenu = null;

	public GameObject m_customListItemPrefab = null;
	public GameObject m_listPanelObject = null;

	private UIGrid m_listGrid = null;

	public bool m_offlineEnable = true;

	/// <summary>
	/// Static, filled from CsvbManager by CreateSelectQuest.
	/// </summary>
	private static QuestManager m_questManager = null;

	/// <summary>
	/// Counts SelectTeam calls; the first five are swallowed before any toggle takes effect.
	/// </summary>
	private int m_buttoncount = 0;
	private int m_charabuttoncount = 0;
	private string m_roomName;
	private int m_roomMaxPlayer;
	/// <summary>
	/// Set by CreateRoomEntry only when online. It tells Login and GuestLogin to create a room
	/// instead of joining one, and they clear it once used.
	/// </summary>
	private bool m_roomCreateFlag = false;
	private int m_myID;
	public string m_assetBundleCacheField = string.Empty;
	/// <summary>
	/// Battle member slot, counted from 1, chosen by OnPushChangeMS. OnPushMSSelectMenu turns it
	/// into a 0-based index and then sets it to 0.
	/// </summary>
	private int m_selectMember = 1;

	// シングルトン
	public static PhotonRoomManager Ref
	{ 
		get 
		{ 
			return m_singleton; 
		}
	}
	
	/**
	 * 状態遷移
	 */
	public static RoomState roomState
	{
		get
		{
			return m_roomState;
		}
	}

	/// <summary>
	/// Static team number, reset to 1 in OnJoinedLobby and set to 1 to 4 by SelectTeam.
	/// </summary>
	private static int m_selectTeam;
	
	/// <summary>
	/// Static, so it outlives any one instance; Start puts it back to Out.
	/// </summary>
	private static RoomState m_roomState = RoomState.Out;
	

	private static PhotonRoomManager m_singleton = null;

	/// <summary>
	/// A second instance logs an error and removes its own GameObject through
	/// PhotonNetwork.Destroy, keeping the first as the singleton. Offline mode comes from the first
	/// instance's flag and is set here, before Start decides whether to connect.
	/// </summary>
	void Awake() 
	{
		if( m_singleton != null ) {
			Debug.LogError( "シングルトンを多重生成しました" );
			PhotonNetwork.Destroy( this.gameObject );
		} else {
			m_singleton = this;
			PhotonNetwork.offlineMode = m_offlineEnable;
		}
	}

	// Use this for initialization
	void Start()
	{
		m_roomState = RoomState.Out;

		// 最初は入室UI必要ないので消しておく
		if(m_EntryObject){m_EntryObject.SetActive(false);}
		
		// In offline mode no server connection is made.
		if (!PhotonNetwork.offlineMode) {PhotonNetwork.ConnectUsingSettings(AppMainScript.appVersion);}
		
		// ロビーに移動したらすぐにRoomに入れるようにしておく
		PhotonNetwork.automaticallySyncScene = true;

		// Applies the frame rate held in TitleMenu to this scene.
		UnityEngine.Application.targetFrameRate = TitleMenu.m_frameRate;
		Debug.Log( "Application.targetFrameRate:" + UnityEngine.Application.targetFrameRate );
		
		// Called directly so the lobby UI shows at startup, including offline mode where no
		// connection is made.
		OnJoinedLobby();
	}
	
	// Update is called once per frame
	void Update()
	{
		string msInfo = " m:";
		// masterClient can be null outside a room; the label then shows a bare " m:".
		if (PhotonNetwork.masterClient != null) msInfo = " m:" + PhotonNetwork.masterClient.name;

		string ping= "  PING : " + PhotonNetwork.GetPing().ToString();
		
		// 接続状態のデバック表示
		if (m_stateLabel != null) {m_stateLabel.text = PhotonNetwork.connectionStateDetailed + ping + msInfo;}
	}


	/***************************************************
	 * 接続完了時
	 ***************************************************/
	void OnConnectedToPhoton()
	{	
		Debug.Log( "OnConnectedToPhoton()." );
	}
	
    /***************************************************
	 *  ルーム作成完了
	 ***************************************************/
    void OnCreatedRoom()
	{
		Debug.Log( "OnCreatedRoom()." );
    }
 
    /***************************************************
	 *  Leaveルーム成功
	 ***************************************************/
    void OnLeftRoom()
	{
		Debug.Log( "OnLeftRoom()." );
    }


	/***************************************************
	 *  切断された
	 ***************************************************/
	 void OnDisconnectedFromPhoton()
	{
		Debug.Log( "OnDisconnectedFromPhoton()." );
	}
	
	/***************************************************
	 * 失敗した場合
	 ***************************************************/
	void OnConnectionFail( DisconnectCause cause )
	{
		Debug.Log( "Photonサーバーとの通信が失敗しました\n" + cause );
	}
	
	/***************************************************
	 *  サーバーに接続失敗
	 ***************************************************/
	void OnFailedToConnectToPhoton( DisconnectCause cause )
	{
		Debug.Log( "Photonサーバーとの通信が失敗しました\n" + cause );
	}
	
	/***************************************************
	 *  ロビーに入った
	 ***************************************************/
	void OnJoinedLobby()
	{
		Debug.Log( "OnJoinedLobby()." );
		
		// The team reset and the panel switch are skipped while m_roomOutage is set.
		if (m_roomOutage == false) {
			m_selectTeam = 1;
			if (m_CreateRoomObject != null) {m_CreateRoomObject.SetActive(false);}
			m_lobbyObject.SetActive(true);
			if (m_LeavingObject != null) {m_LeavingObject.SetActive(false);}
			
			// 参加可能なルーム一覧を取得
			m_lobbyObject.GetComponent<ShowLobbyScript>().m_photonManager = PhotonRoomManager.Ref;
			// Gives the lobby script a back-reference to this singleton before filling it with the
			// current room list.
			m_lobbyObject.GetComponent<ShowLobbyScript>().SetRoomInfo( PhotonNetwork.GetRoomList() );
		}
	}
	
	/***************************************************
	 *  ロビーから切断された
	 ***************************************************/
	void OnLeftLobby()
	{
		Debug.Log( "OnLeftLobby()." );
	}
	
	/***************************************************
	 * ランダム入室に失敗
	 ***************************************************/
	void OnPhotonRandomJoinFailed( object[] codeAndMsg )
	{
		Debug.Log( "OnPhotonRandomJoinFailed()." );
	}
	
	/***************************************************
	 *  LobbyでのRoom一覧に更新があったときに呼ばれる
	 ***************************************************/
	void OnReceivedRoomListUpdate()
	{
		// The room list is only refreshed while the lobby panel is visible; a hidden lobby is
		// refilled by CancelCreate or OnJoinedLobby.
		if (m_lobbyObject == null) {return;}
		
		//ロビー表示中はリストを更新
		if ( m_lobbyObject.activeSelf ) {
			m_lobbyObject.GetComponent<ShowLobbyScript>().SetRoomInfo(PhotonNetwork.GetRoomList());
		}
	}

	/***************************************************
	 * ルーム入室完了
	 ***************************************************/
	public void OnJoinedRoom()
	{
		// Only the online master client sets the room open so that others can join.
		if(!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient) {PhotonNetwork.room.open = true;}

		if (m_LeavingObject != null) {m_LeavingObject.SetActive(true);}
		if (m_networkMessageLabel != null) {
			if (!PhotonNetwork.offlineMode) {
				m_networkMessageLabel.text = "ルームへの参加に成功しました";
			} else {
				m_networkMessageLabel.text = "オフラインモード";
				
			}
		}
		

		// An empty name defaults to Guest before the duplicate check below.
		if (string.IsNullOrEmpty(PhotonNetwork.playerName)) {PhotonNetwork.playerName = "Guest";}

		// If another player ID already uses this name, ":2", ":3" and so on are appended to the
		// original name, and the scan restarts from the first player (loop = -1 becomes 0 after
		// the increment). Example: "Guest" with "Guest" and "Guest:2" present becomes "Guest:2",
		// collides, and then becomes "Guest:3".
		int index = 2;
		string tmpName = PhotonNetwork.playerName;
		for (int loop = 0;	loop < PhotonNetwork.playerList.Length; 	loop++) {	
			if (PhotonNetwork.playerName == PhotonNetwork.playerList[loop].name && PhotonNetwork.player.ID != PhotonNetwork.playerList[loop].ID) {
				PhotonNetwork.playerName = tmpName + ":" + index;
				index++;
				loop=-1;
			}
		}

		// The state changes only after the final name is chosen.
		m_roomState = RoomState.In;
	}
	
	/***************************************************
	 *  ロビーに入ったら呼ばれる
	 ***************************************************/
	void OnConnectedToMaster()
	{
		Debug.Log( "OnConnectedToMaster()." );
	}
	
	/***************************************************
	 * ロビーもしくはルームの部屋数がMaxCcuを超えると呼ばれます
	 ***************************************************/
	void OnPhotonMaxCccuReached()
	{
		Debug.Log( "OnPhotonMaxCccuReached()." );
	}

	/// <summary>
	/// Photon passes the player in slot 0 and the changed properties in slot 1; this handler only
	/// logs them.
	/// </summary>
	void OnPhotonPlayerPropertiesChanged( object[] playerAndUpdatedProps )
	{
		if( playerAndUpdatedProps == null ) {
			return;
		}
		PhotonPlayer player = playerAndUpdatedProps[0] as PhotonPlayer;
		Hashtable props = playerAndUpdatedProps[1] as Hashtable;
		
		Debug.Log( "OnPhotonPlayerPropertiesChanged(). ID:" + player.ID );
		Debug.Log( "OnPhotonPlayerPropertiesChanged(). Name:" + player.name );
	}
	
	void OnUpdatedFriendList()
	{
		Debug.Log( "OnUpdatedFriendList()." );
	}
	
	void OnCustomAuthenticationFailed( string debugMessage )
	{
		Debug.Log( "OnCustomAuthenticationFailed()." );
	}
	
	/// <summary>
	/// Slot 0 holds the view and slot 1 the requesting player; the request is only logged.
	/// </summary>
	void OnOwnershipRequest( object[] viewAndPlayer )
	{
		PhotonView view = viewAndPlayer[0] as PhotonView;
		PhotonPlayer requestingPlayer = viewAndPlayer[1] as PhotonPlayer;
		
		Debug.Log( "OnOwnershipRequest()." );
	}

	/// <summary>
	/// MS Change
	/// </summary>
	public void OnPushChangeMS()
	{
		// Does nothing unless the save data enables MS selection.
		if ( !StorageData.saveData.m_appData.m_enableMsmSelect ) return;
		
		// The menu is built from UnitParam, and labels are set by index, so item order must match
		// UnitParam order.
		List<UICustomListItemScript> itemList = m_scrollMenu.Create<UnitParameter>( CsvbManager.UnitParam, OnPushMSSelectMenu );
		int loop;
		for (loop = 0; loop < itemList.Count; loop++) {
			itemList[loop].LabelText = string.Format( CsvbManager.UnitParam[loop].m_name );
		}
		
		// The pressed button's name picks the slot. It can be set after the menu is built because
		// OnPushMSSelectMenu fires only later, when an item is chosen.
		string buttonName = UIButton.current.name;
		switch (buttonName) {
		case "Change1": m_selectMember = 1; break;
		case "Change2": m_selectMember = 2; break;
		case "Change3": m_selectMember = 3; break;
		}
	}

	public void OnPushMSSelectMenu( int uniqId )
	{
		// The slot becomes a 0-based index, so Change2 stores its ID in BattleMember(1).
		StorageData.BattleMember( m_selectMember - 1 ).m_msmId = CsvbManager.GetMsmId( uniqId );

		m_scrollMenu.Release();

		// Stays 0 until the next Change button sets a slot.
		m_selectMember = 0;
	}

	/// <summary>
	/// Uses the debug quest list when one exists. Otherwise it tries the map list, and only if that
	/// setup returns false does it create the map and start the game at once.
	/// </summary>
	private void CreateSelectQuest()
	{
		m_questManager = CsvbManager.m_questManager;
		
		DeBugQuestList list = DeBugQuestList.Ref;
		if (list != null) {
			list.m_listPanelObject = m_listPanelObject;
			list.m_customListItemPrefab = m_customListItemPrefab;
			list.m_questData = m_questManager.QuestData;
			list.ListOpen(ListQuestSelectCB);

			m_listGrid = list.m_listGrid;
		} else {
			if (CreateSelectMap() == false) {
				CreateMap();
				StartGame();
			}
		}
	}

	private void ListQuestSelectCB(QuestData data)
	{
	}

	/// <summary>
	/// Returns false when the prefab, the panel or the grid is missing. Otherwise it adds one
	/// scaled list item per entry and returns true.
	/// </summary>
	private bool CreateSelectMap()
	{
		if (m_customListItemPrefab == null) {return false;}
		if (m_listPanelObject == null) {return false;}

		UIGrid listGrid = m_listPanelObject.transform.GetComponentInChildren<UIGrid>();
		if (listGrid == null) {return false;}

		m_listGrid = listGrid;

		PhotonStageManager photonStageManager = PhotonStageManager.Ref;
		int usedMapChipEntryNum = 0;
		if (usedMapChipEntryNum <= 0) {
			Debug.LogError("マップがひとつも登録されていません");
		}

		float scale = 0.5f;
		for (int entryIndex = 0; entryIndex < usedMapChipEntryNum; entryIndex++) {
			GameObject listItem = Instantiate(m_customListItemPrefab) as GameObject;
			listItem.layer = m_listGrid.gameObject.layer;
			listItem.transform.parent = m_listGrid.transform;
			// Items are stacked from the top of the grid: with scale 0.5 each step is 60, so
			// entries 0, 1 and 2 sit at y 250, 190 and 130.
			listItem.transform.localPosition = new Vector3(0.0f, 250f - 120f * scale * entryIndex, 1f);
			listItem.transform.localRotation = Quaternion.identity;
			listItem.transform.localScale = Vector3.one * scale;
			// Each item passes its drag on to the panel's scroll view.
			listItem.GetComponent<UIDragScrollView>().scrollView = m_listPanelObject.GetComponent<UIScrollView>();
			listItem.GetComponent<UICustomListItemScript>().LabelText = string.Format(photonStageManager.m_usedMapChip.name, entryIndex);
			listItem.GetComponent<UICustomListItemScript>().uniqID = entryIndex;
			listItem.GetComponent<UICustomListItemScript>().itemSelectCB = ListItemSelectCB;
		}
		
		return true;
	}

	/// <summary>
	/// Colliders are turned off at once so items can't be tapped during the 0.5 s delayed destroy.
	/// Because Destroy is delayed, childCount stays the same and the loop visits every child.
	/// </summary>
	private void ReleaseSelectMap()
	{
		if (m_listGrid == null) {return;}

		for (int index = 0; index < m_listGrid.transform.childCount; index++) {
			Transform listItem = m_listGrid.transform.GetChild(index);
			BoxCollider collider = listItem.GetComponent<BoxCollider>();
			collider.enabled = false; 
			Destroy(listItem.gameObject, 0.5f);
		}
	}

	private void ListItemSelectCB(int uniqId)
	{
	}

	// マップの再生成
	public void CreateMap()
	{
		PhotonStageManager photonStageManager = PhotonStageManager.Ref;
		photonStageManager.Create();
		m_roomState = RoomState.CreateMap;
	}

	public void ResourcesLoad()
	{
		m_roomState = RoomState.ResourcesLoad;
	}

	public void ResourcesLoadWait()
	{
		m_roomState = RoomState.ResourcesLoadWait;
	}
	
	public void StartGame()
	{
		m_roomState = RoomState.Game;
	}

	/***************************************************
	 * 他プレーヤー入室完了
	 ***************************************************/
	public void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		//　入室完了プレーヤ名を表示する
		if (m_networkMessageLabel != null) {
			m_networkMessageLabel.text = player.name + "さんが入室しました";
		}
		
		// 参加しているプレーヤー一覧を更新する
		UpdateMenberList( PhotonNetwork.playerList );
	}
	
	// ルーム参加メンバ全員のリストを作成
	private void UpdateMenberList( PhotonPlayer[] playerList )
	{
		if ( m_menberListLabel != null ) {
			// Resets the header so the list is rebuilt rather than appended to.
			m_menberListLabel.text = "参加メンバー\n";
			
			// 今入ったやつを追加して文字を打つ
			foreach ( PhotonPlayer player in playerList ) {
				if ( PhotonNetwork.player.ID == player.ID ) {
					m_menberListLabel.text += "[00FF00]" + player.name + "\n" ;
				} else {
					m_menberListLabel.text += "[FFFFFF]" + player.name + "\n" ;						
				}
			}
		}
	}

	/***************************************************
	 * ログイン
	 ***************************************************/
	public void Login()
	{
		PhotonNetwork.playerName = m_playerNameLabel.text;

		StorageData.MyUserName = PhotonNetwork.playerName;
		
		//入室ボタン機能では、入力機能はいらないので消して非表示にする
		m_EntryObject.SetActive(false);
		
		if(m_roomCreateFlag == true){
			m_roomCreateFlag = false;
			RoomOptions roomOption = new RoomOptions();
			
			TypedLobby typedLobby = new TypedLobby();
			
			// The byte cast keeps only the low 8 bits, so an entry of 300 becomes 44.
			roomOption.maxPlayers = (byte)m_roomMaxPlayer;

			PhotonNetwork.CreateRoom(m_roomName,roomOption,typedLobby);
		} else {
			PhotonNetwork.JoinRoom(m_roomName);
		}
	}

	/***************************************************
	 * ゲストログイン
	 ***************************************************/
	public void GuestLogin()
	{
		PhotonNetwork.playerName = "Guest";

		StorageData.MyUserName = PhotonNetwork.playerName;
		
		//入室ボタン機能では、入力機能はいらないので消して非表示にする
		m_EntryObject.SetActive(false);
		
		if(m_roomCreateFlag == true){
			m_roomCreateFlag = false;
			RoomOptions roomOption = new RoomOptions();
			
			TypedLobby typedLobby = new TypedLobby();
			
			roomOption.maxPlayers = (byte)m_roomMaxPlayer;

			PhotonNetwork.CreateRoom(m_roomName,roomOption,typedLobby);
		} else {
			PhotonNetwork.JoinRoom(m_roomName);
		}
	}

	/// <summary>
	/// The first five calls only count; from the sixth on, the toggle name sets the team (check3
	/// gives team 3). Names not listed leave the team unchanged.
	/// </summary>
	public void SelectTeam()
	{
		if (m_buttoncount < 5) {
			m_buttoncount += 1;
			return;
		}

		if (UIToggle.current != null) {
			switch (UIToggle.current.name) {
			case "check1": m_selectTeam = 1; break;
			case "check2": m_selectTeam = 2; break;
			case "check3": m_selectTeam = 3; break;
			case "check4": m_selectTeam = 4; break;
			}
		}
	}

	public void Selectchara()
	{
	}
	
	/// <summary>
	/// Only resets the state to Out; no Photon leave call is made here.
	/// </summary>
	public void LeavingButtonCB()
	{
		m_roomState = RoomState.Out;
	}

    //ButtonCall RoomCreate Button
	public void NewRoomCreate()
	{
		m_lobbyObject.SetActive(false);

		if (((PhotonNetwork.offlineMode == false))) {
			m_CreateRoomObject.SetActive(true);
		} else {
			CreateRoomEntry();
		}
	}

	/// <summary>
	/// Returns to the lobby and refreshes the room list, because updates are ignored while the
	/// lobby is hidden.
	/// </summary>
	public void CancelCreate(){
		m_CreateRoomObject.SetActive(false);
		m_lobbyObject.SetActive(true);
		m_lobbyObject.GetComponent<ShowLobbyScript>().SetRoomInfo( PhotonNetwork.GetRoomList() );
	}

	/// <summary>
	/// Cycles through the test scenes: MecanimTest or an empty name leads to MecanimTest2, then
	/// MUSOUmodeTest, then back to MecanimTest. Any other scene name does nothing.
	/// </summary>
	public void ChangeStage()
	{
		if(UnityEngine.Application.loadedLevelName == string.Empty || UnityEngine.Application.loadedLevelName == "MecanimTest"){
			UnityEngine.Application.LoadLevel("MecanimTest2");
		} else if (UnityEngine.Application.loadedLevelName == "MUSOUmodeTest") {
			UnityEngine.Application.LoadLevel("MecanimTest");
		} else if (UnityEngine.Application.loadedLevelName == "MecanimTest2") {
			UnityEngine.Application.LoadLevel("MUSOUmodeTest");
		}
	}

	/// <summary>
	/// int.Parse throws on text that isn't a number. Offline, the create flag stays false, so Login
	/// and GuestLogin call JoinRoom with this name.
	/// </summary>
	public void CreateRoomEntry(){
		
		m_roomName = m_roomNameLabel.text;
		m_roomMaxPlayer = int.Parse(m_roomNumLabel.text);
		
		if((!PhotonNetwork.offlineMode)) {
			m_roomCreateFlag = true;
		}
		
		m_CreateRoomObject.SetActive(false);
		m_EntryObject.SetActive(true);
		
		if (m_LeavingObject != null) {m_LeavingObject.SetActive(false);}
	}

	/// <summary>
	/// Stores the chosen room name and opens name entry. The create flag is left as it is, so Login
	/// joins while it is false.
	/// </summary>
	public void JoinRoomEntry(string roomName){
		m_roomName = roomName;
		
		m_lobbyObject.SetActive(false);
		m_CreateRoomObject.SetActive(false);
		m_EntryObject.SetActive(true);
		
		if (m_LeavingObject != null) {m_LeavingObject.SetActive(false);}
	}
	
	/// <summary>
	/// Flips the projector manager's enabled flag; if there is no manager, nothing happens.
	/// </summary>
	public void ShadowSwitch()
	{
		if ( GlobalProjectorManager.Get() ) {
			if ( GlobalProjectorManager.Get().enabled ) {
				GlobalProjectorManager.Get().enabled = false;
			} else {
				GlobalProjectorManager.Get().enabled = true;
			}
		}
	}
}
