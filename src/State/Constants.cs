/*
 * Gives readable names to row numbers of CsvbManager.ActionConstData and to codes found in server
 * records. Most members cast a member of ActionConstDataIndex (aliased as Index) or of
 * StorageData. Because each member is defined by a cast, it always holds the same integer as its
 * source, and renumbering the source moves the alias with it. Members without an explicit value
 * count on from the one before.
 */
using Index = ActionConstData.ActionConstDataIndex;

// CsvbManager.ActionConstData の行番号(操作・AI)
// ActionConstDataIndex に同じ行があるものはその番号、無いものは表の続き(329～)
public enum ACTION_CONST
{
	/// <summary>
	/// Each member equals the row number of its Index counterpart, so either one addresses the same
	/// table row.
	/// </summary>
	PlayerSPRecastInterval = (int)Index.SPGaugeChargeTimePlayers,
	PartnerSPRecastInterval = (int)Index.SPGaugeChargeTimeWings,
	LongTapShotTime = (int)Index.PlayerLongTapJudgeFire,
	VPadLineDashLength = (int)Index.SlideDashRadius,
	VPadLineDashPadHeightNearLength = (int)Index.SlideDashPadHeightDistance,
	VPadLineDashPadWidthNearLength = (int)Index.SlideDashPadWidthDistance,
	AIPartnerErrorAngle = (int)Index.WingErrorAimAngle,
	AIPartnerErrorAngleWidth = (int)Index.WingErrorAImAngleWidth,
	StunRelieveLineOverCount = (int)Index.StunTimeDecreaseTapSlideCount,
	StunReliefTimeCal = (int)Index.StunTimeDecreaseTime,
	OFF_TIMELIMIT_STAGEID = (int)Index.TimeLimitInfinite,
	AIMinDistanceShortRangeRate = (int)Index.StypeCloseDistance,
	AIMinDistanceMiddleRangeRate = (int)Index.MtypeCloseDistanceRatio,
	AIMinDistanceLongRangeRate = (int)Index.LtypeCloseDistanceRatio,
	AIMaxDistanceMiddleRangeRate = (int)Index.MtypeEscapeDistanceRatio,
	AIMaxDistanceLongRangeRate = (int)Index.LtypeEscapeDistanceRatio,
	LeftPadSensMax = (int)Index.PlayerMovePadMaxRadius,
	LeftPadSensMin = (int)Index.PlayerMovePadMinRadius,
	LockonTouchInterval = (int)Index.LockonTargetingTimeFirst,
	LockonTouchIntervalNow = (int)Index.LockonTargetingTime,
	LockonTimeOverLimit = (int)Index.AimOffTime,

	/// <summary>
	/// Continues one past Customize_Bounties_Shortening_Time. FlickDistance is that value + 2,
	/// TapPointIntervalTime + 3, TapShotRadius + 4 and AIAttackEncCloseRange + 5.
	/// </summary>
	DispRadarFlag = (int)Index.Customize_Bounties_Shortening_Time + 1,
	FlickDistance,
	TapPointIntervalTime,
	TapShotRadius,
	AIAttackEncCloseRange,
}

// CsvbManager.ActionConstData の行番号(カメラ)
public enum ActionConst
{
	MIN_ZOOM_SS = (int)Index.CameraZoomMinVSS,		// + サイズ(SS～LL)
	MIN_ZOOM_REL_SS = (int)Index.CameraZoomMinHSS,	// + サイズ(SS～LL)
	MAX_ZOOM = (int)Index.CameraZoomMax,
	SPED_ZOOM = (int)Index.CameraSpped,
	ZOOM_RATE_V = (int)Index.CameraZoomRateV,
	ZOOM_RATE_V_VLOOK = (int)Index.CameraZoomRateVLock,
	ZOOM_RATE_H = (int)Index.CameraZoomRateH,
	ZOOM_RATE_H_VLOOK = (int)Index.CameraZoomRateHLock,
	MAX_ZOOMED_V = (int)Index.CameraDirectionZoomMinV_S,
	MAX_ZOOMED_V_SL = (int)Index.CameraDirectionZoomMinV_L,
	MAX_ZOOMED_H = (int)Index.CameraDirectionZoomMinH_S,
	MAX_ZOOMED_H_SL = (int)Index.CameraDirectionZoomMinH_L,
	CAMERA_VLOOK_ANGLE = (int)Index.CameraVAngle,
}

// CsvbManager.ActionConstData の行番号(ダッシュ・ステップ)
public enum ActionContstKind
{
	FLICK_STEP_MAX = (int)Index.FlickDashNum,
	FLICK_STEP_INTERVAL = (int)Index.FlickDashTimeInterval,
	DASH_ATTACK_DISTANCE = (int)Index.DashAttackDistance,
	DASH_ATTACK_DISTANCE_SPECIAL = (int)Index.DashAttackLongDistance,
	DASH_ATTACK_SPEED = (int)Index.DashAttackSpeed,
	DASH_ATTACK_DISTANCE_BATTLE = (int)Index.DashAttackCombatDistance,
	DASH_AIMING_TURN_SPEED = (int)Index.LockonDashTurnSpeed,
	DASH_AIMING_BOOST_SPEED_RATE = (int)Index.LockonDashBackSpeedRate,
	DASH_AIMING_HIT_ANGLE = (int)Index.LockonDashBackCalcStartAngle,
}

