/*
 * Runs the quest result screen. Start sends the battle figures with a checksum as a single-player
 * or multiplayer end request. MissionResultSetup folds the reply's experience diffs into local
 * save data and starts a mission-state reload whose callbacks clear m_resultPlay or m_isSetCount.
 * Update polls those flags each frame to set up the fund and experience count-up, build the reward
 * list with staggered slide-in tweens, and centre one entry per finished tween, while a tap skips
 * to the end. OnSkip then walks the post-result dialogs and checks until UpdateSaveData reloads
 * the save and the next scene is pushed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GssSiteSystem;
using GssSiteSystem.GameConnectProt;
using System;

/// <summary>
/// Mission result.
/// </summary>
public class MissionResult : MonoBehaviour
{
	// Reference Object
	private s_mission_base_param m_missionBase;	// クエストの内部情報.
	private s_mission_save_data m_missionSave;		// クエストの保存情報.

	// Reward list.
	public GameObject m_listgrid;					// クエスト報酬のリスト.
	public GameObject m_rewardListItem;				// クエスト報酬のリスト項目のプレファブ.

	// Fund and Exp.
	public ResultExpAndGold m_resultExpAndGold;		// 資金の計算.
	public AnimationCurve m_animeCurve;				// アニメーションカーブ.

	// Scroll.
    public UIScrollView m_scrollView;				// スクロールビュー.
    public GameObject m_okButton;					// OKボタン.
    public BackKey m_okButtonBackKey;				// 待機中に戻るタップを受付させない為.
    public GameObject m_fundBdObject;				// ボーダー オブジェクト(資金).
	public GameObject m_expBdObject;				// ボーダー オブジェクト(経験値).
	public UILabel m_fundMessageLabel;				// ドラッグで消えるメッセージラベル(資金).
	public UILabel m_expMessageLabel;				// ドラッグで消えるメッセージラベル(経験値).
	public UILabel m_fundBdNumLabel;				// ボーダー メッセージラベル(資金).
	public UILabel m_expBdNumLabel;					// ボーダー メッセージラベル(経験値).
	public float m_countStartWaitTime = 1.0f;		// リザルト画面切り替え中の待機時間.
	public float m_countFinishedAfterWaitTime = 1.0f;	// カウントアップ終了後の待機時間.
	public UISprite m_fundBdBg;						// ボーダー アニメーション背景(資金).
	public UISprite m_expBdBg;						// ボーダー アニメーション背景(経験値).

	// Friend Dialog.
	public TweenScale m_friendDialogTweenScale;
	public TweenScale m_guestDialogTweenScale;
	public BackKey m_friendDialogBackKey;
	public BackKey m_guestDialogBackKey;
	public Transform m_mask;

	// LevelUp Window.
	public TweenScale m_levelupTweenScale;
	public TweenPosition m_levelupTweenPosition;
	public UILabel m_levelUpBeforeLvLabel;
	public UILabel m_levelUpBeforeCostLabel;
	public UILabel m_levelUpBeforeFriendLabel;
	public UILabel m_levelUpBeforeUnitLabel;
	public UILabel m_levelUpBeforePilotLabel;
	public UILabel m_levelUpBeforePartLabel;
	public UILabel m_levelUpAfterLvLabel;
	public UILabel m_levelUpAfterCostLabel;
	public UILabel m_levelUpAfterFriendLabel;
	public UILabel m_levelUpAfterUnitLabel;
	public UILabel m_levelUpAfterPilotLabel;
	public UILabel m_levelUpAfterPartLabel;
	
	public AssetBundleTexture m_friendUnitTexture;
	public AssetBundleTexture m_friendPilotTexture;
	public UILabel m_friendNameLabel;
	public UILabel m_friendHpLabel;
	public UILabel m_friendAtkLabel;
	public UILabel m_friendDefLabel;
	public UILabel m_friendCostLabel;

	public AssetBundleTexture m_guestUnitTexture;
	public AssetBundleTexture m_guestPilotTexture;
	public UILabel m_guestNameLabel;
	public UILabel m_guestHpLabel;
	public UILabel m_guestAtkLabel;
	public UILabel m_guestDefLabel;
	public UILabel m_guestCostLabel;
	
	public UILabel m_friendDialogLabel;
	public UILabel m_guestDialogLabel;
	public GameObject m_guestOkButtonObject;

	public GameObject m_hukidashiObject;
	public UILabel m_hukidashiLabel;
	public GameObject m_scrollLock;

	public UICenterOnChild m_centerOnChild;

	public GameObject m_titleBoardPrefab;
	private TitleBoard m_titleBoardScript;
	public Vector3 m_titleBoardPos = new Vector3(0.0f, -162.0f, 0.0f);
	public Transform m_topRoot;

	public UIAtlas m_dropitemAtlas;
	public DropItem m_dropitemScript;
	/// <summary>
	/// Y of the first reward entry in the list grid. RequestMissionEnd (tutorial) and CreateList
	/// (quest lost) replace it with m_noneDispRewardListStartHeight.
	/// </summary>
	public float m_rewardListStartHeight = -390.0f;
	public float m_noneDispRewardListStartHeight = -115.0f;

	public string m_iconfilePath = "UnitIconTexture/";

	// タイトルボード.
	private string[] m_titleText;

	// Mission info UI.
	public Transform[] m_unitIconRoot = new Transform[3];
	public Transform[] m_charaIconRoot = new Transform[3];
	public GameObject m_missionResultUnitCharaIconPrefab;
	private MissionResultUnitCharaIcon[] m_unitIcons = new MissionResultUnitCharaIcon[3];
	private MissionResultUnitCharaIcon[] m_charaIcons = new MissionResultUnitCharaIcon[3];

	// Midea.
	public GameObject m_mideaPrefab;
	public Vector3 m_mideaSetPos;

	// Tween position.
	private string[] m_testTexStr;
	/// <summary>
	/// One slide-in tween per reward entry plus one for the OK button. They are created disabled in
	/// CreateList and switched on together by RestartAutoScroll; ScrollSkip snaps them all to their
	/// end point.
	/// </summary>
	private List<TweenPosition> m_tweenPositionList;
	/// <summary>
	/// Background height of the previously placed reward entry. CreateList uses it to stack the
	/// next entry 20 units below it.
	/// </summary>
	private float m_beforHei;
	/// <summary>
	/// Reward entries in display order. AutoScroll and ScrollSkip index into this array to centre
	/// the scroll view.
	/// </summary>
	private GameObject[] m_listObject;
	public float m_waitTime = 0.3f;
	/// <summary>
	/// Recomputed by CreateList as the number of reward entries. AutoScroll compares
	/// m_listCenterNum against it to know when the list is done.
	/// </summary>
	public int m_listCount = 4;
	/// <summary>
	/// Accumulates frame time until m_countStartWaitTime has passed. Only then may Update set up
	/// the count-up.
	/// </summary>
	private float m_countStartWaitTimeCount = 0.0f;
	/// <summary>
	/// Starts true, so Update does not set up the count-up. RequestMissionEnd (tutorial) or the
	/// second callback given to ConnectLoadMissionState sets it false, and Update sets it back to
	/// true as soon as it has run the setup once.
	/// </summary>
	private bool m_isSetCount = true;
	/// <summary>
	/// Index of the entry AutoScroll centres next. Values past m_listCount mean the OK button has
	/// slid in too.
	/// </summary>
	private int m_listCenterNum = 0;
	private float m_currentautoScroll = 0;
	/// <summary>
	/// Shared timer for two phases in Update: the wait before CreateList and the wait for the
	/// screen scroll-in before CountUpStart. It is reset to 0 between them.
	/// </summary>
	private float m_currentWaitTime;
	private float m_scrollinTime;
	public float m_rewardAnimeDuration = 0.3f;
	public float m_autoScrollTime = 0.8f;
	private bool m_autoScrollStart = false;
	/// <summary>
	/// Per-frame task called at the end of Update. OpenLevelUpWindow sets it to TapScreen, and
	/// TapScreen clears it once the window is closed.
	/// </summary>
	private EventDelegate.Callback m_task = null;
	/// <summary>
	/// Delay of the first reward slide-in. Each later entry adds 2 seconds, so with 0.5 the delays
	/// are 0.5, 2.5, 4.5.
	/// </summary>
	public float m_rewardAnimeStartTime = 0.5f;

	// Result connect.
	private mission_end_R m_mission_end_R;
	private List<byte> m_rewardCommonTypeList;				// このクエストの報酬コモンタイプリスト.
	private int m_updateSaveDataProgress = 0;

	// RewardInstance.
	public GameObject m_chanceRewardInstance;

	// RewardList page.
	private List<RewardListItem> m_rewardList;

	// Border Result String.
	private string m_fundBdResult;
	private string m_expBdResult;

	// YOU LOSE.
	public GameObject m_bonusReward;
	public UILabel m_bonusRewardText;
	public UISprite m_expAndGoldFrame;
	public Color m_bonusRewardFrameColor;
	public Color m_bonusRewardTextColor;

	// Multi Play.
	public GameObject m_multiPlayDamage;
	public GameObject m_multiPlayDestroy;
	public Animator m_multiPlayDestroyAnimator;
	public AnimationClip m_multiPlayDestroyCloseAnimationClip;

	// 自分以外の情報
	private struct OtherUserInfo
	{
		/// <summary>
		/// Data for one other multiplayer participant, collected in DispMultiplayResultInfo and
		/// shown in a friend-point dialog after the result.
		/// </summary>
		public int friend_point;
		public int user_id;
		public int user_lv;
		public string nick_name;
		public s_ms_save_data ms;
		public s_pilot_save_data pilot;
	}
	/// <summary>
	/// Other participants still waiting for a friend-point dialog. OpenMultiPlayFriendPoint
	/// dequeues one per dialog until the queue is empty.
	/// </summary>
	private Queue<OtherUserInfo> m_multiplayPartnersIndex = new Queue<OtherUserInfo>();

	// フレンドポイントダイアログ
	public GameObject m_friendPointDialogPrefab;
	public Transform m_friendPointDialogAttach;

#region stab
	/// <summary>
	/// One flag per entry in m_tweenPositionList that is true until its wipe sound has played. It
	/// is assigned only at the end of CreateList, so Update treats a non-null value as "the list
	/// exists".
	/// </summary>
	private bool[] m_playTWStartSE = null;
	private float m_seStartTimer = 0.0f;
	private bool m_questUpdate = false;
	/// <summary>
	/// Sortie item consumed at the end of the quest, stored as a positive id. SetExpAndGold reads
	/// its effects to split the bonus out of the fund and experience totals.
	/// </summary>
	private int m_sortieItemId;
	private bool m_mideaMissionFlag;
	/// <summary>
	/// Index into supply_squad_mission_id_array of the notice currently offered.
	/// MideaNoticeCancelCB advances it and GotoQuestSelect reads it when m_mideaMissionFlag is set.
	/// </summary>
	private int m_supplysquadNum;
	/// <summary>
	/// Once ForceFinishExpCount has run, StartExpCount does nothing, so a skip before the icons
	/// start counting is not undone.
	/// </summary>
	private bool m_isForceFinisedExpCount = false;
	private bool m_isDragging;
	private Vector3 m_dragStartPos;
	/// <summary>
	/// True while the player level-up window may be shown. It blocks tap skipping and wipe sounds
	/// in Update until the window's close tween finishes.
	/// </summary>
	private bool m_isEnableLevelUpWindow = false;
	private bool m_isTapScreen = false;
	/// <summary>
	/// Starts true. Clearing it makes Update build the reward list after m_waitTime, and Update
	/// sets it back to true once the list exists.
	/// </summary>
	private bool m_resultPlay = true;
	/// <summary>
	/// Fixed text appended as the last comma-separated part of the checksum string before hashing.
	/// </summary>
	private string m_cryptogram = "YOUR_CHECKSUM_SALT";
	/// <summary>
	/// Set by MasterDataVersionCheckResponse. Until then CheckVersionUp only shows the loading icon
	/// and goes no further.
	/// </summary>
	private bool m_isFinishedConnecting = false;
	private bool m_isNeedAppVersionUp = false;
	private bool m_isNeedDataDownload = false;
	/// <summary>
	/// Starts true. Update clears it after CreateList, then waits the screen scroll-in duration
	/// before starting the count-up and setting it again.
	/// </summary>
	private bool m_isScrollin = true;

	/// <summary>
	/// Finish handler for a normal reward slide-in and for the OK button slide-in. It plays the
	/// gain sound and arms the Update timer that calls AutoScroll after m_autoScrollTime.
	/// </summary>
	public void TweenPosFinished(){
		CriSoundManager.PlayCommonSe("SE_SYS_RESULT_GAIN");
		m_autoScrollStart = true;
	}

	/// <summary>
	/// Finish handler for special, complete and first-clear reward entries. It works like
	/// TweenPosFinished but plays one extra sound.
	/// </summary>
	public void TweenPosFinished_SP(){
		CriSoundManager.PlayCommonSe("SE_SYS_RESULT_GAIN");
		CriSoundManager.PlayCommonSe("SE_SYSTEM15");
		m_autoScrollStart = true;
	}

	/// <summary>
	/// Set once the rental friend or guest dialog has been shown, so the next OnSkip skips the
	/// dialog and goes on to CheckVersionUp.
	/// </summary>
	private bool m_isRecievedFriendPoint = false;
	/// <summary>
	/// Set when the player confirms the new-mission notice. GotoQuestSelect then looks at the newly
	/// released missions to choose where to land.
	/// </summary>
	private bool m_isCheckNewOpenArea = false;

#endregion
	// Use this for initialization
	void Start () {

		// m_questUpdate is set true only by the success callback in ConnectMissionSaveData, where
		// GotoQuestSelect uses it to return to the chronicle story view.
		m_questUpdate = false;

		// タイトルボードの作成.
		GameObject titleBoardObj = GameObject.Instantiate( m_titleBoardPrefab ) as GameObject;
		// The title board is parented under m_topRoot with a fixed local position and unit scale,
		// so it follows that root's layout.
		titleBoardObj.transform.parent = m_topRoot;
		titleBoardObj.transform.localPosition = m_titleBoardPos;
		titleBoardObj.transform.localScale = Vector3.one;
		m_titleBoardScript = titleBoardObj.GetComponent<TitleBoard>();
		m_titleBoardScript.SetButtonType( TitleBoard.ButtonType.NoItemAndNoBack );
		m_titleBoardScript.SetTitle("クエストリザルト");

		// The OK button's back key stays off until AutoScroll or ScrollSkip reaches the end of the
		// list. ScrollSkip also uses its enabled state as an "already skipped" flag.
		m_okButtonBackKey.enabled = false;

		// 保存情報参照化.
		m_missionBase = StorageData.m_missionBase;
		// Fields keep the shared StorageData objects, so the mission_status change in
		// MissionResultSetup is seen by other users of StorageData.m_missionSave.
		m_missionSave = StorageData.m_missionSave;

		// Filled in CreateList with the common_type of each reward that the server reply confirms.
		m_rewardCommonTypeList = new List<byte>();

		// BGMをクリアしたかどうかで切り替え
		if(StorageData.m_missionResultInfo == null || StorageData.m_missionResultInfo.clear == 1)
		{
			// A missing result info is treated as a clear: the result BGM plays unless clear is
			// present and not 1.
			CriSoundManager.PlayMainBgm("BGM_RESULT");
		}
		else
		{
			CriSoundManager.PlayMainBgm("BGM_CONTINUE");
		}

		// ショートカットキー表示切り替え.
		ResidentUIManager.Ref.ShortcutKeyActiveSwitch (false, false);

		// クエスト結果の要求.
		if(StorageData.m_missionResultInfo != null && StorageData.m_missionResultInfo.multiplay_info != null )
		{
			// The presence of multiplay_info picks the multiplayer end request and a different
			// background colour. Everything else goes through RequestMissionEnd, including the
			// tutorial shortcut.
			RequestMissionMultiPlayEnd();
			GlobalBackGroundManager.setColorType(GlobalBackGroundManager.ColorType.Rad);
		}
		else
		{
	   		RequestMissionEnd();
			GlobalBackGroundManager.setColorType(GlobalBackGroundManager.ColorType.Blue);
		}

		// The scene fades in while the server request is still pending; Update waits for the reply
		// before showing anything from it.
		ScreenEffectScript.FadeInBegin(0.7f, gameObject, "");
		RoomData.QuestEnd();
		
	}
	
	// Update is called once per frame
	void Update () {
		// While a hint message is up, the start wait, list creation and auto-scroll are all
		// paused.
		if(!HintMessage.Ref.IsHintMessage){
			if( m_countStartWaitTimeCount < m_countStartWaitTime ){
				m_countStartWaitTimeCount += Time.deltaTime;
			}else{
	    		// Runs once per cleared m_isSetCount, and only after the reply has arrived.
	    		// Setting the flag first stops a second run while the destroy animation coroutine
	    		// is still waiting.
	    		if(!m_isSetCount && m_mission_end_R != null )
				{
					m_isSetCount = true;
					Action endAction = new Action( ()=>{
						m_resultPlay = false;
	    				SetExpAndGold();
						if(StorageData.tutorialFlag >= 99 && StorageData.m_missionResultInfo != null && StorageData.m_missionResultInfo.clear == 1)
						{
							SetTeamExpStatus();
							StartExpCount();
						}
					});

					// On a cleared multiplayer quest the count-up setup waits until the destroy
					// animation has played out. Otherwise it runs at once.
					if( m_multiPlayDestroyAnimator != null &&
                        StorageData.m_missionResultInfo != null &&
                        StorageData.m_missionResultInfo.clear == 1 &&
						StorageData.m_missionResultInfo.multiplay_info != null )
					{
						m_multiPlayDestroyAnimator.gameObject.SetActive(true);
						StartCoroutine("WaitDestroyAnimation", endAction);
					}
					else
					{
						endAction();
					}
				}
			}
		}

		// Second phase: builds the reward list once m_waitTime has passed, then hands the timer to
		// the scroll-in phase by resetting it and loading ScreenSwitchingDirecting's duration.
		if(!m_resultPlay && !HintMessage.Ref.IsHintMessage) {
			if( m_currentWaitTime > m_waitTime ){
				// リザルトリスト作成
				CreateList();
				ScreenSwitchingDirecting.Ref.ScreenDisplay();
				m_resultPlay = true;
				m_currentWaitTime = 0;
				// The count-up in the next block waits exactly as long as the screen scroll-in
				// just started.
				m_scrollinTime = ScreenSwitchingDirecting.Ref.m_duration;
				m_isScrollin = false;
			}else{
				m_currentWaitTime += Time.deltaTime;
			}
		}
		
		// Third phase: starts the fund and experience count-up once the scroll-in has had time to
		// finish. Its FinishedCB, set in CreateList, then opens the level-up window or starts the
		// slide-ins.
		if(!m_isScrollin && m_isSetCount && m_resultPlay){
			if(m_currentWaitTime > m_scrollinTime){
				m_resultExpAndGold.CountUpStart();
				m_isScrollin = true;
			}else{
				m_currentWaitTime += Time.deltaTime;
			}
		}

		// 画面スッキプした時.
		if(m_autoScrollStart && !HintMessage.Ref.IsHintMessage){
			// Each finished slide-in arms this timer, so the list centres on the next entry
			// m_autoScrollTime seconds after an entry lands.
			if( m_autoScrollTime < m_currentautoScroll ){
				m_currentautoScroll = 0;
				m_autoScrollStart = false;
				AutoScroll();
			}else{
				m_currentautoScroll += Time.deltaTime;
			}
		}

		if(m_isDragging)
		{
			ScrollViewDragUpdate();
		}

		// Any held press skips, once the list exists and no level-up window is pending. ScrollSkip
		// enables the OK back key on its first call and returns early afterwards, so holding the
		// button does not repeat the work.
		if(m_playTWStartSE != null && !m_isEnableLevelUpWindow && m_isSetCount && Input.GetMouseButton(0))
		{
			ScrollSkip();
		}
		// After the count-up, each tween's wipe sound plays once m_seStartTimer reaches that
		// tween's delay. This keeps the sounds in step with the staggered slide-ins; ScrollSkip
		// clears the flags so skipped entries stay silent.
		if(m_playTWStartSE != null && m_resultExpAndGold.IsFinished() && !m_isEnableLevelUpWindow)
		{
			for(int i = 0; i < m_playTWStartSE.Length; i++)
			{
				if(m_playTWStartSE[i] && m_tweenPositionList[i].delay <= m_seStartTimer )
				{
					CriSoundManager.PlayCommonSe("SE_SYS_RESULT_WIPE");
					m_playTWStartSE[i] = false;
				}
			}
			m_seStartTimer += Time.deltaTime;
		}

		// Copies the Y scale of the level-up scale tween onto the position tween's object every
		// frame, so both parts of the window open and collapse together.
		m_levelupTweenPosition.gameObject.transform.localScale = new Vector3(
			m_levelupTweenPosition.gameObject.transform.localScale.x,
			m_levelupTweenScale.gameObject.transform.localScale.y,
			m_levelupTweenPosition.gameObject.transform.localScale.z);

		// レベルアップ時.  Tap screen. for Fund and Exp.
		if(m_task != null) m_task();
	}

	/// <summary>
	/// Restores the shortcut key state that the scene suspended.
	/// </summary>
	void OnDestroy() {
		// ショートカットキー表示切り替え.
		ResidentUIManager.Ref.ShortcutkeySuspend(false);
	}

	/// <summary>
	/// 連合用爆破アニメーションの待機
	/// </summary>
	IEnumerator WaitDestroyAnimation(Action _finishCB_)
	{
		// Waits until layer 0 is in the state named after the close clip and its normalized time
		// has passed 1. Both are required, so an earlier state that has run past 1 does not end
		// the wait.
		while(
			!UtilityScript.AnimatorCheckStateName(
                m_multiPlayDestroyAnimator,
                m_multiPlayDestroyCloseAnimationClip.name,
			    0
            ) ||
			UtilityScript.AnimatorGetNormalizeTime( m_multiPlayDestroyAnimator, 0 ) <= 1
		)
		{
			yield return null;
		}
		// Hides the destroy animation before handing control back to the count-up setup passed in
		// from Update.
		m_multiPlayDestroyAnimator.gameObject.SetActive(false);
		_finishCB_();
	}

	private void RequestChanceReward(){
		// Asks the server for the chance reward of this mission. On success it opens the reward
		// window over the result screen and hands it this object; on an error nothing is shown.
		get_mission_chance_reward_Q req = new get_mission_chance_reward_Q();
		req.user_id = StorageData.MyUserId;
		req.mission_id = m_missionBase.mission_id;

		GssSiteServer.ConnectWithTicket<get_mission_chance_reward_R>(req, (cR) => {
			// The window is parented beside the result screen with identity position, rotation and
			// unit scale, so it overlays the result at full size.
			if(cR._error == GssSiteSystem.GameConnectError.NONE){
				get_mission_chance_reward_R res = (get_mission_chance_reward_R)cR;

				GameObject chanceWindow = (GameObject)Instantiate(m_chanceRewardInstance);
				chanceWindow.transform.parent = transform.parent;
				chanceWindow.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				chanceWindow.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				chanceWindow.transform.localRotation = new Quaternion();
				chanceWindow.GetComponent<ChanceRewardWindow>().setup(res, m_missionBase.mission_id);
				chanceWindow.GetComponent<ChanceRewardWindow>().startUp(this.gameObject);
			}
		});
	}

	private void RequestMissionMultiPlayEnd() {
		// Builds the multiplayer end request from the same battle figures as RequestMissionEnd
		// plus room, gauge, traffic and disconnect data.
		mission_multiplay_end_Q req = new mission_multiplay_end_Q();

		req.user_id  		= StorageData.MyUserId;
		// The multiplayer request carries an empty ticket_id.
		req.ticket_id 		= "";
		req.mission_id 		= m_missionBase.mission_id;
		req.clear			= StorageData.m_missionResultInfo.clear;
		// The checksum is built from the sortie's unit and pilot stats (see CheckSum), so the
		// start info has to still hold this quest's party.
		req.check_sum		= CheckSum();
		req.time			= StorageData.m_missionResultInfo.time;
		req.break_num 		= StorageData.m_missionResultInfo.break_num;
		req.break_time 		= StorageData.m_missionResultInfo.break_time;
		req.damage 			= StorageData.m_missionResultInfo.damage;
		req.damage_num 		= StorageData.m_missionResultInfo.damage_num;
		req.container_num 	= StorageData.m_missionResultInfo.container_num;
		req.container_index = StorageData.m_missionResultInfo.container_index;
		req.destroy_num 	= StorageData.m_missionResultInfo.destroy_num;
		req.destroy_ids 	= StorageData.m_missionResultInfo.destroy_ids;
		req.hp_list 		= StorageData.m_missionResultInfo.hp_list;
		req.time_left 		= StorageData.m_missionResultInfo.time_left;
		req.ally_crushing_num	   = StorageData.m_missionResultInfo.ally_crushing_num;
		req.sp_skill_use_num	   = StorageData.m_missionResultInfo.sp_skill_use_num;
		req.sp_skill_destroy_num	= StorageData.m_missionResultInfo.sp_skill_destroy_num;
		req.team_total_damage 		= StorageData.m_missionResultInfo.team_total_damage;
		req.team_total_damage_num 	= StorageData.m_missionResultInfo.team_total_damage_num;
		req.unit_damage   = StorageData.m_missionResultInfo.unit_damage;
		req.unit_damage_num   = StorageData.m_missionResultInfo.unit_damage_num;
		req.get_reward_container_num = StorageData.m_missionResultInfo.container_num;
		req.get_reward_container_type_array = StorageData.m_missionResultInfo.container_index;

		req.use_hp_potion_num = StorageData.m_missionResultInfo.use_hp_potion_num;
		req.use_hp_potion_unit_array = StorageData.m_missionResultInfo.use_hp_potion_unit_array;

		req.destroy_rare_enemy_num	= StorageData.m_missionResultInfo.destroy_rare_enemy_num;
		req.destroy_rare_enemy_ids	= StorageData.m_missionResultInfo.destroy_rare_enemy_ids;

		req.user_type = StorageData.m_missionResultInfo.multiplay_info.user_type ;
		req.multiplay_room_id = StorageData.m_missionResultInfo.multiplay_info.room_id;
		req.hp_gauge_max = StorageData.m_missionResultInfo.multiplay_info.hp_gauge_max;
		req.break_hp_gauge_num = StorageData.m_missionResultInfo.multiplay_info.break_hp_gauge_num;
		// The byte cast caps the disconnect count the request can hold. The two arrays below keep
		// one entry per leaving player.
		req.disconnect_user_num = (byte)StorageData.m_leavingPlayerList.Count;

		req.total_packet = StorageData.m_missionResultInfo.multiplay_info.traffic;

		req.time_decimal = StorageData.m_missionResultInfo.decimaltime;
		req.burst_finish_flag = StorageData.m_missionResultInfo.burst_finish;
		req.break_num_array = StorageData.m_missionResultInfo.destroy_enemy;
		req.target_hp_damage = StorageData.m_missionResultInfo.target_damage;

		//離脱した人達を格納する
		int[] disconnect_ids = new int[StorageData.m_leavingPlayerList.Count];
		// disconnect_ids and disconnect_battle_sec are parallel: entry i of each belongs to the
		// same leaving player.
		int[] disconnect_battle_sec = new int[StorageData.m_leavingPlayerList.Count];
		for(int i = 0; i < StorageData.m_leavingPlayerList.Count; i++)
		{
			disconnect_ids[i] = StorageData.m_leavingPlayerList[i].playerID;
			disconnect_battle_sec[i] = StorageData.m_leavingPlayerList[i].battle_sec;
		}
		req.disconnect_user_ids = disconnect_ids;
		req.disconnect_battle_sec = disconnect_battle_sec;

		// Logs the whole serialized request as a warning.
		Debug.LogWarning(ComvertSystem.serialize(req));

		GssSiteServer.ConnectWithTicket<mission_multiplay_end_R>(req, (cR) => {
			if(cR._error == GssSiteSystem.GameConnectError.NONE){
				mission_multiplay_end_R res = (mission_multiplay_end_R)cR;

				// Copies the multiplayer reply field by field into a mission_end_R, so the rest of
				// the screen works with one reply type.
				m_mission_end_R = new mission_end_R();
				m_mission_end_R.result                       = res.result;
				m_mission_end_R.new_flag                     = res.new_flag;
				m_mission_end_R.exp                          = res.exp;
				m_mission_end_R.gold                         = res.gold;
				m_mission_end_R.user_level_up_flag           = res.user_level_up_flag;
				m_mission_end_R.user_level_up_params         = res.user_level_up_params;
				m_mission_end_R.limit_time                   = res.limit_time;
				m_mission_end_R.ms_list                      = res.ms_list;
				m_mission_end_R.pilot_list                   = res.pilot_list;
				m_mission_end_R.clear_reward_num             = res.clear_reward_num;
				m_mission_end_R.clear_reward_data            = res.clear_reward_data;
				m_mission_end_R.lucky_reward_num             = res.lucky_reward_num;
				m_mission_end_R.lucky_reward_data            = res.lucky_reward_data;
				m_mission_end_R.special_reward_num           = res.special_reward_num;
				m_mission_end_R.special_reward_id            = res.special_reward_id;
				m_mission_end_R.special_reward_data          = res.special_reward_data;
				m_mission_end_R.first_clear_reward_num       = res.first_clear_reward_num;
				m_mission_end_R.first_clear_reward_data      = res.first_clear_reward_data;
				m_mission_end_R.here_comes_ex                = res.here_comes_ex;
				m_mission_end_R.ex_mission_id                = res.ex_mission_id;
				m_mission_end_R.ex_mission_cnt               = res.ex_mission_cnt;
				m_mission_end_R.info_data                    = res.info_data;
				m_mission_end_R.release_mission_num          = res.release_mission_num;
				m_mission_end_R.release_mission_ids          = res.release_mission_ids;
				m_mission_end_R.complete_reward_num          = res.complete_reward_num;
				m_mission_end_R.complete_reward_data         = res.complete_reward_data;
				m_mission_end_R.lucky_reward_container_type  = res.lucky_reward_container_type;
				m_mission_end_R.ms_diff_exp                  = res.ms_diff_exp;
				m_mission_end_R.ms_diff_level                = res.ms_diff_level;
				m_mission_end_R.ms_diff_level_cap            = res.ms_diff_level_cap;
				m_mission_end_R.pilot_diff_exp               = res.pilot_diff_exp;
				m_mission_end_R.pilot_diff_level             = res.pilot_diff_level;
				m_mission_end_R.pilot_diff_level_cap         = res.pilot_diff_level_cap;
				m_mission_end_R.get_ms_exp                   = res.get_ms_exp;
				m_mission_end_R.get_pilot_exp                = res.get_pilot_exp;
				m_mission_end_R.get_fp_data_num              = res.get_fp_data_num;
				m_mission_end_R.get_fp_user_ids              = res.get_fp_user_ids;
				m_mission_end_R.get_friend_point_array       = res.get_friend_point_array;
				// Multiplayer has no supply squad. Zero flags and an empty (non-null) id array
				// keep CheckVersionUp's supply branch off and its List constructor valid.
				m_mission_end_R.supply_squad_flag            = 0;
				m_mission_end_R.supply_squad_num             = 0;
				m_mission_end_R.supply_squad_rate            = 0;
				m_mission_end_R.supply_squad_mission_id_array = new int[0];
				m_mission_end_R.chance_reward_flag		     = res.chance_reward_flag;

				// Unlike the single-player path, no Midea icon is created here; the multiplayer
				// destroy or damage display and the partner queue are set up instead.
				MissionResultSetup();
				DispMultiplayResultInfo();
			}
		});
	}

	/// <summary>
	/// クエスト成功時に保存データの要求.
	/// </summary>
	private void RequestMissionEnd(){

		// Tutorial path: no request is sent. A zero result from StorageData is used and both flags
		// are cleared, so Update sets up the count-up and builds the list straight away.
		if(StorageData.tutorialFlag < 99){
			// チュートリアルスキップの為.
			m_mission_end_R = StorageData.SetupMissionZeroResult();
			
			m_resultPlay = false;
			m_isSetCount = false;	// the result is here: set its count (as the mission state's load does)
			// The tutorial result has no reward list, so the list start uses the height for a
			// hidden list.
			m_rewardListStartHeight = m_noneDispRewardListStartHeight;

			// The tutorial flag is moved on to 20 and saved before the tutorial update request, so
			// the app does not repeat this mission on restart.
			StorageData.tutorialFlag = 20;
			StorageData.SaveApp();

			StorageData.ConnectTutorialUpdate(null, null);
			return ;
		}
		
		// Normal single-player request. ResponseMissionEnd receives the reply.
		mission_end_Q req = new mission_end_Q();

		req.mission_id = m_missionBase.mission_id;
		req.clear = StorageData.m_missionResultInfo.clear;
		req.check_sum = CheckSum();
		req.time = StorageData.m_missionResultInfo.time;
		req.break_num = StorageData.m_missionResultInfo.break_num;
		req.break_time = StorageData.m_missionResultInfo.break_time;
		req.damage = StorageData.m_missionResultInfo.damage;
		req.damage_num = StorageData.m_missionResultInfo.damage_num;
		req.container_num = StorageData.m_missionResultInfo.container_num;
		req.container_index = StorageData.m_missionResultInfo.container_index;
		req.destroy_num = StorageData.m_missionResultInfo.destroy_num;
		req.destroy_ids = StorageData.m_missionResultInfo.destroy_ids;
		req.hp_list = StorageData.m_missionResultInfo.hp_list;
		req.time_left = StorageData.m_missionResultInfo.time_left;
		req.ally_crushing_num = StorageData.m_missionResultInfo.ally_crushing_num;
		req.sp_skill_use_num = StorageData.m_missionResultInfo.sp_skill_use_num;
		req.sp_skill_destroy_num = StorageData.m_missionResultInfo.sp_skill_destroy_num;
		req.team_total_damage = StorageData.m_missionResultInfo.team_total_damage;
		req.team_total_damage_num = StorageData.m_missionResultInfo.team_total_damage_num;
		req.unit_damage = StorageData.m_missionResultInfo.unit_damage;
		req.unit_damage_num = StorageData.m_missionResultInfo.unit_damage_num;
		req.get_reward_container_num = StorageData.m_missionResultInfo.container_num;
		req.get_reward_container_type_array = StorageData.m_missionResultInfo.container_index;

		req.use_hp_potion_num = StorageData.m_missionResultInfo.use_hp_potion_num;
		req.use_hp_potion_unit_array = StorageData.m_missionResultInfo.use_hp_potion_unit_array;

		req.destroy_rare_enemy_num	= StorageData.m_missionResultInfo.destroy_rare_enemy_num;
		req.destroy_rare_enemy_ids	= StorageData.m_missionResultInfo.destroy_rare_enemy_ids;
		req.time_decimal = StorageData.m_missionResultInfo.decimaltime;
		req.burst_finish_flag = StorageData.m_missionResultInfo.burst_finish;
		req.break_num_array = StorageData.m_missionResultInfo.destroy_enemy;
		req.target_hp_damage = StorageData.m_missionResultInfo.target_damage;

		// ConnectWithTicket sends the request; ResponseMissionEnd runs with the result.
		GssSiteServer.ConnectWithTicket<mission_end_R>(req, ResponseMissionEnd);

	}

	private void ResponseMissionEnd(GssSiteSystem.GameConnect.GssProtocolBase cR){
		// リザルトの受け取り.
		if(cR._error == GssSiteSystem.GameConnectError.NONE) {
			// On an error nothing happens, so m_mission_end_R stays null and Update never leaves
			// its waiting state.
			m_mission_end_R = (mission_end_R)cR;

			MissionResultSetup();

			// The supply squad bonus display is created only on this single-player path.
			CreateMidea();
		}
	}
	

	
	/// <summary>
	/// ローカルセーブデータを更新.
	/// </summary>
	private void MissionResultSetup(){
		// ms一覧を全て呼ぶ.
		for (int i=0; i<m_mission_end_R.ms_list.Length; i++) {
			// The rental unit's slot is skipped, so the borrowed unit is never written into the
			// player's own save.
			if(StorageData.m_rentalUnitInfo != null && StorageData.m_rentalUnitInfo.m_index == i) {
				continue;
			}
			// In multiplayer only the player's own slot is updated; slots whose player entry
			// belongs to another user id are skipped.
			if(StorageData.m_missionResultInfo != null && StorageData.m_missionResultInfo.multiplay_info != null)
			{
				if(StorageData.m_missionResultInfo.multiplay_info.player != null)
				{
					if(StorageData.m_missionResultInfo.multiplay_info.player[i] != null)
					{
						if(StorageData.m_missionResultInfo.multiplay_info.player[i].user_id != StorageData.MyUserId)
							continue;
					}
				}
			}
			// An empty unit slot (master id 0 or no user unit id) skips the whole slot, pilot
			// included, through the continue below.
			if(m_mission_end_R.ms_list[i].ms_mst_id != 0 && !string.IsNullOrEmpty(m_mission_end_R.ms_list[i].user_ms_id)) {
				// msのlvを保存する為.
				bool levelisMax = false;
				// A unit already at its level cap takes no experience here but is still saved
				// below.
				if(m_mission_end_R.ms_list[i].level >= m_mission_end_R.ms_list[i].level_cap){
					levelisMax = true;
				}
				if(m_mission_end_R.ms_diff_exp[i] > 0 && !levelisMax) {
					int before_level = m_mission_end_R.ms_list[i].level;

					// The reply's ms_list holds values from before the quest; the diffs are added
					// in place, so this loop must run exactly once per reply.
					m_mission_end_R.ms_list[i].exp += m_mission_end_R.ms_diff_exp[i];
					m_mission_end_R.ms_list[i].level += m_mission_end_R.ms_diff_level[i];
					m_mission_end_R.ms_list[i].level_cap += m_mission_end_R.ms_diff_level_cap[i];
					
					// On a level gain, HP and max HP rise by the difference of the growth curve
					// totals. For example, a total of 500 at the old level and 560 at the new one
					// adds 60 to both.
					if( 0 < m_mission_end_R.ms_diff_level[i] ){
						int beforHPLevel = StorageData.GrowthCurveCalculationTotal( "hp", before_level, StorageData.m_msBaseParamDict[ m_mission_end_R.ms_list[i].ms_mst_id ] );
						int afterHPLevel = StorageData.GrowthCurveCalculationTotal( "hp", m_mission_end_R.ms_list[i].level, StorageData.m_msBaseParamDict[ m_mission_end_R.ms_list[i].ms_mst_id ] );
						int returnHP =  afterHPLevel - beforHPLevel;
						m_mission_end_R.ms_list[i].hp += returnHP;
						m_mission_end_R.ms_list[i].max_hp += returnHP;
					}
				}

				// ローカルに保存.
				StorageData.UpdataSaveDataMsm(m_mission_end_R.ms_list[i]);
			}
			else
			{
				continue;
			}
			// pilotのlvを保存する為.
			if(m_mission_end_R.pilot_list[i].pilot_mst_id != 0 && !string.IsNullOrEmpty(m_mission_end_R.pilot_list[i].user_pilot_id) && m_mission_end_R.pilot_list[i].user_pilot_id != "0"){
				// The pilot is saved only when it gained experience below its cap, unlike the
				// unit, which is saved on every pass.
				bool levelisMax = false;
				if(m_mission_end_R.pilot_list[i].level >= m_mission_end_R.pilot_list[i].level_cap){
					levelisMax = true;
				}
				if(m_mission_end_R.pilot_diff_exp[i] > 0 && !levelisMax) {
					m_mission_end_R.pilot_list[i].exp += m_mission_end_R.pilot_diff_exp[i];
				
					m_mission_end_R.pilot_list[i].level += m_mission_end_R.pilot_diff_level[i];
					m_mission_end_R.pilot_list[i].level_cap += m_mission_end_R.pilot_diff_level_cap[i];

					// ローカルに保存.
					StorageData.UpdataSaveDataPilot(m_mission_end_R.pilot_list[i]);
				}
			}
		}

		// The sortie item id is taken over and cleared from StorageData, so it is consumed once. A
		// negative id is turned positive before one unit is deleted from the save.
		if(StorageData.SortieItemId != 0){
			m_sortieItemId = StorageData.SortieItemId;
			StorageData.SortieItemId = 0;

			// For example, -305 becomes 305. The positive id is also what SetExpAndGold uses to
			// look up the bonus effects.
			if(m_sortieItemId < 0)	m_sortieItemId *= -1;

			StorageData.DeleteSaveDataItem(m_sortieItemId, 1);
		}


		// 応急修理キットの処理.
		if(StorageData.m_missionResultInfo.use_hp_potion_num > 0)
		{
			// The repair history is reset after the used repair kits are subtracted, so the next
			// quest starts counting from zero.
			QuickRepairCapsule.SubItemCount(StorageData.m_missionResultInfo.use_hp_potion_num);
			QuickRepairCapsule.initRepairHistory();
		}

		// Recorded here so that Update holds tap skipping until the player has dismissed the
		// level-up window.
		if(m_mission_end_R.user_level_up_flag == 1) m_isEnableLevelUpWindow = true;
		else m_isEnableLevelUpWindow = false;

		// クエストクリアの場合.
		if(StorageData.m_missionResultInfo.clear == 1){
			// missionStateのstatus.
			m_missionSave.mission_status = (byte)TbDefine.MissionStatus.CLEAR_SUCCESS;

			// On a clear the local status becomes CLEAR_SUCCESS before the reload. The reload goes
			// through ConnectMissionSaveData, with both callbacks, or through a forced load whose
			// first callback is null.
			if(StorageData.CheckNextConnectLoadMissionState())
			{
				ConnectMissionSaveData();
			}
			else
			{
				// The forced path passes no first callback, so m_questUpdate stays false and
				// m_resultPlay is not cleared here.
				StorageData.SetLoadMissionStateForce();

				EventDelegate.Callback NextCB = null;
				EventDelegate.Callback ErrorCB = null;
				
				// The second callback starts the chain of version checks and clears m_isSetCount,
				// which lets Update set up the count-up.
				ErrorCB = ()=>{

					// クエスト更新のチェック.
					StorageData.ConnectLoadEffectivenessData(null, ConnectAppVersionCheck);

					// 全ての情報の読み込みが正常に終わっているかのチェック.
					m_isSetCount = false;
					
				};

				// クエスト進捗保存.
				StorageData.ConnectLoadMissionState(NextCB, ErrorCB);

				// Keeps the short loading icon from appearing during the background reload.
				GssSiteServer.DisableDispShortLoadingIcon();
			}
			
		}
		else
		{
			// A failed quest also reloads the mission state, so the server's saved progress is
			// fetched either way.
			ConnectMissionSaveData();
		}

		// Records the newly released missions; CheckVersionUp and GotoQuestSelect read
		// release_mission_num and the ids afterwards.
		StorageData.SetNewMissionInfo( m_mission_end_R.release_mission_num, ref m_mission_end_R.release_mission_ids );
	}



	/// <summary>
	/// Builds a comma-separated text from the sortie party and hashes it. For each filled unit slot
	/// it appends attack, defense and the unit's positive skill ids. If a pilot is present, it then
	/// appends the sense ids that are unlocked at the pilot's level and the pilot skill ids,
	/// leaving out the listed values. One slot with attack 120, defense 80 and skills 3 and 0 gives
	/// "120,80,3", then the fixed text.
	/// </summary>
	private string CheckSum(){
		string sum = "";

		StorageData.MissionStartInfo msmDate = StorageData.m_missionStartInfo;

		for(int i=0;i<3;i++)
		{
			// Empty unit slots add nothing, not even a separator, so the text depends only on
			// filled slots in order.
			if(msmDate.ms_list[i] == null || msmDate.ms_list[i].ms_mst_id <= 0) continue;

			if(!string.IsNullOrEmpty(sum))	sum += ",";
			sum += msmDate.param_list[i].attack.ToString();
			sum = sum + "," + msmDate.param_list[i].defense.ToString();

			// ここに射撃とか格闘とかを入れる //
			foreach (int j in StorageData.m_msBaseParamDict[msmDate.ms_list[i].ms_mst_id].skill_id) {
				if( j <= 0 ) continue;
				sum = sum + "," + j.ToString();
			}

			// A slot without a pilot stops after the unit skill ids.
			if(msmDate.pilot_list[i] == null || msmDate.pilot_list[i].pilot_mst_id <= 0) continue;

			// ここにパイロットのスペシャルを入れる.
			foreach(UnitSelect.PilotStatus.SenseParam sense in msmDate.m_pilotStatus[i].m_senseParams)
			{
				// Sense ids that are not positive, equal 10000, or open above the pilot's current
				// level are left out.
				if(sense.m_id <= 0 || sense.m_id == 10000 || sense.m_openLevel > msmDate.m_pilotStatus[i].m_saveData.level)
					continue;

				sum = sum + "," + sense.m_id.ToString();
			}

			// Pilot skill ids that are not positive or equal 5000, 10000 or 15000 are left out.
			foreach (int j in StorageData.m_pilotBaseParamDict[msmDate.pilot_list[i].pilot_mst_id].skill_id) {
				if(   j <= 0
				   || j == 5000
				   || j == 10000
				   || j == 15000 ) continue;
				sum = sum + "," + j.ToString();
			}

		}
		
		// ここに固定の文を入れる.
		sum = sum + "," +m_cryptogram;

		// The plain text is replaced by the hash before it is returned; only the debug menu keeps
		// the plain text.
		string sumPass = sum;

		sumPass = UtilityScript.MessageToMdFive(sum);

		// Stores the plain text and the time of the last checksum for the debug menu.
		DebugDispMenu.BeforeCheckSumText = sum;
		DebugDispMenu.CheckSumLastTime = DateTime.Now.ToString();

		return sumPass;
	}

	/// <summary>
	/// ミッションゼロ成功後にアプリDL画面へ行く処理
	/// </summary>
	private void GoDownloadAfterMissionZero(){
		// チュートリアルのデータを保存.
		SceneManager.Push(SceneNo.DataDownload);
		SceneManager.CurrentSceneDestroy();
	}
	
	/// <summary>
	/// OKボタンを押したときの処理
	/// </summary>
	public void OnSkip(){
		// チュートリアルのスキップ後.
		if(StorageData.tutorialFlag < 99){
			// Tutorial: hides the screen, fades out and then calls GoDownloadAfterMissionZero by
			// name. That method has no direct caller, so its name and the string passed here must
			// stay in step.
			ScreenSwitchingDirecting.Ref.ScreenHide( new ScreenSwitchingDirecting.CallBack(()=>{
				ScreenEffectScript.FadeOutBegin(0.7f, gameObject, "GoDownloadAfterMissionZero");
			}));
		}else{
			// The flag is cleared before the request, so when OnSkip runs again the chance reward
			// is not requested twice and the chain moves to the next step.
			if(m_mission_end_R.chance_reward_flag == 1){
			// Do chance Reward.
				m_mission_end_R.chance_reward_flag = 0;
				ScreenSwitchingDirecting.Ref.ScreenHide( new ScreenSwitchingDirecting.CallBack(RequestChanceReward));
			}
			else if(StorageData.m_missionResultInfo.multiplay_info != null && m_multiplayPartnersIndex.Count > 0)
			{//連合戦ならそれ用の画面を出す
				// Shows one friend-point dialog per other participant. The last dialog's callback
				// calls OnSkip again, which then finds the queue empty.
				OpenMultiPlayFriendPoint();
			}
			else
			{
				// ゲストのリレントデータになるかどうか.
				bool isRentalExist = (StorageData.m_rentalUnitInfo != null);
				// The rental dialog is shown once. Opening it sets m_isRecievedFriendPoint, so the
				// OnSkip that follows goes to CheckVersionUp.
				if(isRentalExist && !m_isRecievedFriendPoint )
				{
					// フレンドか.
					if(StorageData.m_rentalUnitInfo.m_isFriend)
					{
						// フレンドの場合.
						OpenFriendDialog();
					}
					else
					{
						// フレンドじゃない場合.
						OpenGuestDialog();
					}
					return;
				}
				CheckVersionUp();
			}
		}
	}

	/// <summary>
	/// （連合戦クエスト）フレンド登録を促す処理かアプリバージョンのチェック前にデータバージョンのチェック（チュートリアル以降）
	/// </summary>
	private void OpenMultiPlayFriendPoint()
	{
		// Each call takes one participant off the queue and opens a dialog for them. The dialog's
		// callback opens the next one, or hides the mask and re-enters OnSkip once the queue is
		// empty.
		OtherUserInfo userInfo = m_multiplayPartnersIndex.Dequeue();
		GameObject c = Instantiate( m_friendPointDialogPrefab ) as GameObject;
		if(c)
		{
			c.transform.SetParent( m_friendPointDialogAttach, false );
			MultiPlayFriendPointScript script = c.GetComponent<MultiPlayFriendPointScript>();
			script.Open( 
                userInfo.friend_point,
				userInfo.user_id,
				userInfo.user_lv,
				userInfo.nick_name,
				userInfo.ms,
				userInfo.pilot,
			    ()=>{
					// When the last dialog closes, the mask shrinks to zero before OnSkip
					// continues the chain.
					if(m_multiplayPartnersIndex.Count <= 0){
						m_mask.localScale = new Vector3(0.0f, 0.0f, 1.0f);
						OnSkip();
					}
					else
					{
						OpenMultiPlayFriendPoint();
					}
				}
			);
			// The mask is shown only after the dialog was created and attached.
			m_mask.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// （チュートリアル以降）アプリバージョンのチェック前にデータバージョンのチェック.
	/// </summary>
	private void CheckVersionUp(){

		// Until the data version reply has arrived, only the loading icon is forced on and nothing
		// else happens.
		if(m_isFinishedConnecting)
		{
			GssSiteServer.ForceDispShortLoadingIcon(false);

			// Order of priority: app version update, then data download (restarts the app), then
			// the new-mission notice, then supply squad notices, then the save reload.
			if(m_isNeedAppVersionUp){
				// アプリバージョンを確認.
				CBwv_VersionUpInfo();
			}
			else if(m_isNeedDataDownload)
			{
				// データダウンロードを可能にしたらシーンを切ってアプリ再起動
				CommonMessageDialogScript.Ref.OpenDialog("データが更新されました\nアプリを再起動します", "OK", false, ()=>{
					SceneManager.Ref.RebootApplication(false);
				});
			}
			else if(m_mission_end_R.release_mission_num > 0)
			{
				// お知らせの確認.
				StartOpenMissionDialog();
			}
			else
			{
				// The supply squad ids are handed to StorageData on every pass through this
				// branch, including when they are empty.
				StorageData.m_supplySquadMissionIDList = new List<int>(m_mission_end_R.supply_squad_mission_id_array);
				if(StorageData.m_missionResultInfo != null &&StorageData.m_missionResultInfo.clear == 0
                   && m_mission_end_R.supply_squad_flag != 0)
				{
					m_supplysquadNum = 0;
					// A supply squad notice is offered only after a lost quest with the flag set,
					// starting from the first id in the array.
					StorageData.MideaNotice(StorageData.m_missionBaseParamDict[m_mission_end_R.supply_squad_mission_id_array[m_supplysquadNum]].name, MideaNoticeOKCB, MideaNoticeCancelCB);
				}
				else
				{
					ScreenSwitchingDirecting.Ref.ScreenHide( new ScreenSwitchingDirecting.CallBack(UpdateSaveData));
				}
			}
		}
		else
		{
			// This path runs when CheckVersionUp is reached before the version replies have come
			// in.
			GssSiteServer.ForceDispShortLoadingIcon(true);
		}
	}

	/// <summary>ミデア出現OKCB</summary>
	private void MideaNoticeOKCB()
	{
		// Accepting remembers the choice, so GotoQuestSelect opens the mission at
		// m_supplysquadNum.
		m_mideaMissionFlag = true;
		ScreenSwitchingDirecting.Ref.ScreenHide( new ScreenSwitchingDirecting.CallBack(UpdateSaveData));
	}
	/// <summary>ミデア出現キャンセルCB</summary>
	private void MideaNoticeCancelCB()
	{
		m_mideaMissionFlag = false;
		// Declining moves to the next supply squad id. With two ids, declining both takes the
		// index to 2, which equals the length, so the chain goes on to the save reload.
		++m_supplysquadNum;
		if(m_mission_end_R.supply_squad_mission_id_array.Length > m_supplysquadNum)
		{
			StorageData.MideaNotice(StorageData.m_missionBaseParamDict[m_mission_end_R.supply_squad_mission_id_array[m_supplysquadNum]].name, MideaNoticeOKCB, MideaNoticeCancelCB);
		}
		else 
		{
		    ScreenSwitchingDirecting.Ref.ScreenHide( new ScreenSwitchingDirecting.CallBack(UpdateSaveData));
		}
	}


	private void GotoMypage(){
		SceneManager.Push(SceneNo.MyPage);
		SceneManager.CurrentSceneDestroy();
	}

	private void GotoDataDownload(){
		SceneManager.Ref.RebootApplication(false);
	}

	private void GotoAppearRaidBoss(){
		SceneManager.Push(SceneNo.AppearRaidBoss);
		SceneManager.CurrentSceneDestroy();
	}
	
	private void GotoQuestSelect(){
		// Picks the next scene and its start selection. A pending user-page link wins, then the
		// quest-update flag, then newly released missions, then the Midea choice, and finally the
		// quest that was just played.
		string id = string.Empty;
		// With a pending user-page link carrying a friend id, the screen goes to MyPage through
		// ScreenSwitch and the normal push below is skipped.
		if(UrlScheme.Check(false, UrlScheme.PARAM_KEY_TERMS.USER_PAGE, UrlScheme.PARAM_KEY_TERMS.FRIEND_ID, ref id))
		{
			ScreenSwitch.GotoScene(SceneNo.MyPage, string.Empty);
			return;
		}

		SceneNo nextSceneNo = SceneNo.QuestSelection;
    #region
	    // m_questUpdate is set by the success callback of ConnectMissionSaveData.
	    if(m_questUpdate){
			QuestSelection.SetStart(QuestSelection.SelectType.CHRONICLE_STORY, m_missionBase.mission_id);
	    }
		else
		{
			bool flag = false;
			// ステージを調査.
			if(m_mission_end_R.release_mission_num > 0 && m_isCheckNewOpenArea)
			{
				// The last released mission id decides the view. Newness is checked per area for
				// area or event missions and per story for chronicle missions.
				int checkMissionId = m_mission_end_R.release_mission_ids[m_mission_end_R.release_mission_ids.Length-1];

				bool checkIsChronicle = false;
				if(checkMissionId > 0 && StorageData.IsChronicleQuestMode(checkMissionId)){
					checkIsChronicle = true;
				}

				// エリア調査.
				bool isNewOpenArea = false;
				// Story id is (id % 20000000) / 100, as in IsStoryNew.
				if(!checkIsChronicle){
					isNewOpenArea = IsAreaNew(checkMissionId);
				}else{
					isNewOpenArea = IsStoryNew(checkMissionId);

					// 別のストーリーを進行しているかチェック.
					for(int i=0; i<m_mission_end_R.release_mission_ids.Length; ++i)
					{
						// Looks for another released chronicle mission in a story that is also new
						// and switches checkMissionId to it. isNewOpenArea keeps the value
						// computed for the first id.
						if(m_mission_end_R.release_mission_ids[i] <= 0) 			continue;
						if(m_mission_end_R.release_mission_ids[i] == checkMissionId)continue;
						if(!StorageData.IsChronicleQuestMode(m_mission_end_R.release_mission_ids[i]))	continue;
						if(!IsStoryNew(m_mission_end_R.release_mission_ids[i]))		continue;
						checkMissionId = m_mission_end_R.release_mission_ids[i];
						break;
					}
				}
			
				// A new area or story opens the chronicle-story view of that area or story.
				// Otherwise the selection is placed on the released mission itself.
				if(isNewOpenArea)
				{
					flag = true;
					int setNum = 0;
					QuestSelection.MissionType setMissionType = QuestSelection.MissionType.AreaQuest;
					switch(StorageData.m_missionBaseParamDict[ checkMissionId ].mission_type){
						case (byte)QuestSelection.MissionType.AreaQuest:
							setMissionType = QuestSelection.MissionType.AreaQuest;
							// areaQuest
							setNum = StorageData.m_missionBaseParamDict[ checkMissionId ].area_id;
						break;
						// For chronicle missions the number passed is the story id: 20012345 %
						// 20000000 is 12345, and 12345 / 100 gives story 123.
						case (byte)QuestSelection.MissionType.Chronicle:
							setMissionType = QuestSelection.MissionType.Chronicle;
							// chronicle
							setNum = (checkMissionId % 20000000) / 100;
						break;
						case (byte)QuestSelection.MissionType.EventQuest:
							setMissionType = QuestSelection.MissionType.EventQuest;
							// eventQuest
							setNum = StorageData.m_missionBaseParamDict[ checkMissionId ].area_id;
						break;
						default:
						break;
					}
					
					// An unmatched mission_type keeps the AreaQuest defaults and 0.
					QuestSelection.SetStart(QuestSelection.SelectType.CHRONICLE_STORY, setMissionType, setNum);
				}
				else
				{
					// A released mission in a known area: chronicle missions go straight to
					// MissionSelection, the other types select the mission in QuestSelection.
					flag = true;
					QuestSelection.MissionType setMissionType = QuestSelection.MissionType.AreaQuest;
					switch(StorageData.m_missionBaseParamDict[ checkMissionId ].mission_type)
					{
						case (byte)QuestSelection.MissionType.AreaQuest:
							setMissionType = QuestSelection.MissionType.AreaQuest;
							break;
						case (byte)QuestSelection.MissionType.Chronicle:
							setMissionType = QuestSelection.MissionType.Chronicle;
							MissionSelection.SetStart(checkMissionId,0);
							nextSceneNo = SceneNo.MissionSelection;
							break;
						case (byte)QuestSelection.MissionType.EventQuest:
							setMissionType = QuestSelection.MissionType.EventQuest;
							break;
						default:
							break;
					}
					// クエスト選択に移動する際にフレームが重い場合は上のif文で行のように回避するようにして下さい.
					if(nextSceneNo != SceneNo.MissionSelection){
						QuestSelection.SetStart(QuestSelection.SelectType.MISSION, setMissionType, checkMissionId);
					}
				}
			}


			// ミデアの出現フラグが1だった場合ミデア出現第一段階専用の処理に入る
			if(m_mideaMissionFlag)
			{
				// Placed after the release handling, so an accepted supply squad notice overrides
				// the scene chosen above.
				int getMissionId = m_mission_end_R.supply_squad_mission_id_array[m_supplysquadNum];
				int getMapNum = StorageData.GetReleaseSrcID(getMissionId);
				MissionSelection.SetStart(getMissionId, getMapNum);
				nextSceneNo = SceneNo.MissionSelection;
			}
			else if(!flag)
			{
				// 前回選んでいたクエストの再取得.
				int setMissionId = m_missionBase.mission_id;
				// A positive SelectMissionId means a mission was picked on the mission selection
				// screen before this quest.
				bool bIsBeforeQuest = (MissionSelection.SelectMissionId > 0);
				// When StorageData.IsOpenMission is false for the quest just played, the switch
				// below looks for another mission of the same kind.
				bool isClearQuest = StorageData.IsOpenMission(setMissionId);

				// 前回選んでいたクエストがクリア済みだったので、次のクエストを探してくる。
				if(!isClearQuest){

					// mission_type is compared with TbDefine.ReleaseTbl values here, unlike the
					// QuestSelection.MissionType casts above.
					switch(StorageData.m_missionBaseParamDict[ setMissionId ].mission_type){
					case TbDefine.ReleaseTbl.AREA:
						QuestSelection.InitSelectInfo();
						break;
					case TbDefine.ReleaseTbl.CHRONICLE_STORY:
						// Story id as elsewhere: (id % 20000000) / 100.
						int storyId = (setMissionId % 20000000) / 100;
						bool isOpenStory = StorageData.IsOpenStory(storyId);
						if(isOpenStory )
						{
							int selectQuestId = GetRemainStoryMissionId(storyId);
							MissionSelection.SetStart(selectQuestId,0);
							nextSceneNo = SceneNo.MissionSelection;
						}
						else
						{
							QuestSelection.InitSelectInfo();
						}
						break;
					case TbDefine.ReleaseTbl.EVENT:
						// Event area id is the mission id divided by 10000, for example 3001205 /
						// 10000 gives area 300.
						int areaId = setMissionId / 10000;
						bool isOpenArea = StorageData.IsOpenArea(areaId);
						if(isOpenArea)
						{
							int selectQuestId = GetRemainEventMissionId(areaId);
							QuestSelection.SetStart(QuestSelection.SelectType.MISSION, QuestSelection.MissionType.EventQuest, selectQuestId);
						}
						else
						{
							QuestSelection.SetStartToEventTop();
						}
						break;
					}
				}
				else if(bIsBeforeQuest)
				{
					// The previously picked mission is opened again on MissionSelection.
					MissionSelection.SetStart(setMissionId, 0);
					nextSceneNo = SceneNo.MissionSelection;
				}
				// 前回クエストのクエスト案内から再挑戦
				else
				{
					// クエストの選択肢を消さないため
					QuestSelection.SetStart(QuestSelection.SelectType.MISSION, setMissionId);
				}
			}
    	}
	#endregion
		// 選択画面に戻す
		SceneManager.Push(nextSceneNo);
		// The scene pushed is nextSceneNo, which the branches above may have changed to
		// MissionSelection.
		SceneManager.CurrentSceneDestroy();
	}
	
	private void GotoDevelopment(){
		SceneManager.Push(SceneNo.DevelopSelect);
		SceneManager.CurrentSceneDestroy();
	}


	#region Quest select checker.

	private bool IsAreaNew(int mission_id)
	{
		// An area counts as new when none of its missions has a save entry with status OPEN or
		// CLEAR_SUCCESS. An id missing from m_missionBaseParamDict makes the dictionary lookup
		// throw.
		s_mission_base_param baseData = StorageData.m_missionBaseParamDict[ mission_id ];

		List<s_mission_base_param> areaNumberonMission = new List<s_mission_base_param>();

		foreach(KeyValuePair<int, s_mission_base_param> missionbase in StorageData.m_missionBaseParamDict)
		{
			if(baseData.area_id == missionbase.Value.area_id)
			{
				areaNumberonMission.Add(missionbase.Value);
			}
		}
		
		// Every save entry is compared with every mission of the area, so the cost grows with both
		// list sizes.
		foreach( s_mission_save_data missionSave in StorageData.m_missionSaveDataList)
		{
			foreach(s_mission_base_param cmp in areaNumberonMission)
			{
				if(missionSave.mission_id == cmp.mission_id)
				{
					if(missionSave.mission_status == (byte)TbDefine.MissionStatus.OPEN || missionSave.mission_status == (byte)TbDefine.MissionStatus.CLEAR_SUCCESS)
					{
						return false;
					}
				}
			}

		}
		
		return true;
	}

	private bool IsStoryNew(int mission_id)
	{
		// Same rule as IsAreaNew, with missions grouped by story id: a story is new when no save
		// entry of that story is OPEN or CLEAR_SUCCESS.
		foreach( s_mission_save_data missionSave in StorageData.m_missionSaveDataList)
		{
			int checkStoryId = (missionSave.mission_id % 20000000) / 100;
			int setStoryId = (mission_id % 20000000) / 100;
				
			if(checkStoryId == setStoryId)
			{

				if(missionSave.mission_status == (byte)TbDefine.MissionStatus.OPEN || missionSave.mission_status == (byte)TbDefine.MissionStatus.CLEAR_SUCCESS)
				{
					return false;
				}
			}
		}
		return true;
	}

	private int GetRemainStoryMissionId(int story_id)
	{
		// Returns the first save entry of the story whose status is not CLOSE, in save-list order,
		// or 0 when there is none.
		foreach( s_mission_save_data missionSave in StorageData.m_missionSaveDataList)
		{
			int checkStoryId = (missionSave.mission_id % 20000000) / 100;

			if(checkStoryId == story_id && missionSave.mission_status != StorageData.M_MISSION_STATUS_CLOSE)
			{
				return missionSave.mission_id;
			}
		}
		return 0;
	}
	
	private int GetRemainEventMissionId(int area_id)
	{
		// Gathers the area's missions that have a save entry whose status is not CLOSE, keeping
		// base and save data in parallel lists.
		List<s_mission_base_param> checkMission = new List<s_mission_base_param>();
		List<s_mission_save_data> remainMission = new List<s_mission_save_data>();

		bool isclearFlag = true;

		foreach(KeyValuePair<int, s_mission_base_param> missionBase in StorageData.m_missionBaseParamDict)
		{
			if(area_id == missionBase.Value.area_id)
			{
				s_mission_save_data saveMission = StorageData.GetSaveDataMission(missionBase.Value.mission_id);
				if(saveMission == null) continue;
				if(saveMission.mission_status == StorageData.M_MISSION_STATUS_CLOSE) continue;
				if(saveMission.mission_status != StorageData.M_MISSION_STATUS_CLEAR) isclearFlag  = false;
				checkMission.Add(missionBase.Value);
				remainMission.Add(saveMission);
			}
		}

		// 0 means no open mission was found in the area.
		if(checkMission.Count == 0) return 0;

		s_mission_base_param setMission = null;

		// When every gathered mission is cleared, the highest mission_level wins. With <=, a later
		// mission of equal level replaces an earlier one.
		if(isclearFlag)
		{
			setMission = checkMission[0];

			for(int i=1; i<checkMission.Count; ++i)
			{
				if(setMission.mission_level <= checkMission[i].mission_level)
				{
					setMission = checkMission[i];
				}
			}
		}
		else
		{
			// Otherwise the lowest mission_level among START or NEW missions wins, and the first
			// of equal level is kept.
			for(int i=0; i<remainMission.Count;++i)
			{
				if(remainMission[i].mission_status == StorageData.M_MISSION_STATUS_START || remainMission[i].mission_status == StorageData.M_MISSION_STATUS_NEW)
				{
					if(setMission == null)
					{
						setMission = checkMission[i];
					}
					else if(setMission.mission_level > checkMission[i].mission_level)
					{
						setMission = checkMission[i];
					}
				}
			}

		}
		return setMission.mission_id;
	}
	
#endregion

	
	private void UpdateSaveData(){
		// 保存データの更新.
		GssSiteServer.LoadSaveData(()=>{
			// After the save reload, an empty team with pending development goes to development
			// first, then a raid-boss appearance, and otherwise quest selection.
			if(StorageData.CheckTeamEmpty() && StorageData.GetDevptCount() > 0)
			{
				// 保存した後の処理.
				GotoDevelopment();
			}
			else
			{
				// A here_comes_ex value of 1 in the reply sends the player to the raid boss
				// appearance scene.
				if(m_mission_end_R.here_comes_ex == 1){
					// エイリアンが来たらアニメーションの処理.
					GotoAppearRaidBoss();
				}
				else
				{
					// 保存した後の処理.
					GotoQuestSelect();
				}
			}
		});
	}


	/// <summary>
	/// リザルトリストの作成.
	/// </summary>
	private void CreateList(){
		// Builds the reward entries. A level-up makes the count-up finish open the level-up
		// window, whose close restarts the slide-ins; without one the count-up finish starts the
		// slide-ins directly.
		m_listCenterNum = 0;
		// RewardList page.
		if(m_mission_end_R.user_level_up_flag == 1){
			m_resultExpAndGold.FinishedCB = OpenLevelUpWindow;
		}
		else
		{
			m_resultExpAndGold.FinishedCB = RestartAutoScroll;
		}

		// On a loss the list sits at the hidden-list height. With no rewards at all, only the OK
		// button slides in and m_listCount stays 0.
		if(StorageData.m_missionResultInfo != null && StorageData.m_missionResultInfo.clear == 0){
			// リストを非表示.
			m_rewardListStartHeight = m_noneDispRewardListStartHeight;

			// クリア以外の場合.
			if(m_mission_end_R.clear_reward_num == 0 &&
			   m_mission_end_R.lucky_reward_num == 0 &&
			   m_mission_end_R.special_reward_num == 0 &&
			   m_mission_end_R.complete_reward_num == 0 &&
			   m_mission_end_R.first_clear_reward_num == 0){
			  	// okボタンをスライドさせて終了.
				Vector3 buttonPos = m_okButton.transform.localPosition;
				
				// The OK button gets its own TweenPosition, which ScrollSkip and RestartAutoScroll
				// later look up with GetComponent.
				TweenPosition tweenPos = m_okButton.AddComponent<TweenPosition>();
				tweenPos.from = 				buttonPos;
				tweenPos.to = 					new Vector3(0.0f, buttonPos.y, buttonPos.z);
				tweenPos.animationCurve = 		m_animeCurve;
				tweenPos.duration = 			m_rewardAnimeDuration;
				tweenPos.delay = 				0.0f;
				EventDelegate.Set(tweenPos.onFinished, TweenPosFinished);
				tweenPos.enabled = 				false;
				
				m_tweenPositionList = new List<TweenPosition>();
				m_tweenPositionList.Add(tweenPos);
				m_playTWStartSE = new bool[m_tweenPositionList.Count];
				for(int i = 0; i < m_playTWStartSE.Length; i++)
				{
					m_playTWStartSE[i] = true;
				}
				m_seStartTimer = 0.0f;
				// A zero count makes AutoScroll treat the list as already done.
				m_listCount = 0;
				return ;
			}
		}

		// 報酬の数列挙.
		List<byte> specialType = new List<byte>();
		m_rewardList = new List<RewardListItem>();
		m_listCount = 0;

		// Counts entries in display order: clear, lucky, one per run of equal special ids,
		// complete, first clear. For example, special ids [2,2,5] add 2 entries and [2,5,2] add 3,
		// because only changes are counted.
		m_listCount += (m_mission_end_R.clear_reward_num == 0)?0:1;
		m_listCount += (m_mission_end_R.lucky_reward_num == 0)?0:1;
		if(m_mission_end_R.special_reward_num > 0){
			// specialType keeps the first id of each run; CreateList moves through it one special
			// entry at a time.
			int setspecialid = m_mission_end_R.special_reward_id[0];
			int idcount = 1;
			specialType.Add(m_mission_end_R.special_reward_id[0]);
			for(int i = 1; i < m_mission_end_R.special_reward_id.Length; i++){
				if(setspecialid != m_mission_end_R.special_reward_id[i]){
					setspecialid = m_mission_end_R.special_reward_id[i];
					idcount++;
					specialType.Add(m_mission_end_R.special_reward_id[i]);
				}
			}
			m_listCount += idcount;
		}
		m_listCount += (m_mission_end_R.complete_reward_num == 0)?0:1;
		m_listCount += (m_mission_end_R.first_clear_reward_num == 0)?0:1;

		int seTitleCount = 0;

		// Titles are filled in the same order as the counts. The switch below picks each entry's
		// data by its title text, so these strings and the case labels must match.
		m_titleText = new string[m_listCount];
		if(m_mission_end_R.clear_reward_num > 0){
			m_titleText[seTitleCount] = "クリア報酬";
			seTitleCount++;
		}
		if(m_mission_end_R.lucky_reward_num > 0){
			m_titleText[seTitleCount] = "追加報酬";
			seTitleCount++;
		}
		for(int i = 0; i < specialType.Count; i++){
			m_titleText[seTitleCount] = "特殊クリア報酬";
			seTitleCount++;
		}
		if(m_mission_end_R.complete_reward_num > 0){
			m_titleText[seTitleCount] = "コンプリート報酬";
			seTitleCount++;
		}
		if(m_mission_end_R.first_clear_reward_num > 0){
			m_titleText[seTitleCount] = "初回クリア報酬";
			seTitleCount++;
		}

		m_listObject = new GameObject[m_listCount];
		m_tweenPositionList = new List<TweenPosition>();

		// s_user_mission_stateのreward_id[]
		string[] rewardid = null;

        // Reward ids already stored in the mission save; matching ones count as obtained before
        // this quest.
        if( m_missionSave != null ){
            rewardid = m_missionSave.reward_id;
        }
		
		// Condition id of the special entry being built; it is advanced after each special entry.
		byte specialId = (m_mission_end_R.special_reward_num == 0)?(byte)0:m_mission_end_R.special_reward_id[0];
		int specialTypeCount = 0;
		int specialCount = 0;
		int setX = 0;
		int setY = 0;

		// Entries start 800 units to the right and slide to x = 0.
		int defaultPositionX = 800;

		for(int i=0;i<m_listCount;i++){

			// リストのオブジェクトを作成.
			m_listObject[i] = (GameObject)Instantiate(m_rewardListItem) as GameObject;
			// Entries are parented to the grid with unit scale and no rotation.
			m_listObject[i].transform.parent = m_listgrid.transform;
			m_listObject[i].transform.localScale = Vector3.one;
			m_listObject[i].transform.localRotation = Quaternion.Euler( new Vector3(0, 0, 0) );

			// 内容部分のデータ入力.
			RewardListItem reward = m_listObject[i].GetComponent<RewardListItem>();
			reward.m_title.text = m_titleText[i];
            
			// The loop length, the ev flags and the reward list come from the mission definition
			// outside the tutorial and from the server reply in the tutorial.
			int longTimeContentLoop = 0;
			byte[] evDatas=null;
			s_result_data[] targetRewardDatas=null;
			s_result_data[] clearRewardDatas=null;
		
		// twCallBackを特殊クリア以外は通常の挙動をさせる.
		EventDelegate.Callback twCallBack = TweenPosFinished;
		// Entries other than special, complete and first clear keep the normal finish handler.
		switch(reward.m_title.text)
		{
		case "クリア報酬":
			// クエストのデータから.
			if(StorageData.tutorialFlag < 99){
				longTimeContentLoop = m_mission_end_R.clear_reward_data.Length;
				evDatas = new byte[longTimeContentLoop];
				for(int cnt = 0; cnt < longTimeContentLoop; cnt++){
					evDatas[cnt] = 1;
				}
				
				targetRewardDatas = m_mission_end_R.clear_reward_data;
			}else{
				// Outside the tutorial the entry lists every reward the mission defines;
				// clearRewardDatas from the reply marks which of them were actually obtained.
				longTimeContentLoop = m_missionBase.clear_reward_data.Length;
				evDatas = m_missionBase.clear_reward_ev;
				targetRewardDatas = m_missionBase.clear_reward_data;
			}
			// The reply's list is what the loop below uses to decide whether each reward is shown.
			clearRewardDatas = m_mission_end_R.clear_reward_data;
			
			reward.m_content.text = "";
			reward.m_content2.text = "クエストクリアで獲得";
			reward.m_content2.transform.localPosition = reward.m_content.transform.localPosition;
			setX = 0;
			setY = 25;
			break;
		case "追加報酬":
			if(StorageData.tutorialFlag < 99){
				
				longTimeContentLoop = m_mission_end_R.lucky_reward_data.Length;
				evDatas = new byte[longTimeContentLoop];
				for(int cnt = 0; cnt < longTimeContentLoop; cnt++){
					evDatas[cnt] = 1;
				}
				
				targetRewardDatas = m_mission_end_R.lucky_reward_data;
				
			}else{
				
				// Lucky rewards list only what the reply contains. Each ev flag is looked up by
				// matching reward_id in the mission's lucky list, and stays 0 when there is no
				// match.
				longTimeContentLoop = m_mission_end_R.lucky_reward_data.Length;
				targetRewardDatas = m_mission_end_R.lucky_reward_data;
				evDatas = new byte[m_mission_end_R.lucky_reward_data.Length];
				for(int i2 = 0; i2 < evDatas.Length; i2++){
					for(int j = 0; j < m_missionBase.lucky_reward_data.Length; j++){
						if(targetRewardDatas[i2].reward_id == m_missionBase.lucky_reward_data[j].reward_id){
							evDatas[i2] = m_missionBase.lucky_reward_ev[j];
						}
					}
				}
			}
			clearRewardDatas = m_mission_end_R.lucky_reward_data;
			
			reward.m_content.text = "";
			reward.m_content2.text = "一定確率で、以下の報酬を獲得";
			reward.m_content2.transform.localPosition = reward.m_content.transform.localPosition;
			setX = -5;
			setY = 25;
			break;
		case "特殊クリア報酬":
			
			if(StorageData.tutorialFlag < 99){
				
				longTimeContentLoop = m_mission_end_R.special_reward_data.Length;
				evDatas = new byte[longTimeContentLoop];
				for(int cnt = 0; cnt < longTimeContentLoop; cnt++){
					evDatas[cnt] = 1;
				}
				
				targetRewardDatas = m_mission_end_R.special_reward_data;
				
			}else{
				
				longTimeContentLoop = m_missionBase.sp_reward_data.Length;
				evDatas = m_missionBase.sp_reward_ev;
				targetRewardDatas = m_missionBase.sp_reward_data;
			}
			clearRewardDatas = m_mission_end_R.special_reward_data;
			setX = -20;
			setY = 40;
			// Finds the condition index for the current special id; that index drives the number
			// suffix, the condition text and the layout.
			int specialIdType = -1;
			if(m_missionBase!=null){
				for(int i2 = 0; i2 < m_missionBase.sp_condition_num; i2++){
					if(specialId == m_missionBase.sp_condition_id[i2]){
						specialIdType = m_missionBase.sp_condition_type[i2];
						specialCount = i2;
						break;
					}
				}
			}
			// A special id with no matching condition leaves the entry without data and moves
			// straight to the next loop iteration, skipping positioning, tweening and the
			// m_rewardList add.
			if(specialIdType == -1){
				continue;
			}

			// The number suffix is the condition index plus one, for example index 0 gives ①.
			reward.m_title.text = LanguageManager.getText(reward.m_title.text)+GetCircleNo(specialCount+1);
			reward.m_content.text = MissionDetails.GetSpecialCompletion(specialCount, m_missionBase);

			reward.m_content2.text = "複数ある場合は、ランダムで１つ獲得";
			
			// Types 2 and 20 show a unit with a taller layout (110), move the second line down by
			// 105 and shift the icons to (-75, 80). All other types use height 50.
			switch(specialIdType) {
				case 1:
					reward.SpecialClearLayout(true, 50);
					break;
				case 2:
					s_ms_base_param getMs = StorageData.m_msBaseParamDict[m_missionBase.sp_condition_volume[specialCount]];
					reward.SpecialClearLayout(true, 110 , getMs.ms_mst_id, m_scrollView, OpenMessage, CloseMessage);
					reward.m_content2.transform.localPosition = reward.m_content2.transform.localPosition + new Vector3(0, -105, 0);
					setX = -75;
					setY = 80;
					break;
				case 3:
					reward.SpecialClearLayout(true, 50);
					break;
				case 4:
					reward.SpecialClearLayout(true, 50);
					break;
				case 5:
					reward.SpecialClearLayout(true, 50);
					break;
				case 6:
					reward.SpecialClearLayout(true, 50);
					break;
				case 7:
					reward.SpecialClearLayout(true, 50);
					break;
				case 8:
					reward.SpecialClearLayout(true, 50);
					break;
				case 9:
					reward.SpecialClearLayout(true, 50);
					break;
				case 10:
					reward.SpecialClearLayout(true, 50);
					break;
				case 11:
					reward.SpecialClearLayout(true, 50);
					break;
				case 12:
					reward.SpecialClearLayout(true, 50);
					break;
				case 13:
					reward.SpecialClearLayout(true, 50);
					break;
				case 14:
					reward.SpecialClearLayout(true, 50);
					break;
				case 15:
					reward.SpecialClearLayout(true, 50);
					break;
				case 16:
					reward.SpecialClearLayout(true, 50);
					break;
				case 17:
					reward.SpecialClearLayout(true, 50);
					break;
				case 18:
					reward.SpecialClearLayout(true, 50);
					break;
				case 19:
					reward.SpecialClearLayout(true, 50);
					break;
				case 20:
					s_ms_base_param getMsTmp = StorageData.m_msBaseParamDict[m_missionBase.sp_condition_volume[specialCount]];
					reward.SpecialClearLayout(true, 110 , getMsTmp.ms_mst_id, m_scrollView, OpenMessage, CloseMessage);
					reward.m_content2.transform.localPosition = reward.m_content2.transform.localPosition + new Vector3(0, -105, 0);
					setX = -75;
					setY = 80;
					break;
				default:
					reward.m_content.text = "";
					reward.m_content2.text = "";
					reward.SpecialClearLayout(true, 50);
					break;
			}
			
			// Special entries play the extra sound when their slide-in finishes.
			twCallBack = TweenPosFinished_SP;
			
			break;
		case "コンプリート報酬":
			if(StorageData.tutorialFlag < 99){
				longTimeContentLoop = m_mission_end_R.complete_reward_data.Length;
				evDatas = new byte[longTimeContentLoop];
				for(int cnt = 0; cnt < longTimeContentLoop; cnt++){
					evDatas[cnt] = 1;
				}
				targetRewardDatas = m_mission_end_R.complete_reward_data;
			}else{
				longTimeContentLoop = m_missionBase.complete_reward_data.Length;
				evDatas = m_missionBase.complete_reward_ev;
				targetRewardDatas = m_missionBase.complete_reward_data;
			}
			clearRewardDatas = m_mission_end_R.complete_reward_data;
			
			reward.m_content.text = "";
			reward.m_content2.text = "特殊クリア報酬コンプリートで獲得";
			reward.m_content2.transform.localPosition = reward.m_content.transform.localPosition;
			setX = 0;
			setY = 25;
			twCallBack = TweenPosFinished_SP;
			break;
		case "初回クリア報酬":
			if(StorageData.tutorialFlag < 99){
				longTimeContentLoop = m_mission_end_R.first_clear_reward_data.Length;
				evDatas = new byte[longTimeContentLoop];
				for(int cnt = 0; cnt < longTimeContentLoop; cnt++){
					evDatas[cnt] = 3;
				}
				targetRewardDatas = m_mission_end_R.first_clear_reward_data;
			}else{
				longTimeContentLoop = m_missionBase.first_clear_reward_data.Length;
				evDatas = m_missionBase.first_clear_reward_ev;
				targetRewardDatas = m_missionBase.first_clear_reward_data;
			}
			clearRewardDatas = m_mission_end_R.first_clear_reward_data;
			
			reward.m_content.text = "";
			reward.m_content2.text = "";
			setX = 50;
			setY = -25;
			twCallBack = TweenPosFinished_SP;
			break;
		}
		
		// 報酬分のデータを入れる.
		for(int k=0;k<longTimeContentLoop;k++){

			// On a special entry, rewards that belong to other conditions are skipped;
			// sp_reward_condition_id is indexed in step with the reward list.
			if(m_titleText[i].StartsWith("特殊クリア報酬") && m_missionBase.sp_reward_condition_id[k] != m_missionBase.sp_condition_id[specialCount]){
				continue;
			}
			
			// m_mission_end_Rのクリア報酬が取れている場合.
			bool clearDataflag = false;
			// A reward is shown only if the reply contains the same reward_id. Its common_type is
			// recorded, and rewards missing from the reply are skipped.
			if(targetRewardDatas != null && clearRewardDatas != null){
				for(int cnt = 0; cnt < clearRewardDatas.Length; cnt++){
					if(targetRewardDatas[k].reward_id == clearRewardDatas[cnt].reward_id){
						clearDataflag = true;
						m_rewardCommonTypeList.Add(clearRewardDatas[cnt].common_type);
						break;
					}
				}
			}
			
			if(!clearDataflag) continue;
			
			
			bool getReward = false;
			// reward_id "0" counts as obtained, as does an id already present in the saved reward
			// list. With no saved list nothing counts as obtained.
			if(rewardid != null){
				for(int l=0;l<rewardid.Length;l++){
					if(targetRewardDatas[k].reward_id == "0"){
						getReward = true;
						break;
					}
					if(targetRewardDatas[k].reward_id == rewardid[l]){
						getReward = true;
						break;
					}
				}
			}
			
			bool fadeIcon = false;
			bool fadeMessage = false;
			// fadeIcon is true for every reward that reaches here. fadeMessage marks rewards new
			// to the save, except reward_id "0".
			if(clearDataflag || getReward){
				fadeIcon = true;
			}
			if(clearDataflag && !getReward){
				fadeMessage = true;
			}
			
			if(targetRewardDatas[k].reward_id == "0"){
				fadeMessage = false;
			}
			
			// k is both the icon slot and the index into evDatas, so evDatas must be at least as
			// long as the reward list.
			reward.SetIcon(k, targetRewardDatas[k], evDatas[k], fadeIcon, fadeMessage, m_scrollView, setX, setY, OpenMessage, CloseMessage);
			
			// クエストクリアによる情報の加算に関して
			if(m_titleText[i].StartsWith("追加報酬") && m_mission_end_R.lucky_reward_container_type != null &&
			   m_mission_end_R.lucky_reward_container_type.Length > k && m_mission_end_R.lucky_reward_container_type[k] > 0)
			{
				// Lucky rewards that came from a container show the container sprite for that
				// container type.
				RewardIcon icon = reward.GetRewardIcon(k);
				icon.m_containerSprite.enabled = true;
				icon.SetContainer((StorageData.ContainerType)m_mission_end_R.lucky_reward_container_type[k]);
			}
			
		}

			// The first entry starts at m_rewardListStartHeight, since its index term is zero.
			// Each later one sits 20 below the previous entry's background; with start -390 and a
			// first height of 150, the second lands at -560.
			if(i == 0){
				// 初期値.
				m_listObject[i].transform.localPosition = new Vector3(defaultPositionX, (i) * (-reward.GetBGHeight()-10) + m_rewardListStartHeight, 0);				
			}else{
				Vector3 beforpos = m_listObject[i-1].transform.localPosition;
				float beforY = beforpos.y;
				m_listObject[i].transform.localPosition = new Vector3(defaultPositionX , beforY-m_beforHei-20, 0);
			}
			
			// Saved after placing, so the next entry can be stacked below this one.
			m_beforHei = reward.GetBGHeight ();
			
			// 特殊クリア報酬の連続確認.
			if(m_titleText[i].StartsWith("特殊クリア報酬")){
				
				// Moves to the next special id after each special entry; past the last run the id
				// is left as it is.
				specialTypeCount++;
				if(specialTypeCount < specialType.Count){
					specialId = specialType[specialTypeCount];
				}
			}

			// スライドさせるように入れる.
			TweenPosition tweenPos = m_listObject[i].AddComponent<TweenPosition>();
			// The slide keeps the entry's Y and moves only X, from 800 to 0.
			tweenPos.from = 				new Vector3(defaultPositionX, m_listObject[i].transform.localPosition.y, 0);
			tweenPos.to = 					new Vector3(0, m_listObject[i].transform.localPosition.y, 0);
			tweenPos.animationCurve = 		m_animeCurve;
			tweenPos.duration = 			m_rewardAnimeDuration;
			// Entries start 2 seconds apart after m_rewardAnimeStartTime; Update's wipe sounds use
			// the same delays.
			tweenPos.delay = 				2.0f*i + m_rewardAnimeStartTime;
    		// On finish the rare effect is switched on and the selected handler arms the next
    		// auto-scroll.
    		EventDelegate.Set(tweenPos.onFinished, ()=>{
					reward.setRareEffectToFlag();
					twCallBack();
				});
			// Created disabled; RestartAutoScroll enables all tweens at once and the delays
			// stagger them.
			tweenPos.enabled = 				false;
			
			m_tweenPositionList.Add(tweenPos);
			
			m_rewardList.Add(reward);

			// リストの一番最後の場合の処理.
			if(i == m_listCount - 1){
				// okボタンをスライドさせて終了.
				Vector3 buttonPos = m_okButton.transform.localPosition;
				
				// After the last entry the OK button slides in one second after that entry's
				// delay.
				TweenPosition tweenPos2 = m_okButton.AddComponent<TweenPosition>();
				tweenPos2.from = 				buttonPos;
				tweenPos2.to = 					new Vector3(0.0f, buttonPos.y, buttonPos.z);
				tweenPos2.animationCurve = 		m_animeCurve;
				tweenPos2.duration = 			m_rewardAnimeDuration;
				tweenPos2.delay = 				tweenPos.delay+1.0f;
				
				EventDelegate.Set(tweenPos2.onFinished, TweenPosFinished);
				
				tweenPos2.enabled = 			false;
				
				m_tweenPositionList.Add(tweenPos2);
			}
		}
		// With no entries at all, only the OK button slides in and the tween list is replaced.
		if(m_listCount <= 0)
		{
			// okボタンをスライドさせて終了.
			TweenPosition tweenPos = m_okButton.AddComponent<TweenPosition>();
			Vector3 pos = m_okButton.transform.localPosition;
			tweenPos.from = 				pos;
			tweenPos.to = 					new Vector3(0.0f, pos.y, pos.z);
			tweenPos.animationCurve = 		m_animeCurve;
			tweenPos.duration = 			m_rewardAnimeDuration;
			tweenPos.delay = 				0.0f;
			
			EventDelegate.Set(tweenPos.onFinished, TweenPosFinished);
			
			tweenPos.enabled = 				false;
			
			m_tweenPositionList = new List<TweenPosition>();
			m_tweenPositionList.Add(tweenPos);
		}
		// One wipe-sound flag per tween, reset with the sound timer.
		m_playTWStartSE = new bool[m_tweenPositionList.Count];
		for(int i = 0; i < m_playTWStartSE.Length; i++)
		{
			m_playTWStartSE[i] = true;
		}
		m_seStartTimer = 0.0f;
	}
	

	/// <summary>
	/// 資金と経験値の加算の処理.
	/// </summary>
	private void SetExpAndGold(){

		// In the tutorial the mission definition is replaced by an empty one with zero clear
		// experience.
		if(StorageData.tutorialFlag < 99){
			m_missionBase = new s_mission_base_param();
			m_missionBase.clear_ms_exp = 0;
			m_missionBase.clear_pilot_exp = 0;
		}

		// m_mission_end_Rにはm_missionBaseの値が格納されている
		// 獲得資金.
		int getGold = m_mission_end_R.gold;

		// 獲得経験値.
		int getExp = m_mission_end_R.exp;

		// ボーナス値の追加部分.
		int getGoldBonus = 0;
		int getExpBonus = 0;
		// ms, pilot追加.
		int getMsExp = m_mission_end_R.get_ms_exp;
		int getPilotExp = m_mission_end_R.get_pilot_exp;
		int getMsExpBonus = 0;
		int getPilotExpBonus = 0;
		
		// リザルト取得.
		float getGoldBoardBonusPro = 0.0f;
		float getExpBoardBonusPro = 0.0f;
		// ms, pilot取得.
		float getMsProBonus = 0.0f;
		float getPilotProBonus = 0.0f;

		// クリアしていないが時の対応.
		if(StorageData.m_missionResultInfo == null || StorageData.m_missionResultInfo.clear == 0){
			// A loss, or a missing result info, gives units and pilots no experience; fund and
			// player experience are still counted.
			getMsExp = 0;
			getPilotExp = 0;
		}

		// 戦闘配備ボーナス処理.
		if(m_sortieItemId > 0){
			// The sortie item's effects turn into multipliers: volume v adds (v + 100) * 0.01, so
			// v = 50 gives 1.5.
			s_item_base_param itemInfo = StorageData.m_itemBaseParamDict[ m_sortieItemId ];

			for(int i=0; i<itemInfo.item_effect_type.Length; i++){
				if(itemInfo.item_effect_type[i] == (byte)TbDefine.EffectTyp.REWARD_MONEY_UP){
					// 資金ボーナス.
					getGoldBoardBonusPro += (itemInfo.item_effect_volume[i] + 100) * 0.01f;
				}
				if(itemInfo.item_effect_type[i] == (byte)TbDefine.EffectTyp.REWARD_EXP_UP){
					// 経験値ボーナス.
					getExpBoardBonusPro += (itemInfo.item_effect_volume[i] + 100) * 0.01f;
				}
			}
			
			if(getGoldBoardBonusPro > 0){
				// 資金の表現方法のセレクタ.
				int getGoldOriginal = getGold;
				
				// The reply's total includes the bonus, so the base is recovered by division. 300
				// gold at 1.5 gives a base of 200, a bonus of 100 and the text "200(100)G".
				getGoldOriginal = (int)(getGold / getGoldBoardBonusPro);
				getGoldBonus = getGold - getGoldOriginal;
				// 資金のテキスト.
				m_fundBdResult = getGoldOriginal + "("+getGoldBonus+")G";
			}
			
			if(getExpBoardBonusPro > 0){
				// 経験値のセレクタ.
				int getExpOriginal = getExp;
				
				// Same split for experience; truncation puts any remainder into the bonus.
				getExpOriginal = (int)(getExp / getExpBoardBonusPro);
				getExpBonus = getExp - getExpOriginal;
				// 経験値のテキスト.
				m_expBdResult = getExpOriginal + "("+getExpBonus+")EXP";
			}
		}
		
		// 戦闘配備ボーナスの部分.
		m_resultExpAndGold.SetIncLabel(getGoldBoardBonusPro, getExpBoardBonusPro, getMsProBonus, getPilotProBonus);

		// The count-up is only configured here. Update calls CountUpStart after the screen
		// scroll-in.
		m_resultExpAndGold.CountUpSetting(getGold, getGoldBonus, getExp, getExpBonus, getMsExp, getMsExpBonus, getPilotExp, getPilotExpBonus);
		m_resultExpAndGold.CountFinishedAfterWaitTime = m_countFinishedAfterWaitTime;
	}
	
	/// <summary>
	/// MissionResultUI初期化
	/// </summary>
	private void SetTeamExpStatus()
	{
		// Creates one unit icon and one pilot icon per slot, then fills them from the sortie start
		// info and the reply's per-slot diffs.
		StorageData.MissionStartInfo msmDate = StorageData.m_missionStartInfo;

		for( int i=0; i < 3; ++i )
		{
			// Icons are parented under the slot roots with identity transforms.
			m_unitIcons[i] = ( Instantiate( m_missionResultUnitCharaIconPrefab ) as GameObject ).GetComponent<MissionResultUnitCharaIcon>();
			m_unitIcons[i].transform.parent = m_unitIconRoot[i];
			m_unitIcons[i].transform.localPosition = Vector3.zero;
			m_unitIcons[i].transform.localRotation = Quaternion.identity;
			m_unitIcons[i].transform.localScale = Vector3.one;

			m_charaIcons[i] = ( Instantiate( m_missionResultUnitCharaIconPrefab ) as GameObject ).GetComponent<MissionResultUnitCharaIcon>();
			m_charaIcons[i].transform.parent = m_charaIconRoot[i];
			m_charaIcons[i].transform.localPosition = Vector3.zero;
			m_charaIcons[i].transform.localRotation = Quaternion.identity;
			m_charaIcons[i].transform.localScale = Vector3.one;
		}

		// ms
		for( int i=0; i < 3; ++i )
		{
			// Empty unit slots get cleared icons that are hidden.
			if( string.IsNullOrEmpty( msmDate.ms_list[ i ].user_ms_id ) == true )
			{
				m_unitIcons[i].SetUnitStatus( null, null, 0, 0, 0, null, 0, false );
				m_charaIcons[i].SetCharaStatus( null, null, 0, 0, 0, null, 0, false );
				m_unitIcons[i].IconDisp(false);
				m_charaIcons[i].IconDisp(false);
			}
			else
			{
				// In multiplayer, slots of other users are flagged, so the icons can treat them
				// differently.
				bool isOthersMS = false;
				if(StorageData.m_missionResultInfo.multiplay_info != null && StorageData.m_missionResultInfo.multiplay_info.player != null)
				{
					isOthersMS = (StorageData.m_missionResultInfo.multiplay_info.player[i].user_id != StorageData.MyUserId);
				}
				float add_Y = 0;
				// The third slot gets a Y offset of -30, passed to both icons.
				if(i == 2)
					add_Y = -30f;
				m_unitIcons[i].SetUnitStatus( StorageData.m_msBaseParamDict[ msmDate.ms_list[ i ].ms_mst_id ], msmDate.ms_list[ i ], m_mission_end_R.ms_diff_exp[i], m_mission_end_R.ms_diff_level[i], m_mission_end_R.ms_diff_level_cap[i], m_scrollView, add_Y, isOthersMS);

				// A slot without a user pilot id passes a null pilot definition.
				s_pilot_base_param pilotBase = null;
				if( string.IsNullOrEmpty( msmDate.pilot_list[ i ].user_pilot_id ) != true )
				{
					pilotBase = StorageData.m_pilotBaseParamDict[ msmDate.pilot_list[ i ].pilot_mst_id ];
				}
				m_charaIcons[i].SetCharaStatus( pilotBase, msmDate.pilot_list[ i ], m_mission_end_R.pilot_diff_exp[i], m_mission_end_R.pilot_diff_level[i], m_mission_end_R.pilot_diff_level_cap[i], m_scrollView, add_Y, isOthersMS);
			}
		}
	}

	private void StartExpCount()
	{
		// Does nothing after a forced finish, so skipping before the count starts also suppresses
		// it.
		if( m_isForceFinisedExpCount == true )	return ;

		for( int i=0; i < 3; ++i )
		{
			m_unitIcons[i].StartExpCount();
			m_charaIcons[i].StartExpCount();
		}
	}

	private void ForceFinishExpCount()
	{
		// Sets the flag first, so a later StartExpCount does nothing even if the icons do not
		// exist yet.
		m_isForceFinisedExpCount = true;

		if( m_unitIcons == null || m_charaIcons == null )	return ;

		for( int i=0; i < 3; ++i )
		{
			if( m_unitIcons[i] == null )	continue ;
			m_unitIcons[i].ForceFinesh();

			if( m_charaIcons[i] == null )	continue ;
			m_charaIcons[i].ForceFinesh();
		}
	}
	/// <summary>
	/// ドラッグ開始時
	/// </summary>
	private void ScrollViewDragStart()
	{
		// Remembers the scroll position when a message bubble opens; ScrollViewDragUpdate compares
		// against it.
		m_isDragging = true;
		m_dragStartPos = m_scrollView.transform.localPosition;
	}

	/// <summary>
	/// ドラッグ終了時
	/// </summary>
	private void ScrollViewDragEnd()
	{
		m_isDragging = false;

	}

	/// <summary>
	/// スクロールビューのドラッグ中呼ばれる
	/// </summary>
	private void ScrollViewDragUpdate()
	{
		// Moving the scroll view more than 1 unit from where the bubble opened hides the bubble.
		if( Vector3.Distance( m_dragStartPos, m_scrollView.transform.localPosition ) > 1.0f )
		{
			m_hukidashiObject.SetActive(false);
		}
	}

	/// <summary>
	/// ふきだしをアクティブにし、内容と位置をセット
	/// </summary>
	/// <param name="icon_object">Icon game object.</param>
	private void OpenMessage( GameObject icon_object )
	{
		// Places the bubble 100 units above the icon in the bubble parent's local space, nudges it
		// 20 left or 35 right as the icon asks, and copies the icon's message text.
		RewardIcon icon = icon_object.GetComponent<RewardIcon>();
		m_hukidashiObject.SetActive(true);
		m_hukidashiObject.transform.localPosition =  m_hukidashiObject.transform.parent.InverseTransformPoint( icon_object.transform.position ) + Vector3.up * 100;
		if( icon.IsAdjustMessageLeft == true )	m_hukidashiObject.transform.localPosition += new Vector3( -20, 0, 0 );
        if (icon.IsAdjustMessageRight == true) m_hukidashiObject.transform.localPosition += new Vector3(35, 0, 0);
		m_hukidashiLabel.text = icon.m_messageLabel.text;

		// Starts drag tracking, so scrolling away hides the bubble.
		ScrollViewDragStart();
	}

	/// <summary>
	/// ふきだしを非表示にする
	/// </summary>
	/// <param name="icon_object">Icon game object.</param>
	private void CloseMessage( GameObject icon_object )
	{
		// Hiding also stops drag tracking.
		m_hukidashiObject.SetActive(false);

		ScrollViewDragEnd();
	}

	/// <summary>
	/// 自動スクロール.
	/// </summary>
	public void AutoScroll(){

		// Each finished slide-in advances the centre index. With 3 entries: 1 and 2 centre those
		// entries, 3 enables the OK back key, and 4 (the OK button's slide) unlocks scrolling and
		// shows the border objects.
		m_listCenterNum++;
		
		if( m_listCenterNum < m_listCount ){
			m_centerOnChild.CenterOn(m_listObject[m_listCenterNum].transform);
		}else if(m_listCenterNum == m_listCount){
			m_okButtonBackKey.enabled = true;
		}else if(m_listCenterNum > m_listCount){
			m_centerOnChild.enabled = false;
			m_scrollLock.SetActive(false);
			
			if(m_resultExpAndGold.m_fund.activeSelf){
				m_fundBdObject.SetActive(true);
			}
			if(m_resultExpAndGold.m_exp.activeSelf){
				m_expBdObject.SetActive(true);
			}
		}
	}


	/// <summary>
	/// スクロールをスキップする処理.
	/// </summary>
	public void ScrollSkip(){
		// Returns at once if the back key is already on, which happens after a previous skip or
		// after AutoScroll reached the end.
		if(m_okButtonBackKey.enabled)
		{ // bug#1701-(iPhone4)-1の修正：オートスクロール完了後のタップでダメージが入らないように対応.
			return;
		}
		// Marks the skip as done before anything else, so calls on later frames return above.
		m_okButtonBackKey.enabled = true;
		
		int cnt = 0;
		// Clears pending wipe sounds, so snapped entries stay silent.
		for(cnt = 0; cnt < m_playTWStartSE.Length; cnt++)
		{
			m_playTWStartSE[cnt] = false;
		}
		// If the OK button has already arrived, nothing else needs finishing.
		if(m_okButton.transform.localPosition == m_okButton.GetComponent<TweenPosition>().to) {
			return;
		}

		// Finishes both count-ups and jumps every tween to its end position, so the list looks as
		// if the auto-scroll had completed.
		m_resultExpAndGold.ForceFinish();
		ForceFinishExpCount();

		foreach( TweenPosition tp in m_tweenPositionList )
		{
			tp.enabled = false;
			tp.gameObject.transform.localPosition = tp.to;
		}
		

		if(m_rewardList != null){
			for(int m = 0; m < m_rewardList.Count; m++){
				m_rewardList[m].setRareEffectToFlag();
			}
		}

		m_currentautoScroll = 0;
		m_autoScrollStart = false;
		// Setting the centre index to m_listCount puts AutoScroll in its finished state.
		m_listCenterNum = m_listCount;
		m_centerOnChild.enabled = false;
		m_scrollLock.SetActive(false);
		
		if(m_resultExpAndGold.m_fund.activeSelf){
			m_fundBdObject.SetActive(true);
		}
		if(m_resultExpAndGold.m_exp.activeSelf){
			m_expBdObject.SetActive(true);
		}

		// Centres on the last entry.
		if(m_listObject != null && m_listObject.Length > 0){
			m_centerOnChild.CenterOn(m_listObject[m_listObject.Length-1].transform);
		}
	}


	/// <summary>
	/// Opens the level up window.
	/// </summary>
	private void OpenLevelUpWindow(){

		// マックススキップしたときの対応.
		m_levelupTweenScale.enabled = true;
		// Shows the previous values from StorageData and the new ones from info_data, then writes
		// the new values into StorageData; the labels must be filled before that write.
		m_levelupTweenPosition.enabled = true;
		CriSoundManager.PlayCommonSe("SE_SYS_LEVEL_UP_PLAYER");

		// before labels.
		m_levelUpBeforeLvLabel.text = "Lv."+StorageData.m_userData.player_data[0].user_level;
		m_levelUpBeforeCostLabel.text = ""+StorageData.m_userData.player_data[0].party_cost_max;
		m_levelUpBeforeFriendLabel.text = ""+StorageData.m_userData.player_data[0].friend_max_num;
		m_levelUpBeforeUnitLabel.text = ""+StorageData.m_userData.player_data[0].ms_max_num;
		m_levelUpBeforePilotLabel.text = ""+StorageData.m_userData.player_data[0].pilot_max_num;
		m_levelUpBeforePartLabel.text = ""+StorageData.m_userData.player_data[0].part_max_num;
		// after labels.
		m_levelUpAfterLvLabel.text = "Lv."+m_mission_end_R.info_data[0].user_level;
		m_levelUpAfterCostLabel.text = ""+m_mission_end_R.info_data[0].party_cost_max;
		m_levelUpAfterFriendLabel.text = ""+m_mission_end_R.info_data[0].friend_max_num;
		m_levelUpAfterUnitLabel.text = ""+m_mission_end_R.info_data[0].ms_max_num;
		m_levelUpAfterPilotLabel.text = ""+m_mission_end_R.info_data[0].pilot_max_num;
		m_levelUpAfterPartLabel.text = ""+m_mission_end_R.info_data[0].part_max_num;

		// A stat that increased has both of its labels turned yellow.
		if(StorageData.m_userData.player_data[0].party_cost_max < m_mission_end_R.info_data[0].party_cost_max){
			m_levelUpBeforeCostLabel.color = Color.yellow;
			m_levelUpAfterCostLabel.color = Color.yellow;
		}
		if(StorageData.m_userData.player_data[0].friend_max_num < m_mission_end_R.info_data[0].friend_max_num){
			m_levelUpBeforeFriendLabel.color = Color.yellow;
			m_levelUpAfterFriendLabel.color = Color.yellow;
		}
		if(StorageData.m_userData.player_data[0].ms_max_num < m_mission_end_R.info_data[0].ms_max_num){
			m_levelUpBeforeUnitLabel.color = Color.yellow;
			m_levelUpAfterUnitLabel.color = Color.yellow;
		}
		if(StorageData.m_userData.player_data[0].pilot_max_num < m_mission_end_R.info_data[0].pilot_max_num){
			m_levelUpBeforePilotLabel.color = Color.yellow;
			m_levelUpAfterPilotLabel.color = Color.yellow;
		}
		if(StorageData.m_userData.player_data[0].part_max_num < m_mission_end_R.info_data[0].part_max_num){
			m_levelUpBeforePartLabel.color = Color.yellow;
			m_levelUpAfterPartLabel.color = Color.yellow;
		}

		// 更新処理開始.
		StorageData.m_userData.player_data[0].user_level = m_mission_end_R.info_data[0].user_level;
		// Copies level, experience bounds and gold from the reply into the cached user data.
		StorageData.m_userData.player_data[0].user_level_next_exp = m_mission_end_R.info_data[0].user_level_next_exp;
		StorageData.m_userData.player_data[0].user_level_prev_exp = m_mission_end_R.info_data[0].user_level_prev_exp;
		StorageData.m_userData.player_data[0].user_level_current_exp = m_mission_end_R.info_data[0].user_level_current_exp;
		StorageData.m_userData.player_data[0].gold = m_mission_end_R.info_data[0].gold;

		// Clears the count-up callback and waits for a full tap through m_task.
		m_resultExpAndGold.FinishedCB = null;
		m_task = TapScreen;
	}

	private void TapScreen(){

		// Taps are ignored while a hint is shown or before the count-up setup has run.
		if(HintMessage.Ref.IsHintMessage || !m_isSetCount)
		{
			return;
		}
		// A press and a release are both needed, so a release left over from an earlier press does
		// not close the window.
		if(Input.GetMouseButtonDown( 0 ))
		{
			m_isTapScreen = true;
		}
		if(Input.GetMouseButtonUp( 0 ) && m_isTapScreen ){
			m_isTapScreen = false;
			CloseLevelUpWindow();
			m_task = null;
		}
	}

	/// <summary>
	/// Closes the level up window.
	/// </summary>
	public void CloseLevelUpWindow(){
		// Collapses the window to zero height and slides it to x = -1000. Both finish handlers are
		// one-shot, so they do not fire again if the tweens are reused.
		CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");

		m_levelupTweenScale.from = new Vector3(1.0f, 1.0f, 1.0f);
		m_levelupTweenScale.to = new Vector3(1.0f, 0.0f, 1.0f);
		m_levelupTweenScale.ResetToBeginning();
		m_levelupTweenScale.enabled = true;
		// The auto-scroll starts again once the window has collapsed.
		EventDelegate.Set(m_levelupTweenScale.onFinished, RestartAutoScroll);
		m_levelupTweenScale.onFinished[0].oneShot = true;

		m_levelupTweenPosition.from = new Vector3(0.0f, 0.0f, 0.0f);
		m_levelupTweenPosition.to = new Vector3(-1000.0f, 0.0f, 0.0f);
		m_levelupTweenPosition.ResetToBeginning();
		m_levelupTweenPosition.enabled = true;
		// After the slide the panel is parked at x = +1000 and the level-up lock in Update is
		// released.
		EventDelegate.Set(m_levelupTweenPosition.onFinished, () => {
			m_levelupTweenPosition.transform.localPosition = new Vector3(1000.0f, 0.0f, 0.0f);
			m_isEnableLevelUpWindow = false;
			});
		m_levelupTweenPosition.onFinished[0].oneShot = true;
	}

	/// <summary>
	/// もう一度、Autoscrollをスタートさせる.
	/// </summary>
	private void RestartAutoScroll(){

		// Centres back on the first entry and enables all slide-in tweens. Their delays then
		// stagger the entries.
		if(m_listObject != null && m_listObject.Length > 0){
			m_centerOnChild.CenterOn(m_listObject[0].transform);
		}

		// Copies the same user fields as OpenLevelUpWindow, so the cached user data is updated on
		// both paths.
		StorageData.m_userData.player_data[0].user_level = m_mission_end_R.info_data[0].user_level;
		StorageData.m_userData.player_data[0].user_level_next_exp = m_mission_end_R.info_data[0].user_level_next_exp;
		StorageData.m_userData.player_data[0].user_level_prev_exp = m_mission_end_R.info_data[0].user_level_prev_exp;
		StorageData.m_userData.player_data[0].user_level_current_exp = m_mission_end_R.info_data[0].user_level_current_exp;
		StorageData.m_userData.player_data[0].gold = m_mission_end_R.info_data[0].gold;

		// If the OK button has already arrived (after a skip), the tweens are not switched on
		// again.
		if(m_okButton.transform.localPosition == m_okButton.GetComponent<TweenPosition>().to) {
			return;
		}
		foreach( TweenPosition tp in m_tweenPositionList )
		{
			tp.enabled = true;
		}
	}
	
	private void StopAutoScroll()
	{
		foreach( TweenPosition tp in m_tweenPositionList )
		{
			tp.enabled = false;
		}
	}

	/// <summary>
	/// ボーダーライン 資金 OpenAnimation.
	/// </summary>
	public void OpenFundBd(){
	}

	/// <summary>
	/// ボーダーライン 資金 CloseAnimation.
	/// </summary>
	public void CloseFundBd(){
	}

	/// <summary>
	/// ボーダーライン 経験値 OpenAnimation.
	/// </summary>
	public void OpenExpBd(){
	}

	/// <summary>
	/// ボーダーライン 経験値 CloseAnimation.
	/// </summary>
	public void CloseExpBd(){
	}


	/// <summary>
	/// クエスト成功後のsもcをアップデート.
	/// </summary>
	private void ConnectMissionSaveData(){
		// Reloads the mission state. The first callback marks the quest as updated and lets Update
		// build the list; the second starts the version checks and lets Update set up the
		// count-up.
		EventDelegate.Callback NextCB = null;
		EventDelegate.Callback ErrorCB = null;
		
		// m_questUpdate makes GotoQuestSelect open the chronicle story view.
		NextCB = ()=>{
			m_questUpdate = true;
			
			// 受取完了後.
			m_resultPlay = false;
		};
		
		// Same second callback as in MissionResultSetup's forced path.
		ErrorCB = ()=>{
			
			// クエスト更新のチェック.
			StorageData.ConnectLoadEffectivenessData(null, ConnectAppVersionCheck);
			
			// 全ての情報の読み込みが正常に終わっているかのチェック.
			m_isSetCount = false;
			
		};
		
		// クエスト進捗保存.
		StorageData.ConnectLoadMissionState(NextCB, ErrorCB);
		
		// Suppresses the short loading icon for this background request.
		GssSiteServer.DisableDispShortLoadingIcon();
	}

	/// <summary>
	/// Resource version check first, then the master data version check in its callback.
	/// </summary>
	private void ConnectAppVersionCheck(){
		// アプリバージョンのチェック.
		ConnectResouceVersionCheck();
	}
	
	
	private void ConnectResouceVersionCheck()
	{			
		// The data version check starts only after ResVersionCheck's callback.
		GssSiteServer.DisableDispShortLoadingIcon();
		
		GssSiteServer.ResVersionCheck(()=>{
			ConnectDataVersionCheck();
		});
	}
	
	private void ConnectDataVersionCheck()
	{
	    GssSiteSystem.GameConnectProt.data_version_check_Q req = new GssSiteSystem.GameConnectProt.data_version_check_Q();
	    // Sends the locally stored master data version; a non-zero version_flag in the reply asks
	    // for a data download.
	    req.current_version = StorageData.saveData.m_appData.m_masterDataVersion;
	    GssSiteServer.DisableDispShortLoadingIcon();
	    GssSiteServer.Connect<data_version_check_R>(req, MasterDataVersionCheckResponse);
	}
	
	private void MasterDataVersionCheckResponse(GssSiteSystem.GameConnect.GssProtocolBase cR){
		// An error leaves m_isNeedDataDownload unchanged.
		if(cR._error == GssSiteSystem.GameConnectError.NONE) {
			data_version_check_R res = (data_version_check_R)cR;
			
			// データダウンロード.
			if(res.version_flag != 0)
			{
				m_isNeedDataDownload = true;
			}
		}
		// Set whether or not the reply had an error, so CheckVersionUp can continue.
		m_isFinishedConnecting = true;
	}


	private void CBwv_VersionUpInfo()
	{
		// Hands the app version update over to Title.VersionUpInfo.
		Title.VersionUpInfo ();
	}
	
	private void WebviewDispOn(string url)
	{
		if ( !string.IsNullOrEmpty(url)) 
		{
			DispLog.D ("Webview URL= <" + url + ">");
			if(UIWebViewScript.IsDisp == false) 
			{
				UIWebViewScript.OpenWebView(url, true);
			}
		}
	}

	/// <summary>
	/// フレンドの場合のダイアログを出す処理
	/// </summary>
	private void OpenFriendDialog()
	{
		// Fills the friend dialog from the rental unit. Without a usable pilot the thumbnail id
		// 100000 is shown and attack and cost are the unit's own; with a pilot, PilotAtk and the
		// pilot cost are added.
		m_friendDialogBackKey.enabled = true;
		int msID = StorageData.m_rentalUnitInfo.m_unitStatus.m_baseParam.ms_mst_id;
		m_friendUnitTexture.StartLoadMsmThumbnail(msID);

		if(StorageData.m_rentalUnitInfo.m_pilotStatus == null || StorageData.m_rentalUnitInfo.m_pilotStatus.m_baseParam.pilot_mst_id < 1)
		{
			m_friendPilotTexture.StartLoadPilotThumbnail(100000, null);
			m_friendAtkLabel.text = StorageData.m_rentalUnitInfo.m_unitStatus.m_atk.ToString();
			m_friendCostLabel.text = StorageData.m_rentalUnitInfo.m_unitStatus.m_baseParam.cost.ToString();
		}
		else
		{
			int pilotID = StorageData.m_rentalUnitInfo.m_pilotStatus.m_baseParam.pilot_mst_id;
			m_friendPilotTexture.StartLoadPilotThumbnail(pilotID, null);
			m_friendAtkLabel.text = (StorageData.m_rentalUnitInfo.m_unitStatus.m_atk + PilotAtk(StorageData.m_rentalUnitInfo.m_unitStatus.m_baseParam.battle_type, StorageData.m_rentalUnitInfo.m_pilotStatus.m_saveData.level, pilotID)).ToString();
			m_friendCostLabel.text = (StorageData.m_rentalUnitInfo.m_unitStatus.m_baseParam.cost + StorageData.m_rentalUnitInfo.m_pilotStatus.m_baseParam.cost).ToString();
		}
		
		m_friendNameLabel.text = StorageData.m_rentalUnitInfo.m_rentalUserInfo.nickname;
		// HP is shown as the unit's HP over itself.
		m_friendHpLabel.text = StorageData.m_rentalUnitInfo.m_unitStatus.m_hp+"/"+StorageData.m_rentalUnitInfo.m_unitStatus.m_hp;
		m_friendDefLabel.text = StorageData.m_rentalUnitInfo.m_unitStatus.m_def.ToString();
		// Points come from the reply's per-user friend point lists; 0 when the lender is not
		// listed.
		int point = GetFriendPoint(StorageData.m_rentalUnitInfo.m_rentalUserInfo.user_id);
		m_friendDialogLabel.text = LanguageManager.Format("ユニットレンタルによって フレンドポイントを{0}pt獲得しました！", point);
		m_friendDialogTweenScale.from = new Vector3(0.0f, 0.0f, 1.0f);
		m_friendDialogTweenScale.to = new Vector3(1.0f, 1.0f, 1.0f);
		m_friendDialogTweenScale.ResetToBeginning();
		m_friendDialogTweenScale.enabled = true;
		m_mask.localScale = Vector3.one;
		// Set here so the next OnSkip goes past this dialog.
		m_isRecievedFriendPoint = true;
	}
	
	/// <summary>
	/// フレンドの場合の場合の処理.
	/// </summary>
	public void FriendDialogOkButtonCB()
	{
		// Closes the dialog with a one-shot scale-down that continues with CheckVersionUp, and
		// hides the mask.
		m_friendDialogBackKey.enabled = false;
		EventDelegate.Set(m_friendDialogTweenScale.onFinished, CheckVersionUp);
		m_friendDialogTweenScale.onFinished[0].oneShot = true;
		m_friendDialogTweenScale.from = new Vector3(1.0f, 1.0f, 1.0f);
		m_friendDialogTweenScale.to = new Vector3(0.0f, 0.0f, 1.0f);
		m_friendDialogTweenScale.ResetToBeginning(); 
		m_friendDialogTweenScale.enabled = true;
		m_mask.localScale = new Vector3(0.0f, 0.0f, 1.0f);
	}
	
	/// <summary>
	/// ゲストの場合の場合のダイアログを出す処理
	/// </summary>
	private void OpenGuestDialog()
	{
		// Fills the guest dialog like OpenFriendDialog, then asks the server for the player's own
		// public data to see whether the friend list is full. The dialog opens in
		// GetUserInfoResponse.
		m_guestDialogBackKey.enabled = true;
		int msID = StorageData.m_rentalUnitInfo.m_unitStatus.m_baseParam.ms_mst_id;
		m_guestUnitTexture.StartLoadMsmThumbnail(msID);

		if(StorageData.m_rentalUnitInfo.m_pilotStatus == null || StorageData.m_rentalUnitInfo.m_pilotStatus.m_baseParam.pilot_mst_id < 1)
		{
			m_guestPilotTexture.StartLoadPilotThumbnail(100000, null);
			m_guestAtkLabel.text = StorageData.m_rentalUnitInfo.m_unitStatus.m_atk.ToString();
			m_guestCostLabel.text = StorageData.m_rentalUnitInfo.m_unitStatus.m_baseParam.cost.ToString();
		}
		else
		{
			int pilotID = StorageData.m_rentalUnitInfo.m_pilotStatus.m_baseParam.pilot_mst_id;
			m_guestPilotTexture.StartLoadPilotThumbnail(pilotID, null);
			m_guestAtkLabel.text = (StorageData.m_rentalUnitInfo.m_unitStatus.m_atk + PilotAtk(StorageData.m_rentalUnitInfo.m_unitStatus.m_baseParam.battle_type, StorageData.m_rentalUnitInfo.m_pilotStatus.m_saveData.level, pilotID)).ToString();
			m_guestCostLabel.text = (StorageData.m_rentalUnitInfo.m_unitStatus.m_baseParam.cost + StorageData.m_rentalUnitInfo.m_pilotStatus.m_baseParam.cost).ToString();
		}
		
		m_guestNameLabel.text = StorageData.m_rentalUnitInfo.m_rentalUserInfo.nickname;
		m_guestHpLabel.text = StorageData.m_rentalUnitInfo.m_unitStatus.m_hp+"/"+StorageData.m_rentalUnitInfo.m_unitStatus.m_hp;
		m_guestDefLabel.text = StorageData.m_rentalUnitInfo.m_unitStatus.m_def.ToString();
		m_mask.localScale = Vector3.one;

		// 現在人がいっぱいじゃないかの検索.
		get_user_public_Q req = new get_user_public_Q ();
		// One user id is requested: the player's own.
		req.num = 1;
		req.user_id = new int[] { StorageData.MyUserId };
		req.friend_id_num = 0;
		req.friend_id = new string[] { "" };
		GssSiteServer.Connect<get_user_public_R> (req, GetUserInfoResponse);
	}
	/// <summary>
	/// An error response opens nothing. A missing user opens a message whose OK runs the cancel
	/// handler. Otherwise the dialog opens and m_isRecievedFriendPoint is set.
	/// </summary>
	private void GetUserInfoResponse(GssSiteSystem.GameConnect.GssProtocolBase cR) {
		if (cR._error == GssSiteSystem.GameConnectError.NONE) {
			get_user_public_R res = (get_user_public_R)cR;
			if (res.num == 0) {
				// ユーザー情報が見つからない.
				CommonMessageDialogScript.Ref.OpenDialog("ユーザーが見つかりませんでした", "OK", true, GuestDialogCancelButtonCB);
			}
			else {
				s_user_public param = res.user_public_array [0];
				int point = GetFriendPoint(StorageData.m_rentalUnitInfo.m_rentalUserInfo.user_id);
				m_guestDialogLabel.text = LanguageManager.Format("ユニットレンタルによって フレンドポイントを{0}pt獲得しました！", point);

				// フレンドがいっぱいだったらok押せなくする.
				if (param.friend_num >= param.friend_max_num) {
					// With a full friend list the OK button is hidden, the back key is centred and
					// its sprite is changed, so only closing is offered.
					m_guestOkButtonObject.SetActive (false);
					Vector3 pos = m_guestDialogBackKey.transform.localPosition;
					m_guestDialogBackKey.transform.localPosition = new Vector3(0, pos.y, pos.z);

					m_guestDialogBackKey.GetComponentInChildren<UISprite>().spriteName = "ui_multi_btn01";
				}
				else
				{
					m_guestDialogLabel.text += "\n" + LanguageManager.Format("このゲストにフレンド申請を行いますか？");
				}
				m_guestDialogTweenScale.from = new Vector3 (0.0f, 0.0f, 1.0f);
				m_guestDialogTweenScale.to = new Vector3 (1.0f, 1.0f, 1.0f);
				m_guestDialogTweenScale.ResetToBeginning ();
				m_guestDialogTweenScale.enabled = true;
				// Set only after the dialog opens, so a failed lookup lets a later OnSkip try the
				// guest dialog again.
				m_isRecievedFriendPoint = true;
			}
		}
	}

	
	/// <summary>
	/// ゲストの場合の場合の処理.
	/// </summary>
	public void GuestDialogOkButtonCB()
	{
		/* ゲストにフレンド申し込み*/
		friend_offer_Q req = new friend_offer_Q();

		// Sends a friend offer to the lender with invite_flag 0; ResponseRequestFirend closes the
		// dialog.
		req.friend_id       = StorageData.m_rentalUnitInfo.m_rentalUserInfo.user_id;
		req.invite_flag     = 0;

		GssSiteServer.ConnectWithTicket<friend_offer_R>(req, ResponseRequestFirend);
		
		m_friendDialogBackKey.enabled = false;
	}

	public void GuestDialogCancelButtonCB()
	{
		m_friendDialogBackKey.enabled = false;
		// Closes the guest dialog with a one-shot scale-down that continues with CheckVersionUp.
		EventDelegate.Set(m_guestDialogTweenScale.onFinished, CheckVersionUp);
		m_guestDialogTweenScale.onFinished[0].oneShot = true;
		m_guestDialogTweenScale.from = new Vector3(1.0f, 1.0f, 1.0f);
		m_guestDialogTweenScale.to = new Vector3(0.0f, 0.0f, 1.0f);
		m_guestDialogTweenScale.ResetToBeginning(); 
		m_guestDialogTweenScale.enabled = true;
		m_mask.localScale = new Vector3(0.0f, 0.0f, 1.0f);
	}
	
	/// <summary>
	/// フレンド申し込みレスポンス.
	/// </summary>
	/// <param name="cR">C.</param>
	private void ResponseRequestFirend( GssSiteSystem.GameConnect.GssProtocolBase cR ){
		// Whatever the reply, the dialog scales down and then shows the request-sent message,
		// whose OK continues with CheckVersionUp.
		EventDelegate.Set(m_guestDialogTweenScale.onFinished, OpenFriendRequestSuccessDialog);
		m_guestDialogTweenScale.onFinished[0].oneShot = true;
		m_guestDialogTweenScale.from = new Vector3(1.0f, 1.0f, 1.0f);
		m_guestDialogTweenScale.to = new Vector3(0.0f, 0.0f, 1.0f);
		m_guestDialogTweenScale.ResetToBeginning(); 
		m_guestDialogTweenScale.enabled = true;
		m_mask.localScale = new Vector3(0.0f, 0.0f, 1.0f);
	}


	/// <summary>
	/// フレンド申請に成功したメッセージを表示.
	/// </summary>
	private void OpenFriendRequestSuccessDialog()
	{
		CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
		setting.SetMessage("フレンド申請を行いました！\n相手が申請を許可することで\nフレンドになります");
		// The OK button continues the post-result chain.
		setting.SetButton("OK", CommonMessageDialogScript.DialogSetting.ButtonColor.Red, CheckVersionUp);
		CommonMessageDialogScript.Ref.OpenDialog(setting);
	}

	/// <summary>
	/// フレンド申請に失敗したメッセージを表示.
	/// </summary>
	private void OpenFriendRequestFailureDialog()
	{
		CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
		setting.SetMessage("フレンドリストがいっぱいで\nフレンド申請を行えませんでした");
		setting.SetButton("OK", CommonMessageDialogScript.DialogSetting.ButtonColor.Red, CheckVersionUp);
		CommonMessageDialogScript.Ref.OpenDialog(setting);
	}


	public static int PilotAtk(int battle_type, int level, int mst_id)
	{
		// Chooses the pilot growth stat by the unit's battle_type: 1 is "atk_s", 2 "atk_m", 3
		// "atk_l", 4 "atk_x"; any other type adds 0.
		switch(battle_type)
		{
			case 1:
				return StorageData.GrowthCurveCalculationTotal( "atk_s", level, StorageData.m_pilotBaseParamDict[ mst_id ] );
			case 2:
				return StorageData.GrowthCurveCalculationTotal( "atk_m", level, StorageData.m_pilotBaseParamDict[ mst_id ] );
			case 3:
				return StorageData.GrowthCurveCalculationTotal( "atk_l", level, StorageData.m_pilotBaseParamDict[ mst_id ] );
			case 4:
				return StorageData.GrowthCurveCalculationTotal( "atk_x", level, StorageData.m_pilotBaseParamDict[ mst_id ] );
			default :
				return 0;
		}
	}

	/// <summary>
	/// お知らせを出力してデータ更新する処理.
	/// </summary>
	private void StartOpenMissionDialog(){

		// Both buttons of the notice reload the save; only the first sets m_isCheckNewOpenArea, so
		// GotoQuestSelect looks at the released missions.
		StorageData.OpenNewMissionDialog( ()=>{
			m_isCheckNewOpenArea = true;
			ScreenSwitchingDirecting.Ref.ScreenHide( new ScreenSwitchingDirecting.CallBack(UpdateSaveData));
		},
		()=>{
			m_isCheckNewOpenArea = false;
			ScreenSwitchingDirecting.Ref.ScreenHide( new ScreenSwitchingDirecting.CallBack(UpdateSaveData));
		});
	}

	/// <summary>
	/// クエスト報酬の総資金額の取得.
	/// </summary>
	/// <returns>The total reward fund.</returns>
	private int GetTotalRewardFund(){
		int fund = 0;

		fund += GetRewardFund(m_mission_end_R.clear_reward_data);
		fund += GetRewardFund(m_mission_end_R.lucky_reward_data);
		fund += GetRewardFund(m_mission_end_R.special_reward_data);
		fund += GetRewardFund(m_mission_end_R.first_clear_reward_data);

		return fund;
	}

	/// <summary>
	/// お金の報酬を取得
	/// </summary>
	/// <returns>The reward fund.</returns>
	/// <param name="result">Result.</param>
	private int GetRewardFund(s_result_data[] result){
		if(result == null || result.Length == 0)
		{
			return 0;
		}
		int fund = 0;
		foreach(s_result_data data in result)
		{
			if(data.common_type == 31)	// お金.
			{
				fund += data.num;
			}
		}
		return fund;
	}

	/// <summary>
	/// ①処理.
	/// </summary>
	/// <returns>The circle no.</returns>
	private string GetCircleNo(int no){
		// Maps 1 to 9 to circled digits. Any other number gives an empty string, so a tenth
		// special condition has no suffix.
		switch(no){
			case 1:
				return "①";
			case 2:
				return "②";
			case 3:
				return "③";
			case 4:
				return "④";
			case 5:
				return "⑤";
			case 6:
				return "⑥";
			case 7:
				return "⑦";
			case 8:
				return "⑧";
			case 9:
				return "⑨";
			default:
				return "";
		}
	}

	/// <summary>
	/// ミデア作成の処理.
	/// </summary>
	private void CreateMidea(){
		// For a cleared supply squad mission, turns on the bonus display, recolours the frame and
		// value, shows the reward rate and places a Midea icon beside the scroll view.
		if(m_missionBase != null && StorageData.SupplySquadMissionCheck(m_missionBase.mission_id) && StorageData.m_missionResultInfo.clear == 1)
		{
			// 軍資金ボタン　オン.
			m_bonusReward.SetActive(true);
			// リトライからクリアに変更.
			m_expAndGoldFrame.color = m_bonusRewardFrameColor;
			m_resultExpAndGold.m_value.color = m_bonusRewardTextColor;
			// The rate comes from the reply.
			m_bonusRewardText.text = LanguageManager.Format("報酬×{0}倍！", m_mission_end_R.supply_squad_rate);
			// ミデア オブジェクト作成＋ロード.
			GameObject mideaIcon = (GameObject)Instantiate(m_mideaPrefab) as GameObject;
			mideaIcon.GetComponent<MideaIcon>().ShadowEnable(false);
			mideaIcon.transform.parent = m_scrollView.transform.parent;
			mideaIcon.transform.localScale = Vector3.one;
			mideaIcon.transform.localPosition = m_mideaSetPos;
		}
	}


	private void DispMultiplayResultInfo()
	{
		// A clear shows the destroy display; a loss with at least one broken HP gauge shows the
		// damage display.
		if(StorageData.m_missionResultInfo.clear == 1)
		{
			if( m_multiPlayDestroy != null )
			{
				m_multiPlayDestroy.SetActive(true);
			}
		}
		else
		{
			if( StorageData.m_missionResultInfo.multiplay_info != null &&
				StorageData.m_missionResultInfo.multiplay_info.break_hp_gauge_num >= 1 &&
				m_multiPlayDamage != null )
			{
				m_multiPlayDamage.SetActive(true);
			}
		}

		// フレンド申請ダイアログ用リストの抜き出し
		if(StorageData.m_missionResultInfo.multiplay_info != null &&
           StorageData.m_missionResultInfo.multiplay_info.player != null )
		{
			// Slot i of the player array is paired with slot i of the sortie start info, so both
			// must list participants in the same order.
			for(int i = 0; i < StorageData.m_missionResultInfo.multiplay_info.player.Length; i++)
			{
				StorageData.MissionResultInfo.MultiPlay.Player player = StorageData.m_missionResultInfo.multiplay_info.player[i];
				// Empty slots (user id 0) and the player's own slot are skipped.
				if(player.user_id != 0 && player.user_id != StorageData.MyUserId)
				{
					OtherUserInfo userInfo = new OtherUserInfo();
					userInfo.user_id = player.user_id;
					userInfo.user_lv = player.user_lv;
					userInfo.nick_name = player.name;
					userInfo.ms = StorageData.m_missionStartInfo.ms_list[i];
					userInfo.pilot = StorageData.m_missionStartInfo.pilot_list[i];
					userInfo.friend_point = GetFriendPoint(userInfo.user_id);
					m_multiplayPartnersIndex.Enqueue(userInfo);
				}
			}
		}
	}

	/// <summary>
	/// フレンドポイントを取得
	/// </summary>
	/// <returns>フレンドポイント.</returns>
	/// <param name="_user_id_">User identifier.</param>
	private int GetFriendPoint(int _user_id_)
	{
		// Linear search over the first get_fp_data_num entries of the parallel id and point
		// arrays; 0 when the user is not listed.
		for(int i = 0; i < m_mission_end_R.get_fp_data_num; ++i)
		{
			if(m_mission_end_R.get_fp_user_ids[i] == _user_id_)
			{
				return m_mission_end_R.get_friend_point_array[i];
			}
		}
		return 0;
	}


	private void GotoActionScene(){
		SceneManager.Push(SceneNo.OfflineAction);
		SceneManager.CurrentSceneDestroy();
	}

}
