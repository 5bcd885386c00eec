/*
 * Runs the multiplayer lobby for a quest sortie on Photon: it joins a random matching room or
 * creates one, keeps one slot per room seat in parallel arrays (user ID, leader unit and pilot,
 * their save data, ready flags), and shares every change through the RoomData object's send
 * methods. Slot 0 holds the master client, and a slot is empty while its user ID is 0. Update
 * polls the timers (connect wait, sortie reply, host reply, nobody-joined), runs queued callbacks,
 * refreshes the board text and buttons, and rebroadcasts the leader when the shown team changes. A
 * sortie runs as sendActionStart, then GoToActionSceneOnline, then CreateMultiplayRoom_Q and _R on
 * the host, then MissionMultiplayStart_Q and _R on every member, then endUpdateData per slot, then
 * the fade into battle. responceBattle finally copies the collected data into StorageData.
 */
using UnityEngine;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using GssSiteSystem.GameConnect;
using GssSiteSystem;
using GssSiteSystem.GameConnectProt;
using GssSiteSystem.GameConnectSys;
using GameDataCommon;

public class QuestMultiManager : BBstPhotonMonoBehaviourReceiver {
	//multigame
	public int maxPlayer = 2;
	/// <summary>
	/// Resource path that the master client network-instantiates in initRoomData and
	/// OnMasterClientSwitched to create the shared RoomData object.
	/// </summary>
	public string rootName = "Prefabs/RoomInfo";
	public SortieConfirmation confirmation;
	public GameObject borad;
	public UILabel text;
	/// <summary>
	/// Holds MultiCallback delegates that StackOrActionCall pushes while no RoomData exists. Update
	/// pops one per frame once RoomData.Ref is set and wait is false. It is a stack, so several
	/// queued callbacks run in reverse push order.
	/// </summary>
	public System.Collections.Stack m_stack = new System.Collections.Stack();
	private float countTime;
	public float timeBase = 10.0f;
	/// <summary>
	/// Seconds left before the lobby gives up when no user other than slot 0 is present; Update
	/// counts it down and resets it to timeoutBase whenever someone else is in a slot.
	/// </summary>
	private float timeoutCount;
	public float timeoutBase = 180f;
	private bool reconnectMode = false;
	private bool nextScene = false;
	/// <summary>
	/// Set by OnLeftRoom so that the next OnJoinedLobby drops the Photon connection instead of
	/// staying in the lobby.
	/// </summary>
	private bool endConnect = false;
	private bool countDownMode = false;
	private bool startMode = false;
	private const bool ready_param = false;					//ready=false false=全員が出撃の手続きをしているとき
	/// <summary>
	/// While true, Update stops after its timer blocks, so queued callbacks, button states, names
	/// and leader broadcasts freeze; set during the sortie hand-off and cleared on cancel or
	/// failure.
	/// </summary>
	private bool wait = false;
	/// <summary>
	/// Local player's ready toggle; flipped by callReadyButton and sent to the room, and also read
	/// by updateBordText to choose the guest's board text.
	/// </summary>
	private bool readyButtonFlag = false;
	private const string SPRITE_REDEY_OK = "ui_qus_ready_txt";
	private const string SPRITE_REDEY_CANCEL = "ui_qus_cancel_txt";
	/// <summary>
	/// Caps how many rooms getRoomInfos(mission_id) returns; stopCountDown also uses it as an index
	/// into Texts, which selects entry 10.
	/// </summary>
	private const int room_num = 10;
	/// <summary>
	/// Messages are picked by position and passed through LanguageManager.Format or getText; entry
	/// 7 takes countTime as its {0:0.00} argument.
	/// </summary>
	private string[] Texts = {
		"マルチプレイ"//0
		, "ルームの生成ができませんでした"//1
		, "通信エラーが発生しました\n再度接続を行いますか？" //2
		, "マッチング待機中に\n通信が切断されました\nマッチングを中断します"//3
		, "ホストが部屋を抜けた為、ルームから切断されました"//4
		, "参加者が揃い次第出撃します\n（３分間マッチングがない場合\nマッチングを中止します）"//5
		, "参加者が揃ったので出撃します"//6
		, "あと{0:0.00}\u0008秒で出撃します"//７
		, "参加者が見つかりませんでした\n少し時間をおいてから\n再度マルチ出撃を試みてください"//8
		, "通信同期中です。しばらくおまちください"//9
		, "通信の同期に失敗しました。\n再度マッチングをおこないます"//10
		, "出撃準備完了"//11
		, "出撃準備解除"//12
		, "全員が出撃準備完了していません\n撃してもよろしいですか？"//13
		, "出撃してもよろしいですか？"//14
		, "人数が１人の為出撃できませんでした"//15
		, "出撃準備が整いましたら\n出撃準備完了のボタンを押してください\n全員の出撃準備が完了しないと出撃できません"//16
		, "ホストの出撃を待っています\nユニットを変更したい場合は\n準備解除のボタンを押してください"//17
		, "全員の出撃準備が完了しています\n出撃ボタンを押してクエストに出撃してください"//18
		, "全員の出撃準備が完了していません\n自分を含め全員が準備完了していないと出撃できません"//19
		, "ルームに入室できませんでした\n満員もしくはルームがありません"//20
		, "プレイヤーが２名以上いないと出撃できません"//21
		, "全員の出撃準備が完了していないため\n出撃できませんでした"//22
		, "ルームが満室の為\n入れませんでした"//23
		, "他のプレイヤーからの応答がないため\nルームから退出しました"//24
		, "出撃がキャンセルされました"//25
		, "通信が切断されたため\nルームから退出しました"//26
		};
	private float timeOutLimit = 30.0f;						//通信タイムアウト失敗リトライまでの時間(30秒)
	/// <summary>
	/// Seconds elapsed since networkStart, compared against timeOutLimit while connectWaitMode is
	/// on. Start makes the two equal, and because the test is strictly greater-than, no timeout
	/// fires before networkStart resets it to 0.
	/// </summary>
	private float baseTime;
	public GameObject cancelButton;
	/// <summary>
	/// True from networkStart until Photon connects or fails; while true, Update advances baseTime
	/// and aborts the attempt once it passes timeOutLimit.
	/// </summary>
	private bool connectWaitMode;
	/// <summary>
	/// Marks that the player is inside the multiplayer flow; OnDisconnectedFromPhoton ignores
	/// disconnects while it is false.
	/// </summary>
	private bool connecting = false;
	/// <summary>
	/// Set when the connect wait times out. While it stays set, the Photon callbacks below
	/// disconnect or return early instead of continuing a stale attempt. networkStart clears it
	/// through TimeOutCheck.
	/// </summary>
	public static bool timeOutMode = false;
	/// <summary>
	/// With int.MaxValue as the limit, a failed CreateRoom goes back to createRoomCommand through
	/// OnPhotonRandomJoinFailed on every failure. ReCreateCount is part of the room name, so each
	/// retry asks for a different name.
	/// </summary>
	int MaxReCreateCount = int.MaxValue;
	int ReCreateCount;
	/// <summary>
	/// Last peer state seen; used only to log state changes when debugMode is on.
	/// </summary>
	PeerState tempState;
	public static void TimeOutCheck() {
		if (timeOutMode) {
			timeOutMode = false;
		}
	}
	/// <summary>
	/// Set by stopCountDown when a start was under way. Update then counts userSyncErrorTime down
	/// from userSyncErrorTextTime, for example 10 seconds, before restoring the waiting text,
	/// Texts[5].
	/// </summary>
	private bool userSyncErrorMode;
	private float userSyncErrorTextTime = 10.0f;
	private float userSyncErrorTime = 10.0f;
	/// <summary>
	/// Set when the server's start reply arrives. While it is set, Update returns early every frame
	/// until isAllEndUpdate reports that every occupied slot has sent its server data.
	/// </summary>
	private bool waitEndUpdateMode;
	public UIButtonControllerScript m_sortieButton;
	public UIButtonControllerScript m_radeyButton;
	public MultiQuestSelect selectMenuRoot;
	private bool playerNumErrorTextFlag = false;
	/// <summary>
	/// Armed in GoToActionSceneOnline. If sortieWaitTimeOutNow exceeds sortieWaitTimeOutBase, the
	/// player leaves the room. endUpdateData resets the counter, so the limit measures time since
	/// the last slot reported rather than since the start.
	/// </summary>
	private bool waitSortieRPCMode;	//SortieのRPCが帰ってくることを待つ
	private float sortieWaitTimeOutNow;	//Sortie出撃を待つ時間
	private float sortieWaitTimeOutBase = 60.0f;//Sortie出撃を待つ限度時間
	/// <summary>
	/// Team index whose leader was last shared. Update rebroadcasts leader info whenever
	/// confirmation's centre team differs from it.
	/// </summary>
	private int teamNo = -1;
	/// <summary>
	/// Set on a guest after it sends AddPlayer to the host. Any UpdateInfo call clears it. If no
	/// callback is pending and WAIT_HOST_TIME seconds pass without a reply, Update leaves the room
	/// with Texts[24].
	/// </summary>
	public bool waitHostSend;
	private float waitHostSendTime;
	const float WAIT_HOST_TIME = 10.0f;
	#region オートクラスタリング用既存ユーザー情報保持
	/// <summary>
	/// The arrays in this region are parallel and indexed by slot. initRoomData sizes them all to
	/// the room's maxPlayers, and resetInfo, swapInfo and the disconnect handler must touch every
	/// one of them, or a slot's fields drift apart.
	/// </summary>
	private int[] userIDs;								//参加ユーザーID一覧
	private int[] unitID;								//ユニットID一覧
	private int[] unitLv;								//ユニットLv一覧
	private int[] unitMax;								//ユニットMax一覧
	private int[] charaID;								//パイロットID一覧
	private int[] charaLv;								//パイロットLv一覧
	private int[] charaMax;								//パイロットMax一覧
	private bool[] ready;								//ユーザー準備完了状態
	private bool[] startReady;							//ユーザー出撃準備完了状態
	private bool[] skill;								//スキルフラグ
	private string[] names;								//ユーザー名一覧
	private string[] ms_jsons;							//ユニットSaveDataJson
	private string[] pilot_jsons;						//パイロットSaveDataJson
	/// <summary>
	/// Filled from ms_jsons by UpdateInfo, then replaced by the server-issued unit data in
	/// endUpdateData before responceBattle copies it into the start info.
	/// </summary>
	private GssSiteSystem.GameConnectProt.s_ms_save_data[] msSave;						//ユニットSaveData
	private GssSiteSystem.GameConnectProt.s_pilot_save_data[] pilotSave;					//パイロットSaveData
	/// <summary>
	/// Per-slot flag that endUpdateData sets once that member's server start data has arrived;
	/// isAllEndUpdate ignores empty slots.
	/// </summary>
	private bool[] connectEndUpdate;						//データ更新終了フラグ
	private GssSiteSystem.GameConnectProt.s_mission_unit_data[] unitParams;
	private bool[] isCustomize;							//カスタマイズフラグ
	/// <summary>
	/// Taken only from the master client's endUpdateData message and copied into the mission start
	/// info by responceBattle.
	/// </summary>
	private byte m_isRareEnemy;							//レア敵遭遇フラグ
	#endregion
	public UISprite m_redaySprite;
	/// <summary>
	/// Ready state last written to the board; updateBordText rewrites the label only when this
	/// differs from the current state or a refresh is forced.
	/// </summary>
	bool m_bReadyFlag;
	/// <summary>
	/// Server response to the room creation request; responceBattle reads its first room_data entry
	/// for the room ID and falls back to "0" when it is null.
	/// </summary>
	GssSiteSystem.GameConnectProt.create_multiplay_room_R cRoom;
	/// <summary>
	/// Server response to the mission start request; responceBattle overlays the per-slot save data
	/// onto its lists and hands it to the battle scene.
	/// </summary>
	GssSiteSystem.GameConnectProt.mission_multiplay_start_R cStart;
	#region 初期化
	/// <summary>
	/// Replaces the inspector defaults of the countdown, the nobody-joined timeout and the connect
	/// timeout with values from the CSV constant table, so those three fields depend on that table
	/// being loaded first.
	/// </summary>
	void Start() {
		waitEndUpdateMode = false;
		debugMode = AppMainScript.enableConsoleLog;
		if (debugMode)
			PhotonNetwork.logLevel = PhotonLogLevel.Full;
		else
			PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;
		//時間系ForCsv
		countTime = timeBase = CsvbManager.ActionConstData[306].m_valueF;
		timeoutCount = timeoutBase = CsvbManager.ActionConstData[307].m_valueF;
		baseTime = timeOutLimit = CsvbManager.ActionConstData[308].m_valueF;
	}
	/// <summary>
	/// Skips the teardown when responceBattle has set nextScene, so the Photon connection and
	/// RoomData survive into the battle scene. Any other exit disconnects, switches Photon to
	/// offline mode and destroys RoomData.
	/// </summary>
	void OnDestroy() {
		connectWaitMode = false;
		m_stack.Clear();
		AppMainScript.SetTerminalSleepConf(false);
		if (nextScene == false) {
			reconnectMode = false;
			endConnect = false;
			if (PhotonNetwork.connected)
				PhotonNetwork.Disconnect();
			if (PhotonRoomManager.Ref != null) {
				PhotonRoomManager.Ref.m_offlineEnable = true;
				PhotonNetwork.offlineMode = true;
			}
			destroyRoomData();
		}
	}
	#endregion
	/// <summary>
	/// The order of the blocks matters. The connect and sortie timers run before the wait gate, so
	/// they still fire during a sortie. The update-wait block returns every frame until all data is
	/// in. Only after that do the RPC queue, button state, name labels and leader rebroadcast run.
	/// </summary>
	void Update() {
		#region 通信切断処理
		if (debugMode && tempState != PhotonNetwork.networkingPeer.State) {
			Debug.LogWarning(tempState + " to " + PhotonNetwork.networkingPeer.PeerState);
			tempState = PhotonNetwork.networkingPeer.State;
		}
		#endregion
		#region 待ちタイマー
		#region ConnectWait
		if (connectWaitMode) {
			// Example: with timeOutLimit at 30, the first frame where baseTime reaches 30.02 sets
			// timeOutMode, backs out with a disconnect and shows Texts[3]; later Photon callbacks
			// from this attempt then just disconnect.
			if (baseTime > timeOutLimit) {
				ScreenSwitchingDirecting.Ref.ScreenHide(() => { });
				QuestMultiManager.timeOutMode = true;
				backCommand(true);
				CommonMessageDialogScript.Ref.OpenDialog(
					LanguageManager.Format(Texts[3])
					, "OK"
					, true
					, () => {
						connecting = false;
						confirmation.setupNormal();
						// The dialog's OK switches the protocol to UDP and then back to TCP,
						// leaving Photon on TCP before the player can try again.
						PhotonNetwork.SwitchToProtocol(ExitGames.Client.Photon.ConnectionProtocol.Udp);
						PhotonNetwork.SwitchToProtocol(ExitGames.Client.Photon.ConnectionProtocol.Tcp);
					});
				// Returning here skips the rest of the frame, so the queue and UI blocks do not
				// run against the room being abandoned.
				return;
			}
			else {
				baseTime += RealTime.deltaTime;
			}
		}
		#endregion
		#region StartWait
		if (waitSortieRPCMode) {
			sortieWaitTimeOutNow += RealTime.deltaTime;
			// Example: with the 60-second limit and no endUpdateData arriving for 60.01 seconds
			// after the last reset, all sortie waits are cleared and the player leaves with
			// Texts[24].
			if (sortieWaitTimeOutNow > sortieWaitTimeOutBase) {
				waitSortieRPCMode = false;
				waitEndUpdateMode = false;
				wait = false;
				backCommand();
				CommonMessageDialogScript.Ref.OpenDialog(
					LanguageManager.Format(Texts[24])
					, "OK"
					, true
					, () => {
					});

			}
		}
		else {
			// Keeps the counter at zero outside the sortie wait, so each new sortie starts from a
			// full allowance.
			sortieWaitTimeOutNow = 0;
		}
		#endregion
		#region UpdateWait
		if (waitEndUpdateMode) {
			if (isAllEndUpdate()) {
				// Keeps wait set so the gate below stays closed while confirmation fades into the
				// battle; waitSortieRPCMode is dropped because every slot has now reported.
				wait = true;
				waitEndUpdateMode = false;
				waitSortieRPCMode = false;
				confirmation.FadeStartOnline(true);
			}
			return;
		}
		#endregion
		#endregion
		#region RPC順序保証処理
		// Nothing below may run before the room is set up or during a sortie hand-off; in
		// particular RoomData.Ref must exist for queued callbacks that send through it.
		if (confirmation == null || RoomData.Ref == null || wait) {
			return;
		}
		// Runs at most one queued callback per frame; the host-reply timer only advances on frames
		// when the queue is empty.
		if (m_stack.Count > 0) {
			object o = m_stack.Pop();
			if (o != null) {
				MultiCallback d = (MultiCallback)o;
				d();
			}
		}
		else {
			if (waitHostSend) {
				waitHostSendTime += RealTime.deltaTime;
				if (waitHostSendTime > WAIT_HOST_TIME) {
					waitHostSend = false;
					waitHostSendTime = 0f;
					CommonMessageDialogScript.Ref.OpenDialog(
						LanguageManager.Format(Texts[24])
						, "OK"
						, true
						, () => {
						});
					backCommand(true);
				}
			}
		}
		#endregion
		#region カウントダウン&WAIT処理
		if (userSyncErrorMode) {
			// Once the sync-error text has been shown for its full time, the board returns to the
			// waiting message.
			if (userSyncErrorTime <= 0) {
				userSyncErrorMode = false;
				text.text = LanguageManager.Format(Texts[5], countTime);
				text.color = Color.white;
			}
			else {
				userSyncErrorTime -= RealTime.deltaTime;
			}
		}
		// Re-enables the ready button each frame the gate is open; callSortie's disabling lasts
		// only because it also sets wait.
		if (!m_radeyButton.isEnabled) {
			m_radeyButton.isEnabled = true;
			m_radeyButton.suspend = false;
		}
		updateBordText();
		// Only the master client's sortie button is driven here. Example: two occupied slots with
		// the host ready and the guest not ready give isAllReady false, so the button is disabled
		// and suspended.
		if (PhotonNetwork.isMasterClient) {
			if (getPlayerNum() > 1 && isAllReady()) {
				if (!m_sortieButton.isEnabled) {
					m_sortieButton.isEnabled = true;
					m_sortieButton.suspend = false;
				}
			}
			else {
				if (m_sortieButton.isEnabled) {
					m_sortieButton.isEnabled = false;
					m_sortieButton.suspend = true;
				}
			}
		}
		#endregion
		#region 隊長情報更新
		updateUserName();
		// Reapplies every slot's ready label each frame at its on-screen position from
		// getGraphicsUpdateID, so ready changes that skip the UI (such as setReadyIndex) still
		// appear.
		for (int i = 0; i < ready.Length; i++) {
			if (getGraphicsUpdateID(i) != -1) {
				confirmation.setReadyLabelActive(getGraphicsUpdateID(i), ready[i]);
			}
		}
		// No slot arrays exist until initRoomData has run for a joined room, so the user checks
		// and leader sharing below need a room.
		if (userIDs == null) {
			return;
		}
		#endregion

		bool isOtherUser = false;
		#region ホスト以外のユーザーがいないかチェック
		if (userIDs != null) {
			// Starts at 1 because slot 0 is the host; any positive ID in a later slot means
			// another player is present.
			for (int i = 1; i < userIDs.Length; i++) {
				if (userIDs[i] > 0) {
					isOtherUser = true;
					break;
				}
			}
		}
		#endregion
		#region 誰もいない場合、一定時間後にNoticeMenuを出して戻る（クリックするまで戻れない）
		if (!isOtherUser) {
			timeoutCount -= RealTime.deltaTime;
			// Example: with timeoutBase at 180, three minutes with only slot 0 filled hides the
			// screen, leaves the room and shows Texts[8].
			if (timeoutCount <= 0) {
				ScreenSwitchingDirecting.Ref.ScreenHide(() => { });
				backCommand(true);
				CommonMessageDialogScript.Ref.OpenDialog(
					LanguageManager.Format(Texts[8])
					, "OK"
					, true
					, () => {
						confirmation.setupNormal();
					});
			}
		}
		else {
			timeoutCount = timeoutBase;
		}
		#endregion
		int t = confirmation.getCenterTeamNo();
		#region 別のパーティのデータに変えた時、隊長情報を共有する
		if (t != teamNo && userIDs != null) {
			// A guest whose AddPlayer the host has not yet answered has no slot. teamNo stays
			// unchanged, so the broadcast is retried on a later frame.
			if (getUserIndex(StorageData.MyUserId) == -1) {
				return;
			}
			teamNo = t;
			int uID, uLv, uMax;
			confirmation.getLeaderUnit(out uID, out uLv, out uMax);
			int cID, cLv, cMax;
			confirmation.getLeaderChara(out cID, out cLv, out cMax);
			s_ms_save_data ms = confirmation.getCneterTeamLeaderUnit();
			s_pilot_save_data pilot = confirmation.getCneterTeamLeaderPilot();
			string ms_json = null;
			string pilot_json = null;
			if (ms != null) {
				ms_json = ComvertSystem.serialize(ms);
			}
			if (pilot != null) {
				pilot_json = ComvertSystem.serialize(pilot);
			}
			// Stores the new leader in the local slot first; the sends below read ms_jsons and
			// pilot_jsons back from that slot.
			UpdateInfo(getUserIndex(StorageData.MyUserId), StorageData.MyUserId, uID, uLv, uMax, cID, cLv, cMax, false, ms_json, pilot_json, confirmation.getCneterTeamLeaderUnitSkill(), confirmation.isCustomizeLeaderUnit());
			// The master client writes its own slot straight to every client and rebuilds the
			// room's custom properties so lobby listings show the new leader. A guest sends its
			// update to the master, which redistributes it.
			if (PhotonNetwork.isMasterClient) {
				RoomData.Ref.sendClient_UpdateUnit(getUserIndex(StorageData.MyUserId), StorageData.MyUserId, uID, uLv, uMax, cID, cLv, cMax, false, ms_jsons[getUserIndex(StorageData.MyUserId)], pilot_jsons[getUserIndex(StorageData.MyUserId)], confirmation.getCneterTeamLeaderUnitSkill(), confirmation.isCustomizeLeaderUnit());
				// Clears the cached properties before SetCustomProperties so the fresh table from
				// getUpdateRoomInfo replaces them.
				PhotonNetwork.room.customProperties.Clear();
				PhotonNetwork.room.SetCustomProperties(getUpdateRoomInfo());
			}
			else {
				RoomData.Ref.sendUpdateInfo(StorageData.MyUserId, uID, uLv, uMax, cID, cLv, cMax, false, ms_jsons[getUserIndex(StorageData.MyUserId)], pilot_jsons[getUserIndex(StorageData.MyUserId)], confirmation.getCneterTeamLeaderUnitSkill(), confirmation.isCustomizeLeaderUnit());
			}
		}
		#endregion
	}
	#region 各種Photon仕組み
	/// <summary>
	/// Going to the background while online drops the Photon connection and shows Texts[26].
	/// Returning to the foreground shows the same message if no dialog is open and backs out with a
	/// disconnect. Both cases are skipped offline, before a room is set up, and during the sortie
	/// hand-off.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (PhotonNetwork.offlineMode)
			return;
		if (confirmation == null || RoomData.Ref == null || wait) {
			return;
		}
		if (pauseStatus && !PhotonNetwork.offlineMode) {
			PhotonNetwork.Disconnect();
			if (!CommonMessageDialogScript.Ref.isOpened) {
				CommonMessageDialogScript.Ref.OpenDialog(LanguageManager.Format(Texts[26])
					, "OK"
					, true
					, () => {
					});
			}
		}
		else {
			if (!CommonMessageDialogScript.Ref.isOpened) {
				CommonMessageDialogScript.Ref.OpenDialog(LanguageManager.Format(Texts[26]), "OK", true, () => {
				});
			}
			backCommand(true);
		}
	}
	/// <summary>
	/// Sets endConnect so that when Photon lands back in the lobby, OnJoinedLobby disconnects
	/// fully; the local RoomData is destroyed straight away.
	/// </summary>
	public override void OnLeftRoom() {
		base.OnLeftRoom();
		endConnect = true;
		destroyRoomData();
	}
	/// <summary>
	/// After a timeout the failed create simply disconnects. Otherwise, below the retry limit, it
	/// counts the retry and goes back through OnPhotonRandomJoinFailed, which calls
	/// createRoomCommand again under a new name.
	/// </summary>
	public override void OnPhotonCreateRoomFailed() {
		if (timeOutMode) {
			PhotonNetwork.Disconnect();
			return;
		}
		base.OnPhotonCreateRoomFailed();
		if (ReCreateCount >= MaxReCreateCount) {
			CommonMessageDialogScript.Ref.OpenDialog(
				LanguageManager.Format(Texts[1])
				, "OK"
				, true
				, () => {
					backCommand();
				});
		}
		else {
			ReCreateCount++;
			OnPhotonRandomJoinFailed();
		}
	}
	public override void OnLeftLobby() {
		base.OnLeftLobby();
	}
	/// <summary>
	/// Acts only inside the multiplayer flow. In reconnect mode it rearms the connect timer through
	/// networkStart. Otherwise it returns Photon to offline mode and restores the normal
	/// confirmation screen, unless a dialog is already open to handle that.
	/// </summary>
	public override void OnDisconnectedFromPhoton() {
		base.OnDisconnectedFromPhoton();
		if (!connecting) {
			return;
		}
		cancelButton.SetActive(false);
		if (reconnectMode) {
			reconnectMode = false;
			networkStart();
		}
		else {
			if (PhotonRoomManager.Ref != null) {
				PhotonRoomManager.Ref.m_offlineEnable = true;
				PhotonNetwork.offlineMode = true;
			}
			GssSiteServer.ForceDispShortLoadingIcon(false);
			if (!CommonMessageDialogScript.Ref.isOpened) {
				AppMainScript.SetTerminalSleepConf(false);
				confirmation.setupNormal();
			}
		}
	}
	/// <summary>
	/// A stale connection that arrives after a timeout is closed at once; otherwise clearing
	/// connectWaitMode stops the connect timer.
	/// </summary>
	public override void OnConnectedToPhoton() {
		if (timeOutMode) {
			PhotonNetwork.Disconnect();
			return;
		}
		base.OnConnectedToPhoton();
		Debug.LogWarning("wait time = " + timeBase.ToString());
		connectWaitMode = false;
	}
	public override void OnJoinedLobby() {
		base.OnJoinedLobby();
		// Landing in the lobby after leaving a room ends the connection; this is where the
		// endConnect set by OnLeftRoom takes effect.
		if (PhotonNetwork.connected && endConnect) {
			endConnect = false;
			Debug.LogWarning("OnJoinedLobby: endConnect中のため、PhotonServerのRoomから切断します.");
			PhotonNetwork.Disconnect();
			return;
		}
		if (timeOutMode) {
			PhotonNetwork.Disconnect();
			return;
		}
	}
	/// <summary>
	/// Entry point for both a created room and a joined room; initRoomData gets the master flag so
	/// the creator takes slot 0 and builds RoomData, while a joiner queues its AddPlayer request.
	/// </summary>
	public override void OnJoinedRoom() {
		base.OnJoinedRoom();
		if (timeOutMode) {
			PhotonNetwork.Disconnect();
			return;
		}
		GssSiteServer.ForceDispShortLoadingIcon(false);

		confirmation.setupMulti();
		initRoomData(PhotonNetwork.isMasterClient);
		cancelButton.SetActive(false);
		borad.SetActive(true);
		ScreenSwitchingDirecting.Ref.ScreenDisplay(() => { });
	}
	/// <summary>
	/// No matching room to join, so this player creates one and becomes its master client.
	/// </summary>
	public override void OnPhotonRandomJoinFailed() {
		base.OnPhotonRandomJoinFailed();
		if (timeOutMode) {
			PhotonNetwork.Disconnect();
			return;
		}
		createRoomCommand();
	}
	/// <summary>
	/// Joining a room chosen by name failed (full or gone); the board is hidden and the mission
	/// select menu is rebuilt once the dialog is closed.
	/// </summary>
	public override void OnPhotonJoinRoomFailed() {
		base.OnPhotonJoinRoomFailed();
		cancelButton.SetActive(false);
		GssSiteServer.ForceDispShortLoadingIcon(false);
		borad.SetActive(false);
		CommonMessageDialogScript.Ref.OpenDialog(
			LanguageManager.Format(Texts[20])
			, "OK"
			, true
			, () => {
				selectMenuRoot.setup();
				ScreenSwitchingDirecting.Ref.ScreenDisplay(() => { });
			});
	}
	public override void OnCreatedRoom() {
		base.OnCreatedRoom();
	}
	/// <summary>
	/// Offers a retry or a return. OK rearms the connect timer and locks the back button; CANCEL
	/// runs backCommand. Nothing happens after a timeout or when no RoomData exists.
	/// </summary>
	public override void OnFailedToConnectToPhoton(DisconnectCause cause) {
		connectWaitMode = false;
		if (timeOutMode) {
			return;
		}
		if (RoomData.Ref == null) {
			return;
		}
		cancelButton.SetActive(false);
		base.OnFailedToConnectToPhoton(cause);
		GssSiteServer.ForceDispShortLoadingIcon(false);
		CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
		setting.SetMessage(LanguageManager.Format(Texts[2]));
		string[] bts = { "OK", "CANCEL" };
		CommonMessageDialogScript.DialogSetting.ButtonColor[] scs = {
			CommonMessageDialogScript.DialogSetting.ButtonColor.Red
			, CommonMessageDialogScript.DialogSetting.ButtonColor.Blue
		};
		EventDelegate.Callback[] action = {
	        () =>
	        {
	          networkStart();
	          cancelButton.SetActive(true);										//戻るボタンのロック
	        }
	        , () =>
	        {
	          backCommand();
	        }
		};
		setting.SetButton(2, bts, scs, action);
		CommonMessageDialogScript.Ref.OpenDialog(setting);
	}
	/// <summary>
	/// A dropped connection shows Texts[3] and always backs out after OK; unlike
	/// OnFailedToConnectToPhoton, it offers no retry.
	/// </summary>
	public override void OnConnectionFail(DisconnectCause cause) {
		connectWaitMode = false;
		if (timeOutMode) {
			return;
		}
		if (RoomData.Ref == null) {
			return;
		}
		cancelButton.SetActive(false);
		base.OnConnectionFail(cause);
		GssSiteServer.ForceDispShortLoadingIcon(false);
		ScreenSwitchingDirecting.Ref.ScreenHide(() => { });
		CommonMessageDialogScript.Ref.OpenDialog(
			LanguageManager.Format(Texts[3])
			, "OK"
			, true
			, () => {
				reconnectMode = false;
				endConnect = false;
				backCommand();
			});

	}
	public override void OnReceivedRoomListUpdate() {
		base.OnReceivedRoomListUpdate();
		if (timeOutMode) {
			return;
		}
		if (debugMode) {
			RoomInfo[] rl = PhotonNetwork.GetRoomList();
			foreach (RoomInfo r in rl) {
				if (r == null) {
					continue;
				}
			}
		}
	}
	public override void OnPhotonPlayerConnected(PhotonPlayer player) {
		base.OnPhotonPlayerConnected(player);
	}
	/// <summary>
	/// During the screen transition on the confirmation scene a departure aborts the sortie.
	/// Otherwise the master client clears the leaver's slot and closes the gap. Example: slots [A,
	/// B, C] with B leaving become [A, C, empty], and every slot, its ready flags and a reset are
	/// sent to the clients.
	/// </summary>
	public override void OnPhotonPlayerDisconnected(PhotonPlayer player) {
		base.OnPhotonPlayerDisconnected(player);
		if (timeOutMode) {
			return;
		}
		// True while the confirmation scene is in its screen transition, that is during the sortie
		// hand-off.
		bool isLoading = (SceneManager.currentSceneNo == SceneNo.SortieConfirmation) && (ScreenSwitchingDirecting.Ref.IsActive == true);
		if (isLoading) {
			GssSiteServer.ForceDispShortLoadingIcon(false);
			CommonMessageDialogScript.Ref.OpenDialog(
				LanguageManager.Format(Texts[3])
				, "OK"
				, true
				, () => {
					wait = false;
					connectWaitMode = false;
					waitEndUpdateMode = false;
					reconnectMode = false;
					endConnect = false;
					backCommand();
				});
			return;
		}
		int userID = 0;
		string name = string.Empty;
		// A player without an "id" property leaves userID at 0, and getUserIndex(0) then finds the
		// first empty slot; without a "name" property the name stays empty.
		if (player.customProperties.ContainsKey("id")) {
			userID = (int)player.customProperties["id"];
		}
		if (player.customProperties.ContainsKey("name")) {
			name = (string)player.customProperties["name"];
		}
		if (getUserIndex(userID) == 0) {
			stopCountDown();
			//遅延切断パケットと重複する可能性があるので、リスタートは行わない
			return;
		}
		// Players that never got a slot need no cleanup.
		if (getUserIndex(userID) == -1) {
			return;
		}
		stopCountDown();
		if (PhotonNetwork.isMasterClient) {
			int index = getUserIndex(userID);
			if (index >= 0) {
				userIDs[index] = 0;
				unitID[index] = 0;
				unitLv[index] = 0;
				unitMax[index] = 0;
				// Empty slots keep 100000 as their pilot ID, the same value resetInfo writes.
				charaID[index] = 100000;
				charaLv[index] = 0;
				charaMax[index] = 0;
				msSave[index] = null;
				pilotSave[index] = null;
				ready[index] = false;
				startReady[index] = false;
				names[index] = string.Empty;
				ms_jsons[index] = null;
				pilot_jsons[index] = null;
				connectEndUpdate[index] = false;
				unitParams[index] = null;
				setName(index, names[index]);
				isCustomize[index] = false;
				// Moves the cleared slot to the end by repeated swaps, so occupied slots stay
				// packed from index 0; MissionMultiplayStart_Q relies on this when it takes user
				// IDs from the first slots.
				for (int i = index; i < userIDs.Length - 1; i++) {
					swapInfo(i, i + 1);
				}
				for (int i = 0; i < userIDs.Length; i++) {
					UpdateInfo(i, userIDs[i], unitID[i], unitLv[i], unitMax[i], charaID[i], charaLv[i], charaMax[i], userIDs[i] == 0, ms_jsons[i], pilot_jsons[i], skill[i], isCustomize[i]);
					RoomData.Ref.sendClient_UpdateUnit(i, userIDs[i], unitID[i], unitLv[i], unitMax[i], charaID[i], charaLv[i], charaMax[i], userIDs[i] == 0, ms_jsons[i], pilot_jsons[i], skill[i], isCustomize[i]);
					RoomData.Ref.sendReadyIndex(i, ready[i]);
					RoomData.Ref.sendStartReadyIndex(i, startReady[i]);
				}
				RoomData.Ref.sendResetAll();
			}
			// The room stays listed and joinable only while it has a free seat.
			if (PhotonNetwork.room.maxPlayers <= getPlayerNum()) {
				PhotonNetwork.room.visible = false;
				PhotonNetwork.room.open = false;
			}
			else {
				PhotonNetwork.room.visible = true;
				PhotonNetwork.room.open = true;
			}
		}
		// A departure during the wait for start data ends that wait; the remaining members have to
		// start again.
		if (waitEndUpdateMode) {
			waitEndUpdateMode = false;
			wait = false;
		}
	}
	/// <summary>
	/// The new master creates its own RoomData and moves itself into slot 0. Example: [oldHost, me,
	/// C] becomes [empty, me, C] after resetInfo(0), [me, empty, C] after the swap, and [me, C,
	/// empty] after the shift loop; everything is then rebroadcast.
	/// </summary>
	public override void OnMasterClientSwitched(PhotonPlayer newMasterClient) {
		base.OnMasterClientSwitched(newMasterClient);
		if (newMasterClient.ID == PhotonNetwork.player.ID) {
			GameObject obj = PhotonNetwork.Instantiate(rootName, new Vector3(), new Quaternion(), 0);
			RoomData.manager = this;
			// The index is read before the swap; the shift loop starts at the slot this player has
			// just vacated.
			int index = getUserIndex(StorageData.MyUserId);
			resetInfo(0);
			swapInfo(getUserIndex(StorageData.MyUserId), 0);
			for (int i = index; i < userIDs.Length - 1; i++) {
				swapInfo(i, i + 1);
			}
			for (int i = 0; i < userIDs.Length; i++) {
				UpdateInfo(i, userIDs[i], unitID[i], unitLv[i], unitMax[i], charaID[i], charaLv[i], charaMax[i], userIDs[i] == 0, ms_jsons[i], pilot_jsons[i], skill[i], isCustomize[i]);
				RoomData.Ref.sendClient_UpdateUnit(i, userIDs[i], unitID[i], unitLv[i], unitMax[i], charaID[i], charaLv[i], charaMax[i], userIDs[i] == 0, ms_jsons[i], pilot_jsons[i], skill[i], isCustomize[i]);
				RoomData.Ref.sendReadyIndex(i, ready[i]);
				RoomData.Ref.sendStartReadyIndex(i, startReady[i]);
			}
			RoomData.Ref.sendResetAll();
			PhotonNetwork.room.customProperties.Clear();
			PhotonNetwork.room.SetCustomProperties(getUpdateRoomInfo());
			if (PhotonNetwork.room.maxPlayers <= getPlayerNum()) {
				PhotonNetwork.room.visible = false;
				PhotonNetwork.room.open = false;
			}
			else {
				PhotonNetwork.room.visible = true;
				PhotonNetwork.room.open = true;
			}
			m_sortieButton.gameObject.SetActive(true);
			updateBordText(true);
		}
		// Logs each slot's ready flag on every client when the master changes.
		for (int i = 0; i < ready.Length; i++) {
			Debug.LogWarning(i + " = " + ready[i]);
		}
	}
	#endregion

	#region publicメソッド
	/// <summary>
	/// Repaints every slot from the stored arrays and forces a name refresh. While wait is set, the
	/// ready button is taken out of suspension again.
	/// </summary>
	public void resetUnitAndPilot() {
		#region 隊長情報更新
		for (int i = 0; i < userIDs.Length; i++) {
			UpdateInfo(i, userIDs[i], unitID[i], unitLv[i], unitMax[i], charaID[i], charaLv[i], charaMax[i], userIDs[i] == 0, ms_jsons[i], pilot_jsons[i], skill[i], isCustomize[i]);
		}
		updateUserName(true);
		#endregion
		if (wait) {
			m_radeyButton.suspend = false;
		}
	}
	/// <summary>
	/// Searches only for rooms whose lobby properties match the same area, mission, name, scene and
	/// server URL that createRoomCommand publishes, with the same seat count.
	/// </summary>
	public void joinRandomRoomCommand() {
		waitHostSend = false;
		waitHostSendTime = 0.0f;
		ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
		expectedCustomRoomProperties.Add("Area", confirmation.m_missionBase.area_id.ToString());
		expectedCustomRoomProperties.Add("Mission", confirmation.m_missionBase.mission_id);
		expectedCustomRoomProperties.Add("name", confirmation.m_missionBase.name);
		expectedCustomRoomProperties.Add("Scene", Application.loadedLevelName);
		expectedCustomRoomProperties.Add("Connect", GssSiteServer.GetURLHead_Normal());
		PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, (byte)maxPlayer);
	}
	/// <summary>
	/// Hides the board by scaling it to zero, which keeps the object and its children active.
	/// </summary>
	public void setBoradDisp(bool f) {
		if (f == false) {
			borad.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		}
		else {
			borad.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
	}
	/// <summary>
	/// Returns the slot's unit save data: the data decoded in UpdateInfo, or the server copy once
	/// endUpdateData has replaced it.
	/// </summary>
	public s_ms_save_data getUnitSaveData(int index) {
		return msSave[index];
	}
	public s_pilot_save_data getPilotSaveData(int index) {
		return pilotSave[index];
	}
	public void cancelConnect() {
		reconnectMode = false;
		backCommand();
	}
	/// <summary>
	/// Runs the callback at once when a RoomData is supplied; otherwise queues it for Update to run
	/// once RoomData.Ref exists.
	/// </summary>
	public void StackOrActionCall(MultiCallback d, RoomData room) {
		if (room == null) {
			m_stack.Push(d);
		}
		else {
			d();
		}
	}
	/// <summary>
	/// Maps a slot back to its Photon player through the "id" property. Players without that
	/// property are skipped, and null is returned when no player owns the slot.
	/// </summary>
	public PhotonPlayer getIndexToPlayer(int index) {
		for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
			if (PhotonNetwork.playerList[i] == null) {
				continue;
			}
			int userID = 0;
			if (PhotonNetwork.playerList[i].customProperties.ContainsKey("id")) {
				userID = (int)PhotonNetwork.playerList[i].customProperties["id"];
				if (getUserIndex(userID) == index) {
					return PhotonNetwork.playerList[i];
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Finds the Photon player whose "id" property equals the given user ID, or returns null.
	/// </summary>
	public PhotonPlayer getUserIDToPlayer(int userid) {
		for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
			if (PhotonNetwork.playerList[i] == null) {
				continue;
			}
			int userID = 0;
			if (PhotonNetwork.playerList[i].customProperties.ContainsKey("id")) {
				userID = (int)PhotonNetwork.playerList[i].customProperties["id"];
				if (userID == userid) {
					return PhotonNetwork.playerList[i];
				}
			}
		}
		return null;
	}
	/// <summary>
	/// The title bar's back action runs backCommand with no arguments, so a player who leaves while
	/// offline keeps the current confirmation screen.
	/// </summary>
	public void setupTitleBord() {
		TitleBoard.Ref.SetTitle(LanguageManager.Format(Texts[0]), () => backCommand());
		TitleBoard.Ref.SetButtonType(TitleBoard.ButtonType.NoItem);
	}
	/// <summary>
	/// Prepares a new multiplayer attempt: clears old start state, queued callbacks and any
	/// RoomData, marks the flow as connecting, and switches the terminal sleep setting on;
	/// OnDestroy switches it back off.
	/// </summary>
	public void setupStart() {
		waitEndUpdateMode = false;
		startMode = false;
		countDownMode = false;
		connecting = true;
		destroyRoomData();
		TitleBoard.Ref.SetTitle(LanguageManager.Format(Texts[0]), () => backCommand());
		m_stack.Clear();
		RoomData.manager = this;
		AppMainScript.SetTerminalSleepConf(true);
	}
	/// <summary>
	/// 通信中止命令
	/// </summary>
	/// <param name="f">通信を切断する</param>
	public void backCommand(bool f = false) {
		m_sortieButton.gameObject.SetActive(false);
		m_radeyButton.gameObject.SetActive(false);
		waitEndUpdateMode = false;
		connectWaitMode = false;
		m_stack.Clear();
		waitSortieRPCMode = false;
		borad.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		cancelButton.SetActive(false);
		// The loading icon stays up until a later disconnect callback or the offline branch below
		// hides it.
		GssSiteServer.ForceDispShortLoadingIcon(true);
		TitleBoard.Ref.BackButtonSuspend(false);
		if (PhotonNetwork.inRoom) {
			PhotonNetwork.LeaveRoom();
		}
		else if (PhotonNetwork.connecting) {
			PhotonNetwork.Disconnect();
		}
		else if (PhotonNetwork.connected) {
			PhotonNetwork.Disconnect();
		}
		else {
			GssSiteServer.ForceDispShortLoadingIcon(false);
			if (PhotonRoomManager.Ref != null) {
				PhotonRoomManager.Ref.m_offlineEnable = true;
				PhotonNetwork.offlineMode = true;
			}
			if (f) {
				confirmation.setupNormal();
				ScreenSwitchingDirecting.Ref.ScreenDisplay(() => { connecting = false; });
			}
		}
	}
	/// <summary>
	/// Arms the connect timeout from zero, clears a leftover timeOutMode and records the current
	/// team, so Update does not rebroadcast that team on the first room frame.
	/// </summary>
	public void networkStart() {
		ReCreateCount = 0;
		baseTime = 0;
		connectWaitMode = true;
		QuestMultiManager.TimeOutCheck();
		teamNo = confirmation.getCenterTeamNo();
	}
	/// <summary>
	/// Puts the slot back to its empty defaults; passing true to setName pushes the empty name to
	/// the UI even when it is unchanged.
	/// </summary>
	public void resetInfo(int index) {
		userIDs[index] = 0;
		unitID[index] = 0;
		unitLv[index] = 0;
		unitMax[index] = 0;
		charaID[index] = 100000;
		charaLv[index] = 0;
		charaMax[index] = 0;
		msSave[index] = null;
		pilotSave[index] = null;
		ready[index] = false;
		startReady[index] = false;
		names[index] = string.Empty;
		setName(index, string.Empty, true);
		ms_jsons[index] = null;
		pilot_jsons[index] = null;
		skill[index] = false;
		connectEndUpdate[index] = false;
		unitParams[index] = null;
		isCustomize[index] = false;
	}
	/// <summary>
	/// Exchanges every per-slot field between two slots. An index out of range, such as the -1 from
	/// getUserIndex for an unknown user, makes the call do nothing.
	/// </summary>
	public void swapInfo(int b, int t) {
		if (b < 0 || t < 0 || b >= userIDs.Length || t >= userIDs.Length) {
			return;
		}

		int tuserIDs = userIDs[b];
		int tunitID = unitID[b];
		int tunitLv = unitLv[b];
		int tunitMax = unitMax[b];
		int tcharaID = charaID[b];
		int tcharaLv = charaLv[b];
		int tcharaMax = charaMax[b];
		s_ms_save_data tmsSave = msSave[b];
		s_pilot_save_data tpilotSave = pilotSave[b];
		s_mission_unit_data tunitParams = unitParams[b];
		bool tready = ready[b];
		bool tstartReady = startReady[b];
		string tnames = names[b];
		string tms_jasons = ms_jsons[b];
		string tpilot_jasons = pilot_jsons[b];
		bool tskill = skill[b];
		bool tconnectEndUpdate = connectEndUpdate[b];
		bool tisCustomize = isCustomize[b];

		userIDs[b] = userIDs[t];
		unitID[b] = unitID[t];
		unitLv[b] = unitLv[t];
		unitMax[b] = unitMax[t];
		charaID[b] = charaID[t];
		charaLv[b] = charaLv[t];
		charaMax[b] = charaMax[t];
		msSave[b] = msSave[t];
		pilotSave[b] = pilotSave[t];
		ready[b] = ready[t];
		startReady[b] = startReady[t];
		names[b] = names[t];
		ms_jsons[b] = ms_jsons[t];
		pilot_jsons[b] = pilot_jsons[t];
		skill[b] = skill[t];
		connectEndUpdate[b] = connectEndUpdate[t];
		unitParams[b] = unitParams[t];
		isCustomize[b] = isCustomize[t];

		userIDs[t] = tuserIDs;
		unitID[t] = tunitID;
		unitLv[t] = tunitLv;
		unitMax[t] = tunitMax;
		charaID[t] = tcharaID;
		charaLv[t] = tcharaLv;
		charaMax[t] = tcharaMax;
		msSave[t] = tmsSave;
		pilotSave[t] = tpilotSave;
		ready[t] = tready;
		startReady[t] = tstartReady;
		names[t] = tnames;
		// pilot_jsons and ms_jsons are restored in the other order here, which has the same effect
		// because each is separate.
		pilot_jsons[t] = tpilot_jasons;
		ms_jsons[t] = tms_jasons;
		skill[t] = tskill;
		connectEndUpdate[t] = tconnectEndUpdate;
		unitParams[t] = tunitParams;
		isCustomize[t] = tisCustomize;
	}
	#region RoomData
	/// <summary>
	/// The owner destroys the object through Photon for everyone; other clients destroy only their
	/// local copy. The static reference is cleared in both cases.
	/// </summary>
	private void destroyRoomData() {
		if (RoomData.Ref != null) {
			if (RoomData.Ref.isMine()) {
				PhotonNetwork.Destroy(RoomData.Ref.GetComponent<PhotonView>());
			}
			else {
				Object.DestroyObject(RoomData.Ref.gameObject);
			}
			RoomData.Ref = null;
		}
	}
	#endregion
	#region プレイヤーUnitの各種情報更新系
	/// <summary>
	/// Without f, an unchanged name is not sent to the UI again, which keeps the per-frame name
	/// refresh cheap.
	/// </summary>
	public void setName(int index, string name, bool f = false) {
		if (names == null) {
			return;
		}
		if (index < 0 || index >= names.Length) {
			return;
		}
		if (f == false) {
			if (names == null || names[index] == name) {
				return;
			}
		}
		names[index] = name;
		confirmation.setUserName(index, name);
	}
	#endregion
	/// <summary>
	/// Rebuilds all room state on joining. The arrays take the room's maxPlayers as their size, the
	/// master creates RoomData, and each client collects its own centre-team leader. The master
	/// writes itself into slot 0. A guest's AddPlayer is queued because destroyRoomData has just
	/// cleared RoomData.Ref, and it is sent once the shared object appears.
	/// </summary>
	private void initRoomData(bool master = false) {
		waitSortieRPCMode = false;
		borad.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		text.text = LanguageManager.Format(Texts[5]);
		text.color = Color.white;
		startMode = false;
		wait = false;
		waitEndUpdateMode = false;
		connectWaitMode = false;
		playerNumErrorTextFlag = false;
		destroyRoomData();
		readyButtonFlag = false;
		updateBordText(true);
		confirmation.setScrollEnable(true);
		if (master) {
			m_sortieButton.gameObject.SetActive(true);
		}
		else {
			m_sortieButton.gameObject.SetActive(false);
		}
		m_radeyButton.gameObject.SetActive(true);
		readyButtonFlag = false;
		if (m_redaySprite != null) {
			m_redaySprite.spriteName = SPRITE_REDEY_OK;
		}
		m_sortieButton.isEnabled = false;
		m_sortieButton.suspend = true;
		GameObject obj;
		if (master) {
			obj = PhotonNetwork.Instantiate(rootName, new Vector3(), new Quaternion(), 0);
		}
		userIDs = new int[PhotonNetwork.room.maxPlayers];
		unitID = new int[PhotonNetwork.room.maxPlayers];
		unitLv = new int[PhotonNetwork.room.maxPlayers];
		unitMax = new int[PhotonNetwork.room.maxPlayers];
		charaID = new int[PhotonNetwork.room.maxPlayers];
		charaLv = new int[PhotonNetwork.room.maxPlayers];
		charaMax = new int[PhotonNetwork.room.maxPlayers];
		ready = new bool[PhotonNetwork.room.maxPlayers];
		startReady = new bool[PhotonNetwork.room.maxPlayers];
		names = new string[PhotonNetwork.room.maxPlayers];
		skill = new bool[PhotonNetwork.room.maxPlayers];
		connectEndUpdate = new bool[PhotonNetwork.room.maxPlayers];
		msSave = new s_ms_save_data[PhotonNetwork.room.maxPlayers];
		pilotSave = new s_pilot_save_data[PhotonNetwork.room.maxPlayers];
		unitParams = new s_mission_unit_data[PhotonNetwork.room.maxPlayers];
		ms_jsons = new string[PhotonNetwork.room.maxPlayers];
		pilot_jsons = new string[PhotonNetwork.room.maxPlayers];
		isCustomize = new bool[PhotonNetwork.room.maxPlayers];
		RoomData.manager = this;
		timeoutCount = timeoutBase;
		// Clears only the first maxPlayer slots; the other array entries keep their freshly
		// allocated defaults.
		for (int i = 0; i < maxPlayer; i++) {
			resetInfo(i);
		}
		#region 隊長情報取得
		int uID, uLv, uMax;
		confirmation.getLeaderUnit(out uID, out uLv, out uMax);
		int cID, cLv, cMax;
		confirmation.getLeaderChara(out cID, out cLv, out cMax);
		s_ms_save_data ms = confirmation.getCneterTeamLeaderUnit();
		s_pilot_save_data pilot = confirmation.getCneterTeamLeaderPilot();
		string ms_json = null;
		string pilot_json = null;
		if (ms != null) {
			ms_json = ComvertSystem.serialize(ms);
		}
		if (pilot != null) {
			pilot_json = ComvertSystem.serialize(pilot);
		}
		#endregion
		ResidentUIManager.Ref.ShortcutKeyActiveSwitch(false, true);
		waitHostSend = false;
		waitHostSendTime = 0f;
		if (master) {
			userIDs[0] = StorageData.MyUserId;
			UpdateInfo(0, StorageData.MyUserId, uID, uLv, uMax, cID, cLv, cMax, false, ms_json, pilot_json, confirmation.getCneterTeamLeaderUnitSkill(), confirmation.isCustomizeLeaderUnit());
			ready[0] = false;
		}
		else {
			// The queued callback also sets waitHostSend, so the host-reply timer starts only once
			// the request has gone out.
			StackOrActionCall(() => {
				waitHostSend = true;
				RoomData.Ref.sendMaster_AddPlayer(StorageData.MyUserId, uID, uLv, uMax, cID, cLv, cMax, false, ms_json, pilot_json, confirmation.getCneterTeamLeaderUnitSkill(), confirmation.isCustomizeLeaderUnit());
			}, RoomData.Ref);
		}
	}
	/// <summary>
	/// Ignores empty slots and counts the host's own flag. Example: IDs [5, 9, 0] with ready [true,
	/// true, false] give true; with ready [true, false, false] they give false.
	/// </summary>
	public bool isAllReady() {
		if (ready == null) {
			return false;
		}

		for (int i = 0; i < ready.Length; i++) {
			if (ready[i] == false && userIDs[i] > 0)
				return false;
		}
		return true;
	}
	/// <summary>
	/// Checks every slot, occupied or not.
	/// </summary>
	public bool isAllStartReady() {
		for (int i = 0; i < startReady.Length; i++) {
			if (startReady[i] == false)
				return false;
		}
		return true;
	}
	/// <summary>
	/// Linear search by user ID that returns -1 when nothing matches. getUserIndex(0) returns the
	/// first empty slot, because empty slots hold ID 0.
	/// </summary>
	public int getUserIndex(int id) {
		if (userIDs != null) {
			for (int i = 0; i < userIDs.Length; i++) {
				if (userIDs[i] == id) {
					return i;
				}
			}
		}
		return -1;
	}
	/// <summary>
	/// True once every occupied slot has reported its start data; empty slots never block.
	/// </summary>
	public bool isAllEndUpdate() {
		for (int i = 0; i < connectEndUpdate.Length; i++) {
			if (connectEndUpdate[i] == false && userIDs[i] > 0) {
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Counts slots with a positive user ID, which can differ from Photon's player count while a
	/// joiner is still waiting for the host.
	/// </summary>
	public int getPlayerNum() {
		if (userIDs == null)
			return 0;

		int playerNum = 0;
		for (int i = 0; i < userIDs.Length; i++) {
			if (userIDs[i] > 0) {
				playerNum++;
			}
		}
		return playerNum;
	}
	/// <summary>
	/// Runs on the master client. It puts the new user in the first empty slot, or removes the user
	/// when none is free. It then sends the new slot with ready cleared and resends every other
	/// slot so the newcomer gets a full view. Example: [5, 0] with user 9 joining becomes [5, 9]
	/// and the room then closes.
	/// </summary>
	public void addUser(int userID, int uID, int uLv, int uMax, int cID, int cLv, int cMax, string ms_json, string pilot_json, bool skill_flag, bool customize) {
		int index = -1;
		for (int i = 0; i < userIDs.Length; i++) {
			if (userIDs[i] == 0) {
				index = i;
				break;
			}
		}
		if (index == -1) {
			RoomData.Ref.removeUser(userID);
			return;
		}
		// Passes overlay as true only for an ID of 0; the resend loop below uses userIDs[i] <= 0.
		UpdateInfo(index, userID, uID, uLv, uMax, cID, cLv, cMax, userID == 0, ms_json, pilot_json, skill_flag, customize);
		startReady[index] = false;
		ready[index] = false;
		RoomData.Ref.sendClient_UpdateUnit(index, userID, uID, uLv, uMax, cID, cLv, cMax, userID == 0, ms_json, pilot_json, skill_flag, customize);
		RoomData.Ref.sendReadyIndex(index, false);
		for (int i = 0; i < userIDs.Length; i++) {
			if (index == i) {
				continue;
			}
			RoomData.Ref.sendClient_UpdateUnit(i, userIDs[i], unitID[i], unitLv[i], unitMax[i], charaID[i], charaLv[i], charaMax[i], userIDs[i] <= 0, ms_jsons[i], pilot_jsons[i], skill[i], isCustomize[i]);
			RoomData.Ref.sendReadyIndex(i, ready[i]);
		}
		// Closing and hiding the room when full removes it from random matching and from the lobby
		// list.
		if (PhotonNetwork.room.maxPlayers <= getPlayerNum()) {
			PhotonNetwork.room.visible = false;
			PhotonNetwork.room.open = false;
		}
		else {
			PhotonNetwork.room.visible = true;
			PhotonNetwork.room.open = true;
		}
	}
	/// <summary>
	/// Changes the slot of a user already in the room and sends that slot to every client; unknown
	/// users are ignored.
	/// </summary>
	public void UpdateInfoByID(int userID, int uID, int uLv, int uMax, int cID, int cLv, int cMax, bool overlay, string ms_json, string pilot_json, bool skill_flag, bool customize) {
		int index = getUserIndex(userID);
		if (index < 0) {
			return;
		}
		UpdateInfo(index, userID, uID, uLv, uMax, cID, cLv, cMax, overlay, ms_json, pilot_json, skill_flag, customize);
		RoomData.Ref.sendClient_UpdateUnit(index, userID, uID, uLv, uMax, cID, cLv, cMax, overlay, ms_jsons[index], pilot_jsons[index], skill_flag, customize);
	}
	/// <summary>
	/// Draws the local player at UI position 0 by swapping that position with the player's own
	/// slot. Example: the local player in slot 2 gives 2 to 0, 0 to 2 and 1 to 1. While the local
	/// player has no slot, slot 0 maps to -1 and is not drawn.
	/// </summary>
	public int getGraphicsUpdateID(int index) {
		int userIndex = getUserIndex(StorageData.MyUserId);
		if (index == userIndex) {
			return 0;
		}
		else if (index == 0) {
			index = userIndex;
		}
		return index;
	}
	/// <summary>
	/// Any incoming slot update counts as the host's reply and stops the host-reply timer, even
	/// when the index is then rejected. The slot's JSON is decoded into save objects, and null JSON
	/// clears them.
	/// </summary>
	public void UpdateInfo(int index, int userID, int uID, int uLv, int uMax, int cID, int cLv, int cMax, bool overlay, string ms_json, string pilot_json, bool skill_flag, bool customize) {
		if (waitHostSend) {
			waitHostSend = false;
			waitHostSendTime = 0f;
		}
		if (userIDs == null || index < 0 || index >= userIDs.Length) {
			return;
		}
		userIDs[index] = userID;
		unitID[index] = uID;
		unitLv[index] = uLv;
		unitMax[index] = uMax;
		charaID[index] = cID;
		charaLv[index] = cLv;
		charaMax[index] = cMax;
		ms_jsons[index] = ms_json;
		pilot_jsons[index] = pilot_json;
		skill[index] = skill_flag;
		isCustomize[index] = customize;
		if (pilot_json != null) {
			pilotSave[index] = ComvertSystem.deserialize<s_pilot_save_data>(pilot_json);
		}
		else {
			pilotSave[index] = null;
		}
		if (ms_json != null) {
			msSave[index] = ComvertSystem.deserialize<s_ms_save_data>(ms_json);
		}
		else {
			msSave[index] = null;
		}
		int UIGraphicsIndex = getGraphicsUpdateID(index);
		if (UIGraphicsIndex == -1) {
			return;
		}
		confirmation.UpdateInfo(UIGraphicsIndex, uID, uLv, uMax, cID, cLv, cMax, overlay, customize);
		updateUserName();
		if (UIGraphicsIndex != 0) {
			confirmation.setUpdateSkillDisp(UIGraphicsIndex, skill_flag);
		}
		updateUserName(true);
	}
	/// <summary>
	/// Takes names from the Photon player properties rather than the names array, so labels follow
	/// each player's own published "name".
	/// </summary>
	private void updateUserName(bool f = false) {
		if (PhotonNetwork.playerList != null) {
			for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
				PhotonPlayer player = PhotonNetwork.playerList[i];
				if (player == null) {
					continue;
				}
				int userID = 0;
				string name = string.Empty;
				if (player.customProperties.ContainsKey("id")) {
					userID = (int)player.customProperties["id"];
				}
				if (player.customProperties.ContainsKey("name")) {
					name = (string)player.customProperties["name"];
				}
				int index = getUserIndex(userID);
				int UIGraphicsIndex = getGraphicsUpdateID(index);
				if (UIGraphicsIndex == -1) {
					continue;
				}
				setName(UIGraphicsIndex, name, f);
			}
		}
	}

	#region CountDown
	/// <summary>
	/// Resets countTime to timeBase and shows Texts[7] with it, for example 10.00 seconds.
	/// </summary>
	public void startCountDown() {
		countTime = timeBase;
		countDownMode = true;
		userSyncErrorMode = false;
		text.text = LanguageManager.Format(Texts[7], countTime);
		text.color = Color.white;
	}
	/// <summary>
	/// Acts only while a countdown is running. If the start was already under way or the board
	/// shows the sync message, it shows the sync-failure text and arms the restore timer in Update;
	/// otherwise it goes back to the waiting message.
	/// </summary>
	public void stopCountDown() {
		if (countDownMode) {
			countDownMode = false;
			if (startMode || text.text == LanguageManager.Format(Texts[9], countTime)) {
				text.text = LanguageManager.Format(Texts[room_num]);
				text.color = Color.white;
				userSyncErrorMode = true;
				userSyncErrorTime = userSyncErrorTextTime;
			}
			else {
				text.text = LanguageManager.Format(Texts[5]);
				text.color = Color.white;
			}
		}
	}
	#endregion
	public void UpdateMasterSaveData_Json(int userID, string ms_json, string pilot_json) {
		UpdateSaveData_Json(getUserIndex(userID), ms_json, pilot_json);
	}
	/// <summary>
	/// Unlike endUpdateData, a null JSON here clears the slot's save data rather than keeping the
	/// old value.
	/// </summary>
	public void UpdateSaveData_Json(int index, string ms_json, string pilot_json) {
		if (msSave == null || pilotSave == null || index < 0 || index >= msSave.Length || index >= pilotSave.Length) {
			return;
		}
		if (pilot_json != null) {
			pilotSave[index] = ComvertSystem.deserialize<s_pilot_save_data>(pilot_json);
		}
		else {
			pilotSave[index] = null;
		}
		if (ms_json != null) {
			msSave[index] = ComvertSystem.deserialize<s_ms_save_data>(ms_json);
		}
		else {
			msSave[index] = null;
		}
	}
	#region Ready
	/// <summary>
	/// Updates the flag and its on-screen label at once; setReadyIndex below changes only the flag
	/// and leaves the label to the per-frame refresh in Update.
	/// </summary>
	public void setReady(int id, bool f) {
		int index = getUserIndex(id);
		if (index == -1) {
			return;
		}
		ready[index] = f;
		if (getGraphicsUpdateID(index) != -1) {
			confirmation.setReadyLabelActive(getGraphicsUpdateID(index), f);
		}
	}
	public void setReadyIndex(int index, bool f) {
		if (ready == null || index < 0 || index >= ready.Length) {
			return;
		}
		ready[index] = f;
	}
	public void setStartReady(int id, bool f) {
		int index = getUserIndex(id);
		if (index == -1) {
			return;
		}
		startReady[index] = f;
	}
	public void setStartReadyIndex(int index, bool f) {
		if (startReady == null || index < 0 || index >= startReady.Length) {
			return;
		}
		startReady[index] = f;
	}
	#endregion
	#endregion

	#region ワード系
	/// <summary>
	/// Enters the sortie hand-off. It closes the Update gate, arms the sortie timeout and suspends
	/// both buttons. The master client asks the server for a multiplayer room once the screen has
	/// hidden; the other members only hide the screen.
	/// </summary>
	public void GoToActionSceneOnline() {
		waitSortieRPCMode = true;
		wait = true;
		text.text = LanguageManager.Format(Texts[6], countTime);
		QuickRepairCapsule.initRepairHistory();
		ResidentUIManager.Ref.ShortcutkeySuspend(false);
		m_radeyButton.suspend = true;
		m_sortieButton.suspend = true;
		if (PhotonNetwork.isMasterClient) {
			ScreenSwitchingDirecting.Ref.ScreenHide(CreateMultiplayRoom_Q);
		}
		else {
			ScreenSwitchingDirecting.Ref.ScreenHide(null);
		}
		if (MissionSelection.IsExistUi) {
			MissionSelectionUi.Ref.Hide(null);
		}
	}
	/// <summary>
	/// Builds the battle scene's input from cStart. Where the slots hold data, the server lists are
	/// replaced by the per-slot data that endUpdateData collected from each member. Names and
	/// levels come from the Photon player properties by slot. The scene is then swapped with
	/// nextScene set so OnDestroy keeps the connection.
	/// </summary>
	public void responceBattle() {
		nextScene = true;
		StorageData.saveData.m_appData.m_battleTeamId = teamNo;
		StorageData.m_sortieMissionId = confirmation.m_missionBase.mission_id;
		StorageData.m_missionStartInfo = new StorageData.MissionStartInfo();
		StorageData.m_missionStartInfo.limit_time = cStart.limit_time;
		StorageData.m_rentalUnitInfo = null;
		StorageData.m_missionStartInfo.m_mission_start_R = new mission_start_R();
		StorageData.m_missionStartInfo.m_mission_start_R.reward_container_num = cStart.reward_container_num;
		StorageData.m_missionStartInfo.m_mission_start_R.reward_container_type_array = cStart.reward_container_type_array;
		StorageData.m_missionStartInfo.m_mission_start_R.rare_enemy_flag = m_isRareEnemy;

		Dictionary<int, s_ms_base_param> ms_base = SortieConfirmation.getDctMSBaseParam();
		// Fixed at three entries; getUserIndex must return below 3 or the name and level copy
		// below throws.
		string[] userNames = new string[3];
		int[] userLevels = new int[3];
		if (!PhotonNetwork.offlineMode) {
			for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
				PhotonPlayer player = PhotonNetwork.playerList[i];
				if (player == null) {
					continue;
				}
				int userID = 0;
				string name = null;
				int user_level = 0;
				if (player.customProperties.ContainsKey("id")) {
					userID = (int)player.customProperties["id"];
				}
				if (player.customProperties.ContainsKey("name")) {
					name = (string)player.customProperties["name"];
				}
				if (player.customProperties.ContainsKey("lv")) {
					user_level = (int)player.customProperties["lv"];
				}
				int index = getUserIndex(userID);
				if (index == -1) {
					continue;
				}
				userNames[index] = name;
				userLevels[index] = user_level;
			}
			for (int i = 0; i < cStart.ms_list.Length; i++) {
				if (msSave.Length <= i) {
					continue;
				}
				if (msSave[i] != null) {
					cStart.ms_list[i] = msSave[i];
				}
			}
			for (int i = 0; i < cStart.pilot_list.Length; i++) {
				if (pilotSave.Length <= i) {
					continue;
				}
				if (pilotSave[i] != null) {
					cStart.pilot_list[i] = pilotSave[i];
				}
			}
			for (int i = 0; i < cStart.param_list.Length; i++) {
				if (unitParams.Length <= i) {
					continue;
				}
				if (unitParams[i] != null) {
					cStart.param_list[i] = unitParams[i];
				}
			}
		}
		else {
			userNames[0] = StorageData.MyUserName;
			userLevels[0] = StorageData.playerSaveData.user_level;
		}
		StorageData.m_missionStartInfo.param_list = cStart.param_list;
		StorageData.m_missionStartInfo.pilot_list = cStart.pilot_list;
		StorageData.m_missionStartInfo.ms_list = cStart.ms_list;
		#region 特殊な改造によって巨大化したHPに修正をかける
		for (int i = 0; i < cStart.ms_list.Length; i++) {
			if (cStart.ms_list[i] == null) {
				continue;
			}
			// Entries with a unit ID of 0 keep the HP the server sent.
			if (StorageData.m_missionStartInfo.ms_list[i].ms_mst_id == 0) {
				continue;
			}
			s_ms_base_param ms_param = null;
			int max_hp = 0;
			int ms_mst_id = cStart.ms_list[i].ms_mst_id;
			if (ms_base.ContainsKey(ms_mst_id)) {
				ms_param = ms_base[ms_mst_id];
				if (ms_param != null) {
					// HP is recomputed from the unit's level on the growth curve; when the base
					// parameter table has no entry for the unit ID, both max_hp and hp become 0.
					max_hp = StorageData.GrowthCurveCalculationTotal("hp", (int)cStart.ms_list[i].level, ms_param);
				}
			}
			StorageData.m_missionStartInfo.ms_list[i].max_hp = max_hp;
			StorageData.m_missionStartInfo.ms_list[i].hp = max_hp;
		}
		#endregion
		#region m_pilotStatus作成
		foreach (s_pilot_save_data pilot in StorageData.m_missionStartInfo.pilot_list) {
			if (pilot == null) {
				continue;
			}
			StorageData.m_missionStartInfo.m_pilotStatus.Add(new UnitSelect.PilotStatus(pilot));
		}
		#endregion
		StorageData.m_battleTeamId = confirmation.getCenterTeamNo();
		StorageData.m_battleTeamLeaderID = 0;
		StorageData.m_multiPlayInfo = new StorageData.MissionResultInfo.MultiPlay();
		StorageData.m_multiPlayInfo.room_id = cRoom != null ? cRoom.room_data[0].multiplay_room_id : "0";
		// Offline, all three player records and member entries carry the player's own user ID.
		if (userIDs == null) {
			StorageData.m_multiPlayInfo.player = new StorageData.MissionResultInfo.MultiPlay.Player[3];
			for (int i = 0; i < StorageData.m_multiPlayInfo.player.Length; i++) {
				StorageData.m_multiPlayInfo.player[i] = new StorageData.MissionResultInfo.MultiPlay.Player();
				StorageData.m_multiPlayInfo.player[i].user_id = StorageData.MyUserId;
			}
			StorageData.m_onlinememberIndex = new int[] { StorageData.MyUserId, StorageData.MyUserId, StorageData.MyUserId };
		}
		else {
			StorageData.m_multiPlayInfo.player = new StorageData.MissionResultInfo.MultiPlay.Player[3];
			StorageData.m_onlinememberIndex = new int[StorageData.m_multiPlayInfo.player.Length];
			for (int i = 0; i < StorageData.m_multiPlayInfo.player.Length; i++) {
				StorageData.m_multiPlayInfo.player[i] = new StorageData.MissionResultInfo.MultiPlay.Player();
				// Rooms smaller than three leave the extra records with user ID 0.
				if (userIDs.Length <= i) {
					StorageData.m_multiPlayInfo.player[i].user_id = 0;
					StorageData.m_onlinememberIndex[i] = 0;
				}
				else {
					StorageData.m_multiPlayInfo.player[i].user_id = userIDs[i];
					StorageData.m_onlinememberIndex[i] = StorageData.m_multiPlayInfo.player[i].user_id;
				}
			}
		}
		for (int i = 0; i < StorageData.m_multiPlayInfo.player.Length; i++) {
			if (cStart.ms_list.Length <= i) {
				StorageData.m_multiPlayInfo.player[i].unit_mst_id = 0;
				StorageData.m_multiPlayInfo.player[i].chara_mst_id = 0;
				StorageData.m_multiPlayInfo.player[i].user_unit_id = string.Empty;
				StorageData.m_multiPlayInfo.player[i].user_chara_id = string.Empty;
			}
			else if (cStart.ms_list[i] == null) {
				StorageData.m_multiPlayInfo.player[i].unit_mst_id = 0;
				StorageData.m_multiPlayInfo.player[i].chara_mst_id = 0;
				StorageData.m_multiPlayInfo.player[i].user_unit_id = string.Empty;
				StorageData.m_multiPlayInfo.player[i].user_chara_id = string.Empty;
			}
			else {
				StorageData.m_multiPlayInfo.player[i].unit_mst_id = cStart.ms_list[i].ms_mst_id;
				StorageData.m_multiPlayInfo.player[i].chara_mst_id = cStart.pilot_list[i].pilot_mst_id;
				StorageData.m_multiPlayInfo.player[i].user_unit_id = cStart.ms_list[i].user_ms_id;
				StorageData.m_multiPlayInfo.player[i].user_chara_id = cStart.pilot_list[i].user_pilot_id;
			}
		}
		for (int i = 0; i < StorageData.m_multiPlayInfo.player.Length; i++) {
			if (userLevels.Length <= i) {
				StorageData.m_multiPlayInfo.player[i].user_lv = 0;
				StorageData.m_multiPlayInfo.player[i].name = string.Empty;
			}
			else {
				StorageData.m_multiPlayInfo.player[i].user_lv = userLevels[i];
				StorageData.m_multiPlayInfo.player[i].name = userNames[i];
			}
		}
		if (PhotonNetwork.offlineMode) {
			StorageData.m_multiPlayInfo.user_type = 0;
		}
		else {
			// The same 0 (offline), 1 (slot 0) and 2 (other slots) coding as the user_type sent in
			// MissionMultiplayStart_Q.
			StorageData.m_multiPlayInfo.user_type = (byte)((getUserIndex(StorageData.MyUserId) == 0) ? 1 : 2);
		}
		Debug.LogWarning(ComvertSystem.serialize(StorageData.m_multiPlayInfo));
		Debug.LogWarning(ComvertSystem.serialize(cStart));
		Debug.LogWarning(ComvertSystem.serialize(StorageData.m_onlinememberIndex));
		// The next scene is pushed first and the start response attached to the info before the
		// current scene is destroyed; traffic statistics then restart from zero for the battle.
		SceneManager.Push(SceneNo.OfflineAction);
		StorageData.m_missionStartInfo.m_mission_multiplay_start_R = cStart;
		SceneManager.CurrentSceneDestroy();
		PhotonNetwork.networkingPeer.TrafficStatsReset();
		PhotonNetwork.networkingPeer.TrafficStatsEnabled = true;
	}
	/// <summary>
	/// While ready, the team scroll and the back button are locked so the shared leader cannot
	/// change after others have seen it; toggling off unlocks both.
	/// </summary>
	public void callReadyButton() {
		readyButtonFlag = !readyButtonFlag;
		if (m_redaySprite != null) {
			if (readyButtonFlag == false) {
				m_redaySprite.spriteName = SPRITE_REDEY_OK;
				confirmation.setScrollEnable(true);
				TitleBoard.Ref.BackButtonSuspend(false);
			}
			else {
				m_redaySprite.spriteName = SPRITE_REDEY_CANCEL;
				confirmation.setScrollEnable(false);
				TitleBoard.Ref.BackButtonSuspend(true);
			}
		}
		//Ready命令を送信
		RoomData.Ref.sendReady(StorageData.MyUserId, readyButtonFlag);
	}
	/// <summary>
	/// Conditions are checked again when OK is pressed, because players can leave or cancel while
	/// the dialog is open. Example: with only one Photon player, Texts[15] is shown and nothing is
	/// sent.
	/// </summary>
	public void callSortie() {
		CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
		if (isAllReady()) {
			setting.SetMessage(LanguageManager.Format(Texts[14]));
		}
		else {
			setting.SetMessage(LanguageManager.Format(Texts[13]));
		}
		string[] bts = { "OK", "CANCEL" };
		CommonMessageDialogScript.DialogSetting.ButtonColor[] scs = {
			CommonMessageDialogScript.DialogSetting.ButtonColor.Red
			, CommonMessageDialogScript.DialogSetting.ButtonColor.Blue
		};
		EventDelegate.Callback[] action = {
			() => {
				if (PhotonNetwork.playerList.Length == 1) {
					CommonMessageDialogScript.Ref.OpenDialog(
						LanguageManager.Format(Texts[15])
						, "OK"
						, true
						, () => {
						});
				}
				else if (isAllReady() == false) {
					CommonMessageDialogScript.Ref.OpenDialog(
						LanguageManager.Format(Texts[22])
						, "OK"
						, true
						, () => {
						});
				}
				else {
					// wait closes the Update gate, so the buttons stay disabled; closing the room
					// keeps new players out during the start.
					wait = true;
					m_radeyButton.isEnabled = false;
					m_radeyButton.suspend = true;
					m_sortieButton.isEnabled = false;
					m_sortieButton.suspend = true;
					PhotonNetwork.room.visible = false;
					PhotonNetwork.room.open = false;
					RoomData.Ref.sendActionStart();
				}
			}
	        ,() => {
				}
		};
		setting.SetButton(2, bts, scs, action);
		CommonMessageDialogScript.Ref.OpenDialog(setting);
	}
	public void setStartModeFlag(bool f) {
		startMode = f;
	}
	/// <summary>
	/// Takes the server room reply as a serialized string and goes on to request this member's own
	/// start data with it.
	/// </summary>
	public void setRoomData(string r) {
		cRoom = ComvertSystem.deserialize<create_multiplay_room_R>(r);
		MissionMultiplayStart_Q(false);
	}
	/// <summary>
	/// Members other than the master see Texts[25]. The RPC timeout stops at once, while
	/// countDownMode and wait are cleared only after the screen is shown again.
	/// </summary>
	public void cancelStartMode() {
		if (PhotonNetwork.isMasterClient == false) {
			CommonMessageDialogScript.Ref.OpenDialog(
				LanguageManager.Format(Texts[25])
				, "OK"
				, true
				, () => {
				});
		}
		waitSortieRPCMode = false;
		ScreenSwitchingDirecting.Ref.ScreenDisplay(() => {
			countDownMode = false;
			wait = false;
		});
		ResidentUIManager.Ref.ShortcutKeyActiveSwitch(false, true);
	}
	/// <summary>
	/// Stores one member's server-issued unit, pilot and parameter data in its slot; a null part
	/// keeps the previous value. The rare-enemy flag is taken only from the master client.
	/// Resetting the sortie timer gives the others a fresh allowance after each report.
	/// </summary>
	public void endUpdateData(PhotonPlayer player, int index, string ms, string pilot, string param, byte isRareEnemy) {
		if (connectEndUpdate == null || msSave == null || pilotSave == null || unitParams == null) {
			return;
		}
		if (index < 0 || index >= connectEndUpdate.Length || index >= msSave.Length || index >= pilotSave.Length || index >= unitParams.Length) {
			return;
		}
		if (ms != null) {
			msSave[index] = ComvertSystem.deserialize<s_ms_save_data>(ms);
		}
		if (pilot != null) {
			pilotSave[index] = ComvertSystem.deserialize<s_pilot_save_data>(pilot);
		}
		if (param != null) {
			unitParams[index] = ComvertSystem.deserialize<s_mission_unit_data>(param);
		}
		if (PhotonNetwork.masterClient.ID == player.ID) {
			m_isRareEnemy = isRareEnemy;
		}
		connectEndUpdate[index] = true;
		sortieWaitTimeOutNow = 0;
	}
	/// <summary>
	/// RoomDataの情報を元に、文字列を入れ替える
	/// </summary>
	public void updateBordText(bool f = false) {
		if (PhotonNetwork.isMasterClient) {
			if (getPlayerNum() > 1) {
				if (m_bReadyFlag != isAllReady() || f || playerNumErrorTextFlag) {
					m_bReadyFlag = isAllReady();
					if (m_bReadyFlag) {
						text.text = LanguageManager.getText(Texts[18]);
						text.color = Color.yellow;
					}
					else {
						text.text = LanguageManager.getText(Texts[19]);
						text.color = Color.white;
					}
					playerNumErrorTextFlag = false;
				}
			}
			else {
				if (playerNumErrorTextFlag == false) {
					text.text = LanguageManager.getText(Texts[21]);
					playerNumErrorTextFlag = true;
				}
			}
		}
		else {
			if (m_bReadyFlag != readyButtonFlag || f) {
				m_bReadyFlag = readyButtonFlag;
				if (readyButtonFlag) {
					text.text = LanguageManager.getText(Texts[17]);
					text.color = Color.white;
				}
				else {
					text.text = LanguageManager.getText(Texts[16]);
					text.color = Color.yellow;
				}
			}
		}
	}
	/// <summary>
	/// Only acts when this client is the one removed: it backs out with a disconnect and, after OK,
	/// restores the normal screen.
	/// </summary>
	public void removeCommand(int id) {
		if (id == StorageData.MyUserId) {
			backCommand(true);
			CommonMessageDialogScript.Ref.OpenDialog(
				LanguageManager.Format(Texts[23])
				, "OK"
				, true
				, () => {
					connecting = false;
					confirmation.setupNormal();
				});

		}
	}
	#endregion

	/// <summary>
	/// Lists rooms with a free seat and copies the leader details the host published as lobby
	/// properties; missing keys leave the field's default.
	/// </summary>
	public List<GameRoomInfo> getRoomInfos() {
		List<GameRoomInfo> roomList = new List<GameRoomInfo>();
		RoomInfo[] roomInfos = PhotonNetwork.GetRoomList();
		foreach (RoomInfo info in roomInfos) {
			if (info == null) {
				continue;
			}
			if (info.playerCount >= info.maxPlayers) {
				continue;
			}
			GameRoomInfo room = new GameRoomInfo();
			room.name = info.name;
			room.userNum = (byte)info.playerCount;
			room.maxNum = info.maxPlayers;
			if (info.customProperties.ContainsKey("id")) {
				room.userID = (int)info.customProperties["id"];
			}
			if (info.customProperties.ContainsKey("username")) {
				room.userName = (string)info.customProperties["username"];
			}
			if (info.customProperties.ContainsKey("unit")) {
				room.unitID = (int)info.customProperties["unit"];
			}
			if (info.customProperties.ContainsKey("ulv")) {
				room.unitLv = (int)info.customProperties["ulv"];
			}
			if (info.customProperties.ContainsKey("pilot")) {
				room.pilotID = (int)info.customProperties["pilot"];
			}
			if (info.customProperties.ContainsKey("plv")) {
				room.pilotLv = (int)info.customProperties["plv"];
			}
			if (info.customProperties.ContainsKey("skill")) {
				room.skill = (bool)info.customProperties["skill"];
			}
			if (info.customProperties.ContainsKey("quest")) {
				room.mission_id = (int)info.customProperties["quest"];
			}
			if (info.customProperties.ContainsKey("userlv")) {
				room.user_lv = (int)info.customProperties["userlv"];
			}
			if (info.customProperties.ContainsKey("cp")) {
				room.cp = (bool)info.customProperties["cp"];
			}
			roomList.Add(room);
		}
		return roomList;
	}
	/// <summary>
	/// Keeps rooms for the given mission and, when there are more than room_num, draws room_num of
	/// them at random without repeats. Example: with 15 matches and a limit of 10, each draw
	/// removes its pick, giving 10 distinct rooms.
	/// </summary>
	public List<GameRoomInfo> getRoomInfos(int mission_id) {
		List<GameRoomInfo> infos = getRoomInfos();
		List<GameRoomInfo> r_infos = new List<GameRoomInfo>();
		for (int i = 0; i < infos.Count; i++) {
			if (infos[i].mission_id == mission_id) {
				r_infos.Add(infos[i]);
			}
		}
		if (r_infos.Count > room_num) {
			infos = new List<GameRoomInfo>();
			for (int i = 0; i < room_num; i++) {
				try {
					if (r_infos.Count == 0) {
						break;
					}
					int index = UnityEngine.Random.Range(0, r_infos.Count);
					infos.Add(r_infos[index]);
					r_infos.RemoveAt(index);
				}
				catch (System.Exception) {
					break;
				}
			}
			r_infos = infos;
		}
		return r_infos;
	}
	/// <summary>
	/// One lobby row built by getRoomInfos from a room's published properties.
	/// </summary>
	public class GameRoomInfo {
		public string name;
		public string userName;
		public byte userNum;
		public byte maxNum;
		public int userID;
		public int unitID;
		public int unitLv;
		public int pilotID;
		public int pilotLv;
		public bool skill;
		public int mission_id;
		public int user_lv;
		public string ver;
		public bool cp;				//カスタマイズ
	}
	/// <summary>
	/// Returns a new table each time; setUpdateRoomInfo uses Add, which throws on a key that is
	/// already present.
	/// </summary>
	public Hashtable getUpdateRoomInfo() {
		Hashtable h = new Hashtable();
		setUpdateRoomInfo(ref h);
		return h;
	}
	/// <summary>
	/// Writes the matching keys (area, mission, name, scene, server URL) that joinRandomRoomCommand
	/// filters on, plus the local player's leader details that getRoomInfos reads back.
	/// </summary>
	public void setUpdateRoomInfo(ref Hashtable h) {
		h.Add("Area", confirmation.m_missionBase.area_id.ToString());
		h.Add("Mission", confirmation.m_missionBase.mission_id);
		h.Add("name", confirmation.m_missionBase.name);
		h.Add("Scene", Application.loadedLevelName);
		h.Add("Connect", GssSiteServer.GetURLHead_Normal());
		int uID, uLv, uMax;
		confirmation.getLeaderUnit(out uID, out uLv, out uMax);
		int cID, cLv, cMax;
		confirmation.getLeaderChara(out cID, out cLv, out cMax);
		h.Add("id", StorageData.MyUserId);
		h.Add("username", StorageData.MyUserName);
		h.Add("unit", uID);
		h.Add("ulv", uLv);
		h.Add("pilot", cID);
		h.Add("plv", cLv);
		h.Add("skill", confirmation.getCneterTeamLeaderUnitSkill());
		h.Add("userlv", (int)StorageData.playerSaveData.user_level);
		h.Add("cp", confirmation.isCustomizeLeaderUnit());
		h.Add("quest", confirmation.m_missionBase.mission_id);
	}
	/// <summary>
	/// Clears the host-reply timer before joining a room picked from the list.
	/// </summary>
	public void joinRoomCommand(string name) {
		waitHostSend = false;
		waitHostSendTime = 0f;
		PhotonNetwork.JoinRoom(name);
	}
	/// <summary>
	/// Creates a public room for maxPlayer seats with the lobby-visible keys that the random join
	/// and getRoomInfos rely on. The name is area, mission, mission name, user ID and retry count
	/// joined by commas, so every retry asks for a new name.
	/// </summary>
	public void createRoomCommand() {
		waitHostSend = false;
		waitHostSendTime = 0f;
		RoomOptions option = new RoomOptions();
		option.maxPlayers = (byte)maxPlayer;
		if (option.customRoomProperties == null) {
			option.customRoomProperties = new Hashtable();
		}
		option.customRoomProperties = getUpdateRoomInfo();
		option.isOpen = true;
		option.isVisible = true;
		option.customRoomPropertiesForLobby = new string[] { "Area", "Mission", "name", "Scene", "Connect", "id", "username", "unit", "ulv", "pilot", "plv", "skill", "userlv", "cp", "quest" };
		TypedLobby tl = new TypedLobby();
		string roomName = string.Format("{0},{1},{2},{3},{4}", confirmation.m_missionBase.area_id, confirmation.m_missionBase.mission_id, confirmation.m_missionBase.name, StorageData.MyUserId, ReCreateCount);
		PhotonNetwork.CreateRoom(roomName, option, tl);
	}
	/// <summary>
	/// Offline start with no server room: clears both responses and requests start data for a solo
	/// sortie.
	/// </summary>
	public void CreateMultiplayRoom_Q_Offline() {
		cRoom = null;
		cStart = null;
		MissionMultiplayStart_Q(true);
	}
	/// <summary>
	/// Host-only request for a server-side multiplayer room. The name is the Photon one without the
	/// retry count; the reply goes to CreateMultiplayRoom_R.
	/// </summary>
	public void CreateMultiplayRoom_Q() {
		cRoom = null;
		create_multiplay_room_Q q = new create_multiplay_room_Q();
		string roomName = string.Format("{0},{1},{2},{3}", confirmation.m_missionBase.area_id, confirmation.m_missionBase.mission_id, confirmation.m_missionBase.name, StorageData.MyUserId);
		q.room_name = roomName;
		q.user_id = StorageData.MyUserId;
		GssSiteServer.ConnectWithTicket<create_multiplay_room_R>(q, CreateMultiplayRoom_R);
	}
	public void CreateMultiplayRoom_R_Offline(GssProtocolBase b) {
		cRoom = (create_multiplay_room_R)b;
		MissionMultiplayStart_Q(true);
	}
	/// <summary>
	/// On error it cancels the start for the room, or backs out when no room is left, then reopens
	/// the room if it still has seats. On success it cancels when someone is no longer ready, and
	/// otherwise sends the serialized room reply to the members.
	/// </summary>
	public void CreateMultiplayRoom_R(GssProtocolBase b) {
		cRoom = (create_multiplay_room_R)b;
		if (b._error != GameConnectError.NONE) {
			if (RoomData.Ref != null && PhotonNetwork.inRoom) {
				RoomData.Ref.sendCancelStart();
			}
			else {
				CommonMessageDialogScript.Ref.OpenDialog(
					LanguageManager.Format(Texts[26])
					, "OK"
					, true
					, () => {
					});
				backCommand(true);
			}
			wait = false;
			if (PhotonNetwork.isMasterClient) {
				if (PhotonNetwork.room.maxPlayers > getPlayerNum()) {
					PhotonNetwork.room.visible = true;
					PhotonNetwork.room.open = true;
				}
			}
		}
		else {
			if (!isAllReady()) {
				RoomData.Ref.sendCancelStart();
				return;
			}
			if (RoomData.Ref != null && PhotonNetwork.inRoom) {
				RoomData.Ref.sendRoomData(ComvertSystem.serialize(cRoom));
			}
			else {
				CommonMessageDialogScript.Ref.OpenDialog(
					LanguageManager.Format(Texts[26])
					, "OK"
					, true
					, () => {
					});
				backCommand(true);
				wait = false;
			}
		}
	}
	public void MissionMultiplayStart_Q_Online() {
		MissionMultiplayStart_Q(false);
	}
	/// <summary>
	/// Offline, it sends the local leader plus two empty entries under room ID "0". Online, it
	/// requires all members to be ready, takes room member IDs from the first slots in order, and
	/// fills up to three unit and pilot entries from the slot save data. The reply goes to the
	/// matching _R method.
	/// </summary>
	public void MissionMultiplayStart_Q(bool offline = false) {
		cStart = null;
		mission_multiplay_start_Q q = new mission_multiplay_start_Q();
		q.user_id = StorageData.MyUserId;
		q.mission_id = confirmation.m_missionBase.mission_id;
		q.item_mst_id = 0;
		q.team_index = (short)confirmation.getCenterTeamNo();
		if (offline) {
			q.multiplay_room_id = "0";
			q.atk_member_num = 1;
			q.atk_user_id_array = new int[q.atk_member_num];
			q.atk_user_id_array[0] = StorageData.MyUserId;
			q.user_type = 0;
			q.atk_ms_list = new s_ms_save_data[] { confirmation.getCneterTeamLeaderUnit(), new s_ms_save_data(), new s_ms_save_data() };
			q.atk_pilot_list = new s_pilot_save_data[] { confirmation.getCneterTeamLeaderPilot(), new s_pilot_save_data(), new s_pilot_save_data() };
			if (q.atk_pilot_list[0] == null) {
				q.atk_pilot_list[0] = new s_pilot_save_data();
			}
			Debug.LogWarning(ComvertSystem.serialize(q));
			GssSiteServer.ConnectWithTicket<mission_multiplay_start_R>(q, MissionMultiplayStart_R_Offline);
		}
		else {
			if (!isAllReady()) {
				RoomData.Ref.sendCancelStart();
				return;
			}
			q.multiplay_room_id = cRoom.room_data[0].multiplay_room_id;
			q.user_type = (byte)(PhotonNetwork.isMasterClient ? 1 : 2);
			q.atk_member_num = (byte)PhotonNetwork.room.playerCount;
			q.atk_user_id_array = new int[q.atk_member_num];
			for (int i = 0; i < q.atk_user_id_array.Length; i++) {
				q.atk_user_id_array[i] = userIDs[i];
			}
			q.atk_ms_list = new s_ms_save_data[] { new s_ms_save_data(), new s_ms_save_data(), new s_ms_save_data() };
			q.atk_pilot_list = new s_pilot_save_data[] { new s_pilot_save_data(), new s_pilot_save_data(), new s_pilot_save_data() };
			for (int i = 0; i < msSave.Length; i++) {
				if (msSave[i] != null) {
					q.atk_ms_list[i] = msSave[i];
				}
			}
			for (int i = 0; i < pilotSave.Length; i++) {
				if (pilotSave[i] != null) {
					q.atk_pilot_list[i] = pilotSave[i];
				}
			}
			Debug.LogWarning(ComvertSystem.serialize(q));
			GssSiteServer.ConnectWithTicket<mission_multiplay_start_R>(q, MissionMultiplayStart_R);
		}
	}
	/// <summary>
	/// On failure it cancels the start or backs out. On success it stores the reply, marks a new
	/// mission as started, enters the end-update wait, and sends this member's own slot from the
	/// reply to the room; that message reaches endUpdateData.
	/// </summary>
	public void MissionMultiplayStart_R(GssProtocolBase cR) {
		GameConnectError error = cR._error;
		if (error != GameConnectError.NONE) {//通信失敗
			if (RoomData.Ref != null && PhotonNetwork.inRoom) {
				RoomData.Ref.sendCancelStart();
			}
			else {
				backCommand(true);
				CommonMessageDialogScript.Ref.OpenDialog(
					LanguageManager.Format(Texts[26])
					, "OK"
					, true
					, () => {
					});
			}
			wait = false;
		}
		else {//通信成功
			cStart = (mission_multiplay_start_R)cR;
			if (confirmation.m_missionSave.mission_status == StorageData.M_MISSION_STATUS_NEW) {
				confirmation.m_missionSave.mission_status = StorageData.M_MISSION_STATUS_START;
				StorageData.UpdateSaveDataMission(confirmation.m_missionSave);
			}
			waitEndUpdateMode = true;
			int index = getUserIndex(StorageData.MyUserId);
			// A slot outside the returned unit list means the server produced no data for this
			// member, so the start is abandoned.
			if (index > -1 && index < 3) {
				if (cStart.ms_list == null) {//データが生成出来なかった
					backCommand(true);
					CommonMessageDialogScript.Ref.OpenDialog(
					LanguageManager.Format(Texts[26])
					, "OK"
					, true
					, () => {
					});
					return;
				}
				else if (index >= cStart.ms_list.Length) {
					backCommand(true);
					CommonMessageDialogScript.Ref.OpenDialog(
					LanguageManager.Format(Texts[26])
					, "OK"
					, true
					, () => {
					});
					return;
				}
			}
			string ms = null;
			string pilot = null;
			string param = null;
			byte isRareEnemy = cStart.rare_enemy_flag;
			if (cStart.ms_list[index] != null) {
				ms = ComvertSystem.serialize(cStart.ms_list[index]);
			}
			if (cStart.pilot_list[index] != null) {
				pilot = ComvertSystem.serialize(cStart.pilot_list[index]);
			}
			if (cStart.param_list[index] != null) {
				param = ComvertSystem.serialize(cStart.param_list[index]);
			}
			if (!isAllReady()) {
				RoomData.Ref.sendCancelStart();
				return;
			}
			// Still being in the room without a RoomData leaves no way to share the data, so the
			// player backs out.
			if (RoomData.Ref == null && PhotonNetwork.inRoom) {
				backCommand(true);
				CommonMessageDialogScript.Ref.OpenDialog(
					LanguageManager.Format(Texts[26])
					, "OK"
					, true
					, () => {
					});
			}
			else if (RoomData.Ref != null) {
				RoomData.Ref.sendEndUpdateSaveData(PhotonNetwork.player, index, ms, pilot, param, isRareEnemy);
			}
		}
	}
	/// <summary>
	/// Offline reply: on success it marks a new mission as started and fades straight into the
	/// battle without any member sync.
	/// </summary>
	public void MissionMultiplayStart_R_Offline(GssProtocolBase cR) {
		GameConnectError error = cR._error;
		if (error != GameConnectError.NONE) {//通信失敗
			wait = false;
		}
		else {//通信成功
			cStart = (mission_multiplay_start_R)cR;
			if (confirmation.m_missionSave.mission_status == StorageData.M_MISSION_STATUS_NEW) {
				confirmation.m_missionSave.mission_status = StorageData.M_MISSION_STATUS_START;
				StorageData.UpdateSaveDataMission(confirmation.m_missionSave);
			}
			confirmation.FadeStartOnline(true);
		}
	}
	/// <summary>
	/// Signature of the callbacks that StackOrActionCall runs or queues.
	/// </summary>
	public delegate void MultiCallback();
}
