/*
 * Shows the player's owned units or pilots as a grid so the team organization screen can pick one
 * for a slot. The caller sets the static fields first: which kind to list, where to go back to,
 * the team type, the cost totals, whether size-3 units are blocked, and the team's previous HP,
 * ATK and DEF. Start builds one icon per owned entry, with an optional remove icon first, and
 * marks each icon as used, over cost or over size. Tapping a free icon hands its id to
 * TeamOrganization.SetMember and returns. UnitStatus and PilotStatus turn save data into display
 * stats from level growth curves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GssSiteSystem.GameConnectProt;

// 機体・パイロット選択シーン
public class UnitSelect : MonoBehaviour
{
	public enum SelectType
	{
		Unit,
		Pilot,
	}

	// 編成画面から受け取る選択情報
	public static SelectType m_selectType = SelectType.Unit;
	public static SceneNo m_backSceneNo = SceneNo.TeamOrganization;
	public static TeamListItem.TeamType m_selectTeamType;
	public static int m_changeTarget;
	public static bool m_addRemoveIcon;
	public static bool m_msSizeCheck;
	public static int m_selectMemberCost;
	public static int m_totalMemberCost;
	/// <summary>
	/// Read by index in Start, where 0 is HP, 1 ATK and 2 DEF, so it needs at least three entries.
	/// </summary>
	public static int[] m_beforeStatus;

	/// <summary>
	/// get_date must be exactly fourteen digits in this order with no separators, or ParseExact
	/// throws.
	/// </summary>
	const string DATE_FORMAT = "yyyyMMddHHmmss";

	// 画面
	public GameObject m_titleBoardPrefab;
	public Transform m_topRoot;
	public Vector3 m_titleBoardPos = new Vector3(0.0f, -162.0f, 0.0f);
	public Transform m_listgrid;
	public GameObject m_unitListItemPrefab;		// UnitIconListItem
	public UILabel m_beforeHp;					// 編成画面のチーム合計(m_beforeStatus)
	public UILabel m_beforeAtk;
	public UILabel m_beforeDef;
	public UILabel m_costValue;					// 選択中チームのコスト/上限

	private TitleBoard m_titleBoardScript;
	private List<UnitIconListItem> m_iconList = new List<UnitIconListItem>();
	/// <summary>
	/// Kept parallel to m_iconList; an icon's uniqID is its index in both lists.
	/// </summary>
	private List<string> m_iconIds = new List<string>();		// アイコン毎のユーザーID("0"は外す)

	// 所持している機体かパイロットを、編成画面が渡した条件(コスト・サイズ・外す)で並べる
	void Start()
	{
		GameObject titleBoard = Instantiate( m_titleBoardPrefab ) as GameObject;
		titleBoard.transform.parent = m_topRoot;
		titleBoard.transform.localPosition = m_titleBoardPos;
		titleBoard.transform.localScale = Vector3.one;
		m_titleBoardScript = titleBoard.GetComponent<TitleBoard>();
		m_titleBoardScript.SetButtonType( TitleBoard.ButtonType.NoItem );
		m_titleBoardScript.SetTitle( m_selectType == SelectType.Unit ? "ユニット選択" : "キャラ選択", OnBackButton );

		m_beforeHp.text = m_beforeStatus[0].ToString();
		m_beforeAtk.text = m_beforeStatus[1].ToString();
		m_beforeDef.text = m_beforeStatus[2].ToString();
		// Needs user data loaded; the limit comes from the first player_data entry.
		int costMax = StorageData.m_userData.player_data[0].party_cost_max;
		m_costValue.text = m_totalMemberCost + "/" + costMax;

		// 同じチームに入っている機体・パイロット
		s_team_save_data team = TeamOrganization.GetTeamData();
		List<string> members = new List<string>();
		// Main and support ids are both collected, so an entry already in either part of the team
		// is shown as used.
		members.AddRange( m_selectType == SelectType.Unit ? team.user_ms_ids : team.user_pilot_ids );
		members.AddRange( m_selectType == SelectType.Unit ? team.support_user_ms_ids : team.support_user_pilot_ids );

		if( m_addRemoveIcon )
		{
			// Added before the owned entries, so the remove icon is index 0 with id "0", which
			// OnIconSelect passes on as member 0.
			UnitIconListItem remove = AddIcon( "0" );
			remove.ChangeRemoveIcon();
		}
		if( m_selectType == SelectType.Unit )
		{
			foreach( s_ms_save_data saveData in StorageData.m_msSaveDataList )
			{
				// max_hp is passed in as the shown HP, while ATK and DEF are computed from the
				// level inside UnitStatus.
				UnitStatus status = new UnitStatus( saveData.max_hp, saveData );
				UnitIconListItem icon = AddIcon( saveData.user_ms_id );
				icon.SetIcon( null, false, true, saveData.lock_flag == 1, CustomPartsCommon.isCustomPertsEquipment( saveData ) );
				icon.LoadThumbnail( saveData.ms_mst_id, UnitIconListItem.IconType.Unit );
				icon.SetInfo( new string[] { "Lv" + saveData.level, "HP" + status.m_hp, "ATK" + status.m_atk, "DEF" + status.m_def, "COST" + status.m_baseParam.cost }, false, false );
				CheckIcon( icon, status.m_baseParam.cost, members.Contains( saveData.user_ms_id ) );
				// Lサイズ(3以上)の機体はリーダー枠にしか入れない(MyPageがリーダーだけを別の座標に置く)
				icon.SizeOver( m_msSizeCheck && StorageData.GetMSSize( saveData.ms_mst_id ) >= 3 );
			}
		}
		else
		{
			foreach( s_pilot_save_data saveData in StorageData.m_pilotSaveDataList )
			{
				PilotStatus status = new PilotStatus( saveData );
				UnitIconListItem icon = AddIcon( saveData.user_pilot_id );
				icon.SetIcon( null, false, true, saveData.lock_flag == 1, false );
				icon.LoadThumbnail( saveData.pilot_mst_id, UnitIconListItem.IconType.Pilot, saveData );
				icon.SetInfo( new string[] { "Lv" + saveData.level, "S" + status.m_atkS, "M" + status.m_atkM, "L" + status.m_atkL, "X" + status.m_atkX, "COST" + status.m_baseParam.cost }, false, false );
				CheckIcon( icon, status.m_baseParam.cost, members.Contains( saveData.user_pilot_id ) );
			}
		}

		// The screen is shown only after every icon exists.
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}

	UnitIconListItem AddIcon( string id )
	{
		GameObject obj = Instantiate( m_unitListItemPrefab ) as GameObject;
		obj.transform.parent = m_listgrid;
		obj.transform.localScale = Vector3.one;
		int index = m_iconList.Count;
		// Five icons per row, 102 apart starting at x=-205, with each row 106 lower; index 7 lands
		// in column 2, row 1, at (-1, -106).
		obj.transform.localPosition = new Vector3( ( index % 5 ) * 102 - 205, ( index / 5 ) * -106, 0 );
		UnitIconListItem icon = obj.GetComponent<UnitIconListItem>();
		// The callback receives this index back, and OnIconSelect uses it to find the icon and its
		// id.
		icon.uniqID = index;
		icon.itemSelectCB = OnIconSelect;
		m_iconList.Add( icon );
		m_iconIds.Add( id );
		return icon;
	}

	// 支援部隊はコストに数えない(編成画面が0を渡す)
	void CheckIcon( UnitIconListItem icon, int cost, bool used )
	{
		icon.Used( used );
		// Only a main team is checked for cost, and the current member's cost is swapped for the
		// candidate's. For example, a total of 50, a current member of 10 and a candidate of 25
		// against a limit of 60 gives 65, so the icon is marked over.
		icon.CostOver( m_selectTeamType == TeamListItem.TeamType.Main
			&& m_totalMemberCost - m_selectMemberCost + cost > StorageData.m_userData.player_data[0].party_cost_max );
	}

	// 選んだ機体・パイロットを編成画面の枠に入れて戻る
	void OnIconSelect( int index )
	{
		UnitIconListItem icon = m_iconList[index];
		// Used, over-cost and over-size icons ignore taps.
		if( icon.IsUsed || icon.IsCostOver || icon.IsSizeOver )
		{
			return;
		}
		// User ids are parsed as integers here, so a non-numeric id throws.
		TeamOrganization.SetMember( int.Parse( m_iconIds[index] ) );
		OnBackButton();
	}

	public void OnBackButton()
	{
		// The return scene is pushed first; the current scene is destroyed only once ScreenHide
		// calls NextScene.
		SceneManager.Push( m_backSceneNo );
		ScreenSwitchingDirecting.Ref.ScreenHide( NextScene );
	}

	void NextScene()
	{
		SceneManager.CurrentSceneDestroy();
	}

	// 機体ステータス
	public class UnitStatus
	{
		public s_ms_save_data m_saveData;
		public s_ms_base_param m_baseParam;
		public int m_hp;
		public int m_atk;
		public int m_def;
		public DateTime m_getDateTime;

		public UnitStatus()
		{
		}

		public UnitStatus( int hp, s_ms_save_data saveData )
		{
			m_saveData = saveData;
			// Throws KeyNotFoundException when the master id is not in the dictionary.
			m_baseParam = StorageData.m_msBaseParamDict[ saveData.ms_mst_id ];
			m_hp = hp;
			// ATK and DEF are the growth-curve total at the current level plus the custom parts'
			// bonus.
			m_atk = StorageData.GrowthCurveCalculationTotal( "atk", saveData.level, m_baseParam ) + CustomPartsCommon.getCustomPertsEffect_ATK( saveData );
			m_def = StorageData.GrowthCurveCalculationTotal( "def", saveData.level, m_baseParam ) + CustomPartsCommon.getCustomPertsEffect_DEF( saveData );
			// Without a get_date, m_getDateTime stays DateTime.MinValue.
			if ( !string.IsNullOrEmpty( saveData.get_date ) ) {
				m_getDateTime = DateTime.ParseExact( saveData.get_date, DATE_FORMAT, null );
			}
		}
	}

	// パイロットステータス
	public class PilotStatus
	{
		// センス(開放レベルに達していれば有効)
		public class SenseParam
		{
			public int m_id;
			public int m_openLevel;
			public bool m_valid;
		}

		public s_pilot_save_data m_saveData;
		public s_pilot_base_param m_baseParam;
		public int m_atkS;
		public int m_atkM;
		public int m_atkL;
		public int m_atkX;
		public DateTime m_getDateTime;
		public List<SenseParam> m_senseParams = new List<SenseParam>();

		public PilotStatus()
		{
		}

		public PilotStatus( s_pilot_save_data saveData )
		{
			m_saveData = saveData;
			// An empty slot (no pilot, id 0) keeps its place in the lists with no stats.
			if ( !StorageData.m_pilotBaseParamDict.TryGetValue( saveData.pilot_mst_id, out m_baseParam ) ) {
				// With no master entry, m_baseParam stays null and all stats and senses stay
				// empty.
				return;
			}
			int lv = saveData.level;
			m_atkS = StorageData.GrowthCurveCalculationTotal( "atk_s", lv, m_baseParam );
			m_atkM = StorageData.GrowthCurveCalculationTotal( "atk_m", lv, m_baseParam );
			m_atkL = StorageData.GrowthCurveCalculationTotal( "atk_l", lv, m_baseParam );
			m_atkX = StorageData.GrowthCurveCalculationTotal( "atk_x", lv, m_baseParam );
			if ( !string.IsNullOrEmpty( saveData.get_date ) ) {
				m_getDateTime = DateTime.ParseExact( saveData.get_date, DATE_FORMAT, null );
			}
			if ( m_baseParam.sense_id != null ) {
				for ( int i = 0; i < m_baseParam.sense_id.Length; i++ ) {
					SenseParam sense = new SenseParam();
					sense.m_id = m_baseParam.sense_id[i];
					// sense_open_level is read with sense_id's index, so it must be at least as
					// long.
					sense.m_openLevel = m_baseParam.sense_open_level[i];
					// A sense that opens at level 20 is valid for a level-25 pilot but not for a
					// level-10 one.
					sense.m_valid = sense.m_openLevel <= lv;
					m_senseParams.Add( sense );
				}
			}
		}
	}
}