// 購入年齢制限の行番号
public class ConstParam
{
	public enum START_NUM
	{
		/// <summary>
		/// The three purchase-age bands each get their own row.
		/// </summary>
		BUYHARO_AGELIMIT_1ST = (int)Index.BuyHaroCoinLimitUnder_16,
		BUYHARO_AGELIMIT_2ND = (int)Index.BuyHaroCoinLimitUnder_19,
		BUYHARO_AGELIMIT_3RD = (int)Index.BuyHaroCoinLimitOver_20,
	}
}

// サーバーのテーブル定義値
public class TbDefine
{
	// s_mission_save_data.mission_status
	public enum MissionStatus
	{
		OPEN = (int)StorageData.M_MISSION_STATUS_START,
		CLEAR_SUCCESS = (int)StorageData.M_MISSION_STATUS_CLEAR,
	}

	// s_mission_base_param.mission_type
	public static class ReleaseTbl
	{
		/// <summary>
		/// These are plain int constants, so they compare directly with the int mission_type field.
		/// </summary>
		public const int AREA = 1;
		public const int CHRONICLE_STORY = 2;
		public const int EVENT = 3;
	}

	// item_effect_type
	public enum EffectTyp
	{
		REWARD_MONEY_UP = (int)StorageData.ItemEffectType.FundPlusRate,
		REWARD_EXP_UP = (int)StorageData.ItemEffectType.ExpPlusRate,
	}
}

public class GameDefine
{
	// バナーを押したときの動作
	public enum eBannerDispAction
	{
		/// <summary>
		/// Only URL has an explicit value; the rest follow on, giving QUEST 5 and TOKU_REI_QUEST 6.
		/// </summary>
		URL = 1,
		URL_IN_GAME,
		OPEN_SHOP,
		HANAYA_TITLE_PAGE,
		QUEST,
		TOKU_REI_QUEST,
	}
}

// ミッションマスターの枠(m_masterDataMission の添字)
public class MissionKind
{
	public enum MissionCategoryType
	{
		Story = (int)StorageData.QuestMode.Chronicle,	// ストーリーはクロニクルの枠にある
	}
}

// SPスキルの枠
public enum SpSkillSlotNo
{
	SpSkillSlot_1,
	SpSkillSlot_2,
	/// <summary>
	/// SpSkillSlot_Max equals 2, the number of slots above it, and is not a slot itself.
	/// </summary>
	SpSkillSlot_Max,
}

// 能力上昇の種類(ActionControllerScript.StatusUpType の添字)
public enum STATUS_UP_TYPE
{
	SP = (int)ActionControllerScript.StatusUpType.TYPE_SPSKILL,
}

// s_result_data.common_type(ミッション0の報酬と同じ値)
public enum RESULT_DATA_TYPE
{
	/// <summary>
	/// These are fixed literals rather than casts, so they follow no other enum.
	/// </summary>
	GOLD = 5,
	CHARGE_ITEM = 32,
}

// 一覧のサムネイル種別(GiftBoxParameter.m_typeNo)
public enum STORAGE_ITEM
{
	MS = (int)StorageData.GiftType.MS,
	/// <summary>
	/// CUSTOM_PERTS takes the value one past StorageData.GiftType.BluePrint.
	/// </summary>
	CUSTOM_PERTS = (int)StorageData.GiftType.BluePrint + 1,
}

// 強化パーツの対象(buildup_part_type)
public enum BuildupPartType
{
	MS = 1,
	/// <summary>
	/// PILOT is 2 by implicit numbering.
	/// </summary>
	PILOT,
}

// continue_Q.type
public enum eContinue
{
	ItemUse = 1,
}

// load_all_item_list_R.result
public enum eLoadAllItemList
{
	/// <summary>
	/// Only the success code is named, so any other result value has no member.
	/// </summary>
	Success = 1,
}

public class ParameterBase
{
	// lock_flag
	public enum LOCK_FLAG
	{
		LOCK = 1,
	}
}

// 操作しているユニット(Pilot.PlayerMode と比べる)
public class PlayerUnit
{
	public static class PlayerControl
	{
		/// <summary>
		/// USER and PilotState.ACTIVE both name Pilot.PLAYER_MODE.PLAYER, so they are
		/// interchangeable.
		/// </summary>
		public const Pilot.PLAYER_MODE USER = Pilot.PLAYER_MODE.PLAYER;
	}
}

public static class PilotState
{
	public const Pilot.PLAYER_MODE ACTIVE = Pilot.PLAYER_MODE.PLAYER;
}
