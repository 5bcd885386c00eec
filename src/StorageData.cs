/*
 * Holds the game's shared static state: player save lists, master parameter tables keyed by ID,
 * mission, battle, gacha and debug settings, and the saved-data container. Quest kind is read from
 * the leading digits of a mission ID. Asset and banner names are built from IDs with fixed
 * prefixes and zero-padded digits, and banner names get a language suffix taken from the saved app
 * data. Two ordered lists of sort keys drive the comparators used to sort unit and pilot lists.
 * Save writes the app data first and stops if the user identity is missing; only then does it
 * serialize each master data set to JSON and store it in PlayerPrefs under fixed keys, which
 * RemoveSaveData deletes again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Security.Cryptography;

using GssSiteSystem.GameConnectProt;
using Sydevel;

public partial class StorageData
{
	/// <summary>
	/// PlayerPrefs keys for each saved section. RemoveSaveData deletes every one of these keys, so
	/// a key added here should also be added to that delete list.
	/// </summary>
	private const string SaveKey_App		= "A23098rm99c23m032";	//アプリ
	private const string SaveKey_MstMsm		= "MMq029ue1zx9dj9cg8";	//ムスメマスタ
	private const string SaveKey_MstPilot	= "MPyum1209n3nwlkwa";
	private const string SaveKey_MstDevps	= "MDvn2u0v3v0umjrokp";	//専用機マスタ
	private const string SaveKey_MstItem	= "MIpmvnc0aj34asdok12";	//ギフト
	private const string SaveKey_MstBluept	= "MBdlj12xo1ulsa0egho";	//レシピマスタ
	private const string SaveKey_SpSkill	= "angi891aioGgn128juq";				//スペシャルスキルマスタ
	private const string SaveKey_Skill	= "Sgmkj3tgmkdl58trswa";				//スキルマスタ
	private const string SaveKey_Sense	= "Skiyumhl290dlfsl83r";				//感応マスタ
	private const string SaveKey_MaterialType	= "agjlk64opramlaweihv";			//素材種別マスタ
	private const string SaveKey_ExpType	= "vmw15zcqwozxcv73pfl";				//潜在能力孔マスタ
	private const string SaveKey_Level	= "gnjrkndkbg29zncvm46";					//最大レベルマスタ
	private const string SaveKey_Rarity	= "fsahyilmc29e375wnkl";					//レアリティマスタ
	private const string SaveKey_MstMission	= "MNlcwqi034kd81utn9";				//ミッションマスタ
	private const string SaveKey_MstExMission	= "ME4tyj39d89dgcw8iae";		//エクストラミッションマスタ
	private const string SaveKey_Ud		= "U32op8yn8123cr83nr";		//ユーザー情報
	private const string SaveKey_DefineValue	= "Gropgka234290Tgfsd1";	//共通定義値マスタ
	private const string SaveKey_CustomPerts	= "FIU2AG0SAJB1HIUD6HAS";	//カスタムパーツマスタ
	private const string SaveKey_CPRank	= "bfgsh0iuDH3Fiah1s1ds";				//カスタムパーツランクマスタ

	// パーティ数の最大値
	public const int TeamMax = 3;
	// パーティに組めるサポートメンバーの最大値
	public const int TeamSupportMax = 6;
	// クライアントデータに格納できるパーティの最大数
	private const int SaveTeamCountMax = 3;
	// パーティに組める機体の最大数
	private const int MsmCountMaxInTeam = 3;
	// パーティに組めるパイロットの最大数
	private const int PilotCountMaxInTeam = 3;
	//パーティに保存できるサポート機体の最大数
	private const int SupportMsmCountMaxInTeam = 12;
	//パーティに保存できるサポートパイロットの最大数
	private const int SupportPilotCountMaxInTeam = 12;
	// 一般兵パイロットのMSTID
	public const int GenericPilotMSTID = 100000;
	// 一般兵パイロット名
	public const string GenericPilotName = "一般兵";
	// 強化素材のID
	public const int enhanceMaterialID = 100000;
	// 所持GOLDの最大値
	public const int m_goldLimit = 999999999;
	// 所持ハロコインの最大値
	public const int m_haroCoinLimit = 999999999;
	// サポートパーティに機体を設定した際のエフェクティブネス表示の係数
	public const int m_supportCoefficient = 15;
	// レベルブレイクの最大回数
	public const int LevelBreakMax = 4;

	// 現在時刻
	private static DateTime m_nowTime;
	// プレイヤーの機体情報リスト
	public static List<s_ms_save_data> m_msSaveDataList;
	// プレイヤーのパイロット情報リスト
	public static List<s_pilot_save_data> m_pilotSaveDataList;
	// プレイヤーの装備情報リスト
	public static List<s_part_save_data> m_partSaveDataList;
	// プレイヤーのギフト情報リスト
	public static List<s_item_save_data> m_itemSaveDataList;
	// プレイヤーのレシピ情報リスト
	public static List<s_blueprint_save_data> m_blueprintSaveDataList;
	// プレイヤーの進捗状態情報リスト
	public static List<s_mission_save_data> m_missionSaveDataList;
	// プレイヤーの強化ムスメ情報リスト
	public static List<s_buildup_part_save_data> m_buildupPartSaveDataList;
	// プレイヤーのカスタムパーツ情報リスト
	public static List<s_custom_parts_save_data> m_custompartsSaveDataList;
	// プレイヤーの降臨戦情報リスト
	public static List<s_chronicle_challenge_data> m_chronicleChallengeSaveDataList;
	// 補給隊情報リスト
	public static List<int> m_supplySquadMissionIDList = null;

	/// <summary>
	/// Starts as null and nothing here fills it, so readers must check for null first.
	/// </summary>
	public static s_mypage_bnr_data[] m_MypageBannerInfo = null;

	/// <summary>
	/// Master parameter tables keyed by master ID; only m_defineValueBaseParamDict uses string
	/// keys. GetBlueptThumbnailName reads with the indexer, which throws KeyNotFoundException on an
	/// unknown ID, while GetPilotThumbnailName and GetReleaseSrcID check ContainsKey first.
	/// </summary>
	public static Dictionary<int, s_ms_base_param> m_msBaseParamDict;
	public static Dictionary<int, s_pilot_base_param> m_pilotBaseParamDict;
	public static Dictionary<int, s_part_base_param> m_partBaseParamDict;
	public static Dictionary<int, s_item_base_param> m_itemBaseParamDict;
	public static Dictionary<int, s_blueprint_base_param> m_blueprintBaseParamDict;
	public static Dictionary<int, s_custom_parts_base_param> m_customPartsBaseParamDict;
	public static Dictionary<int, s_sp_skill_base_param> m_spSkillBaseParamDict;
	public static Dictionary<int, s_skill_base_param> m_skillBaseParamDict;
	public static Dictionary<int, s_sense_base_param> m_senseBaseParamDict;
	public static Dictionary<int, s_material_type_base_param> m_materialTypeBaseParamDict;
	public static Dictionary<int, s_exp_type_base_param> m_expTypeBaseParamDict;
	public static Dictionary<int, s_level_base_param> m_levelBaseParamDict;
	public static Dictionary<int, s_rarity_base_param> m_rarityBaseParamDict;
	public static Dictionary<string, s_define_value> m_defineValueBaseParamDict;
	public static Dictionary<int, s_mission_base_param> m_missionBaseParamDict;

	// フィールド情報配列(006_000_010 フィールド情報取得 に使用)
	private static MemberInfo[] m_membersInfo;

	/** オンラインメンバー情報配列 */
	// HPの回復する時間
	static float m_timer = 61f;
	// HPの回復値
	static float m_MaxHpRecoverTime = 60f;
	// オンラインメンバーのプレイヤーID
	public static int[] m_onlinememberIndex;

	// (-------005_027_100_000_010(オート編成決定要求 002_024_000:編成展開API)-------)
	private static OnResponseAutoTeamSetting m_onResponseAutoTeamSetting;

	/** ミッション選択情報 */
	public static s_mission_base_param m_missionBase;
	public static s_mission_save_data m_missionSave;
	public static MissionStartInfo m_missionStartInfo;
	
	/** 補給隊情報 */
	public static RentalUnitInfo m_rentalUnitInfo;
	
	/** 共闘戦情報 */
	public static SpecialMissionData m_specialMissionData = null;
	public static List<LeavingPlayerData> m_leavingPlayerList = null;
	public static int m_bossHPMAX = 0;
	public static int m_bossHPCurrent = 0;
	
	/** ミッションリザルト情報 */
	public static MissionResult m_missionResult = MissionResult.None;
	public static MissionResultInfo m_missionResultInfo;
	public static MissionResultInfo.MultiPlay m_multiPlayInfo = null;

	/** エフェクティブネス */
	private static s_ms_save_data s_friendUnitSaveData = null;
	public static get_effectiveness_data_R m_effectivenessData;


	/** 降臨情報 **/
	public static int m_currentMissionSelectionChronicleId = 0;


	public static ExMissionParameter m_exMissionParam = null;
	
	/** ガチャ情報 */
	public static GashaResult m_gashaResult = null;
	
	/** オートクエスト */
	private static bool m_autoQuestPlay = false;

	public static string m_resourceVersion = "000000";
	public static string m_photonNetworkServerURL = string.Empty;
	public static int m_forceDebugUserId = 0;
	public static string m_forceDebugUserAuthKey = string.Empty;
	public static bool m_needInputInvite = false;
	public static int m_myPageCounter = 0;
	public static int m_loginBonus = 0;
	public static int m_spLoginBonus = 0;
	public static SceneNo m_beforeSceneNo = SceneNo.MyPage;
	public static bool m_titleAgain = false;
	public static bool m_invitationIncomp = true;
	public static bool m_registeredUsers = false;
	public static bool m_haroNadeNadeGamePlay = false;
	public static bool m_nouseDBTeam = false;
	public static int m_battleCount = 0;
	public static bool m_haroDownLoad = false;
	public static bool m_pauseMenuOff = false;
	public static bool m_missionZeroClear = false;
	public static bool m_photonCloudMode = false;
	public static bool m_billingErrorMode = false;
	public static bool m_enableFreeBurst = false;
	public static bool m_burstUnlimiteeUse = false;
	public static int[] m_releaseMissionIds = null;
	public static int m_enablePlayersNoDamage = -1;
	public static int m_enableEnemysNoDamage = -1;
	public static bool m_enableMovePatners = true;
	public static bool m_enableAttackPatners = true;
	public static bool m_enableAttackPlayers = true;
	public static bool m_enableMoveEnemys = true;
	public static bool m_enableAttackEnemys = true;
	public static bool m_dispAttackButton = false;
	public static bool m_dispPlayButton = true;
	public static bool m_keepAiming = true;
	public static bool m_cameraCentering = true;
	public static bool m_isPadFixed = false;
	public static s_player_save_data m_userData = null;
	public static int m_battleTeamLeaderID = 0;
	public static string m_userBirthDate = string.Empty;
	public static bool m_achievementTipsEnable = false;
	public static get_achievement_tips_R m_achievementTipsData = null;
	public static s_badge_data[] m_badgeData = null;
	public static s_gasha_data[] m_gashaData = null;
	/// <summary>
	/// Zero ticks is the smallest DateTime, so any real timestamp compares later than this initial
	/// value.
	/// </summary>
	public static DateTime m_nextConnectQuestState = new DateTime(0L);

	// HPの回復タイマーの取得・設定
	public static float HpRecoverTimer {
		// Reads and writes m_timer directly with no clamping. The timer starts at 61 while
		// m_MaxHpRecoverTime is 60.
		get {
			return m_timer;
		}
		set {
			m_timer = value;
		}
	}

	/// <summary>
	/// missionIdからクエスト種別を取得
	/// </summary>
	/// <param name="missionId"></param>
	/// <returns></returns>
	public static StorageData.QuestMode GetQuestMode( int missionId )
	{
		// An ID of 0 logs an error and falls back to Area instead of computing a mode from the
		// digits.
		if ( missionId == 0 ) {
			Debug.LogError( "不正なmissionIdです(" + missionId + ")" );
			return StorageData.QuestMode.Area;
		}
		
		// Integer division keeps only the digits from the ten-millions place up, then subtracts
		// one. For example, 20010101 / 10000000 = 2, and 2 - 1 gives the enum member whose value
		// is 1. IDs below 10000000 give -1. A C# enum cast never checks its range, so a result
		// with no named member is still returned.
		return ( StorageData.QuestMode )( missionId / 10000000 - 1 );
	}

	/// <summary>
	/// 指定のmissionIdがエリアクエストか判定
	/// </summary>
	/// <param name="missionId"></param>
	/// <returns></returns>
	public static bool IsAreaQuestMode( int missionId )
	{
		// Inherits GetQuestMode's zero-ID fallback, so an ID of 0 logs an error and counts as an
		// area quest.
		StorageData.QuestMode mode = GetQuestMode( missionId );

		return mode == StorageData.QuestMode.Area;
	}

	/// <summary>
	/// 指定のIDが降臨クエストか判定
	/// </summary>
	/// <param name="missionId"></param>
	/// <returns></returns>
	public static bool IsChronicleQuestMode( int missionId )
	{
		StorageData.QuestMode mode = GetQuestMode( missionId );
		
		return mode == StorageData.QuestMode.Chronicle;
	}

	/// <summary>
	/// 指定のIDがイベントクエストか判定
	/// </summary>
	/// <param name="missionId"></param>
	/// <returns></returns>
	public static bool IsEventQuestMode( int missionId )
	{
		StorageData.QuestMode mode = GetQuestMode( missionId );
		
		return mode == StorageData.QuestMode.Event;
	}

	public static string GetMsmName( int msmId )
	{
		// D6 pads to at least six digits without truncating: 123 becomes "MSM000123", and 1234567
		// becomes "MSM1234567".
		return string.Format( "MSM{0:D6}", msmId );
	}

	public static string GetMsmThumbnailName( int msmId )
	{
		return string.Format( "S_MSM{0:D6}", msmId );
	}

	public static string GetBlueptThumbnailName( int blueprintSaveDataListIndex ) {
		// Indexes the list directly, so an index outside the list throws
		// ArgumentOutOfRangeException.
		s_blueprint_save_data save_data = m_blueprintSaveDataList[blueprintSaveDataListIndex];
		return GetBlueptThumbnailName(save_data);
	}

	public static string GetBlueptThumbnailName( s_blueprint_save_data saveData )
	{
		// Throws KeyNotFoundException if the save entry's blueprint_mst_id is absent from
		// m_blueprintBaseParamDict.
		s_blueprint_base_param base_params = m_blueprintBaseParamDict[ saveData.blueprint_mst_id ];
		// The name uses the master record's own ID field, not the ID copied from the save entry.
		int blueprintSaveDataList_MstId = base_params.blueprint_mst_id;
		return GetBlueptThumbnailName(blueprintSaveDataList_MstId, saveData.develop_flag);
	}

	public static string GetBlueptThumbnailName_MSTID( int blueprintSaveDataList_MSTID)
	{
		s_blueprint_save_data saveData = GetSaveDataBluept(blueprintSaveDataList_MSTID);
		// With no save entry for this ID, the develop flag is treated as 0, so the name gets the
		// "_M" suffix.
		if(saveData == null)
		{
			return GetBlueptThumbnailName(blueprintSaveDataList_MSTID, 0);
		}

		return GetBlueptThumbnailName(blueprintSaveDataList_MSTID, saveData.develop_flag);
 	}

	public static string GetBlueptThumbnailName( int msmId, int developFlag )
	{
		// A flag of 0 gives "S_BL000042_M" for ID 42. Any other value, including negative ones,
		// gives "S_BL000042".
		if ( developFlag == 0 ) {
			return string.Format ("S_BL{0:D6}_M", msmId);
		}
		else {
			return string.Format ("S_BL{0:D6}", msmId);
		}
	}

	public static string GetMsmIngameIconName( int msmId )
	{
		// The ID is converted through CsvbManager before formatting, so the icon number can differ
		// from the msmId passed in.
		msmId = CsvbManager.MsmIdConvertbyPrefabName2(msmId);
		return string.Format( "B_MSM{0:D6}", msmId );
	}

	public static string GetMsmPictureName( int msmId )
	{
		return string.Format( "L_MSM{0:D6}", msmId );
	}

	public static string GetPilotName( int pilotId )
	{
		return string.Format( "CH{0:D6}", pilotId );
	}

	public static string GetPilotThumbnailName ( int pilotId, s_pilot_save_data save_data = null)
	{
		string name = string.Format( "S_CH{0:D6}", pilotId );

		//CVのアリ、無で分ける
		PilotParameter param = CsvbManager.GetPilotParameter(pilotId);
		// "_SPK" is appended only when the pilot's parameter exists, its m_playerVoice is nonzero,
		// and either m_voiceLimitLevel is 0 or the level break count has reached it. For example,
		// with a limit of 2, a break count of 1 gives "S_CH000010" and a count of 2 gives
		// "S_CH000010_SPK".
		if(param != null && param.m_playerVoice != 0)
		{
			// Without save_data the count stays 0, so only pilots whose limit is 0 get the suffix.
			int levelCnt = 0;
			if(save_data != null)
			{
				// The ContainsKey guard leaves the count at 0 for an unknown master ID instead of
				// throwing.
				if(m_pilotBaseParamDict.ContainsKey( save_data.pilot_mst_id )) {
					s_pilot_base_param pilotParam = m_pilotBaseParamDict[ save_data.pilot_mst_id ];
					if(pilotParam != null)
					{
						levelCnt = GetLevelBreakNum(pilotParam, save_data);
					}
				}
			}

			if(param.m_voiceLimitLevel == 0 || levelCnt >= param.m_voiceLimitLevel)
			{
				name += "_SPK";
			}
		}

		return name;
	}

	public static string GetPilotPictureName( int pilotId )
	{
		return string.Format( "L_CH{0:D6}", pilotId );
	}

	public static string GetDevpsName( int devpsId )
	{
		return string.Format( "PH{0:D6}", devpsId );
	}

	public static string GetDevpsThumbnailName( int devpsId )
	{
		return string.Format( "S_PH{0:D6}", devpsId );
	}

	public static string GetItemName( int itemId )
	{
		return string.Format( "IT{0:D6}", itemId );
	}

	public static string GetItemThumbnailName( int itemId )
	{
		return string.Format( "S_IT{0:D6}", itemId );
	}
	
	
	public static string GetGiftName( int giftId )
	{
		return string.Format( "GI{0:D6}", giftId );
	}
	
	public static string GetGiftThumbnailName( int giftId )
	{
		return string.Format( "S_GI{0:D6}", giftId );
	}

	public static string GetSPTextName(int spId)
	{
		// Four-digit padding: 7 becomes "ID_0007".
		return string.Format("ID_{0:D4}", spId );
	}

	public static string GetSPTextGLOWName(int spId)
	{
		return string.Format("ID_{0:D4}_glow", spId );
	}

	public static string GetChronicleCharaName(int charaId, int faceId)
	{
		// Character 12 with face 3 gives "L_EV000012_03".
		return string.Format("L_EV{0:D6}_{1:D2}", charaId, faceId );
	}

	public static string GetChronicleBGName(int missionId, int serialNum)
	{
		// Eight-digit padding fits a full mission ID: 20010101 with serial 1 gives
		// "BG20010101_01".
		return string.Format("BG{0:D8}_{1:D2}", missionId, serialNum );
	}

	public static string GetURLBannerName (int bannerID)
	{
		// Every banner name passes through LocalizeBannerFileName, so its final form depends on
		// the saved language.
		return LocalizeBannerFileName(string.Format ("URL{0:D6}", bannerID));
	}
	public static string GetWebviewBannerName (int bannerID)
	{
		return LocalizeBannerFileName(string.Format("webview{0:D6}", bannerID));
	}


	public static string GetShopBannerName (int bannerID)
	{
		return LocalizeBannerFileName(string.Format("shop{0:D6}", bannerID));
	}


	public static string GetHaroCoinBannerName(int bannerID)
	{
		return LocalizeBannerFileName(string.Format("harocoin{0:D6}", bannerID));
	}

	public static string LocalizeBannerFileName (string bannerFileName)
	{
		// Drops everything from the first dot onward, so "URL000005.png" becomes "URL000005". The
		// added suffixes contain a dot themselves, so a name localized twice loses its first
		// suffix before a new one is added.
		int extIndex = bannerFileName.IndexOf (".");
		if (extIndex >= 0) {
			bannerFileName = bannerFileName.Substring (0, extIndex);
		}

		// Reads the language from saveData.m_appData at call time. JAPANESE keeps the bare name,
		// TAIWAN adds "._zhtw", HONGKONG adds "._zhhk", and ENGLISH or any other value adds
		// "._en". For example, shop banner 3 in English becomes "shop000003._en".
		Localization.LangType type = StorageData.saveData.m_appData.m_language;
		switch (type) {
		case Localization.LangType.JAPANESE:
			break;
		case Localization.LangType.TAIWAN:
			bannerFileName += "._zhtw";
			break;
		case Localization.LangType.HONGKONG:
			bannerFileName += "._zhhk";
			break;
		case Localization.LangType.ENGLISH:
		default:
			bannerFileName += "._en";
			break;
		}

		return bannerFileName;
	}



	public static string GetQuestBannerName (int bannerID)
	{
		return LocalizeBannerFileName(string.Format ("quest{0:D6}", bannerID));
	}

	public static string GetSpecialMissionBannerName (int bannerID)
	{
		return LocalizeBannerFileName(string.Format ("mission{0:D6}", bannerID));
	}

	public static string GetOutGameHomeIconName (OutGameHomeIconType iconType)
	{
		// Uses the enum member's name, so a value with no named member formats as its number, for
		// example "home_7".
		return LocalizeBannerFileName (string.Format ("home_{0}", iconType.ToString ()));
	}


	/**
	 * 指定のミッションIDから再出撃用のリリースソースとなるミッションIDを取得
	 * @param missionId - 現在のミッションID
	 * @return 再出撃用のリリースソースとなるミッションID */
	public static int GetReleaseSrcID( int missionId ) {
		// Returns the fixed ID 20010101 when the mission is not in m_missionBaseParamDict.
		// Otherwise it returns the master record's release_mission_id.
		int masterMissionKey = 20010101;
		if( StorageData.m_missionBaseParamDict.ContainsKey( missionId ) ) {
			masterMissionKey = StorageData.m_missionBaseParamDict[ missionId ].release_mission_id;
		}
		return masterMissionKey;
	}


	public static string GetCPThumbnailName( int mstId )
	{
		return string.Format( "S_CP{0:D6}", mstId );
	}

	// インゲームのソート対象名前
	private static List<string> m_unitSortNameList = new List<string>();
	private static List<string> m_pilotSortNameList = new List<string>();
	public static List<string> UnitSortNameList {
		get {
			return m_unitSortNameList;
		}
		set {			
			m_unitSortNameList = value;
		}
	}

	public static List<string> PilotSortNameList {
		get {
			return m_pilotSortNameList;
		}
		set {			
			m_pilotSortNameList = value;
		}
	}

	/** ソート対象名を登録 */
	public static void addUnitSortName( string sortName ) {
		// Null or empty names are ignored and leave the list unchanged.
		if( string.IsNullOrEmpty(sortName) ) return;
		
		// 特殊処理：IDソートは常に入れて置く
		if( UnitSortNameList.Contains( "ID順" ) ) {
			UnitSortNameList.Remove("ID順");
		}
		UnitSortNameList.Add("ID順");

		// 追加する順序で処理
		if(UnitSortNameList.Contains(sortName)) {
			UnitSortNameList.Remove(sortName);
		}
		UnitSortNameList.Add(sortName);

	}

	public static void addPilotSortName( string sortName ) {
		if( string.IsNullOrEmpty(sortName) ) return;

		// 特殊処理：IDソートは常に入れて置く
		if( PilotSortNameList.Contains( "ID順" ) ) {
			PilotSortNameList.Remove("ID順");
		}
		PilotSortNameList.Add("ID順");
		
		// 追加する順序で処理
		if(PilotSortNameList.Contains(sortName)) {
			PilotSortNameList.Remove(sortName);
		}
		PilotSortNameList.Add(sortName);
	}

	// ムスメソートを実行
	public static void unitSort(List<UnitSelect.UnitStatus> unitSt) {
		// List.Sort is not stable, so units that compare equal may come out in any order.
		unitSt.Sort( UnitSort );
	}

	public static void pilotSort(List<UnitSelect.PilotStatus> pilotSt) {
		pilotSt.Sort( PilotSort );
	}

	/** ムスメソート */
	private static int UnitSort( UnitSelect.UnitStatus a, UnitSelect.UnitStatus b ) {
		
		// Walks from the end so the most recently added key decides first. Earlier keys are
		// consulted only on a tie.
		for(int i = m_unitSortNameList.Count - 1; i >= 0;i--) {
			
			string sortName = m_unitSortNameList[i];
			int result = 0;
			switch( sortName ) {
			// Acquisition date, ID and attack type sort ascending (a minus b). Rarity, level,
			// cost, HP, attack and defense sort descending (b minus a). A name matching no case
			// leaves the result at 0 and is passed over.
			case "獲得順":result = a.m_getDateTime.CompareTo(b.m_getDateTime);break;
			case "ID順":result = a.m_baseParam.ms_mst_id - b.m_baseParam.ms_mst_id;break;
			case "レアリティ順":result = b.m_baseParam.rarity - a.m_baseParam.rarity;break;
			case "レベル順":result = b.m_saveData.level - a.m_saveData.level;break;
			case "コスト順":result = b.m_baseParam.cost - a.m_baseParam.cost;break;
			case "攻撃タイプ順":result = a.m_baseParam.battle_type - b.m_baseParam.battle_type;break;
			case "HP順":result = b.m_hp - a.m_hp;break;
			case "攻撃力順":result = b.m_atk - a.m_atk;break;
			case "防御力順":result = b.m_def - a.m_def;break;
			}
			
			// With a single key, its result is returned even when it is 0, which is what falling
			// through would give anyway. An empty list or an all-keys tie returns 0.
			if( result != 0 || m_unitSortNameList.Count == 1 ) return result;
		}
		
		return 0;
	}

	/** パイロットソート */
	private static int PilotSort( UnitSelect.PilotStatus a, UnitSelect.PilotStatus b ) {
		
		// Same priority walk as UnitSort, over the pilot key list.
		for(int i = m_pilotSortNameList.Count - 1; i >= 0;i--) {
			
			string sortName = m_pilotSortNameList[i];
			int result = 0;
			switch( sortName ) {
			case "獲得順":result = a.m_getDateTime.CompareTo(b.m_getDateTime);break;
			case "ID順":result = a.m_baseParam.pilot_mst_id - b.m_baseParam.pilot_mst_id;break;
			case "レアリティ順":result = b.m_baseParam.rarity - a.m_baseParam.rarity;break;
			case "レベル順":result = b.m_saveData.level - a.m_saveData.level;break;
			case "コスト順":result = b.m_baseParam.cost - a.m_baseParam.cost;break;
			// Personality sorts ascending like ID. The four attack corrections sort descending
			// like level and cost.
			case "性格順":result = a.m_baseParam.personality - b.m_baseParam.personality;break;
			case "近距離攻撃補正順":result = b.m_atkS - a.m_atkS;break;
			case "中距離攻撃補正順":result = b.m_atkM - a.m_atkM;break;
			case "遠距離攻撃補正順":result = b.m_atkL - a.m_atkL;break;
			case "特殊攻撃補正順":result = b.m_atkX - a.m_atkX;break;
			}
			
			if( result != 0 || m_pilotSortNameList.Count == 1 ) return result;
		}
		
		return 0;
	}

	/// <summary>
	/// Read-only property: the one SaveData instance created at type initialization is kept for the
	/// app's lifetime and is reset in place by RemoveSaveData.
	/// </summary>
	public static SaveData saveData
	{
		get { return m_saveData; }
	}
	private static SaveData m_saveData = new SaveData();

	public static void RemoveSaveData()
	{
		// Deletes exactly the keys declared at the top of the class. The in-memory data is reset
		// afterwards so it matches the emptied storage.
		PlayerPrefs.DeleteKey( SaveKey_App );
		PlayerPrefs.DeleteKey( SaveKey_MstMsm );
		PlayerPrefs.DeleteKey( SaveKey_MstPilot );
		PlayerPrefs.DeleteKey( SaveKey_MstDevps );
		PlayerPrefs.DeleteKey( SaveKey_MstItem );
		PlayerPrefs.DeleteKey( SaveKey_MstBluept );
		PlayerPrefs.DeleteKey( SaveKey_SpSkill );
		PlayerPrefs.DeleteKey( SaveKey_Skill );
		PlayerPrefs.DeleteKey( SaveKey_Sense );
		PlayerPrefs.DeleteKey( SaveKey_MaterialType );
		PlayerPrefs.DeleteKey( SaveKey_ExpType );
		PlayerPrefs.DeleteKey( SaveKey_Level );
		PlayerPrefs.DeleteKey( SaveKey_Rarity );
		PlayerPrefs.DeleteKey( SaveKey_MstMission );
		PlayerPrefs.DeleteKey( SaveKey_MstExMission );
		PlayerPrefs.DeleteKey( SaveKey_Ud );
		PlayerPrefs.DeleteKey( SaveKey_DefineValue );
		PlayerPrefs.DeleteKey( SaveKey_CustomPerts );
		PlayerPrefs.DeleteKey( SaveKey_CPRank );
		saveData.Initialize();

		// アセットキャッシュせいで古いデータがあらわれようので、強制クリアしてみる。
		AppMainScript.ClearCache();
		Debug.Log("セーブデータを削除しました");
	}

	public static void Save()
	{
		Debug.LogWarning("セーブデータをセーブします...");

		// If SaveApp refuses, none of the master data sets is written either, so stored sections
		// are never updated without the app section.
		if (!SaveApp()) {
			Debug.LogWarning("セーブデータのセーブを中断しました");
			return;
		}

		// Master sets are written in this fixed order with no result checked, so one set's outcome
		// does not stop the others.
		SaveMasterMsm();
		SaveMasterPilot();
		SaveMasterDevps();
		SaveMasterItem();
		SaveMasterBluept();
		SaveMasterSpSkill();
		SaveMasterSkill();
		SaveMasterSense();
		SaveMasterMaterialType();
		SaveMasterExpType();
		SaveMasterLevel();
		SaveMasterRarity();
		SaveMasterMission();
		SaveMasterExMission();
		SaveMasterDefineValue();
		SaveMasterCustomPerts();
		SaveMasterCPRank();

	}


	public static bool SaveApp()
	{
		// 念のため、ここのキーがなかったら、カウントがおかしいので、セーブしない
		if(string.IsNullOrEmpty(MyUserAuthKey) || string.IsNullOrEmpty(MyUserName) || MyUserId == 0)
		{
			Debug.LogWarning ("セーブデータのクラッシュ疑い！");
			return false;
		}
		
		string json = string.Empty;
		
		Type type = typeof( SaveData.AppData );
		// Builds a "name=value,\n" text rather than JSON, from the public instance fields declared
		// directly on SaveData.AppData; DeclaredOnly leaves out inherited fields. Field order
		// follows GetFields, which .NET does not promise to be declaration order.
		FieldInfo[] f = type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
		foreach( FieldInfo field in f ) {
			string val = string.Empty;
			if( field.FieldType.IsEnum ) {
				// Enums are written as numbers, for example a field Foo holding enum value 3
				// becomes "Foo=3,". Unboxing with (int) requires the enum's underlying type to be
				// int.
				val =  ((int)field.GetValue(m_saveData.m_appData)).ToString();
			}
			else {
				//nullの時
				if(field.GetValue( m_saveData.m_appData ) != null)
				{
					// Other values use ToString, which for numbers follows the current culture. A
					// null field is written as an empty value, as in "Foo=,".
					val = field.GetValue(m_saveData.m_appData).ToString();
				}
				else
				{
					val = string.Empty;
				}
			}
			json += field.Name + "=" + val + ",\n";
		}
		DispLog.D ("SaveData_App....."+ "<<"+json+">>", true);
		
		_Save(SaveKey_App, json);
		json = null;
		
		return true;
	}

	public static void SaveMasterMsm()
	{
		// Each master save works the same way: JsonFx serializes the whole collection, the result
		// is logged through DispLog.D, and it is stored under that section's key.
		string json = JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataMsm );
		DispLog.D ("SaveData_MasterMsm....." + "<<" + json + ">>",true);
		_Save( SaveKey_MstMsm, json );
		json = null;
	}

	public static void SaveMasterPilot()
	{
		string json = JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataPilot );
		DispLog.D ("SaveData_MasterPilot....."+ "<<"+json+">>",true);
		_Save( SaveKey_MstPilot, json );
		json = null;
	}

	public static void SaveMasterDevps()
	{
		string json = JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataDevps );
		DispLog.D ("SaveData_MasterDevps....." + "<<" + json + ">>",true);
		_Save( SaveKey_MstDevps, json );
		json = null;
	}

	public static void SaveMasterItem()
	{
		string json = JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataItem );
		DispLog.D ("SaveData_MasterItem....."+ "<<"+json+">>",true);
		_Save( SaveKey_MstItem, json );
		json = null;
	}

	public static void SaveMasterBluept()
	{
		string json = JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataBluept );
		DispLog.D ("SaveData_MasterBluept....." + "<<" + json + ">>",true);
		_Save( SaveKey_MstBluept, json );
		json = null;
	}

	public static void SaveMasterSpSkill()
	{
		string json = JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataSpSkill );
		DispLog.D ("SaveData_MasterBluept....." + "<<" + json + ">>",true);
		_Save( SaveKey_SpSkill, json );
		json = null;
	}

	public static void SaveMasterSkill()
	{
		string json = JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataSkill );
		DispLog.D ("SaveData_MasterBluept....." + "<<" + json + ">>",true);
		_Save( SaveKey_Skill, json );
		json = null;
	}

	public static void SaveMasterSense()
	{
		string json = JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataSense );
		DispLog.D ("SaveData_MasterBluept....." + "<<" + json + ">>",true);
		_Save( SaveKey_Sense, json );
		json = null;
	}

	public static void SaveMasterMaterialType()
	{
		string json = JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataMaterialType );
		DispLog.D ("SaveData_MasterBluept....." + "<<" + json + ">>",true);
		_Save( SaveKey_MaterialType, json );
		json = null;
	}

	public static void SaveMasterExpType()
	{
		string json = JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataExpType );
		DispLog.D ("SaveData_MasterBluept....." + "<<" + json + ">>",true);
		_Save( SaveKey_ExpType, json );
		json = null;
	}

	public static void SaveMasterLevel()
	{
		string json = JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataLevel );
		DispLog.D ("SaveData_MasterBluept....." + "<<" + json + ">>",true);
		_Save( SaveKey_Level, json );
		json = null;
	}

	public static void SaveMasterRarity()
	{
		string json = JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataRarity );
		DispLog.D ("SaveData_MasterBluept....." + "<<" + json + ">>",true);
		_Save( SaveKey_Rarity, json );
		json = null;
	}

	public static void SaveMasterMission()
	{
		string json = JsonFx.Json.JsonWriter.Serialize( saveData.m_masterDataMission );
		DispLog.D ("SaveData_MasterMission....."+ "<<"+json+">>",true);
		_Save( SaveKey_MstMission, json );
		// Runs after the JSON has been stored, so the saved string holds the mission master data
		// as it was before CreateMasterDataMissoin.
		saveData.CreateMasterDataMissoin();
		json = null;
	}
}
