/*
 * Holds one networked player or partner unit: it spawns the unit model as a child, attaches the
 * pilot, action controller and link-aid components, and builds a floating HP/SP panel for it.
 * Setup normally arrives through the CharacterSet RPC. Owners build at once; remote copies may
 * first load an asset bundle and then finish in LoadFinish. Each frame, Update applies a pending
 * ghost switch, mirrors the pilot's mode and replays link aid. It also hands an ownerless unit to
 * the master client and turns a pending revival into a fresh CharacterSet broadcast. The damage,
 * skill, item and burst RPCs pass straight to the action controller, so they need ChangeCharacter
 * to have run first.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// プレイヤーキャラクター用
/// </summary>
public class PhotonPlayerSet : PhotonSet {
    public GameObject m_bulletPrefab;
	public GameObject m_explosionEffectPrefab;
	public UILabel m_labelDrawcall;
	public GameObject m_messageKeyboard = null;
	public GameObject m_messageSP = null;
	public float m_revivalTime = 5f;			// 復活までの時間
	public int m_playerID;
	public int m_playerTeam;
	/// <summary>
	/// Slot of this unit within the team. It indexes the mission start parameters, the multiplayer
	/// player list and the quick-repair buttons, and it picks the formation position.
	/// </summary>
	public int m_memberOffset;
	public int m_playerChara;
	public Pilot.PLAYER_MODE m_playerMode = Pilot.PLAYER_MODE.PARTNER;
	public GameObject m_simpleInformationPrefab;
	public GameObject m_movePointIconPrefab;
	public GameObject m_targetSearchPrefab;
	public GameObject m_targetColliderPrefab;
    /// <summary>
    /// The spawned unit model. Once it is non-null, ChangeCharacter resets and reuses it instead of
    /// instantiating a new one.
    /// </summary>
    private GameObject m_setCharaObject;	
	private PilotPlayer m_pilotPlayer;
    /// <summary>
    /// Local pose given to the model when it is created or reset. SelectChange captures it from the
    /// current model, and CharacterSet overwrites it.
    /// </summary>
    private Vector3 m_reStartPosition = Vector3.zero;
    private Quaternion m_reStartRotation = Quaternion.identity;
    private GameObject m_changeButton = null;
    private GameObject m_information = null;
    private UILabel m_nameplateLabel = null;
    private UISprite m_hitpointGauge = null;
    private UISprite m_sppointGauge = null;
    private Camera m_mainCamera = null;
    private Camera m_screenCamera = null;
    private static string m_prefabResourcesRoot = "Prefabs/Action/MsmModel/";
	/// <summary>
	/// Raised by the RespawnPlayerTeam RPC or by the ghost check on a successful mission.
	/// updateWaitRevival clears it after one rebuild broadcast.
	/// </summary>
	private bool m_revivalWaiting = false;		// 復活のために待機しているか。
	private float m_currentTime = 0f;
    public GameObject m_travelingDirectionPrefab;
    private GameObject m_travelingDirection;
    /// <summary>
    /// Height offset for the HP symbol. ChangeCharacter picks it from the unit size, and
    /// CreateInformation passes it on, so the unit must be built before the panel.
    /// </summary>
    private float m_hpOffSet;
    public string m_userId;
    public int m_masterId;
    public int m_currentHp;
    public int m_maxHp;
    public int m_atk;
    public int m_def;
    public List<UnitSelect.PilotStatus.SenseParam> m_senseParam;
    public string m_userName;
    public int[] m_equipCpIds;
    private bool m_otherPlayerLoad;
    private bool m_otherPlayerShow;
    public PilotPlayer GetPilotPlayer
    {
        get
        {
            return m_pilotPlayer;
        }
    }

    #region Appear演出
    /// <summary>
    /// Creates the appear/retreat effect on this object. PlayAppear and PlayRetreat use it,
    /// together with m_setCharaObject, so both must exist first.
    /// </summary>
    public override void InitAppear()
    {
		m_effAppear = EffectObject.Create(gameObject, "effAppear");
    }

    public override void PlayAppear()
    {
        // Reparenting makes the effect follow the model after it starts at the model's current
        // world position.
        m_effAppear.ObjectTransform.parent = m_setCharaObject.transform;
        m_effAppear.PlayOneShot(new Vector3(m_setCharaObject.transform.position.x, m_setCharaObject.transform.position.y, m_setCharaObject.transform.position.z));
        CriSoundManager.PlayCommonSe("SE_SYSTEM09");
        // The false value selects the appear animation; PlayRetreat passes true for the retreat
        // version.
        m_effAppear.SetAnimatorIntParameter("retreat", false);
    }

    public override void PlayRetreat()
    {
        m_effAppear.ObjectTransform.parent = m_setCharaObject.transform;
        m_effAppear.PlayOneShot(new Vector3(m_setCharaObject.transform.position.x, m_setCharaObject.transform.position.y, m_setCharaObject.transform.position.z));
        CriSoundManager.PlayCommonSe("SE_SYSTEM17");
        m_effAppear.SetAnimatorIntParameter("retreat", true);
    }
    #endregion

    #region リンクエイド演出
    /// <summary>
    /// Shows link aid only in multiplayer missions whose quest data sets repair field availability
    /// to exactly 1. A missing stage manager or quest counts as 0, so nothing is shown.
    /// </summary>
    public void LinkAidDisp( bool isDisp )
    {
        if( StorageData.isMultiMission() != true )
        {
            return;
        }

       int isRepairFieldAvailability = 0;
       if (PhotonStageManager.Ref != null && PhotonStageManager.Ref.m_questData != null)
       {
           isRepairFieldAvailability = PhotonStageManager.Ref.m_questData.m_repairFieldAvailability;
       }

        if (isRepairFieldAvailability != 1)
        {
            return;
        }

        if ( m_LinkAid != null )
        {
            m_LinkAid.SetLinkAidDispFlg( isDisp );
        }
    }

    /// <summary>
    /// Sets the flag directly and skips the mission and quest checks. While the flag stays true,
    /// Update calls PlayLinkAid every frame.
    /// </summary>
    public void LinkAidForceDisp( bool isDisp)
    {
        if ( m_LinkAid != null )
        {
            m_LinkAid.IsDispLinkAid = isDisp;
        }
    }
    #endregion

    #region 観戦用
    /// <summary>
    /// ゴーストモードに切り替える
    /// </summary>
    public void SetGhostMode()
    {
        // Only records the request. The next Update calls ForceGhost once and clears the flag, so
        // the switch always happens inside the update loop.
        m_ghostMode = true;
    }

    private bool m_ghostMode = false;
    #endregion

    #region Unity組み込みメソッド
    /// <summary>
    /// The owning client looks up the message objects by name only when the inspector left them
    /// empty, and turns the unit to a 90 degree yaw. Remote copies are parented under the
    /// CharacterManager object.
    /// </summary>
    void Start()
	{
        m_mainCamera = Camera.main;
        m_screenCamera = GameObject.FindWithTag( "UICamera" ).camera;

		if(gameObject.GetComponent<PhotonView>().isMine)
		{
			if(m_messageKeyboard == null)
			{
				m_messageKeyboard = GameObject.Find("Message(Keyboard)");
			}
			if(m_messageSP == null)
			{
				m_messageSP = GameObject.Find("Message(SP)");
			}

			transform.eulerAngles= new Vector3(0f, 90f, 0f);
		}
		else
		{
			transform.parent = GameObject.Find("CharacterManager").transform;
		}
	}

    /// <summary>
    /// 破棄イベント
    /// </summary>
    void OnDestroy()
    {
        // The info panel is parented under a UI container rather than under this object, so it has
        // to be destroyed explicitly or it would outlive the unit.
        if( m_information != null )
        {
            Destroy(m_information);
        }
    }

    /// <summary>
    /// 更新イベント
    /// </summary>
    public override void Update()
	{
		// The base update runs first. Then come the ghost switch, the mode mirroring and link aid,
		// followed by the ownership handover and the revival check.
		base.Update();

        // ゴーストモードに切り替える
        if ( m_ghostMode == true )
        {
            // 内部状態をゴーストモードに割愛える
            m_pilot.m_actionController.ForceGhost();
            // Cleared at once so ForceGhost runs a single time for each SetGhostMode call.
            m_ghostMode = false;
        }

        if ( m_pilot != null )
        {
            // The pilot's mode wins every frame, so any value written to m_playerMode elsewhere
            // holds only until the next Update once a pilot exists.
            m_playerMode = m_pilot.PlayerMode;
        }

        if ( m_pilot != null && m_LinkAid != null && m_LinkAid.IsDispLinkAid == true )
        {
            m_LinkAid.PlayLinkAid( true );
        }

        updateChangePlayer();
        updateWaitRevival();
	}
    #endregion

    #region プレイヤー切り替え
    /// <summary>
    /// プレイヤー切り替え更新
    /// </summary>
    void updateChangePlayer()
    {
        // Acts only online and only when the unit has a pilot and its view has no owner. After the
        // transfer the owner is set again, so later frames stop at that guard.
        Transform target = null;

        if (PhotonNetwork.offlineMode)
        {
            return;
        }
        if (photonView == null)
        {
            return;
        }
        if (PhotonNetwork.masterClient == null)
        {
            return;
        }

        if (m_pilot == null)
        {
            return;
        }
        if(photonView.owner != null)
        {
            return;
        }

        // オーナー権を試合開始時からいるプレイヤーへ譲渡
        photonView.TransferOwnership(PhotonNetwork.masterClient.ID);

		// プレイヤー操作不可キャラ
		m_playerMode = Pilot.PLAYER_MODE.PARTNER;
		m_pilot.PlayerMode = m_playerMode;

		// 追尾プレイヤーの配置
		if (m_pilotPlayer != null)
		{
			// A zero max HP means SendParam never arrived. The stats are then computed locally
			// from this slot's mission start parameters, and the unit is placed and built here.
			if (m_maxHp == 0)
			{
                m_maxHp = MissionManager.Ref.CalcurateStatus( "MAX_HP", m_masterId, StorageData.m_missionStartInfo.param_list[ m_memberOffset ].max_hp );
                m_atk   = MissionManager.Ref.CalcurateStatus( "ATK",    m_masterId, StorageData.m_missionStartInfo.param_list[ m_memberOffset ].attack );
                m_def   = MissionManager.Ref.CalcurateStatus( "DEF",    m_masterId, StorageData.m_missionStartInfo.param_list[ m_memberOffset ].defense );
                
				m_currentHp = m_maxHp;

				// 配置
				RandomMapMaker.RoomInfo en = QuestSetting.GetRoomInfo(0);
				RandomMapMaker.RoomInfo ze = QuestSetting.GetRoomInfo(1);
				Vector2 enPos = en == null ? Vector2.zero : en.m_centerFloat;
				Vector2 zePos = ze == null ? Vector2.zero : ze.m_centerFloat;

				Quaternion Look = Quaternion.LookRotation(new Vector3(zePos.x, 0f, zePos.y) - new Vector3(enPos.x, 0f, enPos.y));
				float offset = 1f;
				float spaceWidth = 3f;

				# region 配置
				// This makes offset equal to -1 to the power of the member offset, which
				// alternates the side. For offset 0, index 1 halves to 0, so the unit stays on the
				// spawn point. Offset 1 gives z -3 and x -3, offset 2 gives z 3 and x -3, and
				// offset 3 gives z -6 and x -6.
				for (int i = 0; i < m_memberOffset; ++i)
                {
                    offset *= -1f;
                }
                int index = m_memberOffset + 1;
                Vector3 position = Vector3.zero;
                position.y = 0f;
                position.z = (float)(index / 2) * spaceWidth * offset;
                position.x = -(float)(index / 2) * spaceWidth;
                // The local slot is turned by the facing plus a -90 degree yaw and moved onto the
                // team's spawn point. It is then clamped inside room 0, and the current height is
                // kept.
                position = Look * Quaternion.Euler(0f, -90f, 0f) * position;
                position += PhotonStageManager.Ref.m_spawnObject[m_playerTeam].position;
                position = PhotonStageManager.Ref.RoomInForce(0, position);
                transform.position = new Vector3( position.x, transform.position.y, position.z );
                transform.rotation = Quaternion.Euler(0f, Look.eulerAngles.y, 0f);
				# endregion
				
				// MSの生成
				ChangeCharacter(m_msId);
			}

			// A handed-over unit that arrives dead is refilled to max HP.
			if (m_currentHp <= 0)
			{
				m_currentHp = m_maxHp;
			}

			// 担当プレイヤーの選定
			List<ActionControllerScript> list = MissionManager.Ref.PlayersList;
			// The unit follows the first unit that the master client owns in PLAYER mode. If none
			// is found, it only logs an error and keeps no follow target.
			foreach (ActionControllerScript script in list)
			{
				if (script.MyPhotonView.owner == PhotonNetwork.masterClient &&
					script.GetPilot.PlayerMode == Pilot.PLAYER_MODE.PLAYER)
				{
                    target = script.transform;
					break;
				}
			}

			// 担当プレイヤーを探せなかった
			if (!target)
			{
				Debug.LogError("追尾するプレイヤーがいません");
			}
			else
			{
				m_pilotPlayer.SetFollowPlayModeMS( target, m_memberOffset);
			}
		}
    }
    #endregion

    #region 復活動作の待機
    /// <summary>
    /// 復活動作を待機する
    /// </summary>
    void updateWaitRevival()
    {
        // Runs only when the debug UI is on or the current scene is OfflineAction, and only on the
        // owning client.
        if( MissionManager.Ref == null )
        {
            return;
        }

        if ( MissionManager.Ref.m_debugUI == false )
        {
            if ( SceneManager.currentSceneNo != SceneNo.OfflineAction )
            {
                return;
            }
        }

        // リモートプレイヤーでないなら自身で表示するかを判別
        if ( photonView != null && photonView.isMine == true )
        {
            // ゲームが終了していたら何もしない
            switch( MissionManager.Ref.missionState )
            {
                case MissionManager.MissionState.SuccessBefore:
                case MissionManager.MissionState.SuccessInfo:
                case MissionManager.MissionState.FailureBefore:
                case MissionManager.MissionState.FailureInfo:
                // Once the mission is ending, any pending revival is dropped so that nothing is
                // rebuilt.
                case MissionManager.MissionState.Release:
                    // 復活待機中のスイッチを落としておく
                    m_revivalWaiting = false;
                    return;
            }

            if ( PhotonNetwork.offlineMode == false && m_pilot != null )
            {
                // Activeの状態が更新されていなければ
                if ( m_pilot.m_isDead == m_information.activeSelf )
                {
                    // 現在状態の逆を入力
                    m_information.SetActive( !m_pilot.m_isDead );
                }
            
                // マネージャーが存在し、プレイヤーキャラクターが存在し、ゴーストモードなら
                if ( MissionManager.Ref != null && PilotPlayer.PlayerController != null && m_pilot.m_actionController != null && m_pilot.m_actionController.IsGhost == true )
                {
                    // ミッション結果が成功の場合のみ判定する
                    if ( StorageData.m_missionResult == StorageData.MissionResult.Success )
                    {
                        // 自分のプレイヤーが操作中のプレイヤーであれば
                        int operationViewID = PilotPlayer.PlayerController.m_actionController.MyPhotonView.viewID;
                        int objViewID       = m_pilot.m_actionController.MyPhotonView.viewID;
                        // Only the unit that the local player is controlling arms its own revival
                        // after a success.
                        if ( operationViewID == objViewID )
                        {
                            // 復活用フラグを点ける
                            m_revivalWaiting = true;
                        }
                    }
                }
            }

            // 復活待機フラグが立っていれば
            if ( m_revivalWaiting == true )
            {
                m_revivalWaiting = false;
                m_currentTime = 0f;

                // 野良化
                m_playerMode = Pilot.PLAYER_MODE.PARTNER;

                // 現在位置の更新
                if ( m_pilot != null && m_pilot.m_actionController != null )
                {
                    // The root moves to where the unit went down, and the model is zeroed. The
                    // CharacterSet rebuild then places it at its restart offset from that spot.
                    Vector3 pos = m_pilot.m_actionController.transform.position;
                    transform.position = new Vector3( pos.x, pos.y, pos.z );
                    m_pilot.m_actionController.transform.position = Vector3.zero;
                }

                // MS内容の更新
                photonView.RPC( "SendParam", PhotonTargets.Others, m_maxHp, m_atk, m_def );
                photonView.RPC( "CharacterSet", PhotonTargets.All, m_playerID, m_playerTeam, m_msId, m_memberOffset, m_equipCpIds );
            }
        }
    }
    #endregion

    #region Editor機能呼び出し
    /// <summary>
    /// 機体入れ替えメソッド
    /// </summary>
    public void SelectChange()
	{
		if (UIButton.current != null)
		{
			m_reStartPosition = m_setCharaObject.transform.localPosition;
			m_reStartRotation = m_setCharaObject.transform.localRotation;

			switch (UIButton.current.name)
			{
			case "gundam":
				ChangeCharacter(1);
				break;
			case "guncanon":
				ChangeCharacter(2);
				break;
			case "guntank":
				ChangeCharacter(3);
				break;
			case "zaku":
				ChangeCharacter(4);
				break;
			default:
				break;
			}
		}
	}
	#endregion

	#region 機体交換
	/// <summary>
	/// 機体交換
	/// </summary>
	/// <param name="charaNo">使用キャラ</param>
	public void ChangeCharacter(int charaNo)
    {
        // The pilot master id is resolved once, by matching the owner's "id" custom property
        // against user_id in the multiplayer player list. If no match is found it stays 0 and is
        // searched again on the next call.
        if (m_pilotMasterId == 0)
        {
            if (StorageData.m_multiPlayInfo != null)
            {
                if (photonView.owner != null)
                {
                    for (int i = 0; i < StorageData.m_multiPlayInfo.player.Length; ++i)
                    {
                        int ownerID = -1;
                        if (photonView.owner.customProperties.ContainsKey("id"))
                        {
                            ownerID = (int)photonView.owner.customProperties["id"];
                        }
                        if (ownerID != -1 && StorageData.m_multiPlayInfo.player[i].user_id == ownerID)
                        {
                            m_pilotMasterId = StorageData.m_multiPlayInfo.player[i].chara_mst_id;
                            break;
                        }
                    }
                }
            }
        }

		m_msId = charaNo;

		// Reset path: the existing model is respawned and kept, and only m_msId changes. HP and SP
		// refill only when the mission state is Continue, and stats are reapplied unless
		// nouseDBTeam is set.
		if (m_setCharaObject != null)
		{
            // MSスタート位置に戻す
            m_pilot.m_actionController.Respawn();

			if (MissionManager.Ref != null && MissionManager.Ref.missionState == MissionManager.MissionState.Continue)
			{
				m_currentHp = m_maxHp;
				m_pilot.m_actionController.SPGaugeFullCharge();
			}

			// キャラクター情報の再設定
			if( StorageData.m_nouseDBTeam == false )
			{
	            m_pilot.m_actionController.StatusDirectSetting( m_currentHp, m_maxHp, m_atk, m_def, m_equipCpIds );
	        }

			// 生成した機体の位置、回転をチェンジ前の機体の位置、回転に戻す
			m_setCharaObject.transform.localPosition = m_reStartPosition;
			m_setCharaObject.transform.localRotation = m_reStartRotation;

			// 出現エフェクト再生
			PlayAppear();
			
			return;
		}
		
		// First build: if the prefab is missing, the method returns before any component is added,
		// and m_setCharaObject stays null.
		UnitParameter param = CsvbManager.UnitParam[m_msId];

		GameObject prefab = GetMsmResource();
		if( prefab == null )
		{
			return;
		}

		m_setCharaObject = Instantiate(prefab) as GameObject;
        m_setCharaObject.layer = gameObject.layer;

        m_setCharaObject.transform.parent = gameObject.transform;
		m_setCharaObject.transform.localPosition = m_reStartPosition;
		m_setCharaObject.transform.localRotation = m_reStartRotation;

		// 出現エフェクトの初期化
		InitAppear();

        // The same component becomes both m_pilotPlayer and the inherited m_pilot, so later code
        // reaches one object through either field.
        m_pilotPlayer = UtilityScript.GetAddComponent<PilotPlayer>(m_setCharaObject);
        m_pilot = m_pilotPlayer;

		// ActionControllerを入れる
		m_pilot.m_actionController = UtilityScript.GetAddComponent<ActionControllerScript>(m_setCharaObject);

		// CSVBパラメーターセット
		m_pilot.m_actionController.SetCSVBParameter( m_msId, m_pilotMasterId, m_senseParam );

        if ( MissionManager.Ref != null )
        {
            // リンクエイド追加
            m_LinkAid = UtilityScript.GetAddComponent<LinkAid>(m_setCharaObject);
        }

        // The traveling-direction marker is created once, for the owning client only, as a child
        // of the model.
        if ( photonView.isMine  == true && m_travelingDirection == null )
        {
            if( m_travelingDirectionPrefab != null )
            {
                m_travelingDirection = Instantiate( m_travelingDirectionPrefab ) as GameObject;
                m_travelingDirection.transform.parent = m_setCharaObject.transform;
                m_travelingDirection.layer = m_setCharaObject.layer;
				m_travelingDirection.transform.localScale = Vector3.one;
                m_travelingDirection.transform.localPosition = Vector3.zero;
            }
        }

		// アニメーション遷移の時間
		m_pilot.m_actionController.m_transitionTime = 0.1f;
		m_pilot.m_actionController.LabelDrawCall = m_labelDrawcall;
		m_pilot.m_actionController.m_playerID = m_playerID;
		m_pilot.m_actionController.m_playerTeam = m_playerTeam;
		m_pilot.m_actionController.InitCB = m_pilot.Init;
		m_pilot.m_actionController.IsSendSyncroData = true;

		if (gameObject.GetComponent<PhotonView>().isMine)
		{
			PlayerCamera playerCamera = null;
			if (Camera.main)
			{
				playerCamera = Camera.main.GetComponent<PlayerCamera>();
			}
			
			if (playerCamera != null)
			{
				playerCamera.m_player = m_setCharaObject;
			}
		}

		// The default mode is PARTNER. With a mission manager present, it becomes PLAYER when no
		// player unit has been registered yet, or whenever the game is online.
		m_playerMode = Pilot.PLAYER_MODE.PARTNER;
        // マルチプレイ用
        if (MissionManager.Ref != null)
		{
			if (MSChangeScript.GetPlayerMSnum == 0)
			{
				m_playerMode = Pilot.PLAYER_MODE.PLAYER;
			}
			// オンラインの場合も操作キャラとする
			if (!PhotonNetwork.offlineMode)
			{
				m_playerMode = Pilot.PLAYER_MODE.PLAYER;
			}

			m_pilot.PlayerMode = m_playerMode;

			if (photonView.isMine)
			{
				MSChangeScript.AddPlayer(m_pilot as PilotPlayer);
			}

			// オート操作の場合
			if (m_playerMode == Pilot.PLAYER_MODE.PLAYER)
			{
				// このプレイヤーの情報を渡す
				if (photonView.isMine)
				{
					MSChangeScript.SelectPlayerModeMS(m_pilot as PilotPlayer);
				}
			}
		}

		// The rapid-fire speeds come from fixed rows of the action constant table. Two of them are
		// scaled by the unit's own rapid speed, and the tap speed is taken as is.
		ActionConstData[] constData = CsvbManager.ActionConstData;
		m_pilotPlayer.m_autoAimRapidSpeed = param.m_rapidSpeed * constData[11].m_valueF;
		m_pilotPlayer.m_longtapManualFireRapidSpeed = param.m_rapidSpeed * constData[12].m_valueF;
		m_pilotPlayer.m_tapManualFireRapidSpeed = constData[13].m_valueF;

        // HPシンボル表示位置を、各機体のサイズ毎で変更
        switch( ( UnitParameter.Size )m_pilot.m_actionController.UnitParameter.m_size )
        {
            case UnitParameter.Size.SS:
                m_hpOffSet = constData[ 56 ].m_valueF;
                break;
            case UnitParameter.Size.S:
                m_hpOffSet = constData[ 57 ].m_valueF;
                break;
            case UnitParameter.Size.M:
                m_hpOffSet = constData[ 58 ].m_valueF;
                break;
            case UnitParameter.Size.L:
                m_hpOffSet = constData[ 59 ].m_valueF;
                break;
            case UnitParameter.Size.LL:
                m_hpOffSet = constData[ 60 ].m_valueF;
                break;
        }

        SetAppearSize( (UnitParameter.Size)m_pilot.m_actionController.UnitParameter.m_size );
    }
    #endregion
    
    #region HP、SPの表示
    /// <summary>
    /// プレイヤーの情報
    /// </summary>
    private void CreateInformation(string in_name)
    {
        // Without a panel prefab, no panel is made and m_information stays null.
        if( m_simpleInformationPrefab == null )
        {
            return;
        }

        // An empty or null name falls back to the literal "Owner".
        string nameplate_text = "Owner";
        if ( !string.IsNullOrEmpty( in_name ) )
        {
            nameplate_text = in_name;
        }

        m_information = Instantiate( m_simpleInformationPrefab ) as GameObject;
        // The constant row picks the UI container. Any value other than 0 or 1 leaves the panel
        // without a parent.
        switch ( CsvbManager.ActionConstData[275].m_valueI )
        {
            case 0:
                m_information.transform.parent = GameObject.Find( "SimpleInformations" ).transform;
                break;
            case 1:            
                m_information.transform.parent = GameObject.Find( "PlayersInformation" ).transform;
                break;
        }
        m_information.transform.localScale = Vector3.one;
        m_information.name = "PlayerInfo" + m_memberOffset;

        //クイック修理ボタンの座標をプレイヤーインフォメーションの下に
        QuickRepairCapsule.Ref.m_capsuleButton[ m_memberOffset ].transform.parent = m_information.transform;
        QuickRepairCapsule.Ref.m_capsuleButton[ m_memberOffset ].transform.localPosition   = new Vector3( -7.2f, 6.7f, 0f );
        QuickRepairCapsule.Ref.m_capsuleButton[ m_memberOffset ].transform.localRotation   = Quaternion.identity; 
        QuickRepairCapsule.Ref.m_capsuleButton[ m_memberOffset ].transform.localScale      = Vector3.one;

		// SimpleInformation
		SimpleInformation simpleInfo = m_information.GetComponent< SimpleInformation >();

		string temp = string.Empty;
		// Only the local owner's name gets the green rich-text color tag.
		if ( gameObject.GetComponent<PhotonView>().isMine == true )
		{
            temp = "<color=#00FF77>" + nameplate_text + "</color>";
		}
		else
		{
			temp = nameplate_text;
		}

		// Needs the action controller and m_hpOffSet, so ChangeCharacter must already have run, as
		// it does in both CharacterSet and LoadFinish.
		simpleInfo.SetUp( temp, m_pilot.m_actionController, m_setCharaObject.transform, m_hpOffSet, SimpleInformation.ForcesAttribute.PLAYER, m_memberOffset );

		m_pilotPlayer.m_simpleInfomation = simpleInfo;
	}
    #endregion

    #region シンボルの切り替え
    /// <summary>
    /// チャットモードの切り替え
    /// </summary>
    void ChangeMode( bool isMode )
	{
		// True shows the SP message and hides the keyboard message; false does the reverse.
		// Objects that are unassigned are skipped.
		if( isMode)
		{// CBモード
			if(m_messageSP)
			{
				m_messageSP.SetActive(true);
			}
			if(m_messageKeyboard)
			{
				m_messageKeyboard.SetActive(false);
			}
		}
		else
		{// チャットモード
			if(m_messageSP)
			{
				m_messageSP.SetActive(false);
			}
			if(m_messageKeyboard)
			{
				m_messageKeyboard.SetActive(true);
			}
		}
	}
    #endregion

    #region RPCメソッド
    /// <summary>
    /// MS死亡
    /// </summary>
    [PunRPC]
    void PlayerDead()
    {
        // リンクエイド発動
        LinkAidDisp( true );
    }

	/// <summary>
	/// プレイヤー復活の掛け声
	/// </summary>
	[PunRPC]
	void RespawnPlayerTeam()
    {
        // Stops link aid in multiplayer and resets its time rate and speed to 1.
        if ( StorageData.isMultiMission() == true && m_LinkAid != null )
        {
            // リンクエイド止める
            m_LinkAid.IsDispLinkAid = false;
            m_LinkAid.SetLinkAidTimeRate( 1f );
            m_LinkAid.SetLinkAidSpeed( 1f );
            m_LinkAid.PlayLinkAidInWave( false );
        }

        // A living unit, or one that is already waiting, returns here. With no pilot at all, the
        // method goes on and marks the wait.
        if ( m_pilot != null )
        {
            // ゴーストでないなら
            if ( m_pilot.m_actionController.IsGhost == false )
            {
                return;
            }

            // 復活待機中でもないなら戻す
            if ( m_revivalWaiting == true )
            {
                return;
            }

        }
        // ここで操作キャラだけ復活待機をする
        m_revivalWaiting = true;

		// KO後(=Action)のみ
		if (StorageData.isMultiMission() && MissionManager.Ref != null && MissionManager.Ref.missionState == MissionManager.MissionState.Action)
		{
			// The revival message is shown only during the Action state of a multiplayer mission.
			// It names the owner in PLAYER mode and uses a generic line in PARTNER mode.
			string populationString = string.Empty;
			if ( m_playerMode == Pilot.PLAYER_MODE.PLAYER )
			{
				populationString = string.Format( LanguageManager.getText( "{0}さんが復活しました！" ), photonView.owner.name );
				GenericMessage.Ref.MessageAnimeStart( populationString );
			}
			else if ( m_playerMode == Pilot.PLAYER_MODE.PARTNER )
			{
				populationString = LanguageManager.getText( "味方ユニットが復活しました！" );
				GenericMessage.Ref.MessageAnimeStart( populationString );
			}
		}
	}

	/// <summary>
	/// キャラクターセット依頼を来る
	/// </summary>
	[PunRPC]
	void RequestCharacterSet(PhotonPlayer player)
	{
		// Replies only to the requesting player with this unit's current setup, so that client can
		// rebuild the unit locally.
		photonView.RPC(
			"CharacterSet",
			player,
			m_playerID,
			m_playerTeam,
			m_msId,
			m_memberOffset,
			m_equipCpIds );
	}

	/// <summary>
	/// キャラクタセットRPC
	/// </summary>
    [PunRPC]
    void CharacterSet(int playerID, int teamNo, int charaNo, int memberOffset, int[] equipCpIds)
	{
		// A negative slot, or in multiplayer a slot beyond the player list, rejects the whole call
		// before any field changes.
		if (memberOffset < 0)
		{
			return;
		}
		if (StorageData.isMultiMission() == true &&
			(StorageData.m_multiPlayInfo == null || StorageData.m_multiPlayInfo.player == null || memberOffset >= StorageData.m_multiPlayInfo.player.Length))
		{
			return;
		}

		// パイロットからの座標で設定する
		m_reStartPosition = new Vector3(0f, 2f, 0f);
		m_reStartRotation = new Quaternion(0f, 0f, 0f, 0f);
		m_playerID = playerID;
		m_playerTeam = teamNo;
		m_msId = charaNo;
		m_memberOffset = memberOffset;
        m_equipCpIds = equipCpIds;

        if (StorageData.isMultiMission() == true)
        {
            m_userName = StorageData.m_multiPlayInfo.player[m_memberOffset].name;
        }
        else
        {
            m_userName = StorageData.MyUserName;
        }

        m_masterId = CsvbManager.GetMsmId( m_msId );

		// Remote copies whose unit is not kept in memory load the asset bundle first and finish in
		// LoadFinish. Otherwise the build runs at once.
		if( photonView.isMine == false )
		{
			if( CsvbManager.UnitParam[ m_msId ].m_onMemory == 0 )
			{
				AssetBundleMsmPrefab.LoadStart( gameObject, m_masterId, LoadFinish, true );
			}
			else
			{
				LoadFinish();
			}
		}
		else
		{
            ChangeCharacter(m_msId);

            // The panel is created only on the first setup; later setups just reactivate it.
            if ( m_information == null )
            {
                CreateInformation(m_userName);
            }
            else
            {
                m_information.SetActive( true );
            }
		}
	}

    /// <summary>
    /// MS情報の受け取り
    /// </summary>
    [PunRPC]
    void SendParam(int maxHP, int atk, int def)
    {
        // Filling these makes updateChangePlayer skip local stat calculation and placement,
        // because its check needs m_maxHp to be 0.
        m_maxHp = maxHP;
        m_atk   = atk;
        m_def   = def;
    }

	/// <summary>
	/// アセットバンドルからロード終了時
	/// </summary>
	private void LoadFinish()
	{
        // Same steps as the owner branch of CharacterSet, delayed until the model asset is
        // available.
        ChangeCharacter(m_msId);
        
        if ( m_information == null )
        {
            CreateInformation(m_userName);
        }
        else
        {
            m_information.SetActive( true );
        }
    }

	/// <summary>
	/// ダメージ計算
	/// 引数が長い通信に引っかかるのでスクリプトから
	/// </summary>
	[PunRPC]
	public override void CallDamage(int playerID, Vector3 velocity, int damageResult, int csvbParameterNo, int typeWinLose, float tolaranceRate, float damageDiff,
		bool addIsStun, float downValue, float currentDownValue, int forceDamage, bool isStrikersBurst, bool isPartsDamage) 
	{
		// The range judge travels as an int and is cast back to its enum here.
		m_pilot.m_actionController.CharacterDamage(playerID, velocity, damageResult, csvbParameterNo, (MissionManager.MSRangeTypeJudge)typeWinLose, tolaranceRate, damageDiff, addIsStun, downValue, currentDownValue, forceDamage, isStrikersBurst, isPartsDamage);
	}

	/// <summary>
	/// 必殺技開始
	/// </summary>
	[PunRPC]
	public override void SPSkillStart(int in_SpSkillIndex)
	{
		m_pilot.m_actionController.SPSkillStart (in_SpSkillIndex);
	}

	/// <summary>
	/// 必殺技終了
	/// </summary>
	[PunRPC]
	public override void SpSkillEnd()
	{
		m_pilot.m_actionController.SpSkillEnd ();

	}

	/// <summary>
	/// 必殺技強制終了
	/// </summary>
	[PunRPC]
	override public void PhotonSPSkillEndForce()
	{
		m_pilot.m_actionController.PhotonSPSkillEndForce ();
	}
    #endregion

    #region アイテム関連
    /// <summary>
    /// アイテムを生成
    /// </summary>
    public void UseRpcCreateDropItem( DropItem.ITEM_TYPE type, Vector3 pos, float life_time )
    {
        // The enum travels as a byte. The RPC targets Others, so the sending client does not
        // receive this call.
        byte byteType = ( byte )type;
        photonView.RPC( "CreateDropItem", PhotonTargets.Others, byteType, pos, life_time );
    }

    /// <summary>
    /// アイテムを生成
    /// </summary>
    [PunRPC]
    private void CreateDropItem( byte type, Vector3 pos, float life_time )
    {
        DropItem.ITEM_TYPE temp = ( DropItem.ITEM_TYPE )type;
        DropItemManager.Ref.CreateDropItem( temp, pos, life_time );
    }
    
    /// <summary>
    /// アイテム取得
    /// </summary>
    [PunRPC]
    public void GetItem( int item )
    {
        // The item type arrives as an int and is cast back before it goes to the pilot.
        m_pilotPlayer.GetItem( ( DropItem.ITEM_TYPE )item );
    }
    #endregion

    #region 格闘バーストシーケンス関係
	/// <summary>
	/// 格闘バースト成功。演出開始。RPCで他プレイヤーにも知らせるよ。
	/// </summary>
	[PunRPC]
	public void SendBurstStart(int playerViewID, int targetViewID)
	{
		// Requires the model to have been built, because m_pilot is used without a null check.
		m_pilot.m_actionController.SendBurstStart(playerViewID, targetViewID);
	}
    #endregion
}
