/*
 * Acts as the single Photon messaging point for a multiplayer quest room. The send methods issue
 * RPCs to all players, to the others, or to the master client. The matching [PunRPC] receivers
 * pass their arguments on to the static QuestMultiManager. Awake and Start record the newest
 * instance in the static Ref, and QuestEnd disconnects and tears that instance down. A separate
 * init handshake stores each player's finished flag in onlineWaitFlag, so callers can poll
 * isAllWaitEnd and use isWaitEndTime as a timeout.
 */
using System.Collections.Generic;
using Photon;
using UnityEngine;

//オンライン用情報管理
public class RoomData : Photon.MonoBehaviour
{
	/// <summary>
	/// Target of every incoming RPC. The receivers down to startActionScene return silently while
	/// it is null. The later receivers call it without a check, so it must be set before those RPCs
	/// arrive.
	/// </summary>
	public static QuestMultiManager manager;
	/// <summary>
	/// Holds the most recently awakened instance; QuestEnd sets it back to null.
	/// </summary>
	public static RoomData Ref;

	/// <summary>
	/// Maps a Photon player ID to the mode sent by rpcPlayerInitEnd. isAllWaitEnd treats 0 as not
	/// finished.
	/// </summary>
	public Dictionary<int, int>	onlineWaitFlag = new Dictionary<int, int>();
	/// <summary>
	/// Seconds added up by isWaitEndTime; nothing shown here resets it.
	/// </summary>
	private float		waitTime = 0;
	/// <summary>
	/// Replaced in Start when the localized wait-time text parses as an integer.
	/// </summary>
	private float		WAIT_TIME = 60;		//60秒待ち

	private void _LogWarning(string t)
	{
		Debug.LogWarning(t);
	}

	public bool isMine()
	{
		return photonView.isMine;
	}

	public void OnDestroy()
	{
	}

	/// <summary>
	/// Does nothing when no instance exists. Otherwise it disconnects, switches Photon to offline
	/// mode only if a PhotonRoomManager exists, and then destroys the view and the object.
	/// </summary>
	public static void QuestEnd()
	{
		if (Ref == null)
			return;

		manager = null;

		PhotonNetwork.Disconnect();
		if (PhotonRoomManager.Ref != null)
		{
			PhotonRoomManager.Ref.m_offlineEnable = true;
			PhotonNetwork.offlineMode = true;
		}

		// Ref is still read on this line and the next, so it is cleared only after both destroys.
		PhotonNetwork.Destroy(Ref.GetComponent<PhotonView>());
		GameObject.DestroyObject(Ref.gameObject);
		Ref = null;
	}

	// Use this for initialization
	void Awake()
	{
		// Destroys the earlier instance's whole GameObject, so only one RoomData remains.
		if(Ref != null)
			GameObject.DestroyObject(Ref.gameObject);

		Ref = this;
	}

	// Use this for initialization
	void Start ()
	{
		// Only an online master client whose view has no ID yet gives it the fixed view ID 2 and
		// makes this component its only observed one.
		if (PhotonNetwork.isMasterClient && PhotonNetwork.offlineMode == false && photonView.viewID == 0)
		{
			photonView.ObservedComponents.Clear();
			photonView.ObservedComponents.Add(this);
			photonView.viewID = 2;
		}

		Ref = this;

		//バトルロードの待機時間を取得
		var strTime = LanguageManager.getText("バトルロード待機時間");
		int n = 0;
		// If the text is missing or not numeric, the 60-second default stays.
		if(int.TryParse(strTime, out n))
		{
			WAIT_TIME = n;
		}
	}
	
	//ユニット情報更新(クライアント→ホストで送信)
	[PunRPC]
	void UnitUpdate(int index, int userID, int uID, int uLv, int uMax, int cID, int cLv, int cMax, bool overlay, string ms_json, string pilot_json, bool skill_flag, bool customize)
	{
		// The first group of receivers ignore the call when no manager is set.
		if (manager == null)
			return;

		manager.UpdateInfo(index, userID, uID, uLv, uMax, cID, cLv, cMax, overlay, ms_json, pilot_json, skill_flag, customize);
	}

	//add
	[PunRPC]
	void addPlayer(int userID, int uID, int uLv, int uMax, int cID, int cLv, int cMax, bool overlay, string ms_json, string pilot_json, bool skill_flag, bool customize)
	{
		if (manager == null)
			return;

		// The overlay argument is received but not passed to addUser.
		manager.addUser(userID, uID, uLv, uMax, cID, cLv, cMax, ms_json, pilot_json, skill_flag, customize);
	}

