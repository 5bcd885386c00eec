/*
 * Drives one unit each frame, either from the local player's touch or mouse input or, in PARTNER
 * mode, through partner AI scripts, on top of the ActionControllerScript that Init gets or adds.
 * Init, which ends by calling PlayerModeChangeInit, must run before Update: it finds the pad
 * sprites and cameras, clears both target lists and builds the AI once. Update reads a two-slot
 * finger table refreshed by CheckTapStatus. For the owned view only, it then refreshes targets and
 * the room or passway position and branches three ways: partner AI, auto mode (passway navigation
 * plus AutoModeAttack), or manual pad control (PadUpdate, DashUpdate, ManualAimUpdate,
 * TargetAimUpdate, then ResultUpdate). Targets flow from the search trigger into m_targetList and
 * from SetTarget or SetBossAllPartsNode into m_lockonList, and TargetListUpdate picks
 * CurrentTarget from the latter. m_shotIntervalCurrentTime is reset by every shot and paces firing
 * through IsShotEnable.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class PilotPlayer : Pilot
{
	public bool m_isUseVirtualPad = true;				// バーチャルパッド使用
	/// <summary>
	/// Together with m_enableJump and m_enableAutoShot, this is overwritten from the saved app
	/// settings on every Update of the owned view, so a value set here only holds until that first
	/// frame.
	/// </summary>
	public bool m_enableDash = true;					// フリック機能解放
	public bool m_enableJump = true;					// ジャンプ機能解放
	public bool m_enableAutoShot = true;				// 自動射撃機能解放
	/// <summary>
	/// Static handle read through PlayerController. PlayerModeChangeInit and Update point it at
	/// whichever instance is in PLAYER mode with an owned PhotonView, so when several instances
	/// qualify, the last one to run wins.
	/// </summary>
	private static PilotPlayer m_playerController;
	
	/// <summary>
	/// Seconds the move pad lingers after its finger lifts. It is copied into m_currentMoveRestTime
	/// on release and counted down in PadUpdate, which hides the pad when the count reaches zero.
	/// </summary>
	public float m_padDispTime = 0.05f;
	public float m_attackPadDispTime = 0.1f;

	/// <summary>
	/// Set each frame by ManualAimUpdate from how the shot finger is used: a short tap release
	/// gives MANUAL_AIM, a hold past m_longtapShotTime gives MANUAL_LOMGTAP_AIM, and anything else
	/// gives AUTO_AIM. IsShotEnable applies a different fire interval to each mode.
	/// </summary>
	private enum AIM_MODE
	{
		AUTO_AIM,
		MANUAL_AIM,
		MANUAL_LOMGTAP_AIM
	}
	
	private AIM_MODE m_currentAimMode;

	private enum PARTNER_AI_STATE
	{
		FOLLOW,
		ATTACK
	}

	/// <summary>
	/// Cast from the CSV m_nolockonPatternNo. InitAI replaces RANDOM and Nop with a random pick;
	/// after that, FOLLOW makes the patrol AI follow and every other value ends in EndStay.
	/// </summary>
	private enum PARTNER_FOLLOW_AI_PATTERN
	{
		RANDOM = -2,
		Nop = -1,
		FOLLOW = 0,
	}

	/// <summary>
	/// Trigger whose enter and exit callbacks fill and drain m_targetList. When it is left unset,
	/// Init takes it from the action controller's TargetSearch and hooks TargetEnterCB and
	/// TargetExitCB. A collider assigned beforehand skips that block, so its callbacks are not
	/// hooked there.
	/// </summary>
	public Collider m_targetSearchCollider;
	
	/// <summary>
	/// Init overwrites both with LeftPadSensMax and LeftPadSensMin from the CSV constants.
	/// PadUpdate treats Min as a dead zone: a finger closer than this to the pad centre, in
	/// UI-camera world units, produces no movement. Max only clamps the knob in VirtualPadControl.
	/// </summary>
	public float m_movePadSensitiveMax = 0.1f;			// 左バーチャルパッド最大感度
	public float m_movePadSensitiveMin = 0.06f;			// 左バーチャルパッド最小感度
	/// <summary>
	/// Right-pad thresholds used only by VirtualPadControl. Past Min the pad fires, and the knob
	/// sprite is kept within Max of where the attack finger began.
	/// </summary>
	public float m_attackPadSensitiveMin;				// 右バーチャルパッド最小感度
	public float m_attackPadSensitiveMax = 100;			// 右バーチャルパッド最大感度
	/// <summary>
	/// Instance ID of the BoxCollider under the move pad's parent. A new touch whose UI raycast
	/// hits this collider is not flagged m_firstTapNG, while hits on any other UI collider are. It
	/// stays -1 when no such collider exists.
	/// </summary>
	public int m_vpadColliderId = -1;
	
	/// <summary>
	/// Minimum distance, in m_padMoveParent local space, between the release point and the farthest
	/// sampled point for DashUpdate to send a StepMove flick. Init replaces the 400 with the CSV
	/// FlickDistance.
	/// </summary>
	private float m_flickDistance = 400;				// フリック距離
	private float m_flickMaxTime = 0.8f;									// フリック時間

	/// <summary>
	/// DashUpdate stores a finger position every m_touchPointIntervalTime seconds (CSV
	/// TapPointIntervalTime after Init) into a ring of m_touchPointArrayNum entries. The scratch
	/// ring and every TouchStatus ring are sized from this count, and the flick scan always reads
	/// index 1, so the count must be at least two.
	/// </summary>
	public float m_touchPointIntervalTime = 0.04f;							// タップポイント取得の間隔時間
	public int m_touchPointArrayNum = 10;									// タップポイント格納数

	/// <summary>
	/// Minimum gap between AUTO_AIM shots in PLAYER mode. IsShotEnable requires
	/// m_shotIntervalCurrentTime to exceed it, so with 0.4 a shot can fire on the first frame after
	/// 0.4 s have passed.
	/// </summary>
	public float m_autoAimRapidSpeed = 0.4f;				// オートエイムロックオンの射撃速さ
	public float m_autoAimRapidSpeedWingRate = 2f;				// オートエイムティアドロップモードの射撃速さ
	/// <summary>
	/// Manual-mode shot intervals, checked the same strict way in IsShotEnable: MANUAL_LOMGTAP_AIM
	/// waits more than this value, and MANUAL_AIM waits more than m_tapManualFireRapidSpeed.
	/// </summary>
	public float m_longtapManualFireRapidSpeed = 0.8f;		// ロングタップマニュアルエイムの射撃速さ
	public float m_tapManualFireRapidSpeed = 0.6f;			// タップマニュアルエイムの射撃速さ
	/// <summary>
	/// Init replaces this with the CSV LongTapShotTime. A shot finger held longer than this
	/// switches to MANUAL_LOMGTAP_AIM; releasing at or before it gives MANUAL_AIM.
	/// </summary>
	public float m_longtapShotTime = 0.4f;					// ロングタップマニュアルエイムの射撃判定時間（ロングタップマニュアルエイムの時にタップショットで撃つため）
	/// <summary>
	/// Init replaces this with the CSV TapShotRadius. CheckTapStatus converts the begin and current
	/// points into m_padMoveParent local space and marks the touch as a slide once its travel
	/// exceeds this value; the run pad and the shot release both key off that mark.
	/// </summary>
	public float m_tapShotRadius = 60;						// タップ射撃時の半径制限(ピクセル単位:スクリーン座標での距離)
	/// <summary>
	/// Rewritten by TargetMarkerUpdate whenever a target exists: UI for targets whose name starts
	/// with Lockon_, MODEL for the rest.
	/// </summary>
	public TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE m_targetMarkerType = TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL;

	/// <summary>
	/// Used only in fixed-pad mode. If the run finger is already farther than this from the pad
	/// centre on the frame it is claimed, pad input is ignored until that finger ends.
	/// </summary>
	public float m_padReactionDistance = 0.2f;				// パッド反応させる移動判定
	private bool m_isPadReaction = true;								// パッド反応の許可

	/// <summary>
	/// Init reassigns the cameras and pad sprites from Camera.main, the object tagged UICamera, and
	/// the objects named FirstMovePad, SecondMovePad, FirstAttackPad and SecondAttackPad, so
	/// Inspector values here are replaced.
	/// </summary>
	public Camera m_mainCamera;
	public Camera m_uiCamera;
	public UISprite m_firstMovePad;					// 移動用パッドの最初のオブジェクト
	public UISprite m_secondMovePad;				// 移動用パッドの二つ目のオブジェクト
	public Transform m_padMoveParent;				// 移動用パッドの親オブジェクト
	public UISprite m_firstAttackPad;				// 攻撃用パッドの最初のオブジェクト
	public UISprite m_secondAttackPad;				// 攻撃用パッドの二つ目のオブジェクト
	/// <summary>
	/// Effect arrays built in Init. Eff holds every UISprite under the second attack pad, the pad
	/// itself included. TwSc holds the TweenScale components found on those sprites. DispCurTime
	/// keeps one countdown per TwSc entry, above zero while that tween is playing.
	/// </summary>
	public UISprite[] m_secondAttackPadEff;
	public TweenScale[] m_secondAttackPadTwSc;
	public float[] m_secondAttackPadDispCurTime;
	public Transform m_padAttackParent;				// 攻撃用パッドの親オブジェクト
	/// <summary>
	/// Sampled from mouse button 0 each Update. The touch loops in Update and
	/// VirtualPadControlForPC then overwrite them, faking a press when the pad finger begins and a
	/// release when touches exist but no pad finger is claimed.
	/// </summary>
	private bool m_getMouseButtonDown;				// マウスを押したかのフラグ
	private bool m_getMouseButtonUp;				// マウスを離したかのフラグ
	private bool m_getMouseButton;					// マウスを押し放しているかのフラグ

	/// <summary>
	/// m_isMove is true while the move pad is shown and driven; m_isAttack is only set by
	/// VirtualPadControl.
	/// </summary>
	private bool m_isMove;							// Goパッドフラグ
	private bool m_isAttack;						// Statパッドフラグ
	/// <summary>
	/// Set by ManualAimUpdate on a tap's Began frame. AttackPadUpdate consumes it on its next call
	/// and shows the attack pad if the shot finger is still the attack finger.
	/// </summary>
	private bool m_isAttackPadDisp;					// 攻撃タップ直後の表示フラグ
	/// <summary>
	/// Finger claimed in Update by the first Began touch while the static m_firstTapNG is false.
	/// VirtualPadControlForPC reads that finger's position. Its Ended phase, or having no touches
	/// at all, resets the ID to -1.
	/// </summary>
	private int m_padTouchId = -1;					// バーチャルゴーパッドのタッチID
	private int m_shotTouchId = -1;					// 自動射撃タッチID
	/// <summary>
	/// Finger currently driving the move pad in PadUpdate. It is claimed once a touch has slid past
	/// m_tapShotRadius and is -1 when there is none.
	/// </summary>
	private int m_runTouchId = -1;
	private int m_tmpRunTouchId = -1;
	/// <summary>
	/// Finger held on an enemy marker for tap lock-on in TargetAimUpdate; -1 when no hold is in
	/// progress.
	/// </summary>
	private int m_targetTouchId = -1;

	/// <summary>
	/// Pad centres. PadUpdate stores UI-camera world positions here, while VirtualPadControl stores
	/// positions local to m_padMoveParent.
	/// </summary>
	private Vector3 m_firstMovePos;					// 最初の移動パッド座標
	private Vector3 m_firstAttackPos;				// 最初の攻撃パッド座標
	
	/// <summary>
	/// Countdowns for how long released pads stay visible. A value above zero means the pad is
	/// lingering, and an active finger resets it to zero.
	/// </summary>
	private float m_currentMoveRestTime;			// 移動のディスプレイタイム
	private float m_currentAttackRestTime;			// 攻撃のディスプレイタイム
	private int m_moveTouchId;						// 移動パッドのタッチID
	private int m_attackTouchId;					// 攻撃パッドのタッチID

	private Vector3 m_tapPosition;					// タップ位置

	/// <summary>
	/// Movement output that PadUpdate writes and that ResultUpdate and DashUpdate pass to the
	/// action controller. VirtualPadControlForPC zeroes all four at the start of each call, so they
	/// are zero on frames without pad input.
	/// </summary>
	private float m_accelerator;					// 加速度
	private bool m_isRun;							// ラン（歩きと走りでゲージの消費が違う）
	private float m_horizontalValue;				// 横の移動量
	private float m_virticalValue;					// 前後の移動量

	// タップしてのロックオン用
	private bool m_isTapLockon;
	/// <summary>
	/// True while a tap-chosen lock holds. During it, TargetListUpdate will not swap targets,
	/// TargetExitCB keeps the target when it leaves the trigger, and TargetAimLimitUpdate drops it
	/// after the timeout. CurrentTargetLost, a fall and a mode change all clear it.
	/// </summary>
	private bool m_isTapTargeting;					// 対象に向かって在り続けるフラグ
	/// <summary>
	/// Last tap-lock state sent to MainTargetMarkerTapLockonChange, so TargetMarkerUpdate calls it
	/// only when m_isTapTargeting changes or a new target is registered.
	/// </summary>
	private bool m_isTapTargetingMarkerChanged;		// ターゲットマーカーの表示切替
	private bool m_isTapTargetingShotLock;			// ターゲットマーカーの表示切替
	static private bool m_firstTapNG;				// 最初のタップはNGフラグ
	
	/// <summary>
	/// In fixed-pad mode, true while the knob is dragged outside the dead zone. While it is false,
	/// the knob eases back to the centre.
	/// </summary>
	private bool m_isMoveStart;

	/// <summary>
	/// Scratch copies that DashUpdate loads from one TouchStatus, updates, and writes back, so each
	/// finger keeps its own sample ring and timers.
	/// </summary>
	private Vector3[] m_touchPointArray;
	private int m_touchPointCnt;

	private float m_currentCalcTime;
	private float m_currentCalcTotalTime;

	/// <summary>
	/// Set on any finger's Began and cleared on Ended. It gates both point sampling and the flick
	/// check, and both finger slots share it.
	/// </summary>
	private bool m_isCalcDash;
	
	private Vector3 m_tapShotFirstClickPos;			// 長タップ・中タップ射撃時の最初タップ位置
	/// <summary>
	/// Seconds the current shot finger has been held, reset on its Began frame. It is compared with
	/// m_longtapShotTime to tell a tap from a long tap.
	/// </summary>
	private float m_tapShotCurrentTime;				// 長タップンのカウント時間（中タップと長タップの分別のために）
	/// <summary>
	/// Seconds since the last shot or step-in. Every Fire or StepIntoTarget here sets it to 0, and
	/// the update paths add scaled delta time. IsShotEnable compares it with the interval for the
	/// current aim mode.
	/// </summary>
	private float m_shotIntervalCurrentTime;		// 射撃間隔

	/// <summary>
	/// Mirrors whether the shot finger has slid past m_tapShotRadius. While it is true,
	/// ManualAimUpdate forces AUTO_AIM instead of a manual mode.
	/// </summary>
	private bool m_isLockTapShot;					// ターゲットマーカーをタップした時に撃てるフラグ
	private bool m_isTapShot;						// タップ撃ちかのフラグ
	private bool m_isReserveShot;					// バックダッシュの間の射撃リザーブ

	/// <summary>
	/// Set when ResultUpdate starts a step-in toward the target and reset at the start of
	/// ResultUpdate's non-dash branch. While it is set, DashUpdate does not brake and
	/// ManualAimResultUpdate does not shoot.
	/// </summary>
	private bool m_isCloseCombatDash;				// 近接ターゲット中にターゲット向かってダッシュか

	/// <summary>
	/// Request to step into CurrentTarget, raised by tap or long-tap input. ResultUpdate clears it
	/// for non-saber arms or when there is no target, and consumes it when the step-in starts.
	/// </summary>
	private bool m_isStepInto;
	/// <summary>
	/// Target last registered with the main marker. TargetMarkerUpdate re-registers only when
	/// CurrentTarget differs from it.
	/// </summary>
	private Transform m_beforeTarget;
	
	private Vector3 m_rotateNor;					// ステップイン指定がない時に撃つ場合の回りこみ指定用
	
	// ロックオンタッチ処理用
	public string m_partsLockName;
	/// <summary>
	/// True while auto mode ran this frame. On the frame it turns on, Update first calls
	/// AutoModeInit.
	/// </summary>
	private bool m_isAutoModeOn;					// オートを動かしているかのフラグ
	/// <summary>
	/// How long the finger has been held on m_tmpTargetEnemy, the enemy found under that finger at
	/// Began. The time is counted in unscaled Time.deltaTime.
	/// </summary>
	private float m_tmpTargetTouchTimeCount;		// ロックオン用計測時間
	private Transform m_tmpTargetEnemy;				// タッチ座標での敵位置を記憶
	/// <summary>
	/// Object named Background(Render), found once in Init and passed to both AI scripts' Init.
	/// </summary>
	private GameObject m_structure;

	// パートナー用
	private PartnerAIScript m_partnerAI;
	/// <summary>
	/// Row index into CsvbManager.NPCAIParam. InitAI reads m_aiParam from this row, so the index
	/// must be valid before Init.
	/// </summary>
	public int m_csvAIPatternNo;
	private PARTNER_FOLLOW_AI_PATTERN m_npcPatrolAIPattern;
	private NPC_ATTACK_AI_PATTERN m_npcAttackAIPattern = NPC_ATTACK_AI_PATTERN.PARTNER_TARGETING;
	
	/// <summary>
	/// CSV row that feeds the lock-on distance, angle and interval adjustments, and the partner's
	/// fire-rate multiplier.
	/// </summary>
	private NPCAIParameter m_aiParam;
	private NPCAIParameter.LockonType m_lockonType;

	/// <summary>
	/// Units inside the search trigger. TargetEnterCB adds them; TargetExitCB removes them, as does
	/// TargetListUpdate when they die or turn ghost.
	/// </summary>
	private List<Transform> m_targetList;
	/// <summary>
	/// Lock-on candidates added by SetTarget and SetBossAllPartsNode with no duplicate check; names
	/// starting with Lockon_ mark part targets. Init clears the list, so entries added before Init
	/// are dropped.
	/// </summary>
	private List<Transform> m_lockonList;

	private float m_currentLockonIntervalTime; 
	/// <summary>
	/// Set by TargetListUpdate's periodic check of CurrentTarget: the first when the target is
	/// beyond the lock-on distance, the second when it is outside half the lock-on angle. While
	/// either is set, aimed shots at the target are held back and the marker turns blue.
	/// </summary>
	private bool m_isOutTargetInLockonDistance;
	private bool m_isOutTargetInShotAngle;
	/// <summary>
	/// Time since the last current-target check, compared with the 0.1 s m_lockonInterval. It is
	/// advanced once per lock-on list entry visited, so a longer list reaches the threshold in
	/// fewer frames.
	/// </summary>
	private float m_lockonIntervalCount;
	private float m_lockonInterval = 0.1f;

	// PhotonStageManager用
	private PhotonStageManager m_stageManager;
	/// <summary>
	/// Last room the unit stood in. It is kept while the unit is on a passway, so auto mode can
	/// still head for that room's centre.
	/// </summary>
	private RandomMapMaker.RoomInfo m_roomInfo;

	/// <summary>
	/// Room under the unit, or -1 when it is off any room; m_beforeRoomNo keeps the last room left.
	/// </summary>
	private int m_currentRoomNo = -1;
	private int m_beforeRoomNo = -1;
	/// <summary>
	/// World positions of the first chip of the room's exit and entry passways, used to decide
	/// which passway the unit walked onto after leaving the room.
	/// </summary>
	private Vector3 m_roomEntryFirstPasswayPoint;
	private Vector3 m_roomExitFirstPasswayPoint;
	private RandomMapMaker.PasswayInfo m_entryPasswayInfo;
	private RandomMapMaker.PasswayInfo m_exitPasswayInfo;
	private PASSWAY m_currentOnPassway = PASSWAY.NONE;

	/// <summary>
	/// Which of the room's two passway entries the unit is on: EXIT is index 0 of the room's
	/// passway list and ENTRY is index 1.
	/// </summary>
	public enum PASSWAY
	{
		NONE = -1,
		EXIT = 0,
		ENTRY = 1,
	}

	/// <summary>
	/// Returns the passway info matching m_currentOnPassway, or null while the unit is inside a
	/// room.
	/// </summary>
	public RandomMapMaker.PasswayInfo PlayerPasswayInfo {
		get {
			RandomMapMaker.PasswayInfo info = null;
			if (m_currentOnPassway == PASSWAY.EXIT) {
				info = m_exitPasswayInfo;
			} else if (m_currentOnPassway == PASSWAY.ENTRY) {
				info = m_entryPasswayInfo;
			}
			return info;
		}
	}

	public PASSWAY PlayerOnPassway {
		get {
			return m_currentOnPassway;
		}
	}

	/// <summary>
	/// Returns -1 only before the unit has stood in any room.
	/// </summary>
	public int CurrentOrBeforeRoomNo {
		get {
			if (m_currentRoomNo != -1) {
				return m_currentRoomNo;
			}
			return m_beforeRoomNo;
		}
	}

	/// <summary>
	/// Status panel. GetItem adds timed StatusInfo entries to it, and team items add entries to
	/// every pilot's panel.
	/// </summary>
	public SimpleInformation m_simpleInfomation;

	// オートモード時（オートアタック＝フリック以外）
	public EasyNavi m_navi;
	private Vector3 m_autoMoveDirect;
	private float m_autoMoveDist;
	/// <summary>
	/// Set in Init for the Gun, Beam, Laser, Throwing and Homing bullet types. It lets Update run
	/// SemiAutoModeAttack when auto mode is available but not running.
	/// </summary>
	private bool m_isSemiAutoAttack;
	/// <summary>
	/// Seconds after a release during which auto mode stays off. Once the count passes this value,
	/// autoShot is restored.
	/// </summary>
	private float m_autoModeTapReleaseTime = 0.7f;
	/// <summary>
	/// Index of the passway chip auto mode is walking to. An index equal to the chip count means
	/// the room centre.
	/// </summary>
	private int m_currentPassNo;
	/// <summary>
	/// A y of 100 or more marks that no navigation target is set, so AutoModeMoveForFixedMap asks
	/// for the next room. Real targets get the unit's own height.
	/// </summary>
	private Vector3 m_autoMoveTarget = new Vector3(0f, 100f, 0f);
	private Vector3 m_autoMoveAngle = Vector3.zero;

	// ユニット設定
	private PhotonView m_photonView;

	public int m_longArrowDispCountNow = 0;
	/// <summary>
	/// Sprite named line under SecondMovePad. ArrowTask stretches and rotates it from the pad
	/// centre to the finger, and scaling it to zero hides it.
	/// </summary>
	private UISprite m_line;
	/// <summary>
	/// Set by ArrowTask when the finger is at least m_lineDashLength from the pad centre. While it
	/// is true, DashUpdate keeps requesting the dash.
	/// </summary>
	private bool m_lineDash = false;
	public bool m_longArrowInputDash = true;
	public int m_longArrowCount = 5;
	public float m_arrowLength = 0.04f;
	/// <summary>
	/// Fraction per second by which PadUpdate pulls the pad centre toward the finger once the
	/// finger drifts too far.
	/// </summary>
	public float m_padMoveSpeed = 2.0f;
	public int m_padMoveArrowCountAdd = 4;
	public float m_allowScaleStart = 1.8f;
	public float m_allowScaleEnd = 3.0f;
	
	/// <summary>
	/// Together these suppress auto shooting after a release. Any press or hold resets both, and a
	/// release while auto mode is off starts the count.
	/// </summary>
	private bool m_isAutoModeTapRelease;			// オートシュートのタップ放しフラグ
	private float m_autoModeTapReleaseTimeCount;	// オートシュートのタップ放しカウント

	private Vector3 m_tapOffset;					// 発売から入ってくる二つのフィンガーIDが前後してしまうのを回避するために座標をずらしてること（数値的には実害はない。上下それぞれ１％以下）
	/// <summary>
	/// Seconds since the last press while tap-targeting. TargetAimLimitUpdate ends the tap lock
	/// once it exceeds the CSV LockonTimeOverLimit.
	/// </summary>
	private float m_tapTargetingTimeCount;			// ターゲットをタップした後にX分でロックオンを解除するための時間カウント

	/// <summary>
	/// Set when auto mode shoots a melee target from close range. IsClosedAttackTargetRemove then
	/// blocks new step-ins until the target is more than one unit past the close range.
	/// </summary>
	private bool m_isClosedAttackTarget;			// ターゲットを近接攻撃対象にしたかのフラグ
	/// <summary>
	/// When true, Update never enters auto mode and stays on manual control.
	/// </summary>
	public bool m_autoModeDeterrence;				// オートアタック阻止

	// 被弾・スタン関係
	private bool m_isDamaged;						// 被弾したかのフラグ
	/// <summary>
	/// Latched by DamagedUpdate if the unit was stunned during the damage state; it chooses the
	/// recovery move once damage ends.
	/// </summary>
	private bool m_isStunned;						// スタンしたかのフラグ
	/// <summary>
	/// Stun swipe tracking for DecreaseStunDownTime: the press point, which sides of it the finger
	/// has visited, and how many full crossings have been counted.
	/// </summary>
	private Vector3 m_firstStunTapPos;				// スタンの解除時のスライドタップの最初の位置
	private bool m_isLeftTapSlidePos;				// 左側にタップしているかのフラグ
	private bool m_isRightTapSlidePos;				// 右側にタップしいているかのフラグ
	private int m_tapSlideVerticalLineOverCount;			// スタン解除時の垂直ラインを何回越えているかのカウント

	/// <summary>
	/// Per-finger record kept across frames by CheckTapStatus. m_shotRadiusOver stays true once the
	/// finger has strayed past m_tapShotRadius. m_slideFlag is reset whenever a later non-Began
	/// update scans the slot, and is true only on frames where the check finds the finger beyond
	/// that radius. DashUpdate keeps the flick samples here, and Update sets m_firstTapNG on Began.
	/// </summary>
	public class TouchStatus
	{
		public int m_fingerId;
		public UnityEngine.TouchPhase m_phase = UnityEngine.TouchPhase.Canceled;
		public Vector2 m_position;
		public Vector2 m_beganPos;
		public bool m_shotRadiusOver;		// 射撃範囲外にいるかのフラグ
		public bool m_slideFlag;			// 射撃できない処理
		public float m_currentCalcTime;
		public float m_currentCalcTotalTime;
		public Vector3[] m_touchPointArray;
		public int m_touchPointCnt;
		public bool m_firstTapNG;
	}
	/// <summary>
	/// Two slots, so a third simultaneous finger is ignored. A slot whose phase is Ended is freed
	/// at the start of the next CheckTapStatus, so the other methods see Ended for exactly one
	/// frame.
	/// </summary>
	private TouchStatus[] m_tapstatus = new TouchStatus[2];
	
	/// <summary>
	/// Stores the CSV row index and converts the row's two pattern numbers into the follow and
	/// attack patterns. These become AI tasks only inside InitAI, which Init runs while no partner
	/// AI exists, so this must be called before Init to take effect. An out-of-range index is
	/// logged, and the array access that follows still runs.
	/// </summary>
	public override void SetAI( int csvAINo )
	{
		m_csvAIPatternNo = csvAINo;
		if( m_csvAIPatternNo < 0 || m_csvAIPatternNo >= CsvbManager.NPCAIParam.Length )
		{
			Debug.LogError( "AI設定ミス！" );
		}
		
		PARTNER_FOLLOW_AI_PATTERN patrol = (PARTNER_FOLLOW_AI_PATTERN)CsvbManager.NPCAIParam[ m_csvAIPatternNo ].m_nolockonPatternNo;
		NPC_ATTACK_AI_PATTERN attack = (NPC_ATTACK_AI_PATTERN)CsvbManager.NPCAIParam[ m_csvAIPatternNo ].m_lockonPatternNo;
		
		SetAI( patrol, attack );
	}

	private void SetAI( PARTNER_FOLLOW_AI_PATTERN patrolAi, NPC_ATTACK_AI_PATTERN attackAi )
	{
		m_npcPatrolAIPattern = patrolAi;
		m_npcAttackAIPattern = attackAi;
	}
	
	/// <summary>
	/// Returns the enum value at a random index in [0, Length + adjust), because the int overload
	/// of Random.Range excludes its maximum. Example: a three-value enum with adjust -2 gives
	/// Range(0, 1), which is index 0 every time.
	/// </summary>
	private static T GetRandomEnum<T>( int adjust )
	{
		var arr = System.Enum.GetValues( typeof(T) );
		var item = (T)arr.GetValue( UnityEngine.Random.Range( 0, arr.Length + adjust ) ); // 未定義以外から戦闘型を決めるため
		return item;
	}

	// 静的SystemPlayerオブジェクト
	static public PilotPlayer PlayerController {
		get {
			return m_playerController;
		}
	}

	// ロックオン距離取得
	// 狙われてない場合、狙われている場合の判定
	private float GetLockonDistance( bool lockonFlag )
	{
		// Lock-on reach is the weapon's bullet range plus a CSV adjustment chosen by whether a
		// target is held. For a bullet range of 30 and an adjustment of 5, a target within 35
		// units qualifies.
		if( lockonFlag )
		{
			return m_actionController.bulletRange + m_aiParam.m_lockonAdjustRange;
		}
		
		return m_actionController.bulletRange + m_aiParam.m_nolockonAdjustRange;
	}
	
	// ロックオン角度取得
	// 狙われてない場合、狙われている場合の判定
	private float GetLockonAngle( bool lockonFlag )
	{
		// Returns a full cone angle; callers compare against half of it because Vector2.Angle is
		// unsigned. For 90 plus an adjustment of 10, targets up to 50 degrees either side of
		// forward qualify.
		if( lockonFlag )
		{
			return m_aiParam.m_lockonAngle + m_aiParam.m_lockonAdjustAngle;
		}
		
		return m_aiParam.m_lockonAngle + m_aiParam.m_nolockonAdjustAngle;
	}
	
	// ロックオン再照準間隔取得
	// 狙われてない場合、狙われている場合の判定
	private float GetLockonIntervalTime( bool lockonFlag )
	{
		if( lockonFlag )
		{
			return m_aiParam.m_lockonInterval + m_aiParam.m_lockonAdjustInterval;
		}
		
		return m_aiParam.m_lockonInterval + m_aiParam.m_nolockonAdjustInterval;
	}

	public bool IsOutLockonTarget {
		get {
			bool ret = true;
			if (CurrentTarget == null) {
				return ret;
			}
		
			// == binds tighter than ||, so this reads as out of distance or out of angle. With no
			// target the result is true.
			return m_isOutTargetInLockonDistance || m_isOutTargetInShotAngle == ret;
		}
	}

	public bool IsTapTargeting {
		get {
			return m_isTapTargeting;
		}
	}

	public List<Transform> LockonList {
		get {
			return m_lockonList;
		}
	}

	/// <summary>
	/// Resets per-mode state after Init, a respawn, or a player/partner switch. It hides the pads
	/// and the arrow and refreshes the static controller. For the owned view it also drops part
	/// locks, re-points the camera, redraws markers, restores a stashed tap lock, and sets the SP
	/// gauge interval for the mode.
	/// </summary>
	public override void PlayerModeChangeInit()
	{
		m_isCalcDash = false;
		// Radar icons change only when the CSV DispRadarFlag is 1.
		if(CsvbManager.ActionConstData[(int)ACTION_CONST.DispRadarFlag].m_valueI == 1)
		{
			if(m_simpleInfomation != null)
			{
				m_simpleInfomation.SetRangeIcon(false, true, PlayerMode, true);
				m_simpleInfomation.ChangePlayerIcon(PlayerMode);
			}
		}

		SetDispAttackPad(false);
		setVanishMovePad();
		
		ArrowReset();
		
		if(PlayerMode == PLAYER_MODE.PLAYER)
		{
			if( m_photonView == null )
			{
				m_photonView = gameObject.GetComponentInParent<PhotonView>();
			}

			if( m_photonView.isMine )
			{
				m_playerController = this; // バトル中にPhotonViewがオートで再設定されると、参照切れるので再設定する
			}
		}

		if (m_actionController != null && m_actionController.MyPhotonView != null && m_actionController.MyPhotonView.isMine) {
			
			// Part targets (Lockon_) are released on every mode change while an ordinary
			// CurrentTarget is kept; tap targeting and step-in are reset either way.
			if(CurrentTarget != null && CurrentTarget.name.StartsWith("Lockon_"))
			{
				CurrentTarget = null;
				m_actionController.ReleaseLockon();
			}
			m_isTapTargeting = false;
			m_isStepInto = false;
			
			if(PlayerMode == PLAYER_MODE.PLAYER)
			{
				GameObject savePlayer = PlayerCamera.GetSavePlayer();
				
				// If the camera already holds this object, PullPlayer pulls it back; otherwise
				// SetPlayer points the camera at it.
				if(savePlayer != null && savePlayer == this.gameObject)
				{
					PlayerCamera.PullPlayer();	// 自分のはPullで！
				}
				else
				{
					PlayerCamera.SetPlayer(gameObject);
				}
				
				// ターゲット参照初期化
				// メインターゲット参照初期化
				m_beforeTarget = null;
				TargetMarkerManager.GetTargetMarkerManager().EnabledMainTargetMarker(
					false,
					TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.UI,
					TargetMarkerManager.TargetMarker.MARKER_COLOR.RED
				);
				
				// ターゲットマーカー再描画
				foreach(Transform target in m_targetList) {
					// Sub markers are redrawn for both lists: MODEL style for trigger targets, UI
					// style for lock-on candidates.
					TargetMarkerManager.GetTargetMarkerManager().DispSubTargetMarker(target, true, TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL);
				}
				
				// ロックオンマーカー再描画
				foreach(Transform target in m_lockonList) {
					TargetMarkerManager.GetTargetMarkerManager().DispSubTargetMarker(target, true, TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.UI);
				}

				// ターゲットロックオン状態の再現
				if(MSChangeScript.TmpPlayerCurrentTarget != null && MSChangeScript.TmpPlayerIsTapTargeting) {
					// Restores a tap lock that MSChangeScript stashed and forces AUTO_AIM, so
					// shots follow the restored target.
					CurrentTarget = MSChangeScript.TmpPlayerCurrentTarget;
					m_currentAimMode = AIM_MODE.AUTO_AIM;
					m_isTapLockon = true;
					m_isTapTargeting = true;
				}
				// A lock forced onto this pilot by SetForceLockonTarget is passed to every other
				// pilot. The flag is then cleared so TargetListUpdate resumes normal selection.
				if(m_isForceLockon) {
					SetPartnerLockonTarget(CurrentTarget);
				}
				m_isForceLockon = false;
			}
			else {
				m_currentAimMode = AIM_MODE.AUTO_AIM;
			}

			// SPリキャストをSPアクション種類毎にとる
			float calcValue = 0;
			// The SP gauge interval comes from a different CSV constant for player and partner.
			if(PlayerMode == PLAYER_MODE.PLAYER)
			{
				calcValue = CsvbManager.ActionConstData[(int)ACTION_CONST.PlayerSPRecastInterval].m_valueF;
			}
			else
			{
				calcValue = CsvbManager.ActionConstData[(int)ACTION_CONST.PartnerSPRecastInterval].m_valueF;
			}
			m_actionController.UpdateSPSkillGaugeUpInterval(calcValue);
		}
	}

	/// <summary>
	/// Does nothing until Init has created the partner AI.
	/// </summary>
	public void SetFollowPlayModeMS(Transform followMS, int follow_no)
	{
		if(m_partnerAI == null) {
			return;
		}
		
		m_partnerAI.FollowTarget(followMS, follow_no);
	}

	/// <summary>
	/// Adds every node to the lock-on list without checking for duplicates, creating the list first
	/// if Init has not run yet.
	/// </summary>
	public void SetBossAllPartsNode(Transform[] nodes)
	{
		if(m_lockonList == null) {
			m_lockonList = new List<Transform>();
		}
		foreach(Transform node in nodes) {
			m_lockonList.Add(node);
		}
	}
	/// <summary>
	/// Appends one candidate without a duplicate check. Init clears the list, so call this after
	/// Init.
	/// </summary>
	public void SetTarget(Transform target)
	{
		if(m_lockonList == null) {
			m_lockonList = new List<Transform>();
		}
		
		m_lockonList.Add(target);
	}
	
	public override void MissShotCount(bool hit)
	{
		if(!hit) {
			m_npcAttackAI.MissShotCount();
		}
		else {
			m_npcAttackAI.ClearMissShotCount();
		}
	}
	
	/// <summary>
	/// The flag makes TargetListUpdate return right after its cleanup pass, which freezes the
	/// target. It stays set until a target-list entry dies or PlayerModeChangeInit clears it.
	/// </summary>
	public void SetForceLockonTarget(Transform target)
	{
		m_isForceLockon = false;
		CurrentTarget = target;
		m_isForceLockon = true;
	}
	
	/// <summary>
	/// Snapshots the global pilot list and forces the lock onto every pilot other than this one.
	/// </summary>
	private void SetPartnerLockonTarget(Transform target)
	{
		PilotPlayer[] pilotPlayerList = GlobalReferenceManager.GetPilotPlayerList.ToArray();
		
		for(int i = 0; i < pilotPlayerList.Length; i++) {
			if(pilotPlayerList[i] != this) {
				pilotPlayerList[i].SetForceLockonTarget(target);
			}
		}
	}

	/// <summary>
	/// Needs m_secondMovePad already found. It loads the CSV dash-arrow lengths over the field
	/// defaults below, then hides the arrow.
	/// </summary>
	private void ArrowInit()
	{
		m_line = FindUtilityScript.GetComponentDeep<UISprite>(m_secondMovePad.transform, "line");
		m_lineDashLength = CsvbManager.ActionConstData[(int)ACTION_CONST.VPadLineDashLength].m_valueF;
		m_lineDashPadHeightNearLength = CsvbManager.ActionConstData[(int)ACTION_CONST.VPadLineDashPadHeightNearLength].m_valueF;
		m_lineDashPadWidthNearLength = CsvbManager.ActionConstData[(int)ACTION_CONST.VPadLineDashPadWidthNearLength].m_valueF;
		ArrowReset();
	}
	
	/// <summary>
	/// Hides the arrow by scaling it to zero and clears the dash request, so DashUpdate stops
	/// asking for the long-arrow dash.
	/// </summary>
	public void ArrowReset()
	{
		if(m_line != null)
		{
			m_line.transform.localScale = Vector3.zero;
		}
		
		m_lineDash = false;
	}

	public float m_lineDashLength = 0.4f;
	public float m_lineDashPadHeightNearLength = 0.4f;
	public float m_lineDashPadWidthNearLength = 0.6f;


	/// <summary>
	/// Stretches the arrow from the pad centre to the finger. The length is the centre-to-finger
	/// distance minus half the pad's world width and minus 0.03. Example: distance 0.5 and a pad
	/// 100 wide at lossy scale 0.002 give 0.5 - 0.1 - 0.03 = 0.37. The dash flag uses the untrimmed
	/// distance.
	/// </summary>
	private void ArrowTask(Vector3 tapPos)
	{
		m_lineDash = false;
		
		Vector3 v = (tapPos + m_firstMovePos) * 0.5f;
		
		m_line.transform.position = tapPos;
		Vector3 dl = tapPos - m_firstMovePos;
		float lenX = dl.magnitude - m_firstMovePad.width * m_firstMovePad.transform.lossyScale.x * 0.5f;
		lenX -= 0.03f;
		
		if( lenX > 0f )
		{
			// The local x scale converts the world length into sprite widths, dividing out the
			// parent's world scale; y is a fixed thickness.
			m_line.transform.localScale = new Vector3( ( lenX / m_line.width ) / m_line.transform.parent.lossyScale.x, 0.07f, 1f );
			float radXY = UtilityScript.PositionsToRoll( m_firstMovePos, tapPos );
			m_line.transform.localEulerAngles = new Vector3( 0,0, radXY );

			if( dl.magnitude >= m_lineDashLength )
			{
				m_lineDash = true;
			}
		}
		else
		{
			m_line.transform.localScale = Vector3.zero;
		}
	}

	/// <summary>
	/// Sets up the unit, and the order matters. The action controller comes first, then the target
	/// lists and callbacks, pad sprites, arrow and touch table, and CSV tuning. The AI is built
	/// once, then PlayerModeChangeInit runs, and room state and global registration come last.
	/// </summary>
	public override void Init()
	{
		m_actionController = UtilityScript.GetAddComponent<ActionControllerScript>( gameObject );
		
		if( m_targetSearchCollider == null && m_actionController.TargetSearch != null ) {
			m_targetSearchCollider = m_actionController.TargetSearch.GetComponent<Collider>();
			
			if(m_targetSearchCollider != null) {
				m_targetSearchCollider.gameObject.GetComponent<ColliderCallBackScript>().TriggerEnterCB = TargetEnterCB;
				m_targetSearchCollider.gameObject.GetComponent<ColliderCallBackScript>().TriggerExitCB = TargetExitCB;
			}
		}
		
		if(m_targetList == null) {
			m_targetList = new List<Transform>();
		}
		else {
			m_targetList.Clear();
		}
		if(m_lockonList == null) {
			m_lockonList = new List<Transform>();
		}
		else {
			m_lockonList.Clear();
		}
		
		m_actionController.DeadCB = DeadCB;
		m_actionController.RespawnCB = RespawnCB;
		
		// ロックオンカメラ設置
		if(m_actionController.MyPhotonView.isMine && PlayerMode == PLAYER_MODE.PLAYER)
		{
			PlayerCamera.SetPlayer( gameObject );
		}

		m_isAttack = false;
		m_isAttackPadDisp = false;
		
		m_mainCamera = Camera.main;
		
		// GameObject.camera is the legacy shortcut for the Camera component.
		m_uiCamera = GameObject.FindGameObjectWithTag("UICamera").camera;
		
		m_firstMovePad = GameObject.Find("FirstMovePad").GetComponent<UISprite>();
		m_secondMovePad = GameObject.Find("SecondMovePad").GetComponent<UISprite>();
		m_padMoveParent = m_firstMovePad.transform.parent;
		// Storing the pad's BoxCollider ID lets Update exempt touches that start on the pad from
		// the first-tap NG check.
		BoxCollider tmpBc = m_padMoveParent.GetComponentInChildren<BoxCollider>();
		if(tmpBc != null) {
			m_vpadColliderId = m_padMoveParent.GetComponentInChildren<BoxCollider>().GetInstanceID();
		}

		m_firstAttackPad = GameObject.Find("FirstAttackPad").GetComponent<UISprite>();
		m_firstAttackPad.enabled = true;
		m_secondAttackPad = GameObject.Find("SecondAttackPad").GetComponent<UISprite>();
		m_secondAttackPad.enabled = true;
		
		// Two passes: the first counts the child sprites that carry a TweenScale; the second sizes
		// the tween and timer arrays to that count and fills them in the same order.
		m_secondAttackPadEff = m_secondAttackPad.GetComponentsInChildren<UISprite>();
		int twScNum = 0;
		for (int i = 0; i < m_secondAttackPadEff.Length; i++) {
			TweenScale twsc = m_secondAttackPadEff[i].GetComponent<TweenScale>();
			if(twsc == null) {
				continue;
			}
			twScNum++;
		}
		if(twScNum > 0) {
			m_secondAttackPadTwSc = new TweenScale[twScNum];
			m_secondAttackPadDispCurTime = new float[twScNum];
			twScNum = 0;
			for (int i = 0; i < m_secondAttackPadEff.Length; i++) {
				TweenScale twsc = m_secondAttackPadEff[i].GetComponent<TweenScale>();
				if(twsc == null) {
					continue;
				}
				m_secondAttackPadTwSc[twScNum] = twsc;
				m_secondAttackPadDispCurTime[twScNum] = 0;
				twScNum++;
			}
		}
		
		m_padAttackParent = m_firstAttackPad.transform.parent;
		
		ArrowInit();
		
		InitalizeTouchStatus();

		// Scratch sample ring of the same length as each TouchStatus ring created in
		// CheckTapStatus; DashUpdate relies on that when copying between them.
		m_touchPointArray = new Vector3[m_touchPointArrayNum];
		for(int i = 0; i < m_touchPointArrayNum; i++) {
			m_touchPointArray[i] = Vector3.zero;
		}

		// CSV constants override the Inspector defaults for flick distance, sample interval, left
		// pad sensitivity, long-tap time and tap radius.
		m_flickDistance = CsvbManager.ActionConstData[(int)ACTION_CONST.FlickDistance].m_valueF;
		m_touchPointIntervalTime = CsvbManager.ActionConstData[(int)ACTION_CONST.TapPointIntervalTime].m_valueF;

		m_currentAimMode = AIM_MODE.AUTO_AIM;
		
		m_movePadSensitiveMax = CsvbManager.ActionConstData[(int)ACTION_CONST.LeftPadSensMax].m_valueF;
		m_movePadSensitiveMin = CsvbManager.ActionConstData[(int)ACTION_CONST.LeftPadSensMin].m_valueF;
		
		m_longtapShotTime = CsvbManager.ActionConstData[(int)ACTION_CONST.LongTapShotTime].m_valueF;
		m_tapShotRadius = CsvbManager.ActionConstData[(int)ACTION_CONST.TapShotRadius].m_valueF;

		// Ranged bullet types enable semi-auto shooting; other types leave the flag as it was.
		switch((UnitParameter.PhotonBulletType)m_actionController.UnitParameter.m_bulletType) {
		
		case UnitParameter.PhotonBulletType.Gun:
		case UnitParameter.PhotonBulletType.Beam:
		case UnitParameter.PhotonBulletType.Laser:
		case UnitParameter.PhotonBulletType.Throwing:
		case UnitParameter.PhotonBulletType.Homing:
			m_isSemiAutoAttack = true;
			break;
		}
		
		// The AI is built only on the first Init; later Inits keep the existing partner AI and its
		// pattern scripts.
		if( m_partnerAI == null )
		{
			m_structure = GameObject.Find( "Background(Render)" );
			
			InitAI();
			
			m_partnerAI = new PartnerAIScript();
			m_partnerAI.Init( m_actionController );
			m_partnerAI.FollowPatternAI = m_npcPatrolAI;
			m_partnerAI.AttackPatternAI = m_npcAttackAI;
			m_partnerAI.AIparam = m_aiParam;
			m_partnerAI.FollowTarget();
			
			// In PARTNER mode, TargetListUpdate favours units of this range type when choosing a
			// target.
			m_partnerAI.PilotPriorityTargetType = MissionManager.MSRangeType.Middle;
		}
		
		// Runs after the lists, pads and AI exist, because it redraws markers and reads the photon
		// view.
		PlayerModeChangeInit();

		if (m_stageManager == null) {
			m_stageManager = PhotonStageManager.Ref;
		}

		// Room tracking restarts, so PasswayInfoUpdate treats the first room it finds as newly
		// entered.
		m_currentOnPassway = PASSWAY.NONE;
		m_currentRoomNo = -1;
		m_beforeRoomNo = -1;
        
        GlobalReferenceManager.AddPilotPlayer( this );

		// While a mission is active, the unit is put into ghost state through the action
		// controller.
		if (MissionManager.Ref != null) {
			m_actionController.ForceGhost ();
		}
	}
	
	/// <summary>
	/// Clears pad and dash state and the pad centres without touching visibility.
	/// </summary>
	public void InitPad()
	{
		m_isMove = false;
		m_isAttack = false;
		m_isAttackPadDisp = false;
		m_firstMovePos = Vector3.zero;
		m_firstAttackPos = Vector3.zero;
		m_currentMoveRestTime = 0;
		m_currentAttackRestTime = 0;
		m_isMoveStart = false;

		m_isCalcDash = false;
	}
	
	/// <summary>
	/// Builds the patrol and attack AI from the stored patterns and the CSV row, and applies that
	/// row's parameters and aim error to the action controller.
	/// </summary>
	void InitAI()
	{
		// Placeholder patterns are resolved by GetRandomEnum with adjust -2, which leaves out the
		// last two array positions.
		if( m_npcPatrolAIPattern == PARTNER_FOLLOW_AI_PATTERN.RANDOM || m_npcPatrolAIPattern == PARTNER_FOLLOW_AI_PATTERN.Nop )
		{
			m_npcPatrolAIPattern = GetRandomEnum<PARTNER_FOLLOW_AI_PATTERN>( -2 );
		}
		
		if( m_npcAttackAIPattern == NPC_ATTACK_AI_PATTERN.RANDOM || m_npcAttackAIPattern == NPC_ATTACK_AI_PATTERN.Nop )
		{
			m_npcAttackAIPattern = GetRandomEnum<NPC_ATTACK_AI_PATTERN>( -2 );
		}
		
		m_aiParam = CsvbManager.NPCAIParam[m_csvAIPatternNo];
		NPCAIParameter param = m_aiParam;
		
		m_actionController.AdjustParameter( param );
		m_actionController.SetErrorAimAngle( param.m_errorAimAngle, param.m_errorAimAngleWidth );
		
		m_lockonType = (NPCAIParameter.LockonType)param.m_lockonType;
		
		if( m_npcPatrolAI == null )
		{
			m_npcPatrolAI = new NPCAIScript();
		}
		
		// the follow task's stall check measures from its nav target (TaskFollow reads it): the unit itself, none other is made
		m_npcPatrolAI.Init( m_actionController, m_structure, transform );
		
		switch( m_npcPatrolAIPattern )
		{
		case PARTNER_FOLLOW_AI_PATTERN.FOLLOW:
			m_npcPatrolAI.Follow( 10f );
			break;
			
		case PARTNER_FOLLOW_AI_PATTERN.Nop:
		default:
			m_npcPatrolAI.EndStay( false, false, false );
			break;
		}
		
		// Walk distance band for the attack AI, zero unless set below. Short range adds a CSV
		// constant to the collider radius. Middle and Long multiply a CSV rate by the lock-on
		// distance, or by plain bullet range for PARTNER_TARGETING and TARGETING. Example: bullet
		// range 40 with a rate of 0.5 gives 20.
		float minWalkDist = 0;
		float maxWalkDist = 0;
		
		switch( m_actionController.UnitType )
		{
		case MissionManager.MSRangeType.Short:
			minWalkDist = m_actionController.CharacterColliderRadius + CsvbManager.ActionConstData[(int)ACTION_CONST.AIMinDistanceShortRangeRate].m_valueF;
			break;
			
		case MissionManager.MSRangeType.Middle:
			if( m_npcAttackAIPattern != NPC_ATTACK_AI_PATTERN.PARTNER_TARGETING && m_npcAttackAIPattern != NPC_ATTACK_AI_PATTERN.TARGETING )
			{
				minWalkDist = GetLockonDistance( true ) * CsvbManager.ActionConstData[(int)ACTION_CONST.AIMinDistanceMiddleRangeRate].m_valueF;
				maxWalkDist = GetLockonDistance( true ) * CsvbManager.ActionConstData[(int)ACTION_CONST.AIMaxDistanceMiddleRangeRate].m_valueF;
			}
			else
			{
				minWalkDist = m_actionController.bulletRange * CsvbManager.ActionConstData[(int)ACTION_CONST.AIMinDistanceMiddleRangeRate].m_valueF;
				maxWalkDist = m_actionController.bulletRange * CsvbManager.ActionConstData[(int)ACTION_CONST.AIMaxDistanceMiddleRangeRate].m_valueF;
			}
			break;
			
		case MissionManager.MSRangeType.Long:
			if( m_npcAttackAIPattern != NPC_ATTACK_AI_PATTERN.PARTNER_TARGETING && m_npcAttackAIPattern != NPC_ATTACK_AI_PATTERN.TARGETING )
			{
				minWalkDist = GetLockonDistance( true ) * CsvbManager.ActionConstData[(int)ACTION_CONST.AIMinDistanceLongRangeRate].m_valueF;
				maxWalkDist = GetLockonDistance( true ) * CsvbManager.ActionConstData[(int)ACTION_CONST.AIMaxDistanceLongRangeRate].m_valueF;
			}
			else
			{
				minWalkDist = m_actionController.bulletRange * CsvbManager.ActionConstData[(int)ACTION_CONST.AIMinDistanceLongRangeRate].m_valueF;
				maxWalkDist = m_actionController.bulletRange * CsvbManager.ActionConstData[(int)ACTION_CONST.AIMaxDistanceLongRangeRate].m_valueF;
			}
			break;
		}
		
		if( m_npcAttackAI == null )
		{
			m_npcAttackAI = new NPCAIScript();
		}
		
		// Initialised with whatever CurrentTarget is at this moment, often null; AutoModeAttack
		// later hands it the real target through UpdateTarget.
		m_npcAttackAI.Init( m_actionController, m_structure, CurrentTarget );
		m_npcAttackAI.m_missingTargetCB = () => { return; }; // 見失った時の条件分岐用にスルーで返り値を返して条件を成立させる
		
		// Most patterns queue a TargetingStay of m_lockonStayTime followed by a movement task.
		// KEEP_DISTANCE and PARTNER_TARGETING share PartnerTargeting, FREEZE only ends the stay,
		// and END_STAY or unknown values end targeting.
		switch( m_npcAttackAIPattern )
		{
		case NPC_ATTACK_AI_PATTERN.END_STAY:
			m_npcAttackAI.EndTargetingStay();
			break;
			
		case NPC_ATTACK_AI_PATTERN.RANDOM_WALK:
			m_npcAttackAI.TargetingStay( m_aiParam.m_lockonStayTime );
			m_npcAttackAI.RandomWalk(
				m_aiParam.m_lockonMoveTime,
				3f,
				4f
				);
			break;
			
		case NPC_ATTACK_AI_PATTERN.RANDOM_DASH:
			m_npcAttackAI.TargetingStay( m_aiParam.m_lockonStayTime );
			m_npcAttackAI.RandomDash();
			break;
			
		case NPC_ATTACK_AI_PATTERN.GUARD:
			m_npcAttackAI.TargetingStay( m_aiParam.m_lockonStayTime );
			m_npcAttackAI.AreaRandomWalk(
				m_aiParam.m_lockonMoveTime,
				3f,
				4f
				);
			break;
			
		case NPC_ATTACK_AI_PATTERN.KEEP_DISTANCE:
			m_npcAttackAI.TargetingStay( m_aiParam.m_lockonStayTime );
			m_npcAttackAI.PartnerTargeting(
				m_aiParam.m_lockonMoveTime,
				maxWalkDist,
				minWalkDist
				);
			break;
			
		case NPC_ATTACK_AI_PATTERN.TARGETING:
			m_npcAttackAI.TargetingStay( m_aiParam.m_lockonStayTime );
			m_npcAttackAI.TargetingWalk(
				m_aiParam.m_lockonMoveTime,
				maxWalkDist,
				minWalkDist
				);
			break;
			
		case NPC_ATTACK_AI_PATTERN.TARGETING_DASH:
			m_npcAttackAI.TargetingStay( m_aiParam.m_lockonStayTime );
			m_npcAttackAI.RandomCountTargetingDash(
				m_aiParam.m_lockonMoveTime,
				minWalkDist
				);
			break;
			
		case NPC_ATTACK_AI_PATTERN.TARGETING_RANDOM:
			m_npcAttackAI.TargetingStay( m_aiParam.m_lockonStayTime );
			m_npcAttackAI.RandomCountTargetingWalkAndDash(
				m_aiParam.m_lockonMoveTime,
				maxWalkDist,
				minWalkDist,
				2.0f,
				minWalkDist
				);
			break;
			
		case NPC_ATTACK_AI_PATTERN.ESCAPE:
			m_npcAttackAI.TargetingStay( m_aiParam.m_lockonStayTime );
			m_npcAttackAI.Escape();
			break;
			
		case NPC_ATTACK_AI_PATTERN.ESCAPE_DASH:
			m_npcAttackAI.TargetingStay( m_aiParam.m_lockonStayTime );
			m_npcAttackAI.EscapeDash();
			break;
			
		case NPC_ATTACK_AI_PATTERN.FREEZE:
			m_npcAttackAI.EndStay( false, false, false );
			break;
			
		case NPC_ATTACK_AI_PATTERN.PARTNER_TARGETING:
			m_npcAttackAI.TargetingStay( m_aiParam.m_lockonStayTime );
			m_npcAttackAI.PartnerTargeting(
				m_aiParam.m_lockonMoveTime,
				maxWalkDist,
				minWalkDist
				);
			break;
			
		default:
			m_npcAttackAI.EndTargetingStay();
			break;
		}
	}
	
	/// <summary>
	/// For the player, the pads are parked at 10000, off screen, and disabled so they do not linger
	/// after the unit goes. In every mode, markers are hidden and the pilot leaves the global list.
	/// </summary>
	void OnDestroy()
	{
		if(PlayerMode == PLAYER_MODE.PLAYER)
		{
			if(m_firstMovePad != null)
			{
				m_firstMovePad.transform.position = new Vector3(10000f, 10000f, 0);
			}
			if(m_secondMovePad != null)
			{
				m_secondMovePad.transform.position = new Vector3(10000f, 10000f, 0);
			}
			
			if(m_firstAttackPad != null)
			{
				m_firstAttackPad.transform.position = new Vector3(10000f, 10000f, 0);
				m_firstAttackPad.enabled = false;
			}
			if( m_secondAttackPad != null )
			{
				m_secondAttackPad.transform.position = new Vector3(10000f, 10000f, 0);
				m_secondAttackPad.enabled = false;
			}
			if(m_padMoveParent)
			{
				m_padMoveParent.position = new Vector3(10000f, 10000f, 0);
			}
			
			SetDispVirtualPad(false);
			SetDispAttackPad(false);
		}

		// タゲマ初期化
		TargetMarkerManager.GetTargetMarkerManager().AllHiddenMarker();
        
        GlobalReferenceManager.RemovePilotPlayer( this );
	}

	/// <summary>
	/// Called from DeadCB. Clears step-in; for the player it also hides pads and markers and
	/// switches the MS. It then empties the trigger target list before releasing the current
	/// target.
	/// </summary>
	void OnGhost()
	{
		m_isStepInto = false;
		
		if(PlayerMode == PLAYER_MODE.PLAYER)
		{
			if(m_firstAttackPad != null)
			{
				m_firstAttackPad.enabled = false;
			}
			if(m_secondAttackPad != null)
			{
				m_secondAttackPad.enabled = false;
			}
			// UIを消す
			SetDispVirtualPad(false);
			SetDispAttackPad(false);
			
			MSChangeScript.ChangePlayerModeMS();
			
			// ターゲットマーカーを消す
			TargetMarkerManager.GetTargetMarkerManager().AllDispHiddenMarker();
		}
		
		// ロックオン初期化
		for(int i = m_targetList.Count - 1; i >= 0; i--) {
			m_targetList.RemoveAt(i);
		}
		CurrentTargetLost();	// ゴーストに入る前に実行すること！DeadCB関数内の実行順は無視。
	}
	
	/// <summary>
	/// After a respawn the mode state is rebuilt and the partner AI returns to following.
	/// </summary>
	void RespawnCB()
	{
		PlayerModeChangeInit();
		m_partnerAI.FollowTarget();
	}

	void OnLeftRoom()
	{
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	void Start()
	{
		// Gets or adds the navigation component that auto mode uses on fixed maps.
		m_navi = UtilityScript.GetAddComponent<EasyNavi>( gameObject );
		
		m_tapOffset = new Vector3( UnityEngine.Random.Range( 0.001f, 0.01f ), UnityEngine.Random.Range( 0.001f, 0.01f ), 0 );
	}

	/// <summary>
	/// Rebuilt by AutoModeAttack on each auto-mode frame from the mission's non-ghost enemies; auto
	/// movement only happens while it is empty.
	/// </summary>
	List<ActionControllerScript> m_autoModeEnemyList = new List<ActionControllerScript>();

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		// Per-frame order. The touch table refreshes first. Then come early exits for ghosts, zero
		// time scale, special pause, cut-in and special-action states, and the direction camera,
		// followed by input sampling; non-owned views stop there. The owned view refreshes targets
		// and passway, then runs either the partner branch or the player branch.
		if( MissionManager.Ref == null ) {
			return;
		}

		// Runs before the ghost check so the finger table stays current and slots do not go stale
		// while the unit is dead.
		CheckTapStatus();
		
		if( m_actionController.IsGhost )
		{
			return;
		}
		
		if (GlobalGameTimeManager.Instance.TimeScale <= 0f) {
			return;
		}
		
		// 爆発地点作制御をしていないので、効果時間アクションがが終わったらここで作成
		if(m_actionController.IsFinishedSpSkillUncontrollableTime && m_actionController.CurrentMoveState == ActionControllerScript.MOVE_STATE.SP_ACTION && 
			Input.GetMouseButtonDown(0) && m_actionController.MyPhotonView.isMine) {
			// A click ends a special action once its uncontrollable time has passed.
			m_actionController.MyPhotonView.RPC( "SpSkillEnd", PhotonTargets.All );
		}

		// スペシャルポーズ中は処理を止める
		if( SpecialPause.Ref.IsPause )
		{
			return;
		}

		// The states listed first belong to appearance, retreat and special sequences, where input
		// is ignored; the remaining states fall through.
		switch( m_actionController.CurrentMoveState )
		{
		case ActionControllerScript.MOVE_STATE.APPEAR:
		case ActionControllerScript.MOVE_STATE.RETREAT:
		case ActionControllerScript.MOVE_STATE.SP_SKILL_CUTIN:
		case ActionControllerScript.MOVE_STATE.SP_ACTION_BEFORE:
		case ActionControllerScript.MOVE_STATE.SP_ACTION_BEFORE_WAIT:
		case ActionControllerScript.MOVE_STATE.SP_ACTION_START:
		case ActionControllerScript.MOVE_STATE.SP_ACTION:
		case ActionControllerScript.MOVE_STATE.SP_ACTION_AFTER:
		case ActionControllerScript.MOVE_STATE.SP_TO_STRIKERS_BURST_BEFORE_WAIT:
		case ActionControllerScript.MOVE_STATE.STRIKERS_BURST_BEFORE:
		case ActionControllerScript.MOVE_STATE.STRIKERS_BURST_BEFORE_WAIT:
		case ActionControllerScript.MOVE_STATE.STRIKERS_BURST_ZOOMUP_START:
		case ActionControllerScript.MOVE_STATE.STRIKERS_BURST_ZOOMUP_WAIT:
		case ActionControllerScript.MOVE_STATE.STRIKERS_BURST_START:
		case ActionControllerScript.MOVE_STATE.STRIKERS_BURST_ACTION:
		case ActionControllerScript.MOVE_STATE.STRIKERS_BURST_ACTION_AFTER:
			return;
			
		case ActionControllerScript.MOVE_STATE.STAY:
		case ActionControllerScript.MOVE_STATE.DASH:
		case ActionControllerScript.MOVE_STATE.STEP:
		case ActionControllerScript.MOVE_STATE.UNMOVED:
		case ActionControllerScript.MOVE_STATE.ATTACK_TURN:
		case ActionControllerScript.MOVE_STATE.JUMP:
		case ActionControllerScript.MOVE_STATE.DAMAGE:
		default:
			break;
		}

		if( PlayerCamera.IsPlayingDirectionCamera() )
		{
			return;
		}

		m_getMouseButtonDown = Input.GetMouseButtonDown( 0 );
		m_getMouseButtonUp = Input.GetMouseButtonUp( 0 );
		m_getMouseButton = Input.GetMouseButton( 0 );
		
		// Remote copies sample the mouse state but do nothing else.
		if (!m_actionController.MyPhotonView.isMine) {
			return;
		}

		// Passwayが変わっているか調べる
		TargetListUpdate();
		// Passway state must be fresh before auto mode decides where to walk.
		PasswayInfoUpdate();

		// アプリケーション設定
		m_enableDash = StorageData.saveData.m_appData.m_enableDash;
		m_enableJump = StorageData.saveData.m_appData.m_enableJump;
		m_enableAutoShot = StorageData.saveData.m_appData.m_enableAutoAttack;
		
		// パッド固定配置のOFF・ONの切替時のケア
		if( PauseMenu.Ref != null && PauseMenu.Ref.IsPadFixedMode )
		{
			// Fixed-pad mode keeps the move pad visible every frame.
			SetDispVirtualPad( true );
		}
		
		// Partner branch: applies the CSV aim error, damage recovery, the AI update and
		// manual-style shooting, advances its own interval timer, then returns.
		if(PlayerMode == PLAYER_MODE.PARTNER) {

			// 発射誤差動的変更
			m_actionController.SetErrorAimAngle(
				(int)CsvbManager.ActionConstData[(int)ACTION_CONST.AIPartnerErrorAngle].m_valueI,
				(int)CsvbManager.ActionConstData[(int)ACTION_CONST.AIPartnerErrorAngleWidth].m_valueI
			);

			DamagedUpdate();
			if(!m_actionController.IsStepIntoTargeting && !m_actionController.IsSaberMove) {	// 殴り込みターゲティング中のAI処理はステップイン処理を止めないために抜ける
				m_partnerAI.Update();
			}
			
			ManualAimResultUpdate();
		
			// The partner's interval timer advances here, once per frame.
			m_shotIntervalCurrentTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			
			return;
		}
		else {
			// 精度補正のリセット
			m_actionController.ResetErrorAimAngle();
		}
		
		// For each finger on its Began frame, a short ray along +z from the tap point tests the UI
		// layers. A hit on anything but the move pad's collider marks the touch NG, so pad, shot
		// and flick logic ignore that finger.
		for(int i = 0; i < m_tapstatus.Length; i++) {
			if(m_tapstatus[i] == null) {
				continue;
			}
			if(m_tapstatus[i].m_phase != TouchPhase.Began) {
				continue;
			}
			Vector3 uiToWorld = m_uiCamera.ScreenToWorldPoint(m_tapstatus[i].m_position);
			Vector3 tapPosition = uiToWorld;
			tapPosition.z = -0.5f;
			Vector3 dir = new Vector3(0, 0, 1);
			Ray ray = new Ray(tapPosition, dir);
			RaycastHit rayHit = new RaycastHit();
			string[] hitLayers = {"UILayer1", "UI"};
			m_tapstatus[i].m_firstTapNG = Physics.Raycast(ray, out rayHit, 1, LayerMask.GetMask(hitLayers));
			if(m_tapstatus[i].m_firstTapNG && rayHit.collider.GetInstanceID() == m_vpadColliderId) {
				m_tapstatus[i].m_firstTapNG = false;
			}
			Debug.Log("m_tapstatus["+ i + "].m_firstTapNG:" + m_tapstatus[i].m_firstTapNG);
		}

		// autoShot starts true and is cleared by any press, hold or release. A release while auto
		// mode is off, in an auto-capable setup, starts a delay. Example: with no further touch,
		// the count passes m_autoModeTapReleaseTime after just over 0.7 s and auto mode resumes.
		bool autoShot = true;
		
		if(m_getMouseButton || m_getMouseButtonUp) {
			autoShot = false;
			m_isAutoModeTapRelease = false;
			m_autoModeTapReleaseTimeCount = 0;
		}

		if(IsUseAutoMode && !m_isAutoModeOn && m_getMouseButtonUp) {
			autoShot = false;
			m_isAutoModeTapRelease = true;
		}
		
		if(m_isAutoModeTapRelease) {
			autoShot = false;
			m_autoModeTapReleaseTimeCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			
			if(m_autoModeTapReleaseTimeCount > m_autoModeTapReleaseTime) {
				autoShot = true;
			}
		}
		
		// These two run in both the auto and manual paths: the tap-lock timeout and the attack pad
		// effects.
		TargetAimLimitUpdate();
		AttackPadUpdate();
		
		if( !m_autoModeDeterrence ) {	// オートモードが阻害されている場合は手動操作
			// Auto mode takes over the rest of the frame when it is available and not held back by
			// a recent touch; AutoModeInit runs once on the switch.
			if(IsUseAutoMode && autoShot) {
				if(!m_isAutoModeOn) {
					AutoModeInit();
				}
				
				m_isAutoModeOn = true;
				DamagedUpdate();
				AutoModeUpdate();
				return;
			}
			else {	// オートエイムから変更になった時に必要
				m_isAutoModeOn = false;
			}
		}
		else {
			m_isAutoModeOn = false;
		}
		// オートモード中以外でのセミオートモードの射撃・効果計測
		if(IsUseAutoMode && m_isSemiAutoAttack && m_actionController.CurrentMoveState != ActionControllerScript.MOVE_STATE.DASH) {
			// Outside auto mode, ranged units still fire at the target while not dashing.
			SemiAutoModeAttack();
		}
		
		// 左右移動Padのタッチ判定中
		int touchCount = Input.touches.Length;
		// The first finger to begin while the static m_firstTapNG is false becomes the pad finger
		// and is reported as a mouse press. The break means at most one finger is claimed per
		// frame.
		if(touchCount > 0) {
			for(int i = 0; i < touchCount; i++) {
				Touch touch = Input.GetTouch(i);
				if(touch.phase == TouchPhase.Began) {
					if(m_padTouchId == -1 && !m_firstTapNG) {
						m_padTouchId = touch.fingerId;
						m_getMouseButton = true;
						m_getMouseButtonDown = true;
						m_getMouseButtonUp = false;
						break;
					}
				}
				else if(touch.phase == TouchPhase.Ended) {
				   if(touch.fingerId == m_padTouchId)
					{
						m_padTouchId = -1;
					}
				}
			}
		}
		else {
			m_padTouchId = -1;
		}
		
		// While stunned, touches go to the swipe-release logic and the unit gets no pad movement.
		if( !DecreaseStunDownTime() )
		{
			if(m_isUseVirtualPad) {
				VirtualPadControlForPC();
			}
			else {
				PCControl();
			}
		}
		
		// ロックオンマーカー処理
		TargetMarkerUpdate();

		if(PlayerMode == PLAYER_MODE.PLAYER) {
			if(m_photonView == null) {
				m_photonView = gameObject.GetComponentInParent<PhotonView>();
			}

			if(m_photonView.isMine) {
				m_playerController = this; // バトル中にPhotonViewがオートで再設定されると、参照切れるので再設定する
			}
		}
		
	}

	/// <summary>
	/// On a release frame with no fresh press, a pending shot lock and step-in request are cleared
	/// after every Update has run.
	/// </summary>
	void LateUpdate()
	{
		if(!m_getMouseButtonDown && m_getMouseButtonUp && m_isTapTargetingShotLock) {
			m_isTapTargetingShotLock = false;
			m_isStepInto = false;
		}
	}

	/// <summary>
	/// Keyboard and mouse path, used when m_isUseVirtualPad is false. Shift runs at accelerator 2,
	/// Alt walks at 1.5, otherwise 1, with the axes taken from the input manager.
	/// </summary>
	private void PCControl()
	{
		float accelerator = 0;
		bool isRun = false;
		
		if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
		{
			accelerator = 2f;
			isRun = true;
		}
		else if(Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.LeftAlt))
		{
			accelerator = 1.5f;
			isRun = false;
		}
		else
		{
			accelerator = 1f;
			isRun = false;
		}
		
		float horizontalValue = Input.GetAxis("Horizontal");
		float virticalValue = Input.GetAxis("Vertical");
		
		m_actionController.ManualMove(accelerator,
										horizontalValue,
										virticalValue,
										isRun,
										null);

		if(Input.GetButton("Jump"))
		{
			m_actionController.ManualJump();
		}

		if(m_actionController.IsFire)
		{
			Vector3 point = Vector3.zero;
			// The fire point is where the mouse ray hits the Hill Obstacle layer, or the world
			// origin if the ray hits nothing.
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);	// マウスカーソルの位置からRayを飛ばす
			RaycastHit ground = new RaycastHit();
			int hilllayer = 1 << LayerMask.NameToLayer("Hill Obstacle");
			if (Physics.Raycast( ray, out ground, Mathf.Infinity, hilllayer )) {	// 飛ばしたRayを自分以外に当てる
				point = ground.point;
			}
			m_actionController.Fire( point );
		}
	}

	/// <summary>
	/// Splits the screen at the pad parent's x origin: a touch that starts on the left drives
	/// movement, one on the right drives shooting. Drag vectors are rotated 45 degrees about z, so
	/// dragging straight up (0,1) becomes (-0.707, 0.707).
	/// </summary>
	private void VirtualPadControl()
	{
		if(m_currentMoveRestTime > 0) {
			m_currentMoveRestTime -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;

			if(m_currentMoveRestTime <= 0) {
				m_isMove = false;
				if(m_secondMovePad != null) {
					UtilityScript.SetBehaviourEnableChildren<UISprite>(m_secondMovePad, false);
				}
			}
		}
		if(m_currentAttackRestTime > 0) {
			m_currentAttackRestTime -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			
			if(m_currentAttackRestTime <= 0) {
				m_isAttack = false;
				m_firstAttackPad.enabled = false;
				m_secondAttackPad.enabled = false;
			}
		}
		
		float accelerator = 0;
		bool isRun = false;
		float horizontalValue = 0;
		float virticalValue = 0;
		int touchCount = Input.touchCount;
		if(touchCount > 0) {
			for(int i = 0; i < touchCount; i++) {
				Touch touch = Input.GetTouch(i);
				if(touch.phase == TouchPhase.Began) {
					Vector3 uiToWorld = m_uiCamera.ScreenToWorldPoint((Vector3)touch.position);
					Vector3 uiPadPos = m_padMoveParent.InverseTransformPoint(uiToWorld);
					if(uiPadPos.x < 0 && m_currentMoveRestTime <= 0) {
						m_moveTouchId = touch.fingerId;
						m_isMove = true;
						m_firstMovePos = uiPadPos;
						
						SetDispVirtualPad(true);
						
						m_firstMovePad.transform.localPosition = uiPadPos;
						m_secondMovePad.transform.localPosition = m_firstMovePad.transform.localPosition;
					}
					if(uiPadPos.x >= 0 && m_currentAttackRestTime <= 0) {
						m_attackTouchId = touch.fingerId;
						m_isAttack = true;
						m_firstAttackPos = uiPadPos;
						
						m_firstAttackPad.enabled = true;
						m_secondAttackPad.enabled = true;
						m_firstAttackPad.transform.localPosition = uiPadPos;
						m_secondAttackPad.transform.localPosition = m_firstAttackPad.transform.localPosition;
					}
				}
				else if(touch.phase == TouchPhase.Ended) {
					if(m_isMove && m_moveTouchId == touch.fingerId) {
						m_currentMoveRestTime = m_padDispTime;
					}
					if(m_isAttack && m_attackTouchId == touch.fingerId) {
						m_currentAttackRestTime = m_padDispTime;
					}
				}
				
				if(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
					Vector3 uiToWorld = m_uiCamera.ScreenToWorldPoint((Vector3)touch.position);
					Vector3 uiPadPos = m_padMoveParent.InverseTransformPoint(uiToWorld);
					if(uiPadPos.x < 0 && m_isMove && m_moveTouchId == touch.fingerId) {
						m_currentMoveRestTime = 0f;
						
						float dist = Vector3.Distance(uiPadPos, m_firstMovePos);
						
						if(dist > m_movePadSensitiveMin) {
							isRun = true;
							
							Vector3 rotatePos = Quaternion.Euler(0, 0, 45) * (uiPadPos - m_firstMovePos);
							
							accelerator = 2.0f;

							Vector3 nor = Vector3.Normalize(rotatePos);
							horizontalValue = nor.x;
							virticalValue = nor.y;
						}
						
						
						if(dist < m_movePadSensitiveMax) {
							m_secondMovePad.transform.localPosition = uiPadPos;
						}
						else {
							Vector3 nor = Vector3.Normalize(uiPadPos - m_firstMovePos);
							m_secondMovePad.transform.localPosition = m_firstMovePos + (nor * m_movePadSensitiveMax);
						}
					}
					
					if(uiPadPos.x >= 0 && m_isAttack && m_attackTouchId == touch.fingerId) {
						m_currentAttackRestTime = 0f;
						
						float dist = Vector3.Distance(uiPadPos, m_firstAttackPos);
						
						if(dist > m_attackPadSensitiveMin) {
							Vector3 rotatePos = Quaternion.Euler(0, 0, 45) * (uiPadPos - m_firstAttackPos);
							
							// The rotated drag's y maps to world z and its z to world y, giving a
							// point offset from the unit to fire at.
							m_actionController.Fire(transform.position + new Vector3(rotatePos.x, rotatePos.z, rotatePos.y));
						}
						
						if(dist < m_attackPadSensitiveMax) {
							m_secondAttackPad.transform.localPosition = uiPadPos;
						}
						else {
							Vector3 nor = Vector3.Normalize(uiPadPos - m_firstAttackPos);
							m_secondAttackPad.transform.localPosition = m_firstAttackPos + (nor * m_attackPadSensitiveMax);
						}
					}
				}
			}
		}
		
		m_actionController.ManualMove(accelerator, horizontalValue, virticalValue, isRun, null);
	}

	/// <summary>
	/// Shows the attack pad one call after a tap began if the shot finger is still the attack
	/// finger; otherwise it advances the pad effect timers.
	/// </summary>
	private void AttackPadUpdate()
	{
		if(m_isAttackPadDisp && m_shotTouchId == m_attackTouchId) {
			
			m_isAttackPadDisp = false;
			SetDispAttackPad(true);
			
			return;	// アタック直下にパッドがくると、エネミーとの位置かぶりで発射に迷惑かけるので処理抜け
		}
		else {
			
			IsAttackPadPlayEff(m_secondAttackPadTwSc);
		}
	}

	/**
	 * 上側（実際の画面では左側）に表示されるバーチャルパッドによる
	 * タッチ毎の制御を行う。ここでは、方向キーを画面中央寄りに配置している
	 * 親要素指定なし移動（相対移動）
	 **/
	private void VirtualPadControlForPC()
	{
		// Manual control for touch or mouse. The movement outputs are zeroed and the tap point is
		// read from the pad finger or the mouse. Then pad and flick handling (skipped while
		// m_isTapLockon), status, aim mode, tap lock-on, and finally movement and shooting run in
		// that order.
		m_accelerator = 0;
		m_isRun = false;
		m_horizontalValue = 0;
		m_virticalValue = 0;

		m_tapPosition = m_uiCamera.ScreenToWorldPoint(Input.mousePosition);
		m_tapPosition += m_tapOffset;
		int touchCount = Input.touchCount;
		// When touches exist but no pad finger is claimed, the first touch makes this frame report
		// a mouse release.
		if(touchCount > 0) {
			for(int i = 0; i < touchCount; i++) {
				Touch touch = Input.GetTouch(i);
				if(m_padTouchId != -1) {
					if(touch.fingerId == m_padTouchId) {
						m_tapPosition = m_uiCamera.ScreenToWorldPoint((Vector3)touch.position);
						break;
					}
				}
				else {
					m_getMouseButton = false;
					m_getMouseButtonDown = false;
					m_getMouseButtonUp = true;
					break;
				}
			}
		}
		
		// m_isTapLockon is set only when PlayerModeChangeInit restores a lock, and TargetAimUpdate
		// clears it on every unpaused call. This check therefore skips pad input only until the
		// next unpaused frame.
		if(!m_isTapLockon) {
			PadUpdate();
			DashUpdate();
		}
		
		StatusUpdate();
		ManualAimUpdate();
		TargetAimUpdate();
		ResultUpdate();
	}

	// 移動パッド表示切替
	public void SetDispVirtualPad(bool onOff)
	{
		// Shows or hides the move pad's children; hiding also disables the two pad sprites
		// themselves and resets the arrow.
		if(m_firstMovePad != null)
		{
			UtilityScript.SetBehaviourEnableChildren<UISprite>(m_firstMovePad, onOff);
		}

		if(m_secondMovePad != null)
		{
			UtilityScript.SetBehaviourEnableChildren<UISprite>(m_secondMovePad, onOff);
		}

		if(!onOff && m_firstMovePad != null && m_secondMovePad != null)
		{
			m_firstMovePad.enabled = false;
			m_secondMovePad.enabled = false;
			ArrowReset();
		}
	}
	
	// 攻撃パッド表示切替
	public void SetDispAttackPad(bool onOff)
	{
		// Toggles the attack pad's children. Showing starts one effect tween; hiding stops all
		// tweens and disables both pad sprites.
		if(m_firstAttackPad != null)
		{
			UtilityScript.SetBehaviourEnableChildren<UISprite>(m_firstAttackPad, onOff);
		}

		if(m_secondAttackPad != null)
		{
			UtilityScript.SetBehaviourEnableChildren<UISprite>(m_secondAttackPad, onOff);
		}
		attackPadPlayEff(m_secondAttackPadTwSc, onOff);
	}
	
	/// <summary>
	/// Parks the move pad sprites at 10000, off screen, without disabling them.
	/// </summary>
	public void setVanishMovePad()
	{
		if(m_firstMovePad != null)
		{
			m_firstMovePad.transform.position = new Vector3(10000f, 10000f, 0);
		}
		
		if(m_secondMovePad != null)
		{
			m_secondMovePad.transform.position = new Vector3(10000f, 10000f, 0);
		}
	}
	
	/// <summary>
	/// On show, starts the first tween whose timer is idle, placed at the second pad's position; if
	/// all are playing, slot 0 restarts. Example: with three tweens and slots 0 and 1 busy, slot 2
	/// starts.
	/// </summary>
	private void attackPadPlayEff(TweenScale[] twsc, bool isDisp = true) {
		
		if(twsc == null) {
			return;
		}

		if(!isDisp) {
			for (int i = 0; i < twsc.Length; i++) {
				twsc[i].enabled = false;
				twsc[i].ResetToBeginning();
				m_secondAttackPadDispCurTime[i] = 0;
			}
			m_firstAttackPad.enabled = false;
			m_secondAttackPad.enabled = false;
			return;
		}
		
		bool bi = true;
		
		for (int i = 0; i < twsc.Length; i++) {
			bool isUI = m_secondAttackPadDispCurTime[i] > 0;
			if(isUI) {
				continue;
			}
			
			m_secondAttackPadDispCurTime[i] = twsc[i].duration;
			m_secondAttackPadEff[i].transform.position = m_secondAttackPad.transform.position;
			twsc[i].enabled = true;
			twsc[i].ResetToBeginning();
			bi = false;
			break;
		}
		
		if(bi) {
			m_secondAttackPadDispCurTime[0] = twsc[0].duration;
			m_secondAttackPadEff[0].transform.position = m_secondAttackPad.transform.position;
			twsc[0].enabled = true;
			twsc[0].ResetToBeginning();
		}
	}
	
	/// <summary>
	/// Counts each effect timer down and stops its tween at zero. Returns false once every timer is
	/// idle, and true while any is running or when there are no tweens.
	/// </summary>
	private bool IsAttackPadPlayEff(TweenScale[] twsc) {
		
		bool ret = true;
		int tmp = 0;
		
		if(twsc == null) {
			return ret;
		}

		for (int i = 0; i < twsc.Length; i++) {

			if(m_secondAttackPadDispCurTime[i] > 0) {
				m_secondAttackPadDispCurTime[i] -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
				if(m_secondAttackPadDispCurTime[i] <= 0) {
					twsc[i].enabled = false;
					twsc[i].ResetToBeginning();
				}
			}
		}
		
		for (int i = 0; i < twsc.Length; i++) {
			if(m_secondAttackPadDispCurTime[i] <= 0) {
				tmp++;
			}
		}
	
		
		if(tmp >= twsc.Length) {
			ret = false;
		}
		
		return ret;
	}
	
	/**
	 * 左側に表示されるバーチャルパッドによる
	 * タッチ毎の制御を行う。ここでは、方向キーを画面中央寄りに配置している
	 * 親要素指定なし移動（相対移動）
	 **/
	private void PadUpdate()
	{
		// ラン中
		bool runOn = false;
		
		// Drives the move pad from the run finger. A finger becomes the run finger once it has
		// slid past m_tapShotRadius and is not NG, and is followed until it ends or vanishes from
		// the table; the pad then lingers for m_padDispTime. In free mode the pad appears under
		// the finger and its centre chases it; in fixed mode the pad stays put. The movement
		// direction is the finger offset rotated by the camera yaw.
		Vector3 uiToWorld = new Vector3();
		TouchPhase phase = TouchPhase.Canceled;
		
		m_tmpRunTouchId = m_runTouchId;	// m_runTouchIdがLateUpdateのタイミングでなぜか変わる。それ防止
		bool fingerIdNG = false;
		for (int i = 0; i < m_tapstatus.Length; i++)
		{
			if(m_tapstatus[i] != null) {
				if(m_runTouchId == -1) {
					if(m_tapstatus[i].m_phase == TouchPhase.Moved && m_tapstatus[i].m_shotRadiusOver && !m_tapstatus[i].m_firstTapNG) {	// タッチフリックはオートエイムロックオン中に限定とする
						m_runTouchId = m_tapstatus[i].m_fingerId;
						uiToWorld = m_uiCamera.ScreenToWorldPoint((Vector3)m_tapstatus[i].m_position);
						phase = m_tapstatus[i].m_phase;
						runOn = true;
						fingerIdNG = true;
						break;
					}
				}
				else {
					if(m_runTouchId == m_tapstatus[i].m_fingerId) {
						fingerIdNG = true;
						if(m_tapstatus[i].m_phase == TouchPhase.Ended) {
							m_runTouchId = -1;
							
							m_currentMoveRestTime = m_padDispTime;
						}
						
						uiToWorld = m_uiCamera.ScreenToWorldPoint((Vector3)m_tapstatus[i].m_position);
						phase = m_tapstatus[i].m_phase;
						break;
					}
				}
			}
		}
		
		// A run finger that is missing from the table without an Ended phase, for example after
		// all slots were cleared, is released the same way.
		if(m_runTouchId != -1 && !fingerIdNG) {
			m_runTouchId = -1;
			
			m_currentMoveRestTime = m_padDispTime;
		}

		Vector3 uiPadPos = m_padMoveParent.InverseTransformPoint(uiToWorld);

		m_longArrowDispCountNow = 0;
		// 方向指示器ゲージ非表示
		// ポーズメニュー中（パソコン版ではマウスのエリアにより誤作動が発生するから）
		if( PauseMenu.Ref == null || !PauseMenu.Ref.IsPadFixedMode )
		{
			m_isPadReaction = true;
			
			// 移動パッド消去
			if( m_runTouchId == -1 && m_currentMoveRestTime > 0 )
			{
				// The linger countdown runs only while no finger drives the pad, and hides the pad
				// when it reaches zero.
				m_currentMoveRestTime -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;

				if( m_currentMoveRestTime <= 0 )
				{
					m_isMove = false;
					SetDispVirtualPad(false);
				}
			}

			// バーチャルパッドの初期位置決め
			if(runOn && !GlobalGameTimeManager.Instance.IsPause) {
				if(!m_firstTapNG) {	// フィニッシュ済みであればパッド表示出来るように。0例外有効外しでもいいけど、この方が処理軽そうだからそっちにしました
					m_isMove = true;
					m_firstMovePos = uiToWorld;

					SetDispVirtualPad(true);

					m_padMoveParent.position = uiToWorld;	// 処理順の問題でローカルポジションだとパッドがぶれてしまう
					m_firstMovePad.transform.position = uiToWorld;
					m_secondMovePad.transform.position = uiToWorld;
				}
			}
			else if(phase == TouchPhase.Ended && m_isMove) {
				
				m_currentMoveRestTime = m_padDispTime;
				m_isMoveStart = false;
			}
			
			// Without a run finger the arrow is hidden.
			if(m_runTouchId == -1) {
				if(m_isMove) {
					ArrowReset();
				}
			}
			else {
				// Once the finger is at least the orientation's near length from the centre (0.4
				// when no orientation matches), the centre eases toward a point m_lineDashLength
				// behind the finger. Example: finger 0.6 away with a dash length of 0.4 puts the
				// goal 0.2 from the centre; at speed 2 and an unscaled dt of 0.016 the centre
				// moves 3.2% of that, 0.0064. The second pad shifts by the same delta so the
				// arrow's direction holds.
				Vector3 line = uiToWorld - m_firstMovePos;
				float lineDashPadNearLength = 0.4f;
				switch (ScreenInformation.orientation) {
				case ScreenInformation.Orientation.Portrait:
					lineDashPadNearLength = m_lineDashPadHeightNearLength;
					break;
				case ScreenInformation.Orientation.Landscape:
					lineDashPadNearLength = m_lineDashPadWidthNearLength;
					break;
				}
				if( line.magnitude >= lineDashPadNearLength )
				{
					Vector3 near = uiToWorld - (line.normalized * m_lineDashLength);
					Vector3 firstMovePosToNear = Vector3.Lerp(m_firstMovePos, near, m_padMoveSpeed * Time.deltaTime);
					Vector3 firstMovePosLerp = firstMovePosToNear - m_firstMovePos;
					m_firstMovePos = firstMovePosToNear;
					m_firstMovePad.transform.position = m_firstMovePos;	// 移動パッドの最初の位置を更新
					m_secondMovePad.transform.position = m_secondMovePad.transform.position + firstMovePosLerp;	// 向きを修正するために移動パッドの２つ目もずらす
				}
			}
			
		}else
		{
			// パッド固定配置のモード
			m_firstMovePos = m_padMoveParent.position;
			
			// Fixed mode: the centre is always the pad parent. On first use the pad is shown and
			// both sprites are set to the parent's origin.
			if( !m_isMove )
			{
				m_isMove = true;

				UIPanel panel = m_uiCamera.GetComponentInChildren<UIPanel>();
				Vector2 viewSize = panel.GetViewSize();
				Vector2 uiMoveSize = m_firstMovePad.localSize;
				uiPadPos = new Vector3( (viewSize.x * 0.5f) - (uiMoveSize.x * 0.5f), -( viewSize.y * 0.5f ) + (uiMoveSize.x * 0.5f), 0  );
				
				SetDispVirtualPad( true );

				Vector3 parent = m_padMoveParent.position;
				parent.Set( -( uiMoveSize.x * 0.5f ), uiMoveSize.x * 0.5f, 0 );
				m_firstMovePad.transform.localPosition = Vector3.zero;
				m_secondMovePad.transform.localPosition = m_firstMovePad.transform.localPosition;
			}
			
			if( phase == TouchPhase.Ended )
			{
				m_isMoveStart = false;
				m_isPadReaction = true;
			}
			
			// ダッシュ中でなければ第２移動パッドの復帰処理
			if( !m_isMoveStart && m_isMove )
			{
				// While not dragged, the knob eases back toward the centre each frame by a factor
				// of 10 times the scaled delta time.
				Vector3 returnPos = Vector3.Lerp(m_secondMovePad.transform.localPosition, Vector3.zero, Time.deltaTime * 10f * GlobalGameTimeManager.Instance.TimeScale);
				
				m_secondMovePad.transform.localPosition = returnPos;
				
				ArrowReset();
			}  
			
			// On the claim frame, a finger already farther than m_padReactionDistance from the
			// fixed centre disables pad input until release; otherwise the drag counts as started.
			if( runOn )
			{
				float dist = Vector3.Distance( uiToWorld, m_firstMovePos );
				if( dist > m_padReactionDistance )
				{
					m_isPadReaction = false;
				}
				else
				{
					m_isMoveStart = true;
				}
			}
		}
		
		// 画面のオリエンテーション変更時は強制カット
		if( ScreenInformation.ChangeOrientation )
		{
			// An orientation change cuts the drag; the tiny timer lets the countdown hide the pad
			// once the finger is gone.
			if( m_runTouchId != -1 )
			{
				m_isPadReaction = false;
				m_currentMoveRestTime = 0.0001f;	// ディスプレイ描画開放
				m_isMoveStart = false;
			}
		}

		if( m_runTouchId != -1 && !GlobalGameTimeManager.Instance.IsPause )
		{
			if( m_isPadReaction )
			{
				
				// 入力
				if( m_isMove )
				{
					m_currentMoveRestTime = 0;
					
					float dist = Vector3.Distance( uiToWorld, m_firstMovePos );
					
					// Beyond the dead zone the unit runs at accelerator 2, with direction equal to
					// the unit offset rotated by minus the camera yaw. Example: a yaw of 90 turns
					// a rightward drag (1,0) into (0,-1).
					if( dist > m_movePadSensitiveMin )
					{
						m_accelerator = 2.0f;
						m_isRun = true;
						
						float angleValue = 0;
						
						Camera camera = PlayerCamera.GetCamera();
						if( camera != null )
						{
							angleValue = -camera.transform.eulerAngles.y;
						}
						Vector3 rotatePos = Quaternion.Euler( 0, 0, angleValue ) * ( uiToWorld - m_firstMovePos );
						
						Vector3 nor = Vector3.Normalize( rotatePos );			
						m_horizontalValue = nor.x;
						m_virticalValue = nor.y;
						
						m_isMoveStart = true;
					}
					else
					{
						m_isMoveStart = false;
					}
					
					m_secondMovePad.transform.position = uiToWorld;

					// The knob follows the finger without a clamp, and redrawing the arrow may set
					// m_lineDash.
					ArrowTask(uiToWorld);
				}
			}
		}
	}
	
	private void DashUpdate()
	{
		// Two jobs. First it keeps or brakes the long-arrow dash; then it detects flicks per
		// finger slot by comparing the release point with the farthest sample taken while that
		// finger moved.
		if(GlobalGameTimeManager.Instance.IsPause) {
			return;
		}
		
		Vector3 uiToWorld = m_uiCamera.ScreenToWorldPoint(Input.mousePosition);
		Vector3 uiPadPos = m_padMoveParent.InverseTransformPoint(uiToWorld);
		
		// The long-arrow dash applies only while no battlefield is active. Once the arrow lapses,
		// the dash is braked unless a close-combat dash, a step-in or a step is under way.
		if(m_longArrowInputDash && !PhotonStageManager.Ref.CheckActiveBattleField()) {
			if(m_lineDash) {
				m_actionController.DashMove( m_horizontalValue, m_virticalValue, FinishDashCB, true );
			}
			else if( !m_isCloseCombatDash &&
				!m_actionController.IsStepIntoTargeting &&
				m_actionController.CurrentMoveState != ActionControllerScript.MOVE_STATE.STEP )
			{
				m_actionController.DashMoveBrake();
			}
		}
		
		TouchPhase phase = TouchPhase.Canceled;
		// The loop index is a slot index, not a finger ID; NG slots are skipped and their samples
		// are left untouched.
		for(int fingerId = 0; fingerId < m_tapstatus.Length; fingerId++)
		{
			if(m_tapstatus[fingerId] == null || m_tapstatus[fingerId].m_firstTapNG) {
				continue;
			}

			phase = m_tapstatus[fingerId].m_phase;

			for(int i = 0; i < m_touchPointArrayNum; i++) {
				m_touchPointArray[i] = m_tapstatus[fingerId].m_touchPointArray[i];
			}
			m_currentCalcTime = m_tapstatus[fingerId].m_currentCalcTime;
			m_currentCalcTotalTime = m_tapstatus[fingerId].m_currentCalcTotalTime;
			Vector3 tapUiToWorld = m_uiCamera.ScreenToWorldPoint((Vector3)m_tapstatus[fingerId].m_position);
			uiPadPos = m_padMoveParent.InverseTransformPoint(tapUiToWorld);
			m_touchPointCnt = m_tapstatus[fingerId].m_touchPointCnt;

			// Began fills the whole ring with the start point, so unused entries equal it.
			if(phase == TouchPhase.Began) {
				m_isCalcDash = true;
				m_currentCalcTime = 0;
				m_currentCalcTotalTime = 0;
				for(int i = 0; i < m_touchPointArrayNum; i++) {
					m_touchPointArray[i] = uiPadPos;
				}
			}
			else if(phase == TouchPhase.Ended) {
				if(m_isCalcDash) {
					
					Vector3 picks = m_touchPointArray[0];
					float disPick = Vector3.Distance(uiPadPos, picks);
					
					int cnt = 0;
					// cnt is the ring's write index, capped at the ring size.
					if(m_touchPointCnt <= m_touchPointArrayNum) {
						cnt = m_touchPointCnt;
					}
					else {
						cnt = m_touchPointArrayNum;
					}
					
					int i = 1;
					// The do-while runs at least once, so index 1 is read even when cnt is 0 or 1;
					// the ring must hold at least two entries.
					do {
						float dis = Vector3.Distance(uiPadPos, m_touchPointArray[i]);
						
						if(disPick < dis) {
							disPick = dis;
							picks = m_touchPointArray[i];
						}
						i++;
					} while(i < cnt);
					
					// A release exactly at the pad parent's origin returns before m_isCalcDash is
					// cleared.
					if(uiPadPos.x == 0 && uiPadPos.y == 0) {
						return;
					}
					
					// Example: with a flick distance of 400, samples at 50 and 480 from the
					// release point select the 480 one, which passes. StepMove then gets the unit
					// direction from that sample to the release point, turned by minus the camera
					// yaw, and is sent to all clients.
					if(m_enableDash && m_isCalcDash && disPick >= m_flickDistance) {
						float angleValue = 0;

						Camera camera = PlayerCamera.GetCamera();
						if (camera != null)
						{
							angleValue = -camera.transform.eulerAngles.y;
						}
						Vector3 rotatePos = Quaternion.Euler(0, 0, angleValue) * (uiPadPos - picks);
						
						Vector3 nor = Vector3.Normalize(rotatePos);
						
						m_photonView.RPC( "StepMove", PhotonTargets.All, nor.x, nor.y );
					}
				}
				
				m_isCalcDash = false;
				
			}
			
			// Samples are taken while the finger moves or rests, except during a step. With a 0.04
			// s interval at about 60 fps, three frames add time and the fourth stores a point and
			// resets the timer.
			if(phase == TouchPhase.Moved || phase == TouchPhase.Stationary) {
				if(m_actionController.CurrentMoveState != ActionControllerScript.MOVE_STATE.STEP && m_isCalcDash) {
					
					m_currentCalcTotalTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
					
					if(m_currentCalcTime >= m_touchPointIntervalTime) {
						
						m_touchPointArray[m_touchPointCnt++] = uiPadPos;
						
						if(m_touchPointCnt == m_touchPointArrayNum) {
							m_touchPointCnt = 0;
						}
						
						m_currentCalcTime = 0;
					}
					else {
						m_currentCalcTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
					}
				}
			}

			// Writes the scratch state back into the slot so the next frame resumes this finger's
			// ring.
			for(int i = 0; i < m_touchPointArrayNum; i++) {
				m_tapstatus[fingerId].m_touchPointArray[i] = m_touchPointArray[i];
			}
			m_tapstatus[fingerId].m_currentCalcTime = m_currentCalcTime;
			m_tapstatus[fingerId].m_currentCalcTotalTime = m_currentCalcTotalTime;
			m_tapstatus[fingerId].m_touchPointCnt = m_touchPointCnt;
		}
	}

	/// <summary>
	/// A fall ends any tap lock; the action controller's fall flag is consumed here.
	/// </summary>
	private void StatusUpdate()
	{
		if(m_actionController.IsFall) {
			m_actionController.IsFall = false;
			
			m_isTapTargeting = false;
		}
	}
	
	private void ManualAimUpdate()
	{
		// Decides the aim mode from the shot finger. The first non-NG finger to begin is claimed.
		// It is released on Ended, or as soon as it slides past m_tapShotRadius, which also sets
		// m_isLockTapShot.
		if(GlobalGameTimeManager.Instance.IsPause) {
			return;
		}
		
		// マニュアルショット
		Vector3 uiToWorld = new Vector3();
		TouchPhase phase = TouchPhase.Canceled;
		
		bool fingerIdNG = false;
		for(int i = 0; i < m_tapstatus.Length; i++) {
			
			if(m_tapstatus[i] != null) {
				if(m_shotTouchId == -1) {
					if(m_tapstatus[i].m_phase == TouchPhase.Began && !m_tapstatus[i].m_firstTapNG) {
						m_shotTouchId = m_tapstatus[i].m_fingerId;
						uiToWorld = m_uiCamera.ScreenToWorldPoint((Vector3)m_tapstatus[i].m_position);
						phase = m_tapstatus[i].m_phase;
						m_isLockTapShot = false;
						fingerIdNG = true;
						break;
					}
				}
				else {
					if(m_shotTouchId == m_tapstatus[i].m_fingerId) {
						fingerIdNG = true;
						if(m_tapstatus[i].m_phase == TouchPhase.Ended) {
							m_shotTouchId = -1;
							
						}
						else if(m_tapstatus[i].m_shotRadiusOver) {
							m_shotTouchId = -1;
						}
						
						m_isLockTapShot = m_tapstatus[i].m_shotRadiusOver;
						
						uiToWorld = m_uiCamera.ScreenToWorldPoint((Vector3)m_tapstatus[i].m_position);
						phase = m_tapstatus[i].m_phase;
						
						break;
					}
				}
			}
		}
		
		if(m_shotTouchId != -1 && !fingerIdNG) {
			m_shotTouchId = -1;
		}
		
		Vector3 uiPadPos = m_padMoveParent.InverseTransformPoint(uiToWorld);
		
		if(m_shotTouchId != -1) {
			if(m_isLockTapShot) {
				m_currentAimMode = AIM_MODE.AUTO_AIM;
			}
			else if(phase == TouchPhase.Began) {
				// Began records the start time, queues the attack pad display, and ties the attack
				// finger to this touch.
				m_tapShotFirstClickPos = uiPadPos;
				m_tapShotCurrentTime = 0;
				m_isAttackPadDisp = true;
				m_attackTouchId = m_shotTouchId;
				
				m_firstAttackPad.transform.localPosition = uiPadPos;
				m_secondAttackPad.transform.localPosition = m_firstAttackPad.transform.localPosition;
			}
			else {
				// Holding past m_longtapShotTime switches to long-tap aim and requests a step-in
				// if a target exists and no step-in is running.
				if(m_tapShotCurrentTime > m_longtapShotTime && !m_isLockTapShot) {
					m_currentAimMode = AIM_MODE.MANUAL_LOMGTAP_AIM;
					if(CurrentTarget != null && !m_actionController.IsStepIntoTargeting) {
						m_isStepInto = true;
					}
				}
			}

			m_tapShotCurrentTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		}
		else {
			if(m_isLockTapShot) {
				m_isLockTapShot = false;
				m_currentAimMode = AIM_MODE.AUTO_AIM;
			}
			else {
				// On the release frame, a hold of at most m_longtapShotTime gives MANUAL_AIM.
				// Example with 0.4: releasing at 0.25 s gives MANUAL_AIM. After a 0.5 s hold, the
				// long-tap mode stays for the release frame and becomes AUTO_AIM the frame after,
				// once the phase reads Canceled.
				if(phase == TouchPhase.Ended) {
					if(m_tapShotCurrentTime <= m_longtapShotTime) {
						m_currentAimMode = AIM_MODE.MANUAL_AIM;
						m_tapShotCurrentTime = 0;
						if(CurrentTarget != null && !m_actionController.IsStepIntoTargeting) {
							m_isStepInto = true;
						}
					}

				}
				else {
					m_currentAimMode = AIM_MODE.AUTO_AIM;
				}
			}
		}
		
		// マニュアルショット終了
	}

	private void TargetAimUpdate()
	{
		// Tap-and-hold lock-on. A finger that begins on an enemy marker starts a hold, and the
		// enemy becomes CurrentTarget after the CSV LockonTouchInterval, or the shorter
		// LockonTouchIntervalNow while already tap-targeting. The hold is cancelled by sliding, by
		// the finger vanishing, or by an Ended phase on another slot scanned in the same pass.
		if(GlobalGameTimeManager.Instance.IsPause) {
			return;
		}
		
		// 敵の選択処理
		Vector3 uiToWorld = new Vector3();	// タップ位置
		TouchPhase phase = TouchPhase.Canceled;
		Transform lockonTarget = null;
		if(m_targetTouchId == -1) {
			for(int i = 0; i < m_tapstatus.Length; i++) {
				if(m_tapstatus[i] == null) {
					continue;
				}
				
				Debug.Log("if(m_targetTouchId == -1){");
				if(m_tapstatus[i].m_phase == TouchPhase.Began) {
					Debug.Log ("TouchPhase.Began");
					uiToWorld = m_uiCamera.ScreenToWorldPoint((Vector3)m_tapstatus[i].m_position);
					m_tmpTargetEnemy = TargetMarkerManager.GetTargetMarkerManager().GetTapPositionTarget(uiToWorld);
					
					if(m_tmpTargetEnemy != null) {
						m_tmpTargetTouchTimeCount = 0;

						m_targetTouchId = m_tapstatus[i].m_fingerId;
						Debug.Log("m_targetTouchId= " + m_targetTouchId);
						break;
					}
				}
			}
		}
		else {
			bool fingerIdNG = true;
			for(int i = 0; i < m_tapstatus.Length; i++) {
				if(m_tapstatus[i] == null) {
					continue;
				}
				
				if(m_targetTouchId == m_tapstatus[i].m_fingerId) {
					fingerIdNG = false;
					
					Debug.Log("m_targetTouchId == m_tapstatus[i].m_fingerId");
					if(m_tapstatus[i].m_phase == TouchPhase.Moved && m_tapstatus[i].m_slideFlag) {
						Debug.Log ("TouchPhase.Moved");
						// マーカーが押せるところを押したら出ないようにしてロックオンのNGに当てます
						m_targetTouchId = -1;
						m_tmpTargetEnemy = null;
						m_tmpTargetTouchTimeCount = 0;
						break;
					}
					float targetTouchIntervalTime = CsvbManager.ActionConstData[(int)ACTION_CONST.LockonTouchInterval].m_valueF;
					if( m_isTapTargeting ) {	// ロックオン中はタップの許容執着時間を短縮させる
						targetTouchIntervalTime = CsvbManager.ActionConstData[(int)ACTION_CONST.LockonTouchIntervalNow].m_valueF;
					}
					// Counted in unscaled Time.deltaTime, unlike most timers here.
					m_tmpTargetTouchTimeCount += Time.deltaTime;
					Debug.Log("m_tmpTargetTouchTimeCount= " + m_tmpTargetTouchTimeCount);
					if(m_tmpTargetTouchTimeCount >= targetTouchIntervalTime) {
						Debug.Log ("LockOn!!");
						// ターゲット設定
						lockonTarget = m_tmpTargetEnemy;
						m_tmpTargetEnemy = null;
						m_targetTouchId = -1;
						m_tmpTargetTouchTimeCount = 0;
						break;
					}
				}
				else if(m_tapstatus[i].m_phase == TouchPhase.Ended) {
					Debug.Log ("Cancel TouchPhase.Ended");
					// ロックオン対象情報削除
					m_targetTouchId = -1;
					m_tmpTargetEnemy = null;
					m_tmpTargetTouchTimeCount = 0;
					break;
				}
			}
			
			if(fingerIdNG) {
				Debug.Log("Cancel...");
				m_targetTouchId = -1;
				m_tmpTargetEnemy = null;
				m_tmpTargetTouchTimeCount = 0;
			}
		}

		m_isTapLockon = false;
		
		// The picked unit must be on another team, auto-aimable, in a lockable move state and in
		// m_lockonList; transforms without an actor skip the first three checks. Re-tapping the
		// current tap target changes nothing.
		if(lockonTarget != null) {
			bool flag = true;
			
			ActionControllerScript ac = null;
			if(lockonTarget != null) {
				ac = lockonTarget.GetComponent<ActionControllerScript>();
			}
			
			if(ac != null) {
				if(ac.m_playerTeam == m_actionController.m_playerTeam || !ac.m_isAutoAimed) {
					flag = false;
				}
			}
			
			if(ac != null && !ac.IsLockonCurrentTargetMoveState()) {
				flag = false;
			}
			
			if(lockonTarget != null) {
					if(flag && m_lockonList.Contains(lockonTarget)) {
						
						if(CurrentTarget == lockonTarget && m_isTapTargeting) {
							return;
						}
						
						//ロックオン音再生
						CriSoundManager.PlayCommonSe("SE_SYSTEM01");
						
						CurrentTarget = lockonTarget;
						
						m_currentAimMode = AIM_MODE.AUTO_AIM;
						
						m_isTapTargeting = true;
						
						SetPartnerLockonTarget(CurrentTarget);
						
						m_isStepInto = false;
					}
			}
		}
	}
	
	private void TargetAimLimitUpdate()
	{
		// A tap lock lasts while taps keep coming: each press resets the count. Without a press it
		// expires once the count exceeds the CSV LockonTimeOverLimit; with 5, that is just over
		// five seconds. Part locks never expire here.
		if(!m_isTapTargeting) {
			m_tapTargetingTimeCount = 0;
			return;
		}
		
		if(m_getMouseButtonDown) {
			m_tapTargetingTimeCount = 0;
		}
		else {
			if( string.IsNullOrEmpty(m_partsLockName) ) {	// パーツロックの場合は時間切れにならないように
				if(m_tapTargetingTimeCount > CsvbManager.ActionConstData[(int)ACTION_CONST.LockonTimeOverLimit].m_valueF) {
					m_isTapTargeting = false;
				}
				else {
					m_tapTargetingTimeCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
				}
			}
		}
	}

	private void ResultUpdate()
	{
		// Shoots first, then steps in or moves. A step-in request survives only for saber arms and
		// only with a target. During a dash or step the method returns before moving, so evasion
		// is not interrupted.
		ManualAimResultUpdate();

			switch (m_actionController.m_armsType) {
			case ActionAiming.ArmsType.Saber:
			case ActionAiming.ArmsType.SaberDouble:
			case ActionAiming.ArmsType.SaberLeft:
				break;
			default:
				m_isStepInto = false;
				break;
			}
			
			// 敵が居ない 且つ エイミング対象にカメラが入る可能性を考慮
			if(CurrentTarget == null) {
				m_isStepInto = false;
			}
			
			switch(m_actionController.CurrentMoveState) {
			
			case ActionControllerScript.MOVE_STATE.DASH:	// 回避を許可するため、ダッシュ中は全処理抜け
			case ActionControllerScript.MOVE_STATE.STEP:
				return;
				
			default:
				m_isCloseCombatDash = false;
				// A partner steps in only while standing still (accelerator 0); the player steps
				// in whenever it is allowed.
				if(IsShotEnable(true) && CurrentTarget != null && m_isStepInto && !m_isTapTargetingShotLock) {
					if(PlayerMode == PLAYER_MODE.PARTNER) {
						if(m_accelerator == 0) {
							m_actionController.StepIntoTarget(CurrentTarget, true, () => { return; });		// 味方は他のアクションで殴り込み出来ないので、ダッシュと言うステートで走っている時に射撃時指定でアクションを許可します
							m_isStepInto = false;
							m_isCloseCombatDash = true;
						}
					}
					else {
						m_actionController.StepIntoTarget(CurrentTarget, true, () => { return; });
						m_isStepInto = false;
						m_isCloseCombatDash = true;
					}
				}
				else {
					
					switch(m_actionController.CurrentMoveState) {
					
					case ActionControllerScript.MOVE_STATE.DASH:	// 回避を許可するため、ダッシュ中は抜け
					case ActionControllerScript.MOVE_STATE.STEP:
						break;
						
					default:
						if(m_actionController.IsStepIntoTargeting || m_actionController.IsSaberMove) {
							break;
						}
						
						// Moves facing the target only while the target is within lock-on distance
						// and angle; otherwise movement is free.
						if(!m_isOutTargetInLockonDistance && !m_isOutTargetInShotAngle) {
							m_actionController.ManualMove(m_accelerator, m_horizontalValue, m_virticalValue, m_isRun, CurrentTarget, 90);
						}
						else {
							m_actionController.ManualMove(m_accelerator, m_horizontalValue, m_virticalValue, m_isRun, null, 90);
						}
						
						break;
					}
				}

				// The player's interval timer advances here once per frame outside a dash or step.
				m_shotIntervalCurrentTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
				break;
			}
	}
	
	private void ManualAimResultUpdate()
	{
		// Fires according to the aim mode. With no target it first retries selection, with the
		// angle check on only when StorageData.m_keepAiming is set. If there is still no target,
		// it fires 100 units straight ahead; an out-of-range target gets the same, except partner
		// saber units step in. A target in range and angle is fired at; otherwise the unit only
		// turns toward it.
		if(GlobalGameTimeManager.Instance.IsPause) {
			return;
		}
		
		// In AUTO_AIM this check fails for the player every time, so the player's automatic shots
		// come from SemiAutoModeAttack or AutoModeAttack instead.
		if(!IsShotEnable(false)) {
			return;
		}
		
		// マニュアルショット完了
		if(!m_isCloseCombatDash && !m_isTapTargetingShotLock) {
			
			if(CurrentTarget == null) {
				// 全体からのロックオン対象捜索（見失った時の救済）
				TargetListUpdate(StorageData.m_keepAiming);
			}
			
			if(CurrentTarget == null) {
				m_actionController.Fire(transform.position + transform.forward * 100);
				m_shotIntervalCurrentTime = 0;
			}
			else if(m_isOutTargetInLockonDistance) {
				switch(PlayerMode) {
					
				case PLAYER_MODE.PLAYER:
					m_actionController.Fire(transform.position + transform.forward * 100);
					m_shotIntervalCurrentTime = 0;
					break;
					
				case PLAYER_MODE.PARTNER:
					switch (m_actionController.m_armsType) {
					case ActionAiming.ArmsType.Saber:
					case ActionAiming.ArmsType.SaberDouble:
					case ActionAiming.ArmsType.SaberLeft:
						m_actionController.StepIntoTarget(CurrentTarget, true, () => { return; });
						m_shotIntervalCurrentTime = 0;
						break;
					default:
						m_actionController.Fire(transform.position + transform.forward * 100);
						m_shotIntervalCurrentTime = 0;
						break;
					}
					break;
					
				}
			}
			else if(!m_isOutTargetInShotAngle) {
				
				switch(PlayerMode) {
					
				case PLAYER_MODE.PLAYER:
					m_actionController.Fire(CurrentTarget);
					m_shotIntervalCurrentTime = 0;
					break;
					
				case PLAYER_MODE.PARTNER:
					switch (m_actionController.m_armsType) {
					case ActionAiming.ArmsType.Saber:
					case ActionAiming.ArmsType.SaberDouble:
					case ActionAiming.ArmsType.SaberLeft:
						m_actionController.StepIntoTarget(CurrentTarget, true, () => { return; });
						m_shotIntervalCurrentTime = 0;
						break;
					default:
						m_actionController.Fire(CurrentTarget);
						m_shotIntervalCurrentTime = 0;
						break;
					}
					break;
					
				}
			}
			else {
				m_actionController.ManualRotateForAttack(CurrentTarget);
			}
		}
		// マニュアルショット完了
	}

	/**
	 * 射撃できるか
	 * isOnlyIntervalCheck：基本常時falseで入力してるみたいです
	 **/
	private bool IsShotEnable(bool isOnlyIntervalCheck)
	{
		// 間隔とか弾とかの情報
		UnitParameter.PhotonBulletType bt = (UnitParameter.PhotonBulletType)m_actionController.UnitParameter.m_bulletType;
		
		// 状態の情報
		switch(m_currentAimMode) {
			
		// Passing true skips the target, setting and player checks and tests only the interval.
		// With false in AUTO_AIM, the player may FireOnly toward a LockonTarget and then returns
		// false. Partners wait rapidSpeed times adjustRapid, for example 0.5 × 1.2 = 0.6 s. Manual
		// modes refuse melee bullet types while a target exists.
		case AIM_MODE.AUTO_AIM:
			
			if(!isOnlyIntervalCheck) {
				if(CurrentTarget == null) {
					return false;
				}
				
				if(!m_enableAutoShot) {
					return false;
				}

				switch(PlayerMode) {
					
				case PLAYER_MODE.PLAYER:
					if(StorageData.m_keepAiming) {
						switch (m_actionController.m_armsType) {
						case ActionAiming.ArmsType.Saber:
						case ActionAiming.ArmsType.SaberDouble:
						case ActionAiming.ArmsType.SaberLeft:
							break;
						default:
							if(LockonTarget != null) {
								m_actionController.FireOnly();
							}
							break;
						}
					}
					
					return false;
				}
				
				switch(bt) {
				
				case UnitParameter.PhotonBulletType.BeamSaber:
				case UnitParameter.PhotonBulletType.Strike:
				case UnitParameter.PhotonBulletType.ShootArmAndReturn:
					if(m_actionController.IsStepIntoTargeting && PlayerMode == PLAYER_MODE.PLAYER)
					{
						return false;
					}
					break;
				}
				
				// A target whose actor has no hit points left is not shot.
				ActionControllerScript ac = CurrentTarget.GetComponent<ActionControllerScript>();
				
				if(ac != null && ac.CurrentHitPoint <= 0) {
					return false;
				}
			}
			
			switch(PlayerMode) {
				case PLAYER_MODE.PARTNER:
					// The comparison is strict: the timer must exceed the interval, so a timer
					// exactly equal to it still waits.
					if(m_shotIntervalCurrentTime <= m_actionController.m_rapidSpeed * m_aiParam.m_adjustRapid) {
						return false;
					}
					break;
					
				case PLAYER_MODE.PLAYER:
					if(m_shotIntervalCurrentTime <= m_autoAimRapidSpeed) {
						return false;
					}
					break;
			}
			
			break;
			
		case AIM_MODE.MANUAL_AIM:
			
			switch(bt) {
			
			case UnitParameter.PhotonBulletType.BeamSaber:
			case UnitParameter.PhotonBulletType.Strike:
			case UnitParameter.PhotonBulletType.ShootArmAndReturn:
				if(CurrentTarget != null) {
					return false;
				}
				break;
			}
			
			if(m_shotIntervalCurrentTime <= m_tapManualFireRapidSpeed) {
				return false;
			}
			
			break;
			
		case AIM_MODE.MANUAL_LOMGTAP_AIM:
		
			switch(bt) {
			
			case UnitParameter.PhotonBulletType.BeamSaber:
			case UnitParameter.PhotonBulletType.Strike:
			case UnitParameter.PhotonBulletType.ShootArmAndReturn:
				if(CurrentTarget != null) {
					return false;
				}
				break;
			}
			
			if(m_shotIntervalCurrentTime <= m_longtapManualFireRapidSpeed) {
				return false;
			}
			
			break;
		}
		
		return true;
	}
	
	/// <summary>
	/// Gap between the two units' collider surfaces, or -1 without a target. Example: centres 10
	/// apart with radii 1 and 1.5 give 7.5. Targets without an actor subtract only this unit's
	/// radius.
	/// </summary>
	private float ToTargetDistance()
	{
		if(CurrentTarget == null) {
			return -1;
		}
		
		float dist = Vector3.Distance(transform.position, CurrentTarget.position);
		
		ActionControllerScript targetAc = CurrentTarget.GetComponent<ActionControllerScript>();
		if(targetAc != null) {
			return dist - (m_actionController.CharacterColliderRadius + targetAc.CharacterColliderRadius);
		}
		
		return dist - m_actionController.CharacterColliderRadius;
	}
	
	void FinishMoveCB()
	{
	}
	
	/// <summary>
	/// OnGhost runs first to clear targets and UI; then the death is broadcast to all clients and
	/// any slash is cancelled.
	/// </summary>
	void DeadCB()
	{
		OnGhost();
		m_actionController.MyPhotonView.RPC("PlayerDead", PhotonTargets.All);
		if(m_actionController.GetActionAiming != null) {
			m_actionController.GetActionAiming.SlashCancel();
		}
	}
	
	void FinishDashCB()
	{
	}

	/// <summary>
	/// Adds the parent of a FlatHeightColliderScript collider entering the search trigger, if the
	/// parent is tagged Target or AutoTargetStructure, is not this unit or a teammate, is not a
	/// Lockon_ part, and is not already listed. Entries are taken only in AUTO_AIM, and not while
	/// this unit or the entering actor is a ghost. Colliders that carry ColliderCallBackScript are
	/// ignored.
	/// </summary>
	void TargetEnterCB(Collider col)
	{
		if (m_actionController.IsGhost)
		{
			return;
		}
		
		if(GlobalGameTimeManager.Instance.IsPause || col.GetComponent<FlatHeightColliderScript>() == null || col.GetComponent<ColliderCallBackScript>() != null) {
			return;
		}

		if(m_currentAimMode != AIM_MODE.AUTO_AIM) {
			return;
		}
		
		if(col.GetComponent<ActionControllerScript>() != null && col.GetComponent<ActionControllerScript>().IsGhost) {
			return;
		}
		
		FlatHeightColliderScript flat = col.GetComponent<FlatHeightColliderScript>();
		if(gameObject != flat.Parent.gameObject) {
			if(flat.Parent.tag == "Target" || flat.Parent.tag == "AutoTargetStructure") {
				
				if(m_targetList.Contains( flat.Parent )) {
					return;
				}
				
				if(flat.Parent.GetComponent<ActionControllerScript>() != null && flat.Parent.GetComponent<ActionControllerScript>().m_playerTeam == m_actionController.m_playerTeam) {
					return;
				}
				
				if(flat.Parent.name.StartsWith("Lockon_")) {
					return;
				}

				m_targetList.Add(flat.Parent);
			}
		}
	}
	
	/// <summary>
	/// Removes the leaving unit from the list. If it was CurrentTarget and no tap lock holds, the
	/// target is lost and a partner returns to following.
	/// </summary>
	void TargetExitCB(Collider col)
	{
		if (m_actionController.IsGhost)
		{
			return;
		}
		
		if(GlobalGameTimeManager.Instance.IsPause || col.GetComponent<FlatHeightColliderScript>() == null || col.GetComponent<ColliderCallBackScript>() != null) {
			return;
		}

		FlatHeightColliderScript flat = col.GetComponent<FlatHeightColliderScript>();
		if(CurrentTarget != null && CurrentTarget == flat.Parent && !m_isTapTargeting) {
				CurrentTargetLost();
				if(PlayerMode == PLAYER_MODE.PARTNER) {
					m_partnerAI.FollowTarget();
				}
		}
		TargetListRemove(flat.Parent);
	}
	
	// ほとんどのバグはロックオン処理に関わるTargetListUpdate関数内の処理を見直せば分かると思います
	private void TargetListUpdate()
	{
		// The default refresh keeps the angle check on.
		TargetListUpdate(true);
	}

	private void TargetListUpdate(bool angleCheck)
	{
		// Target selection core. It purges dead or ghost units from both lists and stops if a
		// forced lock holds. It then walks m_lockonList backwards: dropping dead parts, picking
		// the nearest in-view trigger target for markers, re-checking CurrentTarget's range and
		// angle every m_lockonInterval, and scoring candidates within range and half angle.
		// Without a tap lock the best candidate becomes CurrentTarget, and a target missing from
		// the list is lost.
		if(m_targetList == null) {
			return;
		}
		
		// 不純物削除
		for(int i = m_targetList.Count - 1; i >= 0; i--) {
			if(m_targetList[i] == null) {
				m_targetList.RemoveAt(i);
			}
			else {
				ActionControllerScript otherActionController = m_targetList[i].GetComponent<ActionControllerScript>();
				
				if(otherActionController == null) {
					continue;
				}
				
				// Dead or ghost trigger entries lose their marker and their lock-on entry, end a
				// forced lock, and drop CurrentTarget if it was them.
				if(otherActionController.CurrentHitPoint <= 0 || otherActionController.IsGhost) {
					if(CurrentTarget != null && CurrentTarget == m_targetList[i]) {
						CurrentTargetLost();
					}
					
					// ターゲットマーカー表示切替
					HiddenTargetMarker(m_targetList[i]);
					
					LockonListRemove(m_targetList[i]);	// 使う側では副次的にターゲットマーカーを削除するために必要な処理
					m_targetList.RemoveAt(i);
					m_isForceLockon = false;
				}
			}
		}
		
		if(m_isForceLockon) {
			return;
		}
		
		// Scoring state: target and currentDistance hold the best candidate, while
		// currentDistance_i and nearestDistance track the nearest in-view trigger target for
		// marker highlighting.
		Transform target = null;	// 最も近くのロックオン対象
		float currentDistance = -1;
		bool priority = false;
		int currentDistance_i = -1;
		float nearestDistance = -1;
		
		// 不純物削除
		for(int i = m_lockonList.Count - 1; i >= 0; i--) {
			if(m_lockonList[i] == null) {
				m_lockonList.RemoveAt(i);
				continue;
			}
			
				// Part targets are dropped when their owning actor is a ghost, or when the part's
				// HP, looked up by the collider parent's name, is zero or less.
				if(m_lockonList[i].name.StartsWith("Lockon_") && m_lockonList[i].GetComponentInChildren<FlatHeightColliderScript>() != null) {
					FlatHeightColliderScript flat = m_lockonList[i].GetComponentInChildren<FlatHeightColliderScript>();
					if(flat.TopHierarchyActionController != null) {
						
						if(flat.TopHierarchyActionController.IsGhost) {
							HiddenTargetMarker(m_lockonList[i]);
							m_lockonList.RemoveAt(i);
							continue;
						}
						
						ActionControllerScript.PartsInfo partsInfo = flat.TopHierarchyActionController.PartsLockonInfo(flat.transform.parent.name);
						if(partsInfo != null) {
							if(partsInfo.m_hpNow <= 0) {
								HiddenTargetMarker(m_lockonList[i]);
								m_lockonList.RemoveAt(i);
								continue;
							}
						}
					}
				}
			
			ActionControllerScript ac = m_lockonList[i].GetComponent<ActionControllerScript>();
			if(!m_lockonList[i].name.StartsWith("Lockon_") && ac != null && ac.IsGhost) {
				HiddenTargetMarker(m_lockonList[i]);
				m_lockonList.RemoveAt(i);
				continue;
			}
			
			// Marker highlight candidate: considered only for the player with no target, and only
			// for non-part entries that are also inside the trigger.
			if(!m_lockonList[i].name.StartsWith("Lockon_") && PlayerMode == PLAYER_MODE.PLAYER && CurrentTarget == null && m_targetList.Contains(m_lockonList[i])) {
				//現在座標から計算する
				Vector2 idealPosition = new Vector2(m_lockonList[i].position.x, m_lockonList[i].position.z);
				Vector2 currentPosition = new Vector2(transform.position.x, transform.position.z);
				Vector2 currentToIdeal = idealPosition - currentPosition;
				Vector2 currentToRotation = new Vector2(transform.forward.x, transform.forward.z);
				float currentToRadian = Vector2.Angle(currentToIdeal, currentToRotation);
				
				// Vector2.Angle returns 0 to 180, so half the full cone is the limit: a 120 degree
				// cone accepts up to 60 degrees either side of forward. With angleCheck false,
				// only distance ranks.
				if(!angleCheck || currentToRadian <= GetLockonAngle(false) * 0.5f) {
					float nowLength = Vector2.Distance(idealPosition, currentPosition);
					if(currentDistance_i == -1) {
						currentDistance_i = i;
						nearestDistance = nowLength;
					}
					else if(nearestDistance > nowLength) {
						currentDistance_i = i;
						nearestDistance = nowLength;
					}
				}
			}
			
			// Re-check of the held target, at most every m_lockonInterval. Beyond the lock-on
			// distance it sets the out-of-range flag and, without a tap lock, loses the target;
			// outside the cone it sets the angle flag. Otherwise both flags clear and the marker
			// turns red.
			if(CurrentTarget != null && CurrentTarget == m_lockonList[i] && m_lockonIntervalCount > m_lockonInterval) {
				
				Vector2 idealPosition = new Vector2(m_lockonList[i].position.x, m_lockonList[i].position.z);
				Vector2 currentPosition = new Vector2(transform.position.x, transform.position.z);
				float length = Vector2.Distance(idealPosition, currentPosition);
				Vector2 currentToIdeal = idealPosition - currentPosition;
				Vector2 currentToRotation = new Vector2(transform.forward.x, transform.forward.z);
				float currentToRadian = Vector2.Angle(currentToIdeal, currentToRotation);
				
				if(!angleCheck) {
					currentToRadian = 0;
			   }
				
				// Part targets are never lost for distance, and a tap-locked target is kept with a
				// blue marker.
				if(length > GetLockonDistance( true ) && !CurrentTarget.name.StartsWith("Lockon_")) {	// ロックオン距離中かどうか
					// ターゲットロスト
					if(!m_isTapTargeting) {
						CurrentTargetLost();
						if(PlayerMode == PLAYER_MODE.PLAYER) {
							TargetMarkerManager.GetTargetMarkerManager().MainTargetMarkerChangeColor(TargetMarkerManager.TargetMarker.MARKER_COLOR.BLUE, false);
						}
					}
					else {
						if(ac.IsLockonCurrentTargetMoveState()) {
							if(PlayerMode == PLAYER_MODE.PLAYER) {
								TargetMarkerManager.GetTargetMarkerManager().MainTargetMarkerChangeColor(TargetMarkerManager.TargetMarker.MARKER_COLOR.BLUE, true);
							}
						}
					}
					m_isOutTargetInLockonDistance = true;
					m_lockonIntervalCount = 0;
					if(PlayerMode == PLAYER_MODE.PARTNER) {
						m_partnerAI.FollowTarget();
					}
				}
				else if(currentToRadian > GetLockonAngle( true ) * 0.5f) {
					m_isOutTargetInShotAngle = true;
					m_lockonIntervalCount = 0;
				}
				else {
					m_isOutTargetInLockonDistance = false;
					m_isOutTargetInShotAngle = false;
					if(PlayerMode == PLAYER_MODE.PLAYER) {
						TargetMarkerManager.GetTargetMarkerManager().MainTargetMarkerChangeColor(TargetMarkerManager.TargetMarker.MARKER_COLOR.RED, m_isTapTargeting);
					}
					m_lockonIntervalCount = 0;
				}
			}
				
			
			if(m_lockonIntervalCount < m_lockonInterval) {
				m_lockonIntervalCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			}
			
			// Candidates are scored only when a cone exists, only for non-part units in a lockable
			// state, and not during a tap lock.
			if(GetLockonAngle(CurrentTarget != null) <= 0) {
				continue;
			}
			
			if(m_lockonList[i].name.StartsWith("Lockon_")) {
				continue;
			}
			
			if(!ac.IsLockonCurrentTargetMoveState()) {
				continue;
			}
			
			if(!m_isTapTargeting) {	// 一度タップして視野角・距離に入った対象以外には視野角・距離に入った対象に必ずロックオンするように
				//現在座標から計算する
				Vector2 idealPosition = new Vector2(m_lockonList[i].position.x, m_lockonList[i].position.z);
				Vector2 currentPosition = new Vector2(transform.position.x, transform.position.z);
				float length = Vector2.Distance(idealPosition, currentPosition);
				Vector2 currentToIdeal = idealPosition - currentPosition;
				Vector2 currentToRotation = new Vector2(transform.forward.x, transform.forward.z);
				//現在向いている方向と比較した相対座標だから引数angleが180°から上限値になる
				float currentToRadian = Vector2.Angle(currentToIdeal, currentToRotation);
				
				if(!angleCheck) {
					currentToRadian = 0;
				}
				
				// Range and cone use the held-target parameters whenever any target exists.
				if(length <= GetLockonDistance( CurrentTarget != null ) && currentToRadian <= GetLockonAngle(CurrentTarget != null) * 0.5f) {
					
					// Only the partner branch ever sets priority. Once it is set, a unit of the
					// partner's priority type replaces the pick whatever its distance, and any
					// other unit still replaces the pick when nearer than it.
					if(priority) {// 優先ターゲット判定持ちが一度でも優先判定を取って来たらそれ以外にはロックオンしない
						
						//優先ターゲットの設定がされていない場合
						if(PlayerMode == PLAYER_MODE.PLAYER) {
							if(currentDistance != -1 && length > currentDistance) {
								continue;
							}
							
							target = m_lockonList[i];
							currentDistance = length;
						}
						else {
							// 優先ターゲット設定
							if(ac.UnitType == m_partnerAI.PilotPriorityTargetType) {
								priority = true;
								target = m_lockonList[i];
								currentDistance = length;
							}
							else {
							if(currentDistance != -1 && length > currentDistance) {
								continue;
							}
							
							target = m_lockonList[i];
							currentDistance = length;
							}
						}
						
					}else { //一度でも優先ターゲット判定持ち以外が来ていたら優先判定を持ってるか関係なく、形式で距離が小さいものを優先する
						
						// パートナー優先ターゲット設定判定
						if(PlayerMode == PLAYER_MODE.PARTNER && ac.UnitType == m_partnerAI.PilotPriorityTargetType ) {	// 優先判定持ちの取得
							priority = true;
							
							target = m_lockonList[i];
							currentDistance = length;
						}
						else {
							// 優先ターゲット以外
							if(currentDistance != -1 && length > currentDistance) {
								continue;
							}
							
							target = m_lockonList[i];
							currentDistance = length;
						}
					}
				}
			}
		}

		// Player-only sub markers: each non-part entry gets a MODEL marker, with the flag true
		// only for the nearest in-view trigger target when there is no target and it can be
		// locked.
		if(PlayerMode == PLAYER_MODE.PLAYER) {
			for(int i = m_lockonList.Count - 1; i >= 0; i--) {
				if(!m_lockonList[i].name.StartsWith("Lockon_")) {
					bool flag = (currentDistance_i == i);
					if(CurrentTarget != null) {
						flag = false;
					}
					
					ActionControllerScript ac = m_lockonList[i].GetComponent<ActionControllerScript>();
					if(ac != null && !ac.IsLockonCurrentTargetMoveState()) {
						flag = false;
					}
					
					if(PlayerMode == PLAYER_MODE.PLAYER) {
						TargetMarkerManager.GetTargetMarkerManager().DispSubTargetMarker(
							m_lockonList[i],
							flag,
							TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL
						);
					}
				}
			}
		}

		// A new pick takes effect only without a tap lock, and a partner's AI is told to attack
		// it.
		if(!m_isTapTargeting && target != null && target != CurrentTarget) {
			CurrentTarget = target;
			if(PlayerMode == PLAYER_MODE.PARTNER) {
				m_partnerAI.AttackTarget(CurrentTarget);
			}
		}

		// A target that has left the candidate list is dropped, which also clears a tap lock.
		if(CurrentTarget != null && !m_lockonList.Contains(CurrentTarget)) {
			CurrentTargetLost();
		} 

	}
	
	private void TargetListRemove(Transform target)
	{
		m_targetList.Remove(target);
	}
	
	private void LockonListRemove(Transform target)
	{
		m_lockonList.Remove(target);
	}
	
	/// <summary>
	/// Clears the target, releases the action controller's lock, and ends any tap lock.
	/// </summary>
	private void CurrentTargetLost()
	{
		CurrentTarget = null;
		m_actionController.ReleaseLockon();
		m_isTapTargeting = false;
	}

	/// <summary>
	/// Returns false only for appearing or retreating units.
	/// </summary>
	private bool IsLockonCurrentTargetMoveState(ActionControllerScript ac)
	{
		switch(ac.CurrentMoveState) {
		
		case ActionControllerScript.MOVE_STATE.APPEAR:
		case ActionControllerScript.MOVE_STATE.RETREAT:
			return false;
			
		default:
			return true;
		}
	}
	
	private void TargetMarkerUpdate()
	{
		// Updates the main marker. Its style and part name follow the target's name. It is
		// re-registered only when the target changes: red if the target is within range and angle
		// at that moment, blue otherwise. For model markers the tap-lock look is updated when it
		// changes.
		if(GlobalGameTimeManager.Instance.IsPause) {
			return;
		}
		
		Transform target = null;
		if(CurrentTarget != null) {
			target = CurrentTarget;
		}
		
		// ターゲットマーカー表示
		if(target != null) {
			// Cleared only while a target exists, so after the target is lost the last part name
			// stays until a new target appears.
			m_partsLockName = string.Empty;
			if(target.name.StartsWith("Lockon_")) {
				m_targetMarkerType = TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.UI;
				m_partsLockName = target.name;
			}
			else {
				m_targetMarkerType = TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL;
			}
		}
		
		if(target != null) {
			if(target != m_beforeTarget) {
				m_beforeTarget = target;
				if(!m_isOutTargetInLockonDistance && !m_isOutTargetInShotAngle) {
					TargetMarkerManager.GetTargetMarkerManager().RegistMainTargetMarker(target, m_targetMarkerType, TargetMarkerManager.TargetMarker.MARKER_COLOR.RED);
					TargetMarkerManager.GetTargetMarkerManager().EnabledMainTargetMarker(true, m_targetMarkerType, TargetMarkerManager.TargetMarker.MARKER_COLOR.RED);
				}
				else {
					TargetMarkerManager.GetTargetMarkerManager().RegistMainTargetMarker(target, m_targetMarkerType, TargetMarkerManager.TargetMarker.MARKER_COLOR.BLUE);
					TargetMarkerManager.GetTargetMarkerManager().EnabledMainTargetMarker(true, m_targetMarkerType, TargetMarkerManager.TargetMarker.MARKER_COLOR.BLUE);
				}
				m_isTapTargetingMarkerChanged = false;
			}
			if(m_targetMarkerType == TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL && m_isTapTargetingMarkerChanged != m_isTapTargeting) {
				TargetMarkerManager.GetTargetMarkerManager().MainTargetMarkerTapLockonChange(m_isTapTargeting);
				m_isTapTargetingMarkerChanged = m_isTapTargeting;
			}
		}
		else {
			m_beforeTarget = null;
			TargetMarkerManager.GetTargetMarkerManager().EnabledMainTargetMarker(false, m_targetMarkerType, TargetMarkerManager.TargetMarker.MARKER_COLOR.RED);
			m_isTapTargetingMarkerChanged = false;
		}
	}
	
	/// <summary>
	/// Enables the target's existing blue sub marker, and registers a new one only if none was
	/// enabled; partners show no markers.
	/// </summary>
	private void DispTargetMarker(Transform target)
	{
		if(PlayerMode == PLAYER_MODE.PARTNER) {
			return;
		}
		
		TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE markerType = 0;
		if(target.name.StartsWith("Lockon_")) {
			markerType = TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.UI;
		}
		else {
			markerType = TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL;
		}
		
		bool flag = TargetMarkerManager.GetTargetMarkerManager().EnabledSubTargetMarker(
			target,
			true,
			markerType,
			TargetMarkerManager.TargetMarker.MARKER_COLOR.BLUE
		);
		
		if(flag) {
			return;
		}
		
		TargetMarkerManager.GetTargetMarkerManager().RegistSubTargetMarker(
			target,
			markerType,
			TargetMarkerManager.TargetMarker.MARKER_COLOR.BLUE
		);
	}
	
	/// <summary>
	/// Disables the target's sub marker; partners show no markers.
	/// </summary>
	private void HiddenTargetMarker(Transform target)
	{
		if(PlayerMode == PLAYER_MODE.PARTNER) {
			return;
		}
		
		TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE markerType = 0;
		if(target.name.StartsWith("Lockon_")) {
			markerType = TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.UI;
		}
		else {
			markerType = TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL;
		}
		
		TargetMarkerManager.GetTargetMarkerManager().EnabledSubTargetMarker(
			target,
			false,
			markerType,
			TargetMarkerManager.TargetMarker.MARKER_COLOR.BLUE
		);
	}

	/// <summary>
	/// Tracks room and passway. On entering a new room, index 0 of its passway list becomes the
	/// exit and index 1 the entry, each with its first chip's world position. Off any room, the
	/// room is remembered and, once per exit, the passway with the nearer first chip is chosen.
	/// Example: 3 units to the exit's first chip and 7 to the entry's gives EXIT; with no entry
	/// passway, EXIT is assumed.
	/// </summary>
	private void PasswayInfoUpdate()
	{
		RandomMapMaker.RoomInfo info = m_stageManager.GetRoomInfo(transform.position);
		if (info != null) {
			m_roomInfo = info;
			if (info.m_no == m_currentRoomNo) {
				return;
			}
			m_currentRoomNo = info.m_no;
			m_currentOnPassway = PASSWAY.NONE;

			if (info.m_passWayInfo.Count > 0) {
				m_exitPasswayInfo = info.m_passWayInfo [0];	// 部屋スポーンで最初と２つ目を使っているのでこれ
				if (m_exitPasswayInfo != null && m_exitPasswayInfo.m_passways != null && m_exitPasswayInfo.m_passways.Count > 0) {
					m_roomExitFirstPasswayPoint = m_stageManager.MapChipToWorldPosition(m_exitPasswayInfo.m_passways [0].x, 0, m_exitPasswayInfo.m_passways [0].y);
				}
				else {
					Debug.LogError("部屋の出口情報の調査に失敗しました！");
				}
			}
			else {
				m_exitPasswayInfo = null;
			}

			if (info.m_passWayInfo.Count > 1) {
				m_entryPasswayInfo = info.m_passWayInfo [1];		// 部屋スポーンで最初と２つ目を使っているのでこれ
				if (m_entryPasswayInfo != null && m_entryPasswayInfo.m_passways != null && m_entryPasswayInfo.m_passways.Count > 0) {
					m_roomEntryFirstPasswayPoint = m_stageManager.MapChipToWorldPosition(m_entryPasswayInfo.m_passways [0].x, 0, m_entryPasswayInfo.m_passways [0].y);
				}
				else {
					Debug.LogError("部屋の出口情報の調査に失敗しました！");
				}
			}
			else {
				m_entryPasswayInfo = null;
			}
		}
		else {

			if(m_currentRoomNo != -1) {
				m_beforeRoomNo = m_currentRoomNo;
			}
			m_currentRoomNo = -1;
			if (m_currentOnPassway == PASSWAY.NONE) {
				if (m_entryPasswayInfo != null) {
					float dist0 = Vector3.Distance(transform.position, m_roomExitFirstPasswayPoint);
					float dist1 = Vector3.Distance(transform.position, m_roomEntryFirstPasswayPoint);
					m_currentOnPassway = dist0 < dist1 ? PASSWAY.EXIT : PASSWAY.ENTRY;
				}
				else {
					m_currentOnPassway = PASSWAY.EXIT;
				}
			}
		}
	}

	private Vector3 MapchipToWorldPos(IPos2 chipPos)
	{
		return m_stageManager.MapChipToWorldPosition(chipPos.x, 0, chipPos.y);
	}

	/// <summary>
	/// Index of the chip, on the passway auto mode follows, closest to the unit; 0 on fixed or
	/// space maps or without passway info.
	/// </summary>
	private int NearMapchipPoint()
	{
		int ret = 0;

		// タワーでは部屋だけで、通路は生成されていないので、最近点は出さない
		if (!PhotonStageManager.Ref.IsFixedOrSpace)
		{
			// 次に到達する出口情報の調査
			RandomMapMaker.PasswayInfo passInfo;
			// With both passways present, the one with the larger next room number is taken, and a
			// tie picks the entry. Example: an exit leading to room 2 and an entry leading to room
			// 4 picks the entry.
			if (m_entryPasswayInfo == null) {
				passInfo = m_exitPasswayInfo;
			} else {
				// 出口の方がナンバーが小さいのなら、出口を返す
				passInfo = m_exitPasswayInfo.m_nextRoomNo <= m_entryPasswayInfo.m_nextRoomNo ? m_entryPasswayInfo : m_exitPasswayInfo;
			}

			if (passInfo == null) {
				return 0;
			}

			// プレイヤーから近い点を調査
			float miniDist = Vector3.Distance (MapchipToWorldPos (passInfo.m_passways [0]), transform.position);
			// Scans the first m_passCount chips.
			for (int i = 1; i < passInfo.m_passCount; i++) {
				float dist = Vector3.Distance (MapchipToWorldPos (passInfo.m_passways [i]), transform.position);
				if (dist < miniDist) {
					ret = i;
					miniDist = dist;
				}
			}
		}

		return ret;
	}
	
	/// <summary>
	/// Auto mode is available only while a ControlSwitch exists, is active and reports IsAuto.
	/// </summary>
	private bool IsUseAutoMode {
		get {
			bool ret = true;
			if(ControlSwitch.Ref == null || !ControlSwitch.Ref.gameObject.activeSelf || ControlSwitch.Ref.IsAuto == false) {
				ret = false;
			}
			return ret;
		}
	}

	/// <summary>
	/// Restarts auto movement: from chip 0 in a room, or from the nearest chip on a passway, with
	/// no navigation target. It is called every frame while enemies are present, so progress
	/// restarts once they are gone.
	/// </summary>
	public void AutoModeInit()
	{
		if(m_currentOnPassway == PASSWAY.NONE) {
			m_currentPassNo = 0;
		}
		else {
			m_currentPassNo = NearMapchipPoint();
		}
		
		m_autoMoveTarget = new Vector3(0f, 100f, 0f);
		m_navi.Reset();
	}

	/// <summary>
	/// Attack runs first because it rebuilds the enemy list that the move step checks.
	/// </summary>
	private void AutoModeUpdate()
	{
		AutoModeAttack();
		
		// 通路か部屋か
		if(m_currentOnPassway == PASSWAY.NONE) {
			AutoModeInRoom();
		}
		else {
			AutoModeOnPassway();
		}
		
		TargetMarkerUpdate();
	}

	/// <summary>
	/// Room in which auto movement last restarted its chip index.
	/// </summary>
	private int m_autoModeBeforeRoomNo;

	/// <summary>
	/// Moves only when no enemies remain and the stage manager's generator check for the room
	/// returns true; the check is treated as true when no room is known. Otherwise movement
	/// restarts.
	/// </summary>
	private void AutoModeInRoom()
	{
		bool isActive = true;
		if (m_roomInfo != null) {
			isActive = PhotonStageManager.Ref.CheckDestroyRoomGenerator(m_roomInfo.m_no);
		}

		if(m_autoModeEnemyList.Count == 0 && isActive != false) {
			AutoModeMove();
		}
		else {
			AutoModeInit();
		}
	}

	/// <summary>
	/// On passways, random maps walk the chip path and fixed or space maps use navigation; in both
	/// cases, enemies present restart movement.
	/// </summary>
	private void AutoModeOnPassway()
	{
		if (!PhotonStageManager.Ref.IsFixedOrSpace) {
			// 通路の場合
			if (m_autoModeEnemyList.Count == 0) {
				AutoModeMove ();
			} else {
				AutoModeInit ();
			}
		} else {
			// タワー通路の場合
			if (m_autoModeEnemyList.Count == 0) {
				AutoModeMoveForFixedMap ();
			} else {
				AutoModeInit ();
			}
		}
	}

	/// <summary>
	/// Picks and engages a target for auto mode. Enemies come from the mission list minus ghosts;
	/// with none, nothing happens and the interval timer does not advance.
	/// </summary>
	private void AutoModeAttack()
	{
		List<ActionControllerScript> acs = MissionManager.Ref.EnemysList;
		m_autoModeEnemyList.Clear();

		foreach(ActionControllerScript ac in acs) {
			if(!ac.IsGhost) {
				m_autoModeEnemyList.Add(ac);
			}
		}
		
		Transform target = null;
		if(m_autoModeEnemyList.Count > 0) {

			ActionControllerScript ownerAC = null;
			if(CurrentTarget != null) {
				ownerAC = CurrentTarget.GetComponent<ActionControllerScript>();
				if(ownerAC == null) {
					ownerAC = CurrentTarget.GetComponentInParent<ActionControllerScript>();
				}
			}
			
			bool tapLock = false;
			
			float minDistance = -1;
			
			// A part target is kept as is. Otherwise, when no slash is running, a held target is
			// kept if it is one of the enemies; with no held target, the nearest lockable living
			// enemy by surface distance is taken. A held target not in the enemy list leaves
			// target null for this frame. During a slash the held target is kept.
			if(!tapLock && CurrentTarget != null && CurrentTarget.name.StartsWith("Lockon_")) {
				float distance = Vector3.Distance(new Vector3(CurrentTarget.position.x, 0, CurrentTarget.position.z), transform.position);
				float range = ownerAC == null ? 0 : ownerAC.CharacterColliderRadius;
				distance -= m_actionController.CharacterColliderRadius + range;
				minDistance = distance;
				target = CurrentTarget;
			}
			else if(!tapLock && m_actionController.m_slashCount == 0) {
			
			foreach(ActionControllerScript ac in m_autoModeEnemyList) {
				switch(ac.CurrentMoveState) {
				
				case ActionControllerScript.MOVE_STATE.APPEAR:
				case ActionControllerScript.MOVE_STATE.RETREAT:
					continue;
				}
				
				if(ac.IsGhost) {
					continue;
				}
				
				if(ac.CurrentHitPoint <= 0) {
					continue;
				}
				
				//近い敵
				if(CurrentTarget != null) {
					if(CurrentTarget == ac.transform) {
						float distance = Vector3.Distance(ac.transform.position, transform.position);
						distance -= m_actionController.CharacterColliderRadius + ac.CharacterColliderRadius;
						minDistance = distance;
						target = ac.transform;
						ownerAC = ac;
						break;
					}
				}
				else {
					float distance = Vector3.Distance(ac.transform.position, transform.position);

					distance -= m_actionController.CharacterColliderRadius + ac.CharacterColliderRadius;
					
					if(minDistance == -1) {
						minDistance = distance;
						target = ac.transform;
						ownerAC = ac;
					}
					else 
					if(minDistance > distance) {
						minDistance = distance;
						target = ac.transform;
						ownerAC = ac;
					}
				}	
			}}
			else if(CurrentTarget != null) {
				float distance = Vector3.Distance(CurrentTarget.position, transform.position);
				
				float range = ownerAC == null ? 0 : ownerAC.CharacterColliderRadius;
				distance -= m_actionController.CharacterColliderRadius + range;
				minDistance = distance;
				target = CurrentTarget;
			}

			// ターゲットが消えたらタゲッターが残ったまま射撃するので、その対策
			if(ownerAC != null && ownerAC.IsGhost) {
				target = null;
				CurrentTarget = null;
			}
			
			// 対象を見つけたら仕事をする
			if(target != null) {
				
				// ターゲットを更新する
				if(CurrentTarget != target) {
					CurrentTarget = target;
					m_isClosedAttackTarget = false;	// 近接攻撃フェイスを取り消し
				}

				// The attack AI is steered toward the target and stepped on every frame a target
				// exists.
				m_npcAttackAI.UpdateTarget(target);
				m_npcAttackAI.Update();

				switch(m_actionController.m_armsType) {
				default:
					// 射撃判定・・・射撃間隔・まっすぐアイムあり
					if(IsShotEnable(true)) {
						m_actionController.Fire(target);
						m_shotIntervalCurrentTime = 0;
					}
					break;
				case ActionAiming.ArmsType.Saber:
				case ActionAiming.ArmsType.SaberDouble:
				case ActionAiming.ArmsType.SaberLeft:

					// 近接武器ならば距離を詰める
					float charColRadOneRef = minDistance + m_actionController.CharacterColliderRadius + ownerAC.CharacterColliderRadius;
					// Melee: the centre distance is rebuilt as the surface gap plus both radii.
					// Example: a gap of 4 with radii 1 and 1.5 gives 6.5, which is beyond a close
					// range of 3, so the unit steps in if not slashing, not held back by
					// m_isClosedAttackTarget, and the interval allows. Within close range,
					// measured by surface gap, it fires and sets the close-attack flag.
					if(charColRadOneRef > CsvbManager.ActionConstData[(int)ACTION_CONST.AIAttackEncCloseRange].m_valueF &&
					   m_actionController.m_slashCount == 0 &&
					   IsClosedAttackTargetRemove(charColRadOneRef, CsvbManager.ActionConstData[(int)ACTION_CONST.AIAttackEncCloseRange].m_valueF + 1) &&
					   IsShotEnable(true)) {
						m_actionController.StepIntoTarget(target, true, () => { return; });
						m_shotIntervalCurrentTime = 0;
						return;
					}
					else if(minDistance <= CsvbManager.ActionConstData[(int)ACTION_CONST.AIAttackEncCloseRange].m_valueF && IsShotEnable(true)) {//射撃間隔
						m_actionController.Fire(target);
						m_shotIntervalCurrentTime = 0;
						m_isClosedAttackTarget = true;
					}
					break;
				}
			}
			else {
				m_npcAttackAI.TaskInit();
				m_isClosedAttackTarget = false;	// 近接攻撃フェイスを取り消し
			}

			// The interval timer advances only while enemies exist.
			m_shotIntervalCurrentTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		}
	}

	// オート攻撃処理
	// オートモード中以外でのセミオートモードの射撃・効果計測
	private void SemiAutoModeAttack()
	{
		// 射程と射撃クールタイム内かどうかの判定
		// 回避中は射撃不発
		// 敵があったら向いて射撃
		if(IsShotEnable(true) && CurrentTarget != null &&
			!m_isOutTargetInLockonDistance && !m_isOutTargetInShotAngle)
		{
			// Uses IsShotEnable(true), so only the aim mode's interval is checked and the
			// auto-shot setting and target checks are skipped. Fires at CurrentTarget while it is
			// in range and angle and the unit is not dashing or stepping.
			switch(m_actionController.CurrentMoveState) {
	
			case ActionControllerScript.MOVE_STATE.DASH:	// 回避を許可するため、ダッシュ中は抜け
			case ActionControllerScript.MOVE_STATE.STEP:
				break;
				
			default:
				m_actionController.Fire(CurrentTarget);
				m_shotIntervalCurrentTime = 0;
				break;
			}
		}

		// Virtual pad control advances this timer in ResultUpdate, except while stunned or stepping.
		if(!m_isUseVirtualPad || m_actionController.IsStun || m_actionController.CurrentMoveState == ActionControllerScript.MOVE_STATE.STEP) {
			m_shotIntervalCurrentTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		}
	}
	
	// オートモード：ダッシュ移動
	private void AutoModeMove()
	{
		// Walks chip by chip along the passway chosen as in NearMapchipPoint, then to the room
		// centre past the last chip; in the room numbered roomCount - 1 it heads straight for the
		// centre. Within 1 unit the chip index advances and the unit stops; otherwise it runs at
		// accelerator 2 toward the goal.
		RandomMapMaker.PasswayInfo passInfo;
		if (m_entryPasswayInfo == null) {
			passInfo = m_exitPasswayInfo;
		} else {
			// 出口の方がナンバーが小さいのなら、出口を返す
			passInfo = m_exitPasswayInfo.m_nextRoomNo <= m_entryPasswayInfo.m_nextRoomNo ? m_entryPasswayInfo : m_exitPasswayInfo;
		}

		if (passInfo == null) {
			return;
		}

		// 方向選択
		Vector3 moveTarget = Vector3.zero;
		if (m_currentPassNo >= passInfo.m_passways.Count) {
			moveTarget = MapchipToWorldPos (m_roomInfo.m_center);
		} else {
			moveTarget = MapchipToWorldPos (passInfo.m_passways [m_currentPassNo]);
		}

		// ボス戦の際にはもう行く場所がないのでセンターに突っ込んで行く
		// モードに応じた部屋数の管理を行っていないから、現在は総合的な部屋数で計算になる
		if (m_roomInfo.m_no == m_stageManager.roomCount - 1) {	// ルーム数０オリジンなので
			moveTarget = MapchipToWorldPos (m_roomInfo.m_center);
		}

		// 方向次チェック
		float miniDist = Vector3.Distance (moveTarget, transform.position);
		if (miniDist < 1f && m_currentPassNo < passInfo.m_passways.Count) {
			m_currentPassNo++;
		}

		// 足が遅いので停止ロジック
		if (miniDist >= 1f) {
			Vector3 dir = (moveTarget - transform.position).normalized;
			m_actionController.ManualMove(2, dir.x, dir.z, true, null);
		} else {
			m_actionController.StopMove ();
		}

		// 通路から部屋に入った際の情報ということです
		if(m_currentRoomNo != -1 && m_autoModeBeforeRoomNo != m_currentRoomNo) {
			m_currentPassNo = 0;	// 部屋に入る度に０にする
			m_autoModeBeforeRoomNo = m_currentRoomNo;
		}
	}

	// オートモード：移動（ナビゲーションバージョン）
	private void AutoModeMoveForFixedMap()
	{
		// Navigation on fixed maps. With no target, it asks the stage manager for the next room
		// and aims at its centre, scaled to world units, then waits while the path is computed. It
		// steps to each next waypoint within 1 unit; on failure it stops and clears the target, so
		// the next frame asks again.
		if (m_autoMoveTarget.y >= 100f) {
			RandomMapMaker.RoomInfo info = PhotonStageManager.Ref.GetNextRoomInfoForAutoMove (transform);
			if (info == null) {
				return;
			}
			m_autoMoveTarget = new Vector3 (info.m_centerFloat.x, 0f, info.m_centerFloat.y) * PhotonStageManager.MapChipScale ();
			m_navi.SetTarget (m_autoMoveTarget);
		}

		// 計算中は抜けます
		if (m_navi.isCalculating) {
			return;
		}

		// ナビでFrag確認：最後で引っかかった時は初期化
		if (!m_navi.GetNextPath (ref m_autoMoveTarget, 1f)) {
			m_actionController.StopMove ();
			m_autoMoveTarget = new Vector3 (0f, 100f, 0f);
			return;
		}

		m_autoMoveTarget.y = transform.position.y;	// ナビで設定された数値だと上に向かう処理も入ってしまうのでプレイヤーの高さと同じに
		// ナビ挙動確認用
		Debug.DrawLine (transform.position, m_autoMoveTarget);

		// Dashes flat toward the waypoint, since its height was set to the unit's own.
		Vector3 dir = (m_autoMoveTarget - transform.position).normalized;
		m_actionController.DashMove (dir.x, dir.z, new ActionControllerScript.CallBack (FinishDashCB));
	}

	// 近接武器の攻撃のたびに相手にむかうと、方向転換が早くて手間なので（回り込みの事もあったり）
	private bool IsClosedAttackTargetRemove(float dis, float removeDis)
	{
		// Holds back melee step-ins after a close-range attack until the target moves away.
		// Example: a close range of 3 gives removeDis 4; at 3.5 this returns false, and at 4.2 it
		// clears the flag and returns true.
		if(m_isClosedAttackTarget) {
			if(dis > removeDis) {
				m_isClosedAttackTarget = false;
				return true;
			}

			return false;
		}

		return true;
	}

	// 回収スターターラッシュのアイテム回収処理
	public void GetItem(DropItem.ITEM_TYPE item)
	{
		// Counts the pickup and fires the GetItem trigger for every type except containers and the
		// HP, SP and team HP items, then applies the effect from a fixed DropItemParameter row.
		StorageData.m_specialMissionData.getItemCount++;

		switch(item) {
		case DropItem.ITEM_TYPE.CONTAINER_B:
		case DropItem.ITEM_TYPE.CONTAINER_S:
		case DropItem.ITEM_TYPE.CONTAINER_G:
			break;
			
		case DropItem.ITEM_TYPE.SP_P:
		case DropItem.ITEM_TYPE.SP_MAX:
		case DropItem.ITEM_TYPE.HP_M:
		case DropItem.ITEM_TYPE.HP_L:
		case DropItem.ITEM_TYPE.HP_M_TEAM:
		case DropItem.ITEM_TYPE.HP_L_TEAM:
			break;
			
		default:
			m_actionController.TriggeringCheck(ActionControllerScript.GenerationTiming.GetItem, null);
			break;
		}

		// アイテム効果
		switch(item) {
		
		case DropItem.ITEM_TYPE.HP_M:// 通常HP回復
			DropItemParameter hpM = CsvbManager.DropItemParameter[9];
			DropItemParameter.Calculation calcHPM = (DropItemParameter.Calculation)hpM.m_calculation;
			// Addition rows give a flat amount cast to int; other rows are treated as a
			// percentage, so 30 becomes 0.3. The same rule applies to every stat item below.
			if(calcHPM == DropItemParameter.Calculation.Addition) {
				m_actionController.HitPointRecover((int)hpM.m_addValue);
			}
			else {
				m_actionController.HitPointRecover(0.01f * hpM.m_addValue);
			}
			
			float hpMTimeCount = hpM.m_time;
			SimpleInformation.StatusInfo statusHPM = new SimpleInformation.StatusInfo();
			statusHPM.m_changeState = SimpleInformation.StatusInfo.ChangeState.RecoveryM;
			statusHPM.m_direction = SimpleInformation.StatusInfo.Direction.Up;
			statusHPM.m_timeEffect = hpMTimeCount;
			statusHPM.m_currentTime = 0;
			
			m_simpleInfomation.AddStatus(statusHPM);
			break;
		
		case DropItem.ITEM_TYPE.HP_L:// 大回復
			DropItemParameter hpL = CsvbManager.DropItemParameter[10];
			DropItemParameter.Calculation calcHPL = (DropItemParameter.Calculation)hpL.m_calculation;
			if(calcHPL == DropItemParameter.Calculation.Addition) {
				m_actionController.HitPointRecover((int)hpL.m_addValue);
			}
			else {
				m_actionController.HitPointRecover(0.01f * hpL.m_addValue);
			}
			
			float hpLTimeCount = hpL.m_time;
			SimpleInformation.StatusInfo statusHPL = new SimpleInformation.StatusInfo();
			statusHPL.m_changeState = SimpleInformation.StatusInfo.ChangeState.RecoveryL;
			statusHPL.m_direction = SimpleInformation.StatusInfo.Direction.Up;
			statusHPL.m_timeEffect = hpLTimeCount;
			statusHPL.m_currentTime = 0;
			
			m_simpleInfomation.AddStatus(statusHPL);
			break;
		
		case DropItem.ITEM_TYPE.SP_P:// スキルゲージ
			DropItemParameter spP = CsvbManager.DropItemParameter[7];
			DropItemParameter.Calculation calcSPP = (DropItemParameter.Calculation)spP.m_calculation;
			if(calcSPP == DropItemParameter.Calculation.Addition) {
				m_actionController.AddSPSkillGauge((int)spP.m_addValue);
			}
			else {
				m_actionController.AddSPSkillGauge(0.01f * spP.m_addValue);
			}
			
			float spPTimeCount = spP.m_time;
			SimpleInformation.StatusInfo statusSPP = new SimpleInformation.StatusInfo();
			statusSPP.m_changeState = SimpleInformation.StatusInfo.ChangeState.SpP;
			statusSPP.m_direction = SimpleInformation.StatusInfo.Direction.Up;
			statusSPP.m_timeEffect = spPTimeCount;
			statusSPP.m_currentTime = 0;
			
			m_simpleInfomation.AddStatus(statusSPP);
			break;
		
		case DropItem.ITEM_TYPE.SP_MAX:// スキルゲージ全回復
			DropItemParameter spM = CsvbManager.DropItemParameter[8];
			DropItemParameter.Calculation calcSPM = (DropItemParameter.Calculation)spM.m_calculation;
			if(calcSPM == DropItemParameter.Calculation.Addition) {
				m_actionController.AddSPSkillGauge((int)spM.m_addValue);
			}
			else {
				m_actionController.AddSPSkillGauge(0.01f * spM.m_addValue);
			}
			
			float spMTimeCount = spM.m_time;
			SimpleInformation.StatusInfo statusSPM = new SimpleInformation.StatusInfo();
			statusSPM.m_changeState = SimpleInformation.StatusInfo.ChangeState.SpMax;
			statusSPM.m_direction = SimpleInformation.StatusInfo.Direction.Up;
			statusSPM.m_timeEffect = spMTimeCount;
			statusSPM.m_currentTime = 0;
			
			m_simpleInfomation.AddStatus(statusSPM);
			break;
		
		case DropItem.ITEM_TYPE.ATK://攻撃力アップ
			DropItemParameter atk = CsvbManager.DropItemParameter[1];
			DropItemParameter.Calculation calcATK = (DropItemParameter.Calculation)atk.m_calculation;
			float atkTimeCount = atk.m_time;
			if(calcATK == DropItemParameter.Calculation.Addition) {
				m_actionController.AttackStatusUp((int)atk.m_addValue, atkTimeCount, 0);
			}
			else {
				m_actionController.AttackStatusUp(0.01f * atk.m_addValue, atkTimeCount, 0);
			}
			break;
		
		case DropItem.ITEM_TYPE.ATK_P:// 攻撃力アップV
			DropItemParameter atkV = CsvbManager.DropItemParameter[2];
			DropItemParameter.Calculation calcATKV = (DropItemParameter.Calculation)atkV.m_calculation;
			float atkVTimeCount = atkV.m_time;
			if(calcATKV == DropItemParameter.Calculation.Addition) {
				m_actionController.AttackStatusUp((int)atkV.m_addValue, atkVTimeCount, 0);
			}
			else {
				m_actionController.AttackStatusUp(0.01f * atkV.m_addValue, atkVTimeCount, 0);
			}
			break;
		
		case DropItem.ITEM_TYPE.DEF://防御力アップ
			DropItemParameter def = CsvbManager.DropItemParameter[3];
			DropItemParameter.Calculation calcDEF = (DropItemParameter.Calculation)def.m_calculation;
			float defTimeCount = def.m_time;
			if(calcDEF == DropItemParameter.Calculation.Addition) {
				m_actionController.DefenseStatusUp((int)def.m_addValue, defTimeCount, 0);
			}
			else {
				m_actionController.DefenseStatusUp(0.01f * def.m_addValue, defTimeCount, 0);
			}
			break;
			
		case DropItem.ITEM_TYPE.DEF_P://防御力アップV
			DropItemParameter defV = CsvbManager.DropItemParameter[4];
			DropItemParameter.Calculation calcDEFV = (DropItemParameter.Calculation)defV.m_calculation;
			float defVTimeCount = defV.m_time;
			if(calcDEFV == DropItemParameter.Calculation.Addition) {
				m_actionController.DefenseStatusUp((int)defV.m_addValue, defVTimeCount, 0);
			}
			else {
				m_actionController.DefenseStatusUp(0.01f * defV.m_addValue, defVTimeCount, 0);
			}
			break;
			
		case DropItem.ITEM_TYPE.SPD://移動速度アップ
			DropItemParameter spd = CsvbManager.DropItemParameter[5];
			DropItemParameter.Calculation calcSPD = (DropItemParameter.Calculation)spd.m_calculation;
			float spdTimeCount = spd.m_time;
			if(calcSPD == DropItemParameter.Calculation.Addition) {
				m_actionController.SpeedStatusUp((int)spd.m_addValue, spdTimeCount, 0);
			}
			else {
				m_actionController.SpeedStatusUp(0.01f * spd.m_addValue, spdTimeCount, 0);
			}
			break;
		
		case DropItem.ITEM_TYPE.SPD_P://移動速度アップV
			DropItemParameter spdV = CsvbManager.DropItemParameter[6];
			DropItemParameter.Calculation calcSPDV = (DropItemParameter.Calculation)spdV.m_calculation;
			float spdVTimeCount = spdV.m_time;
			if(calcSPDV == DropItemParameter.Calculation.Addition) {
				m_actionController.SpeedStatusUp((int)spdV.m_addValue, spdVTimeCount, 0);
			}
			else {
				m_actionController.SpeedStatusUp(0.01f * spdV.m_addValue, spdVTimeCount, 0);
			}
			break;
		
		case DropItem.ITEM_TYPE.SUPPORT://支援キャンセル
			DropItemParameter support = CsvbManager.DropItemParameter[11];
			float supportTimeCount = support.m_time;
			m_actionController.SetSupportAttack(supportTimeCount, (int)support.m_addValue);
			break;
		
		case DropItem.ITEM_TYPE.MATCHLESS://無敵アイテム
			DropItemParameter matchless = CsvbManager.DropItemParameter[12];
			float matchlessTimeCount = matchless.m_time;
			m_actionController.SetMatchless(matchlessTimeCount, true);
			
			SimpleInformation.StatusInfo statusMatchless = new SimpleInformation.StatusInfo();
			statusMatchless.m_changeState = SimpleInformation.StatusInfo.ChangeState.Dff;
			statusMatchless.m_direction = SimpleInformation.StatusInfo.Direction.Up;
			statusMatchless.m_timeEffect = matchlessTimeCount;
			statusMatchless.m_currentTime = 0;
			
			m_simpleInfomation.AddStatus(statusMatchless);
			break;
		
		// コンテナ系
		case DropItem.ITEM_TYPE.CONTAINER_B:
			StorageData.m_specialMissionData.getContainerB++;
			MissionManager.Ref.m_containerSet.AddContainer(StorageData.ContainerType.Bronze, 1, true);
			break;
		case DropItem.ITEM_TYPE.CONTAINER_S:
			StorageData.m_specialMissionData.getContainerS++;
			MissionManager.Ref.m_containerSet.AddContainer(StorageData.ContainerType.Silver, 1, true);
			break;
		case DropItem.ITEM_TYPE.CONTAINER_G:
			StorageData.m_specialMissionData.getContainerG++;
			MissionManager.Ref.m_containerSet.AddContainer(StorageData.ContainerType.Gold, 1, true);
			break;
		
		// チーム系
		case DropItem.ITEM_TYPE.HP_M_TEAM:// 通常HP回復
			// Team recovery reaches every non-ghost pilot in the global list, and each pilot gets
			// its own status entry.
			List<PilotPlayer> pilotPlayerList = GlobalReferenceManager.GetPilotPlayerList;
			foreach(PilotPlayer pilot in pilotPlayerList) {
				if(pilot.m_actionController.IsGhost) {
					continue;
				}
				
				DropItemParameter teamHpM = CsvbManager.DropItemParameter[13];
				DropItemParameter.Calculation calcTeamHPM = (DropItemParameter.Calculation)teamHpM.m_calculation;
				if(calcTeamHPM == DropItemParameter.Calculation.Addition) {
					pilot.m_actionController.HitPointRecover((int)teamHpM.m_addValue);
				}
				else {
					pilot.m_actionController.HitPointRecover(0.01f * teamHpM.m_addValue);
				}
				
				float teamHpMTimeCount = teamHpM.m_time;
				SimpleInformation.StatusInfo teamStatusHPM = new SimpleInformation.StatusInfo();
				teamStatusHPM.m_changeState = SimpleInformation.StatusInfo.ChangeState.RecoveryM;
				teamStatusHPM.m_direction = SimpleInformation.StatusInfo.Direction.Up;
				teamStatusHPM.m_timeEffect = teamHpMTimeCount;
				teamStatusHPM.m_currentTime = 0;
				
				pilot.m_simpleInfomation.AddStatus(teamStatusHPM);
			}
			break;
			
		case DropItem.ITEM_TYPE.HP_L_TEAM:// 大回復
			pilotPlayerList = GlobalReferenceManager.GetPilotPlayerList;
			foreach(PilotPlayer pilot in pilotPlayerList) {
				if(pilot.m_actionController.IsGhost) {
					continue;
				}
				
				DropItemParameter teamHpL = CsvbManager.DropItemParameter[14];
				DropItemParameter.Calculation teamCalcHPL = (DropItemParameter.Calculation)teamHpL.m_calculation;
				if(teamCalcHPL == DropItemParameter.Calculation.Addition) {
					pilot.m_actionController.HitPointRecover((int)teamHpL.m_addValue);
				}
				else {
					pilot.m_actionController.HitPointRecover(0.01f * teamHpL.m_addValue);
				}
				
				float teamHpLTimeCount = teamHpL.m_time;
				SimpleInformation.StatusInfo teamStatusHPL = new SimpleInformation.StatusInfo();
				teamStatusHPL.m_changeState = SimpleInformation.StatusInfo.ChangeState.RecoveryL;
				teamStatusHPL.m_direction = SimpleInformation.StatusInfo.Direction.Up;
				teamStatusHPL.m_timeEffect = teamHpLTimeCount;
				teamStatusHPL.m_currentTime = 0;
				
				pilot.m_simpleInfomation.AddStatus(teamStatusHPL);
			}
			break;
		}
	}

	// プレイヤーの被弾時対応
	private void DamagedUpdate()
	{
		// 被弾時のステートだったら、被弾した事を記憶する
		if(m_actionController.CurrentMoveState == ActionControllerScript.MOVE_STATE.DAMAGE)
		{
			// Latches damage while in the DAMAGE state. On the first frame after it, firing stops
			// and a recovery move plays: a 0.7 forward dash if the unit was not stunned, otherwise
			// avoidance way 0 or 1 at random, since the int Random.Range excludes 2. When a live
			// attacker is known, the same moves go through PlayAvoidanceTarget with that attacker.
			m_isDamaged = true;
			
			if(m_actionController.IsStun) {
				m_isStunned = true;
			}
		}
		// 逆に被弾が終わったら、
		else if(m_isDamaged)
		{
			m_actionController.SetFireOff();

			// 誰かに打たれていなかったら
			if(m_actionController.DamagedOtherPlayer == null || m_actionController.DamagedOtherPlayer.IsGhost) {
				if(!m_isStunned) {
					// 前方ダッシュ
					m_actionController.PlayAvoidance( ActionControllerScript.AvoidanceWay.Dash, 0.7f );
				}
				else {
					ActionControllerScript.AvoidanceWay way = (ActionControllerScript.AvoidanceWay)Random.Range(0, 2);
					m_actionController.PlayAvoidance(way, 1);
				}
			}
			else {
				if(!m_isStunned) {
					// 前方ダッシュ
					m_actionController.PlayAvoidanceTarget( ActionControllerScript.AvoidanceWay.Dash, 0.7f, 180, m_actionController.DamagedOtherPlayer.transform );
				}
				else {
					ActionControllerScript.AvoidanceWay way = (ActionControllerScript.AvoidanceWay)Random.Range(0, 2);
					m_actionController.PlayAvoidanceTarget(way, 1, 180, m_actionController.DamagedOtherPlayer.transform);
				}
				
			}

			m_isDamaged = false;
			m_isStunned = false;
		}
	}

	// スタン解除タップ
	private bool DecreaseStunDownTime()
	{
		// スタン解除
		if(m_actionController.IsStun) {
			
			// While stunned, swiping across a vertical line through the press point shortens the
			// stun; a crossing counts once the finger has been on both sides since the last count.
			// After the CSV StunRelieveLineOverCount crossings, the down time drops by
			// StunReliefTimeCal and counting restarts. Returns true so Update skips pad control.
			if(m_getMouseButtonDown) {
				m_firstStunTapPos = m_uiCamera.ScreenToWorldPoint(Input.mousePosition);
				m_isLeftTapSlidePos = false;
				m_isRightTapSlidePos = false;
			}
			else {
				if(m_getMouseButton) {
					Vector3 tapPos = m_uiCamera.ScreenToWorldPoint(Input.mousePosition);
					if(m_firstStunTapPos.x < tapPos.x) {
						m_isLeftTapSlidePos = true;
					}
					else if(m_firstStunTapPos.x > tapPos.x) {
						m_isRightTapSlidePos = true;
					}
					// 垂直線は交差不可
					if(m_isLeftTapSlidePos && m_isRightTapSlidePos) {
						// Example: with a count of 3, the third crossing reduces the down time
						// once and resets the counter.
						m_tapSlideVerticalLineOverCount++;
						m_isLeftTapSlidePos = false;
						m_isRightTapSlidePos = false;
						
						if(m_tapSlideVerticalLineOverCount >= CsvbManager.ActionConstData[(int)ACTION_CONST.StunRelieveLineOverCount].m_valueI) {
							m_actionController.DecreaseCurrentDownDime(CsvbManager.ActionConstData[(int)ACTION_CONST.StunReliefTimeCal].m_valueF);
							
							m_tapSlideVerticalLineOverCount = 0;
							m_isLeftTapSlidePos = false;
							m_isRightTapSlidePos = false;
						}
					}
				}
			}
			
			return true;
		}
		else {
			// The crossing count restarts whenever the unit is not stunned.
			m_tapSlideVerticalLineOverCount = 0;
		}
		
		return false;
	}

	private void InitalizeTouchStatus()
	{
		// Frees every finger slot.
		for(int i = 0; i < m_tapstatus.Length; i++) {
			m_tapstatus[i] = null;
		}
	}

	private void CheckTapStatus()
	{
		// Refreshes the two-slot finger table from the current touches. Slots last seen as Ended
		// are freed first, Began fills the first free slot, and other phases update the matching
		// slot, marking a slide once it has travelled past m_tapShotRadius. With no touches, every
		// slot is freed.
		for(int i = 0; i < m_tapstatus.Length; i++) {
			if(m_tapstatus[i] != null){
				if(m_tapstatus[i].m_phase == TouchPhase.Ended) {
					m_tapstatus[i] = null;
				}
			}
		}
		
		int tapCount = Input.touchCount;
		if(tapCount > 0) {
			for(int i = 0; i < tapCount; i++) {
				Touch touch = Input.GetTouch(i);
				if(touch.phase == TouchPhase.Began) {
					for(int j = 0; j < m_tapstatus.Length; j++) {
						if(m_tapstatus[j] == null) {
							m_tapstatus[j] = new TouchStatus();
							m_tapstatus[j].m_fingerId = touch.fingerId;
							m_tapstatus[j].m_phase = touch.phase;
							m_tapstatus[j].m_position = touch.position;
							m_tapstatus[j].m_beganPos = touch.position;
							m_tapstatus[j].m_shotRadiusOver = false;
							m_tapstatus[j].m_slideFlag = false;
							m_tapstatus[j].m_touchPointCnt = 0;
							m_tapstatus[j].m_touchPointArray = new Vector3[m_touchPointArrayNum];
							break;
						}
					}
				}
				else {
					// m_slideFlag is reset on every slot scanned up to the match, so it reports a
					// slide only for the frame just checked.
					for(int j = 0; j < m_tapstatus.Length; j++) {
						if(m_tapstatus[j] != null) {
							m_tapstatus[j].m_slideFlag = false;
							if(m_tapstatus[j].m_fingerId == touch.fingerId) {
								m_tapstatus[j].m_phase = touch.phase;
								m_tapstatus[j].m_position = touch.position;
								// Both points are converted into m_padMoveParent local space
								// before the distance is measured.
								Vector3 beganPosUIWorld = m_uiCamera.ScreenToWorldPoint((Vector3)m_tapstatus[j].m_beganPos);
								Vector3 beganPos = m_padMoveParent.InverseTransformPoint(beganPosUIWorld);
								Vector3 movePosUIWorld = m_uiCamera.ScreenToWorldPoint((Vector3)m_tapstatus[j].m_position);
								Vector3 movePos = m_padMoveParent.InverseTransformPoint(movePosUIWorld);
								float dis = Vector3.Distance(movePos, beganPos);
								if(dis > m_tapShotRadius) {
									m_tapstatus[j].m_shotRadiusOver = true;
									m_tapstatus[j].m_slideFlag = true;
								}
								break;
							}
						}
					}
				}
			}
		}
		else {
			for(int i = 0; i < m_tapstatus.Length; i++) {
				if(m_tapstatus[i] != null) {
					m_tapstatus[i] = null;
				}
			}
		}
	}
}
