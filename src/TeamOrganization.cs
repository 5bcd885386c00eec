/*
 * Runs the team-organization screen. It builds an editable copy of the player's saved teams and
 * shows one panel per team, each holding a main list, a support list and stat totals; the player
 * moves between teams with arrow buttons. Tapping a slot stores that slot in static fields and
 * opens UnitSelect, and the public static SetMember later writes a chosen id into the stored slot;
 * because these fields are static, edits survive the scene round trip. A sort window runs one of
 * five greedy auto-builders, which fill the current team within the party cost cap and score
 * candidates by attack through totalAtkCheck and TeamAtkCheck. The back button checks every team,
 * saves all teams to the server, and either copies them into StorageData on success or rolls them
 * back to the entry snapshot on certain errors.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using GssSiteSystem;
using GssSiteSystem.GameConnectProt;
using GssSiteSystem.GameConnect;

// チーム編成
public class TeamOrganization : MonoBehaviour
{
//=========　Public　=========
	public GameObject m_titleBoardPrefab;// TitleBoardプレハブ
	/// <summary>
	/// Parent for the TitleBoard that Start instantiates. The board's back button runs
	/// OnBackButton, and while a detail view is open it is rebound to UnitInfoHide.
	/// </summary>
	public Transform m_topRoot;
	public Vector3 m_titleBoardPos = new Vector3(0.0f,-162.0f,0.0f); // Titleボードのポジション
	public GameObject m_teamListItemPrefab;// Teamリストアイテム
	public GameObject m_teamTotalParamPrefab;// 各チームのトータル値
	/// <summary>
	/// Holds one TeamTotalParam per team as children. Its UICenterOnChild decides which team Update
	/// treats as current, by comparing the centered object with these panels.
	/// </summary>
	public Transform m_teamTotalObjGrid;
	public Vector3 m_mainTeamPos = new Vector3(0.0f,-22.0f,0.0f);// 　メイン表示ポジション
	public Vector3 m_supportTeamPos = new Vector3(0.0f,-570.0f,0.0f);// 　サポート表示ポジション
	/// <summary>
	/// Local Y for every team panel; Start takes X from m_listDis times the team index.
	/// </summary>
	public float m_teamTotalParamPosY = -267.0f; // パラメーターの場所
	public GameObject m_dialogObj;
	/// <summary>
	/// Scale tween on m_dialogObj. DiaLogScreen plays it from zero to one and OnDiaLogOKButton from
	/// one to zero; m_dialogDuration sets the length of both.
	/// </summary>
	public TweenScale m_dialogTw;
	public float m_dialogDuration = 0.1f;
	public Transform m_memberGrid;
	public UIScrollView m_memberScrollView;
	/// <summary>
	/// Elements 0 and 1 are hidden while a unit or pilot detail view is open, and UnitInfoDestroy
	/// shows them again.
	/// </summary>
	public GameObject[] m_listRoot; // 機体＆パイロットが入ったグリッド
	// 矢印ボタン
	public GameObject m_arrow;
	/// <summary>
	/// Parent under which UnitInfoScreen instantiates the detail prefab; UnitInfoDestroy destroys
	/// that instance.
	/// </summary>
	public GameObject m_infoRoot;
	// 機体用詳細ステータス
	public GameObject m_unitInfoPrefab;
	// パイロット用詳細ステータス
	public GameObject m_pilotInfoPrefab;

	/// <summary>
	/// Label for the main/support switch button: element 0 while the main list is shown, element 1
	/// while the support list is shown.
	/// </summary>
	public String[] m_switchButtonText;

	/// <summary>
	/// Element 0 is the previous-team arrow and element 1 the next-team arrow. Start passes their
	/// positions to ArrowButton, and Update shows or hides them.
	/// </summary>
	public GameObject[] m_arrowObj;
	public GameObject m_arrowButtonPrefab;
	public UIScrollView m_scrollView;
	/// <summary>
	/// When true, each team panel shows the button that flips between the main list and the support
	/// list.
	/// </summary>
	public bool m_setSupport = false;		// サポートを設定するか否か
	/// <summary>
	/// When true, the auto-build strategies also fill the first three support slots after building
	/// the main team.
	/// </summary>
	public bool m_autoSetSupport = false;
	// ミニマップ用ナンバラ
	public GameObject m_minimapMaskObject;

	/// <summary>
	/// Sizes the per-team arrays. When no saved teams exist, it is also the number of blank teams
	/// Start creates. Update's arrow logic treats index 2 as the last team.
	/// </summary>
	public int m_teamMax = 3; // 作れるチームの数
	/// <summary>
	/// Horizontal spacing between team panels. With 620 and three teams, the panels sit at x = 0,
	/// 620 and 1240.
	/// </summary>
	public float m_listDis = 620.0f;

	/// <summary>
	/// Scene that the title board's back button targets. It survives scene loads because it is
	/// static, and OnDestroy clears it unless the next scene is SortieConfirmation or UnitSelect.
	/// </summary>
	public static SceneNo m_backSceneNo = SceneNo.Invalid;
	//=========　Private　=========
	
	private ArrowButton m_listArrowButton;
	/// <summary>
	/// Team index whose main and support panels are being swapped. HideTeamPanel sets it, and
	/// TeamSwitching reads it when the hide tween ends.
	/// </summary>
	private int m_switchPanelIndex;
	private UnitInfo m_unitInfo;
	private PilotInfo m_pilotInfo;
	private TeamTotalParam[] m_teamTotalParam;
	private TitleBoard m_titleBoardScript;
	
	/// <summary>
	/// Master unit data keyed by ms_mst_id. Start builds it, and it is passed to every
	/// TeamListItem.TeamMemberSet call together with m_piDic.
	/// </summary>
	private Dictionary<int, GameConnectProt.s_ms_base_param> m_msDic;	// 機体j情報
	private Dictionary<int, GameConnectProt.s_pilot_base_param> m_piDic;// パイロット情報読み出し
	
	/// <summary>
	/// Index of the centered team, stored as a byte. Update rewrites it from the centered panel and
	/// the arrow handlers step it. Because it is static, it survives the trip to UnitSelect, so
	/// Start can scroll back to the same team.
	/// </summary>
	private static byte m_teamNum; // 何番目のチーム
	/// <summary>
	/// Working copy of every team. All manual edits and auto-builds write here, and only
	/// SaveTeamResponse copies it into StorageData. Because it is static, edits made before
	/// entering UnitSelect are still present when this scene starts again.
	/// </summary>
	private static List<s_team_save_data> m_teamLocalData;	// チーム情報
	/// <summary>
	/// Slot index that OnListItemButtonCB sets and SetMember uses. UnitDetail reuses the same field
	/// as an index into m_unitStatusList or m_pilotStatusList, with -1 meaning no match.
	/// </summary>
	private static int m_selectMember; //選択している機体か？
	private static TeamListItem.ChangeType m_changeType; // 機体かパイロットかの情報
	/// <summary>
	/// Together with m_changeType, tells SetMember which of the four id arrays of the current team
	/// to write.
	/// </summary>
	private static TeamListItem.TeamType m_teamType; // メインかサポートか

	/// <summary>
	/// Only Start writes this field, so it still holds the entry state after auto-builds or
	/// UnitSelect edits.
	/// </summary>
	private static List<s_team_save_data> m_previousTeamData;
	
	/// <summary>
	/// Scratch totals that Start, StateSet and the save-error refresh recompute for one team at a
	/// time and pass to TeamTotalParam.SetParam. The Base values hold unit stats only; the Correct
	/// values add pilot, ADD and support contributions.
	/// </summary>
	private	int m_totalBaseHp;
	private	int m_totalBaseAtk;
	private	int m_totalBaseDef;
	
	private	int m_totalCorrectHp;
	private	int m_totalCorrectAtk;
	private	int m_totalCorrectDef;

	/// <summary>
	/// Main and support list panels per team, both children of the matching TeamTotalParam. Only
	/// one panel of each pair is active at a time.
	/// </summary>
	private TeamListItem[] m_mainTeam;
	private TeamListItem[] m_supportTeam;
	/// <summary>
	/// Per team, whether the main list (true) or the support list (false) is showing. It is static
	/// and created only once, so each team keeps its last choice when the scene is rebuilt.
	/// </summary>
	private static bool[] m_showingMainTeam;

	/// <summary>
	/// Cost of the team being totalled, shown next to party_cost_max.
	/// </summary>
	private int m_teamCost;

	// リスト表示用ステータス
	private List<UnitSelect.UnitStatus> m_unitStatusList;
	// パイロットリスト表示用
	private List<UnitSelect.PilotStatus> m_pilotStatusList;

	/// <summary>
	/// Prefab of the window used to pick an auto-build strategy; m_sortWindowObj is non-null only
	/// while that window exists.
	/// </summary>
	public GameObject m_sortWindowPrefab;
	private GameObject m_sortWindowObj;

	/// <summary>
	/// When true, SaveTeamResponse pushes MyPage and fades out itself; otherwise it only destroys
	/// the current scene.
	/// </summary>
	private bool m_pushBackKey;

	/// <summary>
	/// Taken from m_teamTotalObjGrid in Start. When it is null, Update skips team tracking and
	/// arrow handling.
	/// </summary>
	private UICenterOnChild m_centerOnChild;
	/// <summary>
	/// Off-screen position for whichever list is hidden: m_mainTeamPos moved 1000 units to the
	/// right. It is used for both the main and the support panels.
	/// </summary>
	private Vector3 m_panelHidePos;
	
	/// <summary>
	/// Battle-type preference passed to SetTeamPilot. Short, Middle, Long and Special make slots
	/// whose unit has battle_type 1, 2, 3 or 4 be tried first; Balance gives no preference.
	/// </summary>
	private enum AutoDeckType
	{
		Balance,
		Short,
		Middle,
		Long,
		Special
	}

	/// <summary>
	/// One-shot callback that Update runs and then clears. SortDecision uses it to destroy the sort
	/// window on the next frame instead of inside the window's own callback.
	/// </summary>
	private EventDelegate.Callback m_task;

	private static TeamOrganization m_instance;
	/// <summary>
	/// Set at the end of Start. The first Update after the screen transition finishes recenters on
	/// m_teamNum and then clears this flag.
	/// </summary>
	private bool m_screenSwitchActive;

	/// <summary>
	/// Cached scene instance. Unity's overloaded null check also treats a destroyed object as null,
	/// so after a scene reload the getter looks the component up again.
	/// </summary>
	public static TeamOrganization Ref
	{
		get
		{
			if( m_instance == null )
			{
				m_instance = FindObjectOfType<TeamOrganization>();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Builds the screen in a fixed order: title board, master-data dictionaries, arrow buttons,
	/// working team data, entry snapshot, owned unit and pilot status lists, then one panel set per
	/// team. The dictionaries and status lists must exist before the panels and the auto-builders
	/// read them.
	/// </summary>
	void Start()
	{
		ResidentUIManager.Ref.ShortcutkeySuspend(false);
		var go = Instantiate(m_titleBoardPrefab) as GameObject;
		go.transform.parent = m_topRoot;
		go.transform.localPosition = m_titleBoardPos;
		go.transform.localScale = Vector3.one;
		m_titleBoardScript = go.GetComponent<TitleBoard>();
		m_titleBoardScript.SetButtonType( TitleBoard.ButtonType.NoItem , string.Empty );
		// SetTitle binds the back button to OnBackButton; if m_backSceneNo is not Invalid, the
		// next step retargets that button.
		m_titleBoardScript.SetTitle("チーム編成",OnBackButton);

		if( m_backSceneNo != SceneNo.Invalid )
		{
			m_titleBoardScript.ChangeBackButton( m_backSceneNo );
		}
		
		if( MissionSelection.IsExistUi )
		{
			m_minimapMaskObject.SetActive( true );
		}

		//機体品の情報を読み込み
		m_msDic = new Dictionary<int, GameConnectProt.s_ms_base_param>();
		// Dictionary.Add throws if two master entries share an id, so master ids must be unique.
		// The same holds for pilots below.
		foreach(s_ms_base_param ms_param in StorageData.saveData.m_masterDataMsm)
		{
			m_msDic.Add(ms_param.ms_mst_id, ms_param);
		}
		
		//パイロットの情報を読み込み
		m_piDic = new Dictionary<int, GameConnectProt.s_pilot_base_param>();
		foreach(s_pilot_base_param pi_param in StorageData.saveData.m_masterDataPilot)
		{
			m_piDic.Add(pi_param.pilot_mst_id, pi_param);
		}

		// ArrowButtonScriptのアタッチ
		var arrowButtonScript = Instantiate( m_arrowButtonPrefab ) as GameObject;
		arrowButtonScript.transform.parent = m_arrow.transform;
		arrowButtonScript.transform.localPosition = Vector3.zero;
		arrowButtonScript.transform.localScale = Vector3.one;
		m_listArrowButton = arrowButtonScript.GetComponent<ArrowButton>();

		// Sets up two arrow buttons, previous and next, each with a 73 by 62 touch area placed at
		// the matching m_arrowObj position.
		Vector3[] pos = new Vector3[ 2 ];
		Vector2[] size = new Vector2[ 2 ];
		ArrowButton.CallBack[] callback = new ArrowButton.CallBack[ 2 ];
		
		pos[ 0 ] = m_arrowObj[ 0 ].transform.localPosition;
		pos[ 1 ] = m_arrowObj[ 1 ].transform.localPosition;
		size[ 0 ] = new Vector2( 73.0f , 62.0f );
		size[ 1 ] = new Vector2( 73.0f , 62.0f );
		callback[ 0 ] = ListArrowPrevious;
		callback[ 1 ] = ListArrowNext;
		
		m_listArrowButton.ButtonSetting( m_arrowObj , pos , size , callback , m_scrollView );
		
		// When returning from UnitSelect, the static team data edited there is kept. Any other
		// entry reloads the teams from StorageData and starts on the stored battle team.
		if( StorageData.m_beforeSceneNo != SceneNo.UnitSelect )
		{
			m_teamNum = (byte)StorageData.m_battleTeamId; 

			if( m_teamLocalData != null )
			{
				m_teamLocalData.Clear();
			}

			m_teamLocalData = new List<s_team_save_data>();

			if( StorageData.m_userData.team_data.Length != 0 )
			{
				foreach( var team_param in StorageData.m_userData.team_data )
				{
					s_team_save_data teamData = new s_team_save_data();
					
					teamData.team_index = team_param.team_index;
					
					// Arrays are copied element by element, so edits stay out of StorageData until
					// a save succeeds. Each saved team must supply at least 3 main entries and 12
					// support entries, or the indexing throws.
					teamData.user_ms_ids = new string[ 3 ];
					teamData.user_ms_ids[0] = team_param.user_ms_ids[0];
					teamData.user_ms_ids[1] = team_param.user_ms_ids[1];
					teamData.user_ms_ids[2] = team_param.user_ms_ids[2];
					
					teamData.user_pilot_ids = new string[ 3 ];
					teamData.user_pilot_ids[0] = team_param.user_pilot_ids[0];
					teamData.user_pilot_ids[1] = team_param.user_pilot_ids[1];
					teamData.user_pilot_ids[2] = team_param.user_pilot_ids[2];
					
					teamData.support_user_ms_ids = new string[ 12 ];

					for( int i = 0; i < teamData.support_user_ms_ids.Length; ++ i )
					{
						teamData.support_user_ms_ids[i] = team_param.support_user_ms_ids[i];
					}
					
					teamData.support_user_pilot_ids = new string[ 12 ];
					for( int i = 0; i < teamData.support_user_pilot_ids.Length; ++ i )
					{
						teamData.support_user_pilot_ids[i] = team_param.support_user_pilot_ids[i];
					}

					m_teamLocalData.Add(teamData);
				}

				// Pads the list to three teams with blank ones, each given the next index.
				// Throughout this class, a slot id of "0" means the slot is empty.
				while( m_teamLocalData.Count < 3 )
				{
					s_team_save_data teamData = new s_team_save_data();
					
					teamData.team_index = (byte)m_teamLocalData.Count;
					
					teamData.user_ms_ids = new string[ 3 ];
					teamData.user_ms_ids[0] = "0";
					teamData.user_ms_ids[1] = "0";
					teamData.user_ms_ids[2] = "0";
					
					teamData.user_pilot_ids = new string[ 3 ];
					teamData.user_pilot_ids[0] = "0";
					teamData.user_pilot_ids[1] = "0";
					teamData.user_pilot_ids[2] = "0";
					
					teamData.support_user_ms_ids = new string[ 12 ];
					for( int i = 0; i < teamData.support_user_ms_ids.Length; ++ i )
					{
						teamData.support_user_ms_ids[i] = "0";
					}
					
					teamData.support_user_pilot_ids = new string[ 12 ];
					for( int i = 0; i < teamData.support_user_pilot_ids.Length; ++ i )
					{
						teamData.support_user_pilot_ids[i] = "0";
					}
					
					m_teamLocalData.Add(teamData);
				}
			}
			else
			{
				// With no saved teams, creates m_teamMax blank teams indexed from 0 upward.
				for( int j = 0; j < m_teamMax; j++ )
				{
					s_team_save_data teamData = new s_team_save_data();
					
					teamData.team_index = (byte)j;
					
					teamData.user_ms_ids = new string[ 3 ];
					teamData.user_ms_ids[0] = "0";
					teamData.user_ms_ids[1] = "0";
					teamData.user_ms_ids[2] = "0";
					
					teamData.user_pilot_ids = new string[ 3 ];
					teamData.user_pilot_ids[0] = "0";
					teamData.user_pilot_ids[1] = "0";
					teamData.user_pilot_ids[2] = "0";
					
					teamData.support_user_ms_ids = new string[ 12 ];
					for( int i = 0; i < teamData.support_user_ms_ids.Length; ++ i )
					{
						teamData.support_user_ms_ids[i] = "0";
					}
					
					teamData.support_user_pilot_ids = new string[ 12 ];
					for( int i = 0; i < teamData.support_user_pilot_ids.Length; ++ i )
					{
						teamData.support_user_pilot_ids[i] = "0";
					}
					
					m_teamLocalData.Add(teamData);
				}
			}
		}

		// A deep copy of the teams as they were on entry (kept across UnitSelect round trips);
		// SaveTeamResponse restores from it when the server rejects the save.
		if( StorageData.m_beforeSceneNo != SceneNo.UnitSelect || m_previousTeamData == null )
		{
			m_previousTeamData = new List<s_team_save_data>();
			foreach( var teamData in m_teamLocalData )
			{
				s_team_save_data previousTeamData = new s_team_save_data();
				
				previousTeamData.team_index = teamData.team_index;
				
				previousTeamData.user_ms_ids = new string[ 3 ];
				previousTeamData.user_ms_ids[0] = teamData.user_ms_ids[0];
				previousTeamData.user_ms_ids[1] = teamData.user_ms_ids[1];
				previousTeamData.user_ms_ids[2] = teamData.user_ms_ids[2];
				
				previousTeamData.user_pilot_ids = new string[ 3 ];
				previousTeamData.user_pilot_ids[0] = teamData.user_pilot_ids[0];
				previousTeamData.user_pilot_ids[1] = teamData.user_pilot_ids[1];
				previousTeamData.user_pilot_ids[2] = teamData.user_pilot_ids[2];
				
				previousTeamData.support_user_ms_ids = new string[ 12 ];
				for( int i = 0; i < previousTeamData.support_user_ms_ids.Length; ++ i )
				{
					previousTeamData.support_user_ms_ids[i] = teamData.support_user_ms_ids[i];
				}
				
				previousTeamData.support_user_pilot_ids = new string[ 12 ];
				for( int i = 0; i < previousTeamData.support_user_pilot_ids.Length; ++ i )
				{
					previousTeamData.support_user_pilot_ids[i] = teamData.support_user_pilot_ids[i];
				}

				m_previousTeamData.Add(previousTeamData);
			}
		}
		
		// 機体
		m_unitStatusList = new List<UnitSelect.UnitStatus>();
		// Each owned unit's get_date string must match this pattern exactly.
		const string DATE_FORMAT = "yyyyMMddHHmmss";
		// 所持している全機体をステータス格納リストに
		foreach( var msSaveData in StorageData.m_msSaveDataList )
		{
			UnitSelect.UnitStatus status = new UnitSelect.UnitStatus();
			status.m_saveData = msSaveData;
			// The indexer throws if an owned unit's master id is missing from m_msDic.
			status.m_baseParam = m_msDic[msSaveData.ms_mst_id];
			// Attack and defence are the growth-curve value at the unit's level plus custom-parts
			// bonuses. m_atk is the value that every auto-builder compares.
			status.m_hp = msSaveData.max_hp;
			// curveの数値を参照して、ATKを求める
			status.m_atk = StorageData.GrowthCurveCalculationTotal(
				"atk", msSaveData.level, m_msDic[msSaveData.ms_mst_id])
					+ CustomPartsCommon.getCustomPertsEffect_ATK( msSaveData );
			status.m_def = StorageData.GrowthCurveCalculationTotal(
				"def", msSaveData.level, m_msDic[msSaveData.ms_mst_id])
					+ CustomPartsCommon.getCustomPertsEffect_DEF( msSaveData );
			// 取得日
			status.m_getDateTime = System.DateTime.ParseExact(msSaveData.get_date, DATE_FORMAT, null);
			// リストに追加
			m_unitStatusList.Add(status);
		}
		
		/// パイロット
		m_pilotStatusList = new List<UnitSelect.PilotStatus>();
		
		// 所持している全パイロットをステータス格納リストに
		foreach( var piSaveData in StorageData.m_pilotSaveDataList )
		{
			UnitSelect.PilotStatus status = new UnitSelect.PilotStatus(piSaveData);//isUsing入れるため
			m_pilotStatusList.Add(status);
		}


		// May be null; in that case Update no longer tracks the centered team or the arrow state.
		m_centerOnChild = m_teamTotalObjGrid.GetComponent<UICenterOnChild>();

		m_teamTotalParam = new TeamTotalParam[ m_teamMax ];
		m_mainTeam = new TeamListItem[ m_teamMax ];
		m_supportTeam = new TeamListItem[ m_teamMax ];

		// Only the first Start creates these flags, all set to show the main list. Later visits
		// reuse them, so each team keeps the list it was last showing.
		if( m_showingMainTeam == null )
		{
			m_showingMainTeam = new bool[ m_teamMax ];
			for( int i = 0 ; i < m_teamMax ; ++ i )
			{
				m_showingMainTeam[i] = true;
			}
		}

		// Example: with m_mainTeamPos at (0, -22, 0), the hide position is (1000, -22, 0).
		m_panelHidePos = m_mainTeamPos;
		m_panelHidePos.x += 1000.0f;
		
		// Teamのトータル値のプレハブ作成
		for (int i = 0; i <  m_teamMax; i++)
		{
			var teamTotalParam = Instantiate(m_teamTotalParamPrefab) as GameObject;
			teamTotalParam.transform.parent = m_teamTotalObjGrid;
			// Panel i sits at x = m_listDis * i, so the scroll view lays the teams out left to
			// right in index order.
			teamTotalParam.transform.localPosition = new Vector3(m_listDis * i, m_teamTotalParamPosY, 0.0f);
			teamTotalParam.transform.localScale = Vector3.one;

			m_teamTotalParam[i] = teamTotalParam.GetComponent<TeamTotalParam>();
			m_teamTotalParam[i].SetTeamName = "TEAM" + (i + 1);

			if( m_setSupport == true ) m_teamTotalParam[i].m_teamSwitchingButton.SetActive(true);
			else m_teamTotalParam[i].m_teamSwitchingButton.SetActive(false);
			
			// メインチーム生成
			var mainTeam = Instantiate(m_teamListItemPrefab) as GameObject;
			mainTeam.transform.parent = m_teamTotalParam[i].transform;
			// The list that is not shown starts inactive at m_panelHidePos, which lets
			// HideTeamPanel and ShowTeamPanel slide the lists in and out.
			if( m_showingMainTeam[i] )
			{
				mainTeam.transform.localPosition = m_mainTeamPos;
			}
			else
			{
				mainTeam.transform.localPosition = m_panelHidePos;
			}
			
			mainTeam.transform.localScale = Vector3.one;
			
			m_mainTeam[i] = mainTeam.GetComponent<TeamListItem>();
			// TeamMemberSet fills the panel from the team's ids using the master dictionaries; the
			// totals below are then read back from the panel.
			m_mainTeam[i].TeamMemberSet(m_teamLocalData[i] , TeamListItem.TeamType.Main , m_msDic , m_piDic);
			m_mainTeam[i].ItemButtonCB = OnListItemButtonCB;
			m_mainTeam[i].LongPressCB = UnitDetail;
			m_mainTeam[i].gameObject.SetActive( m_showingMainTeam[i] );
			if( m_showingMainTeam[i] )
			{
				m_teamTotalParam[i].SetSwitchingLabel = m_switchButtonText[0];
				m_teamTotalParam[i].SetSwitchingButtonParent = m_mainTeam[i].transform;
			}

			// Base totals are the main units' own stats. Correct totals start from the main
			// pilots' stats plus the TeamADD values.
			m_totalBaseHp = m_mainTeam[i].TeamMSHP;
			m_totalBaseAtk = m_mainTeam[i].TeamMSATK;
			m_totalBaseDef = m_mainTeam[i].TeamMSDEF;
			
			m_totalCorrectHp = m_mainTeam[i].TeamPILOTHP;
			m_totalCorrectAtk = m_mainTeam[i].TeamPILOTATK;
			m_totalCorrectDef = m_mainTeam[i].TeamPILOTDEF;

			m_totalCorrectHp += m_mainTeam[i].TeamADDHP;
			m_totalCorrectAtk += m_mainTeam[i].TeamADDATK;
			m_totalCorrectDef += m_mainTeam[i].TeamADDDEF;

			m_teamCost = m_mainTeam[i].TeamCOST;
			
			// サポートチーム生成
			var supportTeam = Instantiate(m_teamListItemPrefab) as GameObject;
			supportTeam.transform.parent = m_teamTotalParam[i].transform;
			
			if( !m_showingMainTeam[i] )
			{
				supportTeam.transform.localPosition = m_supportTeamPos;
			}
			else
			{
				supportTeam.transform.localPosition = m_panelHidePos;
			}
			
			supportTeam.transform.localScale = Vector3.one;
			
			m_supportTeam[i] = supportTeam.GetComponent<TeamListItem>();
			m_supportTeam[i].TeamMemberSet(m_teamLocalData[i] , TeamListItem.TeamType.Support , m_msDic , m_piDic);
			// When the main panel reports ADDTarget 4, its *_SUP values are passed to the support
			// panel through SupportADDSet.
			if( m_mainTeam[i].ADDTarget == 4 )
			{
				m_supportTeam[i].SupportADDSet( m_mainTeam[i].ADDHP_SUP , m_mainTeam[i].ADDATK_SUP , m_mainTeam[i].ADDDEF_SUP );
			}
			m_supportTeam[i].ItemButtonCB = OnListItemButtonCB;
			m_supportTeam[i].LongPressCB = UnitDetail;
			m_supportTeam[i].gameObject.SetActive( !m_showingMainTeam[i] );
			if( !m_showingMainTeam[i] )
			{
				m_teamTotalParam[i].SetSwitchingLabel = m_switchButtonText[1];
				m_teamTotalParam[i].SetSwitchingButtonParent = m_supportTeam[i].transform;
			}

			// Adds a support unit's unit, pilot and ADD stats to the Correct totals once for every
			// main unit that shares its battle_type; empty slots on either side are skipped.
			// Example: a type-2 support unit with two type-2 main units is added twice; with no
			// type-2 main unit it adds nothing.
			for( int j = 0 ; j < m_teamLocalData[i].support_user_ms_ids.Length ; ++ j )
			{
				if( m_teamLocalData[i].support_user_ms_ids[j] == "0" )
				{
					continue;
				}

				int supportBattleType = StorageData.GetMasterDataMsm( m_teamLocalData[i].support_user_ms_ids[j] ).battle_type;

				foreach( string s in m_teamLocalData[i].user_ms_ids )
				{
					if( s == "0" )
					{
						continue;
					}

					if( StorageData.GetMasterDataMsm( s ).battle_type == supportBattleType )
					{
						m_totalCorrectHp += m_supportTeam[i].MSHP[ j ];
						m_totalCorrectAtk += m_supportTeam[i].MSATK[ j ];
						m_totalCorrectDef += m_supportTeam[i].MSDEF[ j ];
							
						m_totalCorrectHp += m_supportTeam[i].PILOTHP[ j ];
						m_totalCorrectAtk += m_supportTeam[i].PILOTATK[ j ];
						m_totalCorrectDef += m_supportTeam[i].PILOTDEF[ j ];
		
						m_totalCorrectHp += m_supportTeam[i].ADDHP[ j ];
						m_totalCorrectAtk += m_supportTeam[i].ADDATK[ j ];
						m_totalCorrectDef += m_supportTeam[i].ADDDEF[ j ];
					}
				}
			}
	
			// The panel's auto-build button leads to OnAutoTeamSetButton and its switch button to
			// HideTeamPanel.
			m_teamTotalParam[i].UniqID = i;
			m_teamTotalParam[i].itemSelectCB = OnAutoTeamSetButton;
			m_teamTotalParam[i].teamSwitchingCB = HideTeamPanel;
			m_teamTotalParam[i].SetParam(m_totalBaseHp, m_totalBaseAtk, m_totalBaseDef, m_totalCorrectHp, m_totalCorrectAtk, m_totalCorrectDef, m_teamCost, StorageData.m_userData.player_data[0].party_cost_max);
			// This placeholder matches none of the five strategy names, so the first strategy
			// chosen for a team always runs in SortDecision.
			m_teamTotalParam[i].CurrentSortName = "－－－－";

		}

		// Scrolls to the current team using an x fraction of m_teamNum / (m_teamMax - 1). With
		// three teams, teams 0, 1 and 2 map to 0, 0.5 and 1.
		m_scrollView.relativePositionOnReset = new Vector2( (1.0f / ( m_teamMax - 1 )) * m_teamNum , 1.0f );
		m_scrollView.ResetPosition();
		
		// ScreenDisplay starts the reveal; the flag tells Update to recenter once the reveal
		// completes.
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
		m_screenSwitchActive = true;
	}

	//=========================
	// アイテムを選択された時
	//=========================
	void OnListItemButtonCB(int num , TeamListItem.ChangeType changeType , TeamListItem.TeamType teamType)
	{
		// Stores the tapped slot, its kind (unit or pilot) and its side (main or support) in the
		// statics that SetMember later reads, and primes UnitSelect's statics before switching
		// scenes.
		m_selectMember = num;
		UnitSelect.m_changeTarget = m_selectMember;
		m_changeType = changeType;
		m_teamType = teamType;
		UnitSelect.m_addRemoveIcon = true;
		UnitSelect.m_msSizeCheck = true;
		UnitSelect.m_selectTeamType = m_teamType;
		if( UnitSelect.m_beforeStatus == null )
		{
			UnitSelect.m_beforeStatus = new int[3];
		}
		// The current totals are read back by parsing the panel's labels, so int.Parse throws if a
		// label holds non-numeric text.
		UnitSelect.m_beforeStatus[0] = int.Parse(m_teamTotalParam[(int)m_teamNum].m_totalHp.text);
		UnitSelect.m_beforeStatus[1] = int.Parse(m_teamTotalParam[(int)m_teamNum].m_totalAtk.text);
		UnitSelect.m_beforeStatus[2] = int.Parse(m_teamTotalParam[(int)m_teamNum].m_totalDef.text);

		if( m_teamType == TeamListItem.TeamType.Main )
		{
			switch( m_changeType )
			{
			case TeamListItem.ChangeType.MS:
				// Main unit slot 0 is the only slot for which m_msSizeCheck is turned off.
				if( m_selectMember == 0 )
				{
					UnitSelect.m_msSizeCheck = false;
				}
				
				UnitSelect.m_selectMemberCost = m_mainTeam[ (int)m_teamNum ].UnitCost( m_selectMember );
				break;
			case TeamListItem.ChangeType.Pilot:
				UnitSelect.m_selectMemberCost = m_mainTeam[ (int)m_teamNum ].PilotCost( m_selectMember );
				break;
			}
			
			// Main slots pass the slot's own cost and the team's cost to UnitSelect; support slots
			// pass zero for both.
			UnitSelect.m_totalMemberCost = m_mainTeam[ (int)m_teamNum ].TeamCOST;
		}
		else
		{
			UnitSelect.m_selectMemberCost = 0;
			UnitSelect.m_totalMemberCost = 0;
		}
		switch(changeType)
		{
			case TeamListItem.ChangeType.MS:
		
			//機体の時
			if (m_teamType == TeamListItem.TeamType.Main)
			{
				// The remove icon is offered only for a filled slot, and never for main unit slot
				// 0.
				if( m_selectMember == 0 || m_teamLocalData[(int)m_teamNum].user_ms_ids[m_selectMember] == "0")
				{
					UnitSelect.m_addRemoveIcon = false;
				}
			}
			else
			{
				if( m_teamLocalData[(int)m_teamNum].support_user_ms_ids[m_selectMember] == "0")
				{
					UnitSelect.m_addRemoveIcon = false;
				}
			}
			
			UnitSelect.m_backSceneNo = SceneManager.currentSceneNo;
			UnitSelect.m_selectType = UnitSelect.SelectType.Unit;
			
			// The push queues UnitSelect, and the fade-out then runs NextScene, which destroys
			// this scene.
			SceneManager.Push(SceneNo.UnitSelect);
			ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);

			break;
			case TeamListItem.ChangeType.Pilot:
			//パイロットの時
			if (m_teamType == TeamListItem.TeamType.Main)
			{
				if( m_teamLocalData[(int)m_teamNum].user_pilot_ids[m_selectMember] == "0")
				{
					UnitSelect.m_addRemoveIcon = false;
				}
			}
			else
			{
				if(m_teamLocalData[(int)m_teamNum].support_user_pilot_ids[m_selectMember] == "0")
				{
					UnitSelect.m_addRemoveIcon = false;
				}
			}
			
			UnitSelect.m_backSceneNo = SceneManager.currentSceneNo;
			UnitSelect.m_selectType = UnitSelect.SelectType.Pilot;
			
			SceneManager.Push(SceneNo.UnitSelect);
			ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
			break;
		}
	}

	/// <summary>
	/// Long-press handler. It finds the owned unit or pilot whose id is in the pressed slot and,
	/// after a fade, opens its detail view. m_selectMember ends up as an index into a status list,
	/// not a slot index.
	/// </summary>
	void UnitDetail(int num , TeamListItem.ChangeType changeType , TeamListItem.TeamType teamType)
	{
		m_changeType = changeType;
		
		// どのユニットか
		m_selectMember = -1;

		switch( changeType )
		{
		case TeamListItem.ChangeType.MS:
			{
				for(int i = 0 ; i < m_unitStatusList.Count;++ i)
				{
					// The loop does not stop at a match, so the last matching entry wins. An empty
					// slot id of "0" matches no owned entry.
					if(teamType == TeamListItem.TeamType.Main && m_unitStatusList[i].m_saveData.user_ms_id == m_teamLocalData[(int)m_teamNum].user_ms_ids[ num ])
					{
						// このユニットが選択されています
						m_selectMember = i;
					}
					else if(teamType == TeamListItem.TeamType.Support && m_unitStatusList[i].m_saveData.user_ms_id == m_teamLocalData[(int)m_teamNum].support_user_ms_ids[ num ])
					{
						// このユニットが選択されています
						m_selectMember = i;
					}
				}
			}
			break;
		
		case TeamListItem.ChangeType.Pilot:
			{
				for(int  j = 0 ; j < m_pilotStatusList.Count;++ j)
				{
					if(teamType == TeamListItem.TeamType.Main && m_pilotStatusList[j].m_saveData.user_pilot_id == m_teamLocalData[(int)m_teamNum].user_pilot_ids[ num ])
					{
						// このパイロットが選択されています
						m_selectMember = j;
					}
					else if(teamType == TeamListItem.TeamType.Support && m_pilotStatusList[j].m_saveData.user_pilot_id == m_teamLocalData[(int)m_teamNum].support_user_pilot_ids[ num ])
					{
						// このパイロットが選択されています
						m_selectMember = j;
					}
				}
			}
			break;
		}

		// A unit with no match opens nothing, while a pilot with no match still opens the view
		// with common parameters.
		if( m_selectMember != -1 || changeType == TeamListItem.ChangeType.Pilot )
		{
			ScreenSwitchingDirecting.Ref.ScreenHide(UnitInfoScreen);
		}
		// The back button's scene target is cleared whether or not a detail view opens.
		m_titleBoardScript.ChangeBackButton( SceneNo.Invalid );
	}

	// 詳細ステータス表示画面に切り替え
	public void UnitInfoScreen()
	{
		//リストの非表示
		m_listRoot[ 0 ].SetActive( false );
		// Runs after the fade-out started in UnitDetail. It hides the team lists and arrows,
		// retitles the board with UnitInfoHide as the back action, and instantiates the unit or
		// pilot detail prefab chosen by m_changeType.
		m_listRoot[ 1 ].SetActive( false );
		m_arrow.SetActive( false );
		
		//ユニット情報表示
		switch( m_changeType )
		{
		case TeamListItem.ChangeType.MS:
			m_titleBoardScript.SetTitle("ユニット詳細",UnitInfoHide);
			
			var unitInfo = Instantiate(m_unitInfoPrefab) as GameObject;
			unitInfo.transform.parent = m_infoRoot.transform;
			unitInfo.transform.localPosition = new Vector3(0.0f,-20.0f,0.0f);
			unitInfo.transform.localScale = Vector3.one;
			m_unitInfo = unitInfo.GetComponent<UnitInfo>();
			m_unitInfo.OnClickCB = UnitInfoHide;
			m_unitInfo.EnableSpSkill( true );
			m_unitInfo.EnableRecGauge( false);
			m_unitInfo.SettingBoxCollider(new Vector3(0.0f , 67.0f , 0.0f) , new Vector3(680.0f , 600.0f , 1.0f));
			// m_selectMember is a valid index here, because UnitDetail reaches this screen for
			// units only when a match was found.
			m_unitInfo.SetParameter( m_unitStatusList[ m_selectMember ].m_saveData, false, null);
			break;
		case TeamListItem.ChangeType.Pilot:
			m_titleBoardScript.SetTitle("キャラ詳細",UnitInfoHide);
			
			var pilotInfo = Instantiate(m_pilotInfoPrefab) as GameObject;
			pilotInfo.transform.parent = m_infoRoot.transform;
			pilotInfo.transform.localPosition = new Vector3(0.0f,-20.0f,0.0f);
			pilotInfo.transform.localScale = Vector3.one;
			m_pilotInfo = pilotInfo.GetComponent<PilotInfo>();
			m_pilotInfo.OnClickCB = UnitInfoHide;
			m_pilotInfo.EnableSpSkill( true );
			m_pilotInfo.EnableSense( true );
			m_pilotInfo.SettingBoxCollider(new Vector3(0.0f , 67.0f , 0.0f) , new Vector3(680.0f , 600.0f , 1.0f));
			// -1 means the slot's pilot was not among the owned pilots, so common parameters are
			// shown instead.
			if( m_selectMember != -1 )
			{
				m_pilotInfo.SetParameter( m_pilotStatusList[ m_selectMember ].m_saveData );
			}
			else
			{
				m_pilotInfo.SetParameterCommon();
			}
			break;
		}
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}

	// 詳細画面を閉じ、一覧へ戻る時に使う
	public void UnitInfoHide()
	{
		// Restores the back target from m_backSceneNo before fading; UnitInfoDestroy runs when the
		// fade-out ends.
		m_titleBoardScript.ChangeBackButton(m_backSceneNo);
		ScreenSwitchingDirecting.Ref.ScreenHide(UnitInfoDestroy);
	}
	
	/// <summary>
	/// Reverses UnitInfoScreen: restores the title and back action, shows the lists and arrows, and
	/// destroys the detail object chosen by m_changeType. m_changeType must therefore be unchanged
	/// since the view was opened.
	/// </summary>
	public void UnitInfoDestroy()
	{
		m_titleBoardScript.SetTitle("チーム編成",OnBackButton);
		
		//リストの表示
		m_listRoot[ 0 ].SetActive( true );
		m_listRoot[ 1 ].SetActive( true );
		m_arrow.SetActive( true );
		
		switch( m_changeType )
		{
		case TeamListItem.ChangeType.MS:
			Destroy(m_unitInfo.gameObject);
			break;
		case TeamListItem.ChangeType.Pilot:
			Destroy(m_pilotInfo.gameObject);
			break;
		}

		ScreenSwitchingDirecting.Ref.ScreenDisplay();

	}

	/// <summary>
	/// Each frame, tracks which team is centered, recenters once after the entry transition, syncs
	/// the arrows, then runs any queued m_task.
	/// </summary>
	void Update()
	{
		// UICenterOnChildをリストに追加して情報と一緒に取得する
		if(m_centerOnChild != null)
		{
			for(int i = 0; i < m_teamTotalParam.Length; i++)
			{
				// m_teamNum follows whichever panel the scroll view has centered; if no panel
				// matches, it keeps its previous value.
				if(m_teamTotalParam[i].gameObject == m_centerOnChild.centeredObject)
				{
					m_teamNum = (byte)i;

					break;
				}
			}

			// Waits until the screen transition is no longer active, then snaps once to the
			// remembered team, so a return from UnitSelect lands on the team being edited.
			if( m_screenSwitchActive && ! ScreenSwitchingDirecting.Ref.IsActive )
			{
				m_screenSwitchActive = false;
				m_centerOnChild.CenterOn( m_teamTotalParam[ (int)m_teamNum ].transform );
			}

			if( m_arrowObj != null )
			{
				// Team 0 hides the previous arrow, team 2 hides the next arrow, and any other
				// index shows both arrows.
				if( m_teamNum == 0 )
				{
					SetArrowActive( false , true );
				}
				else if( m_teamNum == 2 )
				{
					SetArrowActive( true , false );
				}
				else
				{
					SetArrowActive( true , true );
				}
				
				if( m_listArrowButton != null )
				{
					// Inactive arrows are also suspended in ArrowButton, so their touch areas stop
					// responding.
					m_listArrowButton.ButtonSuspend( 0 , ! m_arrowObj[0].activeSelf );
					m_listArrowButton.ButtonSuspend( 1 , ! m_arrowObj[1].activeSelf );
				}
			}
		}

		if( m_task != null )
		{
			// Cleared after running, so a queued task fires only once.
			m_task();
			m_task = null;
		}

	}
	
	/// <summary>
	/// Calls SetActive only when the state actually changes, because Update calls this every frame.
	/// </summary>
	void SetArrowActive( bool left , bool right )
	{
		if( m_arrowObj[ 0 ].activeSelf == ! left )
		{
			m_arrowObj[ 0 ].SetActive( left );
		}
		if( m_arrowObj[ 1 ].activeSelf == ! right )
		{
			m_arrowObj[ 1 ].SetActive( right );
		}
	}

	void OnDestroy()
	{
		// Leaving for SortieConfirmation or UnitSelect keeps the back target and the mission
		// selection UI. Any other destination resets the target and destroys that UI if it exists.
		switch( SceneManager.nextSceneNo )
		{
		case SceneNo.SortieConfirmation:
		case SceneNo.UnitSelect:
			break;
		default:
			m_backSceneNo = SceneNo.Invalid;

			if( MissionSelection.IsExistUi )
			{
				MissionSelection.DestroyObjects();
			}
			break;
		}
	}
	
	// 戻るボタン
	public void OnBackButton()
	{
		// Nothing happens unless every team passes CheckTeam, which shows the warning dialog on
		// failure. SaveTeam runs after the fade-out.
		if( CheckTeam() )
		{
			switch( m_backSceneNo )
			{
			case SceneNo.SortieConfirmation:
				// Goes back to SortieConfirmation when that is the recorded back target, and to
				// MyPage otherwise.
				SceneManager.Push( m_backSceneNo );
				break;
			default:
				SceneManager.Push(SceneNo.MyPage);
				break;
			}
			ScreenSwitchingDirecting.Ref.ScreenHide(SaveTeam);
		}
	}
	
	//次のシーンへ
	void NextScene()
	{
		// Used as the fade-out completion callback after a SceneManager.Push.
		SceneManager.CurrentSceneDestroy();
	}

	//チームのメンバーを決める
	public static void SetMember(int id)
	{
		// Writes the id, as a string, into the slot that OnListItemButtonCB recorded for the team
		// at m_teamNum. It relies on m_changeType, m_teamType, m_selectMember and m_teamNum still
		// holding those values; a change type outside the two cases writes nothing.
		switch( m_changeType )
		{
		case TeamListItem.ChangeType.MS:
			if( m_teamType == TeamListItem.TeamType.Main )
			{
				m_teamLocalData[(int)m_teamNum].user_ms_ids[m_selectMember] = id.ToString();
			}
			else
			{
				m_teamLocalData[(int)m_teamNum].support_user_ms_ids[m_selectMember] = id.ToString();
			}
			break;
		case TeamListItem.ChangeType.Pilot:
			if( m_teamType == TeamListItem.TeamType.Main )
			{
				m_teamLocalData[(int)m_teamNum].user_pilot_ids[m_selectMember] = id.ToString();
			}
			else
			{
				m_teamLocalData[(int)m_teamNum].support_user_pilot_ids[m_selectMember] = id.ToString();
			}
			break;
		}
	}

	public static s_team_save_data GetTeamData()
	{
		// Returns the entry for the team at m_teamNum.
		return m_teamLocalData[(int)m_teamNum];
	}
	
	public static s_team_save_data[] GetTeamAllData()
	{
		return m_teamLocalData.ToArray();
	}
	
	public static int GetTargetTeamIndex()
	{
		return m_teamNum;
	}

	/// <summary>
	/// Opens the sort window only when none is open, pre-centered on the current team's last chosen
	/// strategy; the player's choice comes back through SortDecision.
	/// </summary>
	public void OnAutoTeamSetButton( int id)
	{
		if( m_sortWindowObj == null )
		{
			m_sortWindowObj = Instantiate( m_sortWindowPrefab ) as GameObject;
			m_sortWindowObj.transform.parent = transform.parent;
			m_sortWindowObj.transform.localScale = Vector3.one;
			m_sortWindowObj.transform.localPosition = Vector3.zero;
			
			var script = m_sortWindowObj.GetComponent<SortWindow>();

			script.itemSelectCB = SortDecision;
			script.CenterItem( m_teamTotalParam[(int)m_teamNum].CurrentSortName , SortWindow.SortType.AutoTeamSet );
		}
	}

	void SortDecision( string sortName )
	{
		// The callback is cleared first, so the window cannot report a second choice. Destruction
		// is deferred to Update through m_task instead of happening inside the window's own
		// callback.
		m_sortWindowObj.GetComponent<SortWindow>().itemSelectCB = null;
		m_task = delegate()
		{
			if( m_sortWindowObj != null )
			{
				Destroy( m_sortWindowObj );
			}
		};
		
		// Picking the strategy already recorded for this team does nothing. Any other choice first
		// clears all 3 main and all 12 support unit and pilot slots of the current team.
		if( m_teamTotalParam[ (int)m_teamNum ].CurrentSortName != sortName )
		{
			m_teamTotalParam[ (int)m_teamNum ].CurrentSortName = sortName;
			
			m_teamLocalData[ (int)m_teamNum ].user_ms_ids[0] = "0";
			m_teamLocalData[ (int)m_teamNum ].user_ms_ids[1] = "0";
			m_teamLocalData[ (int)m_teamNum ].user_ms_ids[2] = "0";

			m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[0] = "0";
			m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[1] = "0";
			m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[2] = "0";

			for( int i = 0 ; i < m_teamLocalData[ (int)m_teamNum ].support_user_ms_ids.Length ; ++ i)
			{
				m_teamLocalData[ (int)m_teamNum ].support_user_ms_ids[ i ] = "0";
			}
			
			for( int i = 0 ; i < m_teamLocalData[ (int)m_teamNum ].support_user_pilot_ids.Length ; ++ i)
			{
				m_teamLocalData[ (int)m_teamNum ].support_user_pilot_ids[ i ] = "0";
			}
			
			// Each strategy rebuilds only the current team and ends by refreshing its panels. A
			// name outside these five leaves the team cleared.
			switch( sortName )
			{
			case "バランス":
				AutoTeamSet();
				break;
			case "近距離優先":
				AutoShortTeamSet();
				break;
			case "中距離優先":
				AutoMiddleTeamSet();
				break;
			case "遠距離優先":
				AutoLongTeamSet();
				break;
			case "特殊優先":
				AutoSpecialTeamSet();
				break;
			}
		}
	}
    
	/// <summary>
	/// Balance strategy. It puts one short-, one middle- and one long-range unit into slots 0, 1
	/// and 2 within the party cost cap, upgrades each to stronger units of the same type while cost
	/// allows, and places pilots. It then spends leftover cost, moves the strongest slot to the
	/// front and, if m_autoSetSupport is set, fills the support slots.
	/// </summary>
	void AutoTeamSet()
	{
		//LINQのOrderByDescending()とOrderBy()　でリストをソートを行い、ToList()で変換
		List<UnitSelect.UnitStatus> shortUseList = new List<UnitSelect.UnitStatus>();
		List<UnitSelect.UnitStatus> middleUseList = new List<UnitSelect.UnitStatus>();
		List<UnitSelect.UnitStatus> longUseList = new List<UnitSelect.UnitStatus>();
		
		foreach(UnitSelect.UnitStatus deckStatus in m_unitStatusList)
		{
			
			// battle_type 1, 2 and 3 go to the short, middle and long lists; this strategy never
			// considers type 4 units.
			switch(deckStatus.m_baseParam.battle_type)
			{
			case 1:
				//近距離
				shortUseList.Add(deckStatus);
				break;
			case 2:
				//中距離
				middleUseList.Add(deckStatus);
				break;
			case 3:
				//遠距離
				longUseList.Add(deckStatus);
				break;
			}
		}
		
		UnitSelect.UnitStatus[] calcShortMember = new UnitSelect.UnitStatus[3];
		int nowShortCost = 0;
		int maxCost = StorageData.m_userData.player_data[0].party_cost_max;//コストの最大値（所持金によって異なる）
		
		// LINQ OrderBy is stable, so the last key is the primary one. The lists end up ordered by
		// cost ascending, ties by rarity descending, then by level descending. Example: units with
		// costs 5, 3, 3 and rarities 2, 1, 4 are ordered cost-3 rarity-4, cost-3 rarity-1, then
		// cost-5.
		shortUseList = shortUseList.OrderByDescending(x => x.m_saveData.level).OrderByDescending(x => x.m_baseParam.rarity).OrderBy(x => x.m_baseParam.cost).ToList();
		middleUseList = middleUseList.OrderByDescending(x => x.m_saveData.level).OrderByDescending(x => x.m_baseParam.rarity).OrderBy(x => x.m_baseParam.cost).ToList();
		longUseList = longUseList.OrderByDescending(x => x.m_saveData.level).OrderByDescending(x => x.m_baseParam.rarity).OrderBy(x => x.m_baseParam.cost).ToList();
		
		// Slot 0 takes the cheapest short-range unit, slot 1 the cheapest middle, and slot 2 the
		// cheapest long, each only if the running cost stays within party_cost_max. A type with no
		// units leaves its slot at "0".
		if( shortUseList.Count > 0 && maxCost >= nowShortCost + shortUseList[ 0 ].m_baseParam.cost)
		{
			// 一体目のユニットを格納
			m_teamLocalData[(int)m_teamNum].user_ms_ids[0] = shortUseList[ 0 ].m_saveData.user_ms_id;
			calcShortMember[ 0 ] = shortUseList[ 0 ];
			nowShortCost += shortUseList[ 0 ].m_baseParam.cost;
		}
		if( middleUseList.Count > 0 && maxCost >= nowShortCost  + middleUseList[ 0 ].m_baseParam.cost)
		{
			// 二体目のユニットを格納
			m_teamLocalData[(int)m_teamNum].user_ms_ids[1] = middleUseList[ 0 ].m_saveData.user_ms_id;
			calcShortMember[ 1 ] = middleUseList[ 0 ];
			nowShortCost += middleUseList[ 0 ].m_baseParam.cost;
		}
		if( longUseList.Count > 0 && maxCost >= nowShortCost + longUseList[ 0 ].m_baseParam.cost)
		{
			// 三体目のユニットを格納
			m_teamLocalData[(int)m_teamNum].user_ms_ids[2] = longUseList[ 0 ].m_saveData.user_ms_id;
			calcShortMember[ 2 ] = longUseList[ 0 ];
			nowShortCost += longUseList[ 0 ].m_baseParam.cost;
		}

		int t, m, l;
		
		// パイロットの初期配置
		t = 0;
		m = 0;

		List<UnitSelect.PilotStatus> pilot_list;
		// パイロット格納リスト
		UnitSelect.PilotStatus[] calcShortPilot = new UnitSelect.PilotStatus[3];
		// Pilots are ordered the same way, cost first, and walked by index m.
		pilot_list = m_pilotStatusList.OrderByDescending(x => x.m_saveData.level).OrderByDescending(x => x.m_baseParam.rarity).OrderBy(x => x.m_baseParam.cost).ToList();
		
		UnitSelect.PilotStatus undeckPilot = null;
		int beforeNum = 0;
		int[] calcATK = new int[3];
		// 「i < 3」はパーティ数
		while(m < 3)
		{
			// Stops once every pilot has been tried. beforeNum counts how many of the current
			// pilot's preferred slots have been rejected.
			if(pilot_list.Count > m)
			{
				
				// After three rejections the pilot is given up and the next one is tried.
				if(beforeNum > 2)
				{
					beforeNum = 0;
					undeckPilot = null;
					m++;
					
					if(m >= pilot_list.Count)
					{
						break;
					}
				}
				
				// HighestAttack ranks battle types 1 to 3 by the pilot's attack for each type. The
				// beforeNum-th choice maps to slot 0, 1 or 2, which hold the short, middle and
				// long units. Example: a ranking of {2, 3, 1} with beforeNum 0 tries slot 1 first.
				calcATK = HighestAttack( pilot_list[m] );
				
				t = 0;
				switch( calcATK[beforeNum] )
				{
				case 1:
					t = 0;
					break;
				case 2:
					t = 1;
					break;
				case 3:
					t = 2;
					break;
				}
				
				// A slot without a unit cannot take a pilot, so that preference counts as a
				// rejection.
				if(m_teamLocalData[(int)m_teamNum].user_ms_ids[t] != "0")
				{
					// The first pilot that would push the cost past party_cost_max ends this
					// placement loop. Since the list is cost-ascending, later pilots would not fit
					// either; the SetTeamPilot passes below continue from there.
					if(maxCost >= nowShortCost + pilot_list[m].m_baseParam.cost)
					{
						if(undeckPilot != null)
						{
							//弾かれたパイロットをもう一回入れられるかチェック
							if(TeamChangeParamCheck( calcShortMember , calcShortPilot , undeckPilot , t ))
							{
								m_teamLocalData[(int)m_teamNum].user_pilot_ids[t] = undeckPilot.m_saveData.user_pilot_id;
								//コストを入れ替えて
								nowShortCost = nowShortCost - calcShortPilot[t].m_baseParam.cost;
								nowShortCost = nowShortCost + undeckPilot.m_baseParam.cost;
								//入っていたパイロットと入れ替える
								UnitSelect.PilotStatus swapPilot = undeckPilot;
								undeckPilot = calcShortPilot[t];
								calcShortPilot[t] = swapPilot;
								beforeNum = 0;
							}
							else
							{
								beforeNum++;
							}
						}
						else
						{
							//最初はなんの枠にも入っていないので、はじかれたパイロットも空(null)になっている
							if(calcShortPilot[t] == null)
							{
								// このユニットを選択に入れる
								m_teamLocalData[(int)m_teamNum].user_pilot_ids[t] = pilot_list[m].m_saveData.user_pilot_id;
								// コストを足して
								nowShortCost += pilot_list[m].m_baseParam.cost;
								// このパイロットステータスを見て
								calcShortPilot[t] = pilot_list[m];
								// 次をみる
								m++;
								beforeNum = 0;
							}
							else
							{
								beforeNum++;
							}
						}
					}
					else
					{
						break;
					}
				}
				else
				{
					beforeNum++;
				}
			}
			else
			{
				break;
			}
		}
		
		
		// Upgrade pass. l, a and c index the short, middle and long lists starting at 1, because
		// index 0 is the unit already placed above.
		m = 0;
		l = 1;
		int a = 1,c = 1;
		int j;
		int checkNum = 0;
		
		// Bounded at 5000 rounds. Each round advances every list whose slot is filled and which
		// still has candidates.
		for(int i = 0; i < 5000; i++)
		{
			// checkNum counts the lists that are exhausted or whose slot stayed empty; when all
			// three are, the loop ends.
			checkNum = 0;
			
			// A candidate replaces the slot's unit only if its m_atk is higher and swapping the
			// costs keeps the total within the cap. Example: with cost 20 of a 24 cap, a slot unit
			// of cost 6 and atk 100, and a candidate of cost 9 and atk 140, the new total is 20 +
			// 3 = 23, which fits, so the candidate is swapped in.
			if(shortUseList.Count > l && calcShortMember[0] != null)
			{
				// 機体一枠目に入っているユニットのステータスが二体目のステータスよりも小さかったら、二体目と入れ替える。
				if(calcShortMember[0].m_atk < shortUseList[l].m_atk && nowShortCost + (shortUseList[l].m_baseParam.cost - calcShortMember[0].m_baseParam.cost) <= maxCost)
				{
					// このユニットを選択に入れる
					m_teamLocalData[(int)m_teamNum].user_ms_ids[0] = shortUseList[l].m_saveData.user_ms_id;
					nowShortCost = nowShortCost - calcShortMember[0].m_baseParam.cost;
					nowShortCost = nowShortCost + shortUseList[l].m_baseParam.cost;
					calcShortMember[0] = shortUseList[l];
				}
				l++;
			}
			else
			{
				checkNum++;
			}
			
			//中距離の時
			if(middleUseList.Count > a && calcShortMember[1] != null)
			{
				if(calcShortMember[1].m_atk < middleUseList[a].m_atk && nowShortCost + (middleUseList[a].m_baseParam.cost - calcShortMember[1].m_baseParam.cost) <= maxCost)
				{
					m_teamLocalData[(int)m_teamNum].user_ms_ids[1] = middleUseList[a].m_saveData.user_ms_id;
					nowShortCost = nowShortCost - calcShortMember[1].m_baseParam.cost;
					
					nowShortCost = nowShortCost + middleUseList[a].m_baseParam.cost;
					// 要素の入れ替えを行っている
					calcShortMember[1] = middleUseList[a];
				}
				a++;
			}
			else
			{
				checkNum++;
			}
			
			//遠距離の時
			if(longUseList.Count > c && calcShortMember[2] != null)
			{
				if(calcShortMember[2].m_atk < longUseList[c].m_atk && nowShortCost + (longUseList[c].m_baseParam.cost - calcShortMember[2].m_baseParam.cost) <= maxCost)
				{
					m_teamLocalData[(int)m_teamNum].user_ms_ids[2] = longUseList[c].m_saveData.user_ms_id;
					nowShortCost = nowShortCost - calcShortMember[2].m_baseParam.cost;
					
					nowShortCost = nowShortCost + longUseList[c].m_baseParam.cost;
					
					calcShortMember[2] = longUseList[c];
				}
				c++;
			}
			else
			{
				checkNum++;
			}
			
			//調べられたのは以上
			if(checkNum >= 3)
			{
				break;
			}
		}
		
		//パイロット配置
		nowShortCost = SetTeamPilot(calcShortMember , calcShortPilot , pilot_list , nowShortCost , 0 , true , AutoDeckType.Balance);
		
		// コストが上限のままだったら
		UnitSelect.PilotStatus calc_P= null;
		// The SetTeamPilot call just before this ran with nullCheck true, so it only reconsidered
		// slots that already had a pilot. If cost remains, UnitFilling tops up empty unit slots
		// from all owned units, and its results are written back into the team ids.
		if( nowShortCost < maxCost)
		{
			nowShortCost = UnitFilling( calcShortMember , nowShortCost , 0 );
			
			if(calcShortMember[ 0 ] != null)
			{
				m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 0 ] = calcShortMember[ 0 ].m_saveData.user_ms_id;
			}
			if(calcShortMember[ 1 ] != null)
			{
				m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 1 ] = calcShortMember[ 1 ].m_saveData.user_ms_id;
			}
			if(calcShortMember[ 2 ] != null)
			{
				m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 2 ] = calcShortMember[ 2 ].m_saveData.user_ms_id;
			}
		}
		
		//もっかいパイロット配置
		if(nowShortCost < maxCost)
		{
			// Second pilot pass with nullCheck false, which may also fill pilot slots that are
			// still empty.
			nowShortCost = SetTeamPilot(calcShortMember , calcShortPilot , pilot_list , nowShortCost , 0 , false , AutoDeckType.Balance);
		}
		
		// Each filled slot is scored with its own pilot by totalAtkCheck; empty slots score 0.
		int[] calcshort3 = new int[ 3 ];
		calcshort3[ 0 ] = 0;
		calcshort3[ 1 ] = 0;
		calcshort3[ 2 ] = 0;
		
		if(calcShortMember[ 0 ] != null)
		{
			calcshort3[ 0 ] = totalAtkCheck( calcShortMember , calcShortPilot , calcShortPilot[0] , 0 );
		}
		if(calcShortMember[ 1 ] != null)
		{
			calcshort3[ 1 ] = totalAtkCheck( calcShortMember , calcShortPilot , calcShortPilot[1] , 1 );
		}
		if(calcShortMember[ 2 ] != null)
		{
			calcshort3[ 2 ] = totalAtkCheck( calcShortMember , calcShortPilot , calcShortPilot[2] , 2 );
		}
		
		//もう一回並び替え
		string setMember;
		// Moves a higher-scoring slot to the front, swapping unit and pilot ids together. Example:
		// scores {3, 8, 5} swap slots 0 and 1; {3, 5, 8} swap 0 and 2; {9, 2, 4} stay as they are.
		// Only the id arrays move; the local member arrays are not read afterwards.
		if(calcshort3[ 0 ] < calcshort3[ 1 ])
		{
			setMember = m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 0 ];
			if(calcshort3[ 1 ] < calcshort3[2 ])
			{
				m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 0 ] = m_teamLocalData[ (int)m_teamNum ].user_ms_ids[2];
				m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 2 ] = setMember;
				
				setMember = m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 0 ];
				m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 0 ] = m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 2 ];
				m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 2 ] = setMember;
			}
			else
			{
				m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 0 ] = m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 1 ];
				m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 1 ] = setMember;
				
				setMember = m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 0 ];
				m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 0 ] = m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 1 ];
				m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 1 ] = setMember;
			}
		}
		else if(calcshort3[ 0 ] < calcshort3[ 2 ])
		{
			setMember = m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 0 ];
			m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 0 ] = m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 2 ];
			m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 2 ] = setMember;
			
			setMember = m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 0 ];
			m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 0 ] = m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 2 ];
			m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 2 ] = setMember;
		}
		
		
		// Support filling ignores cost. For each range type, the unit with the highest m_atk that
		// is not already in the main team goes into support slot 0, 1 or 2.
		if( m_autoSetSupport )
		{
			UnitSelect.UnitStatus[] supportMember = new UnitSelect.UnitStatus[ 3 ];
			UnitSelect.PilotStatus[] supportPilot = new UnitSelect.PilotStatus[ 3 ];
			
			l = 0;
			a = 0;
			c = 0;
			
			int i = 0;
			while( i < 5000 )
			{
				checkNum = 0;
				
				//近距離の時
				if(shortUseList.Count > l)
				{
					// A unit already in the main team is skipped. The continue also skips the
					// round counter i++.
					if( DuplicateCheck( 0 , 0 , shortUseList[ l ].m_saveData.user_ms_id ) )
					{
						l ++;
						continue;
					}
					
					if(supportMember[0] == null || supportMember[0].m_atk < shortUseList[l].m_atk)
					{
						m_teamLocalData[(int)m_teamNum].support_user_ms_ids[0] = shortUseList[l].m_saveData.user_ms_id;
						supportMember[0] = shortUseList[l];
					}
					l++;
				}
				else
				{
					checkNum++;
				}
				
				//中距離
				if(middleUseList.Count > a)
				{
					if( DuplicateCheck( 0 , 0 , middleUseList[ a ].m_saveData.user_ms_id ) )
					{
						a ++;
						continue;
					}
					
					if(supportMember[1] == null || supportMember[1].m_atk < middleUseList[a].m_atk)
					{
						m_teamLocalData[(int)m_teamNum].support_user_ms_ids[1] = middleUseList[a].m_saveData.user_ms_id;
						supportMember[1] = middleUseList[a];
					}
					a++;
				}
				else
				{
					checkNum++;
				}
				
				//遠距離
				if(longUseList.Count > c)
				{
					if( DuplicateCheck( 0 , 0 , longUseList[ c ].m_saveData.user_ms_id ) )
					{
						c ++;
						continue;
					}

					if(supportMember[2] == null || supportMember[2].m_atk < longUseList[c].m_atk)
					{
						m_teamLocalData[(int)m_teamNum].support_user_ms_ids[2] = longUseList[c].m_saveData.user_ms_id;
						supportMember[2] = longUseList[c];
					}
					c++;
				}
				else
				{
					checkNum++;
				}
				
				//調べられた数
				if(checkNum >= 3)
				{
					break;
				}
				i++;
			}

			j = 0;
			
			// If any of the first three support slots is still empty, UnitFilling fills them with
			// teamtype 1, which ignores cost and returns nowShortCost unchanged.
			if(m_teamLocalData[(int)m_teamNum].support_user_ms_ids[0] == "0" || m_teamLocalData[(int)m_teamNum].support_user_ms_ids[1] == "0" || m_teamLocalData[(int)m_teamNum].support_user_ms_ids[2] == "0")
			{
				nowShortCost = UnitFilling( supportMember , nowShortCost , 1 );
				
				if(supportMember[ 0 ] != null)
				{
					m_teamLocalData[ (int)m_teamNum ].support_user_ms_ids[ 0 ] = supportMember[ 0 ].m_saveData.user_ms_id;
				}
				if(supportMember[ 1 ] != null)
				{
					m_teamLocalData[ (int)m_teamNum ].support_user_ms_ids[ 1 ] = supportMember[ 1 ].m_saveData.user_ms_id;
				}
				if(supportMember[ 2 ] != null)
				{
					m_teamLocalData[ (int)m_teamNum ].support_user_ms_ids[ 2 ] = supportMember[ 2 ].m_saveData.user_ms_id;
				}
			}
			
			// Support pilots are placed without a cost check and with no battle-type preference;
			// pilots already in the main team are skipped.
			nowShortCost = SetTeamPilot(supportMember , supportPilot , pilot_list , nowShortCost , 1 , false , AutoDeckType.Balance);
		}
		
		// Rebuilds this team's panels and totals from the new ids.
		StateSet();
	}
	
	//近距離優先のAutoTeamSetみたいな
	void AutoShortTeamSet()
	{
		// Short-range strategy. It fills the main slots with type-1 units in cost order, upgrades
		// them through DeckQualityUp, then fills support if m_autoSetSupport is set. The middle,
		// long and special strategies differ only in the battle type they pass.
		int maxCost = StorageData.m_userData.player_data[0].party_cost_max;
		
		UnitSelect.UnitStatus[] calcShortMember = new UnitSelect.UnitStatus[3];
		List<UnitSelect.UnitStatus> useList = new List<UnitSelect.UnitStatus>();
		List<UnitSelect.PilotStatus> pi_List = new List<UnitSelect.PilotStatus>();
		UnitSelect.PilotStatus[] calcShortPilot = new UnitSelect.PilotStatus[3];
		
		int nowShortCost = 0;

		//初期配置
		InitialPlacement( StorageData.BattleType.SRange , ref calcShortMember , ref useList , ref nowShortCost , ref calcShortPilot , ref pi_List );
		
		// useList and pi_List come back from InitialPlacement through ref, so DeckQualityUp and
		// SupportSet work on the same sorted candidate lists.
		DeckQualityUp( ref calcShortMember , ref useList , ref nowShortCost , ref calcShortPilot , ref pi_List );
		
		if( m_autoSetSupport )
		{
			SupportSet( StorageData.BattleType.SRange , ref useList , ref pi_List );
		}
		
		StateSet();
	}
	
	//上の劣化版（というか再利用可能）
	void AutoMiddleTeamSet()
	{
		// Same pipeline as AutoShortTeamSet, using MRange: battle_type 2 units, with pilots ranked
		// by m_atkM.
		int maxCost = StorageData.m_userData.player_data[0].party_cost_max;
		
		UnitSelect.UnitStatus[] calcShortMember = new UnitSelect.UnitStatus[3];
		List<UnitSelect.UnitStatus> useList = new List<UnitSelect.UnitStatus>();
		List<UnitSelect.PilotStatus> pi_List = new List<UnitSelect.PilotStatus>();
		UnitSelect.PilotStatus[] calcShortPilot = new UnitSelect.PilotStatus[3];
		
		int nowShortCost = 0;
		
		InitialPlacement( StorageData.BattleType.MRange , ref calcShortMember , ref useList , ref nowShortCost , ref calcShortPilot , ref pi_List );
		
		DeckQualityUp( ref calcShortMember , ref useList , ref nowShortCost , ref calcShortPilot , ref pi_List );
		
		if( m_autoSetSupport )
		{
			SupportSet( StorageData.BattleType.MRange , ref useList , ref pi_List );
		}
		
		StateSet();
	}

	/// <summary>
	/// Same pipeline, using LRange: battle_type 3 units, with pilots ranked by m_atkL.
	/// </summary>
	void AutoLongTeamSet()
	{
		int maxCost = StorageData.m_userData.player_data[0].party_cost_max;
		
		UnitSelect.UnitStatus[] calcShortMember = new UnitSelect.UnitStatus[3];
		List<UnitSelect.UnitStatus> useList = new List<UnitSelect.UnitStatus>();
		List<UnitSelect.PilotStatus> pi_List = new List<UnitSelect.PilotStatus>();
		UnitSelect.PilotStatus[] calcShortPilot = new UnitSelect.PilotStatus[3];
		
		int nowShortCost = 0;
		
		InitialPlacement( StorageData.BattleType.LRange , ref calcShortMember , ref useList , ref nowShortCost , ref calcShortPilot , ref pi_List );

		DeckQualityUp( ref calcShortMember , ref useList , ref nowShortCost , ref calcShortPilot , ref pi_List );
		
		if( m_autoSetSupport )
		{
			SupportSet( StorageData.BattleType.LRange , ref useList , ref pi_List );
		}
		
		StateSet();
	}

	/// <summary>
	/// Same pipeline, using XRange: battle_type 4 units, with pilots ranked by m_atkX.
	/// </summary>
	void AutoSpecialTeamSet()
	{
		int maxCost = StorageData.m_userData.player_data[0].party_cost_max;
		
		UnitSelect.UnitStatus[] calcShortMember = new UnitSelect.UnitStatus[3];
		List<UnitSelect.UnitStatus> useList = new List<UnitSelect.UnitStatus>();
		List<UnitSelect.PilotStatus> pi_List = new List<UnitSelect.PilotStatus>();
		UnitSelect.PilotStatus[] calcShortPilot = new UnitSelect.PilotStatus[3];
		
		int nowShortCost = 0;
		
		InitialPlacement( StorageData.BattleType.XRange , ref calcShortMember , ref useList , ref nowShortCost , ref calcShortPilot , ref pi_List );
		
		DeckQualityUp( ref calcShortMember , ref useList , ref nowShortCost , ref calcShortPilot , ref pi_List );
		
		if( m_autoSetSupport )
		{
			SupportSet( StorageData.BattleType.XRange , ref useList , ref pi_List );
		}
		
		StateSet();
	}

	/// <summary>
	/// Builds a first team from one battle type. It fills unit slots from the cheapest units of
	/// that type while the cap allows, writes them into the current team, then places pilots by
	/// trial scoring. Results come back through currentMember, currentMember_P and nowCost, and the
	/// sorted lists come back through uselist and p_list.
	/// </summary>
	void InitialPlacement( StorageData.BattleType deckType , ref UnitSelect.UnitStatus[] currentMember , ref List<UnitSelect.UnitStatus> uselist , ref int nowCost , ref UnitSelect.PilotStatus[] currentMember_P , ref List<UnitSelect.PilotStatus> p_list )
	{
		List<UnitSelect.UnitStatus> useList = new List<UnitSelect.UnitStatus>();
		List<UnitSelect.UnitStatus> shortUseList = new List<UnitSelect.UnitStatus>();
		List<UnitSelect.UnitStatus> middleUseList = new List<UnitSelect.UnitStatus>();
		List<UnitSelect.UnitStatus> longUseList = new List<UnitSelect.UnitStatus>();
		List<UnitSelect.UnitStatus> specialUseList = new List<UnitSelect.UnitStatus>();

		//所持ユニットを各役割毎に仕訳
		foreach(UnitSelect.UnitStatus deckStatus in m_unitStatusList)
		{
			// Unlike AutoTeamSet, type 4 units get their own list here, so XRange can use them.
			switch(deckStatus.m_baseParam.battle_type)
			{
			case 1:
				shortUseList.Add(deckStatus);
				break;
			case 2:
				middleUseList.Add(deckStatus);
				break;
			case 3:
				longUseList.Add(deckStatus);
				break;
			case 4:
				specialUseList.Add(deckStatus);
				break;
			}
		}
		
		int maxCost = StorageData.m_userData.player_data[0].party_cost_max; //コストの最大値（所持金によって異なる）

		// Same stable ordering as in AutoTeamSet: cost ascending, then rarity descending, then
		// level descending.
		shortUseList = shortUseList.OrderByDescending(x => x.m_saveData.level).OrderByDescending(x => x.m_baseParam.rarity).OrderBy(x => x.m_baseParam.cost).ToList();
		middleUseList = middleUseList.OrderByDescending(x => x.m_saveData.level).OrderByDescending(x => x.m_baseParam.rarity).OrderBy(x => x.m_baseParam.cost).ToList();
		longUseList = longUseList.OrderByDescending(x => x.m_saveData.level).OrderByDescending(x => x.m_baseParam.rarity).OrderBy(x => x.m_baseParam.cost).ToList();
		specialUseList = specialUseList.OrderByDescending(x => x.m_saveData.level).OrderByDescending(x => x.m_baseParam.rarity).OrderBy(x => x.m_baseParam.cost).ToList();
		
		switch(deckType)
		{
			case StorageData.BattleType.SRange:
				useList = shortUseList;
			break;
			case StorageData.BattleType.MRange:
				useList = middleUseList;
			break;
			case StorageData.BattleType.LRange:
				useList = longUseList;
			break;
			case StorageData.BattleType.XRange:
				useList = specialUseList;
			break;
		}

		//初期配置作り
		int deckID = 0;
		// Because the list is cost-ascending, the first unit that does not fit ends the loop,
		// since no later unit can be cheaper. Example: with a cap of 100 and costs 30, 30, 50, two
		// units are placed for 60 and the third (110) stops it. More than three fitting units
		// still stop at deckID 3.
		if( useList.Count > 0 )
		{
			//初期配置の作成
			for( int m = 0; m < useList.Count; m++ )
			{
				// コストの最大値を超えないなら処理を行う
				if( maxCost >= ( nowCost +  useList[ m ].m_baseParam.cost ) && deckID < currentMember.Length )
				{
					// このユニットを選択に入れる
					m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ deckID ] = useList[ m ].m_saveData.user_ms_id;
					currentMember[ deckID ] = useList[ m ];
					
					// コストを足す
					nowCost = nowCost + useList[ m ].m_baseParam.cost;
					
					// 機体の次枠へ
					deckID ++;
				}
				else
				{
					break;
				}
			}
		}
		
		// Hands the chosen type list back to the caller for DeckQualityUp and SupportSet.
		uselist = useList;
		
		// パイロットの初期配置
		int t = 0;
		int i = 0;
		
		switch( deckType )
		{
		case StorageData.BattleType.SRange:
			// Pilot order: cost ascending first, ties by attack for the deck's type descending,
			// then rarity and level descending.
			p_list = m_pilotStatusList.OrderByDescending(x => x.m_saveData.level).OrderByDescending(x => x.m_baseParam.rarity).OrderByDescending(x => x.m_atkS).OrderBy(x => x.m_baseParam.cost).ToList();
			break;
		case StorageData.BattleType.MRange:
			p_list = m_pilotStatusList.OrderByDescending(x => x.m_saveData.level).OrderByDescending(x => x.m_baseParam.rarity).OrderByDescending(x => x.m_atkM).OrderBy(x => x.m_baseParam.cost).ToList();
			break;
		case StorageData.BattleType.LRange:
			p_list = m_pilotStatusList.OrderByDescending(x => x.m_saveData.level).OrderByDescending(x => x.m_baseParam.rarity).OrderByDescending(x => x.m_atkL).OrderBy(x => x.m_baseParam.cost).ToList();
			break;
		case StorageData.BattleType.XRange:
			p_list = m_pilotStatusList.OrderByDescending(x => x.m_saveData.level).OrderByDescending(x => x.m_baseParam.rarity).OrderByDescending(x => x.m_atkX).OrderBy(x => x.m_baseParam.cost).ToList();
			break;
		}
		
		UnitSelect.PilotStatus calc_P = null;
		int beforeNum = 0;
		// 「i < 3」はパーティ数
		int[] calcATK = new int[ 3 ];		// 要素番号を格納する配列

		while(i < 3)
		{
			// Each pilot i in turn is offered to the slots in the order calcATK gives. beforeNum
			// is how far down that order the current attempt is, and calc_P holds a pilot
			// displaced from a slot who still needs a place.
			if(p_list.Count > i)
			{
				// After three rejected slots, the current pilot and any displaced pilot are
				// dropped and the next pilot is tried.
				if(beforeNum > 2)
				{
					beforeNum = 0;
					calc_P = null;
					i++;
					
					if(i >= p_list.Count)
					{
						break;
					}
				}
				
				// Scores every filled slot as it would be with pilot i in it; empty slots keep a
				// score of 0.
				int[] calcValue = new int[ 3 ];	// 攻撃力を格納する配列
				calcValue[0] = 0;
				calcValue[1] = 0;
				calcValue[2] = 0;
				for( int j = 0 ; j < 3 ; ++ j )
				{
					if( currentMember[ j ] != null )
					{
						calcValue[ j ] = totalAtkCheck( currentMember , currentMember_P , p_list[ i ] , j );
					}
				}

				// Turns the three scores into a slot order through pairwise comparisons. Example:
				// scores {5, 9, 7} give the order 1, 2, 0; scores {9, 5, 7} give 0, 2, 1.
				if( calcValue[ 0 ] < calcValue[ 1 ] )
				{
					calcATK[ 0 ] = 1;
					if( calcValue[ 0 ] < calcValue[ 2 ] )
					{
						calcATK[ 1 ] = 2;
						calcATK[ 2 ] = 0;
					}
					else
					{
						calcATK[ 1 ] = 0;
						calcATK[ 2 ] = 2;
					}
				}
				else if( calcValue[ 0 ] < calcValue[ 2 ] )
				{
					calcATK[ 0 ] = 2;
					calcATK[ 1 ] = 0;
					calcATK[ 2 ] = 1;
				}
				else
				{
					calcATK[ 0 ] = 0;
					if( calcValue[ 1 ] < calcValue[ 2 ] )
					{
						calcATK[ 1 ] = 2;
						calcATK[ 2 ] = 1;
					}
					else
					{
						calcATK[ 1 ] = 1;
						calcATK[ 2 ] = 2;
					}
				}

				// The target slot must hold a unit; otherwise the next preference is tried.
				if(m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ calcATK[ beforeNum ] ] != "0")
				{
					// A pilot that would exceed the cap ends pilot placement.
					if(maxCost >= ( nowCost + p_list[ i ].m_baseParam.cost))
					{
						// A displaced pilot is offered first. Placed into an empty slot, it adds
						// its cost; placed into a filled slot, it swaps with the occupant, who
						// becomes the new displaced pilot. Either way, TeamChangeParamCheck must
						// report a strictly higher team attack.
						if(calc_P != null)
						{
							if( TeamChangeParamCheck( currentMember , currentMember_P , calc_P , calcATK[ beforeNum ] ) )
							{
								if( currentMember_P[ calcATK[ beforeNum ] ] == null )
								{
									// 弾かれたパイロットを選択に入れる
									m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ calcATK[ beforeNum ] ] = calc_P.m_saveData.user_pilot_id;
									// コストを足して
									nowCost = nowCost + calc_P.m_baseParam.cost;
									// このパイロットステータスを見て
									currentMember_P[ calcATK[ beforeNum ] ] = calc_P;
									// 次を見る
									calc_P = null;
									i++;
									beforeNum = 0;
								}
								else
								{
									m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ calcATK[ beforeNum ] ] = calc_P.m_saveData.user_pilot_id;
									nowCost = nowCost - currentMember_P[ calcATK[ beforeNum ] ].m_baseParam.cost;
									nowCost = nowCost + calc_P.m_baseParam.cost;
									UnitSelect.PilotStatus x = calc_P;
									calc_P = currentMember_P[ calcATK[ beforeNum ] ];
									currentMember_P[ calcATK[ beforeNum ] ] = x;
									
									beforeNum = 0;
								}
							}
							else
							{
								beforeNum++;
							}
						}
						else
						{
							//最初はなんの枠にも入っていないので、はじかれたパイロットも空(null)になっている
							if(currentMember_P[ calcATK[ beforeNum ] ] == null)
							{
								// このユニットを選択に入れる
								m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ calcATK[ beforeNum ] ] = p_list[ i ].m_saveData.user_pilot_id;
								// コストを足して
								nowCost = nowCost + p_list[ i ].m_baseParam.cost;
								// このパイロットステータスを見て
								currentMember_P[ calcATK[ beforeNum ] ] = p_list[ i ];
								// 次を見る
								i++;
								beforeNum = 0;
							}
							else
							{
								if(TeamChangeParamCheck( currentMember , currentMember_P , p_list[ i ] , calcATK[ beforeNum ] ))
								{
									// このユニットを選択に入れる
									m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ calcATK[ beforeNum ] ] = p_list[ i ].m_saveData.user_pilot_id;
									nowCost = nowCost  - currentMember_P[ calcATK[ beforeNum ] ].m_baseParam.cost;
									nowCost = nowCost + p_list[ i ].m_baseParam.cost;
									// The replaced pilot becomes calc_P. i does not advance, so
									// the next round goes through the displaced-pilot branch
									// above.
									calc_P = currentMember_P[ calcATK[ beforeNum ] ];
									
									currentMember_P[ calcATK[ beforeNum ] ] = p_list[ i ];
									
									beforeNum = 0;
								}
								else
								{
									beforeNum++;
								}
							}
						}
					}
					else
					{
						break;
					}
				}
				else
				{
					beforeNum++;
				}
			}
			else
			{
				break;
			}
		}
	}
	
	/// <summary>
	/// Upgrades the units placed by InitialPlacement with stronger units from the same type list.
	/// It cycles slot i over 0 to 2 and keeps a displaced unit in before, to be tried against later
	/// slots. It then runs the same pilot, filling and front-reordering steps as AutoTeamSet.
	/// </summary>
	void DeckQualityUp( ref UnitSelect.UnitStatus[] currentMember , ref List<UnitSelect.UnitStatus> uselist , ref int nowCost , ref UnitSelect.PilotStatus[] currentMember_P , ref List<UnitSelect.PilotStatus> p_list )
	{
		// The candidate index starts at 1, because index 0 is the cheapest unit, which
		// InitialPlacement tried first.
		int beforeNum = 1;
		int i = 0;
		int checkNum = 0;
		int beforeCheckNum = 0;
		
		UnitSelect.UnitStatus before = null;
		int maxCost = StorageData.m_userData.player_data[0].party_cost_max; //コストの最大値（所持金によって異なる）

		// 機体配置が足りなくなるまでループを繰り返す
		int i2 = 0;
		while( i2 < 5000 )
		{
			checkNum = 0;
			
			if(uselist.Count > beforeNum)//機体候補数
			{
				// Units already in the main team are skipped; swaps write straight into the ids,
				// so a unit just swapped in is skipped later too.
				if( DuplicateCheck( 0 , 0 , uselist[ beforeNum ].m_saveData.user_ms_id ) )
				{
					beforeNum ++;
					continue;
				}
				
				if( currentMember[ i ] != null )
				{
					//今見ている最初の機体が、次に見ている機体よりしょぼかったら
					if( before == null )
					{
						// Replaces the slot's unit with the candidate when the candidate has
						// higher m_atk and the cost difference fits; the old unit goes to before.
						if(currentMember[ i ].m_atk < uselist[ beforeNum ].m_atk)
						{
							if( nowCost + ( uselist[ beforeNum ].m_baseParam.cost - currentMember[ i ].m_baseParam.cost ) <= maxCost )
							{
								m_teamLocalData[ (int)m_teamNum ].user_ms_ids[i] = uselist[ beforeNum ].m_saveData.user_ms_id;
								nowCost = nowCost - currentMember[ i ].m_baseParam.cost;
								nowCost = nowCost + uselist[ beforeNum ].m_baseParam.cost;
								before = currentMember[i];
								currentMember[i] = uselist[ beforeNum ];
							}
							else
							{
								beforeCheckNum ++;
							}
						}
						else
						{
							beforeCheckNum ++;
						}
					}
					else
					{
						// With a displaced unit pending, that unit is tried against the slot
						// instead; a successful swap makes the slot's previous unit the new
						// before.
						if(currentMember[ i ].m_atk < before.m_atk)
						{
							if( nowCost + ( before.m_baseParam.cost - currentMember[ i ].m_baseParam.cost ) <= maxCost )
							{
								m_teamLocalData[ (int)m_teamNum ].user_ms_ids[i] = before.m_saveData.user_ms_id;
								nowCost = nowCost - currentMember[ i ].m_baseParam.cost;
								nowCost = nowCost + before.m_baseParam.cost;
								UnitSelect.UnitStatus b2 = before;
								before = currentMember[i];
								currentMember[i] = b2;
							}
							else
							{
								beforeCheckNum ++;
							}
						}
						else
						{
							beforeCheckNum ++;
						}
						
					}
				}
				else
				{
					//そもそも機体が不定だった時の補填
					if( before != null )
					{
						if( nowCost + before.m_baseParam.cost >= maxCost )
						{
							beforeCheckNum ++;
						}
					}
				}
				
				// The slot index wraps from 2 back to 0 each round.
				i++;
			}
			else
			{
				checkNum ++;
			}
			
			if(i >= 3)
			{
				i = 0;
			}
			
			// 選択可能な機体が無くなるまで機体入れ替え判定を行う
			if(beforeCheckNum >= 3)
			{
				// After three rejections, the pending unit is dropped and the next candidate is
				// tried. The loop ends once candidates run out or after 5000 rounds.
				beforeCheckNum = 0;
				before = null;
				beforeNum ++;
			}
			
			if(checkNum >= 1)
			{
				break;
			}
			
			i2++;
		}
		
		// Pilot, filling and second pilot passes as in AutoTeamSet, with no battle-type
		// preference.
		nowCost = SetTeamPilot(currentMember , currentMember_P , p_list , nowCost , 0 , true , AutoDeckType.Balance);
		
		// コストが上限のままだったら
		if(nowCost < maxCost)
		{
			nowCost = UnitFilling( currentMember , nowCost , 0 );
			
			if(currentMember[0] != null)
			{
				m_teamLocalData[ (int)m_teamNum ].user_ms_ids[0] = currentMember[0].m_saveData.user_ms_id;
			}
			if(currentMember[1] != null)
			{
				m_teamLocalData[ (int)m_teamNum ].user_ms_ids[1] = currentMember[1].m_saveData.user_ms_id;
			}
			if(currentMember[2] != null)
			{
				m_teamLocalData[ (int)m_teamNum ].user_ms_ids[2] = currentMember[2].m_saveData.user_ms_id;
			}
		}
		
		//もっかいパイロット配置
		if(nowCost < maxCost)
		{
			nowCost = SetTeamPilot(currentMember , currentMember_P , p_list , nowCost , 0 , false , AutoDeckType.Balance);
		}
		
		int[] calcATK = new int[ 3 ];
		calcATK[0] = 0;
		calcATK[1] = 0;
		calcATK[2] = 0;
		
		//パイロットの取得
		if(currentMember[0] != null)
		{
			calcATK[0] = totalAtkCheck( currentMember , currentMember_P , currentMember_P[0] , 0 );
		}
		if(currentMember[1] != null)
		{
			calcATK[1] = totalAtkCheck( currentMember , currentMember_P , currentMember_P[1] , 1 );
		}
		if(currentMember[2] != null)
		{
			calcATK[2] = totalAtkCheck( currentMember , currentMember_P , currentMember_P[2] , 2 );
		}
		
		//もう一回並び替え
		string setMember;
		// Moves a higher-scoring slot to slot 0, in the same way as AutoTeamSet.
		if(calcATK[ 0 ] < calcATK[ 1 ])
		{
			setMember = m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 0 ];
			if(calcATK[ 1 ] < calcATK[2 ])
			{
				m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 0 ] = m_teamLocalData[ (int)m_teamNum ].user_ms_ids[2];
				m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 2 ] = setMember;
				
				setMember = m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 0 ];
				m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 0 ] = m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 2 ];
				m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 2 ] = setMember;
			}
			else
			{
				m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 0 ] = m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 1 ];
				m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 1 ] = setMember;
				
				setMember = m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 0 ];
				m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 0 ] = m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 1 ];
				m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 1 ] = setMember;
			}
		}
		else if(calcATK[ 0 ] < calcATK[ 2 ])
		{
			setMember = m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 0 ];
			m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 0 ] = m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 2 ];
			m_teamLocalData[ (int)m_teamNum ].user_ms_ids[ 2 ] = setMember;

			setMember = m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 0 ];
			m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 0 ] = m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 2 ];
			m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ 2 ] = setMember;
		}
	}
	
	/// <summary>
	/// Fills the first three support slots from the deck's type list without regard to cost,
	/// skipping units already in the main team. It then fills any gaps from all owned units and
	/// places support pilots, preferring slots whose unit matches the deck's type.
	/// </summary>
	void SupportSet( StorageData.BattleType deckType , ref List<UnitSelect.UnitStatus> uselist , ref List<UnitSelect.PilotStatus> p_list )
	{
		UnitSelect.UnitStatus[] supportMember = new UnitSelect.UnitStatus[ 3 ];
		UnitSelect.PilotStatus[] supportPilot = new UnitSelect.PilotStatus[ 3 ];

		int beforeNum = 0;

		int i = 0;
		int checkNum = 0;
		UnitSelect.UnitStatus before = null;
		
		int i2 = 0;
		while( i2 < 5000 )
		{
			checkNum = 0;
			
			//----サポートを考える。
			if(uselist.Count > beforeNum)
			{
				if( DuplicateCheck( 0 , 0 , uselist[ beforeNum ].m_saveData.user_ms_id ) )
				{
					beforeNum ++;
					continue;
				}
				
				//メインは考えず、サポートを順番に埋め込む
				// 空いているか、入っている機体のステータスが小さかったら入れ替える
				if(supportMember[i] == null || supportMember[i].m_atk < uselist[ beforeNum ].m_atk)
				{
					// A candidate is written into slot i when that slot is empty or holds a weaker
					// unit, and only then does i move on, wrapping after slot 2. Example:
					// candidates with atk 50, 40 and 60 fill slots 0, 1 and 2 in turn; a fourth
					// with atk 55 is compared with slot 0's 50 and replaces it.
					m_teamLocalData[ (int)m_teamNum ].support_user_ms_ids[ i ] = uselist[ beforeNum ].m_saveData.user_ms_id;
					supportMember[i] = uselist[ beforeNum ];
					i++;
					if(i >= 3)
					{
						i = 0;
					}
				}
				beforeNum ++;
			}
			else
			{
				checkNum ++;
			}
			
			if(checkNum >= 1)
			{
				break;
			}
			
			i2++;
		}
		before = null;
		beforeNum = 0;
		
		int j=0;
		
		if(m_teamLocalData[ (int)m_teamNum ].support_user_ms_ids[0] == "0" || m_teamLocalData[ (int)m_teamNum ].support_user_ms_ids[1] == "0" || m_teamLocalData[ (int)m_teamNum ].support_user_ms_ids[2] == "0")
		{
			// j is 0 here. With teamtype 1, UnitFilling returns it unchanged, because support
			// placement carries no cost.
			j = UnitFilling( supportMember , j , 1 );
			
			if(supportMember[0] != null)
			{
				m_teamLocalData[ (int)m_teamNum ].support_user_ms_ids[0] = supportMember[0].m_saveData.user_ms_id;
			}
			if(supportMember[1] != null)
			{
				m_teamLocalData[ (int)m_teamNum ].support_user_ms_ids[1] = supportMember[1].m_saveData.user_ms_id;
			}
			if(supportMember[2] != null)
			{
				m_teamLocalData[ (int)m_teamNum ].support_user_ms_ids[2] = supportMember[2].m_saveData.user_ms_id;
			}
		}
		
		// The pilot list is re-sorted by m_atkS descending for every deck type; the deck type then
		// acts only through SetTeamPilot's slot preference.
		p_list = p_list.OrderByDescending(x => x.m_atkS).ToList();
		
		AutoDeckType sDeck = AutoDeckType.Balance;
		
		switch( deckType )
		{
		case StorageData.BattleType.SRange:
			sDeck = AutoDeckType.Short;
			break;
		case StorageData.BattleType.MRange:
			sDeck = AutoDeckType.Middle;
			break;
		case StorageData.BattleType.LRange:
			sDeck = AutoDeckType.Long;
			break;
		case StorageData.BattleType.XRange:
			sDeck = AutoDeckType.Special;
			break;
		}

		// teamType 1 writes support_user_pilot_ids and skips cost checks; pilots already in the
		// main team are still skipped.
		j = SetTeamPilot(supportMember , supportPilot , p_list , j , 1 , false , sDeck);
	}

	/// <summary>
	/// Rebuilds both panels of the current team from m_teamLocalData and recomputes its totals.
	/// Here the Correct totals include the support team's unit, pilot and ADD values in full.
	/// </summary>
	void StateSet()
	{
		m_mainTeam[ (int)m_teamNum ].TeamMemberSet(m_teamLocalData[ (int)m_teamNum ] , TeamListItem.TeamType.Main , m_msDic , m_piDic);
		m_totalBaseHp = m_mainTeam[ (int)m_teamNum ].TeamMSHP;
		m_totalBaseAtk = m_mainTeam[ (int)m_teamNum ].TeamMSATK;
		m_totalBaseDef = m_mainTeam[ (int)m_teamNum ].TeamMSDEF;
		
		m_totalCorrectHp = m_mainTeam[ (int)m_teamNum ].TeamPILOTHP;
		m_totalCorrectAtk = m_mainTeam[ (int)m_teamNum ].TeamPILOTATK;
		m_totalCorrectDef = m_mainTeam[ (int)m_teamNum ].TeamPILOTDEF;

		m_totalCorrectHp += m_mainTeam[ (int)m_teamNum ].TeamADDHP;
		m_totalCorrectAtk += m_mainTeam[ (int)m_teamNum ].TeamADDATK;
		m_totalCorrectDef += m_mainTeam[ (int)m_teamNum ].TeamADDDEF;

		m_teamCost = m_mainTeam[ (int)m_teamNum ].TeamCOST;

		m_supportTeam[ (int)m_teamNum ].TeamMemberSet(m_teamLocalData[ (int)m_teamNum ] , TeamListItem.TeamType.Support , m_msDic , m_piDic);
		// ADDTarget 4 again passes the main panel's *_SUP values to the support panel, and this
		// happens before the support totals below are read.
		if( m_mainTeam[ (int)m_teamNum ].ADDTarget == 4 )
		{
			m_supportTeam[ (int)m_teamNum ].SupportADDSet( m_mainTeam[ (int)m_teamNum ].ADDHP_SUP , m_mainTeam[ (int)m_teamNum ].ADDATK_SUP , m_mainTeam[ (int)m_teamNum ].ADDDEF_SUP );
		}

		m_totalCorrectHp += m_supportTeam[ (int)m_teamNum ].TeamMSHP;
		m_totalCorrectAtk += m_supportTeam[ (int)m_teamNum ].TeamMSATK;
		m_totalCorrectDef += m_supportTeam[ (int)m_teamNum ].TeamMSDEF;
		
		m_totalCorrectHp += m_supportTeam[ (int)m_teamNum ].TeamPILOTHP;
		m_totalCorrectAtk += m_supportTeam[ (int)m_teamNum ].TeamPILOTATK;
		m_totalCorrectDef += m_supportTeam[ (int)m_teamNum ].TeamPILOTDEF;

		m_totalCorrectHp += m_supportTeam[ (int)m_teamNum ].TeamADDHP;
		m_totalCorrectAtk += m_supportTeam[ (int)m_teamNum ].TeamADDATK;
		m_totalCorrectDef += m_supportTeam[ (int)m_teamNum ].TeamADDDEF;
		
		m_teamTotalParam[ (int)m_teamNum ].SetParam(m_totalBaseHp, m_totalBaseAtk, m_totalBaseDef, m_totalCorrectHp, m_totalCorrectAtk, m_totalCorrectDef, m_teamCost, StorageData.m_userData.player_data[0].party_cost_max);
	}
	
	//memberType 0>機体　1>パイロット
	//メンバーもおんなじユニットを登録しない様にする
	//uselist かぶりチェック
	//①　メインチームです？（パイロットはペアと同じ機体に乗っていないか？
	//②　サポートの時はペアがサポートで、サポートの機体に乗っているか調べる
	
	bool DuplicateCheck(int memberType,int teamType,string checkID)
	{
		// Returns true when checkID already sits in one of the first three slots of the current
		// team. memberType 0 checks unit ids and any other value checks pilot ids; a teamType
		// equal to (int)TeamType.Main checks the main arrays, and any other value checks the
		// support arrays. Support slots beyond index 2 are not examined.
		bool isTre = false;
		if( teamType == (int)TeamListItem.TeamType.Main )
		{
			if( memberType == 0 )
			{
				if ( m_teamLocalData[(int)m_teamNum].user_ms_ids[0] == checkID
				    || m_teamLocalData[(int)m_teamNum].user_ms_ids[1] == checkID
				    || m_teamLocalData[(int)m_teamNum].user_ms_ids[2] == checkID )
				{
					isTre = true;
				}
			}
			else
			{
				if( m_teamLocalData[(int)m_teamNum].user_pilot_ids[0] == checkID
				   || m_teamLocalData[(int)m_teamNum].user_pilot_ids[1] == checkID
				   || m_teamLocalData[(int)m_teamNum].user_pilot_ids[2] == checkID )
				{
					isTre = true;
				}
			}
		}
		else
		{
			if( memberType == 0 )
			{
				if ( m_teamLocalData[(int)m_teamNum].support_user_ms_ids[0] == checkID
				    || m_teamLocalData[(int)m_teamNum].support_user_ms_ids[1] == checkID
				    || m_teamLocalData[(int)m_teamNum].support_user_ms_ids[2] == checkID )
				{
					isTre = true;
				}
			}
			else
			{
				if( m_teamLocalData[(int)m_teamNum].support_user_pilot_ids[0] == checkID
				   || m_teamLocalData[(int)m_teamNum].support_user_pilot_ids[1] == checkID
				   || m_teamLocalData[(int)m_teamNum].support_user_pilot_ids[2] == checkID )
				{
					isTre = true;
				}
			}
		}
		return isTre;
	}
	
	//機体をコストの許す限り詰め込む。
	int UnitFilling( UnitSelect.UnitStatus[] unitSt , int nowCost , int teamtype)
	{
		// Snapshot of which slots were empty on entry. Only those slots are filled or improved;
		// slots that were already filled are never touched.
		UnitSelect.UnitStatus[] checkUnitSt = new UnitSelect.UnitStatus[ unitSt.Length ];
		checkUnitSt[0] = unitSt[ 0 ];
		checkUnitSt[1] = unitSt[ 1 ];
		checkUnitSt[2] = unitSt[ 2 ];

		int maxCost = StorageData.m_userData.player_data[0].party_cost_max;
		
		UnitSelect.UnitStatus before = null;
		int calcNum = 0;
		int checkCost = 0;

		//loopが無くなるまでつめこむ
		for( ; calcNum < m_unitStatusList.Count ; )
		{
			// Walks every owned unit by calcNum. before holds a unit pushed out of a slot, which
			// is offered to the remaining slots that were empty on entry before the walk moves on.
			checkCost = 0;
			
			// 選択不可能な機体はスルー
			if( DuplicateCheck( 0 , 0 , m_unitStatusList[ calcNum ].m_saveData.user_ms_id ) || DuplicateCheck( 0 , 1 , m_unitStatusList[ calcNum ].m_saveData.user_ms_id ))
			{
				// Units already in the main or support ids are skipped. Units placed by this
				// method are not in those ids until the caller writes them back.
				calcNum ++;
				continue;
			}
			
			// ユニットの配置ができなくなるまでループして配置判定を行う
			for( int i = 0 ; i < 3 ; ++ i)
			{
				if( checkUnitSt[ i ] == null )
				{
					//ユニットがまだ入ってない枠では、エレメント内からユニットが選択できたらそっくりそのまま入れる
					if(before != null)
					{
						// A pending unit goes into a still-empty slot outright, or replaces a
						// weaker unit this method placed earlier. For teamtype 0, the cost must
						// stay within party_cost_max.
						if(unitSt[ i ] == null)
						{
							if(teamtype == 0)
							{
								if(nowCost + before.m_baseParam.cost > maxCost)
								{
									checkCost ++;
									continue;
								}
								
								nowCost = nowCost + before.m_baseParam.cost;
							}
							
							unitSt[ i ] = before;
							before = null;
							calcNum ++;
							break;
						}
						else if( unitSt[ i ].m_atk < before.m_atk )
						{
							if(teamtype == 0)
							{
								if(nowCost + ( before.m_baseParam.cost - unitSt[ i ].m_baseParam.cost ) > maxCost)
								{
									checkCost ++;
									continue;
								}
								
								nowCost = nowCost - unitSt[ i ].m_baseParam.cost;
								nowCost = nowCost + before.m_baseParam.cost;
							}
							
							// Swap: the weaker unit becomes the pending one.
							UnitSelect.UnitStatus x = unitSt[ i ];
							unitSt[ i ] = before;
							before = x;
							break;
						}
						else
						{
							checkCost ++;
						}
					}
					else
					{
						// Without a pending unit, the current owned unit is either placed into a
						// still-empty slot, which finishes with that unit, or swapped in for a
						// weaker one, which leaves the weaker unit pending for the next slots.
						if(unitSt[ i ] == null)
						{
							if(teamtype == 0)
							{
								if(nowCost + m_unitStatusList[ calcNum ].m_baseParam.cost > maxCost)
								{
									checkCost ++;
									continue;
								}
								
								nowCost = nowCost + m_unitStatusList[ calcNum ].m_baseParam.cost;
							}
							
							unitSt[ i ] = m_unitStatusList[ calcNum ];
							calcNum ++;
							break;
						}
						else if( unitSt[ i ].m_atk < m_unitStatusList[ calcNum ].m_atk )
						{
							if(teamtype == 0)
							{
								if(nowCost + ( m_unitStatusList[ calcNum ].m_baseParam.cost - unitSt[ i ].m_baseParam.cost ) > maxCost)
								{
									checkCost ++;
									continue;
								}
								
								nowCost = nowCost - unitSt[ i ].m_baseParam.cost;
								nowCost = nowCost + m_unitStatusList[ calcNum ].m_baseParam.cost;
							}
							
							before = unitSt[ i ];
							unitSt[ i ] = m_unitStatusList[ calcNum ];
						}
						else
						{
							checkCost ++;
						}
					}
				}
				else
				{
					// A slot that was filled on entry counts as a rejection straight away.
					checkCost ++;
				}
				
			}
			//ソート一区切りの探索終了（引き出してきた記録をnullに）
			if(checkCost >= 3)
			{
				// Three rejections in one pass drop any pending unit and move on to the next owned
				// unit. Example: for teamtype 0 with 3 cost left, one empty slot and a unit
				// costing 5, the empty slot rejects, the two filled slots reject, and the walk
				// advances.
				before = null;
				calcNum ++;
			}
		}
		
		//計算した結果を戻して返す
		return nowCost;
	}

	/// <summary>
	/// Offers each pilot in pi_list to the team's slots in a per-pilot order. A pilot is placed in
	/// an empty pilot slot, or swapped in when TeamChangeParamCheck shows a higher team attack; a
	/// displaced pilot is carried in before. For teamType 0 it checks and charges cost and writes
	/// user_pilot_ids; for teamType 1 it ignores cost and writes support_user_pilot_ids. It returns
	/// the updated cost.
	/// </summary>
	int SetTeamPilot( UnitSelect.UnitStatus[] unitSt , UnitSelect.PilotStatus[] pilotSt , List<UnitSelect.PilotStatus> pi_list , int nowCost , int teamType , bool nullCheck , AutoDeckType decktype)
	{
		int MAX_COST = StorageData.m_userData.player_data[0].party_cost_max;
		int checkCost = 0;
		UnitSelect.PilotStatus before = null;
		int cList = 0;

		//パイロット配置できないのが３まわり以上続いたら終了したい。
		for(; pi_list.Count > cList;)
		{
			checkCost = 0;
			
			// Pilots already in the main team are skipped unless a displaced pilot is pending.
			if( before == null && DuplicateCheck( 1 , 0 , pi_list[ cList ].m_saveData.user_pilot_id ) )
			{
				cList ++;
				continue;
			}
			
			int[] calcATK = new int[ 3 ];
			calcATK[0] = 0;
			calcATK[1] = 0;
			calcATK[2] = 0;

			for( int i = 0; i < 3 ; ++ i )
			{
				if( unitSt[ i ] != null )
				{
					// Each filled slot is scored with this pilot. Slots whose unit's battle_type
					// matches decktype are raised to 99999999, so they come first in the order
					// below.
					calcATK[ i ] = totalAtkCheck( unitSt , pilotSt ,  pi_list[ cList ] , i );
					
					switch( unitSt[ i ].m_baseParam.battle_type )
					{
					case 1:
						if( decktype == AutoDeckType.Short )
						{
							calcATK[ i ] = 99999999;
						}
						break;
					case 2:
						if( decktype == AutoDeckType.Middle )
						{
							calcATK[ i ] = 99999999;
						}
						break;
					case 3:
						if( decktype == AutoDeckType.Long )
						{
							calcATK[ i ] = 99999999;
						}
						break;
					case 4:
						if( decktype == AutoDeckType.Special )
						{
							calcATK[ i ] = 99999999;
						}
						break;
					}
				}
			}
			
			// 選択可能なパイロットがいないならすり抜ける
			int[] calcMember = new int[ 3 ];
			// Same pairwise slot ordering as in InitialPlacement. Example: scores {5, 9, 7} try
			// slots 1, 2, 0.
			if( calcATK[ 0 ] < calcATK[ 1 ] )
			{
				calcMember[ 0 ] = 1;
				if( calcATK[ 0 ] < calcATK[ 2 ] )
				{
					calcMember[ 1 ] = 2;
					calcMember[ 2 ] = 0;
				}
				else
				{
					calcMember[ 1 ] = 0;
					calcMember[ 2 ] = 2;
				}
			}
			else if( calcATK[ 0 ] < calcATK[ 2 ] )
			{
				calcMember[ 0 ] = 2;
				calcMember[ 1 ] = 0;
				calcMember[ 2 ] = 1;
			}
			else
			{
				calcMember[ 0 ] = 0;
				if( calcATK[ 1 ] < calcATK[ 2 ] )
				{
					calcMember[ 1 ] = 2;
					calcMember[ 2 ] = 1;
				}
				else
				{
					calcMember[ 1 ] = 1;
					calcMember[ 2 ] = 2;
				}
			}

			for( int i = 0; i < 3 ; ++ i )
			{
				// With nullCheck true, an empty pilot slot is passed over, so that pass only
				// replaces existing pilots.
				if(nullCheck && pilotSt[ calcMember[ i ] ] == null)
				{
					//補填時に空いていたら入らなくていい
					checkCost ++;
					continue;
				}
				
				//リストのある機体ならば処理を行う
				if(unitSt[ calcMember[ i ] ] != null)
				{
					// With no pending pilot, the current pilot either fills an empty slot, which
					// moves on to the next pilot, or tries a swap that makes the old occupant
					// pending.
					if(before == null)
					{
						//運ばれる前の比較対象が空だった時は、パイロットを配置する
						if(pilotSt[ calcMember[ i ] ] == null)
						{
							//セットを空から始められる＝上限いっぱいまで出来る
							if(teamType == 1 || nowCost + pi_list[ cList ].m_baseParam.cost <= MAX_COST)
							{
								if(teamType == 0)
								{
									nowCost = nowCost + pi_list[ cList ].m_baseParam.cost;
									m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ calcMember[ i ] ] = pi_list[ cList ].m_saveData.user_pilot_id;
								}
								else
								{
									m_teamLocalData[ (int)m_teamNum ].support_user_pilot_ids[ calcMember[i] ] = pi_list[ cList ].m_saveData.user_pilot_id;
								}
								
								pilotSt[ calcMember[ i ] ] = pi_list[ cList ];
								
								//計算しているリストの要素を一つ上げる
								cList++;
								break;
							}
							else
							{
								//配置できないパターンは次へ
								checkCost ++;
							}
						}
						else
						{
							//入っているステータスと比較して、
							if(TeamChangeParamCheck( unitSt , pilotSt , pi_list[ cList ] , calcMember[ i ] ))
							{
								//入れ替え前に選んだパイロットのほうが安い場合（マイナスになる）を考慮して一旦引きを行う。
								if(teamType == 1 || nowCost + (pi_list[ cList ].m_baseParam.cost - pilotSt[ calcMember[ i ] ].m_baseParam.cost) <= MAX_COST)
								{
									if(teamType == 0)
									{
										m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ calcMember[ i ] ] = pi_list[ cList ].m_saveData.user_pilot_id;
										nowCost = nowCost - pilotSt[ calcMember[ i ] ].m_baseParam.cost;
										nowCost = nowCost + pi_list[ cList ].m_baseParam.cost;
									}
									else
									{
										m_teamLocalData[ (int)m_teamNum ].support_user_pilot_ids[ calcMember[i] ] = pi_list[ cList ].m_saveData.user_pilot_id;
									}
									
									// The occupant becomes before, and the rest of this pass and
									// later passes offer it to the slots. cList advances only when
									// a pilot lands in an empty slot or when three slots reject.
									before = pilotSt[ calcMember[ i ] ];
									pilotSt[ calcMember[ i ] ] = pi_list[ cList ];
								}
								else
								{
									checkCost ++;
								}
							}
							else
							{
								checkCost ++;
							}
						}
					}
					else
					{
						//beforeが配置出来るなら配置する。
						if(pilotSt[ calcMember[ i ] ] == null)
						{
							//セットを生成してみる
							if(teamType == 1 || nowCost +  before.m_baseParam.cost <= MAX_COST)
							{
								// A pending pilot placed into an empty slot stops being pending,
								// and the walk moves on to the next pilot.
								if(teamType == 0)
								{
									m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ calcMember[ i ] ] = before.m_saveData.user_pilot_id;
									nowCost = nowCost + before.m_baseParam.cost;
								}
								else
								{
									m_teamLocalData[ (int)m_teamNum ].support_user_pilot_ids[ calcMember[i] ] = before.m_saveData.user_pilot_id;
								}
								
								pilotSt[ calcMember[ i ] ] = before;
								before = null;
								
								cList ++;
								break;
							}
							else
							{
								//配置出来なかったらbeforeステータスを配置できるかどうかで探す
								checkCost ++;
							}
						}
						else
						{
							if(TeamChangeParamCheck( unitSt , pilotSt , before , calcMember[ i ] ))
							{
								if(teamType == 1 || nowCost + (before.m_baseParam.cost - pilotSt[ calcMember[ i ] ].m_baseParam.cost) <= MAX_COST)
								{
									if(teamType == 0)
									{
										m_teamLocalData[ (int)m_teamNum ].user_pilot_ids[ calcMember[ i ] ] = before.m_saveData.user_pilot_id;
										nowCost = nowCost - pilotSt[ calcMember[ i ] ].m_baseParam.cost;
										nowCost = nowCost + before.m_baseParam.cost;
									}
									else
									{
										m_teamLocalData[ (int)m_teamNum ].support_user_pilot_ids[ calcMember[i] ] = before.m_saveData.user_pilot_id;
									}
									
									// Swapping a pending pilot in makes the slot's occupant the
									// new pending pilot.
									UnitSelect.PilotStatus x = before;
									before = pilotSt[ calcMember[ i ] ];
									pilotSt[ calcMember[ i ] ] = x;
								}
								else
								{
									checkCost ++;
								}
							}
							else
							{
								checkCost ++;
							}
						}
					}
				}
				else
				{
					checkCost ++;
				}
			}
			
			//計算がこれ以上進まない＝０になるので次のパイロットを見る。
			if(checkCost >= 3 )
			{
				// Three rejections drop any pending pilot, which then stays out of the team, and
				// advance to the next pilot.
				before = null;
				cList ++;
			}
		}
		
		return nowCost;
	}
	
	bool TeamChangeCheck_Pilot( UnitSelect.UnitStatus unitSt , UnitSelect.PilotStatus pilotSt , int nowCost)
	{
		int maxCost = StorageData.m_userData.player_data[0].party_cost_max;
		
		UnitSelect.PilotStatus before = null;
		
		return true;
	}

	//パイロット配置できるかどうか決める奴（ここのメソッドは使用回数が多い
	bool TeamChangeParamCheck(UnitSelect.UnitStatus[] be_unitSt, UnitSelect.PilotStatus[] be_pilotSt ,
							  UnitSelect.UnitStatus af_unitSt, int changeNum)
	{
		bool checkRes = false;
		UnitSelect.UnitStatus[] checkUnit = new UnitSelect.UnitStatus[ be_unitSt.Length ];
		
		checkUnit[0] = be_unitSt[0];
		checkUnit[1] = be_unitSt[1];
		checkUnit[2] = be_unitSt[2];
		
		UnitSelect.PilotStatus[] checkPilot = new UnitSelect.PilotStatus[ be_pilotSt.Length ];
		
		checkPilot[0] = be_pilotSt[0];
		checkPilot[1] = be_pilotSt[1];
		checkPilot[2] = be_pilotSt[2];
		
		int beforeTeamATK = 0;
		
		beforeTeamATK = TeamAtkCheck( be_unitSt , be_pilotSt  );
		
		
		checkUnit[ changeNum ] = af_unitSt;
		
		int currentTeamATK = TeamAtkCheck( checkUnit , checkPilot );
		
		if(currentTeamATK > beforeTeamATK)
		{
			checkRes = true;
		}
		else
		{
			checkRes = false;
		}
		
		return checkRes;
	}
	
	/// <summary>
	/// Returns true only if putting af_pilotSt into slot changeNum strictly raises TeamAtkCheck for
	/// the whole team. Equal totals return false, so equally strong pilots do not swap back and
	/// forth. Only new arrays are edited; the caller's arrays stay unchanged.
	/// </summary>
	bool TeamChangeParamCheck(UnitSelect.UnitStatus[] be_unitSt, UnitSelect.PilotStatus[] be_pilotSt ,
	                          UnitSelect.PilotStatus af_pilotSt, int changeNum)
	{
		bool checkRes = false;
		UnitSelect.UnitStatus[] checkUnit = new UnitSelect.UnitStatus[ be_unitSt.Length ];
		
		checkUnit[0] = be_unitSt[0];
		checkUnit[1] = be_unitSt[1];
		checkUnit[2] = be_unitSt[2];
		
		UnitSelect.PilotStatus[] checkPilot = new UnitSelect.PilotStatus[ be_pilotSt.Length ];
		
		checkPilot[0] = be_pilotSt[0];
		checkPilot[1] = be_pilotSt[1];
		checkPilot[2] = be_pilotSt[2];
		
		int beforeTeamATK = 0;
		
		beforeTeamATK = TeamAtkCheck( be_unitSt , be_pilotSt );
		
		checkPilot[ changeNum ] = af_pilotSt;
		
		int currentTeamATK = TeamAtkCheck( checkUnit , checkPilot );
		
		if(currentTeamATK > beforeTeamATK)
		{
			checkRes = true;
		}
		else
		{
			checkRes = false;
		}
		
		return checkRes;
	}
	
	/// <summary>
	/// Scores slot index with checkPilot in it: the unit's m_atk, plus the pilot's attack for the
	/// unit's battle_type, plus the attack skill bonuses that every placed pilot's skills give that
	/// slot. A null checkPilot scores the unit alone. The slot's unit must not be null.
	/// </summary>
	int totalAtkCheck( UnitSelect.UnitStatus[] unitSt , UnitSelect.PilotStatus[] pilotSt , UnitSelect.PilotStatus checkPilot , int index  )
	{
		//計算しやすい値を入れてみる（時短に）
		GameConnectProt.s_team_save_data checkTeam = new GameConnectProt.s_team_save_data();
		
		//空枠用の仕込み（ユーザーＩＤ０
		checkTeam.user_ms_ids = new string[ 3 ];
		// Id record of the trial team, with "0" for empty slots, which CharaSkillRisingStatus
		// evaluates skills against.
		checkTeam.user_pilot_ids = new string[ 3 ];
		checkTeam.user_ms_ids[0] = "0";
		checkTeam.user_pilot_ids[0] = "0";
		
		checkTeam.user_ms_ids[1] = "0";
		checkTeam.user_pilot_ids[1] = "0";
		
		checkTeam.user_ms_ids[2] = "0";
		checkTeam.user_pilot_ids[2] = "0";
		
		if( unitSt[0] != null )
		{
			checkTeam.user_ms_ids[0] = unitSt[0].m_saveData.user_ms_id;
		}
		if( pilotSt[0] != null )
		{
			checkTeam.user_pilot_ids[0] = pilotSt[0].m_saveData.user_pilot_id;
		}
		
		if( unitSt[1] != null )
		{
			checkTeam.user_ms_ids[1] = unitSt[1].m_saveData.user_ms_id;
		}
		if( pilotSt[1] != null )
		{
			checkTeam.user_pilot_ids[1] = pilotSt[1].m_saveData.user_pilot_id;
		}
		
		if( unitSt[2] != null )
		{
			checkTeam.user_ms_ids[2] = unitSt[2].m_saveData.user_ms_id;
		}
		if( pilotSt[2] != null )
		{
			checkTeam.user_pilot_ids[2] = pilotSt[2].m_saveData.user_pilot_id;
		}
		
		// pilotSt is the caller's array. The trial pilot is written into it temporarily, and bk is
		// restored before returning.
		UnitSelect.PilotStatus bk = pilotSt[ index ];
		
		if( checkPilot != null )
		{
			checkTeam.user_pilot_ids[ index ] = checkPilot.m_saveData.user_pilot_id;
			pilotSt[ index ] = checkPilot;
		}
		else
		{
			checkTeam.user_pilot_ids[ index ] = "0";
			pilotSt[ index ] = checkPilot;
		}
		
		int calcATK = 0;
		int calcPILOT_ATK = 0;
		int calcSKIL_ATK = 0;

		if(pilotSt[index] != null)
		{
			calcPILOT_ATK = PilotATKValue( unitSt[ index ].m_baseParam.battle_type , pilotSt[ index ] );
			for( int i = 0 ; i < 3 ; ++ i )
			{
				if( pilotSt[ i ] != null )
				{
					// Each placed pilot's skill result is read at entry index, the slot being
					// scored. Entries with m_effect_target 4 add nothing; others add
					// m_rising_Unit_Atk plus the bonus for this unit's battle type.
					StorageData.SkillRisingStatus[] scode = StorageData.CharaSkillRisingStatus( checkTeam , pilotSt[ i ].m_saveData.user_pilot_id );
					if( scode != null )
					{
						if( scode[ index ].m_effect_target != 4 )
						{
							calcSKIL_ATK = calcSKIL_ATK + scode[ index ].m_rising_Unit_Atk;
							switch( unitSt[ index ].m_baseParam.battle_type )
							{
							case 1:
								calcSKIL_ATK = calcSKIL_ATK + scode[ index ].m_rising_S_Atk;
								break;
							case 2:
								calcSKIL_ATK = calcSKIL_ATK + scode[ index ].m_rising_M_Atk;
								break;
							case 3:
								calcSKIL_ATK = calcSKIL_ATK + scode[ index ].m_rising_L_Atk;
								break;
							case 4:
								calcSKIL_ATK = calcSKIL_ATK + scode[ index ].m_rising_X_Atk;
								break;
							}
						}
					}
				}
				
			}
		}
		
		// Example: unit atk 100, pilot atk 30 for its type and skill bonuses of 12 give 142.
		calcATK = unitSt[ index ].m_atk + calcPILOT_ATK + calcSKIL_ATK;
		pilotSt[ index ] = bk;
		
		return calcATK;
	}
	
	/// <summary>
	/// Whole-team attack used to accept or reject swaps. It sums the units' m_atk, each pilot's
	/// attack for its slot's battle type, and skill bonuses across all slots. A pilot in a slot
	/// without a unit is not expected here.
	/// </summary>
	int TeamAtkCheck( UnitSelect.UnitStatus[] unitSt , UnitSelect.PilotStatus[] pilotSt )
	{
		GameConnectProt.s_team_save_data ii = new GameConnectProt.s_team_save_data();
		
		//空枠用の仕込み（ユーザーＩＤ０
		ii.user_ms_ids = new string[ 3 ];
		ii.user_pilot_ids = new string[ 3 ];
		ii.user_ms_ids[0] = "0";
		ii.user_pilot_ids[0] = "0";
		
		ii.user_ms_ids[1] = "0";
		ii.user_pilot_ids[1] = "0";
		
		ii.user_ms_ids[2] = "0";
		ii.user_pilot_ids[2] = "0";
		
		if( unitSt[0] != null )
		{
			ii.user_ms_ids[0] = unitSt[0].m_saveData.user_ms_id;
		}
		if( pilotSt[0] != null )
		{
			ii.user_pilot_ids[0] = pilotSt[0].m_saveData.user_pilot_id;
		}
		
		if( unitSt[1] != null )
		{
			ii.user_ms_ids[1] = unitSt[1].m_saveData.user_ms_id;
		}
		if( pilotSt[1] != null )
		{
			ii.user_pilot_ids[1] = pilotSt[1].m_saveData.user_pilot_id;
		}
		
		if( unitSt[2] != null )
		{
			ii.user_ms_ids[2] = unitSt[2].m_saveData.user_ms_id;
		}
		if( pilotSt[2] != null )
		{
			ii.user_pilot_ids[2] = pilotSt[2].m_saveData.user_pilot_id;
		}
		
		int MSATK = 0;
		int PILOTATK = 0;
		int ADDATK = 0;
		
		for( int i = 0 ; i < 3 ; ++ i )
		{
			if( unitSt[ i ] != null )
			{
				MSATK = MSATK + unitSt[ i ].m_atk;
			}
			if( pilotSt[ i ] != null )
			{
				PILOTATK = PILOTATK + PilotATKValue( unitSt[ i ].m_baseParam.battle_type , pilotSt[ i ] );
				
				// Each pilot's skill result is gated on the entry for its own slot. When that
				// entry's m_effect_target is not 4, every entry adds its m_rising_Unit_Atk and,
				// for slots with a unit, the bonus for that unit's battle type.
				StorageData.SkillRisingStatus[] scode = StorageData.CharaSkillRisingStatus( ii , pilotSt[ i ].m_saveData.user_pilot_id );
				if( scode != null )
				{
					if( scode[ i ].m_effect_target != 4 )
					{
						for( int j = 0 ; j < scode.Length ; ++ j )
						{
							ADDATK = ADDATK + scode[j].m_rising_Unit_Atk;
							if(unitSt[ j ] != null)
							{
								switch( unitSt[ j ].m_baseParam.battle_type )
								{
								case 1:
									ADDATK = ADDATK + scode[j].m_rising_S_Atk;
									break;
								case 2:
									ADDATK = ADDATK + scode[j].m_rising_M_Atk;
									break;
								case 3:
									ADDATK = ADDATK + scode[j].m_rising_L_Atk;
									break;
								case 4:
									ADDATK = ADDATK + scode[j].m_rising_X_Atk;
									break;
								}
							}
						}
					}
				}
			}
		}
		
		return MSATK + PILOTATK + ADDATK;
	}
	
	/// <summary>
	/// Ranks battle types 1 (m_atkS), 2 (m_atkM) and 3 (m_atkL) by the pilot's attack, highest
	/// first; ties favour S over M over L, and m_atkX is ignored. Example: S 10, M 30, L 20 gives
	/// {2, 3, 1}.
	/// </summary>
	int[] HighestAttack( UnitSelect.PilotStatus pilotSt )
	{
		int[] calcMember = new int[3];
		calcMember[0] = 1;
		
		int atkMAXValue = pilotSt.m_atkS;

		if(pilotSt.m_atkM > atkMAXValue)
		{
			atkMAXValue = pilotSt.m_atkM;
			calcMember[0] = 2;
			calcMember[1] = 1;
		}
		else
		{
			calcMember[1] = 2;
		}
		
		if(pilotSt.m_atkL > atkMAXValue)
		{
			//ここはSと判別した時と同じように扱う
			calcMember[0] = 3;
			if(pilotSt.m_atkM > pilotSt.m_atkS)
			{
				calcMember[1] = 2;
				calcMember[2] = 1;
			}
			else
			{
				calcMember[1] = 1;
				calcMember[2] = 2;
			}
		}
		else if(calcMember[0] == 2)
		{
			//この時には、もともとMだったりするのでここからは弾かれる
			if(pilotSt.m_atkL > pilotSt.m_atkS)
			{
				calcMember[1] = 3;
				calcMember[2] = 1;
			}
			else
			{
				calcMember[1] = 1;
				calcMember[2] = 3;
			}
		}
		else
		{
			//ここきたらＳＬはない
			if(pilotSt.m_atkL > pilotSt.m_atkM)
			{
				calcMember[1] = 3;
				calcMember[2] = 2;
			}
			else
			{
				calcMember[1] = 2;
				calcMember[2] = 3;
			}
		}

		return calcMember;
	}
	
	/// <summary>
	/// Picks the pilot's attack for battle_type 1 to 4; any other type returns -1.
	/// </summary>
	int PilotATKValue( int msType , UnitSelect.PilotStatus pilotST )
	{
		switch( msType )
		{
		case 1:
			return pilotST.m_atkS;
		case 2:
			return pilotST.m_atkM;
		case 3:
			return pilotST.m_atkL;
		case 4:
			return pilotST.m_atkX;
		}
		
		return -1;
	}

	// /ユーザー/{USER_ID}/チーム保存/  
	// {USER_ID}をつけて下さい。
	public void SaveTeam()
	{
		// Runs as the fade-out callback from OnBackButton. It sends every team in m_teamLocalData
		// to the server in one request, and SaveTeamResponse handles the result.
		StorageData.CheckTeam();
		
		GameConnectProt.save_team_Q request = new GameConnectProt.save_team_Q();

		request.num = (short)m_teamLocalData.Count;
		request.team_array = new s_team_save_data[ request.num ]; 
		m_teamLocalData.CopyTo( request.team_array , 0 );
		
		GssSiteServer.ConnectWithTicket<GameConnectProt.save_team_R>(request, SaveTeamResponse);
	}
	
	/// <summary>
	/// On success, copies the working teams into StorageData and updates the battle team and the
	/// cached leader. On the listed error numbers, rolls every team back to the entry snapshot and
	/// refreshes its panels. Other errors change nothing here.
	/// </summary>
	void SaveTeamResponse(GameConnect.GssProtocolBase cR)
	{
		GameConnectError ce = cR._error;
		if(ce == GameConnectError.NONE)
		{
			{
				{
					// The leader is unit slot 0 of the team at the stored m_battleTeamId. If its
					// master id changed, the old leader's asset bundle and all effect bundle
					// resources are unloaded before the new id is cached; an empty slot 0 skips
					// this step.
					if( m_teamLocalData[ StorageData.m_battleTeamId ].user_ms_ids[ 0 ] != "0" )
					{
						int leader_ID = StorageData.GetSaveDataMsm(m_teamLocalData[StorageData.m_battleTeamId].user_ms_ids[0]).ms_mst_id;
						if( StorageData.m_battleTeamLeaderID != leader_ID )
						{
							string oldLeaderBundleName = StorageData.GetMsmName( StorageData.m_battleTeamLeaderID );
							Debug.Log( "リーダーが変わった為、古い３Ｄモデルのキャッシュを消します:"+oldLeaderBundleName+" ---------↓" );
							Debug.Log( UtilityScript.GetStringUsingTotalMemory() );
							AssetBundleManagerScript.UnLoad( oldLeaderBundleName , false );
							StorageData.m_battleTeamLeaderID = leader_ID;

							EffectManager.UnloadAssetBundleResourcesAll();
							Debug.Log( UtilityScript.GetStringUsingTotalMemory() );
							Debug.Log( "リーダーが変わった為、古い３Ｄモデルのキャッシュを消します:"+oldLeaderBundleName+" ---------↑" );
						}
					}
					
					// StorageData receives fresh arrays copied element by element, so later edits
					// to m_teamLocalData do not reach it until the next successful save.
					StorageData.m_userData.team_num = (short)m_teamLocalData.Count;
					StorageData.m_userData.team_data = new s_team_save_data[ StorageData.m_userData.team_num ];

					for( int i = 0 ; i < m_teamLocalData.Count ; ++ i )
					{
						StorageData.m_userData.team_data[i] = new s_team_save_data();
						
						StorageData.m_userData.team_data[i].team_index = m_teamLocalData[i].team_index;

						StorageData.m_userData.team_data[i].user_ms_ids = new string[ 3 ];
						StorageData.m_userData.team_data[i].user_ms_ids[0] = m_teamLocalData[i].user_ms_ids[0];
						StorageData.m_userData.team_data[i].user_ms_ids[1] = m_teamLocalData[i].user_ms_ids[1];
						StorageData.m_userData.team_data[i].user_ms_ids[2] = m_teamLocalData[i].user_ms_ids[2];
						
						StorageData.m_userData.team_data[i].user_pilot_ids = new string[ 3 ];
						StorageData.m_userData.team_data[i].user_pilot_ids[0] = m_teamLocalData[i].user_pilot_ids[0];
						StorageData.m_userData.team_data[i].user_pilot_ids[1] = m_teamLocalData[i].user_pilot_ids[1];
						StorageData.m_userData.team_data[i].user_pilot_ids[2] = m_teamLocalData[i].user_pilot_ids[2];
					
						StorageData.m_userData.team_data[i].support_user_ms_ids = new string[ 12 ];
						
						for( int j = 0; j < StorageData.m_userData.team_data[i].support_user_ms_ids.Length; ++ j )
						{
							StorageData.m_userData.team_data[i].support_user_ms_ids[j] = m_teamLocalData[i].support_user_ms_ids[j];
						}

						StorageData.m_userData.team_data[i].support_user_pilot_ids = new string[ 12 ];
						
						for( int j = 0; j < StorageData.m_userData.team_data[i].support_user_pilot_ids.Length; ++ j )
						{
							StorageData.m_userData.team_data[i].support_user_pilot_ids[j] = m_teamLocalData[i].support_user_pilot_ids[j];
						}
					}
					
					// The team being viewed becomes the battle team unless StorageData reports it
					// as empty.
					if( StorageData.CheckTeamEmpty( (int)m_teamNum ) == false )
					{
						StorageData.m_battleTeamId = StorageData.m_userData.team_data[ (int)m_teamNum ].team_index;
					}
					
					// Otherwise, the scene pushed in OnBackButton is already queued, so only the
					// current scene is destroyed.
					if( m_pushBackKey )
					{
						SceneManager.Push(SceneNo.MyPage);
						ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
					}
					else
					{
						SceneManager.CurrentSceneDestroy();
					}
				}
			}
		}
		else
		{
			// A failed response is cast to GssProtocolError to read its error number.
			GameConnect.GssProtocolError gE = (GameConnect.GssProtocolError)cR;
			switch( gE._error_num )
			{
			case 4901:
			case 4902:
			case 4903:
			case 4999:
				// Restores the main ids and only the first three support entries of each team from
				// m_previousTeamData, then recomputes both panels and the totals for that team, as
				// StateSet does for the current team.
				for( int i = 0 ; i < m_teamLocalData.Count ; ++ i )
				{
					m_teamLocalData[i].user_ms_ids[0] = m_previousTeamData[i].user_ms_ids[0];
					m_teamLocalData[i].user_ms_ids[1] = m_previousTeamData[i].user_ms_ids[1];
					m_teamLocalData[i].user_ms_ids[2] = m_previousTeamData[i].user_ms_ids[2];
					
					m_teamLocalData[i].user_pilot_ids[0] = m_previousTeamData[i].user_pilot_ids[0];
					m_teamLocalData[i].user_pilot_ids[1] = m_previousTeamData[i].user_pilot_ids[1];
					m_teamLocalData[i].user_pilot_ids[2] = m_previousTeamData[i].user_pilot_ids[2];
					
					m_teamLocalData[i].support_user_ms_ids[0] = m_previousTeamData[i].support_user_ms_ids[0];
					m_teamLocalData[i].support_user_ms_ids[1] = m_previousTeamData[i].support_user_ms_ids[1];
					m_teamLocalData[i].support_user_ms_ids[2] = m_previousTeamData[i].support_user_ms_ids[2];
					
					m_teamLocalData[i].support_user_pilot_ids[0] = m_previousTeamData[i].support_user_pilot_ids[0];
					m_teamLocalData[i].support_user_pilot_ids[1] = m_previousTeamData[i].support_user_pilot_ids[1];
					m_teamLocalData[i].support_user_pilot_ids[2] = m_previousTeamData[i].support_user_pilot_ids[2];

					m_mainTeam[i].TeamMemberSet( m_teamLocalData[i] , TeamListItem.TeamType.Main , m_msDic , m_piDic);
					m_totalBaseHp = m_mainTeam[i].TeamMSHP;
					m_totalBaseAtk = m_mainTeam[i].TeamMSATK;
					m_totalBaseDef = m_mainTeam[i].TeamMSDEF;
					
					m_totalCorrectHp = m_mainTeam[i].TeamPILOTHP;
					m_totalCorrectAtk = m_mainTeam[i].TeamPILOTATK;
					m_totalCorrectDef = m_mainTeam[i].TeamPILOTDEF;

					m_totalCorrectHp += m_mainTeam[i].TeamADDHP;
					m_totalCorrectAtk += m_mainTeam[i].TeamADDATK;
					m_totalCorrectDef += m_mainTeam[i].TeamADDDEF;

					m_teamCost = m_mainTeam[i].TeamCOST;

					m_supportTeam[i].TeamMemberSet( m_teamLocalData[i] , TeamListItem.TeamType.Support , m_msDic , m_piDic);
					if( m_mainTeam[i].ADDTarget == 4 )
					{
						m_supportTeam[i].SupportADDSet( m_mainTeam[i].ADDHP_SUP , m_mainTeam[i].ADDATK_SUP , m_mainTeam[i].ADDDEF_SUP );
					}

					m_totalCorrectHp += m_supportTeam[i].TeamMSHP;
					m_totalCorrectAtk += m_supportTeam[i].TeamMSATK;
					m_totalCorrectDef += m_supportTeam[i].TeamMSDEF;
					
					m_totalCorrectHp += m_supportTeam[i].TeamPILOTHP;
					m_totalCorrectAtk += m_supportTeam[i].TeamPILOTATK;
					m_totalCorrectDef += m_supportTeam[i].TeamPILOTDEF;

					m_totalCorrectHp += m_supportTeam[i].TeamADDHP;
					m_totalCorrectAtk += m_supportTeam[i].TeamADDATK;
					m_totalCorrectDef += m_supportTeam[i].TeamADDDEF;
					
					m_teamTotalParam[i].SetParam(m_totalBaseHp, m_totalBaseAtk, m_totalBaseDef, m_totalCorrectHp, m_totalCorrectAtk, m_totalCorrectDef, m_teamCost, StorageData.m_userData.player_data[0].party_cost_max);
				}
				break;
			}
		}
	}

	/// <summary>
	/// A team fails when any of its first three main or support slots has a pilot but no unit; the
	/// first failure stops the scan and opens the warning dialog. Example: user_pilot_ids[1] set
	/// while user_ms_ids[1] is "0" fails.
	/// </summary>
	public bool CheckTeam()
	{
		bool isCheck = true;
		for( int t = 0 ; t < m_teamLocalData.Count ; ++ t )
		{
			for( int i = 0 ; i < m_teamLocalData[ t ].user_pilot_ids.Length ; ++ i )
			{
				if( m_teamLocalData[ t ].user_pilot_ids[ i ] != "0" && m_teamLocalData[ t ].user_ms_ids[ i ] == "0" )
				{
					isCheck = false;
					break;
				}
				if( m_teamLocalData[ t ].support_user_pilot_ids[ i ] != "0" && m_teamLocalData[ t ].support_user_ms_ids[ i ] == "0" )
				{
					isCheck = false;
					break;
				}
			}
			if( !isCheck )
			{
				break;
			}
		}
		if( !isCheck )
		{
			DiaLogScreen();
		}

		return isCheck;
	}

	/// <summary>
	/// Shows the warning dialog by scaling it up from zero. onFinished is cleared, so a close
	/// handler left from an earlier OK press does not hide the dialog when this tween ends.
	/// </summary>
	public void DiaLogScreen()
	{
		m_dialogObj.SetActive( true );
		m_dialogTw.from = Vector3.zero;
		m_dialogTw.to = Vector3.one;
		m_dialogTw.duration = m_dialogDuration;
		m_dialogTw.enabled = true;
		m_dialogTw.ResetToBeginning();
		m_dialogTw.onFinished.Clear();
	}
	
	/// <summary>
	/// Scales the dialog back down, and DiaLogTwAnimeEnd deactivates it when the tween finishes.
	/// </summary>
	public void OnDiaLogOKButton()
	{
		m_dialogTw.from = Vector3.one;
		m_dialogTw.to = Vector3.zero;
		m_dialogTw.duration = m_dialogDuration;
		m_dialogTw.enabled = true;
		m_dialogTw.ResetToBeginning();

		EventDelegate.Set( m_dialogTw.onFinished , DiaLogTwAnimeEnd );
	}
	
	public void DiaLogTwAnimeEnd()
	{
		m_dialogObj.SetActive( false );
	}
	
	/// <summary>
	/// Runs when the hide tween started by HideTeamPanel ends. It flips which list is shown for
	/// m_switchPanelIndex, moves the switch button and its label to the now-visible list, then
	/// slides that list in.
	/// </summary>
	private void TeamSwitching()
	{
		if( m_showingMainTeam[ m_switchPanelIndex ] )
		{
			m_showingMainTeam[ m_switchPanelIndex ] = false;
			m_mainTeam[ m_switchPanelIndex ].gameObject.SetActive( false );
			m_supportTeam[ m_switchPanelIndex ].gameObject.SetActive( true );
			m_teamTotalParam[ m_switchPanelIndex ].SetSwitchingLabel = m_switchButtonText[ 1 ];
			m_teamTotalParam[ m_switchPanelIndex ].SetSwitchingButtonParent = m_supportTeam[ m_switchPanelIndex ].transform;
		}
		else
		{
			m_showingMainTeam[ m_switchPanelIndex ] = true;
			m_mainTeam[ m_switchPanelIndex ].gameObject.SetActive( true );
			m_supportTeam[ m_switchPanelIndex ].gameObject.SetActive( false );
			m_teamTotalParam[ m_switchPanelIndex ].SetSwitchingLabel = m_switchButtonText[ 0 ];
			m_teamTotalParam[ m_switchPanelIndex ].SetSwitchingButtonParent = m_mainTeam[ m_switchPanelIndex ].transform;
		}
		
		ShowTeamPanel( m_switchPanelIndex );
	}

	/// <summary>
	/// Starts a switch for team index. It suspends all buttons until SwitchEnd runs, then slides
	/// the visible list to m_panelHidePos with TeamSwitching as the completion callback.
	/// </summary>
	void HideTeamPanel( int index )
	{
		ScreenSwitchingDirecting.Ref.AllButtonSuspend( true );

		m_switchPanelIndex = index;
		if( m_showingMainTeam[ index ] )
		{
			m_mainTeam[ index ].TweenPositionStart( m_panelHidePos , SetTwDelegate( 0 ) );
		}
		else
		{
			m_supportTeam[ index ].TweenPositionStart( m_panelHidePos , SetTwDelegate( 0 ) );
		}
	}

	void ShowTeamPanel( int index )
	{
		if( m_showingMainTeam[ index ] )
		{
			// Removes the TeamSwitching callback from the list that just slid out, so a later
			// tween on that list does not trigger another switch, then slides the other list in
			// with SwitchEnd as the completion callback.
			m_supportTeam[ index ].TweenPositionDelegateRemove( SetTwDelegate( 0 ) );
			m_mainTeam[ index ].TweenPositionStart( m_mainTeamPos , SetTwDelegate( 1 ) );
		}
		else
		{
			m_mainTeam[ index ].TweenPositionDelegateRemove( SetTwDelegate( 0 ) );
			m_supportTeam[ index ].TweenPositionStart( m_supportTeamPos , SetTwDelegate( 1 ) );
		}
	}
		
	/// <summary>
	/// Builds both callbacks and returns the one at index: 0 is TeamSwitching, 1 is SwitchEnd. They
	/// are bound by method name, so renaming either method breaks the panel switch.
	/// </summary>
	EventDelegate SetTwDelegate( int index )
	{
		EventDelegate[] dele = new EventDelegate[ 2 ];
		
		dele[ 0 ] = new EventDelegate();
		dele[ 1 ] = new EventDelegate();
		
		dele[ 0 ].Set( this , "TeamSwitching" );
		dele[ 1 ].Set( this , "SwitchEnd" );
		return dele[ index ];
	}
	
	/// <summary>
	/// Ends a panel switch by lifting the button suspension set in HideTeamPanel.
	/// </summary>
	void SwitchEnd()
	{
		ScreenSwitchingDirecting.Ref.AllButtonSuspend( false );
	}

	/// <summary>
	/// Steps to the previous team and centers it; at team 0 nothing happens.
	/// </summary>
	void ListArrowPrevious()
	{
		if( m_teamNum > 0 )
		{
			m_teamNum--;
			m_centerOnChild.CenterOn( m_teamTotalParam[ (int)m_teamNum ].transform );
		}
	}
	
	/// <summary>
	/// Steps to the next team and centers it; at the last panel nothing happens.
	/// </summary>
	void ListArrowNext()
	{
		if( m_teamNum < m_teamTotalParam.Length - 1 )
		{
			m_teamNum ++;
			m_centerOnChild.CenterOn( m_teamTotalParam[ (int)m_teamNum ].transform );
		}
	}
}
