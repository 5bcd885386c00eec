/*
 * Keeps what the game stores on the device: an AppData of user, version, option, debug, sort and
 * payment-in-progress settings, plus master-data arrays. AppData's public fields are written by
 * StorageData.SaveApp and read back by name through reflection in StorageData.LoadApp, so each
 * field's name and type form its storage format. The master arrays start null and are filled by
 * StorageData.Load from saved JSON or by later downloads. Initialize resets everything and always
 * leaves the mission master with one QuestBaseData per QuestMode.
 */
using UnityEngine;
using System.Collections.Generic;
using GssSiteSystem.GameConnectProt;

// 端末に保存するデータ(アプリ設定とマスターデータ)
public class SaveData
{
	// アプリ設定(StorageData.SaveApp が public フィールドを "名前=値" で保存する)
	public class AppData
	{
		// ユーザー
		public int m_myUserId = 0;
		/// <summary>
		/// LoadApp matches saved entries to these public instance fields by exact name, so renaming
		/// a field drops its saved value and the field keeps the initializer shown here.
		/// </summary>
		public string m_myUserAuthKey = string.Empty;
		public string m_myUserName = string.Empty;
		public int m_tutorialFlag = 0;
		/// <summary>
		/// Eight comma-separated entries, all 0 at first; LoadApp restores it as plain text, so the
		/// number of entries read back is whatever was saved.
		/// </summary>
		public string m_hintReadFlag = "0,0,0,0,0,0,0,0";
		public int m_tipsIndex = 0;
		public float m_toralPlayTime = 0f;

		// バージョン
		public string m_appVersion = string.Empty;
		public string m_masterDataVersion = "000000";
		public string m_resourceURL = string.Empty;
		/// <summary>
		/// LoadApp parses enum fields as integers, so reordering the LangType members changes which
		/// language a saved value selects.
		/// </summary>
		public Localization.LangType m_language = Localization.LangType.JAPANESE;

		// 出撃
		public int m_battleTeamId = 0;
		public int m_sortieMissionId = 0;
		public int m_selectSortieItemId = 0;
		public int m_selectRepairItemId = 0;

		// オプション
		public float m_optionBgmVolume = 1f;
		public float m_optionSeVolume = 1f;
		public int m_optionQuestCacheLevel = 0;
		public bool m_optionEnablePushNotice = true;
		public bool m_optionDefaultSemiAuto = false;
		public bool m_optionEnableScreenOrientation = false;
		public string m_uiLayout = string.Empty;

		// デバッグ・動作設定
		public bool m_enableOnMemoryCsvb = true;
		public bool m_enableOnMemorySound = true;
		public bool m_enableOnMemoryAllAssetBundle = true;
		public bool m_enableMsmSelect = false;
		public bool m_enableJump = false;
		public bool m_enableDash = false;
		public bool m_enableAutoAttack = false;
		public bool m_enablePopItem = false;
		public int m_forceMapId = -1;

		// 並び順
		public string m_giftBoxSortStr = "ALL";		// the filter the gift box starts with
		public string m_developSelectSortStr = string.Empty;
		public string m_listSelectSortStr_MS = "ID順";		// the sort the lists start with
		public string m_listSelectSortStr_PI = "ID順";		// the sort the lists start with
		public string m_listSelectSortStr_PR = string.Empty;
		public string m_listSelectSortStr_BL = string.Empty;
		public string m_listSelectSortStr_BUPR = string.Empty;
		public string m_sellSelectSortStr_MS = "ID順";		// the sort the lists start with
		public string m_sellSelectSortStr_PI = "ID順";		// the sort the lists start with
		public string m_sellSelectSortStr_PR = string.Empty;
		public string m_sellSelectSortStr_BUPR = string.Empty;
		public string m_enhanceBSelectSortStr_MS = "ID順";		// the sort the lists start with
		public string m_enhanceBSelectSortStr_PI = "ID順";		// the sort the lists start with
		public string m_enhanceMSelectSortStr_MS = "ID順";		// the sort the lists start with
		public string m_enhanceMSelectSortStr_PI = "ID順";		// the sort the lists start with
		public string m_enhanceMSelectSortStr_PR = string.Empty;
		public string m_enhanceMSelectSortStr_BUPR = string.Empty;
		public string m_customizeBSelectSortStr_MS = "ID順";		// the sort the lists start with
		public string m_customizeBSelectSortStr_PI = "ID順";		// the sort the lists start with

		// MyCard決済中の情報
		public int m_CurTransMyCardShopID = -1;
		public string m_CurTransShopItemName = string.Empty;
		public string m_CurTransMyCardAuthCode = string.Empty;
		public string m_CurTransMyCardPayReturnCode = string.Empty;
		public string m_CurTransMyCardPayResultCode = string.Empty;

