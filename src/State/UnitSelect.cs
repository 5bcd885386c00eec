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
	public static int[] m_beforeStatus;

	const string DATE_FORMAT = "yyyyMMddHHmmss";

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
			m_baseParam = StorageData.m_msBaseParamDict[ saveData.ms_mst_id ];
			m_hp = hp;
			m_atk = StorageData.GrowthCurveCalculationTotal( "atk", saveData.level, m_baseParam ) + CustomPartsCommon.getCustomPertsEffect_ATK( saveData );
			m_def = StorageData.GrowthCurveCalculationTotal( "def", saveData.level, m_baseParam ) + CustomPartsCommon.getCustomPertsEffect_DEF( saveData );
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
					sense.m_openLevel = m_baseParam.sense_open_level[i];
					sense.m_valid = sense.m_openLevel <= lv;
					m_senseParams.Add( sense );
				}
			}
		}
	}
}
