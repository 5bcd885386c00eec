/*
 * Defines StorageData's shared constants, enums and data records for missions, gasha, teams and
 * results, and the static state around the user's save data. Downloaded save data is applied by
 * copying each array into its own list; after that, the Updata* and Delete* helpers keep those
 * lists in step with single-item changes without touching the arrays held in m_userData. Master
 * data and user data are stored as JSON in PlayerPrefs. Load rebuilds the state in a fixed order:
 * reset, app settings, master arrays, mission slots, lookup dictionaries, then user data. Small
 * helpers compute level-break counts and the chara skill rises that a team's slots receive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

using GssSiteSystem;
using GssSiteSystem.GameConnectProt;

public partial class StorageData
{
	// ミッション進捗(s_mission_save_data.mission_status)
	public const int M_MISSION_STATUS_CLOSE = 0;	// 未開放
	public const int M_MISSION_STATUS_START = 1;	// 開放済み
	public const int M_MISSION_STATUS_CLEAR = 2;	// クリア済み
	/// <summary>
	/// NEW is 3, above CLEAR's 2, so a numeric test such as status &gt;= CLEAR also matches NEW.
	/// </summary>
	public const int M_MISSION_STATUS_NEW = 3;		// 開放済み(NEW)

	// チュートリアル完了の段階
	public const int FINAL_TUTORIAL_STEP = 99;

	#region 定義

	// クエスト種別(ミッションIDの千万の位 - 1)
	public enum QuestMode
	{
		Area,
		Chronicle,
		Event,
		/// <summary>
		/// Not a mode: its value, 3, is the slot count CreateMasterDataMissoin ensures in
		/// m_masterDataMission, so new modes must be added above it.
		/// </summary>
		MAXNUM,
	}

	// m_masterDataMission の参照先(エリア名はクロニクルの枠に入っている)
	public enum MasterDataIndex
	{
		/// <summary>
		/// Equals Chronicle, which is 1, so area data is read from m_masterDataMission[1].
		/// </summary>
		MISSIONAREA = (int)QuestMode.Chronicle,
	}

	// ガシャで得たものの種類
	public enum ItemType
	{
		Msm,
		Pilot,
		DevelopParts,
	}

	// ガシャ種別(名前か数値の文字列で受け取る): 1回引き(GashaResultInfo)、10連(GashaResultTen)
	public enum GashaType
	{
		Single,
		Ten,
	}

	// 報酬・素材・所持アイテムの種類(common_type: ユニット10・キャラ11はGiftBox/GetEffectivenessData、パーツ4はCustomPartsList、回復アイテム2はTeamRepairと同じ値;
	// 資金31(MissionResult)と出撃アイテム1(SortieItemList)はここにない値)
	public enum GiftType
	{
		None = 0,
		/// <summary>
		/// An alias of None, so both names share the value 0.
		/// </summary>
		none = None,
		Parts = 4,
		MS = 10,
		Pilot = 11,
		BluePrint = 23,
		/// <summary>
		/// Values do not follow declaration order; for example Ticket is 3 while Parts is 4, so
		/// only the numbers carry meaning.
		/// </summary>
		Ticket = 3,
		HiddenItems = 32,
		RepairHP = 2,
		Continue = 34,
		CapacityUp = 35,
	}

	// 機体の戦闘タイプ(battle_type)
	public enum BattleType
	{
		/// <summary>
		/// Starts at 1, so MRange is 2, LRange 3 and XRange 4; 0 is not a member.
		/// </summary>
		SRange = 1,
		MRange,
		LRange,
		XRange,
	}

	// コンテナの種類
	public enum ContainerType
	{
		Bronze,
		Silver,
		Gold,
	}

	// 出撃アイテム(SortieItemId): SortieConfirmation's time-clear check names 15 and 16 (TimeAdd, TimeAddMini), so SpMax is 5
	// (item 1 is the repair kit QuickRepairCapsule counts)
	public enum SortieItemIdType
	{
		/// <summary>
		/// Later members count up from 5: TimeAdd is 15, TimeAddMini 16 and HpMax 21. Inserting a
		/// member mid-list shifts every value after it.
		/// </summary>
		SpMax = 5,
		SpHalf,
		SpUp,
		SpUpMini,
		AutoFullRepair,
		AutoRepair,
		ExpBoost,
		ExpBoostMini,
		CoinBoost,
		CoinBoostMini,
		TimeAdd,
		TimeAddMini,
		AtUp,
		AtUpMini,
		DfUp,
		DfUpMini,
		HpMax,
	}

	// ミッション結果
	public enum MissionResult
	{
		None,
		Success,
		Failure,
		TimeOver,
		Unknown,
	}

	// アイテム効果種別(item_effect_type)
	public enum ItemEffectType
	{
		NONE,
		REC_HP_EQUAL,
		BuildUpSuperRareRate,
		BuildUpRareRate,
		LevelLimitRate,
		HpRepairRate,
		HpRepairAdd,
		QeRepairRate,
		QeRepairAdd,
		SpGaugeValueRate,
		SpRepairUpRate,
		RespawnUnitHpRate,
		ExpPlusRate,
		FundPlusRate,
		NumPlus,
		TimeLimitPlusRate,
		TimeLimitPlusAdd,
		AttackUpRate,
		DefenseUpRate,
		ContinueRespawnHpSpRate,
	}

	// 地形適性(landform_type)
	public enum LandformType
	{
		NoWeak,
		GroundWeak,
		SpaceWeak,
	}

	// 特効の種類
	public enum EffectivenessType
	{
		Atk,
		Def,
		Drop,
		Point,
	}

	// 破壊部位
	public enum DestroyParts
	{
		/// <summary>
		/// Starts at 1, so Parts06 is 6 and 0 has no member.
		/// </summary>
		Parts01 = 1,
		Parts02,
		Parts03,
		Parts04,
		Parts05,
		Parts06,
	}

	// ミッション進捗(M_MISSION_STATUS_* と同じ値)
	public enum MissionSaveDataStatus
	{
		/// <summary>
		/// Declared out of numeric order: Cleared is 2 and OpenedWithNew is 3, both taken from the
		/// matching constants.
		/// </summary>
		Close = M_MISSION_STATUS_CLOSE,
		Opened = M_MISSION_STATUS_START,
		OpenedWithNew = M_MISSION_STATUS_NEW,
		Cleared = M_MISSION_STATUS_CLEAR,
	}

	// ホーム画面のアイコン(名前がファイル名になる)
	public enum OutGameHomeIconType
	{
		exchange,
	}

	public delegate void OnResponseAutoTeamSetting();

	// クエスト種別ごとのミッションマスター
	public class QuestBaseData
	{
		public s_mission_base_param[] m_mission_mst_list;
		public s_area_base_param[] m_area_mst_list;
		public s_story_base_param[] m_story_mst_list;
		public s_mission_multi_base_param[] m_mission_multi_base_list;

		public void SetResponseGetAllMissionMaster( get_all_mission_master_R response )
		{
			// Stores the response's arrays by reference and replaces all four lists; a list the
			// response leaves null becomes null here.
			m_mission_mst_list = response.mission_mst_list;
			m_area_mst_list = response.area_mst_list;
			m_story_mst_list = response.story_mst_list;
			m_mission_multi_base_list = response.mission_multi_base_list;
		}
	}

	// 編成メンバー
	public class MemberInfo
	{
		public bool m_enable;
		public int m_msmId;
		public int m_pirotId;
		/// <summary>
		/// The string "0" marks no unit, the same value user_ms_ids uses for an empty slot in
		/// CharaSkillRisingStatus.
		/// </summary>
		public string m_user_ms_Id = "0";
	}

	// キャラスキルによる上昇値(チームの枠ごと)
	public class SkillRisingStatus
	{
		public int m_effect_target;
		public int m_rising_Unit_Hp;
		public int m_rising_Unit_Atk;
		public int m_rising_Unit_Def;
		public int m_rising_S_Atk;
		public int m_rising_M_Atk;
		public int m_rising_L_Atk;
		public int m_rising_X_Atk;
	}

	// ミッション開始時の情報
	public class MissionStartInfo
	{
		public int limit_time;
		public s_ms_save_data[] ms_list;
		public s_pilot_save_data[] pilot_list;
		public s_mission_unit_data[] param_list;
		public List<UnitSelect.PilotStatus> m_pilotStatus = new List<UnitSelect.PilotStatus>();
		public mission_start_R m_mission_start_R;
		public mission_multiplay_start_R m_mission_multiplay_start_R;
	}

	// 補給隊(フレンドから借りた機体)
	public class RentalUnitInfo
	{
		public int m_teamNo;
		public int m_index;
		public bool m_isFriend;
		public s_user_public m_rentalUserInfo;
		public UnitSelect.UnitStatus m_unitStatus;
		public UnitSelect.PilotStatus m_pilotStatus;
	}

	// クエスト中の戦績
	public class SpecialMissionData
	{
		public short totalEnemyDown;
		public float enemyDownLastTime;
		public short playerDamageNum;
		public short totalTeamDown;
		public int partDestoryCount;
		public int[] partDestoryIds;
		public int totalTeamDamage;
		public int totalTeamDamageNum;
		public int totalEnemyDamage;
		public int totalEnemyDamageNum;
		public bool isTargetDestroyUseSp;
		public int totalTeamUseSpCount;
		public int getItemCount;
		public int spDestroyEnemyCount;
		public int totalTeamTypeDestroyEnemyCount;
		public int getContainerB;
		public int getContainerS;
		public int getContainerG;
		public List<int> destroyRareEnemyList;
		public byte burstFinish;
		/// <summary>
		/// Both arrays are sized TeamMax when the object is created, while destroyRareEnemyList and
		/// partDestoryIds start null.
		/// </summary>
		public short[] destoryEnemy = new short[ TeamMax ];
		public int[] targetDamege = new int[ TeamMax ];
	}

	// 共闘中に抜けたプレイヤー
	public class LeavingPlayerData
	{
		public int playerID;
		public string playerName;
		public string user_unit_Id;
		public string user_pilot_Id;
		public int battle_sec;
	}

	// サーバーに送るミッション結果
	public class MissionResultInfo
	{
		public class MultiPlay
		{
			public class Player
			{
				public int user_id;
				public string name;
				public int user_lv;
				public int unit_mst_id;
				public int chara_mst_id;
				public string user_unit_id;
				public string user_chara_id;
				public int damage;
				public int damege_num;
				public int good_num;
				public int stunned_num;
			}

			public string room_id;
			public byte user_type;
			public Player[] player;
			public byte hp_gauge_max;
			public byte break_hp_gauge_num;
			public int traffic;

			// 参加しているプレイヤーの数
			public int PlayersCount {
				get {
					// Counts entries that are not null and have a nonzero user_id, and a null
					// array gives 0. Example: entries with user_id 5, null and 0 count as 1.
					int count = 0;
					if ( player != null ) {
						foreach ( Player p in player ) {
							if ( p != null && p.user_id != 0 ) {
								count++;
							}
						}
					}
					return count;
				}
			}
		}

		public byte clear;
		public short time;
		public int decimaltime;
		public short time_left;
		public short break_num;
		public short break_time;
		public int damage;
		public int damage_num;
		public byte container_num;
		public int[] container_index;
		public byte destroy_num;
		public int[] destroy_ids;
		public int[] hp_list;
		public short ally_crushing_num;
		public short sp_skill_use_num;
		public short sp_skill_destroy_num;
		public int team_total_damage;
		public int team_total_damage_num;
		public int[] unit_damage;
		public int[] unit_damage_num;
		public int use_hp_potion_num;
		public short[] use_hp_potion_unit_array;
		public short destroy_rare_enemy_num;
		public int[] destroy_rare_enemy_ids;
		public byte burst_finish;
		public short[] destroy_enemy;
		public int[] target_damage;
		public MultiPlay multiplay_info;
	}

	// EXミッションの呼び出しパラメータ
	public class ExMissionParameter
	{
		public int m_userId;
		public int m_exMissionId;
		public int m_count;
	}

	// ガシャ結果
	public class GashaResultItem
	{
		public ItemType m_type;
		public int m_id;
		public int m_num;
	}

	public class GashaResult
	{
		public int m_gashaId;
		public GashaType m_gashaType;
		public int m_gashaDataNum;
		public GashaResultItem[] m_items;
		public bool m_nextFlag;
		public ItemType m_nextType;
		public int m_nextId;
		public int m_nextNum;
		public int m_addition_num;
		public GashaResultItem[] m_additionItems;
		public string m_url;
	}

	#endregion

	#region ユーザー

	public static int MyUserId
	{
		// These user properties read and write saveData.m_appData directly; a change stays in
		// memory until SaveApp writes the app settings.
		get { return saveData.m_appData.m_myUserId; }
		set { saveData.m_appData.m_myUserId = value; }
	}

	public static string MyUserAuthKey
	{
		get { return saveData.m_appData.m_myUserAuthKey; }
		set { saveData.m_appData.m_myUserAuthKey = value; }
	}

	public static string MyUserName
	{
		get { return saveData.m_appData.m_myUserName; }
		set { saveData.m_appData.m_myUserName = value; }
	}

	// プレイヤー情報(所持金・ハロコイン・レベルなど)
	public static s_player_info_data playerSaveData
	{
		get {
			// Returns null when no user data has been applied or player_data is empty; otherwise
			// it always returns the first entry.
			if ( m_userData == null || m_userData.player_data == null || m_userData.player_data.Length <= 0 ) {
				return null;
			}
			return m_userData.player_data[0];
		}
	}

	// サーバーから受け取ったセーブデータを反映し、端末にも残す
	public static void SetDownloadUserData( s_player_save_data data )
	{
		// The data is applied first, then the same object is written as JSON under SaveKey_Ud,
		// which Load reads back through ApplyUserData.
		ApplyUserData( data );
		_Save( SaveKey_Ud, JsonFx.Json.JsonWriter.Serialize( data ) );
	}

	private static void ApplyUserData( s_player_save_data data )
	{
		// A null input leaves m_userData and every previous list untouched.
		if ( data == null ) {
			return;
		}
		m_userData = data;
		// Each list is a new copy of its array, so later update and delete calls change only the
		// lists, not the arrays held in m_userData.
		m_msSaveDataList = ToList( data.ms_save_array );
		m_pilotSaveDataList = ToList( data.pilot_save_array );
		m_partSaveDataList = ToList( data.part_save_array );
		m_itemSaveDataList = ToList( data.item_save_array );
		m_blueprintSaveDataList = ToList( data.blueprint_save_array );
		m_buildupPartSaveDataList = ToList( data.buildup_part_save_array );
		m_custompartsSaveDataList = ToList( data.custom_parts_save_array );
		// Called last, after m_userData and all the lists have been replaced.
		RecoveryTeamBuffer();
	}

	private static List<T> ToList<T>( T[] array )
	{
		// A null array becomes an empty list, so the lists filled by ApplyUserData are never null.
		return array == null ? new List<T>() : new List<T>( array );
	}

	public static void RefreshUserData( EventDelegate.Callback onFinished )
	{
		GssSiteServer.LoadSaveData( onFinished );
	}

	public static void RefreshMissionData( EventDelegate.Callback onFinished )
	{
		// The force call comes first; ConnectLoadMissionState then starts with null as its second
		// argument.
		SetLoadMissionStateForce();
		ConnectLoadMissionState( onFinished, null );
	}

	// マスターに無いデータをログに出す(デバッグ用)
	public static void CheckUserDataError()
	{
		// Only logs: entries whose master id is missing from the dictionary are reported and kept.
		// Nothing runs unless both the list and the dictionary exist.
		if ( m_msSaveDataList != null && m_msBaseParamDict != null ) {
			foreach ( s_ms_save_data data in m_msSaveDataList ) {
				if ( !m_msBaseParamDict.ContainsKey( data.ms_mst_id ) ) {
					Debug.LogError( "マスタに存在しない機体データ user_ms_id=" + data.user_ms_id + " ms_mst_id=" + data.ms_mst_id );
				}
			}
		}
		if ( m_pilotSaveDataList != null && m_pilotBaseParamDict != null ) {
			foreach ( s_pilot_save_data data in m_pilotSaveDataList ) {
				if ( !m_pilotBaseParamDict.ContainsKey( data.pilot_mst_id ) ) {
					Debug.LogError( "マスタに存在しないパイロットデータ user_pilot_id=" + data.user_pilot_id + " pilot_mst_id=" + data.pilot_mst_id );
				}
			}
		}
	}

	// マスターに無い設計図のIDを並べて返す(無ければ空)
	public static string ExistMsBaseParamStr()
	{
		// Checks blueprint save data against the blueprint dictionary and joins the missing ids
		// with commas; for example, missing ids 5 and 9 give "5,9". The result is empty when
		// nothing is missing or either collection is null.
		string ret = string.Empty;
		if ( m_blueprintSaveDataList == null || m_blueprintBaseParamDict == null ) {
			return ret;
		}
		foreach ( s_blueprint_save_data data in m_blueprintSaveDataList ) {
			if ( !m_blueprintBaseParamDict.ContainsKey( data.blueprint_mst_id ) ) {
				ret += ( ret.Length > 0 ? "," : string.Empty ) + data.blueprint_mst_id;
			}
		}
		return ret;
	}

	#endregion

	#region セーブデータ更新

	public static void UpdataSaveDataMsm( s_ms_save_data data )
	{
		// Units and pilots are matched by their per-user id, but parts and blueprints by master
		// id, so only one entry per master id is kept for those. All of them go through Replace.
		Replace( ref m_msSaveDataList, data, x => x.user_ms_id == data.user_ms_id );
	}

	public static void UpdataSaveDataPilot( s_pilot_save_data data )
	{
		Replace( ref m_pilotSaveDataList, data, x => x.user_pilot_id == data.user_pilot_id );
	}

	public static void UpdataSaveDataPart( s_part_save_data data )
	{
		Replace( ref m_partSaveDataList, data, x => x.part_mst_id == data.part_mst_id );
	}

	public static void UpdataSaveDataPart( s_buildup_part_save_data data )
	{
		Replace( ref m_buildupPartSaveDataList, data, x => x.part_mst_id == data.part_mst_id );
	}

	public static void UpdataSaveDataDevps( s_blueprint_save_data data )
	{
		Replace( ref m_blueprintSaveDataList, data, x => x.blueprint_mst_id == data.blueprint_mst_id );
	}

	public static void UpdateSaveDataMission( s_mission_save_data data )
	{
		Replace( ref m_missionSaveDataList, data, x => x.mission_id == data.mission_id );
	}

	private static void Replace<T>( ref List<T> list, T data, Predicate<T> match )
	{
		// Works as an upsert: a null list is created, the first entry matching the predicate is
		// replaced, and with no match the data is appended. Any later duplicates are left as they
		// are.
		if ( list == null ) {
			list = new List<T>();
		}
		int index = list.FindIndex( match );
		if ( index < 0 ) {
			list.Add( data );
		} else {
			list[index] = data;
		}
	}

	public static void DeleteSaveDataMsm( string user_ms_id )
	{
		if ( m_msSaveDataList != null ) {
			// Removes every entry with that id; an unknown id or a null list does nothing.
			m_msSaveDataList.RemoveAll( x => x.user_ms_id == user_ms_id );
		}
	}

	public static void DeleteSaveDataPilot( string user_pilot_id )
	{
		if ( m_pilotSaveDataList != null ) {
			m_pilotSaveDataList.RemoveAll( x => x.user_pilot_id == user_pilot_id );
		}
	}

	// 所持数を num 減らす(0 になったら消す)
	public static void DeleteSaveDataPart( int part_mst_id, int num )
	{
		// The entry is looked up through GetSaveDataDevps, and a part that is not found does
		// nothing.
		s_part_save_data data = GetSaveDataDevps( part_mst_id );
		if ( data == null ) {
			return;
		}
		// The count is reduced in place and the entry is dropped at zero or below; for example,
		// holding 3 and removing 5 removes it instead of leaving -2.
		data.num -= num;
		if ( data.num <= 0 ) {
			m_partSaveDataList.Remove( data );
		}
	}

	public static void DeleteSaveDataBuildPart( int part_mst_id, int num )
	{
		s_buildup_part_save_data data = GetSaveDataBuildpt( part_mst_id );
		if ( data == null ) {
			return;
		}
		data.num -= num;
		if ( data.num <= 0 ) {
			m_buildupPartSaveDataList.Remove( data );
		}
	}

	public static void DeleteSaveDataItem( int item_mst_id, int num )
	{
		s_item_save_data data = GetSaveDataItem( item_mst_id );
		if ( data == null ) {
			return;
		}
		// num is a short, so the difference is cast back; holding 10 and removing 3 leaves 7.
		data.num = (short)( data.num - num );
		if ( data.num <= 0 ) {
			m_itemSaveDataList.Remove( data );
		}
	}

	#endregion

	#region 機体・パイロット

	// レベルブレイクの回数(レベル上限の伸びから求める)
	public static int GetLevelBreakNum( s_ms_base_param baseParam, s_ms_save_data saveData )
	{
		return GetLevelBreakNum( baseParam.level, saveData.level_cap );
	}

	public static int GetLevelBreakNum( s_pilot_base_param baseParam, s_pilot_save_data saveData )
	{
		return GetLevelBreakNum( baseParam.level, saveData.level_cap );
	}

	private static int GetLevelBreakNum( int[] level, int levelCap )
	{
		// 1回のブレイクで (最大レベル - 初期上限) / 4 ずつ上限が伸びる
		int step = (int)( ( level[1] - level[0] ) / 4f );
		// Example: level {50, 90} gives a step of 10, and a cap of 70 gives (70-50)/10 = 2 breaks.
		// A range under 4 levels gives a step of 0 and returns 0 without dividing.
		if ( step <= 0 ) {
			return 0;
		}
		// The result is clamped to 0..LevelBreakMax, so a cap below level[0] gives 0.
		return Mathf.Clamp( ( levelCap - level[0] ) / step, 0, LevelBreakMax );
	}

	// 指定パイロットのキャラスキルが、チームの各枠に与える上昇値(発動しなければ null): スキルマスターの上昇値を機体のいる枠に
	public static SkillRisingStatus[] CharaSkillRisingStatus( s_team_save_data teamData, string targetPilot )
	{
		// Returns null when the team or its unit id list is missing, or when CheckCharaSkill says
		// the pilot's skill does not trigger.
		if ( teamData == null || teamData.user_ms_ids == null || !CheckCharaSkill( teamData, targetPilot ) ) {
			return null;
		}
		// The first skill id in the pilot's master data selects the skill, and a key missing from
		// m_skillBaseParamDict throws.
		s_skill_base_param skill = m_skillBaseParamDict[ GetMasterDataPilot( targetPilot ).skill_id[0] ];
		// One entry per unit slot. Every slot gets the skill's effect_target, but a slot holding
		// "0" keeps zero rises; ids {"12","0","34"} fill slots 0 and 2 only.
		SkillRisingStatus[] ret = new SkillRisingStatus[ teamData.user_ms_ids.Length ];
		for ( int i = 0; i < ret.Length; i++ ) {
			ret[i] = new SkillRisingStatus();
			ret[i].m_effect_target = skill.effect_target;
			if ( teamData.user_ms_ids[i] == "0" ) {
				continue;
			}
			ret[i].m_rising_Unit_Hp = skill.rising_unit_hp;
			ret[i].m_rising_Unit_Atk = skill.rising_unit_atk;
			ret[i].m_rising_Unit_Def = skill.rising_unit_def;
			ret[i].m_rising_S_Atk = skill.rising_s_atk;
			ret[i].m_rising_M_Atk = skill.rising_m_atk;
			ret[i].m_rising_L_Atk = skill.rising_l_atk;
			ret[i].m_rising_X_Atk = skill.rising_x_atk;
		}
		return ret;
	}

	// インゲームでの機体の攻撃力(出撃時のパラメータ)
	public static float GetResourceAtkValue( ActionControllerScript actionController )
	{
		PhotonPlayerSet playerSet = actionController.GetPhotonSet as PhotonPlayerSet;
		// Returns 0 when the controller's set is null or of another type.
		return playerSet != null ? playerSet.m_atk : 0f;
	}

	#endregion

	#region デバッグ・バースト

	public static bool AutoQuestPlay
	{
		get { return m_autoQuestPlay; }
		set { m_autoQuestPlay = value; }
	}

	public static bool EnableFreeBurst
	{
		get { return m_enableFreeBurst; }
		set { m_enableFreeBurst = value; }
	}

	public static bool BurstUnlimiteeUse
	{
		get { return m_burstUnlimiteeUse; }
		set { m_burstUnlimiteeUse = value; }
	}

	// ストライカーズバースト(共闘のみ)が使えるか
	public static bool CheckEnableBurst()
	{
		// True in multiplay, or anywhere once the debug flag EnableFreeBurst is set.
		return CheckMultiPlay() || m_enableFreeBurst;
	}

	#endregion

	#region その他

	// 機体(is_ms)の補正値情報があるか
	public static bool IsExistEffectivenessData( int mst_id )
	{
		return IsExistEffectivenessData( mst_id, true );
	}

	public static void ConnectTutorialUpdate( EventDelegate.Callback callbackSuccess )
	{
		ConnectTutorialUpdate( callbackSuccess, null );
	}

	// The full (Haro) download with the mini-game: while the player has never played it (the title's
	// get_mini_game_score answers -1, or a new player), or when the debug start asks for it.
	public static bool CheckNeedHaroDownload()
	{
		return m_haroDownLoad || !m_haroNadeNadeGamePlay;
	}

	// ガシャ一覧に表示できるものがあるか
	public static bool GashaCheck()
	{
		// False for a null or empty gasha list.
		return m_gashaData != null && m_gashaData.Length > 0;
	}

	public static void setMyPageBannerInfo( s_mypage_bnr_data[] bannerInfo )
	{
		m_MypageBannerInfo = bannerInfo;
	}

	// 補給隊ミッションか
	public static bool SupplySquadMissionCheck( int missionId )
	{
		// False when the list has not been set.
		return m_supplySquadMissionIDList != null && m_supplySquadMissionIDList.Contains( missionId );
	}

	// 補給隊(ミデア)出現のお知らせ
	public static void MideaNotice( string missionName, EventDelegate.Callback okCB, EventDelegate.Callback cancelCB )
	{
		CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
		// The text goes through LanguageManager.getText before the mission name is formatted into
		// {0}.
		setting.SetMessage( string.Format( LanguageManager.getText( "補給部隊が出現しました！\n[FFFF00]「{0}」[FFFFFF]\nに向かいますか？" ), missionName ) );
		// Button labels, colours and callbacks are matched by array index: the first button calls
		// okCB and the second calls cancelCB.
		setting.SetButton( CommonMessageDialogScript.SelectButton.Two,
			new string[]{ "向かう", "閉じる" },
			new CommonMessageDialogScript.DialogSetting.ButtonColor[]{ CommonMessageDialogScript.DialogSetting.ButtonColor.Red, CommonMessageDialogScript.DialogSetting.ButtonColor.Blue },
			new EventDelegate.Callback[]{ okCB, cancelCB } );
		CommonMessageDialogScript.Ref.OpenDialog( setting );
	}

	public static void SoundSetting()
	{
		// Called by AppData.LoadOption; it only applies the volumes already held in memory.
		CriSoundManager.SetBgmVolume( saveData.m_appData.m_optionBgmVolume );
		CriSoundManager.SetSeVolume( saveData.m_appData.m_optionSeVolume );
	}

	#endregion

	#region 保存・読込

	public static void SaveMasterExMission()
	{
		// Each of these Save methods writes the current in-memory master array as JSON under its
		// own key, which Load reads back with _Load.
		_Save( SaveKey_MstExMission, JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataExMission ) );
	}

	public static void SaveMasterDefineValue()
	{
		_Save( SaveKey_DefineValue, JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataDefineValue ) );
	}

	public static void SaveMasterCustomPerts()
	{
		_Save( SaveKey_CustomPerts, JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataCustomParts ) );
	}

	public static void SaveMasterCPRank()
	{
		_Save( SaveKey_CPRank, JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataCustomRankParts ) );
	}

	private static void _Save( string key, string value )
	{
		// SetString alone keeps the value in memory; PlayerPrefs.Save writes it out at once.
		PlayerPrefs.SetString( key, value );
		PlayerPrefs.Save();
	}

	// 端末に保存したデータを読み込む(無いものは初期値のまま)
	public static void Load()
	{
		// Resets first, so master arrays missing from storage end as null and app fields keep
		// their defaults.
		saveData.Initialize();
		LoadApp();

		SaveData data = saveData;
		data.m_masterDataMsm = _Load<s_ms_base_param[]>( SaveKey_MstMsm );
		data.m_masterDataPilot = _Load<s_pilot_base_param[]>( SaveKey_MstPilot );
		data.m_masterDataDevps = _Load<s_part_base_param[]>( SaveKey_MstDevps );
		data.m_masterDataItem = _Load<s_item_base_param[]>( SaveKey_MstItem );
		data.m_masterDataBluept = _Load<s_blueprint_base_param[]>( SaveKey_MstBluept );
		data.m_masterDataSpSkill = _Load<s_sp_skill_base_param[]>( SaveKey_SpSkill );
		data.m_masterDataSkill = _Load<s_skill_base_param[]>( SaveKey_Skill );
		data.m_masterDataSense = _Load<s_sense_base_param[]>( SaveKey_Sense );
		data.m_masterDataMaterialType = _Load<s_material_type_base_param[]>( SaveKey_MaterialType );
		data.m_masterDataExpType = _Load<s_exp_type_base_param[]>( SaveKey_ExpType );
		data.m_masterDataLevel = _Load<s_level_base_param[]>( SaveKey_Level );
		data.m_masterDataRarity = _Load<s_rarity_base_param[]>( SaveKey_Rarity );
		data.m_masterDataExMission = _Load<s_mission_base_param[]>( SaveKey_MstExMission );
		data.m_masterDataDefineValue = _Load<s_define_value[]>( SaveKey_DefineValue );
		data.m_masterDataCustomParts = _Load<s_custom_parts_base_param[]>( SaveKey_CustomPerts );
		data.m_masterDataCustomRankParts = _Load<s_cp_rank_base_param[]>( SaveKey_CPRank );
		// Only a saved mission master replaces the empty slots Initialize made;
		// CreateMasterDataMissoin then pads a shorter saved array to MAXNUM.
		QuestBaseData[] mission = _Load<QuestBaseData[]>( SaveKey_MstMission );
		if ( mission != null ) {
			data.m_masterDataMission = mission;
		}
		data.CreateMasterDataMissoin();
		// Runs after every master array is in place and before user data is applied.
		SetALLBaseParamDictionary();

		// With no saved user data, _Load returns null and ApplyUserData does nothing, so lists
		// from an earlier state are not cleared here.
		ApplyUserData( _Load<s_player_save_data>( SaveKey_Ud ) );
	}

	private static T _Load<T>( string key ) where T : class
	{
		// A missing key and an empty string both return null without calling the JSON reader.
		string json = PlayerPrefs.GetString( key, string.Empty );
		if ( string.IsNullOrEmpty( json ) ) {
			return null;
		}
		return JsonFx.Json.JsonReader.Deserialize<T>( json );
	}

	// SaveApp の "名前=値,\n" を AppData に戻す
	private static void LoadApp()
	{
		// When nothing is saved, AppData keeps the defaults set by Initialize.
		string text = PlayerPrefs.GetString( SaveKey_App, string.Empty );
		if ( string.IsNullOrEmpty( text ) ) {
			return;
		}
		Type type = typeof( SaveData.AppData );
		foreach ( string line in text.Split( '\n' ) ) {
			int eq = line.IndexOf( '=' );
			// A line needs a name before '=' and a trailing comma; anything else, such as the
			// empty piece after the last newline, is skipped.
			if ( eq <= 0 || !line.EndsWith( "," ) ) {
				continue;
			}
			// Only public instance fields declared on AppData match, so a saved name for a removed
			// or renamed field is ignored.
			FieldInfo field = type.GetField( line.Substring( 0, eq ), BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly );
			if ( field == null ) {
				continue;
			}
			// Drops the '=' and the trailing comma: "m_tipsIndex=3," has '=' at 11 and length 14,
			// giving Substring(12, 1) = "3".
			string val = line.Substring( eq + 1, line.Length - eq - 2 );
			object obj;
			if ( field.FieldType.IsEnum ) {
				// Enums are read as integers; a non-numeric value makes int.Parse throw, which
				// stops the rest of the load.
				obj = Enum.ToObject( field.FieldType, int.Parse( val ) );
			} else if ( field.FieldType == typeof( string ) ) {
				obj = val;
			} else if ( string.IsNullOrEmpty( val ) ) {
				// Strings keep an empty value, but an empty value for any other type is skipped
				// and the default stays.
				continue;
			} else {
				// Invariant culture makes a value such as 0.5 parse the same whatever the device
				// locale; a value that cannot be converted throws.
				obj = Convert.ChangeType( val, field.FieldType, System.Globalization.CultureInfo.InvariantCulture );
			}
			field.SetValue( saveData.m_appData, obj );
		}
	}

	#endregion
}