		// オプションを保存する
		public void SaveOption( EventDelegate.Callback onFinished )
		{
			// SaveApp writes every AppData field, not only the options, before the callback runs;
			// onFinished is called synchronously and may be null.
			StorageData.SaveApp();
			if ( onFinished != null ) {
				onFinished();
			}
		}

		// 保存されたオプションを反映する
		public void LoadOption( EventDelegate.Callback onFinished )
		{
			// Reads nothing from storage: it applies the BGM and SE volumes already in memory
			// through StorageData.SoundSetting, so the values must have been loaded first.
			StorageData.SoundSetting();
			if ( onFinished != null ) {
				onFinished();
			}
		}

		// UIの配置を初期状態に戻す
		public void InitializeUILayout()
		{
			// Only the in-memory value changes; it is written out the next time SaveApp runs, for
			// example through SaveOption.
			m_uiLayout = string.Empty;
		}
	}

	/// <summary>
	/// Initialize replaces this object, so code that kept the old AppData reference goes on reading
	/// the stale one.
	/// </summary>
	public AppData m_appData = new AppData();

	// マスターデータ
	public s_ms_base_param[] m_masterDataMsm;
	public s_pilot_base_param[] m_masterDataPilot;
	public s_part_base_param[] m_masterDataDevps;
	public s_item_base_param[] m_masterDataItem;
	public s_blueprint_base_param[] m_masterDataBluept;
	public s_custom_parts_base_param[] m_masterDataCustomParts;
	public s_cp_rank_base_param[] m_masterDataCustomRankParts;
	public s_sp_skill_base_param[] m_masterDataSpSkill;
	public s_skill_base_param[] m_masterDataSkill;
	public s_sense_base_param[] m_masterDataSense;
	public s_material_type_base_param[] m_masterDataMaterialType;
	public s_exp_type_base_param[] m_masterDataExpType;
	public s_level_base_param[] m_masterDataLevel;
	public s_rarity_base_param[] m_masterDataRarity;
	public s_define_value[] m_masterDataDefineValue;
	public s_mission_base_param[] m_masterDataExMission;
	// クエスト種別(StorageData.QuestMode)ごとのミッションマスター
	public StorageData.QuestBaseData[] m_masterDataMission;

	public SaveData()
	{
		// Initialize builds a fresh AppData, so the instance from the field initializer is
		// discarded.
		Initialize();
	}

	public void Initialize()
	{
		m_appData = new AppData();
		// All master arrays go back to null; callers must expect null until StorageData.Load or a
		// download fills them.
		m_masterDataMsm = null;
		m_masterDataPilot = null;
		m_masterDataDevps = null;
		m_masterDataItem = null;
		m_masterDataBluept = null;
		m_masterDataCustomParts = null;
		m_masterDataCustomRankParts = null;
		m_masterDataSpSkill = null;
		m_masterDataSkill = null;
		m_masterDataSense = null;
		m_masterDataMaterialType = null;
		m_masterDataExpType = null;
		m_masterDataLevel = null;
		m_masterDataRarity = null;
		m_masterDataDefineValue = null;
		m_masterDataExMission = null;
		m_masterDataMission = null;
		// Runs after the null reset, so the mission master is never left null: it ends as MAXNUM
		// empty QuestBaseData slots.
		CreateMasterDataMissoin();
	}

	// クエスト種別ごとの枠を揃える(空きの枠は空データで埋める)
	public void CreateMasterDataMissoin()
	{
		// Grows the array only when it is missing or shorter than MAXNUM; a longer saved array is
		// kept as it is. Example: a saved length of 2 becomes 3, with slots 0 and 1 copied and
		// slot 2 filled by the loop below.
		if ( m_masterDataMission == null || m_masterDataMission.Length < (int)StorageData.QuestMode.MAXNUM ) {
			StorageData.QuestBaseData[] old = m_masterDataMission;
			m_masterDataMission = new StorageData.QuestBaseData[ (int)StorageData.QuestMode.MAXNUM ];
			if ( old != null ) {
				old.CopyTo( m_masterDataMission, 0 );
			}
		}
		// Fills any null slot, including ones copied from an older array, so every index from 0 to
		// MAXNUM-1 can be read without a null check.
		for ( int i = 0; i < m_masterDataMission.Length; i++ ) {
			if ( m_masterDataMission[i] == null ) {
				m_masterDataMission[i] = new StorageData.QuestBaseData();
			}
		}
	}
}