	//unitUpdate
	[PunRPC]
	void unitUpdateMaster(int userID, int uID, int uLv, int uMax, int cID, int cLv, int cMax, bool overlay, string ms_json, string pilot_json, bool skill_flag, bool customize)
	{
		if (manager == null)
			return;

		manager.UpdateInfoByID(userID, uID, uLv, uMax, cID, cLv, cMax, overlay, ms_json, pilot_json, skill_flag, customize);
	}

	[PunRPC]
	public void GoToActionSceneCall()
	{
		if (manager == null)
			return;

		manager.GoToActionSceneOnline();
	}

	[PunRPC]
	public void startCountDown()
	{
		if (manager == null)
			return;

		manager.startCountDown();
	}

	[PunRPC]
	public void stopCountDown()
	{
		if (manager == null)
			return;

		manager.stopCountDown();
	}

	[PunRPC]
	public void startActionScene()
	{
		if (manager == null)
			return;

		// Reached through sendActionStart. It ends in the same manager call as
		// GoToActionSceneCall.
		manager.GoToActionSceneOnline();
	}

	[PunRPC]
	public void updateSaveData(int userID, string ms_json, string pilot_json)
	{
		manager.UpdateMasterSaveData_Json(userID, ms_json, pilot_json);
	}

	[PunRPC]
	public void setStartModeFlag(bool f)
	{
		manager.setStartModeFlag(f);
	}

	[PunRPC]
	public void setStartData()
	{
		// Each receiving client broadcasts its own start-ready flag under its own user ID, and
		// then turns on start mode locally.
		sendStartReady(StorageData.MyUserId, true);
		manager.setStartModeFlag(true);
	}

	[PunRPC]
	//クライアント同士の準備完了フラグ
	public void setReady(int userid, bool f)
	{
		manager.setReady(userid, f);
	}

	[PunRPC]
	public void setStartReady(int userid, bool f)
	{
		manager.setStartReady(userid, f);
	}

	[PunRPC]
	//クライアント同士の準備完了フラグ
	public void setReady_Index(int index, bool f)
	{
		manager.setReadyIndex(index, f);
	}

	[PunRPC]
	public void setStartReady_Index(int index, bool f)
	{
		manager.setStartReadyIndex(index, f);
	}

	[PunRPC]
	//永続化データ反映
	public void setRoomDataClient(string r)
	{
		manager.setRoomData(r);
	}

	//バトルキャンセル
	[PunRPC]
	public void setCancelStart()
	{
		manager.cancelStartMode();
	}

	[PunRPC]
	//永続化データ反映
	public void setEndUpdateData(PhotonPlayer player, int index, string ms, string pilot, string param, byte isRareEnemy)
	{
		manager.endUpdateData(player, index, ms, pilot, param, isRareEnemy);
	}

	/*
	 * 全員のユニットをリセットする
	 */
	[PunRPC]
	public void resetAll()
	{
		manager.resetUnitAndPilot();
	}

//--------------------------------------------
//--------------------------------------------
//--------------------------------------------

	//ユーザー削除
	[PunRPC]
	public void removeUser(int id)
	{
		manager.removeCommand(id);
	}

	public void sendRemoveUser(int id)
	{
		// PhotonTargets.All includes the sender, so the local removeUser runs as well.
		photonView.RPC("removeUser", PhotonTargets.All, id);
	}

	[PunRPC]
	//ユニット情報更新(クライアント→ホストで送信)
	public void sendClient_UpdateUnit(int index, int userID, int uID, int uLv, int uMax, int cID, int cLv, int cMax, bool overlay, string ms_json, string pilot_json, bool skill_flag, bool customize)
	{
		// This method is itself an RPC receiver. It targets Others, so the sender's own manager is
		// not updated by it.
		photonView.RPC("UnitUpdate", PhotonTargets.Others, index, userID, uID, uLv, uMax, cID, cLv, cMax, overlay, ms_json, pilot_json, skill_flag, customize);
	}

	public void sendMaster_AddPlayer(int userID, int uID, int uLv, int uMax, int cID, int cLv, int cMax, bool overlay, string ms_json, string pilot_json, bool skill_flag, bool customize)
	{
		// Only the master client runs addPlayer.
		photonView.RPC("addPlayer", PhotonTargets.MasterClient, userID, uID, uLv, uMax, cID, cLv, cMax, overlay, ms_json, pilot_json, skill_flag, customize);
	}

	public void sendUpdateInfo(int userID, int uID, int uLv, int uMax, int cID, int cLv, int cMax, bool overlay, string ms_json, string pilot_json, bool skill_flag, bool customize)
	{
		// Only the master client runs unitUpdateMaster and updates the entry by user ID.
		photonView.RPC("unitUpdateMaster", PhotonTargets.MasterClient, userID, uID, uLv, uMax, cID, cLv, cMax, overlay, ms_json, pilot_json, skill_flag, customize);
	}

