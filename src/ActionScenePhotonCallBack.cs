/*
 * Handles Photon network callbacks during the action scene: connection failures, other players
 * leaving, and master-client changes. A connection failure during the success, failure or RPC-sync
 * states of MissionManager switches the game to offline mode. In any other state it pauses the
 * game and shows a dialog whose OK button leaves through MissionManager. When another player
 * leaves while the mission result is still Unknown, MissionManager is notified, a leave message
 * may be shown, and a leaver who is in the sortie list is recorded in
 * StorageData.m_leavingPlayerList. When this client becomes master, OnMasterClientSwitched pauses
 * the message queue and Update resumes it.
 */
using UnityEngine;

public class ActionScenePhotonCallBack : MonoBehaviour
{
	/// <summary>
	/// Set only when this client becomes master client; while it is true, Update polls to restart
	/// the Photon message queue that OnMasterClientSwitched stopped.
	/// </summary>
	private bool isChangeMasterClient = false;
    void Update(){
        // isNonMasterClientInRoom is false once this client is master or is not in a room; the
        // flag is cleared together with the restart, so the queue is restarted once per switch.
        if( isChangeMasterClient && !PhotonNetwork.isNonMasterClientInRoom ){
            isChangeMasterClient = false;
            PhotonNetwork.isMessageQueueRunning = true;
        }
    }

    /// <summary>
    /// The disconnect cause is ignored; OnFailedToConnectToPhoton shares the same handling.
    /// </summary>
    void OnConnectionFail( DisconnectCause cause ){
        _OnConnectionFail();
    }
    /// <summary>
    /// With no MissionManager, or in any state not listed below such as Action, control falls
    /// through to the unstable-connection dialog.
    /// </summary>
    void _OnConnectionFail(){
        if( MissionManager.Ref != null ){
            // In the listed result and sync states the game continues offline instead of being
            // interrupted.
            switch( MissionManager.Ref.missionState ){
            case MissionManager.MissionState.Success:
            case MissionManager.MissionState.PhotonRpcSyncStart:
            case MissionManager.MissionState.PhotonRpcSyncWait:
            case MissionManager.MissionState.PhotonRpcSyncEnd:
            case MissionManager.MissionState.SuccessBefore:
            case MissionManager.MissionState.SuccessInfo:
            case MissionManager.MissionState.FailureBefore:
            case MissionManager.MissionState.FailureInfo:
                //切断してオフラインに移行
                PhotonNetwork.Disconnect();
                PhotonNetwork.offlineMode = true;
                return;
            }
        }

        //通信状態が不安定なため退室
        dispUnstableCommunicationMsg();
    }
    /// <summary>
    /// Static, so other code can raise the same dialog; the special pause, timer pause and SE stop
    /// run only inside a mission, but the dialog opens either way.
    /// </summary>
    public static void dispUnstableCommunicationMsg()
    {
        if( MissionManager.Ref != null ){
            SpecialPause.Ref.Pause( true );
            GlobalGameTimeManager.Instance.Pause();
			CriSoundManager.StopCommonSe();
        }
        CommonMessageDialogScript.Ref.OpenDialog(
            "通信環境が不安定です\nクエスト画面へ戻ります\n（チケットは消費されません）",
            "OK",
            true,
            delegate() {
                // The dialog callback leaves through MissionManager.Ref only when it exists.
                if( MissionManager.Ref != null ){
                    MissionManager.Ref.LeavingButtonOfPauseCB();
                }
            });
    }

    void OnFailedToConnectToPhoton( DisconnectCause cause ){
        _OnConnectionFail();
    }
    /// <summary>
    /// Nothing is done once a mission result is known or before GenericMessage exists.
    /// </summary>
    void OnPhotonPlayerDisconnected( PhotonPlayer otherPlayer ){
        if( GenericMessage.Ref != null && StorageData.m_missionResult == StorageData.MissionResult.Unknown ) {
            //リザルトが未知であり、GenericMessage 初期化済みならば

            if ( MissionManager.Ref != null ){
                //クエスト進行周りのデータ遷移などにより、システム通信不安定による中断処理
                MissionManager.Ref.userDisconnect();
            }

            // The leave message is shown only in the listed in-play states; during results or sync
            // nothing is displayed.
            if( MissionManager.Ref != null )
            {
                switch (MissionManager.Ref.missionState)
                {
                case MissionManager.MissionState.Action:
                case MissionManager.MissionState.SPSkill:
                case MissionManager.MissionState.StrikersBurst:
                case MissionManager.MissionState.TargetAppear:
                case MissionManager.MissionState.TargetAppearChronicle:
                case MissionManager.MissionState.ExBossAppear:
                    string info = string.Format(
                        LanguageManager.getText("{0}さんが退出しました"), otherPlayer.name
                    );
                    GenericMessage.Ref.MessageAnimeStart(info);
                    break;
                }
            }


        	// A player without an id custom property, or with id -1, is never looked up in the
        	// sortie list.
        	if( !otherPlayer.customProperties.ContainsKey("id") ) {
				return;
			}
        	int otherPlayerID = (int) otherPlayer.customProperties["id"];
        	if( otherPlayerID == -1 ) {
        		return;
			}

			// The loop records the first sortie member whose user_id matches the leaver and then
			// stops, so each call adds the player at most once.
			int id;
			// 自分以外に出撃メンバーがいるか判定
        	for( id = 0; id < StorageData.m_multiPlayInfo.player.Length; id++ ) {
				if( otherPlayerID == StorageData.m_multiPlayInfo.player[id].user_id ){
					Debug.LogWarning( "出撃メンバーにいるプレイヤーが退室しました、離脱リストに登録します" );
					StorageData.LeavingPlayerData leavingPlayer = new StorageData.LeavingPlayerData();
					leavingPlayer.playerID = StorageData.m_multiPlayInfo.player[id].user_id;
					leavingPlayer.playerName = StorageData.m_multiPlayInfo.player[id].name;
					leavingPlayer.user_unit_Id = StorageData.m_multiPlayInfo.player[id].user_unit_id;
					leavingPlayer.user_pilot_Id = StorageData.m_multiPlayInfo.player[id].user_chara_id;
					// 離脱メンバーの落ち度がないように
					// (タイトル画面の)タイムリミットを引いた値を残す
					leavingPlayer.battle_sec = (int)( QuestGuide.Ref.TimeLimit - QuestGuide.Ref.CurrentTime );
					StorageData.m_leavingPlayerList.Add(leavingPlayer);
					break;
				}
			}
        }
    }


    /// <summary>
    /// Every client calls PhotonAllSyncParam after a switch, but only the new master stops its
    /// message queue.
    /// </summary>
    void OnMasterClientSwitched( PhotonPlayer newMasterClient ){
        //ルームを新しく作ったクライアントが優先されるから逆にしてる
        if( PhotonNetwork.player == newMasterClient ){
            //同期待機
            PhotonNetwork.isMessageQueueRunning = false;
            isChangeMasterClient = true;
        }
        if ( MissionManager.Ref != null ) 
        {
            MissionManager.Ref.PhotonAllSyncParam();
        }
    }
}
