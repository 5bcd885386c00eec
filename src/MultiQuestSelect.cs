/*
 * Drives the multiplayer entry screen. startup hides the outer screen's objects and publishes the
 * player's id, name and level as Photon custom properties. It then connects, or, if already
 * connected, disconnects first and reconnects from OnDisconnectedFromPhoton. Once OnJoinedLobby
 * fires, the mode buttons appear and lead to room creation, a random join, or a spawned
 * MultiRoomList window whose item taps come back through listCallBack. AllSetActive hides the
 * objects in list and later restores their earlier states from backup, and the back, disconnect
 * and failure paths turn the buttons off and restore that backup. m_mode decides what backCommand
 * does, and errorMode holds off disconnect handling while a failure dialog is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マルチクエストセレクト。
/// </summary>
public class MultiQuestSelect : BBstPhotonMonoBehaviourReceiver {
	/// <summary>
	/// 制御モード.
	/// </summary>
	private enum ThisMode : int{
		None,
		Select,
		List,
		SelectWait,
		ListWait,
		JoinWait
	}

	/// <summary>
	/// Only backCommand reads this: None or Select leaves the screen, List or JoinWait falls back
	/// to Select, ListWait refreshes the room list, and SelectWait does nothing. Of these values,
	/// this class only ever assigns None, Select and List.
	/// </summary>
	private ThisMode m_mode;

	/// <summary>
	/// リストを押した際で非表示にするリスト
	/// </summary>
    public GameObject[] list;

	public QuestMultiManager manager;

	public GameObject listRoot;

	public GameObject cancelButton;

	public SortieConfirmation confirmation;

	/// <summary>
	/// 一覧等で非表示にするオブジェクト
	/// </summary>
	public GameObject[] buttons;

	/// <summary>
	/// オブジェクト非表示前の状態格納用
	/// </summary>
	private bool[] backup;

	/// <summary>
	/// ルーム一覧
	/// </summary>
	private List<QuestMultiManager.GameRoomInfo> lists = new List<QuestMultiManager.GameRoomInfo>();

	/// <summary>
	/// 一覧画面
	/// </summary>
	public GameObject listWindow;

	/// <summary>
	/// 生成した一覧画面
	/// </summary>
	private GameObject tempListWindow;

	/// <summary>
	/// エラー表示中はエラーの戻るボタンから戻れるように。
	/// </summary>
	private bool errorMode;

	/// <summary>
	/// 切断後に再接続するか
	/// </summary>
	private bool reconnectOnDisconnect;

	/// <summary>
	/// オブジェクト全体非表示処理
	/// </summary>
	/// <param name="f"></param>
	public void AllSetActive(bool f){
        // Allocated once and sized to list. If AllSetActive(true) runs before any hide, every
        // entry is restored to false, the array's default.
        if (backup == null)
        {
            backup = new bool[list.Length];
        }
        for (int i = 0; i < list.Length; ++i)
        {
            if (list[i] == null)
            {
                continue;
            }
            // Restoring reads the states captured by the last hide. For example, an entry that was
            // active is stored as true, turned off, and turned back on by the next
            // AllSetActive(true).
            if (f)
            {
                list[i].SetActive(backup[i]);
            }
            else
            {
                // Each hide overwrites backup, so hides and restores must alternate for the
                // original states to come back. A second hide in a row would record the
                // already-hidden false states.
                backup[i] = list[i].GetActive();
                list[i].SetActive(f);
            }
        }
	}

	/// <summary>
	/// 起動処理
	/// </summary>
	public void startup()
	{
		this.gameObject.SetActive(true);

		ScreenSwitchingDirecting.Ref.ScreenHide(
			delegate
		{
			//ResidentUIManager
			ResidentUIManager.Ref.ShortcutkeySuspend(true);

			//タイトル
			TitleBoard.Ref.SetTitle(LanguageManager.getText("マルチプレイ"), backCommand);

			//状態のシーケンス
			m_mode = ThisMode.None;
            // manager stays inactive until a room action or a list request turns it on.
            manager.gameObject.SetActive(false);

			TitleBoard.Ref.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);

            PhotonNetwork.player.name = StorageData.MyUserName;

            ExitGames.Client.Photon.Hashtable ht = new ExitGames.Client.Photon.Hashtable();
            AllSetActive(false);
            // Only the cancel button is visible while connecting. OnJoinedLobby swaps it for the
            // mode buttons.
            cancelButton.SetActive(true);

            //キャンセルボタンだけDispさせておく

            ht.Add("id", StorageData.MyUserId);
            ht.Add("name", StorageData.MyUserName);
            ht.Add("lv", (int)StorageData.playerSaveData.user_level);
            // Published under the keys id, name and lv so that other clients can read them from
            // this player.
            PhotonNetwork.player.SetCustomProperties(ht);

            // When PhotonRoomManager.Ref is null, all connection setup is skipped and only the
            // cancel button stays shown.
            if (PhotonRoomManager.Ref != null)
            {
                PhotonRoomManager.Ref.m_offlineEnable = false;
                PhotonNetwork.offlineMode = false;
                // autoJoinLobby makes the connection continue into the lobby set on the next line,
                // and that lobby join is what raises OnJoinedLobby.
                PhotonNetwork.autoJoinLobby = true;
                PhotonNetwork.lobby = new TypedLobby(AppMainScript.multiPlayVersion, LobbyType.Default);
                if (PhotonNetwork.connected)
                {
                    // Disconnecting with this flag set makes OnDisconnectedFromPhoton reconnect
                    // with the lobby settings above, instead of closing the screen.
                    reconnectOnDisconnect = true;
                    PhotonNetwork.Disconnect();
					GssSiteServer.ForceDispShortLoadingIcon(true);
                }
                else
                {
                    // クラッシュ対策
                    // SendOutgoing Exceptionの対策。
                    PhotonNetwork.CrcCheckEnabled = true;

                    Debug.LogWarning("PhotonNetwork.QuickResends = " + PhotonNetwork.QuickResends);
                    Debug.LogWarning("PhotonNetwork.networkingPeer.SentCountAllowance = " + PhotonNetwork.networkingPeer.SentCountAllowance);
                    // Cloud mode uses the bundled settings. Otherwise the master address comes
                    // from StorageData, and both paths pass the same version string that names the
                    // lobby.
                    if (StorageData.m_photonCloudMode)
                    {
                        PhotonNetwork.ConnectUsingSettings(AppMainScript.multiPlayVersion);
                    }
                    else
                    {
                        Debug.Log("PhotonNetworkServer URL= " + StorageData.m_photonNetworkServerURL);
                        PhotonNetwork.ConnectToMaster(StorageData.m_photonNetworkServerURL, (int)4530, "Lite", AppMainScript.multiPlayVersion);
                    }
					// The loading icon stays on until OnJoinedLobby turns it off.
					GssSiteServer.ForceDispShortLoadingIcon(true);
                }
            }
        });
	}

	/// <summary>
	/// ・クエストモード
	/// ・ランキングモード
	/// の選択窓を起動する。
	/// </summary>
	public void setup(){
		//タイトル
		TitleBoard.Ref.SetTitle ("マルチプレイ", backCommand);

		//その他
		m_mode = ThisMode.None;
        manager.gameObject.SetActive(false);

		ScreenSwitchingDirecting.Ref.ScreenHide(
			delegate
			{
                // Unlike startup, this shows the mode buttons straight away without waiting for a
                // lobby join.
                AllSetActive(false);
                //IG
                for (int i = 0; i < buttons.Length; ++i)
                {
                    if (buttons[i] == null)
                    {
                        continue;
                    }
                    buttons[i].SetActive(true);
                }
                //ボタン表示とシーンの表示
                ScreenSwitchingDirecting.Ref.ScreenDisplay(delegate {
				});
			});
		// Paired with the SetTerminalSleepConf(false) call made when backCommand leaves the
		// screen.
		AppMainScript.SetTerminalSleepConf(true);

	}

	/// <summary>
	/// 戻るボタンが押された場合の処理
	/// </summary>
	public void backCommand(){
		// When connected or still connecting, only a disconnect is issued here, and
		// OnDisconnectedFromPhoton later restores the buttons and the backed-up objects. When
		// offline, that restoration happens right here and this object is deactivated.
		if( m_mode == ThisMode.None || m_mode == ThisMode.Select ){
			AppMainScript.SetTerminalSleepConf(false);
            if (tempListWindow != null)
            {
                // A window already destroyed by MultiRoomList compares equal to null under Unity's
                // object equality, so it is skipped here.
                DestroyImmediate(tempListWindow);
                tempListWindow = null;
            }
            if (PhotonNetwork.connected)
            {
                ScreenSwitchingDirecting.Ref.ScreenHide(
                    delegate
                    {
                        PhotonNetwork.Disconnect();
                    }
                );
            }
            else if (PhotonNetwork.connecting)
            {
                ScreenSwitchingDirecting.Ref.ScreenHide(
                    delegate
                    {
                        PhotonNetwork.Disconnect();
                    }
                );
            }
            else
            {
                ScreenSwitchingDirecting.Ref.ScreenHide(
                    delegate
                    {
                        //IG
                        for (int i = 0; i < buttons.Length; ++i)
                        {
                            if (buttons[i] == null)
                            {
                                continue;
                            }
                            buttons[i].SetActive(false);
                        }
                        // 戻す
                        AllSetActive(true);
                        confirmation.setupNormal();
                        this.gameObject.SetActive(false);
                    }
                );
            }
		}else if(m_mode == ThisMode.List || m_mode == ThisMode.JoinWait){
			m_mode = ThisMode.Select;
		}else if( m_mode == ThisMode.ListWait ){
            //一覧が出ているので更新する
            updateList();
		}
	}
	/// <summary>
	/// 番号を指定して、部屋に訪ねに行く。
	/// </summary>
	/// <param name="index">Index.</param>
	public void listCallBack(int index){
		// lists is the same collection handed to MultiRoomList.setup, so item indexes line up with
		// it. Out-of-range and null entries are ignored.
		if (index < 0 || index >= lists.Count) {
			return;
		}

		if (lists [index] == null) {
			return;
		}

        // Cleared before the transition because MultiRoomList destroys its own window right after
        // calling this method.
        tempListWindow = null;
		ScreenSwitchingDirecting.Ref.ScreenHide(
			delegate {
				GssSiteServer.ForceDispShortLoadingIcon(true);
                manager.gameObject.SetActive(true);
				// Joins by room name, then follows the same steps as callRoomCreate and
				// callRoomRandom: board shown, outer objects restored, mode buttons hidden.
				manager.joinRoomCommand(lists [index].name);
				manager.setBoradDisp(true);
                cancelButton.SetActive(true);
                AllSetActive(true);
                for (int i = 0; i < buttons.Length; ++i)
                {
                    if (buttons[i] == null)
                    {
                        continue;
                    }
                    buttons[i].SetActive(false);
                }
			});
	}

    /// <summary>
    /// 現在の一覧を更新して表示させる
    /// </summary>
    public void updateList()
    {
        // Does nothing unless the list window created by callRoomJoin is still alive.
        if (tempListWindow == null)
        {
            return;
        }
        MultiRoomList list = tempListWindow.GetComponent<MultiRoomList>() ;
        //リセットしてからリクエストかけてやり直し
        list.removeList();
        //遷移先
        manager.gameObject.SetActive(true);
        // Put back under this object at the same local placement that callRoomJoin uses.
        tempListWindow.transform.parent = this.transform;
        tempListWindow.transform.localPosition = new Vector3(1000f, 0f, 0f);
        tempListWindow.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
        tempListWindow.transform.localScale = new Vector3(1f, 1f, 1f);

        // Room infos are requested again for the mission currently held by confirmation.
        lists = manager.getRoomInfos(confirmation.m_missionBase.mission_id);
        // リストを表示させる
        list.setup(lists);
        // 一番上に
        UIScrollBar comp = tempListWindow.GetComponentInChildren<UIScrollBar>();
        if (comp != null)
        {
            // The scroll bar goes back to the top and the scroll view is reset so the refreshed
            // list starts at its first row.
            comp.value = 0f;
            comp.barSize = 0.5f;
            comp.alpha = 1f;
        }
        UIScrollView uiS = tempListWindow.GetComponentInChildren<UIScrollView>();
        if (uiS != null) { uiS.ResetPosition(); }
        // モード変更
        m_mode = ThisMode.List;
    }

	/// <summary>
	/// 部屋を作る。
	/// </summary>
	public void callRoomCreate(){
		ScreenSwitchingDirecting.Ref.ScreenHide (
			delegate {
				GssSiteServer.ForceDispShortLoadingIcon(true);
                manager.gameObject.SetActive(true);
				manager.createRoomCommand();
				manager.setBoradDisp(true);
                // Restores the objects hidden by startup or setup while the manager's board takes
                // over the screen.
                AllSetActive(true);
                cancelButton.SetActive(true);
                //IG
                for (int i = 0; i < buttons.Length; ++i)
                {
                    if (buttons[i] == null)
                    {
                        continue;
                    }
                    buttons[i].SetActive(false);
                }
            }
		);
	}

	/// <summary>
	/// ランダムルームを探す。
	/// </summary>
	public void callRoomRandom(){
		ScreenSwitchingDirecting.Ref.ScreenHide (
			delegate {
				GssSiteServer.ForceDispShortLoadingIcon(true);
                manager.gameObject.SetActive(true);
				manager.joinRandomRoomCommand();
				manager.setBoradDisp(true);
                cancelButton.SetActive(true);
                AllSetActive(true);
                //IG
                for (int i = 0; i < buttons.Length; ++i)
                {
                    if (buttons[i] == null)
                    {
                        continue;
                    }
                    buttons[i].SetActive(false);
                }
            }
		);
	}

	/// <summary>
	/// ルームを検索する。閲覧。
	/// </summary>
	public void callRoomJoin(){
        manager.gameObject.SetActive(true);
        // A new window is instantiated on each call and tracked in tempListWindow, so back,
        // updateList and the failure handlers can find or destroy it.
        tempListWindow = (GameObject)Instantiate(listWindow);

        //遷移先
		tempListWindow.transform.parent = this.transform;
		// x=1000 matches the from position in MultiRoomList.startAnime, whose tween moves the
		// window to x=0 when it starts.
		tempListWindow.transform.localPosition = new Vector3(1000f, 0f, 0f);
		tempListWindow.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
		tempListWindow.transform.localScale = new Vector3(1f, 1f, 1f);

        MultiRoomList list = tempListWindow.GetComponent<MultiRoomList>();
        // Back-reference that MultiRoomList.finish and MultiRoomList.updateList call into.
        list.select = this;

        lists = manager.getRoomInfos(confirmation.m_missionBase.mission_id);

        // リストを表示させる
        list.setup(lists);

		// モード変更
		m_mode = ThisMode.List;
    }

	/// <summary>
	/// Raises the lobby cloud connect event.
	/// </summary>
	public override void OnConnectedToPhoton ()
	{
		base.OnConnectedToPhoton ();
	}


	/// <summary>
	/// Raises the connected to photon lobby event.
	/// </summary>
	public override void OnJoinedLobby ()
	{
		// Lobby reached: the loading icon goes off, the cancel button is swapped for the mode
		// buttons, and the screen is shown again.
		GssSiteServer.ForceDispShortLoadingIcon(false);
		base.OnJoinedLobby ();
        for (int i = 0; i < buttons.Length; ++i)
        {
            if (buttons[i] == null)
            {
                continue;
            }
            buttons[i].SetActive(true);
        }
        cancelButton.SetActive(false);
        ScreenSwitchingDirecting.Ref.ScreenDisplay(
            delegate {

            });
	}

	/// <summary>
	/// Raises the disconnected join lobby event.
	/// </summary>
	public override void OnDisconnectedFromPhoton()
	{
		base.OnDisconnectedFromPhoton ();
		// The flag is read and cleared first, so only the one disconnect requested by startup
		// triggers a reconnect.
		bool reconnect = reconnectOnDisconnect;
		reconnectOnDisconnect = false;
		// While a failure dialog is open, its OK handler does the restoration instead.
		if (errorMode) {
			return;
		}

		// Reconnects the same way startup does. The return skips the restoration, since the lobby
		// join will show the buttons again.
		if (reconnect) {
			PhotonNetwork.CrcCheckEnabled = true;
			if (StorageData.m_photonCloudMode)
			{
				PhotonNetwork.ConnectUsingSettings(AppMainScript.multiPlayVersion);
			}
			else
			{
				PhotonNetwork.ConnectToMaster(StorageData.m_photonNetworkServerURL, (int)4530, "Lite", AppMainScript.multiPlayVersion);
			}
			return;
		}

		//バックアップからオブジェクトを戻す
        for (int i = 0; i < buttons.Length; ++i)
        {
            if (buttons[i] == null)
            {
                continue;
            }
            // From here on this is a normal exit: the mode buttons go off, the outer objects are
            // restored and confirmation returns to its normal setup.
            buttons[i].SetActive(false);
        }
        //backup 有効無効処理
        AllSetActive(true);
        confirmation.setupNormal();
    }

	/// <summary>
	/// Raises the connection fail event.
	/// </summary>
	public override void OnConnectionFail (DisconnectCause cause)
	{
		base.OnConnectionFail (cause);
		// Set before the dialog opens and cleared only in the dialog's OK handler.
		errorMode = true;
		ScreenSwitchingDirecting.Ref.ScreenHide (
			delegate{
			});
        // Any open room list is destroyed at once so it cannot report a selection after the
        // failure.
        if (tempListWindow != null)
        {
            DestroyImmediate(tempListWindow);
            tempListWindow = null;
        }
        // ボタン消しとく
        cancelButton.SetActive(false);
		CommonMessageDialogScript.Ref.OpenDialog (LanguageManager.getText("通信に失敗しました"), "OK", true, 
			delegate {
                for (int i = 0; i < buttons.Length; ++i)
                {
                    if (buttons[i] == null)
                    {
                        continue;
                    }
                    buttons[i].SetActive(false);
                }
                //backup 有効無効処理
                AllSetActive(true);
                // manager is turned off only after the user dismisses the dialog.
                manager.gameObject.SetActive(false);
                confirmation.setupNormal();
                errorMode = false;
			}
		);
	}

	/// <summary>
	/// Raises the connection fail event.
	/// </summary>
	public override void OnFailedToConnectToPhoton (DisconnectCause cause)
	{
		// Same as OnConnectionFail, except that the OK handler also deactivates this object,
		// closing the multiplayer screen.
		base.OnFailedToConnectToPhoton (cause);
		errorMode = true;
		ScreenSwitchingDirecting.Ref.ScreenHide (
			delegate{
			});
        if (tempListWindow != null)
        {
            DestroyImmediate(tempListWindow);
            tempListWindow = null;
        }
        // ボタン消しとく
        cancelButton.SetActive(false);
        CommonMessageDialogScript.Ref.OpenDialog (LanguageManager.getText("通信に失敗しました"), "OK", true, 
			delegate {
                for (int i = 0; i < buttons.Length; ++i)
                {
                    if (buttons[i] == null)
                    {
                        continue;
                    }
                    buttons[i].SetActive(false);
                }
                this.gameObject.SetActive(false);
                errorMode = false;
                //backup 有効無効処理
                AllSetActive(true);
                manager.gameObject.SetActive(false);
                confirmation.setupNormal();
            }
		);
	}
}
