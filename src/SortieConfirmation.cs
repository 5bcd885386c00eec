/*
 * Runs the sortie confirmation screen for the mission stored in StorageData. It builds unit and
 * pilot status for each saved team from master and save data, shows one TeamStatus panel per team
 * in a scrolling grid, and lets the player inspect, repair or rent a friend unit for the centered
 * team before sending a mission start request. Start must call InfoSetting before CreateTeamList,
 * because the team list reads the static dictionaries that InfoSetting fills; those dictionaries
 * outlive this object, and m_isUpdateInfo (copied in OnDestroy) decides whether the next Start
 * rebuilds them. Dialogs open and close by tweening scale between zero and one while a shared mask
 * is toggled, and follow-up steps hang on a tween's onFinished. The nested TeamStatusInfo adds up
 * HP, attack, support attack and cost for one team, including character-skill bonuses worked out
 * on a team record where a rented slot is written as "guest".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GssSiteSystem;
using System.Linq;

/// <summary>
/// A MonoBehaviour whose public fields are scene references and tuning values; the team data it
/// builds sits in static fields near the end of the class, so it is kept after this instance is
/// destroyed.
/// </summary>
public class SortieConfirmation : MonoBehaviour
{
	/// <summary>
	/// Read by Start, UISetting and the screen-restoring methods: when false, the raid boss panel
	/// is hidden at Start; when true, UISetting fills its labels with placeholder text and id-0
	/// thumbnails, and GotoSortieConfirmation reactivates the panel.
	/// </summary>
	public static bool m_isExMission;
	/// <summary>
	/// When true at the end of CreateTeamList, OnSortie runs at once and the flag is cleared;
	/// SelectItemButtonCB sets it before leaving for the item list, so coming back reopens the
	/// confirm dialog.
	/// </summary>
	public static bool m_isStartOpenSortieDialog;
	/// <summary>
	/// Upper bound for team numbers: only keys 0, 1 and 2 of m_teamStatusInfoDict get a panel, and
	/// m_teamStatusList is sized by it.
	/// </summary>
	private static int m_teamNum = 3;
	/// <summary>
	/// Static gate for InfoSetting. OnDestroy copies m_isUpdateInfoOnDestroyScene into it; when
	/// false the next Start keeps the old static dictionaries and StorageData.m_rentalUnitInfo,
	/// which a full rebuild sets to null.
	/// </summary>
	private static bool m_isUpdateInfo = true;
	
	/// <summary>
	/// Copied from StorageData.m_missionBase in Start; its multiplay_flag decides m_isMulti and its
	/// mission_id keys the quest data lookups.
	/// </summary>
	public GssSiteSystem.GameConnectProt.s_mission_base_param m_missionBase;
	/// <summary>
	/// Copied from StorageData.m_missionSave; ResponseSortie moves its status from NEW to START and
	/// writes it back.
	/// </summary>
	public GssSiteSystem.GameConnectProt.s_mission_save_data m_missionSave;
	/// <summary>
	/// Found by getMultiBaseParam only in multiplayer missions; otherwise set to null. When found,
	/// its atk_member_num becomes multiManager.maxPlayer.
	/// </summary>
	public GssSiteSystem.GameConnectProt.s_mission_multi_base_param m_missionMultiBase;

	//フィールド情報
	public GameObject m_missionInfo;
	/// <summary>
	/// Loaded in Start with the quest's sally picture name; UpdateUITexStatus pins the UITexture
	/// width each frame.
	/// </summary>
	public AssetBundleTexture m_sortieGroundTexture;		// 地盤画像
	/// <summary>
	/// Cached UITexture of the ground image; UpdateUITexStatus touches the widths only when both
	/// cached textures are non-null.
	/// </summary>
	private UITexture m_GroundTex;
	/// <summary>
	/// Loaded with the same picture name as the ground texture.
	/// </summary>
	public AssetBundleTexture m_sortieTerrainTexture;		// 全体地形画像
	private UITexture m_TerrainTex;

	/// <summary>
	/// Hidden together with the other main-screen groups when a detail, unit or pilot view opens.
	/// </summary>
	public GameObject	m_useItem;
	/// <summary>
	/// Single sortie button group, shown only in non-multiplayer missions; multiplayer missions
	/// show m_sortie_soro and m_sortie_multi instead.
	/// </summary>
	public GameObject	m_sortie;
	/// <summary>
	/// Hidden while a detail view is open and shown again by GotoSortieConfirmation.
	/// </summary>
	public GameObject	m_requestSupport;
	/// <summary>
	/// Raid boss group, shown only when m_isExMission is set.
	/// </summary>
	public GameObject	m_raidBoss;

	// チーム
	public GameObject m_arrow;
	/// <summary>
	/// Left and right scroll hints; both stay disabled when one team or none is shown, otherwise
	/// UpdateListArrow sets them from the centered panel's position in the list.
	/// </summary>
	public UISprite m_leftArrowSprite;
	public UISprite m_rightArrowSprite;

	/// <summary>
	/// Instantiated under m_centerRoot by GotoMissionDetail only when no MissionSelection UI
	/// exists.
	/// </summary>
	public GameObject m_missionDetailsPrefab;
	/// <summary>
	/// Set by UISetting to the area name whose area_id matches the mission.
	/// </summary>
	public UILabel m_missionTitleLabel;
	public UILabel m_missionSubTitleLabel;
	public UILabel m_missionNoLabel;
	/// <summary>
	/// Status sprite: new, cleared (widened to 406) or complete, or hidden when the mission status
	/// is neither 2 nor 3.
	/// </summary>
	public UISprite m_missionStatusSprite;
	/// <summary>
	/// Shows whole-number progress as "N%" for a cleared mission that is not complete.
	/// </summary>
	public UILabel m_missionProccessLabel;

	/// <summary>
	/// Spawned by GotoUnitInfo; GotoSortieConfirmation destroys the instance.
	/// </summary>
	public GameObject m_unitInfoPrefab;
	public GameObject m_pilotInfoPrefab;

	/// <summary>
	/// Raid boss visuals that UISetting fills with placeholder values.
	/// </summary>
	public AssetBundleTexture m_raidBossUnitTexture;
	public AssetBundleTexture m_raidBossPilotTexture;
	public UILabel m_raidBossNameLabel;
	public UILabel m_raidBossLevelLabel;
	public UILabel m_raidBossHpLabel;
	public UILabel m_raidBossRestTimeLabel;
	public UISprite m_raidBossHpGaugeSprite;

	/// <summary>
	/// Fade-out duration handed to ScreenEffectScript by FadeStart and FadeStartOnline.
	/// </summary>
	public float m_fadeDuration = 0.3f;
	/// <summary>
	/// Parent for the spawned mission detail, unit info and pilot info objects.
	/// </summary>
	public Transform m_centerRoot;
	/// <summary>
	/// Parent for the title board spawned in Start.
	/// </summary>
	public Transform m_topRoot;
	public GameObject m_titleBoardPrefab;
	/// <summary>
	/// Prefab spawned once per team by CreateTeamList; each copy carries a TeamStatus and a
	/// UIDragScrollView.
	/// </summary>
	public GameObject m_teamStatusPrefab;
	public UIScrollView m_scrollView;
	public UIGrid m_grid;
	/// <summary>
	/// The grid child at the scroll center decides the "current team"; every method that calls
	/// CurrentTeamStatus or getCenterTeamNo reads its centeredObject, so it must never be empty
	/// once the list exists.
	/// </summary>
	public UICenterOnChild m_centerOnChild;
	/// <summary>
	/// Dialog tweens: opening sets from (0,0,1) to (1,1,1), closing reverses it, and
	/// ResetToBeginning plus enabled restarts the tween from its start value.
	/// </summary>
	public TweenScale m_unitMenuTweenScale;
	public TweenScale m_pilotMenuTweenScale;
	public TweenScale m_repairTweenScale;
	public TweenScale m_repairResultTweenScale;
	public TweenScale m_friendTweenScale;
	public TweenScale m_requestTweenScale;
	public TweenScale m_confirmTweenScale;
	/// <summary>
	/// Shared input mask behind dialogs; scale one shows it and scale zero hides it, so each open
	/// and close pairs with one mask change.
	/// </summary>
	public Transform m_mask;
	public UITexture m_unitMenuDialogIcon;
	/// <summary>
	/// Index 3 carries the BackKey for the unit menu; index 2 is suspended when the leader slot
	/// (member 0) is chosen.
	/// </summary>
	public UIButton[] m_unitMenuDialogButtons;
	public UILabel[] m_unitMenuDialogLabels;
	public UISprite m_unitMenuDialogGauge;
	public UITexture m_pilotMenuDialogIcon;
	public UIButton[] m_pilotMenuDialogButtons;
	public UILabel[] m_pilotMenuDialogLabels;
	public UITexture m_repairDialogIcon;
	public UILabel m_repairDialogLabel;
	/// <summary>
	/// Repair dialog buttons; index 4 carries the BackKey, and in SelectRepairButtonCB button i is
	/// paired with m_repairItemList[i].
	/// </summary>
	public UIButton[] m_repairDialogButtons;
	public UILabel[] m_repairDialogButtonLabels;
	public UILabel m_repairDialogHpLabel;
	public UISprite m_repairDialogGauge;
	/// <summary>
	/// Referenced by no method below.
	/// </summary>
	public UILabel[] m_repairDialogNumLabels;
	public UITexture[] m_repairResultDialogIcons;
	public UIButton[] m_repairResultDialogButtons;
	public UISprite m_repairResultDialogGaugeBefore;
	public UISprite m_repairResultDialogGaugeAfter;
	public UILabel m_repairResultDialogHpLabelBefore;
	public UILabel m_repairResultDialogHpLabelAfter;
	public UILabel m_repairResultDialogRestNumLabel;
	public UITexture m_friendDialogIcon;
	public UIButton[] m_friendDialogButtons;
	public UILabel[] m_friendDialogLabels;
	public UISprite m_friendDialogGauge;
	public UIButton[] m_requestDialogButtons;
	/// <summary>
	/// Confirm dialog slots 0 to 2, parallel to team member slots 0 to 2.
	/// </summary>
	public UITexture[] m_confirmDialogIcons;
	public UISprite[] m_confirmDialogNoneIcons;
	public UIButton[] m_confirmDialogButtons;
	/// <summary>
	/// Per-slot markers turned on in OnSortie only when the slot has a unit, the mission is not a
	/// multi mission and StorageData.IsExistEffectivenessData reports true.
	/// </summary>
	public GameObject[] m_confirmDialogSpecialEffects;

	/// <summary>
	/// Thumbnail of the item picked for the sortie; loaded only when StorageData.SortieItemId is
	/// positive after validation.
	/// </summary>
	public AssetBundleTexture m_sortieItemTexture;
	public UISprite m_sortieItemNoneSprite;
	public UISprite m_sortieItemRedSignalSprite;
	/// <summary>
	/// Suspended when the player owns no item whose common_type is 1.
	/// </summary>
	public UIButtonControllerScript m_sortieItemButtonCtrl;
	/// <summary>
	/// Six totals: HP, all attack, then attack for battle types 1 to 4.
	/// </summary>
	public UILabel[] m_confirmDialogStatusLabels;
	/// <summary>
	/// Breakdown triggers, paired by index with m_breakDownObjects.
	/// </summary>
	public UIEventTrigger[] m_breakDownButtons;
	public GameObject[] m_breakDownObjects;
	/// <summary>
	/// Breakdown label pairs: index 0 is the base value, index 1 the bonus in parentheses; near,
	/// middle, far and sp hold battle types 1 to 4 in that order.
	/// </summary>
	public UILabel[] m_totalBdLabels;
	public UILabel[] m_nearBdLabels;
	public UILabel[] m_middleBdLabels;
	public UILabel[] m_farBdLabels;
	public UILabel[] m_spBdLabels;
	/// <summary>
	/// Per slot two labels: even index weapon name, odd index first special skill name.
	/// </summary>
	public UILabel[] m_unitInfoBdLabels;
	/// <summary>
	/// Activated by UISetting only when the MissionSelection UI exists.
	/// </summary>
	public GameObject	m_minimapMaskObject;	// ミニマップ用マスク
	
	private TitleBoard m_titleBoardScript;
	/// <summary>
	/// Local position of the title board under m_topRoot.
	/// </summary>
	public Vector3 m_titleBoardPos = new Vector3(0f, -162f, 0f);
	/// <summary>
	/// Delay before the first screen display: Update adds Time.deltaTime until the total exceeds
	/// it; at a steady 60 fps, 0.1 seconds is passed on about the seventh frame.
	/// </summary>
	public float m_waitTime = 0.1f;
	/// <summary>
	/// Accumulated wait; it is never reset, so the delay applies once per instance.
	/// </summary>
	private float m_currentWaitTime;
	/// <summary>
	/// Set at the end of CreateTeamList and cleared when Update finally calls ScreenDisplay.
	/// </summary>
	private bool m_screenAnimePlay;
	
	/// <summary>
	/// Non-null only while the mission detail view is open; SortieBack checks this and the next two
	/// fields to choose between returning to the main view and leaving the scene.
	/// </summary>
	private GameObject m_detailsObject;
	private GameObject m_unitInfoObject;
	private GameObject m_pilotInfoObject;
	
	/// <summary>
	/// Indexed by team number, not by display order; teams without data leave a null entry, so
	/// every loop over it checks for null.
	/// </summary>
	private TeamStatus[] m_teamStatusList;
	/// <summary>
	/// Count of panels actually created; at 1 or below, the scroll arrows stay off.
	/// </summary>
	private int m_dispTeamListNum;
	/// <summary>
	/// Panel objects in display order; UpdateListArrow compares its first and last entries with the
	/// centered object.
	/// </summary>
	private List<GameObject> m_dispTeamStatusList;
	
	/// <summary>
	/// Member slot (0 to 2) that the unit dialogs, repair request and unit info view act on; -1
	/// means none chosen yet.
	/// </summary>
	private int m_currentTeamStatusUnitNo = -1;
	/// <summary>
	/// Member slot for the pilot info view; -1 means none chosen yet.
	/// </summary>
	private int m_currentTeamStatusPilotNo = -1;
	
	/// <summary>
	/// Copied into the static m_isUpdateInfo in OnDestroy; the unit info, friend rental and item
	/// list transitions set it false so their return keeps the current team data.
	/// </summary>
	private bool m_isUpdateInfoOnDestroyScene = true;

	/// <summary>
	/// Last centered object seen by UpdateListArrow, so the arrow sprites change only when
	/// centering moves.
	/// </summary>
	private GameObject m_currentCenterObject;

	/// <summary>
	/// True from the moment a confirm dialog opens until ConfirmCancelButtonCB closes it; static,
	/// so other scripts can read it without a reference.
	/// </summary>
	public static bool IsOpenDialog
	{
		get { return m_isOpenDialog; }
	}
	private static bool m_isOpenDialog = false;

	/// <summary>
	/// True when the mission's multiplay_flag is 1; fixed for the life of this object.
	/// </summary>
	private bool m_isMulti = false;

	/// <summary>
	/// Solo and multi sortie buttons, used only for multiplayer missions; the odd spelling is the
	/// field's real name.
	/// </summary>
	public GameObject m_sortie_soro;
	public GameObject m_sortie_multi;
	/// <summary>
	/// Prompt text, set only by OnSortieSoro.
	/// </summary>
	public UILabel m_comment;

	/// <summary>
	/// Room mode, as opposed to the mission flag m_isMulti: setupMulti sets it, setupNormal and
	/// MultiBack's hide callback clear it. When set, per-frame HP refresh stops and panels show
	/// fixed multiplayer HP.
	/// </summary>
	public bool m_multiMode = false;
	/// <summary>
	/// Disabled by setupMulti and enabled again by setupNormal.
	/// </summary>
	public UIButtonControllerScript m_missionDetailButton;
	public UISprite[] m_customizeIcon;
	/// <summary>
	/// Shown in the friend dialog when the unit to be replaced has custom parts.
	/// </summary>
	public UISprite m_rentalCustomizeIcon;
	public UISprite[] m_repairResultDialogCustomizeIcon;

	// HP回復 アイテム選択ダイアログ用リスト
	List<GssSiteSystem.GameConnectProt.s_item_base_param> m_repairItemList;
	/// <summary>
	/// Current HP recorded just before the repair request, shown as the before value in the result
	/// dialog.
	/// </summary>
	int m_repairBeforeHp;
	/// <summary>
	/// Item chosen for repair; used again when the response arrives to find the stock count.
	/// </summary>
	int m_repairItemId;

	/// <summary>
	/// Multiplayer room controller: it supplies maxPlayer, the offline room creation step, leader
	/// save data in room mode and the back command.
	/// </summary>
	public QuestMultiManager multiManager;
	public MultiQuestSelect multiSelect;

	/// <summary>
	/// Finds the multiplayer settings of a mission. mission_type is 1-based, so type 2 reads
	/// m_masterDataMission[1]; the result is null when the index reaches past the array's end, when
	/// that entry or its multi list is null, or when no entry has the same mission_id. The first
	/// match is returned.
	/// </summary>
	public static GssSiteSystem.GameConnectProt.s_mission_multi_base_param getMultiBaseParam(GssSiteSystem.GameConnectProt.s_mission_base_param mission)
	{
		int typeIndex = mission.mission_type - 1;
		if(typeIndex >= StorageData.saveData.m_masterDataMission.Length)
		{
			return null;
		}
		if(StorageData.saveData.m_masterDataMission[typeIndex] == null)
		{
			return null;
		}
		if(StorageData.saveData.m_masterDataMission[typeIndex].m_mission_multi_base_list == null)
		{
			return null;
		}
		foreach(var multiParam in StorageData.saveData.m_masterDataMission[typeIndex].m_mission_multi_base_list)
		{
			if(multiParam.mission_id == mission.mission_id)
			{
				return multiParam;
			}
		}
		return null;
	}

	/// <summary>
	/// Static entry used to open this flow for a mission id: it returns without change when the id
	/// has no base param or no save record, and otherwise stores both in StorageData, where Start
	/// reads them.
	/// </summary>
	public static void SetStart(int mission_id)
	{
		if(!StorageData.m_missionBaseParamDict.ContainsKey(mission_id))
		{
			return;
		}
		GameConnectProt.s_mission_base_param missionBase = StorageData.m_missionBaseParamDict[mission_id];
		GameConnectProt.s_mission_save_data missionSave = StorageData.GetSaveDataMission(mission_id);
		if(missionSave == null)
		{
			return;
		}
		StorageData.m_missionBase = missionBase;
		StorageData.m_missionSave = missionSave;

		// mission_type 1, 2 and 3 map to AreaQuest, Chronicle and EventQuest; any other value
		// keeps the AreaQuest default.
		QuestSelection.MissionType missionType = QuestSelection.MissionType.AreaQuest;
		switch(missionBase.mission_type)
		{
		case 1:
			missionType = QuestSelection.MissionType.AreaQuest;
			break;
		case 2:
			missionType = QuestSelection.MissionType.Chronicle;
			// Only Chronicle missions also prime MissionSelection, with 0 as the second argument.
			MissionSelection.SetStart(mission_id, 0);
			break;
		case 3:
			missionType = QuestSelection.MissionType.EventQuest;
			break;
		}
		// QuestSelection.SetStart is reached for every mission that passed the two checks above.
		QuestSelection.SetStart(QuestSelection.SelectType.MISSION, missionType, mission_id);
	}

	void Start()
	{
		// The title board is created first because both branches below set its button type and
		// title.
		GameObject titleBoard = Instantiate(m_titleBoardPrefab) as GameObject;
		titleBoard.transform.parent = m_topRoot;
		titleBoard.transform.localPosition = m_titleBoardPos;
		titleBoard.transform.localScale = Vector3.one;
		m_titleBoardScript = titleBoard.GetComponent<TitleBoard>();
		
		m_missionBase = StorageData.m_missionBase;
		m_missionSave = StorageData.m_missionSave;
		// Everything below that branches on multiplayer reads this flag.
		m_isMulti = (m_missionBase.multiplay_flag==1);
		if(m_isMulti){
			// Multiplayer missions use the Rad background color type; solo missions use Blue.
			GlobalBackGroundManager.setColorType(GlobalBackGroundManager.ColorType.Rad);

			// マルチプレイ用に選択中のアイテムをリセット
			StorageData.SortieItemId = 0;
			// May be null; maxPlayer is then left as it was.
			m_missionMultiBase = getMultiBaseParam(m_missionBase);
			m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem);
			if(m_missionMultiBase != null){ multiManager.maxPlayer = m_missionMultiBase.atk_member_num; }
			// SwitchToProtocol is called twice and the second call wins: cloud mode ends on Udp,
			// server mode ends on Tcp. OnSortieMulti repeats the final choice before the room
			// starts.
			if(StorageData.m_photonCloudMode){
				// PhotonCloud
				PhotonNetwork.SwitchToProtocol(ExitGames.Client.Photon.ConnectionProtocol.Tcp);
				PhotonNetwork.SwitchToProtocol(ExitGames.Client.Photon.ConnectionProtocol.Udp);
				Debug.LogWarning(ExitGames.Client.Photon.ConnectionProtocol.Udp + " " + PhotonNetwork.PhotonServerSettings.Protocol);
			} else {
				// PhotonServer
				PhotonNetwork.SwitchToProtocol(ExitGames.Client.Photon.ConnectionProtocol.Udp);
				PhotonNetwork.SwitchToProtocol(ExitGames.Client.Photon.ConnectionProtocol.Tcp);
				Debug.LogWarning(ExitGames.Client.Photon.ConnectionProtocol.Tcp + " " + PhotonNetwork.PhotonServerSettings.Protocol);
			}
		}else{
			m_missionMultiBase = null;
			m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.Back);
			GlobalBackGroundManager.setColorType(GlobalBackGroundManager.ColorType.Blue);
		}
		// Text and back handler are set after the button type; GotoSortieConfirmation and
		// setupNormal set this title again when the main view returns.
		m_titleBoardScript.SetTitle("出撃確認", SortieBack);
		// Gives TeamRepair a way to learn the centered team; OnDestroy clears it so TeamRepair
		// never calls into a destroyed instance.
		TeamRepair.m_openCB = OpenTeamRepairCB;
		
		if(!m_isExMission)
		{
			m_raidBoss.SetActive(false);
		}

		// Unlocks MissionSelectionUi screen switching while this screen is up; OnDestroy locks it
		// again for the scenes that come back here.
		if(MissionSelection.IsExistUi)
		{
			MissionSelectionUi.Ref.IsScreenSwitchingLock = false;
		}
		
		QuestData questData = CsvbManager.GetQuestData( m_missionBase.mission_id );
		// Fallback picture name, used when CsvbManager has no quest data for this mission.
		string questPictureFileName = "ui_qus_mission_map01";
		
		if( questData!=null ) 
		{
			questPictureFileName = questData.m_sallyPicture;
		}

		// Both textures load the same picture name.
		m_sortieGroundTexture.StartLoad( questPictureFileName );	// 最新の画像を取得するロードを開始
		m_GroundTex = m_sortieGroundTexture.GetComponent<UITexture>();
		if( m_GroundTex != null ) 
		{
			m_GroundTex = m_sortieGroundTexture.GetComponent<UITexture>();
		}
		
		m_sortieTerrainTexture.StartLoad( questPictureFileName );	// 最新の画像を取得するロードを開始
		m_TerrainTex = m_sortieGroundTexture.GetComponent<UITexture>();
		if( m_TerrainTex != null ) 
		{
			m_TerrainTex = m_sortieTerrainTexture.GetComponent<UITexture>();
		}

		// InfoSetting builds the static dictionaries (or keeps them), UISetting reads mission
		// data, and CreateTeamList reads the dictionaries and StorageData.m_rentalUnitInfo, so
		// these three stay in this order.
		InfoSetting();
		UISetting();
		CreateTeamList();
		
		// Multiplayer missions swap the single sortie button for the solo and multi pair and set
		// slots 1 and 2 of each panel to a leader-only layout, using 3 as the player count.
		if(m_isMulti == true){
			m_sortie_soro.SetActive(true);
			m_sortie_multi.SetActive(true);
			m_sortie.SetActive(false);
			
			for(int ii=0;ii<m_teamStatusList.Length;ii++){
				if(m_teamStatusList[ii] == null){ continue; }
				m_teamStatusList[ii].setLeaderOnlyPanel(true);
				m_teamStatusList[ii].setFriendButtonDisp();
				m_teamStatusList[ii].setMultiPlayer(1, 3, false, true);
				m_teamStatusList[ii].setMultiPlayer(2, 3, false, true);
			}
			
		} else {
			m_sortie_soro.SetActive(false);
			m_sortie_multi.SetActive(false);
			m_sortie.SetActive(true);
		}
		
		// Multiplayer panels show HP from max_hp instead of live HP; UpdateStatus is not run for
		// them in Update.
		if(m_isMulti || m_multiMode){ setupUnitHp_Multiplay(); }
	}

	void Update()
	{
		// Delayed first display: once the wait passes, the screen is revealed with
		// RefreshTeamListPos as callback, the friend buttons are refreshed, and the minimap
		// redraws if its info root is active.
		if(m_screenAnimePlay)
		{
			if(m_currentWaitTime > m_waitTime)
			{
				ScreenSwitchingDirecting.Ref.ScreenDisplay(RefreshTeamListPos);
				m_screenAnimePlay = false;
				UIRefresh();
				// ミニマップ対応
				if(MissionSelectionUi.Ref != null && MissionSelectionUi.Ref.m_infoRoot.activeSelf)
				{
					MissionSelectionUi.Ref.Display();
				}
			}
			else{ m_currentWaitTime+=Time.deltaTime; }
		}

		// Runs each frame but changes sprites only when the centered panel changes.
		UpdateListArrow();
		
		// Live HP and recovery buttons are refreshed every frame only outside multiplayer.
		if(!m_isMulti && !m_multiMode){ UpdateStatus(); }

		UpdateUITexStatus();
	}
	
	void OnDestroy()
	{
		// Only the next Start reads the copied flag: false keeps the static team data and rental,
		// true rebuilds them.
		m_isUpdateInfo = m_isUpdateInfoOnDestroyScene;
		TeamRepair.m_openCB = null;
		
		// The four listed scenes return to this screen, so the MissionSelection objects are kept
		// and locked; leaving for any other scene destroys them.
		switch(SceneManager.nextSceneNo)
		{
		case SceneNo.FriendUnitRental:
		case SceneNo.SortieItemList:
		case SceneNo.TeamOrganization:
		case SceneNo.MissionSelection:
			if(MissionSelection.IsExistUi)
			{
				MissionSelectionUi.Ref.IsScreenSwitchingLock = true;
			}
			break;
			
		default:
			MissionSelection.DestroyObjects();
			break;
		}
	}

	/// <summary>
	/// Refreshes only the friend button state; Update calls it once after the first display.
	/// </summary>
	private void UIRefresh()
	{
		SetButtonActive();
	}

	// RepairTeamId をセットする.
	private void OpenTeamRepairCB()
	{
		TeamRepair.m_repairTeamId = m_centerOnChild.centeredObject.GetComponent<TeamStatus>().TeamNo;
	}

	/// <summary>
	/// With a MissionSelection UI present, that UI shows mission info and minimap: this screen
	/// hides its own info panel, shows the minimap mask and routes detail show and hide to
	/// MissionDetailsButton and GotoSortieConfirmation. Otherwise it fills its own labels from
	/// mission data.
	/// </summary>
	private void UISetting()
	{
		if(MissionSelection.IsExistUi)
		{
			m_missionInfo.SetActive(false);
			// ミニマップ用マスクActive化&コールバック設定
			m_minimapMaskObject.SetActive(true);
			MissionSelectionUi.Ref.DispDetailCB = MissionDetailsButton;
			MissionSelectionUi.Ref.HideDetailCB = GotoSortieConfirmation;
		}
		else
		{
			// 解放/開放条件
			string text = string.Empty;
			// clear_type is 1-based and offsets a fixed table index: clear_type 1 reads entry 156,
			// clear_type 3 reads entry 158. The text is then translated and clear_volume is
			// substituted both as a number and as a unit name.
			text = CsvbManager.ActionConstData[156 + (m_missionBase.clear_type - 1)].m_valueS;
			text = LanguageManager.getText( text );
			text = UtilityScript.CustomMessageSetInt(text, new int[]{m_missionBase.clear_volume});
			text = UtilityScript.CustomMessageSetMsmName(text, m_missionBase.clear_volume);
			
			// 大区画名
			string areaName = string.Empty;
			// Scans the area master of the mission's type; the last matching area_id wins and the
			// name stays empty when none matches.
			foreach(var areaParam in StorageData.saveData.m_masterDataMission[m_missionBase.mission_type-1].m_area_mst_list)
			{
				if(areaParam.area_id == m_missionBase.area_id)
				{
					areaName = areaParam.name;
				}
			}

			m_missionTitleLabel.text = areaName;
			m_missionSubTitleLabel.text = m_missionBase.name;
			// D3 pads to three digits: id 7 gives "MISSION007", id 1234 gives "MISSION1234".
			m_missionNoLabel.text = "MISSION" + string.Format("{0:D3}", m_missionBase.mission_id);
			switch(m_missionSave.mission_status)
			{
			case 3:
				m_missionStatusSprite.spriteName = "ui_cmn_new_icon";
				break;
				
			case 2:
				bool isComplete = false;
				// Sum of all reward counts the mission offers; the mission counts as complete once
				// the saved reward_num reaches it.
				int rewardSum = m_missionBase.clear_reward_num + m_missionBase.lucky_reward_num + m_missionBase.sp_reward_num + m_missionBase.first_clear_reward_num;
				if(rewardSum <= m_missionSave.reward_num)
				{
					isComplete = true;
				}
				
				if(!isComplete)
				{
					m_missionStatusSprite.spriteName = "ui_cmn_cleared_icon";
					m_missionStatusSprite.width = 406;
					// Progress is collected reward ids over offered rewards, truncated: 3 of 8
					// gives 37.5, shown as "37%".
					float percent = ((float)(m_missionSave.reward_id.Length) / (float)(rewardSum)) * 100f;
					m_missionProccessLabel.text = ((int)percent) + "%";
				}
				else
				{
					m_missionStatusSprite.spriteName = "ui_cmn_complete_icon";
				}
				break;

			default:
				m_missionStatusSprite.enabled = false;
				break;
			}
			
			// Raid boss labels get fixed prefixes and id-0 thumbnails; nothing below fills real
			// values.
			if(m_isExMission)
			{
				m_raidBossNameLabel.text = string.Empty;
				m_raidBossLevelLabel.text = "Lv.";
				m_raidBossHpLabel.text = "/";
				m_raidBossRestTimeLabel.text = "退却まで　";
				m_raidBossUnitTexture.StartLoadMsmThumbnail(0);
				m_raidBossPilotTexture.StartLoadPilotThumbnail(0, null);
				m_raidBossHpGaugeSprite.width = 355;
			}
		}
	}

	/// <summary>
	/// Builds the static lookup tables and both team dictionaries from StorageData. It does nothing
	/// when m_isUpdateInfo is false, so a return from unit info, friend rental or the item list
	/// keeps the previous tables, including a rental applied to them.
	/// </summary>
	private void InfoSetting()
	{
		if(!m_isUpdateInfo)
		{
			return;
		}
		
		// Starting selection is the stored battle team; CreateTeamList falls back to team 0 when
		// that team has no panel.
		m_currnetSelectTeamNo = StorageData.m_battleTeamId;

		// Dictionary.Add throws on a repeated key, so master data must not repeat an ms_mst_id
		// (or, below, a pilot_mst_id).
		m_msDic = new Dictionary<int, GameConnectProt.s_ms_base_param>();
		foreach(var param in StorageData.saveData.m_masterDataMsm)
		{
			m_msDic.Add( param.ms_mst_id, param );
		}
		
		m_piDic = new Dictionary<int, GameConnectProt.s_pilot_base_param>();
		foreach(var param in StorageData.saveData.m_masterDataPilot)
		{
			m_piDic.Add( param.pilot_mst_id, param );
		}
		
		m_unitStatusList = new List<UnitSelect.UnitStatus>();
		m_pilotStatusList = new List<UnitSelect.PilotStatus>();
		string unitGetDateFormat = "yyyyMMddHHmmss";
		// One UnitStatus per owned unit: HP from max_hp, attack and defense from the growth curve
		// at the unit's level plus custom parts effects.
		foreach(var param in StorageData.m_msSaveDataList)
		{
			UnitSelect.UnitStatus unitStatus = new UnitSelect.UnitStatus();
			unitStatus.m_saveData = param;
			unitStatus.m_baseParam = m_msDic[param.ms_mst_id];
			unitStatus.m_hp = param.max_hp;
			unitStatus.m_atk = StorageData.GrowthCurveCalculationTotal("atk", (int)param.level, m_msDic[param.ms_mst_id]) + CustomPartsCommon.getCustomPertsEffect_ATK(param);
			unitStatus.m_def = StorageData.GrowthCurveCalculationTotal("def", (int)param.level, m_msDic[param.ms_mst_id]) + CustomPartsCommon.getCustomPertsEffect_DEF(param);
			// ParseExact with yyyyMMddHHmmss throws FormatException for a get_date in any other
			// shape.
			unitStatus.m_getDateTime =  DateTime.ParseExact(param.get_date, unitGetDateFormat, null);
			m_unitStatusList.Add(unitStatus);
			param.max_hp = unitStatus.m_hp;
		}
		
		foreach(var param in StorageData.m_pilotSaveDataList)
		{
			UnitSelect.PilotStatus pilotStatus = new UnitSelect.PilotStatus(param);
			m_pilotStatusList.Add(pilotStatus);
		}
		
		m_teamStatusInfoDict = new Dictionary<int, SortieConfirmation.TeamStatusInfo>();
		m_reverseTeamStatusInfoDict = new Dictionary<int, SortieConfirmation.TeamStatusInfo>();
		// A team whose first unit id is "0" is skipped and gets no entry in either dictionary, so
		// it gets no panel; code that looks teams up by number first checks ContainsKey.
		for(int i=0; i<StorageData.m_userData.team_data.Length; i++)
		{
			if(StorageData.m_userData.team_data[i].user_ms_ids[0]=="0")
			{
				continue;
			}
			
			TeamStatusInfo teamStatus = new TeamStatusInfo();
			// The second copy keeps the player's own lineup; CreateTeamList and ResetTeamUI copy
			// slots back from it after a rental. Both arrays get the same UnitStatus and
			// PilotStatus objects, since GetUnitStatus and GetPilotStatus return list entries.
			TeamStatusInfo reverseTeamStatus = new TeamStatusInfo();

			teamStatus.m_unitStatusArray = new UnitSelect.UnitStatus[StorageData.m_userData.team_data[i].user_ms_ids.Length];
			reverseTeamStatus.m_unitStatusArray = new UnitSelect.UnitStatus[StorageData.m_userData.team_data[i].user_ms_ids.Length];
			for(int j=0; j<StorageData.m_userData.team_data[i].user_ms_ids.Length; j++)
			{
				teamStatus.m_unitStatusArray[j] = GetUnitStatus(StorageData.m_userData.team_data[i].user_ms_ids[j]);
				reverseTeamStatus.m_unitStatusArray[j] = GetUnitStatus(StorageData.m_userData.team_data[i].user_ms_ids[j]);
			}
			
			teamStatus.m_pilotStatusArray = new UnitSelect.PilotStatus[StorageData.m_userData.team_data[i].user_pilot_ids.Length];
			reverseTeamStatus.m_pilotStatusArray = new UnitSelect.PilotStatus[StorageData.m_userData.team_data[i].user_pilot_ids.Length];
			for(int j=0; j<StorageData.m_userData.team_data[i].user_pilot_ids.Length; j++)
			{
				teamStatus.m_pilotStatusArray[j] = GetPilotStatus(StorageData.m_userData.team_data[i].user_pilot_ids[j]);
				reverseTeamStatus.m_pilotStatusArray[j] = GetPilotStatus(StorageData.m_userData.team_data[i].user_pilot_ids[j]);
			}
			// Only the live copy has rental flags; the reverse copy's m_isFriendRentalArray stays
			// null.
			teamStatus.m_isFriendRentalArray = new bool[StorageData.m_userData.team_data[i].user_ms_ids.Length];
			teamStatus.m_teamID = StorageData.m_userData.team_data[i].team_index;
			
			// Keyed by team_index, while CreateTeamList reads team_data[i] with the same key, so
			// the two agree only while team_index equals the team's array position.
			m_teamStatusInfoDict.Add(StorageData.m_userData.team_data[i].team_index, teamStatus);
			m_reverseTeamStatusInfoDict.Add(StorageData.m_userData.team_data[i].team_index, reverseTeamStatus);
		}
		// A rebuilt table starts without a rental; when the rebuild is skipped the rental survives
		// for CreateTeamList to apply.
		StorageData.m_rentalUnitInfo = null;

	}
	
	/// <summary>
	/// Linear search by user_ms_id; returns null for ids with no owned unit, such as "0", which
	/// leaves the slot empty.
	/// </summary>
	private UnitSelect.UnitStatus GetUnitStatus(string user_ms_id)
	{
		foreach(var unitStatus in m_unitStatusList)
		{
			if(unitStatus.m_saveData.user_ms_id == user_ms_id)
			{
				return unitStatus;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Linear search by user_pilot_id; null when not found, leaving the slot without a pilot.
	/// </summary>
	private UnitSelect.PilotStatus GetPilotStatus(string user_pilot_id)
	{
		foreach(var pilotStatus in m_pilotStatusList)
		{
			if(pilotStatus.m_saveData.user_pilot_id == user_pilot_id)
			{
				return pilotStatus;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Applies a pending rental to the static team data, spawns one panel per team that has data,
	/// fills each of the three slots, centers the selected team and schedules the first display.
	/// </summary>
	private void CreateTeamList()
	{
		if(StorageData.m_rentalUnitInfo != null)
		{
			// Every slot of the renting team is rebuilt: the slot at m_index gets the rental unit
			// and pilot with its flag set, the others are copied back from the reverse dictionary.
			for(int i=0; i<3; i++)
			{
				m_teamStatusInfoDict[StorageData.m_rentalUnitInfo.m_teamNo].m_unitStatusArray[i] = null;
				m_teamStatusInfoDict[StorageData.m_rentalUnitInfo.m_teamNo].m_pilotStatusArray[i] = null;
				if(i == StorageData.m_rentalUnitInfo.m_index)	// ユニットとパイロットの編成番号が一致
				{
					m_teamStatusInfoDict[StorageData.m_rentalUnitInfo.m_teamNo].m_unitStatusArray[i] = StorageData.m_rentalUnitInfo.m_unitStatus;
					m_teamStatusInfoDict[StorageData.m_rentalUnitInfo.m_teamNo].m_pilotStatusArray[i] = StorageData.m_rentalUnitInfo.m_pilotStatus;
					m_teamStatusInfoDict[StorageData.m_rentalUnitInfo.m_teamNo].m_isFriendRentalArray[i] = true;
				}
				else
				{
					m_teamStatusInfoDict[StorageData.m_rentalUnitInfo.m_teamNo].m_unitStatusArray[i] = m_reverseTeamStatusInfoDict[StorageData.m_rentalUnitInfo.m_teamNo].m_unitStatusArray[i];
					m_teamStatusInfoDict[StorageData.m_rentalUnitInfo.m_teamNo].m_pilotStatusArray[i] = m_reverseTeamStatusInfoDict[StorageData.m_rentalUnitInfo.m_teamNo].m_pilotStatusArray[i];
					m_teamStatusInfoDict[StorageData.m_rentalUnitInfo.m_teamNo].m_isFriendRentalArray[i] = false;
				}
			}
			
			// Other teams are copied back from the reverse dictionary with flags cleared, so only
			// one team holds a rental at a time.
			for(int i=0; i<m_teamNum; i++)
			{
				if(i != StorageData.m_rentalUnitInfo.m_teamNo)
				{
					if(!m_teamStatusInfoDict.ContainsKey(i))
					{
						continue;
					}
					
					for(int j=0; j<3; j++)
					{
						m_teamStatusInfoDict[i].m_unitStatusArray[j] = null;
						m_teamStatusInfoDict[i].m_pilotStatusArray[j] = null;
						m_teamStatusInfoDict[i].m_unitStatusArray[j] = m_reverseTeamStatusInfoDict[i].m_unitStatusArray[j];
						m_teamStatusInfoDict[i].m_pilotStatusArray[j] = m_reverseTeamStatusInfoDict[i].m_pilotStatusArray[j];
						m_teamStatusInfoDict[i].m_isFriendRentalArray[j] = false;
					}
				}
			}
		}
		
		// Indexed by team number, so a missing team leaves a null hole: with teams 0 and 2 only,
		// the array is [panel, null, panel] while dispIdx runs 0 and 1.
		m_teamStatusList = new TeamStatus[m_teamNum];
		m_dispTeamStatusList = new List<GameObject>();
		m_dispTeamListNum = 0;
		int dispIdx = 0;
		for(int i=0; i<m_teamNum; i++)
		{
			if(!m_teamStatusInfoDict.ContainsKey(i))
			{
				continue;
			}

			GameObject teamStatus = (GameObject)Instantiate(m_teamStatusPrefab);
			teamStatus.transform.parent = m_grid.transform;
			// Panels sit 700 units apart with a 10 offset: dispIdx 0 at x=10, 1 at 710, 2 at 1410;
			// RefreshTeamListPos later shifts each by another 10.
			teamStatus.transform.localPosition = Vector3.right * 700 * dispIdx + Vector3.right * 10;
			teamStatus.transform.localRotation = Quaternion.identity;
			teamStatus.transform.localScale = Vector3.one;
			teamStatus.GetComponent<UIDragScrollView>().scrollView = m_scrollView;
			
			TeamStatusInfo teamStatusInfo = m_teamStatusInfoDict[i];
			m_teamStatusList[i] = teamStatus.GetComponent<TeamStatus>();
			m_teamStatusList[i].SetTeamNo(i);
			m_teamStatusList[i].m_multiFlag = m_isMulti;
			
			// Fixed at three member slots; the arrays built in InfoSetting must have at least
			// three entries.
			for(int j=0; j<3; j++)
			{
				bool isNullUnit = false;
				if(teamStatusInfo.m_unitStatusArray[j] != null)
				{
					// Owned units show live HP from GetNowMsmHp and get a friend button; rented
					// units show their stored max HP as both current and max, and their friend
					// button is swapped.
					if(!m_teamStatusInfoDict[i].m_isFriendRentalArray[j])
					{
						// ユニット、レンタルじゃない場合
						m_teamStatusList[i].SetUnit(j, m_msDic[teamStatusInfo.m_unitStatusArray[j].m_baseParam.ms_mst_id].name, teamStatusInfo.m_unitStatusArray[j].m_baseParam.ms_mst_id, StorageData.GetNowMsmHp(teamStatusInfo.m_unitStatusArray[j].m_saveData.user_ms_id), teamStatusInfo.m_unitStatusArray[j].m_hp, UnitIconLongPressCB, null, RepairButtonCB, FriendButtonCB, ReturnButtonCB);
						m_teamStatusList[i].ChangeFriendButton(j, true);
						m_teamStatusList[i].setCustomIcon(j, CustomPartsCommon.isCustomPertsEquipment(teamStatusInfo.m_unitStatusArray[j].m_saveData));
					}
					else
					{
						// ユニット、レンタルの場合
						m_teamStatusList[i].SetUnit(j, m_msDic[teamStatusInfo.m_unitStatusArray[j].m_baseParam.ms_mst_id].name, teamStatusInfo.m_unitStatusArray[j].m_baseParam.ms_mst_id, teamStatusInfo.m_unitStatusArray[j].m_hp, teamStatusInfo.m_unitStatusArray[j].m_hp, UnitIconLongPressCB, null, RepairButtonCB, FriendButtonCB, ReturnButtonCB);
						m_teamStatusList[i].setCustomIcon(j, CustomPartsCommon.isCustomPertsEquipment(teamStatusInfo.m_unitStatusArray[j].m_saveData));
						m_teamStatusList[i].ChangeFriendButton(j, false);
					}
				}
				else
				{
					// ユニット、空の場合
					isNullUnit = true;
					// Empty slot: no name, id 0, HP 0 of 1, no long-press or repair handlers, but
					// friend and return handlers stay so a friend unit can be rented into it.
					m_teamStatusList[i].SetUnit(j, string.Empty, 0, 0, 1, null, null, null, FriendButtonCB, ReturnButtonCB);
					m_teamStatusList[i].setCustomIcon(j, false);
				}
				
				if(teamStatusInfo.m_pilotStatusArray[j] != null)
				{
					// Builds a copy of the team record with the rental substituted at its slot,
					// and CheckCharaSkill decides from it whether this pilot's character skill
					// badge shows.
					GameConnectProt.s_team_save_data cnpParam = new GameConnectProt.s_team_save_data();
					for(int k=0; k<3; k++)
					{
						if(StorageData.m_rentalUnitInfo != null && StorageData.m_rentalUnitInfo.m_teamNo == i && StorageData.m_rentalUnitInfo.m_index == k)	 // ユニットとパイロットの編成番号が一致
						{
							cnpParam.user_ms_ids[k] = StorageData.m_rentalUnitInfo.m_unitStatus.m_saveData.user_ms_id;
							cnpParam.user_pilot_ids[k] = (StorageData.m_rentalUnitInfo.m_pilotStatus == null ? null : StorageData.m_rentalUnitInfo.m_pilotStatus.m_saveData.user_pilot_id);
						}
						else
						{
							cnpParam.user_ms_ids[k] = StorageData.m_userData.team_data[i].user_ms_ids[k];
							cnpParam.user_pilot_ids[k] = StorageData.m_userData.team_data[i].user_pilot_ids[k];
						}
					}
					m_teamStatusList[i].SetPilot(j, teamStatusInfo.m_pilotStatusArray[j].m_baseParam.pilot_mst_id, cnpParam.user_pilot_ids[j], PilotIconLongPressCB);
					m_teamStatusList[i].DispCharaSkill(j, StorageData.CheckCharaSkill(cnpParam, teamStatusInfo.m_pilotStatusArray[j].m_saveData.user_pilot_id));
				}
				else
				{
					// No pilot: an empty slot gets pilot id 0 with no handler; a unit without
					// pilot gets id 100000 with the long-press handler.
					if(isNullUnit)
					{
						m_teamStatusList[i].SetPilot(j, 0);
					}
					else
					{
						m_teamStatusList[i].SetPilot(j, 100000, null, PilotIconLongPressCB);
					}
					m_teamStatusList[i].DispCharaSkill(j, false);
				}
				// メンバが居ない時false
				m_teamStatusList[i].DispStatus(j, !isNullUnit, true);

			}
			
			// While tutorialFlag is below 99, the team organization button is suspended, disabled
			// and its collider turned off.
			if(StorageData.tutorialFlag < 99)
			{
				UIButtonControllerScript cnpButtonControllerScript = m_teamStatusList[i].m_gotoTeamOrganizationButton.GetComponent<UIButtonControllerScript>();
				cnpButtonControllerScript.suspend = true;
				cnpButtonControllerScript.isEnabled = false;
				cnpButtonControllerScript.collider.enabled = false;
			}
			
			bool isRental = false;
			// Friend marks are set only for slots 1 and 2; slot 0 is never marked here.
			if(StorageData.m_rentalUnitInfo != null)
			{
				isRental = true;
				m_teamStatusList[i].SetFriendUnitMarkEnable(1, teamStatusInfo.m_isFriendRentalArray[1], StorageData.m_rentalUnitInfo.m_isFriend);
				m_teamStatusList[i].SetFriendUnitMarkEnable(2, teamStatusInfo.m_isFriendRentalArray[2], StorageData.m_rentalUnitInfo.m_isFriend);
			}
			// Team cost is compared against the first player record's party_cost_max; the rental
			// flag goes with it.
			m_teamStatusList[i].SetTeamCost(teamStatusInfo.GetTeamTotalCost(), StorageData.m_userData.player_data[0].party_cost_max, isRental);
			m_teamStatusList[i].SetGotoTeamOrganizationButtonCB(GotoTeamOrganizationButtonCB);

			m_dispTeamStatusList.Add(m_teamStatusList[i].gameObject);
			m_dispTeamListNum++;
			dispIdx++;
		}
		
		// Arrows stay off for a single team; UpdateListArrow only acts when more than one is
		// shown.
		if(m_dispTeamListNum <= 1)
		{
			m_leftArrowSprite.enabled = false;
			m_rightArrowSprite.enabled = false;
		}
		
		// The stored team may have no panel (deleted or skipped team); team 0 is then chosen,
		// which assumes team 0 has one.
		if(m_teamStatusList[m_currnetSelectTeamNo] == null)
		{
			m_currnetSelectTeamNo = 0;
		}
		
		m_centerOnChild.CenterOn(m_teamStatusList[m_currnetSelectTeamNo].transform);
		UpdateListArrow();
		// Update picks this up and reveals the screen after m_waitTime.
		m_screenAnimePlay = true;

		// 出撃ダイアログを開いた状態で始める場合
		if(m_isStartOpenSortieDialog)
		{
			// Opening the dialog needs the panels and centering above, so this stays last.
			OnSortie();
			m_isStartOpenSortieDialog = false;
		}
	}
	
	/// <summary>
	/// Hides or shows the whole team scroll view while a detail view is up.
	/// </summary>
	private void DispTeamList(bool enable)
	{
		m_scrollView.gameObject.SetActive(enable);
	}
	
	/// <summary>
	/// Besides returning the centered panel, this updates the static current team number and team
	/// info. TeamStatusInfo methods read m_currnetSelectTeamNo to choose team_data, so it runs
	/// before any stat sum.
	/// </summary>
	private TeamStatus CurrentTeamStatus()
	{
		// 中央にあるチームNoを取得する
		m_currnetSelectTeamNo = m_centerOnChild.centeredObject.GetComponent<TeamStatus>().TeamNo;
		m_currentSelectTeamStatusInfo = m_teamStatusInfoDict[m_currnetSelectTeamNo];
		
		return m_centerOnChild.centeredObject.GetComponent<TeamStatus>();
	}
	
	/// <summary>
	/// Shifts each team panel another 10 units right, then centers again on the selected team and
	/// hides the short loading icon.
	/// </summary>
	private void RefreshTeamListPos()
	{
		for(int i=0; i<m_teamNum; i++)
		{
			if(!m_teamStatusInfoDict.ContainsKey(i))
			{
				continue;
			}
			m_teamStatusList[i].transform.localPosition += Vector3.right * 10;
		}
		m_centerOnChild.CenterOn(m_teamStatusList[m_currnetSelectTeamNo].transform);
		GssSiteServer.ForceDispShortLoadingIcon(false);
	}
	
	/// <summary>
	/// Long-pressing a unit icon opens the unit info view for that member after the screen hides;
	/// -1 means no member and does nothing.
	/// </summary>
	private void UnitIconLongPressCB(int member_no)
	{
		TeamStatus teamStatus = CurrentTeamStatus();
		
		m_currentTeamStatusUnitNo = member_no;
		if(m_currentTeamStatusUnitNo != -1)
		{
			ScreenSwitchingDirecting.Ref.ScreenHide(GotoUnitInfo);
			// ミニマップ対応
			if(MissionSelectionUi.Ref != null)
			{
				MissionSelectionUi.Ref.IsDisp = false;
			}
		}
	}

	/// <summary>
	/// Fills the unit menu dialog from the pressed button's member slot and opens it; the dialog's
	/// button 2 is suspended for the leader slot 0.
	/// </summary>
	private void UnitButtonCB()
	{
		UIButton unitButton = UIButton.current;
		TeamStatus teamStatus = CurrentTeamStatus();
		
		m_currentTeamStatusUnitNo = teamStatus.GetUnitNo(unitButton);
		if(m_currentTeamStatusUnitNo != -1)
		{
			UnitInfomation.m_backSceneNo = SceneNo.SortieConfirmation;
			GameConnectProt.s_ms_save_data unitParam = new GameConnectProt.s_ms_save_data();
			unitParam.ms_mst_id = m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[m_currentTeamStatusUnitNo].m_baseParam.ms_mst_id;
			UnitInfomation.m_msparam = unitParam;
			
			// UnitInfomation gets a save record with only ms_mst_id filled, plus this scene as its
			// back target.
			m_unitMenuDialogIcon.mainTexture = teamStatus.m_unitIcons[m_currentTeamStatusUnitNo].mainTexture;
			m_unitMenuDialogButtons[3].gameObject.GetComponent<BackKey>().enabled = true;
			
			if(m_currentTeamStatusUnitNo == 0)
			{
				m_unitMenuDialogButtons[2].GetComponent<UIButtonControllerScript>().suspend = true;
			}
			else
			{
				m_unitMenuDialogButtons[2].GetComponent<UIButtonControllerScript>().suspend = false;
			}
			
			int unitNowHp = StorageData.GetNowMsmHp(m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[m_currentTeamStatusUnitNo].m_saveData.user_ms_id);
			int unitMaxHp = m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[m_currentTeamStatusUnitNo].m_hp;
			
			m_unitMenuDialogLabels[0].text = unitNowHp.ToString() + " / " + unitMaxHp.ToString();
			m_unitMenuDialogLabels[1].text = m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[m_currentTeamStatusUnitNo].m_atk.ToString();
			m_unitMenuDialogLabels[2].text = m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[m_currentTeamStatusUnitNo].m_def.ToString();
			m_unitMenuDialogLabels[3].text = m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[m_currentTeamStatusUnitNo].m_baseParam.cost.ToString();
			// Gauge width is 150 scaled by the HP ratio: 300 of 600 gives 75. A max HP of 0 would
			// make the ratio undefined.
			m_unitMenuDialogGauge.width = (int)(150f * ((float)unitNowHp / (float)unitMaxHp));
			m_currentSelectMemberNo = m_currentTeamStatusUnitNo;
			
			m_unitMenuTweenScale.from = new Vector3(0f, 0f, 1f);
			m_unitMenuTweenScale.to = new Vector3(1f, 1f, 1f);
			m_unitMenuTweenScale.ResetToBeginning();
			m_unitMenuTweenScale.enabled = true;
			m_mask.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Closes the unit menu by reversing its tween and hiding the mask; the BackKey is disabled
	/// first so a back press cannot close it twice.
	/// </summary>
	public void CloseUnitMenuDialog()
	{
		m_unitMenuDialogButtons[3].gameObject.GetComponent<BackKey>().enabled = false;
		m_unitMenuTweenScale.from = new Vector3(1f, 1f, 1f);
		m_unitMenuTweenScale.to = new Vector3(0f, 0f, 1f);
		m_unitMenuTweenScale.ResetToBeginning();
		m_unitMenuTweenScale.enabled = true;
		m_mask.localScale = new Vector3(0f, 0f, 1f);
	}

	/// <summary>
	/// Closes the unit menu and, once its tween finishes, hides the screen and leaves for
	/// UnitInfomation; oneShot removes the handler after it runs so later closes do not repeat it.
	/// </summary>
	public void UnitInformationConfirmButtonCB()
	{
		m_unitMenuDialogButtons[3].gameObject.GetComponent<BackKey>().enabled = false;
		m_unitMenuTweenScale.onFinished = new List<EventDelegate>(
			new EventDelegate[]{
				new EventDelegate(delegate(){ ScreenSwitchingDirecting.Ref.ScreenHide(GotoUnitInfomation); })
			}
		);
		m_unitMenuTweenScale.onFinished[0].oneShot = true;

		m_unitMenuTweenScale.from = new Vector3(1f, 1f, 1f);
		m_unitMenuTweenScale.to = new Vector3(0f, 0f, 1f);
		m_unitMenuTweenScale.ResetToBeginning();
		m_unitMenuTweenScale.enabled = true;
		m_mask.localScale = new Vector3(0f, 0f, 1f);
	}

	/// <summary>
	/// Closes the unit menu; when its tween ends, the repair dialog opens with the same member's
	/// icon and live HP.
	/// </summary>
	public void HpRepairButtonCB()
	{
		m_unitMenuDialogButtons[3].gameObject.GetComponent<BackKey>().enabled = false;
		m_unitMenuTweenScale.onFinished = new List<EventDelegate>(
			new EventDelegate[]{
				new EventDelegate(delegate(){
					TeamStatus teamStatus = CurrentTeamStatus();
					m_repairDialogIcon.mainTexture = teamStatus.m_unitIcons[m_currentTeamStatusUnitNo].mainTexture;
					m_repairDialogLabel.text = "ユニットのHPを回復します";
					m_repairDialogButtons[4].gameObject.GetComponent<BackKey>().enabled = true;
					
					int unitNowHp = StorageData.GetNowMsmHp(m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[m_currentTeamStatusUnitNo].m_saveData.user_ms_id);
					int unitMaxHp = m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[m_currentTeamStatusUnitNo].m_hp;
					m_repairDialogHpLabel.text = unitNowHp.ToString() + " / " + unitMaxHp.ToString();
					// Repair gauge is 168 wide at full HP: 120 of 480 gives 42.
					m_repairDialogGauge.width = (int)(168f * ((float)unitNowHp / (float)unitMaxHp));
					
					m_repairTweenScale.from = new Vector3(0f, 0f, 1f);
					m_repairTweenScale.to = new Vector3(1f, 1f, 1f);
					m_repairTweenScale.ResetToBeginning();
					m_repairTweenScale.enabled = true;
					m_mask.localScale = Vector3.one;
				})
			}
		);

		m_unitMenuTweenScale.onFinished[0].oneShot = true;
		m_unitMenuTweenScale.from = new Vector3(1f, 1f, 1f);
		m_unitMenuTweenScale.to = new Vector3(0f, 0f, 1f);
		m_unitMenuTweenScale.ResetToBeginning();
		m_unitMenuTweenScale.enabled = true;
		m_mask.localScale = new Vector3(0f, 0f, 1f);
	}

	public void ChangeFriendUnitButtonCB()
	{
		// m_centerOnChild に振ったスクリプトにて処理を行う
	}
	
	/// <summary>
	/// Long-pressing a pilot icon opens the pilot info view for that member after the screen hides.
	/// </summary>
	private void PilotIconLongPressCB(int member_no)
	{
		TeamStatus teamStatus = CurrentTeamStatus();
		
		m_currentTeamStatusPilotNo = member_no;
		if(m_currentTeamStatusPilotNo != -1)
		{
			ScreenSwitchingDirecting.Ref.ScreenHide(GotoPilotInfo);
			// ミニマップ対応
			if(MissionSelectionUi.Ref != null)
			{
				MissionSelectionUi.Ref.IsDisp = false;
			}
		}
	}

	/// <summary>
	/// Fills and opens the pilot menu with the pilot's four attack stats for the pressed slot.
	/// </summary>
	private void PilotButtonCB()
	{
		UIButton pilotButton = UIButton.current;
		TeamStatus teamStatus = CurrentTeamStatus();
		
		m_currentTeamStatusPilotNo = teamStatus.GetPilotNo(pilotButton);
		if(m_currentTeamStatusPilotNo != -1)
		{
			UnitInfomation.m_backSceneNo = SceneNo.SortieConfirmation;
			GameConnectProt.s_ms_save_data unitParam = new GameConnectProt.s_ms_save_data();
			// Pilot flow hands UnitInfomation a save record with ms_mst_id set to 1.
			unitParam.ms_mst_id = 1;
			UnitInfomation.m_msparam = unitParam;
			
			m_pilotMenuDialogIcon.mainTexture = teamStatus.m_pilotIcons[m_currentTeamStatusPilotNo].mainTexture;
			
			m_pilotMenuDialogButtons[1].gameObject.GetComponent<BackKey>().enabled = true;
			
			m_pilotMenuDialogLabels[0].text = m_teamStatusInfoDict[teamStatus.TeamNo].m_pilotStatusArray[m_currentTeamStatusPilotNo].m_atkS.ToString();
			m_pilotMenuDialogLabels[1].text = m_teamStatusInfoDict[teamStatus.TeamNo].m_pilotStatusArray[m_currentTeamStatusPilotNo].m_atkM.ToString();
			m_pilotMenuDialogLabels[2].text = m_teamStatusInfoDict[teamStatus.TeamNo].m_pilotStatusArray[m_currentTeamStatusPilotNo].m_atkL.ToString();
			m_pilotMenuDialogLabels[3].text = m_teamStatusInfoDict[teamStatus.TeamNo].m_pilotStatusArray[m_currentTeamStatusPilotNo].m_atkX.ToString();
			
			m_pilotMenuTweenScale.from = new Vector3(0f, 0f, 1f);
			m_pilotMenuTweenScale.to = new Vector3(1f, 1f, 1f);
			m_pilotMenuTweenScale.ResetToBeginning();
			m_pilotMenuTweenScale.enabled = true;
			m_mask.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Reverses the pilot menu tween and hides the mask.
	/// </summary>
	public void ClosePilotMenuDialog()
	{
		m_pilotMenuDialogButtons[1].gameObject.GetComponent<BackKey>().enabled = false;
		m_pilotMenuTweenScale.from = new Vector3(1f, 1f, 1f);
		m_pilotMenuTweenScale.to = new Vector3(0f, 0f, 1f);
		m_pilotMenuTweenScale.ResetToBeginning();
		m_pilotMenuTweenScale.enabled = true;
		m_mask.localScale = new Vector3(0f, 0f, 1f);
	}

	/// <summary>
	/// Pilot confirm also leads to the UnitInfomation scene after the close tween, through a
	/// one-shot handler.
	/// </summary>
	public void PilotInformationConfirmButtonCB()
	{
		m_pilotMenuDialogButtons[1].gameObject.GetComponent<BackKey>().enabled = false;
		m_pilotMenuTweenScale.onFinished = new List<EventDelegate>(
			new EventDelegate[]{
				new EventDelegate(delegate(){ ScreenSwitchingDirecting.Ref.ScreenHide(GotoUnitInfomation); })
			}
		);
		m_pilotMenuTweenScale.onFinished[0].oneShot = true;
		
		m_pilotMenuTweenScale.from = new Vector3(1f, 1f, 1f);
		m_pilotMenuTweenScale.to = new Vector3(0f, 0f, 1f);
		m_pilotMenuTweenScale.ResetToBeginning();
		m_pilotMenuTweenScale.enabled = true;
		m_mask.localScale = new Vector3(0f, 0f, 1f);
	}

	/// <summary>
	/// Finds which of the three repair buttons was pressed, records its member slot and opens the
	/// repair dialog; unlike HpRepairButtonCB it does not rewrite the HP label or gauge.
	/// </summary>
	private void RepairButtonCB()
	{
		UIButton repairButton = UIButton.current;
		TeamStatus teamStatus = CurrentTeamStatus();
		
		for(int i=0; i<3; i++)
		{
			if(teamStatus.m_repairButtons[i] == repairButton)
			{
				m_currentTeamStatusUnitNo = i;
				m_repairDialogIcon.mainTexture = teamStatus.m_unitIcons[i].mainTexture;
				m_repairDialogLabel.text = "ユニットのHPを回復します";
				m_repairDialogButtons[4].gameObject.GetComponent<BackKey>().enabled = true;
				
				m_repairTweenScale.from = new Vector3(0f, 0f, 1f);
				m_repairTweenScale.to = new Vector3(1f, 1f, 1f);
				m_repairTweenScale.ResetToBeginning();
				m_repairTweenScale.enabled = true;
				m_mask.localScale = Vector3.one;
				break;
			}
		}
	}

	/// <summary>
	/// Any repair dialog button closes the repair dialog and opens the result dialog when the tween
	/// ends; the mask is left as is, so it stays shown between the two dialogs.
	/// </summary>
	public void RepairItemButtonCB()
	{
		UIButton repairItemButton = UIButton.current;
		
		for(int i=0; i<m_repairDialogButtons.Length; i++)
		{
			if(m_repairDialogButtons[i] == repairItemButton)
			{
				m_repairDialogButtons[4].gameObject.GetComponent<BackKey>().enabled = false;
				m_repairTweenScale.onFinished = new List<EventDelegate>(
					new EventDelegate[]{
						new EventDelegate(OpenRepairResultDialog)
					}
				);
				m_repairTweenScale.onFinished[0].oneShot = true;
				m_repairTweenScale.from = new Vector3(1f, 1f, 1f);
				m_repairTweenScale.to = new Vector3(0f, 0f, 1f);
				m_repairTweenScale.ResetToBeginning();
				m_repairTweenScale.enabled = true;
			}
		}
	}

	/// <summary>
	/// Reverses the repair tween and hides the mask; ResponseUnitHpRepair also calls it before
	/// opening the result dialog.
	/// </summary>
	public void CloseRepairDialog()
	{
		m_repairDialogButtons[4].gameObject.GetComponent<BackKey>().enabled = false;
		m_repairTweenScale.from = new Vector3(1f, 1f, 1f);
		m_repairTweenScale.to = new Vector3(0f, 0f, 1f);
		m_repairTweenScale.ResetToBeginning();
		m_repairTweenScale.enabled = true;
		m_mask.localScale = new Vector3(0f, 0f, 1f);
	}

	/// <summary>
	/// Opening the result dialog shows the mask again, so it works after CloseRepairDialog has
	/// hidden it.
	/// </summary>
	private void OpenRepairResultDialog()
	{
		m_repairResultDialogButtons[0].gameObject.GetComponent<BackKey>().enabled = true;
		m_repairResultTweenScale.from = new Vector3(0f, 0f, 1f);
		m_repairResultTweenScale.to = new Vector3(1f, 1f, 1f);
		m_repairResultTweenScale.ResetToBeginning();
		m_repairResultTweenScale.enabled = true;
		m_mask.localScale = Vector3.one;
	}

	public void CloseRepairResultDialog()
	{
		m_repairResultDialogButtons[0].gameObject.GetComponent<BackKey>().enabled = false;
		m_repairResultTweenScale.from = new Vector3(1f, 1f, 1f);
		m_repairResultTweenScale.to = new Vector3(0f, 0f, 1f);
		m_repairResultTweenScale.ResetToBeginning();
		m_repairResultTweenScale.enabled = true;
		m_mask.localScale = new Vector3(0f, 0f, 1f);
	}

	/// <summary>
	/// Handles a friend button: the first pass finds whether the current team already rents a slot,
	/// the second finds which slot's button was pressed and either refuses, jumps straight to the
	/// rental scene, or shows a confirm dialog for the unit that would be replaced.
	/// </summary>
	private void FriendButtonCB()
	{
		UIButton friendButton = UIButton.current;
		TeamStatus teamStatus = CurrentTeamStatus();
		
		bool isExistUnitRental = false;
		for(int i=0; i<3; i++)
		{
			if(m_currentSelectTeamStatusInfo.m_isFriendRentalArray[i])
			{
				isExistUnitRental = true;
			}
		}
		
		for(int i=0; i<3; i++)
		{
			if(teamStatus.m_friendButtons[i] == friendButton)
			{
				bool isExistNow = false;
				// A second rental is refused only when another slot holds the rental; pressing the
				// slot that already holds it goes on to the rental flow.
				if(isExistUnitRental && !m_currentSelectTeamStatusInfo.m_isFriendRentalArray[i])
				{
					// 別の枠でレンタルしている
					isExistNow = true;
				}
				
				if(isExistNow)
				{
					CommonMessageDialogScript.DialogSetting message = new CommonMessageDialogScript.DialogSetting();
					message.SetMessage("すでにレンタルしているので\nレンタルできません");
					message.SetButton("OK", CommonMessageDialogScript.DialogSetting.ButtonColor.Blue, () => {});
					CommonMessageDialogScript.Ref.OpenDialog(message);
				}
				else
				{
					m_friendDialogButtons[1].gameObject.GetComponent<BackKey>().enabled = true;
					
					TeamStatusInfo reverseTeamStatus = m_reverseTeamStatusInfoDict[teamStatus.TeamNo];
					
					// The player's own lineup decides the path: an empty original slot goes
					// straight to the rental scene with null unit and pilot passed on.
					if(reverseTeamStatus.m_unitStatusArray[i] == null)
					{
						FriendUnitRental.m_changeTeamIndex = m_currnetSelectTeamNo;
						FriendUnitRental.m_changeIndex = i;
						FriendUnitRental.m_unitStatus = null;
						FriendUnitRental.m_pilotStatus = null;
						m_currentSelectMemberNo = i;
						
						ScreenSwitchingDirecting.Ref.ScreenHide(GotoFriendUnitRental);
						// ミニマップ対応
						if(MissionSelectionUi.Ref != null)
						{
							MissionSelectionUi.Ref.Hide();
						}
						break;
					}
					else
					{
						// ミニマップ対応
						if(MissionSelection.IsExistUi)
						{
							MissionSelectionUi.Ref.IsDisp = false;
						}

						m_friendDialogIcon.GetComponent<AssetBundleTexture>().StartLoadMsmThumbnail( reverseTeamStatus.m_unitStatusArray[i].m_baseParam.ms_mst_id );
						m_rentalCustomizeIcon.gameObject.SetActive(CustomPartsCommon.isCustomPertsEquipment(reverseTeamStatus.m_unitStatusArray[i].m_saveData));
						// Current HP is the saved live value for an owned slot; a slot that
						// currently holds a rental shows max HP for both.
						int unitMaxHp = reverseTeamStatus.m_unitStatusArray[i].m_saveData.max_hp;
						int unitNowHp = unitMaxHp;
						if(!m_currentSelectTeamStatusInfo.m_isFriendRentalArray[i])
						{
							unitNowHp = StorageData.GetNowMsmHp(reverseTeamStatus.m_unitStatusArray[i].m_saveData.user_ms_id);
						}
					
						m_friendDialogLabels[0].text = unitNowHp.ToString() + " / " + unitMaxHp.ToString();
						m_friendDialogLabels[1].text = TeamStatusInfo.GetUnitPlusPilotAtk(reverseTeamStatus.m_unitStatusArray[i], reverseTeamStatus.m_pilotStatusArray[i]).ToString();
						m_friendDialogLabels[2].text = reverseTeamStatus.m_unitStatusArray[i].m_def.ToString();
						// Cost shown is unit cost plus pilot cost, with 0 for a missing pilot: 12
						// plus 8 shows "20".
						short pilotCost = (reverseTeamStatus.m_pilotStatusArray[i] == null ? (short)0 : (short)reverseTeamStatus.m_pilotStatusArray[i].m_baseParam.cost);
						m_friendDialogLabels[3].text = (reverseTeamStatus.m_unitStatusArray[i].m_baseParam.cost + pilotCost).ToString();
						m_friendDialogGauge.width = (int)(187f * ((float)unitNowHp / (float)unitMaxHp));
						
						// These statics tell FriendUnitRental which team and slot it replaces and
						// what was there.
						FriendUnitRental.m_changeTeamIndex = m_currnetSelectTeamNo;
						FriendUnitRental.m_changeIndex = i;
						FriendUnitRental.m_unitStatus = reverseTeamStatus.m_unitStatusArray[i];
						FriendUnitRental.m_pilotStatus = reverseTeamStatus.m_pilotStatusArray[i];
						m_currentSelectMemberNo = i;
						
						m_friendTweenScale.from = new Vector3(0f, 0f, 1f);
						m_friendTweenScale.to = new Vector3(1f, 1f, 1f);
						m_friendTweenScale.ResetToBeginning();
						m_friendTweenScale.enabled = true;
						m_mask.localScale = Vector3.one;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Confirms the friend dialog: both buttons are disabled to block a second press, and the
	/// rental scene is entered once the close tween ends.
	/// </summary>
	public void FriendDialgOkButtonCB()
	{
		// ミニマップ対応
		if(MissionSelection.IsExistUi)
		{
			MissionSelectionUi.Ref.IsDisp = true;
		}
		m_friendDialogButtons[0].GetComponent<UIButtonControllerScript>().isEnabled = false;
		m_friendDialogButtons[1].GetComponent<UIButtonControllerScript>().isEnabled = false;
		m_friendTweenScale.onFinished = new List<EventDelegate>(
			new EventDelegate[]{
				new EventDelegate(delegate(){ ScreenSwitchingDirecting.Ref.ScreenHide(GotoFriendUnitRental);
								// ミニマップ対応
								if(MissionSelectionUi.Ref != null)
								{
									MissionSelectionUi.Ref.Hide();
								}
						})
			}
		);

		m_friendTweenScale.from = new Vector3(1f, 1f, 1f);
		m_friendTweenScale.to = new Vector3(0f, 0f, 1f);
		m_friendTweenScale.ResetToBeginning();
		m_friendTweenScale.enabled = true;
		m_mask.localScale = new Vector3(0f, 0f, 1f);
	}

	/// <summary>
	/// Cancels the friend dialog and restores the minimap display.
	/// </summary>
	public void FriendDialgCancelButtonCB()
	{
		// ミニマップ対応
		if(MissionSelection.IsExistUi)
		{
			MissionSelectionUi.Ref.IsDisp = true;
		}
		
		m_friendDialogButtons[1].gameObject.GetComponent<BackKey>().enabled = false;
		m_friendTweenScale.from = new Vector3(1f, 1f, 1f);
		m_friendTweenScale.to = new Vector3(0f, 0f, 1f);
		m_friendTweenScale.ResetToBeginning();
		m_friendTweenScale.enabled = true;
		m_mask.localScale = new Vector3(0f, 0f, 1f);
	}
	
	/// <summary>
	/// Asks before removing a rental; OK runs ClearUnitRental, CANCEL does nothing.
	/// </summary>
	private void ReturnButtonCB()
	{
		CommonMessageDialogScript.DialogSetting message = new CommonMessageDialogScript.DialogSetting();
		message.SetMessage("レンタルしたユニットを外して\n元のユニットに戻しますか？");
		message.SetButton(2, new string[]{"OK", "CANCEL"}, new CommonMessageDialogScript.DialogSetting.ButtonColor[]{CommonMessageDialogScript.DialogSetting.ButtonColor.Red, CommonMessageDialogScript.DialogSetting.ButtonColor.Blue}, new EventDelegate.Callback[]{ClearUnitRental, () => {}});
		CommonMessageDialogScript.Ref.OpenDialog(message);
	}
	
	/// <summary>
	/// The rental record must be cleared before ResetTeamUI, which reads it to build skill team
	/// records and the cost flag.
	/// </summary>
	private void ClearUnitRental()
	{
		StorageData.m_rentalUnitInfo = null;
		ResetTeamUI();
	}
	
	/// <summary>
	/// Puts every team back to the player's own lineup and redraws each slot that held a unit.
	/// Slots that were empty are skipped; a rented slot whose original was empty ends up drawn as
	/// empty.
	/// </summary>
	private void ResetTeamUI()
	{
		for(int i=0; i<m_teamNum; i++)
		{
			if(!m_teamStatusInfoDict.ContainsKey(i))
			{
				continue;
			}
			
			TeamStatusInfo teamStatusInfo = m_teamStatusInfoDict[i];
			
			for(int j=0; j<3; j++)
			{
				if(teamStatusInfo.m_unitStatusArray[j] == null)
				{
					continue;
				}
				
				teamStatusInfo.m_unitStatusArray[j] = null;
				teamStatusInfo.m_pilotStatusArray[j] = null;
				teamStatusInfo.m_unitStatusArray[j] = m_reverseTeamStatusInfoDict[i].m_unitStatusArray[j];
				teamStatusInfo.m_pilotStatusArray[j] = m_reverseTeamStatusInfoDict[i].m_pilotStatusArray[j];
				teamStatusInfo.m_isFriendRentalArray[j] = false;

				if(teamStatusInfo.m_unitStatusArray[j] != null)
				{
					m_teamStatusList[i].SetUnit(j, m_msDic[teamStatusInfo.m_unitStatusArray[j].m_baseParam.ms_mst_id].name, teamStatusInfo.m_unitStatusArray[j].m_baseParam.ms_mst_id, StorageData.GetNowMsmHp(teamStatusInfo.m_unitStatusArray[j].m_saveData.user_ms_id), teamStatusInfo.m_unitStatusArray[j].m_hp, UnitIconLongPressCB, null, RepairButtonCB, FriendButtonCB, ReturnButtonCB);
					m_teamStatusList[i].setCustomIcon(j, CustomPartsCommon.isCustomPertsEquipment(teamStatusInfo.m_unitStatusArray[j].m_saveData));
				}
				else
				{
					m_teamStatusList[i].SetUnit(j, string.Empty, 0, 0, 1, null, null, null, FriendButtonCB, ReturnButtonCB);
					m_teamStatusList[i].setCustomIcon(j, false);
				}
				
				if(teamStatusInfo.m_pilotStatusArray[j] != null)
				{
					GameConnectProt.s_team_save_data cnpParam = new GameConnectProt.s_team_save_data();
					for(int k=0; k<3; k++)
					{
						if(StorageData.m_rentalUnitInfo != null && StorageData.m_rentalUnitInfo.m_teamNo == i && StorageData.m_rentalUnitInfo.m_index == k)	 // ユニットとパイロットの編成番号が一致
						{
							cnpParam.user_ms_ids[k] = StorageData.m_rentalUnitInfo.m_unitStatus.m_saveData.user_ms_id;
							cnpParam.user_pilot_ids[k] = (StorageData.m_rentalUnitInfo.m_pilotStatus == null ? null : StorageData.m_rentalUnitInfo.m_pilotStatus.m_saveData.user_pilot_id);
						}
						else
						{
							cnpParam.user_ms_ids[k] = StorageData.m_userData.team_data[i].user_ms_ids[k];
							cnpParam.user_pilot_ids[k] = StorageData.m_userData.team_data[i].user_pilot_ids[k];
						}
					}
					m_teamStatusList[i].SetPilot(j, teamStatusInfo.m_pilotStatusArray[j].m_baseParam.pilot_mst_id, cnpParam.user_pilot_ids[j], PilotIconLongPressCB);
					m_teamStatusList[i].DispCharaSkill(j, StorageData.CheckCharaSkill(cnpParam, teamStatusInfo.m_pilotStatusArray[j].m_saveData.user_pilot_id));
				}
				else
				{
					if(teamStatusInfo.m_unitStatusArray[j] != null)
					{
						m_teamStatusList[i].SetPilot(j, 100000, null, PilotIconLongPressCB);
					}
					else
					{
						m_teamStatusList[i].SetPilot(j, 0);
					}
					m_teamStatusList[i].DispCharaSkill(j, false);
				}
				// Status is shown only when a unit remains in the slot after restoring.
				m_teamStatusList[i].DispStatus(j, teamStatusInfo.m_unitStatusArray[j] != null, true);
				
				// Every redrawn slot gets the friend button back and loses the friend mark.
				m_teamStatusList[i].ChangeFriendButton(j, true);
				m_teamStatusList[i].SetFriendUnitMarkEnable(j, false, false);
			}
			
			bool isRental = false;
			if(StorageData.m_rentalUnitInfo != null)
			{
				isRental = true;
			}
			m_teamStatusList[i].SetTeamCost(teamStatusInfo.GetTeamTotalCost(), StorageData.m_userData.player_data[0].party_cost_max, isRental);
			m_teamStatusList[i].SetGotoTeamOrganizationButtonCB(GotoTeamOrganizationButtonCB);
		}
	}
	
	/// <summary>
	/// Called once after the first display: multiplayer missions let each panel decide its friend
	/// button display, solo missions show it only for slots not holding a rental.
	/// </summary>
	private void SetButtonActive()
	{
		for(int i=0; i<m_teamNum; i++)
		{
			if(!m_teamStatusInfoDict.ContainsKey(i))
			{
				continue;
			}
			
			for(int j=0; j<3; j++)
			{
				TeamStatusInfo teamStatusInfo = m_teamStatusInfoDict[i];
				
				if( m_isMulti )
				{
					m_teamStatusList[i].setFriendButtonDisp();
				}
				else
				{
					m_teamStatusList[i].ChangeFriendButton(j, !m_teamStatusInfoDict[i].m_isFriendRentalArray[j]);
				}
			}
		}
	}
	
	/// <summary>
	/// Keeps the current team data for the return trip, then pushes the next scene and destroys
	/// this one.
	/// </summary>
	private void GotoUnitInfomation()
	{
		m_isUpdateInfoOnDestroyScene = false;
		SceneManager.Push(SceneNo.UnitInfomation);
		SceneManager.CurrentSceneDestroy();
	}
	
	/// <summary>
	/// Keeps the team data so the return from FriendUnitRental finds StorageData.m_rentalUnitInfo
	/// and applies it in CreateTeamList.
	/// </summary>
	private void GotoFriendUnitRental()
	{
		m_isUpdateInfoOnDestroyScene = false;
		SceneManager.Push(SceneNo.FriendUnitRental);
		SceneManager.CurrentSceneDestroy();
	}

	/// <summary>
	/// Refused with a message in multiplayer; otherwise flags the confirm dialog to reopen on
	/// return and leaves for the item list.
	/// </summary>
	public void SelectItemButtonCB()
	{
		if(m_multiMode || m_isMulti)
		{
			CommonMessageDialogScript.Ref.OpenDialog(LanguageManager.Format("マルチ出撃では、アイテムをセットできません"), "OK", true, () => {});
			return;
		}

		m_isStartOpenSortieDialog = true;
		SortieItemList.m_backSceneNo = SceneNo.SortieConfirmation;
		ScreenSwitchingDirecting.Ref.ScreenHide(GotoItemList);
	}
	
	private void GotoItemList()
	{
		m_isUpdateInfoOnDestroyScene = false;
		SceneManager.Push(SceneNo.SortieItemList);
		SceneManager.CurrentSceneDestroy();
	}

	/// <summary>
	/// While a rental is active, asks before going on. Leaving this way keeps
	/// m_isUpdateInfoOnDestroyScene true, so the next Start runs InfoSetting, which sets the rental
	/// to null.
	/// </summary>
	public void GotoTeamOrganizationButtonCB()
	{
		if(StorageData.m_rentalUnitInfo != null)
		{
			CommonMessageDialogScript.DialogSetting message = new CommonMessageDialogScript.DialogSetting();
			message.SetMessage("ユニットレンタル中は\nチーム編成を行えません\n\nレンタルしたユニットを一旦\n解除しますがよろしいですか？");
			message.SetButton(2, new string[]{"OK", "CANCEL"}, new CommonMessageDialogScript.DialogSetting.ButtonColor[]{CommonMessageDialogScript.DialogSetting.ButtonColor.Red, CommonMessageDialogScript.DialogSetting.ButtonColor.Blue}, new EventDelegate.Callback[]{GotoTeamOrganization, () => {}});
			CommonMessageDialogScript.Ref.OpenDialog(message);
		}
		else
		{
			GotoTeamOrganization();
		}
	}
	
	private void GotoTeamOrganization()
	{
		// Stores the centered team as the battle team so team organization and the next Start open
		// on it.
		StorageData.m_battleTeamId = m_centerOnChild.centeredObject.GetComponent<TeamStatus>().TeamNo;
		TeamOrganization.m_backSceneNo = SceneNo.SortieConfirmation;
		// The scene is pushed before the screen hides; GotoNextScene then only destroys this
		// scene.
		SceneManager.Push(SceneNo.TeamOrganization);
		ScreenSwitchingDirecting.Ref.ScreenHide(GotoNextScene);
		if(MissionSelectionUi.Ref != null)
		{
			MissionSelectionUi.Ref.Hide();
		}
	}

	private void GotoNextScene()
	{
		SceneManager.CurrentSceneDestroy();
	}

	// 援助要請のボタンが出たときの挙動
	public void OnRequestSupport()
	{
		m_requestDialogButtons[2].gameObject.GetComponent<BackKey>().enabled = true;
		m_requestTweenScale.from = new Vector3(0f, 0f, 1f);
		m_requestTweenScale.to = new Vector3(1f, 1f, 1f);
		m_requestTweenScale.ResetToBeginning();
		m_requestTweenScale.enabled = true;
		m_mask.localScale = Vector3.one;
	}

	/// <summary>
	/// Sends a friend support request; the three request buttons stay suspended until
	/// RequestSupportDialogCancelButtonCB releases them.
	/// </summary>
	public void RequestFriendButtonCB()
	{
		GameConnectProt.call_for_support_arms_Q tempInfo = new GameConnectProt.call_for_support_arms_Q();
		tempInfo.ex_mission_id = 9;	//特定援助イベント中
		tempInfo.ex_mission_cnt = 1;	//特定援助イベント中
		tempInfo.type = 1;	//依頼タイプ（0:ランダム、1:フレンド）

		GssSiteServer.ConnectWithTicket<GameConnectProt.call_for_support_arms_R>(tempInfo, ResponseRequestFirend);
		foreach(UIButton button in m_requestDialogButtons)
		{
			button.GetComponent<UIButtonControllerScript>().suspend = true;
		}
	}

	/// <summary>
	/// The friend reply is not read: the same message opens whatever the result.
	/// </summary>
	private void ResponseRequestFirend(GameConnect.GssProtocolBase cR)
	{
		OpenDialogRequestFirend();
	}
	
	private void OpenDialogRequestFirend()
	{
		CommonMessageDialogScript.DialogSetting message = new CommonMessageDialogScript.DialogSetting();
		message.SetMessage("フレンドに\n援護要請を出しました");
		message.SetButton("OK", CommonMessageDialogScript.DialogSetting.ButtonColor.Blue, RequestSupportDialogCancelButtonCB);
		CommonMessageDialogScript.Ref.OpenDialog(message);
	}

	/// <summary>
	/// Same request with type 0 instead of 1.
	/// </summary>
	public void RequestRandomButtonCB()
	{
		GameConnectProt.call_for_support_arms_Q tempInfo = new GameConnectProt.call_for_support_arms_Q();
		tempInfo.ex_mission_id = 9;	//特定援助イベント中
		tempInfo.ex_mission_cnt = 1;	//特定援助イベント中
		tempInfo.type = 0;	//依頼タイプ（0:ランダム、1:フレンド）

		GssSiteServer.ConnectWithTicket<GameConnectProt.call_for_support_arms_R>(tempInfo, ResponseRequestRandom);
		foreach(UIButton button in m_requestDialogButtons)
		{
			button.GetComponent<UIButtonControllerScript>().suspend = true;
		}
	}

	/// <summary>
	/// The number of reached users comes from the reply; any connection error shows 0.
	/// </summary>
	private void ResponseRequestRandom(GameConnect.GssProtocolBase cR)
	{
		int num = 0;
		GameConnectError result = cR._error;
		if(result == GameConnectError.NONE)
		{
			GameConnectProt.call_for_support_arms_R receiveResult = (GameConnectProt.call_for_support_arms_R)cR;
			num = receiveResult.num;
		}
		OpenDialogRequestRandom(num);
	}
	
	private void OpenDialogRequestRandom(int num)
	{
		CommonMessageDialogScript.DialogSetting message = new CommonMessageDialogScript.DialogSetting();
		message.SetMessage(num.ToString() + "人のユーザーに\n援護要請を出しました");
		message.SetButton("OK", CommonMessageDialogScript.DialogSetting.ButtonColor.Red, RequestSupportDialogCancelButtonCB);
		CommonMessageDialogScript.Ref.OpenDialog(message);
	}

	/// <summary>
	/// Releases the request buttons, then closes the request dialog with its tween and mask.
	/// </summary>
	public void RequestSupportDialogCancelButtonCB()
	{
		foreach(UIButton button in m_requestDialogButtons)
		{
			button.GetComponent<UIButtonControllerScript>().suspend = false;
		}
		m_requestDialogButtons[2].gameObject.GetComponent<BackKey>().enabled = false;
		m_requestTweenScale.from = new Vector3(1f, 1f, 1f);
		m_requestTweenScale.to = new Vector3(0f, 0f, 1f);
		m_requestTweenScale.ResetToBeginning();
		m_requestTweenScale.enabled = true;
		m_mask.localScale = new Vector3(0f, 0f, 1f);
	}

	/// <summary>
	/// Opens the confirm dialog for a solo run in a multiplayer mission: Photon goes to offline
	/// mode, totals count only the leader, and only slot 0's icon is shown.
	/// </summary>
	public void OnSortieSoro()
	{
		// ミニマップ対応
		if(MissionSelection.IsExistUi)
		{
			MissionSelectionUi.Ref.IsDisp = false;
		}
		if(!PhotonNetwork.offlineMode){ PhotonNetwork.offlineMode = true; }
		m_confirmDialogButtons[0].GetComponent<UIButtonControllerScript>().isEnabled = true;     // ソロプレイ時、リーダーのみ出撃ボタンを押せるようにする
		m_confirmDialogButtons[1].GetComponent<UIButtonControllerScript>().isEnabled = true;
		
		TeamStatus teamStatus = CurrentTeamStatus();
		int teamId = teamStatus.TeamNo;
		// true limits the totals to member slot 0.
		SetConfirmDialogStatus(true);
		
		UIButton sortieButton = UIButton.current;
		
		
		for(int i=0; i<3; i++)
		{
			int unitMstId = (m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[i] == null ? 0 : m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[i].m_saveData.ms_mst_id);
			// Only the leader slot with a unit gets an icon; its object is moved to slot 1's
			// position. All other slots, including an empty leader, have their icon object
			// deactivated.
			if(unitMstId > 0 && i == 0)
			{
				m_confirmDialogIcons[i].GetComponent<AssetBundleTexture>().StartLoadMsmThumbnail(unitMstId);
				m_confirmDialogIcons[i].GetComponent<BoxCollider>().enabled = true;
				m_confirmDialogNoneIcons[i].enabled = false;
				m_confirmDialogSpecialEffects[i].SetActive(false);
				if(CustomPartsCommon.isCustomPertsEquipment(m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[i].m_saveData)){
					m_customizeIcon[i].gameObject.SetActive(true);
				}else{
					m_customizeIcon[i].gameObject.SetActive(false);
				}
				
				m_confirmDialogIcons[i].GetComponent<BoxCollider>().gameObject.transform.localPosition = m_confirmDialogIcons[1].GetComponent<BoxCollider>().gameObject.transform.localPosition;
			}
			else
			{
				m_confirmDialogIcons[i].GetComponent<BoxCollider>().gameObject.SetActive(false);
				m_confirmDialogNoneIcons[i].enabled = true;
				m_customizeIcon[i].gameObject.SetActive(false);
			}
		}
		m_confirmDialogButtons[1].gameObject.GetComponent<BackKey>().enabled = true;
		
		GameConnectProt.s_item_save_data[] itemDatas = StorageData.m_itemSaveDataList.ToArray();

		// A chosen item is kept only if it is in the inventory with a positive count: for
		// inventory ids [3, 5] and a chosen 7, the last pass resets the id to 0; a listed id with
		// count 0 is also reset.
		if(StorageData.SortieItemId != 0)
		{
			for(int i=0;i<itemDatas.Length;i++)
			{
				if(itemDatas[i].item_mst_id == StorageData.SortieItemId)
				{
					// アイテムあったなら
					if(itemDatas[i].num <= 0)
					{
						StorageData.SortieItemId = 0;
					}
					break;
				}
				else if(i == itemDatas.Length-1)
				{
					StorageData.SortieItemId = 0;
				}
			}			
		}

		int itemId = StorageData.SortieItemId;		
		if(itemId > 0)
		{
			m_sortieItemTexture.StartLoadItemThumbnail(itemId);
			m_sortieItemNoneSprite.enabled = false;
			m_sortieItemRedSignalSprite.enabled = false;
		}
		
		
		// 代用品のアイテムが無ければ別方式
		bool isEmptyRepairItem = true;
		// The item button is suspended only when the player owns no item with common_type 1.
		for(int i = 0; i < itemDatas.Length; i++)
		{
			if(itemDatas[i].common_type == 1)
			{
				isEmptyRepairItem = false;
				break;
			}
		}
		if(isEmptyRepairItem)
		{
			m_sortieItemButtonCtrl.suspend = true;
			m_sortieItemRedSignalSprite.enabled = false;
		}
		else
		{
			m_sortieItemButtonCtrl.suspend = false;
			m_sortieItemRedSignalSprite.enabled = false;
		}
		

		m_comment.text = LanguageManager.getText("リーダーのみがクエストに出撃します\nよろしいですか？");
		// Marks the dialog open for IsOpenDialog until ConfirmCancelButtonCB.
		m_isOpenDialog = true;
		m_confirmTweenScale.from = new Vector3(0f, 0f, 1f);
		m_confirmTweenScale.to = new Vector3(1f, 1f, 1f);
		m_confirmTweenScale.ResetToBeginning();
		m_confirmTweenScale.enabled = true;
		m_mask.localScale = Vector3.one;
		
	}
	/// <summary>
	/// Sets the final Photon protocol again (Udp for cloud, Tcp for server) before multiSelect
	/// starts the room flow.
	/// </summary>
	public void OnSortieMulti()
	{
		if(StorageData.m_photonCloudMode){
			PhotonNetwork.SwitchToProtocol(ExitGames.Client.Photon.ConnectionProtocol.Udp);
		}else{
			PhotonNetwork.SwitchToProtocol(ExitGames.Client.Photon.ConnectionProtocol.Tcp);
		}
		multiSelect.startup();
		
		// ミニマップ対応
		if(MissionSelectionUi.Ref != null)
		{
			MissionSelectionUi.Ref.IsDisp = false;
		}

	}

	/// <summary>
	/// Opens the confirm dialog for the centered team. It first sends the tutorial step, then
	/// checks that no owned unit is at 0 HP; if one is, the item screen opens instead and the
	/// method returns without the dialog.
	/// </summary>
	public void OnSortie()
	{
		// チュートリアルの進行フラグを送信する
		int kTutPatternToSortie = 65;
		// The tutorial step 65 is sent only while tutorialFlag is below 65.
		if(StorageData.tutorialFlag < kTutPatternToSortie)
		{
			int errorNo = (kTutPatternToSortie);
			StorageData.sendTutorialFlg(errorNo, delegate(){/*Do not Anything*/});
		}
	
		if( MissionSelection.IsExistUi )
		{
			MissionSelectionUi.Ref.IsDisp = false;
		}

		// 現在選択中のチームのユニットとパイロットどっちも大丈夫かどうか一番最初にチェック.
		TeamStatus teamStatus = CurrentTeamStatus();
		int teamId = teamStatus.TeamNo;

		UnitSelect.UnitStatus emptyHpUnit = null;
		for(int i=0; i < m_teamStatusInfoDict[teamId].m_unitStatusArray.Length; i++)
		{
			// Rented units and empty slots are not checked for HP; the first owned unit at 0 HP or
			// less stops the loop.
			if(m_teamStatusInfoDict[teamId].m_unitStatusArray[i] == null || m_teamStatusInfoDict[teamId].m_isFriendRentalArray[i])
			{
				continue;
			}

			// ユニットのHPが0かどうか.
			if(StorageData.GetNowMsmHp(m_teamStatusInfoDict[teamId].m_unitStatusArray[i].m_saveData.user_ms_id) <= 0)
			{
				m_currentTeamStatusUnitNo = i;
				emptyHpUnit = m_teamStatusInfoDict[teamId].m_unitStatusArray[i];
				
				// アイテム使用画面を開く.
				TitleBoard.Ref.OnItemButton();
				
				// TitleBoard要素をいじれるように設定.
				TeamRepair.Ref.HpLackMessage = true;
				
				TeamRepair.m_repairTeamId = teamId;
				
				return;
			}
		}

		SetConfirmDialogStatus();

		UIButton sortieButton = UIButton.current;
		
		for(int i=0; i<3; i++)
		{
			int unitMstId = (m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[i] == null ? 0 : m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[i].m_saveData.ms_mst_id);
			
			// Every slot with a unit gets its thumbnail, a live collider and its custom parts
			// icon; empty slots show the none icon.
			if(unitMstId > 0)
			{
				m_confirmDialogIcons[i].GetComponent<AssetBundleTexture>().StartLoadMsmThumbnail(unitMstId);
				m_confirmDialogIcons[i].GetComponent<BoxCollider>().enabled = true;
				m_confirmDialogNoneIcons[i].enabled = false;
				if(CustomPartsCommon.isCustomPertsEquipment(m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[i].m_saveData)){
					m_customizeIcon[i].gameObject.SetActive(true);
				}else{
					m_customizeIcon[i].gameObject.SetActive(false);
				}
				
				bool isSpecialEffective = false;
				
				// Effectiveness markers are never set for multi missions.
				if(!StorageData.isMultiMission())
				{
					// マルチプレイは常に相性を表示しない
					//相性取得処理
					isSpecialEffective = StorageData.IsExistEffectivenessData(unitMstId, true);
				}
				m_confirmDialogSpecialEffects[i].SetActive(isSpecialEffective);
			}
			else
			{
				m_confirmDialogIcons[i].GetComponent<BoxCollider>().enabled = false;
				m_confirmDialogNoneIcons[i].enabled = true;
				m_confirmDialogSpecialEffects[i].SetActive(false);
				m_customizeIcon[i].gameObject.SetActive(false);
			}
		}
		m_confirmDialogButtons[1].gameObject.GetComponent<BackKey>().enabled = true;
		
		GameConnectProt.s_item_save_data[] itemDatas = StorageData.m_itemSaveDataList.ToArray();

		// Same inventory check as in OnSortieSoro: a chosen item missing from the inventory or at
		// count 0 resets SortieItemId to 0.
		if(StorageData.SortieItemId != 0)
		{
			for(int i=0;i<itemDatas.Length;i++)
			{
				if(itemDatas[i].item_mst_id == StorageData.SortieItemId)
				{
					// アイテムあったなら
					if(itemDatas[i].num <= 0)
					{
						StorageData.SortieItemId = 0;
					}
					break;
				}
				else if(i == itemDatas.Length-1)
				{
					StorageData.SortieItemId = 0;
				}
			}			
		}

		int itemId = StorageData.SortieItemId;		
		if(itemId > 0)
		{
			m_sortieItemTexture.StartLoadItemThumbnail(itemId);
			m_sortieItemNoneSprite.enabled = false;
			m_sortieItemRedSignalSprite.enabled = false;
		}
		
		
		// 代用品のアイテムが無ければ別方式
		bool isEmptyRepairItem = true;
		for(int i = 0; i < itemDatas.Length; i++)
		{
			if(itemDatas[i].common_type == 1)
			{
				isEmptyRepairItem = false;
				break;
			}
		}
		// Only the no-item case changes the item button here.
		if(isEmptyRepairItem)
		{
			m_sortieItemButtonCtrl.suspend = true;
			m_sortieItemRedSignalSprite.enabled = false;
		}
		

		m_isOpenDialog = true;
		m_confirmTweenScale.from = new Vector3(0f, 0f, 1f);
		m_confirmTweenScale.to = new Vector3(1f, 1f, 1f);
		m_confirmTweenScale.ResetToBeginning();
		m_confirmTweenScale.enabled = true;
		m_mask.localScale = Vector3.one;
	}

	/// <summary>
	/// Fills the breakdown and confirm labels for the centered team; one=true limits sums to the
	/// leader slot.
	/// </summary>
	private void SetConfirmDialogStatus(bool one = false)
	{
		TeamStatus teamStatus = CurrentTeamStatus();
		int teamId = teamStatus.TeamNo;
		// 機種情報ラベルの修正
		m_unitInfoBdLabels[0].text = ( m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[0] == null ? string.Empty : m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[0].m_baseParam.weapon_name);
		m_unitInfoBdLabels[1].text = ( m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[0] == null ? string.Empty : StorageData.m_spSkillBaseParamDict[m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[0].m_baseParam.skill_id[0]].name);
		m_unitInfoBdLabels[2].text = ( m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[1] == null ? string.Empty : m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[1].m_baseParam.weapon_name);
		m_unitInfoBdLabels[3].text = ( m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[1] == null ? string.Empty : StorageData.m_spSkillBaseParamDict[m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[1].m_baseParam.skill_id[0]].name);
		m_unitInfoBdLabels[4].text = ( m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[2] == null ? string.Empty : m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[2].m_baseParam.weapon_name);
		m_unitInfoBdLabels[5].text = ( m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[2] == null ? string.Empty : StorageData.m_spSkillBaseParamDict[m_teamStatusInfoDict[teamStatus.TeamNo].m_unitStatusArray[2].m_baseParam.skill_id[0]].name);
		
		// GetTotalUnitHp already adds the full skill HP bonus, so subtracting GetCharaSkillHpUp
		// leaves plain unit HP: units 1000, 800 and 900 with a bonus of 150 give 2850 - 150 =
		// 2700, and with one=true 1150 - 150 = 1000.
		int hp = m_teamStatusInfoDict[teamId].GetTotalUnitHp(one) - m_teamStatusInfoDict[teamId].GetCharaSkillHpUp();
		int hp_up = m_teamStatusInfoDict[teamId].GetCharaSkillHpUp(one);
		
		// Base unit attack per battle type 1 to 4, without pilot or support.
		int unit_type_1_atk = m_teamStatusInfoDict[teamId].GetTotalUnitTypeAtk(1, one);
		int unit_type_2_atk = m_teamStatusInfoDict[teamId].GetTotalUnitTypeAtk(2, one);
		int unit_type_3_atk = m_teamStatusInfoDict[teamId].GetTotalUnitTypeAtk(3, one);
		int unit_type_4_atk = m_teamStatusInfoDict[teamId].GetTotalUnitTypeAtk(4, one);
		int total_unit_atk = unit_type_1_atk + unit_type_2_atk + unit_type_3_atk + unit_type_4_atk;
		
		// Pilot growth and character skill attack per battle type.
		int unit_type_1_pilot_atk = m_teamStatusInfoDict[teamId].GetTotalUnitTypePilotAtk(1, one);
		int unit_type_2_pilot_atk = m_teamStatusInfoDict[teamId].GetTotalUnitTypePilotAtk(2, one);
		int unit_type_3_pilot_atk = m_teamStatusInfoDict[teamId].GetTotalUnitTypePilotAtk(3, one);
		int unit_type_4_pilot_atk = m_teamStatusInfoDict[teamId].GetTotalUnitTypePilotAtk(4, one);
		int total_unit_pilot_atk = unit_type_1_pilot_atk + unit_type_2_pilot_atk + unit_type_3_pilot_atk + unit_type_4_pilot_atk;
		
		// Support attack per battle type; the overall support total below comes from
		// GetAllSupportAtk, which is not limited by one.
		int unit_type_1_support_atk = m_teamStatusInfoDict[teamId].GetBattleTypeSupportAtk(1, one);
		int unit_type_2_support_atk = m_teamStatusInfoDict[teamId].GetBattleTypeSupportAtk(2, one);
		int unit_type_3_support_atk = m_teamStatusInfoDict[teamId].GetBattleTypeSupportAtk(3, one);
		int unit_type_4_support_atk = m_teamStatusInfoDict[teamId].GetBattleTypeSupportAtk(4, one);
		int total_unit_support_atk = m_teamStatusInfoDict[teamId].GetAllSupportAtk();
		
		// 各ステータスの設定
		m_totalBdLabels[0].text = hp.ToString();
		m_totalBdLabels[1].text = (total_unit_atk).ToString();
		// CorrectionValueSign returns an empty string, so each bonus label is just the number in
		// parentheses, such as "(150)".
		string signStr = CorrectionValueSign(hp_up);
		m_totalBdLabels[2].text = "(" + signStr + hp_up + ")";
		signStr = CorrectionValueSign(total_unit_pilot_atk + total_unit_support_atk);
		m_totalBdLabels[3].text = "(" + signStr + (total_unit_pilot_atk + total_unit_support_atk) + ")";
		
		signStr = CorrectionValueSign(unit_type_1_pilot_atk + unit_type_1_support_atk);
		m_nearBdLabels[0].text = unit_type_1_atk.ToString();
		m_nearBdLabels[1].text = "(" + signStr + (unit_type_1_pilot_atk + unit_type_1_support_atk) +")";
		signStr = CorrectionValueSign(unit_type_2_pilot_atk + unit_type_2_support_atk);
		m_middleBdLabels[0].text = unit_type_2_atk.ToString();
		m_middleBdLabels[1].text = "(" + signStr + (unit_type_2_pilot_atk + unit_type_2_support_atk) +")";
		signStr = CorrectionValueSign(unit_type_3_pilot_atk + unit_type_3_support_atk);
		m_farBdLabels[0].text = unit_type_3_atk.ToString();
		m_farBdLabels[1].text = "(" + signStr + (unit_type_3_pilot_atk + unit_type_3_support_atk) +")";
		signStr = CorrectionValueSign(unit_type_4_pilot_atk + unit_type_4_support_atk);
		m_spBdLabels[0].text = unit_type_4_atk.ToString();
		m_spBdLabels[1].text = "(" + signStr + (unit_type_4_pilot_atk + unit_type_4_support_atk) +")";
		
		// Confirm labels show base plus bonuses: with hp 2700 and hp_up 150 the first label reads
		// "2850".
		m_confirmDialogStatusLabels[0].text = (hp + hp_up).ToString();
		m_confirmDialogStatusLabels[1].text = (total_unit_atk + total_unit_pilot_atk + total_unit_support_atk).ToString();
		m_confirmDialogStatusLabels[2].text = (unit_type_1_atk + unit_type_1_pilot_atk + unit_type_1_support_atk).ToString();
		m_confirmDialogStatusLabels[3].text = (unit_type_2_atk + unit_type_2_pilot_atk + unit_type_2_support_atk).ToString();
		m_confirmDialogStatusLabels[4].text = (unit_type_3_atk + unit_type_3_pilot_atk + unit_type_3_support_atk).ToString();
		m_confirmDialogStatusLabels[5].text = (unit_type_4_atk + unit_type_4_pilot_atk + unit_type_4_support_atk).ToString();
	}

	/// <summary>
	/// Returns an empty string for every input.
	/// </summary>
	private string CorrectionValueSign(int c_value)
	{
		string result = string.Empty;
		return result;
	}

	/// <summary>
	/// Confirms the sortie: checks that the chosen item is allowed, records team and mission,
	/// closes the dialog and, when the close tween ends, hides the screen and starts the solo
	/// request or the offline multiplayer room.
	/// </summary>
	public void ConfirmOkButtonCB()
	{	//もし不具合時は終了
		// When missions are disabled app-wide, the dialog just closes.
		if( AppMainScript.DisablePlayMission ) {
			ConfirmCancelButtonCB();
			return;
		}

		//時間クリアミッションかチェック
		QuestData.MissionClearCondition tMissionClearCondition = QuestData.MissionClearCondition.None;
		QuestData tQuestData = CsvbManager.GetQuestData( m_missionBase.mission_id );
		if( tQuestData!=null ) {
			tMissionClearCondition = (QuestData.MissionClearCondition)tQuestData.m_clearCondition;
		}
		//指定ミッションで使用不可能なアイテムのチェック
		if( tMissionClearCondition==QuestData.MissionClearCondition.TimeClear ) {
			// Item ids 15 and 16 are refused when the quest's clear condition is TimeClear, with a
			// message naming the item; the dialog stays open.
			if( StorageData.SortieItemId==15 || StorageData.SortieItemId==16 ) {
				GameConnectProt.s_item_base_param tItemBaseParam = StorageData.m_itemBaseParamDict[StorageData.SortieItemId];
				if( tItemBaseParam!=null ) {
					string tMessage = string.Format(LanguageManager.getText("このクエストでは「{0}」は使用できません"),tItemBaseParam.name);
					CommonMessageDialogScript.Ref.OpenDialog(tMessage, "OK", false, () => {});
					return;
				}
			}
		}

		TeamStatus teamStatus = CurrentTeamStatus();
		int teamId = teamStatus.TeamNo;
		
		// チュートリアルの処理
		int kTutPatternConfirmOk = 99;
		// Tutorial step 99 is sent once, along with a PartyTrack tutorial event.
		if(StorageData.tutorialFlag < kTutPatternConfirmOk)
		{
			int errorNo = (kTutPatternConfirmOk);
			StorageData.sendTutorialFlg(errorNo, delegate(){/*Do not Anything*/});

			AppMainScript.sendPartyTrackEvent(AppMainScript.PartyTrackEventType.Tutorial);
		}

		// Both confirm buttons are disabled so the sortie cannot be requested twice.
		m_confirmDialogButtons[0].GetComponent<UIButtonControllerScript>().isEnabled = false;
		m_confirmDialogButtons[1].GetComponent<UIButtonControllerScript>().isEnabled = false;
		
		StorageData.saveData.m_appData.m_battleTeamId = teamId;
		StorageData.m_sortieMissionId = m_missionBase.mission_id;
		// The close tween starts here; EventDelegate.Set below replaces its onFinished before it
		// ends, so the handler runs when the dialog has closed.
		ConfirmCancelButtonCB();

		EventDelegate.Set(m_confirmTweenScale.onFinished, delegate(){
			QuickRepairCapsule.initRepairHistory();
			ResidentUIManager.Ref.ShortcutkeySuspend(false);
			if(!m_isMulti){
			ScreenSwitchingDirecting.Ref.ScreenHide(RequestSortie);
			} else {
			ScreenSwitchingDirecting.Ref.ScreenHide(multiManager.CreateMultiplayRoom_Q_Offline);
			}
			if(MissionSelection.IsExistUi)
			{
				MissionSelectionUi.Ref.Hide();
			}
		});
		m_confirmTweenScale.onFinished[0].oneShot = true;

		// Shortcut keys are suspended until the handler above releases them.
		ResidentUIManager.Ref.ShortcutkeySuspend(true);
	}
	
	// HPを回復する用アイテムを選んだ
	public void SelectRepairButtonCB()
	{
		UIButton repairButton = UIButton.current;
		
		for(int i=0; i<m_repairDialogButtons.Length; i++)
		{
			if(repairButton == m_repairDialogButtons[i])
			{
				m_repairItemId = m_repairItemList[i].item_mst_id;
				
				// アイテムを使いながら情報でのリクエストをする
				RequestUnitHpRepair(m_repairItemId);
				break;
			}
		}
	}
    
    // まずは数が足りているか確認するためにパケットを投げて見る
    private void RequestUnitHpRepair(int mst_id)
    {
		GameConnectProt.ms_hp_potion_Q tempInfo = new GameConnectProt.ms_hp_potion_Q();
		tempInfo.user_ms_id = m_currentSelectTeamStatusInfo.m_unitStatusArray[m_currentTeamStatusUnitNo].m_saveData.user_ms_id;
		tempInfo.item_mst_id = mst_id;
		m_repairBeforeHp = StorageData.GetNowMsmHp(tempInfo.user_ms_id);
		
		GssSiteServer.ConnectWithTicket<GameConnectProt.ms_hp_potion_R>(tempInfo, ResponseUnitHpRepair);
		foreach(UIButton button in m_repairDialogButtons)
		{
			button.GetComponent<UIButtonControllerScript>().suspend = true;
		}
    }
    
    // HP回復に成功した場合の返事
    private void ResponseUnitHpRepair(GameConnect.GssProtocolBase cR)
    {
		GameConnectError result = cR._error;
		if(result != GameConnectError.NONE)
		{
			return;
		}
		GameConnectProt.ms_hp_potion_R receiveResult = (GameConnectProt.ms_hp_potion_R)cR;
		
		int hpBeforeResult = m_repairBeforeHp;
		int hpResult = receiveResult.hp;
		int hpMax = m_currentSelectTeamStatusInfo.m_unitStatusArray[m_currentTeamStatusUnitNo].m_hp;
		
		m_repairResultDialogHpLabelBefore.text = hpBeforeResult.ToString() + " / " + hpMax.ToString();
		m_repairResultDialogGaugeBefore.width = (int)(168f * ((float)hpBeforeResult / (float)hpMax));
		m_repairResultDialogHpLabelAfter.text = hpResult.ToString() + " / " + hpMax.ToString();
		m_repairResultDialogGaugeAfter.width = (int)(168f * ((float)hpResult / (float)hpMax));

		int originalRestNum = 0;
		// Takes the inventory count of the used item; with duplicate entries the last one wins.
		for(int i = 0; i < StorageData.m_itemSaveDataList.Count; i++)
		{
			if(m_repairItemId == StorageData.m_itemSaveDataList[i].item_mst_id)
			{
				originalRestNum = StorageData.m_itemSaveDataList[i].num;
			}
		}
		
		// The stored count is lowered by the reply's item_num and clamped at zero: a count of 5
		// and item_num 4 pass 1 to DeleteSaveDataItem.
		int storageRestNum = originalRestNum - receiveResult.item_num;
		if(storageRestNum < 0)
		{
			storageRestNum = 0;
		}
		
		StorageData.DeleteSaveDataItem(m_repairItemId, storageRestNum);

		m_repairResultDialogRestNumLabel.text = receiveResult.item_num.ToString();

		// Applied before the dialogs switch so the panel already shows the new HP.
		ResetStatus(hpResult);
		
		CloseRepairDialog();
		OpenRepairResultDialog();
    }
    
    /// <summary>
    /// Writes the repaired HP into the unit's save record (the live and reverse entries share this
    /// object), redraws the slot and refreshes its HP, attack and defense.
    /// </summary>
    private void ResetStatus(int reset_hp)
    {
		int teamId = m_centerOnChild.centeredObject.GetComponent<TeamStatus>().TeamNo;
		
		m_currentSelectTeamStatusInfo.m_unitStatusArray[m_currentTeamStatusUnitNo].m_saveData.hp = reset_hp;
		m_reverseTeamStatusInfoDict[teamId].m_unitStatusArray[m_currentTeamStatusUnitNo].m_saveData.hp = reset_hp;
		
		m_teamStatusList[teamId].SetUnit(m_currentTeamStatusUnitNo, m_currentSelectTeamStatusInfo.m_unitStatusArray[m_currentTeamStatusUnitNo].m_baseParam.name, m_currentSelectTeamStatusInfo.m_unitStatusArray[m_currentTeamStatusUnitNo].m_baseParam.ms_mst_id, m_currentSelectTeamStatusInfo.m_unitStatusArray[m_currentTeamStatusUnitNo].m_saveData.hp, m_currentSelectTeamStatusInfo.m_unitStatusArray[m_currentTeamStatusUnitNo].m_hp, UnitIconLongPressCB, null, RepairButtonCB, FriendButtonCB, ReturnButtonCB);
		
		int hp = (m_currentSelectTeamStatusInfo.m_unitStatusArray[m_currentTeamStatusUnitNo] == null ? 0 : m_currentSelectTeamStatusInfo.m_unitStatusArray[m_currentTeamStatusUnitNo].m_saveData.hp);
		int hpMax = m_currentSelectTeamStatusInfo.m_unitStatusArray[m_currentTeamStatusUnitNo].m_hp;
		int atk = m_currentSelectTeamStatusInfo.GetUnitPlusPilotAtk(m_currentTeamStatusUnitNo);
		int def = (m_currentSelectTeamStatusInfo.m_unitStatusArray[m_currentTeamStatusUnitNo] == null ? 0 : m_currentSelectTeamStatusInfo.m_unitStatusArray[m_currentTeamStatusUnitNo].m_def);
		m_teamStatusList[teamId].SetStatus(m_currentTeamStatusUnitNo, hp, hpMax, atk, def);
    }

	/// <summary>
	/// Per-frame refresh outside multiplayer: owned units show live HP, and only the centered team
	/// gets recovery buttons for units below max HP. If any is below max, the title board's item
	/// button is highlighted.
	/// </summary>
	private void UpdateStatus()
	{
		for(int i=0; i<m_teamNum; i++)
		{
			if(!m_teamStatusInfoDict.ContainsKey(i))
			{
				continue;
			}
			
			bool isThisTeam = false;
			bool isExistRecovery = false;
			if(m_centerOnChild.centeredObject.GetComponent<TeamStatus>().TeamNo == i)
			{
				isThisTeam = true;
			}

			TeamStatusInfo teamStatusInfo = m_teamStatusInfoDict[i];
			for(int j=0; j<3; j++)
			{
				if(teamStatusInfo.m_unitStatusArray[j] != null)
				{
					if(!m_teamStatusInfoDict[i].m_isFriendRentalArray[j])
					{
						// ユニット、レンタルじゃない場合
						int hpMax = teamStatusInfo.m_unitStatusArray[j].m_saveData.max_hp;
						int hp = StorageData.GetNowMsmHp(teamStatusInfo.m_unitStatusArray[j].m_saveData.user_ms_id);
						
						// マルチのチームは更新しない
						if(!m_multiMode){ m_teamStatusList[i].UpdateStatus(j, hp, hpMax); }
						
						if(isThisTeam)
						{
							if(hpMax == hp)
							{
								m_teamStatusList[i].RecoveryButtonEnable(j, false, OpenRecovery);
							}
							else
							{
								m_teamStatusList[i].RecoveryButtonEnable(j, true, OpenRecovery);
								isExistRecovery = true;
							}
						}
						else
						{
							m_teamStatusList[i].RecoveryButtonEnable(j, false, OpenRecovery);
						}
					}
					else
					{
						// ユニット、レンタルの場合
						int hp = (int)teamStatusInfo.m_unitStatusArray[j].m_saveData.hp;
                    	// マルチのチームは更新しない
                    	if(!m_multiMode && !m_isMulti){ m_teamStatusList[i].UpdateStatus(j, hp, hp); }
					}
				}
			}
			
			if(isThisTeam)
			{
				m_titleBoardScript.ItemButtonEffectEnable(isExistRecovery);
			}
		}
	}

	/// <summary>
	/// Pins both map textures to 727 wide every frame, but only when both UITexture references were
	/// found.
	/// </summary>
	private void UpdateUITexStatus()
	{
		if( m_GroundTex != null && m_TerrainTex != null )
		{
			m_GroundTex.width = 727;
			m_TerrainTex.width = 727;
		}
	}

	/// <summary>
	/// Recovery button handler: sets the repair team from the centered panel, then opens the item
	/// screen from the title board.
	/// </summary>
	private void OpenRecovery()
	{
		OpenTeamRepairCB();
		m_titleBoardScript.OnItemButton();
	}
	
	
	/// <summary>
	/// Builds the mission start request for the stored battle team. The bench index is the first
	/// rented slot among 1 and 2, or 7 when neither is rented; 7 also makes guest_id 0, and any
	/// other value sends the rental owner's user_id.
	/// </summary>
	private void RequestSortie()
	{
		byte friendRentalBench = 7;
		for(byte i=1; i<3; i++)
		{
			if(m_currentSelectTeamStatusInfo.m_isFriendRentalArray[i])
			{
				friendRentalBench = i;
				break;
			}
		}
	
		GameConnectProt.mission_start_Q tempInfo = new GameConnectProt.mission_start_Q();
		tempInfo.mission_id = m_missionBase.mission_id;
		// team_data is indexed by m_battleTeamId set in ConfirmOkButtonCB, and its team_index is
		// what the server gets.
		tempInfo.team_index = StorageData.m_userData.team_data[StorageData.saveData.m_appData.m_battleTeamId].team_index;
		tempInfo.bench_index = friendRentalBench;
		tempInfo.item_mst_id = StorageData.SortieItemId;
		tempInfo.guest_id = (friendRentalBench == 7 ? 0 : StorageData.m_rentalUnitInfo.m_rentalUserInfo.user_id);
		
		GssSiteServer.ConnectWithTicket<GameConnectProt.mission_start_R>(tempInfo, ResponseSortie);
	}
	
	/// <summary>
	/// Stores the start reply; an error reply returns without change. A new mission is marked
	/// started, then the fade begins when open_status is 1, or the schedule is shown and the player
	/// returns to quest selection.
	/// </summary>
	private void ResponseSortie(GameConnect.GssProtocolBase cR)
	{
		GameConnectError result = cR._error;
		if(result != GameConnectError.NONE)
		{
			return;
		}
		GameConnectProt.mission_start_R receiveResult = (GameConnectProt.mission_start_R)cR;
		
		m_missionStart = receiveResult;

		if(m_missionSave.mission_status == StorageData.M_MISSION_STATUS_NEW){
			m_missionSave.mission_status = StorageData.M_MISSION_STATUS_START;
			StorageData.UpdateSaveDataMission(m_missionSave);
		}
		
		if(m_missionStart.open_status == 1)
		{
			FadeStart();
		}
		else
		{
			int timeLength = m_missionStart.time_data_num;
			string time_str = string.Empty;
			// A full-width colon is inserted after the second character of each start and end
			// string, one line per time window.
			for(int i=0; i<timeLength; i++)
			{
				string startTime = m_missionStart.start_time_array[i];
				string endTime = m_missionStart.end_time_array[i];
				time_str += "\n";
				time_str += startTime.Insert(2, "：");
				time_str += "　～　";
				time_str += endTime.Insert(2, "：");
			}
			time_str = "現在は出撃できません\n次の開催時刻までお待ちください\n\n【　開催時刻　】" + time_str;
			
			CommonMessageDialogScript.Ref.OpenDialog(time_str, "OK", true, delegate(){ScreenSwitch.GotoScene(SceneNo.QuestSelection, string.Empty);});
		}
	}

	/// <summary>
	/// Closes the confirm dialog, restores the minimap, clears IsOpenDialog and closes any open
	/// breakdown panels.
	/// </summary>
	public void ConfirmCancelButtonCB()
	{
		// ミニマップ対応
		if(MissionSelection.IsExistUi)
		{
			MissionSelectionUi.Ref.IsDisp = true;
		}
		m_confirmDialogButtons[1].gameObject.GetComponent<BackKey>().enabled = false;
		m_confirmTweenScale.from = new Vector3(1f, 1f, 1f);
		m_confirmTweenScale.to = new Vector3(0f, 0f, 1f);
		m_confirmTweenScale.ResetToBeginning();
		m_confirmTweenScale.enabled = true;
		
		m_isOpenDialog = false;
		m_mask.localScale = new Vector3(0f, 0f, 1f);
		AllCloseBreakDown();
	}
	
	public void FadeStart()
	{
		// The fade's end callback is named by the string "GotoActionScene", so that method's name
		// must stay the same.
		CriSoundManager.PlayCommonSe("SE_SYS_STAGE_WIPE");
		ScreenEffectScript.FadeOutBegin(m_fadeDuration, gameObject, "GotoActionScene");
	}
	
	public void FadeStartOnline(bool offline)
	{
		CriSoundManager.PlayCommonSe("SE_SYS_STAGE_WIPE");
		// Same fade, but its end is named "responceMultiSoroSortie", which hands over to
		// multiManager.
		ScreenEffectScript.FadeOutBegin(m_fadeDuration, gameObject, "responceMultiSoroSortie");
	}
	
	public void responceMultiSoroSortie(){
		multiManager.responceBattle();
	}
	
	private void GotoMultiConnect(){
	}
	
	/// <summary>
	/// Builds StorageData.m_missionStartInfo from the start reply and enters the offline action
	/// scene. ms_list slots line up with team slots 0 to 2, so it must not be longer than the
	/// team's unit array.
	/// </summary>
	private void GotoActionScene()
	{
		if(StorageData.m_missionResultInfo != null){ StorageData.m_missionResultInfo.multiplay_info = null; }
		StorageData.m_multiPlayInfo = null;
		StorageData.m_missionStartInfo = new StorageData.MissionStartInfo();
		StorageData.m_missionStartInfo.limit_time = m_missionStart.limit_time;
		StorageData.m_missionStartInfo.ms_list = m_missionStart.ms_list;
		// レンタル枠以外は、現在のHPで上書きする
		int frindBench = -1;
		// Finds the rented slot among 1 and 2; -1 means none.
		for(int i = 1; i < 3; i++)
		{
			if(m_currentSelectTeamStatusInfo.m_isFriendRentalArray[i])
			{
				frindBench = i;
				break;
			}
		}
		// Every non-rented slot with a unit gets its max HP and live HP from this screen, so
		// damage taken earlier carries into battle; the rented slot keeps the reply's values.
		for(int i = 0; i < StorageData.m_missionStartInfo.ms_list.Length; i++)
		{
			if(frindBench == i) continue;
			if(m_currentSelectTeamStatusInfo.m_unitStatusArray[i] != null)
			{
				StorageData.m_missionStartInfo.ms_list[i].max_hp = m_currentSelectTeamStatusInfo.m_unitStatusArray[i].m_hp;
				StorageData.m_missionStartInfo.ms_list[i].hp = StorageData.GetNowMsmHp(m_currentSelectTeamStatusInfo.m_unitStatusArray[i].m_saveData.user_ms_id);
			}
		}
		
		// Without a rental in the lineup, the rental record is dropped before battle.
		if(frindBench == -1)
		{
			// レンタルが無いなら
			StorageData.m_rentalUnitInfo = null;
		}
		
		StorageData.m_missionStartInfo.param_list = m_missionStart.param_list;
		StorageData.m_missionStartInfo.pilot_list = m_missionStart.pilot_list;
		// One PilotStatus per pilot in the reply, in reply order.
		foreach(GameConnectProt.s_pilot_save_data param in StorageData.m_missionStartInfo.pilot_list)
		{
			StorageData.m_missionStartInfo.m_pilotStatus.Add( new UnitSelect.PilotStatus( param ) );
		}
		
		StorageData.m_missionStartInfo.m_mission_start_R = m_missionStart;
		
		StorageData.m_battleTeamId = m_centerOnChild.centeredObject.GetComponent<TeamStatus>().TeamNo;
		// Leader id is fixed at 0.
		StorageData.m_battleTeamLeaderID = 0;	// リーダにあたるものが無いので固定
		
		SceneManager.Push(SceneNo.OfflineAction);
		SceneManager.CurrentSceneDestroy();
	}

	/// <summary>
	/// Shows the breakdown panel whose trigger fired, matched by index.
	/// </summary>
	public void OpenBreakDownButtonCB()
	{
		UIEventTrigger breakDownButton = UIEventTrigger.current;
		for(int i=0; i<m_breakDownButtons.Length; i++)
		{
			if(breakDownButton == m_breakDownButtons[i])
			{
				m_breakDownObjects[i].SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// Panels are closed only while the confirm dialog transform still has a positive x scale.
	/// </summary>
	public void AllCloseBreakDown()
	{
		if(m_confirmTweenScale.transform.localScale.x > 0)
		{
			for(int i=0; i<m_breakDownObjects.Length; i++)
			{
				m_breakDownObjects[i].SetActive(false);
			}
		}
	}

	// 右上ボタン.
	public void SortieBack()
	{
		if(m_detailsObject == null && m_unitInfoObject == null && m_pilotInfoObject == null)
		{
			// ミニマップ対応
			if(!MissionSelection.IsExistUi || MissionSelectionUi.Ref == null || !MissionSelectionUi.Ref.IsDispDetail)
			{
				if(m_multiMode){
					MultiBack();
				} else {
					ScreenSwitchingDirecting.Ref.ScreenHide(GotoQuestSelection);
					if(MissionSelectionUi.Ref != null)
					{
						MissionSelectionUi.Ref.Hide();
					}
				}
			}
			else
			{
				MissionSelectionUi.Ref.HideDetail();
			}
		}
		else
		{
			ScreenSwitchingDirecting.Ref.ScreenHide(GotoSortieConfirmation);
		}
	}

	/// <summary>
	/// Returns from the detail, unit or pilot view: it destroys spawned views, reshows panels and
	/// buttons to match solo, mission-level multiplayer or room mode, and redisplays the screen.
	/// </summary>
	private void GotoSortieConfirmation()
	{
		// During the tutorial the back key stays suspended; otherwise shortcut keys are released.
		if(StorageData.tutorialFlag < 99)
		{
			ResidentUIManager.Ref.BackKeySuspend(true);
		}
		else
		{
			ResidentUIManager.Ref.ShortcutkeySuspend(false);
		}
		
		if(m_detailsObject != null)
		{
			Destroy(m_detailsObject);
		}
		if(m_unitInfoObject != null)
		{
			Destroy(m_unitInfoObject);
		}
		if(m_pilotInfoObject != null)
		{
			Destroy(m_pilotInfoObject);
		}

		// ミニマップ対応
		if(MissionSelectionUi.Ref != null)
		{
			MissionSelectionUi.Ref.IsDisp = true;
		}
		
		if(!MissionSelection.IsExistUi)
		{
			m_missionInfo.SetActive(true);
		}	
		
		// Room mode keeps scrolling, arrows and sortie buttons off and shows user names; otherwise
		// scrolling and arrows come back and names are hidden.
		if(m_multiMode){
			m_titleBoardScript.SetTitle("マルチプレイ", SortieBack);
			m_sortie_soro.SetActive(false);
			m_sortie_multi.SetActive(false);
			m_scrollView.enabled = false;
			m_arrow.SetActive(false);
			ResidentUIManager.Ref.ShortcutKeyActiveSwitch(false, true);
			for(int i=0;i<m_teamStatusList.Length;i++){
				if(m_teamStatusList[i] == null){ continue; }
				m_teamStatusList[i].RecoveryButtonEnableAll(false);
				m_teamStatusList[i].setUserNameActiveAll(true);
			}
		} else {
			m_titleBoardScript.SetTitle("出撃確認", SortieBack);
			m_scrollView.enabled = true;
			m_arrow.SetActive(true);
			ResidentUIManager.Ref.ShortcutKeyActiveSwitch(true, true);
			for(int i=0;i<m_teamStatusList.Length;i++){
				if(m_teamStatusList[i] == null){ continue; }
				m_teamStatusList[i].setUserNameActiveAll(false);
			}
		}


		DispTeamList(true);

		m_requestSupport.SetActive(true);
		if(m_isExMission)
		{
			m_raidBoss.SetActive(true);
		}

		// Solo missions restore the single sortie button and the Back title button; multiplayer
		// missions show the solo and multi pair only outside room mode and switch every recovery
		// button off.
		if(!m_isMulti){
			m_sortie.SetActive(true);
			m_sortie_soro.SetActive(false);
			m_sortie_multi.SetActive(false);
			m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.Back);
		} else {
			m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem);
			if(!m_multiMode){
				m_sortie_soro.SetActive(true);
				m_sortie_multi.SetActive(true);
			} else {
				m_sortie_soro.SetActive(false);
				m_sortie_multi.SetActive(false);
			}
			
			for(int i=0;i<m_teamStatusList.Length;i++){
				if(m_teamStatusList[i]==null){ continue; }
				for(int j=0;j<m_teamStatusList[i].m_recoveryButtonObj.Length;j++){
					m_teamStatusList[i].RecoveryButtonEnable(j, false, OpenRecovery);
				}
			}
		}
		
		if(m_isMulti || m_multiMode){ setupUnitHp_Multiplay(); }

		// RefreshTeamListPos is both handed to ScreenDisplay and called directly, so it can run
		// more than once per return.
		ScreenSwitchingDirecting.Ref.ScreenDisplay(RefreshTeamListPos);
		RefreshTeamListPos();
	}

	/// <summary>
	/// Multiplayer HP display: owned units show max_hp as both current and max, rented units show
	/// their saved HP as both.
	/// </summary>
	public void setupUnitHp_Multiplay(){
		for(int i=0;i<m_teamStatusList.Length;i++){
			if(m_teamStatusList[i]==null){ continue; }
			// Panel index i equals team number, so a non-null panel always has a dictionary entry.
			TeamStatusInfo teamStatusInfo = m_teamStatusInfoDict[i];
			for(int j=0; j<3; j++)
			{
				if(teamStatusInfo.m_unitStatusArray[j] != null)
				{
					if(!m_teamStatusInfoDict[i].m_isFriendRentalArray[j])
					{
						int hpMax = teamStatusInfo.m_unitStatusArray[j].m_saveData.max_hp;
						m_teamStatusList[i].UpdateStatus(j, hpMax, hpMax);
					}
					else
					{
						int hp = (int)teamStatusInfo.m_unitStatusArray[j].m_saveData.hp;
						m_teamStatusList[i].UpdateStatus(j, hp, hp);
					}
				}
			}
		}
	}

	/// <summary>
	/// Goes back to MissionSelection when its UI exists, otherwise to QuestSelection, then destroys
	/// this scene.
	/// </summary>
	private void GotoQuestSelection()
	{
		if(MissionSelection.IsExistUi)
		{
			MissionSelectionUi.Ref.ChangeChronicleTopObject();
			
			SceneManager.Push(SceneNo.MissionSelection);
		}
		else
		{
			SceneManager.Push(SceneNo.QuestSelection);
		}
		SceneManager.CurrentSceneDestroy();
	}
	
	/// <summary>
	/// Opens mission details after the screen hides; also used as the MissionSelection UI's detail
	/// callback.
	/// </summary>
	public void MissionDetailsButton()
	{
		ScreenSwitchingDirecting.Ref.ScreenHide(GotoMissionDetail);
	}
	
	/// <summary>
	/// Hides the main screen groups and team list; the detail prefab is spawned only when no
	/// MissionSelection UI exists, since that UI then shows details itself.
	/// </summary>
	private void GotoMissionDetail()
	{
		m_missionInfo.SetActive(false);
		m_sortie.SetActive(false);
		m_sortie_multi.SetActive(false);
		m_sortie_soro.SetActive(false);
		m_useItem.SetActive(false);
		m_requestSupport.SetActive(false);
		if(!m_isExMission)
		{
			m_raidBoss.SetActive(false);
		}
		m_arrow.SetActive(false);
		
		DispTeamList(false);
		
		m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem);
		
		TeamStatus teamStatus = CurrentTeamStatus();
		
		if(!MissionSelection.IsExistUi)
		{
			m_detailsObject = Instantiate(m_missionDetailsPrefab) as GameObject;
			m_detailsObject.transform.parent = m_centerRoot;
			m_detailsObject.transform.localPosition = Vector3.zero;
			m_detailsObject.transform.localScale = Vector3.one;
		}
		
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}
	
	/// <summary>
	/// Builds the unit info view for m_currentTeamStatusUnitNo, with back and tap both returning
	/// through GotoSortieConfirmation.
	/// </summary>
	private void GotoUnitInfo()
	{
		if(StorageData.tutorialFlag < 99)
		{
			ResidentUIManager.Ref.BackKeySuspend(false);
		}
		m_titleBoardScript.SetTitle("ユニット詳細", () => ScreenSwitchingDirecting.Ref.ScreenHide(GotoSortieConfirmation));
		
		m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem);
		
		
		m_missionInfo.SetActive(false);
		m_sortie.SetActive(false);
		m_sortie_multi.SetActive(false);
		m_sortie_soro.SetActive(false);
		m_useItem.SetActive(false);
		m_requestSupport.SetActive(false);
		if(!m_isExMission)
		{
			m_raidBoss.SetActive(false);
		}
		m_arrow.SetActive(false);
		
		DispTeamList(false);

		TeamStatus teamStatus = CurrentTeamStatus();

		m_unitInfoObject = Instantiate(m_unitInfoPrefab) as GameObject;
		m_unitInfoObject.transform.parent = m_centerRoot;
		m_unitInfoObject.transform.localPosition = Vector3.zero;
		m_unitInfoObject.transform.localScale = Vector3.one;
		UnitInfo unitInfoScript = m_unitInfoObject.GetComponent<UnitInfo>();
		unitInfoScript.OnClickCB = () => ScreenSwitchingDirecting.Ref.ScreenHide(GotoSortieConfirmation);
		unitInfoScript.EnableSpSkill(true);
		unitInfoScript.EnableRecGauge(false);
		unitInfoScript.SettingBoxCollider(new Vector3(0f, 67f, 0f), new Vector3(680f, 600f, 1f));

		// Only when both the mission and the room are multiplayer does the data come from
		// multiManager; otherwise it comes from the static current team info set by
		// CurrentTeamStatus.
		if(m_isMulti && m_multiMode){
			unitInfoScript.SetParameter(multiManager.getUnitSaveData(m_currentTeamStatusUnitNo), true);
		}else{
			unitInfoScript.SetParameter(m_currentSelectTeamStatusInfo.m_unitStatusArray[m_currentTeamStatusUnitNo].m_saveData, false);
		}
		
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}
	
	/// <summary>
	/// Builds the pilot info view for m_currentTeamStatusPilotNo; a slot without pilot passes null
	/// save data.
	/// </summary>
	private void GotoPilotInfo()
	{
		if(StorageData.tutorialFlag < 99)
		{
			ResidentUIManager.Ref.BackKeySuspend(false);
		}
		m_titleBoardScript.SetTitle(PilotInfo.TitleName, () => ScreenSwitchingDirecting.Ref.ScreenHide(GotoSortieConfirmation));
		m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem);
		m_missionInfo.SetActive(false);
		m_sortie.SetActive(false);
		m_sortie_multi.SetActive(false);
		m_sortie_soro.SetActive(false);
		m_useItem.SetActive(false);
		m_requestSupport.SetActive(false);
		if(!m_isExMission)
		{
			m_raidBoss.SetActive(false);
		}
		m_arrow.SetActive(false);
		
		DispTeamList(false);

		TeamStatus teamStatus = CurrentTeamStatus();

		m_pilotInfoObject = Instantiate(m_pilotInfoPrefab) as GameObject;
		m_pilotInfoObject.transform.parent = m_centerRoot;
		m_pilotInfoObject.transform.localPosition = Vector3.zero;
		m_pilotInfoObject.transform.localScale = Vector3.one;
		PilotInfo pilotInfoScript = m_pilotInfoObject.GetComponent<PilotInfo>();
		UnitSelect.PilotStatus ps = null;	//マルチだとnullになる
		if(m_isMulti && m_multiMode){
			pilotInfoScript.Setup(multiManager.getPilotSaveData(m_currentTeamStatusPilotNo),
				delegate(){ ScreenSwitchingDirecting.Ref.ScreenHide(GotoSortieConfirmation); }
				);
		} else {
			ps = m_currentSelectTeamStatusInfo.m_pilotStatusArray[m_currentTeamStatusPilotNo];
			pilotInfoScript.Setup( ps != null ? ps.m_saveData : null,
				delegate(){ ScreenSwitchingDirecting.Ref.ScreenHide(GotoSortieConfirmation); }
				);
		}
		
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}
	
	/// <summary>
	/// Updates the arrows only when the centered panel has changed: first panel shows right only,
	/// last shows left only, any middle one shows both.
	/// </summary>
	private void UpdateListArrow()
	{
		if(m_dispTeamListNum > 1)
		{
			GameObject center = m_centerOnChild.centeredObject;
			if(m_currentCenterObject != center)
			{
				m_currentCenterObject = center;
				
				if(m_dispTeamStatusList[0] == m_currentCenterObject)
				{
					m_leftArrowSprite.enabled = false;
					m_rightArrowSprite.enabled = true;
				}
				else if(m_dispTeamStatusList[m_dispTeamStatusList.Count-1] == m_currentCenterObject)
				{
					m_leftArrowSprite.enabled = true;
					m_rightArrowSprite.enabled = false;
				}
				else
				{
					m_leftArrowSprite.enabled = true;
					m_rightArrowSprite.enabled = true;
				}
			}
		}
	}
	
	// マルチプレイ用
	private void initStatusObject(){
		for(int i=0; i<m_teamNum; i++)
		{
			if(m_teamStatusList[i] == null)
			{
				continue;
			}
			
			TeamStatusInfo teamStatusInfo = m_teamStatusInfoDict[i];
			for(int j=0; j<3; j++)
			{
				bool isNullUnit = false;
				if(teamStatusInfo.m_unitStatusArray[j] != null)
				{
					if(!m_teamStatusInfoDict[i].m_isFriendRentalArray[j])
					{
						// ユニット、レンタルじゃない場合
						m_teamStatusList[i].SetUnitOnline(j, m_msDic[teamStatusInfo.m_unitStatusArray[j].m_baseParam.ms_mst_id].name, teamStatusInfo.m_unitStatusArray[j].m_baseParam.ms_mst_id, StorageData.GetNowMsmHp(teamStatusInfo.m_unitStatusArray[j].m_saveData.user_ms_id), teamStatusInfo.m_unitStatusArray[j].m_hp, UnitIconLongPressCB, null, RepairButtonCB, FriendButtonCB, ReturnButtonCB, !m_multiMode, CustomPartsCommon.isCustomPertsEquipment(teamStatusInfo.m_unitStatusArray[j].m_saveData));
						m_teamStatusList[i].ChangeFriendButton(j, true);
					}
					else
					{
						// ユニット、レンタルの場合
						m_teamStatusList[i].SetUnitOnline(j, m_msDic[teamStatusInfo.m_unitStatusArray[j].m_baseParam.ms_mst_id].name, teamStatusInfo.m_unitStatusArray[j].m_baseParam.ms_mst_id, teamStatusInfo.m_unitStatusArray[j].m_hp, teamStatusInfo.m_unitStatusArray[j].m_hp, UnitIconLongPressCB, null, RepairButtonCB, FriendButtonCB, ReturnButtonCB, !m_multiMode, CustomPartsCommon.isCustomPertsEquipment(teamStatusInfo.m_unitStatusArray[j].m_saveData));
						m_teamStatusList[i].ChangeFriendButton(j, false);
					}
				}
				else
				{
					// ユニット、空の場合
					isNullUnit = true;
					m_teamStatusList[i].SetUnitOnline(j, string.Empty, 0, 0, 1, null, null, null, FriendButtonCB, ReturnButtonCB, !m_multiMode, false);
				}
				
				// The pilot is set first, then the character skill badge from a team record with
				// the rental substituted, as in CreateTeamList.
				if(teamStatusInfo.m_pilotStatusArray[j] != null)
				{
					m_teamStatusList[i].SetPilotOnline(j, teamStatusInfo.m_pilotStatusArray[j].m_baseParam.pilot_mst_id, PilotIconLongPressCB, null, !m_multiMode);
					GameConnectProt.s_team_save_data cnpParam = new GameConnectProt.s_team_save_data();
					for(int k=0; k<3; k++)
					{
						if(StorageData.m_rentalUnitInfo != null && StorageData.m_rentalUnitInfo.m_teamNo == i && StorageData.m_rentalUnitInfo.m_index == k)	 // ユニットとパイロットの編成番号が一致
						{
							cnpParam.user_ms_ids[k] = StorageData.m_rentalUnitInfo.m_unitStatus.m_saveData.user_ms_id;
							cnpParam.user_pilot_ids[k] = (StorageData.m_rentalUnitInfo.m_pilotStatus == null ? null : StorageData.m_rentalUnitInfo.m_pilotStatus.m_saveData.user_pilot_id);
						}
						else
						{
							cnpParam.user_ms_ids[k] = StorageData.m_userData.team_data[i].user_ms_ids[k];
							cnpParam.user_pilot_ids[k] = StorageData.m_userData.team_data[i].user_pilot_ids[k];
						}
					}
					m_teamStatusList[i].DispCharaSkill(j, StorageData.CheckCharaSkill(cnpParam, teamStatusInfo.m_pilotStatusArray[j].m_saveData.user_pilot_id));
				}
				else
				{
					if(isNullUnit)
					{
						m_teamStatusList[i].SetPilotOnline(j, 0, null, null, !m_multiMode);
					}
					else
					{
						m_teamStatusList[i].SetPilotOnline(j, 100000, PilotIconLongPressCB, null, !m_multiMode);
					}
					m_teamStatusList[i].DispCharaSkill(j, false);
				}
				// メンバが居ない時false
				m_teamStatusList[i].DispStatus(j, !isNullUnit, true);
			}
		}
	}
	/// <summary>
	/// Leaves room mode: slots are redrawn, the main view restored, the room board hidden, slots 1
	/// and 2 reset to no unit with pilot id 100000 and overlay on, and each panel back to the
	/// leader-only layout.
	/// </summary>
	public void setupNormal(){
		TitleBoard.Ref.BackButtonSuspend(false);
		m_multiMode = false;
		initStatusObject();
		GotoSortieConfirmation();
		if(m_isMulti){
			m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem);
		}else{
			m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.Back);
		}

		multiManager.borad.transform.localScale = new Vector3(0,0,0);
		multiManager.borad.SetActive(false);

		m_titleBoardScript.SetTitle("出撃確認", SortieBack);
		// overlay true means UpdateInfo only calls setMultiPlayer for these slots and leaves their
		// unit and pilot data as is.
		UpdateInfo(1, 0,0,0,100000,0,0, true, false);
		UpdateInfo(2, 0,0,0,100000,0,0, true, false);
		
		m_missionDetailButton.m_isEnabled = true;
		
		//歴代リセット
		RoomData.QuestEnd();
		
		for(int i=0;i<m_teamStatusList.Length;i++){
			if(m_teamStatusList[i] == null){ continue; }
			m_teamStatusList[i].setLeaderIconActive(true);
			m_teamStatusList[i].setMultiplayMode(false);
			m_teamStatusList[i].setUserNameActiveAll(false);
			m_teamStatusList[i].setLeaderOnlyPanel(true);
			m_teamStatusList[i].setFriendButtonDisp();
			m_teamStatusList[i].setMultiPlayer(1, 3, false, true);
			m_teamStatusList[i].setMultiPlayer(2, 3, false, true);
			m_teamStatusList[i].setReadyLabelActiveAll(false);
		}
		
		m_sortie_multi.SetActive(true);
		m_sortie_soro.SetActive(true);
	}
	/// <summary>
	/// Enters room mode: scrolling, arrows, the detail button and sortie buttons are turned off and
	/// each panel shows slots 1 and 2 sized by multiManager.maxPlayer.
	/// </summary>
	public void setupMulti(){
		m_multiMode = true;
		if(m_isMulti){
			m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem);
		}else{
			m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.Back);
		}
		m_titleBoardScript.SetTitle("マルチプレイ", SortieBack);
		
		m_missionDetailButton.m_isEnabled = false;
		
		if(m_multiMode){
			m_scrollView.enabled = false;
			m_arrow.SetActive(false);
		}else{
			m_scrollView.enabled = true;
			m_arrow.SetActive(true);
		}
		m_sortie_multi.SetActive(false);
		m_sortie_soro.SetActive(false);
		
		for(int i=0;i<m_teamStatusList.Length;i++){
			if(m_teamStatusList[i] == null){ continue; }
			m_teamStatusList[i].setLeaderIconActive(false);
			m_teamStatusList[i].setMultiplayMode(true);
			m_teamStatusList[i].setUserNameActiveAll(true);
			m_teamStatusList[i].setLeaderOnlyPanel(false);
			m_teamStatusList[i].setFriendButtonDisp();
			m_teamStatusList[i].setMultiPlayer(1, multiManager.maxPlayer, true, false);
			m_teamStatusList[i].setMultiPlayer(2, multiManager.maxPlayer, true, false);
			m_teamStatusList[i].setReadyLabelActiveAll(false);
		}
	}

	/// <summary>
	/// Hides the screen, then leaves room mode and tells multiManager to go back.
	/// </summary>
	public void MultiBack(){
		Debug.Log("MultiBack");
		ScreenSwitchingDirecting.Ref.ScreenHide(
		delegate(){
			m_multiMode = false;
			multiManager.backCommand(false);
		}
		);
		// ミニマップ対応
		if(MissionSelectionUi.Ref != null)
		{
			MissionSelectionUi.Ref.IsDisp = false;
		}
	}
	
	/// <summary>
	/// Leader unit of the centered team as out values; id, level and cap are 0 when the leader slot
	/// or its save data is missing. Always returns true.
	/// </summary>
	public bool getLeaderUnit(out int id, out int lv, out int max){
		TeamStatusInfo teamStatusInfo = m_teamStatusInfoDict[getCenterTeamNo()];
		if(teamStatusInfo.m_unitStatusArray.Length > 0){
			if(teamStatusInfo.m_unitStatusArray[0] == null){
				id = 0; lv = 0; max = 0;
			}else if(teamStatusInfo.m_unitStatusArray[0].m_saveData == null) {
				id = 0; lv = 0; max = 0;
			}else {
				id = teamStatusInfo.m_unitStatusArray[0].m_saveData.ms_mst_id;
				lv = teamStatusInfo.m_unitStatusArray[0].m_saveData.level;
				max = teamStatusInfo.m_unitStatusArray[0].m_saveData.level_cap;
			}
		}else{
			id = 0; lv = 0; max = 0;
		}
		return true;
	}
	/// <summary>
	/// Leader pilot of the centered team; a missing pilot yields id 100000 with level and cap 0.
	/// Always returns true.
	/// </summary>
	public bool getLeaderChara(out int id, out int lv, out int max){
		TeamStatusInfo teamStatusInfo = m_teamStatusInfoDict[getCenterTeamNo()];
		if(teamStatusInfo.m_pilotStatusArray.Length > 0){
			if(teamStatusInfo.m_pilotStatusArray[0] == null){
				id = 100000; lv = 0; max = 0;
			}else if(teamStatusInfo.m_pilotStatusArray[0].m_saveData == null) {
				id = 100000; lv = 0; max = 0;
			}else {
				id = teamStatusInfo.m_pilotStatusArray[0].m_saveData.pilot_mst_id;
				lv = teamStatusInfo.m_pilotStatusArray[0].m_saveData.level;
				max = teamStatusInfo.m_pilotStatusArray[0].m_saveData.level_cap;
			}
		}else{
			id = 100000; lv = 0; max = 0;
		}
		return true;
	}
	/// <summary>
	/// True only when the centered team's leader has save data and custom parts equipped.
	/// </summary>
	public bool isCustomizeLeaderUnit()
	{
		TeamStatusInfo teamStatusInfo = m_teamStatusInfoDict[getCenterTeamNo()];
		if(teamStatusInfo.m_unitStatusArray.Length > 0){
			if(teamStatusInfo.m_unitStatusArray[0] == null){
				return false;
			}else if(teamStatusInfo.m_unitStatusArray[0].m_saveData == null) {
				return false;
			}else {
				return CustomPartsCommon.isCustomPertsEquipment(teamStatusInfo.m_unitStatusArray[0].m_saveData);
			}
		}else{
			return false;
		}
	}
	
	/// <summary>
	/// Writes the same user name into slot index of every panel.
	/// </summary>
	public void setUserName(int index, string name){
		for(int i=0;i<m_teamStatusList.Length;i++){
			if(m_teamStatusList[i] == null){ continue; }
			m_teamStatusList[i].setUserName(index, name);
		}
	}

	/// <summary>
	/// number -1 updates the skill badge of slot index on every panel; any other number updates
	/// only that panel after checking it against the array length.
	/// </summary>
	public void setUpdateSkillDisp(int index, bool f, int number = -1){
		if(number == -1){
			for(int i=0;i<m_teamStatusList.Length;i++){
				if(m_teamStatusList[i] == null){ continue; }
				m_teamStatusList[i].DispCharaSkill(index, f);
			}
		}else{
			if(m_teamStatusList.Length > number){
				m_teamStatusList[number].DispCharaSkill(index, f);
			}
		}
	}

	
	//マルチ4人用
	public void UpdateInfo(int index, int uID, int uLv, int uMax, int cID, int cLv, int cMax, bool overlay, bool customize){
		
		if(index == 0){
			for(int i=0; i<m_teamStatusList.Length; i++){
				if(m_teamStatusList[i] == null){ continue; }
				TeamStatusInfo teamStatusInfo = m_teamStatusInfoDict[i];

				// Panel i's team is team i, so the skill badge for slot i's leader goes to panel
				// i.
				setUpdateSkillDisp(i, getCneterTeamLeaderUnitSkill(i), i);

				if(teamStatusInfo.m_unitStatusArray[0] != null && teamStatusInfo.m_unitStatusArray[0].m_baseParam != null){
					uID = teamStatusInfo.m_unitStatusArray[0].m_baseParam.ms_mst_id;
					if(teamStatusInfo.m_unitStatusArray[0].m_saveData != null){ uLv = teamStatusInfo.m_unitStatusArray[0].m_saveData.level; }
				}else{
					uID=0; uLv=0;
				}
				
				if(teamStatusInfo.m_pilotStatusArray[0] != null && teamStatusInfo.m_pilotStatusArray[0].m_baseParam != null){
					cID = teamStatusInfo.m_pilotStatusArray[0].m_baseParam.pilot_mst_id;
				}else{
					cID=100000; cLv=0;
				}

				GameConnectProt.s_ms_base_param mp = teamStatusInfo.m_unitStatusArray[0].m_baseParam;
				int hp = 0;
				string name = string.Empty;
				if(mp != null){ hp = StorageData.GrowthCurveCalculationTotal("hp", uLv, mp); name = mp.name; }
				m_teamStatusList[i].setMultiPlayer(index, multiManager.maxPlayer, overlay, false);
				// overlay true stops after setMultiPlayer; otherwise unit, status, HP and pilot
				// are drawn, with pilot id 0 shown as 100000.
				if(!overlay){
					m_teamStatusList[i].SetUnitOnline(index, name, uID, hp, hp, UnitIconLongPressCB, null, RepairButtonCB, FriendButtonCB, ReturnButtonCB, !m_isMulti, customize);
					if(uID > 0){
						m_teamStatusList[i].DispStatus(index, true, false);
					}else{
						m_teamStatusList[i].DispStatus(index, false, false);
					}
					m_teamStatusList[i].UpdateStatus(index, hp, hp);
					
					if(cID==0){
						m_teamStatusList[i].SetPilotOnline(index, 100000, PilotIconLongPressCB, null, !m_isMulti);
					}else{
						m_teamStatusList[i].SetPilotOnline(index, cID, PilotIconLongPressCB, null, !m_isMulti);
					}
				}
			}
			
			
		} else {
			GameConnectProt.s_ms_base_param mp = null;
			GameConnectProt.s_pilot_base_param pp = null;
			// An id missing from m_msDic leaves HP 0 and an empty name, which also covers id 0.
			if(m_msDic.ContainsKey(uID)){ mp = m_msDic[uID]; }
			
			int hp = 0;
			string name = string.Empty;
			if(mp != null){
				hp = StorageData.GrowthCurveCalculationTotal("hp", uLv, mp);
				name = mp.name;
			}

			for(int i=0; i<m_teamStatusList.Length; i++){
				if(m_teamStatusList[i] == null){ continue; }
				m_teamStatusList[i].setMultiPlayer(index, multiManager.maxPlayer, overlay, false);
				if(!overlay){
					m_teamStatusList[i].SetUnitOnline(index, name, uID, hp, hp, UnitIconLongPressCB, null, RepairButtonCB, FriendButtonCB, ReturnButtonCB, !m_isMulti, customize);
					if(uID > 0){
						m_teamStatusList[i].DispStatus(index, true, false);
					}else{
						m_teamStatusList[i].DispStatus(index, false, false);
					}
					m_teamStatusList[i].UpdateStatus(index, hp, hp);
					
					if(cID==0){
						m_teamStatusList[i].SetPilotOnline(index, 100000, PilotIconLongPressCB, null, !m_isMulti);
					}else{
						m_teamStatusList[i].SetPilotOnline(index, cID, PilotIconLongPressCB, null, !m_isMulti);
					}
				}
			}
		}
		
	}
	/// <summary>
	/// Reads the centered panel's team number without the side effects of CurrentTeamStatus.
	/// </summary>
	public int getCenterTeamNo(){
		return m_centerOnChild.centeredObject.GetComponent<TeamStatus>().TeamNo;
	}
	public bool getCneterTeamLeaderUnitSkill(){
		return getCneterTeamLeaderUnitSkill(getCenterTeamNo());
	}
	/// <summary>
	/// True when the team's leader pilot has an active character skill according to CheckCharaSkill
	/// on a team record with the rental substituted; false when there is no leader pilot.
	/// </summary>
	public bool getCneterTeamLeaderUnitSkill(int index){
		TeamStatusInfo teamStatusInfo = m_teamStatusInfoDict[index];
		if(teamStatusInfo.m_pilotStatusArray[0] != null){
			GameConnectProt.s_team_save_data cnpParam = new GameConnectProt.s_team_save_data();
			for(int j=0; j<3; j++)
			{
				if(StorageData.m_rentalUnitInfo != null && StorageData.m_rentalUnitInfo.m_teamNo == index && StorageData.m_rentalUnitInfo.m_index == j)	 // ユニットとパイロットの編成番号が一致
				{
					cnpParam.user_ms_ids[j] = StorageData.m_rentalUnitInfo.m_unitStatus.m_saveData.user_ms_id;
					cnpParam.user_pilot_ids[j] = (StorageData.m_rentalUnitInfo.m_pilotStatus == null ? null : StorageData.m_rentalUnitInfo.m_pilotStatus.m_saveData.user_pilot_id);
				}
				else
				{
					cnpParam.user_ms_ids[j] = StorageData.m_userData.team_data[index].user_ms_ids[j];
					cnpParam.user_pilot_ids[j] = StorageData.m_userData.team_data[index].user_pilot_ids[j];
				}
			}
			return StorageData.CheckCharaSkill(cnpParam, teamStatusInfo.m_pilotStatusArray[0].m_saveData.user_pilot_id);
		}else{
			return false;
		}
	}
	/// <summary>
	/// Leader unit save data of the centered team, or null when the slot is empty.
	/// </summary>
	public GameConnectProt.s_ms_save_data getCneterTeamLeaderUnit(){
		TeamStatusInfo teamStatusInfo = m_teamStatusInfoDict[getCenterTeamNo()];
		if(teamStatusInfo.m_unitStatusArray.Length > 0){
			if(teamStatusInfo.m_unitStatusArray[0] == null){
				return null;
			}else{
				return teamStatusInfo.m_unitStatusArray[0].m_saveData;
			}
		}else{
			return null;
		}
	}
	/// <summary>
	/// Leader pilot save data of the centered team, or null when the slot has no pilot.
	/// </summary>
	public GameConnectProt.s_pilot_save_data getCneterTeamLeaderPilot(){
		TeamStatusInfo teamStatusInfo = m_teamStatusInfoDict[getCenterTeamNo()];
		if(teamStatusInfo.m_pilotStatusArray.Length > 0){
			if(teamStatusInfo.m_pilotStatusArray[0] == null){
				return null;
			}else{ 
				return teamStatusInfo.m_pilotStatusArray[0].m_saveData;
			}
		}else{
			return null;
		}
	}
	/// <summary>
	/// Sets the ready label for slot index on every panel.
	/// </summary>
	public void setReadyLabelActive(int index, bool f){
		for(int i=0;i<m_teamStatusList.Length;i++){
			if(m_teamStatusList[i] == null){ continue; }
			m_teamStatusList[i].setReadyLabelActive(index, f);
		}
	}
	/// <summary>
	/// Live team data keyed by team_index, including any rental; static, so it outlives the scene
	/// object and is rebuilt only when InfoSetting runs.
	/// </summary>
	public static Dictionary<int, SortieConfirmation.TeamStatusInfo> m_teamStatusInfoDict;
	/// <summary>
	/// Player's own lineup per team, used to restore slots after a rental; its entries have no
	/// rental flags.
	/// </summary>
	public static Dictionary<int, SortieConfirmation.TeamStatusInfo> m_reverseTeamStatusInfoDict;
	/// <summary>
	/// Team info of the centered team as of the last CurrentTeamStatus call; the repair, rental and
	/// sortie steps read it.
	/// </summary>
	private static SortieConfirmation.TeamStatusInfo m_currentSelectTeamStatusInfo;
	
	/// <summary>
	/// Member slot chosen in the unit or friend dialogs.
	/// </summary>
	private static int m_currentSelectMemberNo;
	
	
	/// <summary>
	/// Team number as of the last CurrentTeamStatus call; TeamStatusInfo sums read team_data at
	/// this index whichever entry they belong to.
	/// </summary>
	private static int m_currnetSelectTeamNo;
	/// <summary>
	/// Master lookups keyed by ms_mst_id and pilot_mst_id, filled by InfoSetting.
	/// </summary>
	private static Dictionary<int, GameConnectProt.s_ms_base_param> m_msDic;
	private static Dictionary<int, GameConnectProt.s_pilot_base_param> m_piDic;
	/// <summary>
	/// One status per owned unit and pilot; GetUnitStatus and GetPilotStatus search these.
	/// </summary>
	private static List<UnitSelect.UnitStatus> m_unitStatusList;
	private static List<UnitSelect.PilotStatus> m_pilotStatusList;

	/// <summary>
	/// Reply of the last successful mission start; GotoActionScene reads it after the fade.
	/// </summary>
	private GameConnectProt.mission_start_R m_missionStart;
	
	/// <summary>
	/// Returns the static unit master map; it is null until InfoSetting has run once.
	/// </summary>
	public static Dictionary<int, GameConnectProt.s_ms_base_param> getDctMSBaseParam(){
		return m_msDic;
	}
	/// <summary>
	/// Turns scrolling and the arrow group on or off together.
	/// </summary>
	public void setScrollEnable(bool flag){
		if(!flag){
			m_scrollView.enabled = false;
			m_arrow.SetActive(false);
		}else{
			m_scrollView.enabled = true;
			m_arrow.SetActive(true);
		}
	}

	/// <summary>
	/// One team's three parallel slot arrays plus the sums built from them. Skill bonuses read
	/// team_data[m_currnetSelectTeamNo] rather than this team's own id, so callers select the team
	/// first through CurrentTeamStatus.
	/// </summary>
	public class TeamStatusInfo
	{
		public UnitSelect.UnitStatus[] m_unitStatusArray;
		public UnitSelect.PilotStatus[] m_pilotStatusArray;
		/// <summary>
		/// Rental flag per slot; null in entries of the reverse dictionary.
		/// </summary>
		public bool[] m_isFriendRentalArray;
		/// <summary>
		/// Team's team_index, compared with the rental's m_teamNo to decide whether the rental's
		/// slot is replaced by "guest".
		/// </summary>
		public int m_teamID;
		
		/// <summary>
		/// HP of the flagged slots plus the full skill HP bonus: flags (true, false, true) with
		/// units 1000, 800 and 900 and a bonus of 60 give 1960. The flags array must be at least as
		/// long as the unit array.
		/// </summary>
		public int getUnitHp_ForIndexs(params bool[] indexs){
			int hp = 0;
			hp += GetCharaSkillHpUp();
			if(m_unitStatusArray != null)
			{
				for(int i = 0;i<m_unitStatusArray.Length;i++){	//ユニットのHP
					if(!indexs[i]){ continue; }
					UnitSelect.UnitStatus unitStat = m_unitStatusArray[i];
					if(unitStat == null){ continue; }
					hp += unitStat.m_hp;
				}
			}
			return hp;
		}
		/// <summary>
		/// Sums m_rising_Unit_Hp over the skill results of each pilot whose slot is flagged,
		/// skipping null pilots and the slot at the rental's m_index.
		/// </summary>
		public int GetCharaSkillHpUp_ForIndexs(params bool[] indexs)
		{
			int hp = 0;
			int sIndex = 0;
			foreach(var pilotStatus in m_pilotStatusArray)
			{
				if(pilotStatus == null){ sIndex++; continue; }
				// Rental slot index is skipped whether or not the rental belongs to this team.
				if(StorageData.m_rentalUnitInfo != null && sIndex == StorageData.m_rentalUnitInfo.m_index){ sIndex++; continue; }
				if(!indexs[sIndex]){ sIndex++; continue; }
				
				GameConnectProt.s_team_save_data teamData = StorageData.m_userData.team_data[SortieConfirmation.m_currnetSelectTeamNo];
				GameConnectProt.s_team_save_data cnpTeamParam = new GameConnectProt.s_team_save_data();
				// When the rental belongs to this team, the skill check runs on a copy of the team
				// record with the rental's unit slot, and pilot slot when it has a pilot, set to
				// "guest"; otherwise on the record itself.
				if(StorageData.m_rentalUnitInfo != null && StorageData.m_rentalUnitInfo.m_teamNo == m_teamID)
				{
					cnpTeamParam.team_index = teamData.team_index;
					cnpTeamParam.support_user_ms_ids = teamData.support_user_ms_ids;
					cnpTeamParam.support_user_pilot_ids = teamData.support_user_pilot_ids;
					cnpTeamParam.user_ms_ids = new string[teamData.user_ms_ids.Length];
					for(int j = 0; j < cnpTeamParam.user_ms_ids.Length; j++)
					{
						if(j ==StorageData.m_rentalUnitInfo.m_index)
						{
							cnpTeamParam.user_ms_ids[j] = "guest";
						}
						else
						{
							cnpTeamParam.user_ms_ids[j] = teamData.user_ms_ids[j];
						}
					}
					for(int j = 0; j < cnpTeamParam.user_pilot_ids.Length; j++)
					{
						if(j == StorageData.m_rentalUnitInfo.m_index && StorageData.m_rentalUnitInfo.m_pilotStatus != null)
						{
							cnpTeamParam.user_pilot_ids[j] = "guest";
						}
						else
						{
							cnpTeamParam.user_pilot_ids[j] = teamData.user_pilot_ids[j];
						}
					}
				}
				else
				{
					cnpTeamParam = teamData;
				}
				
				string user_pilot_id = "guest";
				if(pilotStatus != null)
				{
					user_pilot_id = pilotStatus.m_saveData.user_pilot_id;
				}
				
				StorageData.SkillRisingStatus[] skillRisingStatus = StorageData.CharaSkillRisingStatus(cnpTeamParam, user_pilot_id);
				if(skillRisingStatus != null)
				{
					for(int i = 0; i < skillRisingStatus.Length; i++)
					{
						hp += skillRisingStatus[i].m_rising_Unit_Hp;
					}
				}
				
				sIndex++;
			}
			return hp;
		}

		/// <summary>
		/// Skill HP bonus of all pilots plus unit HP. With one=true only the first array position
		/// is counted, empty or not, so [null, 800, 900] gives just the bonus.
		/// </summary>
		public int GetTotalUnitHp(bool one = false)
		{
			int hp = 0;
			int num= 0;
			hp += GetCharaSkillHpUp();
			if(m_unitStatusArray!=null){
			foreach(var unitStat in m_unitStatusArray)
			{
				if(one && num>0){
					num++;
					continue;
				}
				num++;
				if(unitStat == null){ continue; }
				hp += unitStat.m_hp;
			}
			}
			return hp;
		}

		/// <summary>
		/// Same bonus as GetCharaSkillHpUp_ForIndexs, but one=true keeps only slot 0's pilot
		/// instead of taking a flag array.
		/// </summary>
		public int GetCharaSkillHpUp(bool one = false)
		{
			int hp = 0;
			int sIndex = 0;
			foreach(var pilotStatus in m_pilotStatusArray)
			{
				if(pilotStatus == null){ sIndex++; continue; }
				if(StorageData.m_rentalUnitInfo != null && sIndex == StorageData.m_rentalUnitInfo.m_index){ sIndex++; continue; }
				if(sIndex>0 && one!=false){ sIndex++; continue; }
				
				GameConnectProt.s_team_save_data teamData = StorageData.m_userData.team_data[SortieConfirmation.m_currnetSelectTeamNo];
				GameConnectProt.s_team_save_data cnpTeamParam = new GameConnectProt.s_team_save_data();
				if(StorageData.m_rentalUnitInfo != null && StorageData.m_rentalUnitInfo.m_teamNo == m_teamID)
				{
					cnpTeamParam.team_index = teamData.team_index;
					cnpTeamParam.support_user_ms_ids = teamData.support_user_ms_ids;
					cnpTeamParam.support_user_pilot_ids = teamData.support_user_pilot_ids;
					cnpTeamParam.user_ms_ids = new string[teamData.user_ms_ids.Length];
					for(int j = 0; j < cnpTeamParam.user_ms_ids.Length; j++)
					{
						if(j ==StorageData.m_rentalUnitInfo.m_index)
						{
							cnpTeamParam.user_ms_ids[j] = "guest";
						}
						else
						{
							cnpTeamParam.user_ms_ids[j] = teamData.user_ms_ids[j];
						}
					}
					for(int j = 0; j < cnpTeamParam.user_pilot_ids.Length; j++)
					{
						if(j == StorageData.m_rentalUnitInfo.m_index && StorageData.m_rentalUnitInfo.m_pilotStatus != null)
						{
							cnpTeamParam.user_pilot_ids[j] = "guest";
						}
						else
						{
							cnpTeamParam.user_pilot_ids[j] = teamData.user_pilot_ids[j];
						}
					}
				}
				else
				{
					cnpTeamParam = teamData;
				}
				
				string user_pilot_id = "guest";
				if(pilotStatus != null)
				{
					user_pilot_id = pilotStatus.m_saveData.user_pilot_id;
				}
				
				StorageData.SkillRisingStatus[] skillRisingStatus = StorageData.CharaSkillRisingStatus(cnpTeamParam, user_pilot_id);
				if(skillRisingStatus != null)
				{
					for(int i = 0; i < skillRisingStatus.Length; i++)
					{
						hp += skillRisingStatus[i].m_rising_Unit_Hp;
					}
				}
				sIndex++;
			}
			return hp;
		}

		/// <summary>
		/// Unit attack plus the pilot's growth attack for the unit's battle type (1 atk_s, 2 atk_m,
		/// 3 atk_l, 4 atk_x; other types add none), then each skill result's unit attack and type
		/// attack. Null unit gives 0; null pilot gives the unit's own attack.
		/// </summary>
		public static int GetUnitPlusPilotAtk(UnitSelect.UnitStatus unit_status, UnitSelect.PilotStatus pilot_status)
		{
			if(unit_status == null) return 0;
			
			int atk = unit_status.m_atk;
			int battle_type = unit_status.m_baseParam.battle_type;
			//レンタルユニットでパイロットが居ないならそのまま返す
			if(pilot_status == null) return atk;
			
			switch(battle_type)
			{
			case 1:
				atk += StorageData.GrowthCurveCalculationTotal("atk_s", (int)pilot_status.m_saveData.level, pilot_status.m_baseParam);
				break;
			case 2:
				atk += StorageData.GrowthCurveCalculationTotal("atk_m", (int)pilot_status.m_saveData.level, pilot_status.m_baseParam);
				break;
			case 3:
				atk += StorageData.GrowthCurveCalculationTotal("atk_l", (int)pilot_status.m_saveData.level, pilot_status.m_baseParam);
				break;
			case 4:
				atk += StorageData.GrowthCurveCalculationTotal("atk_x", (int)pilot_status.m_saveData.level, pilot_status.m_baseParam);
				break;
			}
			
			GameConnectProt.s_team_save_data teamData = StorageData.m_userData.team_data[SortieConfirmation.m_currnetSelectTeamNo];
			
			// Skill bonuses apply to a pilot with a real id (not empty and not "0") or the "guest"
			// id.
			if((!string.IsNullOrEmpty(pilot_status.m_saveData.user_pilot_id) && pilot_status.m_saveData.user_pilot_id != "0") || pilot_status.m_saveData.user_pilot_id == "guest")
			{
				GameConnectProt.s_team_save_data cnpParam = new GameConnectProt.s_team_save_data();
				// Unlike the other sums, the "guest" substitution here happens whenever any rental
				// exists, without checking which team it belongs to.
				if(StorageData.m_rentalUnitInfo != null)
				{
					cnpParam.team_index = teamData.team_index;
					cnpParam.support_user_ms_ids = teamData.support_user_ms_ids;
					cnpParam.support_user_pilot_ids = teamData.support_user_pilot_ids;
					cnpParam.user_ms_ids = new string[teamData.user_ms_ids.Length];
					for(int i = 0; i < cnpParam.user_ms_ids.Length; i++)
					{
						if(i ==StorageData.m_rentalUnitInfo.m_index)
						{
							cnpParam.user_ms_ids[i] = "guest";
						}
						else
						{
							cnpParam.user_ms_ids[i] = teamData.user_ms_ids[i];
						}
					}
					for(int i = 0; i < cnpParam.user_pilot_ids.Length; i++)
					{
						if(i == StorageData.m_rentalUnitInfo.m_index && StorageData.m_rentalUnitInfo.m_pilotStatus != null)
						{
							cnpParam.user_pilot_ids[i] = "guest";
						}
						else
						{
							cnpParam.user_pilot_ids[i] = teamData.user_pilot_ids[i];
						}
					}
				}
				else
				{
					cnpParam = teamData;
				}
				StorageData.SkillRisingStatus[] skillRisingStatus = StorageData.CharaSkillRisingStatus(cnpParam, pilot_status.m_saveData.user_pilot_id);
				
				if(skillRisingStatus != null)
				{
					for(int i = 0; i < skillRisingStatus.Length; i++)
					{
						atk += skillRisingStatus[i].m_rising_Unit_Atk;
						switch(battle_type)
						{
						case 1:
							atk += skillRisingStatus[i].m_rising_S_Atk;
							break;
						case 2:
							atk += skillRisingStatus[i].m_rising_M_Atk;
							break;
						case 3:
							atk += skillRisingStatus[i].m_rising_L_Atk;
							break;
						case 4:
							atk += skillRisingStatus[i].m_rising_X_Atk;
							break;
						}
					}
				}
			}
			return atk;
		}
		
		/// <summary>
		/// Shorthand for the same slot's unit and pilot of this team.
		/// </summary>
		public int GetUnitPlusPilotAtk(int no){
			return GetUnitPlusPilotAtk(m_unitStatusArray[no], m_pilotStatusArray[no]);
		}

		
		/// <summary>
		/// Unit-plus-pilot attack of all slots (or the leader only when one is true), plus the
		/// support attack total, which one does not limit.
		/// </summary>
		public int GetTotalUnitPlusPilotAtk(bool one = false)
		{
			int atk = 0;
			for(int i = 0; i < m_unitStatusArray.Length; i++)
			{
				if(one && i>0){ continue; }
				atk += GetUnitPlusPilotAtk(m_unitStatusArray[i], m_pilotStatusArray[i]);
			}
			atk += GetAllSupportAtk();
			return atk;
		}

		/// <summary>
		/// Support attack of the selected team's record. A support unit adds floor((level attack +
		/// custom attack) / 15) once when any main unit shares its battle type: 600 + 30 gives 42.
		/// A support pilot adds its type attack divided by 15 and floored, for each main unit of
		/// that type.
		/// </summary>
		public int GetAllSupportAtk()
		{
			int atk = 0;
			GameConnectProt.s_team_save_data teamData = StorageData.m_userData.team_data[SortieConfirmation.m_currnetSelectTeamNo];
			for(int i = 0; i < teamData.support_user_ms_ids.Length; i++)
			{
				if(teamData.support_user_ms_ids[i] != "0")
				{
					GameConnectProt.s_ms_save_data supportMsParam = StorageData.GetSaveDataMsm(teamData.support_user_ms_ids[i]);
					GameConnectProt.s_ms_base_param supportMsBaseParam = StorageData.m_msBaseParamDict[supportMsParam.ms_mst_id];
					for(int j = 0; j < teamData.user_ms_ids.Length; j++)
					{
						if(teamData.user_ms_ids[j] != "0" && StorageData.GetMasterDataMsm(teamData.user_ms_ids[j]).battle_type == supportMsBaseParam.battle_type)	//中衛バフの場合、中距離機体のみに適用
						{
							atk += Mathf.FloorToInt((StorageData.GrowthCurveCalculationTotal("atk", (int)supportMsParam.level, supportMsBaseParam) + CustomPartsCommon.getCustomPertsEffect_ATK(supportMsParam)) / 15f);
							break;
						}
					}
				}
			}
			for(int i = 0; i < teamData.support_user_pilot_ids.Length; i++)
			{
				if(teamData.support_user_pilot_ids[i] != "0")
				{
					GameConnectProt.s_pilot_save_data supportPilotParam = StorageData.GetSaveDataPilot(teamData.support_user_pilot_ids[i]);
					GameConnectProt.s_pilot_base_param supportPilotBasePilotData = StorageData.m_pilotBaseParamDict[supportPilotParam.pilot_mst_id];
					// A support pilot counts only when a support unit sits at the same index; its
					// battle type decides which pilot stat is used.
					if(teamData.support_user_ms_ids[i] == "0")
					{
						continue;
					}
					GameConnectProt.s_ms_base_param supportMsBaseParam = StorageData.GetMasterDataMsm(teamData.support_user_ms_ids[i]);
					for(int j = 0; j < teamData.user_ms_ids.Length; j++)
					{
						if(teamData.user_ms_ids[j] != "0" && StorageData.GetMasterDataMsm(teamData.user_ms_ids[j]).battle_type == supportMsBaseParam.battle_type)	//中衛バフの場合、中距離機体のみに適用
						{
							switch(supportMsBaseParam.battle_type)
							{
							case 1:
								atk += Mathf.FloorToInt(StorageData.GrowthCurveCalculationTotal("atk_s", (int)supportPilotParam.level, supportPilotBasePilotData) / 15f);
								break;
							case 2:
								atk += Mathf.FloorToInt(StorageData.GrowthCurveCalculationTotal("atk_m", (int)supportPilotParam.level, supportPilotBasePilotData) / 15f);
								break;
							case 3:
								atk += Mathf.FloorToInt(StorageData.GrowthCurveCalculationTotal("atk_l", (int)supportPilotParam.level, supportPilotBasePilotData) / 15f);
								break;
							case 4:
								atk += Mathf.FloorToInt(StorageData.GrowthCurveCalculationTotal("atk_x", (int)supportPilotParam.level, supportPilotBasePilotData) / 15f);
								break;
							}
						}
					}
				}
			}
			return atk;
		}

		/// <summary>
		/// Support attack limited to main units of battle_type; -1 takes every type. A support unit
		/// still needs a main unit of its own battle type, and its share is added once.
		/// </summary>
		public int GetBattleTypeSupportAtk(int battle_type, bool one = false)
		{
			int atk = 0;
			bool isAll = false;
			if(battle_type == -1)
			{
				isAll = true;
			}
			
			GameConnectProt.s_team_save_data teamData = StorageData.m_userData.team_data[SortieConfirmation.m_currnetSelectTeamNo];
			for(int i = 0; i < teamData.support_user_ms_ids.Length; i++)
			{
				if(teamData.support_user_ms_ids[i] != "0")
				{
					GameConnectProt.s_ms_save_data supportMsParam = StorageData.GetSaveDataMsm(teamData.support_user_ms_ids[i]);
					GameConnectProt.s_ms_base_param supportMsBaseParam = StorageData.m_msBaseParamDict[supportMsParam.ms_mst_id];
					for(int j = 0; j < teamData.user_ms_ids.Length; j++)
					{
						if(teamData.user_ms_ids[j] != "0")
						{
							if(!isAll && StorageData.GetMasterDataMsm(teamData.user_ms_ids[j]).battle_type != battle_type)
							{
								continue;
							}
							if(StorageData.GetMasterDataMsm(teamData.user_ms_ids[j]).battle_type == supportMsBaseParam.battle_type)	//中衛バフの場合、中距離機体のみに適用
							{
								atk += Mathf.FloorToInt((StorageData.GrowthCurveCalculationTotal("atk", (int)supportMsParam.level, supportMsBaseParam) + CustomPartsCommon.getCustomPertsEffect_ATK(supportMsParam)) / 15f);
								break;
							}
						}
					}
				}
			}
			for(int i = 0; i < teamData.support_user_pilot_ids.Length; i++)
			{
				if(teamData.support_user_pilot_ids[i] != "0")
				{
					GameConnectProt.s_pilot_save_data supportPilotParam = StorageData.GetSaveDataPilot(teamData.support_user_pilot_ids[i]);
					GameConnectProt.s_pilot_base_param supportPilotBasePilotData = StorageData.m_pilotBaseParamDict[supportPilotParam.pilot_mst_id];
					if(teamData.support_user_ms_ids[i] == "0")
					{
						continue;
					}
					GameConnectProt.s_ms_base_param supportMsBaseParam = StorageData.GetMasterDataMsm(teamData.support_user_ms_ids[i]);
					for(int j = 0; j < teamData.user_ms_ids.Length; j++)
					{
						// The pilot share is added for each main unit that matches both the
						// support unit's type and battle_type, so two matching main units add it
						// twice.
						if(teamData.user_ms_ids[j] != "0" && StorageData.GetMasterDataMsm(teamData.user_ms_ids[j]).battle_type == supportMsBaseParam.battle_type)	//中衛バフの場合、中距離機体のみに適用
						{
							if(!isAll && StorageData.GetMasterDataMsm(teamData.user_ms_ids[j]).battle_type != battle_type)
							{
								continue;
							}
							switch(supportMsBaseParam.battle_type)
							{
							case 1:
								atk += Mathf.FloorToInt(StorageData.GrowthCurveCalculationTotal("atk_s", (int)supportPilotParam.level, supportPilotBasePilotData) / 15f);
								break;
							case 2:
								atk += Mathf.FloorToInt(StorageData.GrowthCurveCalculationTotal("atk_m", (int)supportPilotParam.level, supportPilotBasePilotData) / 15f);
								break;
							case 3:
								atk += Mathf.FloorToInt(StorageData.GrowthCurveCalculationTotal("atk_l", (int)supportPilotParam.level, supportPilotBasePilotData) / 15f);
								break;
							case 4:
								atk += Mathf.FloorToInt(StorageData.GrowthCurveCalculationTotal("atk_x", (int)supportPilotParam.level, supportPilotBasePilotData) / 15f);
								break;
							}
						}
					}
				}
			}
			return atk;
		}
		
		/// <summary>
		/// Plain unit attack of the units with this battle type; one=true counts only slot 0.
		/// </summary>
		public int GetTotalUnitTypeAtk(int battle_type, bool one = false)
		{
			int atk = 0;
			for(int i = 0; i < m_unitStatusArray.Length; i++)
			{
				if(m_unitStatusArray[i] == null){ continue; }
				if(one && i>0){ continue; }
				
				if(m_unitStatusArray[i].m_baseParam.battle_type == battle_type)
				{
					atk += m_unitStatusArray[i].m_atk;
				}
			}
			
			return atk;
		}
		
		/// <summary>
		/// Pilot growth attack for units of this battle type, then skill bonuses. For every slot
		/// with a unit and pilot, that pilot's skill results are scanned, and entry j is added when
		/// unit slot j has this battle type, so result index j is read as member slot j.
		/// </summary>
		public int GetTotalUnitTypePilotAtk(int battle_type, bool one = false)
		{
			int atk = 0;
			for(int i = 0; i < m_unitStatusArray.Length; i++)
			{
				if(m_unitStatusArray[i] == null){ continue; }	//マルチ用 ３
				
				// Growth attack is added only for matching slots (slot 0 alone when one is set);
				// the skill scan below runs for every slot with a unit.
				if((!one || i == 0) && m_unitStatusArray[i].m_baseParam.battle_type == battle_type)
				{
					if(m_pilotStatusArray[i] == null) continue;
					
					switch(battle_type)
					{
					case 1:
						atk += StorageData.GrowthCurveCalculationTotal("atk_s", (int)m_pilotStatusArray[i].m_saveData.level, m_pilotStatusArray[i].m_baseParam);
						break;
					case 2:
						atk += StorageData.GrowthCurveCalculationTotal("atk_m", (int)m_pilotStatusArray[i].m_saveData.level, m_pilotStatusArray[i].m_baseParam);
						break;
					case 3:
						atk += StorageData.GrowthCurveCalculationTotal("atk_l", (int)m_pilotStatusArray[i].m_saveData.level, m_pilotStatusArray[i].m_baseParam);
						break;
					case 4:
						atk += StorageData.GrowthCurveCalculationTotal("atk_x", (int)m_pilotStatusArray[i].m_saveData.level, m_pilotStatusArray[i].m_baseParam);
						break;
					}
				}
				
				GameConnectProt.s_team_save_data teamData = StorageData.m_userData.team_data[SortieConfirmation.m_currnetSelectTeamNo];
				
				GameConnectProt.s_team_save_data cnpParam = new GameConnectProt.s_team_save_data();
				if(StorageData.m_rentalUnitInfo != null && StorageData.m_rentalUnitInfo.m_teamNo == m_teamID)
				{
					cnpParam.team_index = teamData.team_index;
					cnpParam.support_user_ms_ids = teamData.support_user_ms_ids;
					cnpParam.support_user_pilot_ids = teamData.support_user_pilot_ids;
					cnpParam.user_ms_ids = new string[teamData.user_ms_ids.Length];
					for(int k = 0; k < cnpParam.user_ms_ids.Length; k++)
					{
						if(k ==StorageData.m_rentalUnitInfo.m_index)
						{
							cnpParam.user_ms_ids[k] = "guest";
						}
						else
						{
							cnpParam.user_ms_ids[k] = teamData.user_ms_ids[k];
						}
					}
					for(int k = 0; k < cnpParam.user_pilot_ids.Length; k++)
					{
						if(k == StorageData.m_rentalUnitInfo.m_index && StorageData.m_rentalUnitInfo.m_pilotStatus != null)
						{
							cnpParam.user_pilot_ids[k] = "guest";
						}
						else
						{
							cnpParam.user_pilot_ids[k] = teamData.user_pilot_ids[k];
						}
					}
				}
				else
				{
					cnpParam = teamData;
				}
				
				if(m_pilotStatusArray[i] == null)
				{
					continue;
				}
				StorageData.SkillRisingStatus[] skillRisingStatus = StorageData.CharaSkillRisingStatus(cnpParam, m_pilotStatusArray[i].m_saveData.user_pilot_id);
				if(skillRisingStatus != null)
				{
					for(int j = 0; j < skillRisingStatus.Length; j++)
					{
						// one=true keeps only result 0, the leader slot.
						if(j>0 && one!=false){ continue; }
						if(m_unitStatusArray[j] != null && m_unitStatusArray[j].m_baseParam.battle_type == battle_type)
						{
							atk += skillRisingStatus[j].m_rising_Unit_Atk;
							switch(m_unitStatusArray[j].m_baseParam.battle_type)
							{
							case 1:
								atk += skillRisingStatus[j].m_rising_S_Atk;
								break;
							case 2:
								atk += skillRisingStatus[j].m_rising_M_Atk;
								break;
							case 3:
								atk += skillRisingStatus[j].m_rising_L_Atk;
								break;
							case 4:
								atk += skillRisingStatus[j].m_rising_X_Atk;
								break;
							}
						}
					}
				}
			}
		
			return atk;
		}

		/// <summary>
		/// Unit-plus-pilot attack summed over units of this battle type; one=true counts only slot
		/// 0.
		/// </summary>
		public int GetTotalUnitTypePlusPilotAtk(int battle_type, bool one = false)
		{
			int atk = 0;
			for(int i = 0; i < m_unitStatusArray.Length; i++)
			{
				if(m_unitStatusArray[i] == null){ continue; }
				if(one && i>0){ continue; }
				
				if(m_unitStatusArray[i].m_baseParam.battle_type == battle_type)
				{
					atk += GetUnitPlusPilotAtk(m_unitStatusArray[i], m_pilotStatusArray[i]);
				}
			}
			
			return atk;
		}

		
		/// <summary>
		/// Unit costs plus pilot costs. With one=true, the first non-empty unit and the first
		/// non-empty pilot are counted, since empty slots are skipped before the counter moves:
		/// [null, A, B] counts only A.
		/// </summary>
		public int GetTeamTotalCost(bool one = false)
		{
			int cost = 0;
			int num = 0;
			if(m_unitStatusArray != null)
			{
				foreach(UnitSelect.UnitStatus unitStatus in m_unitStatusArray)
				{
					if(unitStatus == null){ continue; }
					if(one && num>0){
						num++;
						continue;
					}
					num++;
					cost += unitStatus.m_baseParam.cost;
				}
			}
			num = 0;
			if(m_pilotStatusArray != null)
			{
			foreach(UnitSelect.PilotStatus pilotStatus in m_pilotStatusArray)
			{
				if(pilotStatus == null){ continue; }
				if(one && num>0){
					num++;
					continue;
				}
				num++;
				cost += pilotStatus.m_baseParam.cost;
			}
			}
			return cost;
		}
	}
}
