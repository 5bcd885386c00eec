/*
 * Shows and times the revive buttons for up to three team members while they are downed in a
 * mission. One instance (enforced in Awake) waits in Update until the Photon room is In, then
 * Initialize creates three button prefabs, reads how many repair charges may be used and clears
 * the static usage history. In the Game room state, each frame follows the mission state: it
 * resets on transitions, hides buttons during cut-in states, and during Action it compares each
 * player's ghost flag with m_playersLife to start a QuickRepairCapsuleButton countdown once per
 * death. Offline, a tap respawns the member and spends a charge; online, countdown expiry sends
 * RebornPermit to the master client, and RebornRun performs the respawn.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class QuickRepairCapsule : MonoBehaviour
{
	public GameObject m_capsuleButtonPrefab;
	public GameObject m_rebornInfo;
	/// <summary>
	/// Taken from m_rebornInfo in Initialize; SetDisp restarts or stops it when the local player's
	/// button is shown or hidden.
	/// </summary>
	uGUITweenAlpha m_rebornInfoTwAlpha;

	public Image m_rebornGaugeLarge;

	[SerializeField]
	public Image m_rebornADDGaugeLarge;

	public uGUITweenAlpha[] m_gaugeAddTwAlpha;

	/// <summary>
	/// A negative value means no limit: Update then shows "∞", and OnTapButton only decrements it
	/// further, so it never reaches 0.
	/// </summary>
	int m_repairMax = -1;
	int m_repairItemNum = 0;
	/// <summary>
	/// The first stored item matching m_itemMasterId; SubItemCount reduces its num.
	/// </summary>
	static GssSiteSystem.GameConnectProt.s_item_save_data m_itemSaveData = null;
	int m_itemMasterId = 1;

	/// <summary>
	/// Gets one digit appended per offline use, the button index, so three uses on buttons 0, 2, 0
	/// give "020".
	/// </summary>
	static string m_useTeamIndex = string.Empty;
	static short[] m_useCount = new short[3];
	static short[] m_deathCount = new short[3];
	static float[] m_rebornTime = new float[3];

	// 自分のカプセル
	public GameObject[] m_capsuleButton = null;
	/// <summary>
	/// Indexed by battle member index, not by player index; see getBattleMemberIdx.
	/// </summary>
	QuickRepairCapsuleButton[] m_capsuleButtonScript = new QuickRepairCapsuleButton[3];
	/// <summary>
	/// True while a member was last seen alive; Update sets it false when that member becomes a
	/// ghost, so each death starts one countdown only.
	/// </summary>
	bool[] m_playersLife = new bool[3];
	/// <summary>
	/// Set by DispOff_n when the offline countdown ends; SetDisp will not show that button again
	/// until Reset clears it.
	/// </summary>
	public bool[] m_timeOverFlg = new bool[3];

	/// <summary>
	/// Slot 0 is always true; slots 1 and 2 come from StorageData.BattleMember in Initialize.
	/// </summary>
	bool[] m_enableBattleMember = new bool[3];

	/// <summary>
	/// Stays false until Initialize has finished, which makes Update keep calling Initialize.
	/// </summary>
	bool m_updateEnable = false;
	
	UnityEngine.UI.Button[] m_buttons = new UnityEngine.UI.Button[3];
	UnityEngine.UI.Text[] m_timerLabels = new UnityEngine.UI.Text[3];

	/// <summary>
	/// Created lazily in Update with one entry per player in PlayersList.
	/// </summary>
	SimpleInformation[] m_simpleInfo = null;

	bool m_pauseFlag = false;

//============================================================//
// 初期化

	// 自分の最大回数
	public void SetRepairCountMax()
	{
		// Reads entry 284 only when it exists; otherwise the current m_repairMax is kept.
		if( CsvbManager.ActionConstData.Length > 284 && CsvbManager.ActionConstData[284] != null)
		{
			m_repairMax = CsvbManager.ActionConstData[284].m_valueI;
		}
		int itemCount = 0;

		List<GssSiteSystem.GameConnectProt.s_item_save_data> list = StorageData.FindSaveDataItemByType(StorageData.GiftType.RepairHP);

		if( list == null )
		{
			m_repairMax = 0;
			m_repairItemNum = 0;
			return;
		}
		foreach( GssSiteSystem.GameConnectProt.s_item_save_data si in list )
		{
			if( si == null )
			{
				continue;
			}
			// The loop stops at the first match, so only that one entry's num is counted.
			if( si.item_mst_id == m_itemMasterId )
			{
				m_itemSaveData = si;
				itemCount += (int)si.num;
				break;
			}
		}

		// The charge count is the constant capped by owned items: constant 5 with 3 items gives 3,
		// while a negative constant with 3 items also gives 3.
		if( m_repairMax < 0 )
		{
			m_repairMax = itemCount;
		}
		else
		{
			m_repairMax = Mathf.Min( m_repairMax, itemCount );
		}
		m_repairItemNum = itemCount;
	}
	// 自分の使用内容
	public static string GetRepairHistory()
	{
		return m_useTeamIndex;
	}
	
	// 使用カウント情報取得
	public static short[] GetRepairCount()
	{
		return m_useCount;
	}
	// カプセル使用数分をアイテムの総所持数から引く
	public static void SubItemCount( int subCount )
	{
		// Does nothing until SetRepairCountMax has found a matching item entry.
		if( m_itemSaveData == null ) return;

		m_itemSaveData.num -= (short)subCount;
		// Clamps at zero after logging, so the stored count never goes negative.
		if(m_itemSaveData.num < 0)
		{
			Debug.LogError("所持している全回復カプセルよりも多くの回数クイック回復した形跡を発見！");
			m_itemSaveData.num = 0;
		}
	}

	// シングルトン
	static QuickRepairCapsule m_instance = null;
	public static QuickRepairCapsule Ref { get{ return m_instance; } }

	void Awake()
	{
		// A second instance destroys its own GameObject and leaves the first as Ref.
		if (m_instance != null)
		{
			Debug.LogError("シングルトンを多重に生成しました!");
			GameObject.Destroy(this.gameObject);
			return;
		}

		m_instance = this;
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if( null == MissionManager.Ref ) return;
		
		// Before setup, the only work is to call Initialize once the room is In.
		if( m_updateEnable == false )
		{
			if( PhotonRoomManager.roomState == PhotonRoomManager.RoomState.In )
			{
				Initialize();
			}
			return;
		}
		if( PhotonRoomManager.roomState != PhotonRoomManager.RoomState.Game ) return;

		// Only the Action state falls through to the per-player logic below; every other case
		// returns.
		switch( MissionManager.Ref.missionState )
		{
		case MissionManager.MissionState.Action:
		{
		    if(StorageData.CheckMissionZero())
		    {
		    	return;
		    }

			// Leaving a cut-in state shows again the buttons of members who are still downed.
			SetPause( false );
			break;
		}

		case MissionManager.MissionState.Initialize:
		case MissionManager.MissionState.ClearChronicle:
		case MissionManager.MissionState.Success:
		case MissionManager.MissionState.PhotonRpcSyncStart:
		case MissionManager.MissionState.PhotonRpcSyncWait:
		case MissionManager.MissionState.PhotonRpcSyncEnd:

		case MissionManager.MissionState.SuccessBefore:
		case MissionManager.MissionState.SuccessInfo:
		case MissionManager.MissionState.FailureBefore:
		case MissionManager.MissionState.FailureInfo:

		case MissionManager.MissionState.Continue:
		{
			// Transition and result states hide all buttons and mark every member alive.
			Reset();
			return;
		}
		
		case MissionManager.MissionState.SPSkill:
		case MissionManager.MissionState.StrikersBurst:
		case MissionManager.MissionState.TargetAppear:
		case MissionManager.MissionState.TargetAppearChronicle:
		case MissionManager.MissionState.ExBossAppear:
		case MissionManager.MissionState.ExBossCrash: // クラッシュイベント

		{
		    if(StorageData.CheckMissionZero())
		    {
		    	return;
		    }
			// Cut-in states hide all buttons without changing the alive or time-over flags.
			SetPause( true );
			return;
		}

		default:
			return;
		}
	
		// クロニクルデモ中
		if( ChronicleManager.Ref != null && ChronicleManager.Ref.IsUIHide() )
		{
			// 画面ロックだったらポーズ
			SetPause( true );
			return;
		}
	
	
	    if(StorageData.CheckMissionZero())
	    {
	    	return;
	    }
	
		if( null == MissionManager.Ref.PlayersList ) return;

		// 回数制限 offline対応
		if( m_repairMax == 0 && PhotonNetwork.offlineMode )
		{
			for( int i = 0; i < MissionManager.Ref.PlayersList.Count; ++i )
			{
				ActionControllerScript actScript = MissionManager.Ref.PlayersList[i];

				if( actScript == null ) continue;
				
				// 値補正
				if(m_simpleInfo == null)
					m_simpleInfo = new SimpleInformation[MissionManager.Ref.PlayersList.Count];
				
				if( m_simpleInfo[i] == null )
					m_simpleInfo[i] = actScript.GetPilotPlayer.m_simpleInfomation;
				
				if( actScript.IsGhost ) {
					SetDisp( i, false );
					m_simpleInfo[i].SetDisp( false );
					m_simpleInfo[i].SetTimeOverFlag( true );
				}
			}
			return;
		}
			
		if( m_playersLife == null || m_capsuleButtonScript == null ) return;

		for( int i = 0; i < MissionManager.Ref.PlayersList.Count; ++i )
		{
			ActionControllerScript actScript = MissionManager.Ref.PlayersList[i];

			if( actScript == null ) continue;
			
			// 値補正
			if(m_simpleInfo == null)
				m_simpleInfo = new SimpleInformation[MissionManager.Ref.PlayersList.Count];
			
			if( m_simpleInfo[i] == null )
				m_simpleInfo[i] = actScript.GetPilotPlayer.m_simpleInfomation;
			
			// Offline, the player index can map to a different button slot; online the two are the
			// same.
			int battleMemberIdx = getBattleMemberIdx( i );
			
			// 上限を超えているならば即抜け
			if( m_capsuleButtonScript.Length <= battleMemberIdx ) continue;
			
			if( m_capsuleButtonScript[battleMemberIdx] == null ) continue;

			// ボタンの残数表示を更新
			if( m_repairMax < 0 )
			{
				m_capsuleButtonScript[battleMemberIdx].SetCapsuleNum("∞");
			}
			else
			{
				m_capsuleButtonScript[battleMemberIdx].SetCapsuleNum( m_repairItemNum );
			}
			
			//＊以下の情報を元に
			//＜状態が死亡かつ死亡した形跡あり＞であるならば 死亡前の状態に戻す
			if( m_playersLife.Length > battleMemberIdx && m_playersLife[battleMemberIdx] == true )
			{
				//状態が死亡なので、カウントダウン開始、回数制限のボタン調整、死亡した形跡があるならば、死亡前の状態に復帰
				if( actScript.IsGhost )
				//＜カウントタイマー＞
				{
					m_playersLife[battleMemberIdx] = false;
					SetDisp( i, true );

					float timer = 0f;

					// The online revive time grows with deaths. Example: base 5, a 2, b 1, second
					// death, rarity 1 and cost 2 give 5 + (2 + 1×1) × 2 × 3 = 23 seconds, then
					// capped by entry 302.
					if( false == PhotonNetwork.offlineMode )
					{
						//死亡のカウントを加算
						m_deathCount[i]++;

						// If the unit has no base param entry, timer stays 0 and the countdown
						// ends at once.
						float cd_timer = CsvbManager.ActionConstData[301].m_valueF;

						if( StorageData.m_msBaseParamDict != null && StorageData.m_msBaseParamDict.ContainsKey( actScript.MsMstId ) )
						{
							GssSiteSystem.GameConnectProt.s_ms_base_param param_shortname = StorageData.m_msBaseParamDict[actScript.MsMstId];

							if(param_shortname != null)
							{
								float bias = param_shortname.cost + 1;
								float raity= param_shortname.rarity + 1;
								StorageData.BattleType battle_type = (StorageData.BattleType)param_shortname.battle_type;
		
							    float a = 0;
							    float b = 0;
							    switch (battle_type) {
							        case StorageData.BattleType.SRange:
							            a = CsvbManager.ActionConstData[293].m_valueF;
							            b = CsvbManager.ActionConstData[297].m_valueF;
							            break;

							        case StorageData.BattleType.MRange:
							            a = CsvbManager.ActionConstData[294].m_valueF;
							            b = CsvbManager.ActionConstData[298].m_valueF;
							            break;

							        case StorageData.BattleType.LRange:
							            a = CsvbManager.ActionConstData[295].m_valueF;
							            b = CsvbManager.ActionConstData[299].m_valueF;
							            break;

							        case StorageData.BattleType.XRange:
							            a = CsvbManager.ActionConstData[296].m_valueF;
							            b = CsvbManager.ActionConstData[300].m_valueF;
							            break;
							    }
							
							    //再使用時間
							    float c = cd_timer + (a + b * (m_deathCount[i] - 1)) * raity * bias;
								// A negative result becomes 0.01 so the countdown still runs one
								// short tick.
								if( c < 0 )
								{
									c = 0.01f;
								}
								timer = c;
							}
						}

						if(timer > CsvbManager.ActionConstData[302].m_valueF)
						{
							timer = CsvbManager.ActionConstData[302].m_valueF;
						}
					}

					// The callback is chosen by player index i, while the button is chosen by
					// battle member index.
					switch(i)
					{
						case 0:
						{
							if( false != PhotonNetwork.offlineMode )
							{
								m_capsuleButtonScript[battleMemberIdx].StartCountDown( DispOff_0 );
							}
							else
							{						
								m_capsuleButtonScript[battleMemberIdx].StartCountDownOnline( Reborn0 , timer);
							}
							break;
						}
						
						case 1:
						{
							if( false != PhotonNetwork.offlineMode )
							{
								m_capsuleButtonScript[battleMemberIdx].StartCountDown( DispOff_1 );
							}
							else
							{						
								m_capsuleButtonScript[battleMemberIdx].StartCountDownOnline( Reborn1 , timer);
							}
							break;
						}
						
						case 2:
						{
							if( false != PhotonNetwork.offlineMode )
							{
								m_capsuleButtonScript[battleMemberIdx].StartCountDown( DispOff_2 );
							}
							else
							{						
								m_capsuleButtonScript[battleMemberIdx].StartCountDownOnline( Reborn2 , timer);
							}
							break;
						}
					}
				}
			}
			else //状態が生存
			{
				// A member seen alive again is marked alive and its button hidden.
				if( false == actScript.IsGhost )
				//＜状態を生存にする＞
				{
					m_playersLife[battleMemberIdx] = true;
					SetDisp( i, false );
				}
				else
				{
					// For the local, user-controlled ghost, any primary mouse press shortens the
					// countdown, and the large gauges copy the button's gauge.
					if( PhotonNetwork.offlineMode == false 
					 && actScript.MyPhotonView != null
			         && actScript.MyPhotonView.isMine 
			         && actScript.GetPilot.PlayerMode == PlayerUnit.PlayerControl.USER )
					{
						if( Input.GetMouseButtonDown(0) )
						{
							RebornShorting( battleMemberIdx );
						}
						if( m_rebornGaugeLarge != null )
						{
							m_rebornGaugeLarge.fillAmount = m_capsuleButtonScript[battleMemberIdx].m_rebornGauge.fillAmount;
							m_rebornADDGaugeLarge.fillAmount = m_rebornGaugeLarge.fillAmount;
						}
					}
				}
			}
		}

	}

	//初期化
	void Initialize()
	{
		if( m_rebornInfo != null )
		{
			m_rebornInfo.SetActive(false);
			m_rebornInfoTwAlpha = m_rebornInfo.GetComponent<uGUITweenAlpha>();
			m_rebornInfoTwAlpha.enabled = false;
		}

		m_updateEnable = false;
		m_pauseFlag = false;

		m_simpleInfo = null;

		// A fresh array each time, so button objects from an earlier setup are no longer
		// referenced here.
		m_capsuleButton = new GameObject[3];

		// With the debug UI, both values become -1, which means unlimited charges.
		if( !MissionManager.Ref.m_debugUI )
		{
			SetRepairCountMax();
		}
		else
		{
			m_repairMax = -1;
			m_repairItemNum = -1;
		}

		initRepairHistory();
		initTimeOverFlg(false);

		for( int i = 0; i < 3; ++i )
		{
			m_capsuleButton[i] = GameObject.Instantiate(m_capsuleButtonPrefab) as GameObject;

			QuickRepairCapsuleButton cb = m_capsuleButton[i].GetComponentInChildren<QuickRepairCapsuleButton>();
			m_capsuleButtonScript[i] = cb;
			
			UnityEngine.UI.Button b     = m_capsuleButton[i].GetComponentInChildren<UnityEngine.UI.Button>();
			m_buttons[i] = b;

			if( i == 0 ) 
				m_enableBattleMember[i] = true;
			else
				m_enableBattleMember[i] = StorageData.BattleMember( i ).m_enable;

			UnityEngine.UI.Text t = m_capsuleButton[i].GetComponentInChildren<UnityEngine.UI.Text>();
			m_timerLabels[i] = t;

			// A prefab missing any of these components stops setup here, leaving m_updateEnable
			// false so Update tries again.
			if( b == null || t == null || cb == null ) return;
			
			switch(i)
			{
				case 0:
				{
					// Each listener captures a fixed button index rather than the loop variable.
					b.onClick.AddListener( ()=>{OnTapButton( 0 );} );
					break;
				}
				
				case 1:
				{
					b.onClick.AddListener( ()=>{OnTapButton( 1 );} );
					break;
				}
				
				case 2:
				{
					b.onClick.AddListener( ()=>{OnTapButton( 2 );} );
					break;
				}
			}
		}

		// Hides every button and marks all members alive before updates begin.
		Reset();
		
		m_updateEnable = true;
	}
	// 使用内容(記録)初期化
	public static void initRepairHistory()
	{
		// Static, so the history stays readable after this object is gone, until the next
		// Initialize or Release clears it.
		m_useTeamIndex = string.Empty;
		for( int i = 0; i < 3; i++ )
		{
			m_useCount[i] = 0;
			m_deathCount[i] = 0;
			m_rebornTime[i] = 0f;
		}
	}
	// タイムオーバーフラグ初期化
	void initTimeOverFlg( bool isOver )
	{
		for( int i = 0; i < m_timeOverFlg.Length; i++ )
		{
			m_timeOverFlg[i] = isOver;
		}
	}

	//終了処理
	public void Release()
	{
		m_updateEnable = false;
		m_pauseFlag = false;
		
		initRepairHistory();
		
		for( int i = 0; i < 3; ++i )
		{
			// Destroys the three button objects; the static history is cleared above as well.
			UtilityScript.SafeDestroy( ref m_capsuleButton[i] );
		}

		if(m_simpleInfo == null) return;
		
		m_simpleInfo = null;
	}


	//リセット
	void Reset()
	{
		// Needs all three buttons to exist, so it is a no-op before Initialize.
		if( null == m_capsuleButton ) return;
		if( m_capsuleButton.Length < 3 ) return;
		
		SetPause( false );
		// 表示と生存状態をリセット
		for( int i = 0; i < 3; ++i )
		{
			// isInitial makes the index a button slot directly, skipping the player-to-slot
			// mapping.
			SetDisp( i, false, true );
			m_playersLife[i] = true;
			m_timeOverFlg[i] = false;
		}
	}

	// 表示切り替え
	void SetDisp( int memberIdx, bool onOff, bool isInitial = false )
	{
		if( null == m_capsuleButton ) return;
		if( m_capsuleButton.Length < memberIdx ) return;

		int battleMemberIdx = 0;
		
		// When isInitial is false, memberIdx is a player index and is mapped to a button slot.
		if( isInitial )
		{
			battleMemberIdx = memberIdx;
		}
		else
		{
			battleMemberIdx = getBattleMemberIdx( memberIdx );
		}

		GameObject obj = m_capsuleButton[battleMemberIdx];

		if( null == obj )	return;
		
		
		if( onOff == true )
		{
			if( obj.activeSelf == false )
			{
				// Shows the button only if that player is a ghost and its offline countdown has
				// not already run out.
				if(MissionManager.Ref.PlayersList.Count > memberIdx &&
				   MissionManager.Ref.PlayersList[memberIdx].IsGhost &&
				   m_timeOverFlg[battleMemberIdx] == false)
				{
					obj.SetActive(true);

					// リスポーン情報をつける
					if( PhotonNetwork.offlineMode == false
					 && m_rebornInfo != null
	                 && MissionManager.Ref.PlayersList[memberIdx].MyPhotonView != null
			         && MissionManager.Ref.PlayersList[memberIdx].MyPhotonView.isMine 
			         && MissionManager.Ref.PlayersList[memberIdx].GetPilot.PlayerMode == PlayerUnit.PlayerControl.USER )
					{
						m_rebornInfo.SetActive( true );
						m_rebornInfoTwAlpha.reset();
						m_rebornInfoTwAlpha.enabled = true;
					}
				}
			}
		}
		else
		{
			if( obj.activeSelf == true )
			{
				obj.SetActive(false);

				if( PhotonNetwork.offlineMode == false
					 && m_rebornInfo != null
					 && m_rebornInfo.activeSelf
	                 && MissionManager.Ref.PlayersList.Count > memberIdx
	                 && MissionManager.Ref.PlayersList[memberIdx].MyPhotonView != null
			         && MissionManager.Ref.PlayersList[memberIdx].MyPhotonView.isMine 
			         && MissionManager.Ref.PlayersList[memberIdx].GetPilot.PlayerMode == PlayerUnit.PlayerControl.USER )
				{
					m_rebornInfoTwAlpha.reset();
					m_rebornInfoTwAlpha.enabled = false;
					// After the tween is stopped, the info images are left fully transparent.
					for( int i = 0;i < m_rebornInfoTwAlpha.image.Count;i++)
					{
						Color color = m_rebornInfoTwAlpha.image[i].color;
						color.a = 0f;
						m_rebornInfoTwAlpha.image[i].color = color;
					}
					m_rebornInfo.SetActive( false );
				}
			}
		}
	}

	void SetPause( bool onOff )
	{
		if( null == m_capsuleButton ) return;
		if( m_capsuleButton.Length < 3 ) return;

		// Acts only on a change, so calling it every frame with the same value does nothing.
		if( m_pauseFlag == onOff ) return;

		m_pauseFlag = !m_pauseFlag;

		// 表示と生存状態をリセット
		for(int i = 0; i < 3; ++i)
		{
			// Unpausing asks SetDisp to show each slot, which succeeds only for ghosts that have
			// not timed out.
			SetDisp(i, !m_pauseFlag, true);
		}
	}

	//ボタンがタップされた
	void OnTapButton( int idx )
	{
		// Maps the button slot back to a player index before looking up the unit.
		int plyaerIdx = getPlyaerIdx( idx );

		if( MissionManager.Ref.PlayersList.Count > plyaerIdx )
		{
			ActionControllerScript actScript = MissionManager.Ref.PlayersList[plyaerIdx];
			// The tap respawns only offline and only while the unit is a ghost.
			if( actScript != null && PhotonNetwork.offlineMode && actScript.IsGhost )
			{
				PhotonPlayerSet pp = actScript.GetPhotonSet as PhotonPlayerSet;
				
				if( pp != null )
				{
					pp.m_currentHp = actScript.m_maxHitPoint;
					pp.photonView.RPC( "RespawnPlayerTeam", PhotonTargets.All );
					
					GenericMessage.Ref.MessageAnimeStart("味方ユニット全回復！");
					SetDisp( plyaerIdx, false );

					// Charges are only counted while m_repairMax is nonzero; a negative value
					// keeps decreasing without limit.
					if( m_repairMax != 0 )
					{
						//回数
						m_repairMax--;
						m_repairItemNum--;

						//プレイ記録
						m_useTeamIndex += string.Empty + idx;
						m_useCount[idx]++;

						//回数が最大に達したら残り全てのボタンを非表示
						if( m_repairMax == 0 )
						{
							for( int i = 0; i < 3; ++i )
							{
								if( idx == i ) continue;
								
								SetDisp( i, false, true );
							}
						}
					}//if( m_repairMax != 0 )
				}
			}
		}//if( MissionManager.Ref.PlayersList.Count > plyaerIdx )
	}


	// プレイヤーインデックスからバトルメンバーインデックスを取得
	int getBattleMemberIdx( int playerIdx )
	{
		int retIdx = 0;

		// Online, the player index is the battle member index.
		if(PhotonNetwork.offlineMode == false) return playerIdx;

		// 不正な参照
		if( ( 3 <= playerIdx ) ) return retIdx;
		// ルームメンバーの先頭は自分である
		if( 0 == playerIdx ) return retIdx;

		// もし、バトルメンバーの指定場所に自分が入っているならば
		if( m_enableBattleMember[playerIdx] )
		{
			retIdx = playerIdx;
		}
		else
		{
			for( int i = 1; i < 3; ++i )
			{
				// バトルメンバーでないならば
				if( false == m_enableBattleMember[i] ) continue;

				// 入れ替わりに決定
				retIdx = i;
				break;
			}
		}

		return retIdx;
	}
	// バトルメンバーからプレイヤーインデックスを取得
	int getPlyaerIdx( int battleMemberIdx )
	{
		// Offline with fewer than three players, any nonzero slot maps to the last player.
		// Example: two players and button 2 give player 1.
		if( PhotonNetwork.offlineMode == false ) return battleMemberIdx;
		
		if( battleMemberIdx == 0 ) return battleMemberIdx;

		if( MissionManager.Ref.PlayersList.Count == 3 ) return battleMemberIdx;

		int plyaerIdx = MissionManager.Ref.PlayersList.Count - 1;
		
		return plyaerIdx;
	}


	//リスポーン時間が1秒を切ったのでタイマー表示をoff
	void DispOff_0()
	{
		// The offline countdown-end callback: it marks slot 0 as timed out and hides its button
		// and info.
		m_timeOverFlg[0] = true;
		SetDisp( 0, false );
		m_simpleInfo[0].SetDisp( false );
		m_simpleInfo[0].SetTimeOverFlag( true );
	}

	void DispOff_1()
	{
		m_timeOverFlg[1] = true;
		SetDisp( 1, false );
		m_simpleInfo[1].SetDisp( false );
		m_simpleInfo[1].SetTimeOverFlag( true );
	}

	void DispOff_2()
	{
		m_timeOverFlg[2] = true;
		SetDisp( 2, false );
		m_simpleInfo[2].SetDisp( false );
		m_simpleInfo[2].SetTimeOverFlag( true );
	}

	void Reborn( int idx )
	{
		if(	MissionManager.Ref.PlayersList.Count > idx )
		{
			ActionControllerScript actScript = MissionManager.Ref.PlayersList[idx];
			if( actScript != null && actScript.MyPhotonView.isMine && actScript.IsGhost )
			{
				// Asks the master client for permission with the player index, only for the local
				// player's own ghost.
				PhotonStageManager.Ref.photonView.RPC("RebornPermit",PhotonTargets.MasterClient,idx);// サーバに問い合わせる
			}
		}
	}
	
	void Reborn0()
	{
		Reborn( 0 );
	}

	void Reborn1()
	{
		Reborn( 1 );
	}

	void Reborn2()
	{
		Reborn( 2 );
	}

	public void RebornRun( int idx )
	{
		if(	MissionManager.Ref.PlayersList.Count > idx )
		{
			ActionControllerScript actScript = MissionManager.Ref.PlayersList[idx];
			if( actScript != null && actScript.IsGhost )
			{
				// Restores full HP, broadcasts the respawn to all clients and hides the button.
				actScript.m_failedWait = true;
				
				PhotonPlayerSet pp = actScript.GetPhotonSet as PhotonPlayerSet;
				
				if( pp != null )
				{
					pp.m_currentHp = actScript.m_maxHitPoint;
					pp.photonView.RPC( "RespawnPlayerTeam", PhotonTargets.All );
					
					SetDisp( idx, false );
				}
			}
		}
	}
	// リスポーン情報を読んだら加速させる
	void RebornShorting(int idx)
	{
		// Cuts the button's countdown by entry 303 and restarts the first gauge flash tween.
		m_capsuleButtonScript[idx].CountDownShorting( CsvbManager.ActionConstData[303].m_valueF );
		m_gaugeAddTwAlpha[0].reset();
		m_gaugeAddTwAlpha[0].enabled = true;
		m_gaugeAddTwAlpha[1].enabled = false;
	}
	public void GaugeAddTweenAlphaEnd()
	{
		// Starts the second flash tween; RebornShorting disables it again.
		m_gaugeAddTwAlpha[1].reset();
		m_gaugeAddTwAlpha[1].enabled = true;
	}
}