	//ホストからクライアントへユニット情報更新
	public void sendUnitAndPilotSaveDataToClient(int[] index, string[] ms_json, string[] pilot_json)
	{
		// Sends only setStartData to the other clients. Each of them then answers through
		// sendStartReady.
		photonView.RPC("setStartData", PhotonTargets.Others);
	}

	public void sendCountDownStart()
	{
		// The sender's own countdown is not started by this call, because the target is Others.
		photonView.RPC("startCountDown", PhotonTargets.Others);
	}

	public void sendCountDownStop()
	{
		photonView.RPC("stopCountDown", PhotonTargets.Others);
	}


	public void sendActionStart()
	{
		photonView.RPC("startActionScene", PhotonTargets.All);
	}

    public void sendReady(int userid, bool f)
    {
        photonView.RPC("setReady", PhotonTargets.All, userid, f);
    }

	public void sendStartReady(int userid, bool f)
	{
		photonView.RPC("setStartReady", PhotonTargets.All, userid, f);
	}

    public void sendReadyIndex(int index, bool f)
    {
        photonView.RPC("setReady_Index", PhotonTargets.All, index, f);
    }

	public void sendStartReadyIndex(int index, bool f)
	{
		photonView.RPC("setStartReady_Index", PhotonTargets.All, index, f);
	}

	public void sendStartModeFlag(bool f)
	{
		photonView.RPC("setStartModeFlag", PhotonTargets.All, f);
	}

    //永続化対象データ済共有
	public void sendRoomData(string r)
    {
        photonView.RPC("setRoomDataClient", PhotonTargets.All, r);
    }

    public void sendCancelStart()
    {
        photonView.RPC("setCancelStart", PhotonTargets.All);
    }

	public void sendEndUpdateSaveData(PhotonPlayer player, int index, string ms, string pilot, string param, byte isRareEnemy)
	{
		photonView.RPC("setEndUpdateData", PhotonTargets.All, player, index, ms, pilot, param, isRareEnemy);
	}

	public void sendResetAll()
	{
		photonView.RPC("resetAll", PhotonTargets.All);
	}

	/// <summary>
	/// PUN calls this because Start registers this component as observed. It reads and writes
	/// nothing, so all state moves through RPCs.
	/// </summary>
	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
	}

	//初期化完了を全員に通知
	public void sendInitEnd(int photonPlayerID)
	{
		// In offline mode nothing is sent, and isAllWaitEnd returns true offline anyway.
		if (PhotonNetwork.offlineMode)
			return;

		// Mode 1 marks a player as finished; isAllWaitEnd only counts a value of 0 as unfinished.
		photonView.RPC("rpcPlayerInitEnd", PhotonTargets.All, photonPlayerID, 1);
	}

	//全員の初期化完了を確認
	public bool isAllWaitEnd()
	{
		// Every non-null player in the player list must have a non-zero entry. For example, with
		// players 1, 2 and 3 and flags {1:1, 2:1}, player 3 is skipped, endCount is 2 and
		// playerCount is 3, so the result is false. Any flag equal to 0 returns false at once.
		if (PhotonNetwork.offlineMode)
			return true;

		if (onlineWaitFlag == null)
			return true;

		int playerCount = 0;
		int endCount = 0;
		for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
		{
			var player = PhotonNetwork.playerList[i];
			if (player == null)
				continue;

			playerCount++;
			if (!onlineWaitFlag.ContainsKey(player.ID))
				continue;

			if (onlineWaitFlag[player.ID] == 0)
				return false;

			endCount++;
		}

		if (endCount < playerCount)
			return false;

		return true;
	}

	[PunRPC]
	public void rpcPlayerInitEnd(int id, int mode)
	{
		// The first report for an ID adds it and later reports overwrite it, so repeated calls are
		// harmless.
		if (!onlineWaitFlag.ContainsKey(id))
		{
			onlineWaitFlag.Add(id, mode);
			return;
		}

		onlineWaitFlag[id] = mode;
	}

	//待機時間を過ぎたか
	public bool isWaitEndTime()
	{
		// The check runs before the add, so the first call that finds more than WAIT_TIME
		// accumulated returns true, and every call after that does too. Each call adds
		// RealTime.deltaTime, so this is meant to be called once per frame.
		if (waitTime > WAIT_TIME)
			return true;

		waitTime += RealTime.deltaTime;
		return false;
	}
}
