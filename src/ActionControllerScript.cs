/*
 * Holds the tuning values and runtime state for one unit's actions: movement, dash and step,
 * firing, damage and down, SP skills, effects and network sync. Read-only properties build the
 * final stats from a base value plus additive corrections from four sources: item, sense, SP and
 * field effect. Most of them clamp the result to a floor. StatusDirectSetting and AdjustParameter
 * overwrite HP, attack and armor, each clamped to at least 1. When this unit's PhotonView is owned
 * locally, they push the new HP to the synchronizer. The role checks (IsPlayer, IsWing, IsEnemy,
 * IsNpc) read the attached Pilot's mode.
 */
using UnityEngine;
using System.Collections.Generic;
using GssSiteSystem.GameConnectProt;

/// @brief 機体のアクション制御
public partial class ActionControllerScript : MonoBehaviour
{
    //-------------------------------------------------------------- const

    /// @brief 装甲の最低値
    private const int armorLowestVal = 1;
    /// @brief 速度の最低値
    private const float speedLowestVal = 0.1f;
    /// @brief モーション基本速度
    private const float MOTION_BASE_SPEED = 1f;
    /// @brief 攻撃力の最低値
    private const int damageLowestVal = 1;
    /// @brief 体格ノード名
    private const string PhysiqueNodeName = "offset_";
    /// @brief SPスキルフラグ
    private const int SPSkillFlag = 100000;

    /// @brief SPスキル数
    public static readonly int g_spSkillNum = 2;

    //-------------------------------------------------------------- Variables

    private MOVE_STATE m_currentMoveState;
    public ActionAiming.ArmsType m_armsType;
    private CallBack m_initCB;
    private CallBack m_finishMoveCB;
    private CallBack m_deadCB;
    private CallBack m_respawnCB;
    private CallBack m_finishDashCB;
    private CallBack m_finishShotCB;
    private CallBack m_spAnimeCB;
    private CallBack m_spSkillActionTask;
    private Transform m_rootNode;
    private Camera m_mainCamera;
    private Camera m_screenCamera;
    private Transform m_body;
    private Transform m_hip;
    private Transform m_spine;
    private Transform m_rifle;
    private Transform m_sholder;
    private SkinnedMeshRenderer m_mesh;
    private Animator m_animator;
    private bool m_animatorNone;
    private bool m_spaceMotionAlways;
    private bool m_hoverMotion;
    private float m_shotSpineDeg;

    /// <summary>
    /// Public fields on a MonoBehaviour are serialized by Unity, so values set on the prefab or in
    /// the inspector replace these initializers at load time.
    /// </summary>
    public float m_transitionTime = 0.25f;
    public int m_maxHitPoint = 10;
    public float m_targetSearchRadius = 8f;

    /// <summary>
    /// Base armor from parameters; AllArmorCorrctVal sums the four additive sources below, and the
    /// armor property applies that sum and the floor.
    /// </summary>
    private int m_armor;
    private int m_armorAddItem;
    private int m_armorAddSense;
    private int m_armorAddSP;
    private int m_armorAddFieldEffect;
    public float m_armorRateBySenseGood = 1f;
    public float m_armorRateBySenseWeek = 1f;
    private float m_armorRateTimeBySenseGood;
    private float m_armorRateTimeBySenseWeek;
    public float m_noDamageBySense;
    private float m_predictionShootTimeBySense;
    private float m_senseSaberLastFireRateTimer;
    private float m_senseSaberLastFireRate;
    private float m_senseEscapeNoDamageAddTimeTimer;
    private float m_senseEscapeNoDamageAddTime;
    private int m_currentHitPoint;
    private UISprite m_hitpointGauge;

    /// <summary>
    /// Ground multiplier for walking; moveSpeed applies it to base plus custom-parts speed only,
    /// not to the rate-correction term.
    /// </summary>
    public float m_moveRateGround = 1f;
    /// <summary>
    /// Base walk speed; the Add*Rate fields below are fractions of this base, so a sum of 0.2 adds
    /// 20% of it.
    /// </summary>
    private float m_moveSpeed = 6f;
    private float m_moveAddRateItem;
    private float m_moveAddRateSense;
    private float m_moveAddRateSP;
    private float m_moveAddRateFieldEffect;
    private float m_MotionSpeedAddRateItem;
    private float m_MotionSpeedAddRateSense;
    private float m_MotionSpeedAddRateSP;
    private float m_MotionSpeedAddRateFieldEffect;
    private float m_moveAddCustomParts;
    public float m_rotaSpeed = 5f;
    private float m_rotaAddCustomParts;
    /// <summary>
    /// Multiplier on moveSpeed used by BackMoveSpeed; it starts at 0, so backward speed is 0 unless
    /// it is assigned.
    /// </summary>
    public float m_backMoveSpeed;
    public float m_jumpSpeed = 8f;
    public float m_jumpMoveSpeed = 1.5f;
    public float m_gravity = 20f;
    public float m_dashSpeed = 15f;
    public float m_dashDistance = 10f;
    public float m_reduceDashSpeed = 8f;
    public float m_reduceDashDistance = 2f;
    public float m_dashGroundDistance = 1f;
    public float m_intervalDashTime = 0.2f;
    /// <summary>
    /// Ground multiplier for dash, used by DashSpeed in the same way m_moveRateGround is used by
    /// moveSpeed.
    /// </summary>
    private float m_dashRateGround = 1f;
    private float m_dashAddCustomParts;
    public float m_stepSpeed = 15f;
    public float m_stepDistance = 40f;
    public float m_reduceStepSpeed = 8f;
    public float m_reduceStepDistance = 2f;
    /// <summary>
    /// Ground multiplier for step, used by StepSpeed.
    /// </summary>
    private float m_stepRateGround = 1f;
    private float m_stepAddCustomParts;
    public bool m_isAutoAimed = true;
    public bool m_isUseDash = true;

    private CharacterController m_controller;
    private Vector3 m_moveDirection;
    private Vector3 m_dashRota;
    private float m_currentDashTime;
    private float m_dashTime;
    private float m_reduceDashTime;
    private float m_restIntervalDashTime;
    private int m_changeDirDushCount;
    private float m_unmovedTimer;
    private float m_unmovedTime;
    private bool m_isRun;
    private bool m_isJump;
    private bool m_isRising;
    private bool m_isDash;
    private bool m_isStep;
    private bool m_isGuard;
    private bool m_isGravity;
    private bool m_isGhost;
    private float m_jumpStartTime = 1f;
    private float m_jumpTouchObjTime;
    private float m_guardTimeForSense;

    private GameObject m_targetSearchObject;
    private GameObject m_targetColliderObject;
    private SphereCollider m_lockonRangeCollider;
    private float m_adjustTargetSearchRadius;

    public float m_rapidSpeed = 0.4f;
    /// <summary>
    /// The three sense rates below start at 1 so they leave speed and range unchanged until sense
    /// sets them.
    /// </summary>
    private float m_bulletRapidRateBySense = 1f;
    private float m_bulletSpeed = 10f;
    private float m_bulletSpeedRateBySense = 1f;
    private float m_bulletRange = 10f;
    private float m_bulletRangeRateBySense = 1f;
    /// <summary>
    /// Custom-parts parameters keyed by equipment slot index; SetCustomPartsParam fills it and
    /// GetEquipCpParam reads it.
    /// </summary>
    private Dictionary<int, EquipCustomPartsParam> m_equipCpParam = new Dictionary<int, EquipCustomPartsParam>();
    /// <summary>
    /// Base attack; bulletDamage adds AllAttackCorrctVal and floors the result at damageLowestVal.
    /// </summary>
    private int m_bulletDamage = 1;
    private int m_bulletDamageAddItem;
    private int m_bulletDamageAddSense;
    private int m_bulletDamageAddSP;
    private int m_bulletDamageAddFieldEffect;
    public float m_bulletDamageRateBySenseGood = 1f;
    public float m_bulletDamageRateBySenseWeek = 1f;
    public float m_bulletDamageRateBySenseParts = 1f;
    private float m_bulletDamageRateTimeBySenseGood;
    private float m_bulletDamageRateTimeBySenseWeek;
    private float m_bulletDamageRateTimeBySenseParts;
    public float m_bulletDownValue = 1f;
    public DAMAGE_ACTION m_bulletDamageAction = DAMAGE_ACTION.WINCE;

    private bool m_isFire;
    private bool m_isReserveFire;
    private bool m_isMoveFire;
    private bool m_isLockon;
    private float m_fireIntervalCnt;
    private float m_shotDeg;
    private float m_heightAim;
    private int m_slashType;
    public int m_slashCount;
    public int m_slashCountMax;
    public int m_slashHitCount;
    private List<PhotonBullet> m_bulletList;
    private List<PhotonBullet> m_ResBulletList;
    private List<GameObject> m_bulletObjectList;
    private List<GameObject> m_ResBulletObjectList;
    /// <summary>
    /// Array of g_spSkillNum lists, one per SP skill; each list element is null until a list is
    /// assigned to that slot.
    /// </summary>
    private List<PhotonBullet>[] m_spBulletList = new List<PhotonBullet>[g_spSkillNum];
    private List<GameObject>[] m_spBulletObjectList = new List<GameObject>[g_spSkillNum];
    private int m_muzzleShotCount;
    private int m_muzzleShotOffset;
    private int m_bulletCount;
    /// <summary>
    /// Per-SP-skill counters, one slot per skill index, starting at 0.
    /// </summary>
    private int[] m_muzzleShotCountSp = new int[g_spSkillNum];
    private int m_muzzleShotOffsetSp;
    private int[] m_bulletCountSp = new int[g_spSkillNum];
    private int m_colShotCount;
    private int m_colShotOffset;
    /// <summary>
    /// These ID fields start at -1 rather than 0.
    /// </summary>
    private int m_bulletShotPlayerID = -1;
    private int m_playStrikersBurstViewID = -1;
    private int m_StrikersBurstTargetViewID = -1;
    private FilePack m_addBulletResources;
    public int m_errorAimAngle;
    public int m_errorAimAngleWidth;
    private float m_HitDamageAddStunValCurrentWaitTime;
    private MissionManager.MSRangeType m_msRangeType;
    private ActionAiming m_actionAiming;
    public int m_total_damage_value;
    public int m_total_damage_num;

    private DAMAGE_ACTION m_damageAction;
    private DAMAGE_ANIMATION m_currentDamageAnimation;
    public float m_currentDownValue;
    public float m_rankUpDownValue = 3f;
    public float m_rankClearDownValueTime = 2f;
    private float m_rankClearDownValueCurrentTime;
    private float m_damageAnimationTime;
    private float m_currentDamageAnimationTime;
    private float m_winceAnimationTime;
    private float m_downTime;
    private float m_currentDownTime;
    public float m_downTimeAfterSp;
    private float m_addStunTime;
    private float m_matchlessTime;
    private float m_currentMatchlessTime;
    private bool m_isMatchless;
    private bool m_isFalling;
    private bool m_isDownTerm;
    private bool m_isStun;
    private Vector3 m_stunStarUpPos;
    private Vector3 m_WaitSpEffectPos;
    private Vector3 m_damegeMoveVec;
    private ActionControllerScript m_damagedOtherPlayer;
    private CharacterControllerDisableDamageCheck m_disableDamageCheck;
    private List<Physique> m_physiqueData = new List<Physique>();
    private List<Transform> m_collisionNodeList = new List<Transform>();

    private List<EffectObject> m_effectMuzzle = new List<EffectObject>();
    private List<EffectObject> m_effectSaber = new List<EffectObject>();
    private List<EffectObject> m_effectVernier = new List<EffectObject>();
    private List<EffectObject> m_effectVernierS = new List<EffectObject>();
    private List<EffectObject> m_effectVernierE = new List<EffectObject>();
    private List<EffectObject> m_effectDamage = new List<EffectObject>();
    private List<EffectObject>[] m_effectDamageSP = new List<EffectObject>[g_spSkillNum];
    private List<EffectObject>[] m_effectSpMuzzle = new List<EffectObject>[g_spSkillNum];
    private List<EffectObject>[] m_effectSpSaber = new List<EffectObject>[g_spSkillNum];
    private EffectObject[] m_effectSpWait = new EffectObject[g_spSkillNum];
    private EffectObject m_effectZbang;
    private EffectObject m_effectBlastHit;
    private EffectObject m_effectSPFull;
    private EffectObject m_effectSPFlash;
    private EffectObject m_effectSPSpark;
    private EffectObject m_effectStunStar;
    private EffectObject m_effectTargetCrashSpark;
    private EffectObject m_effectTargetCrashZbang;
    private List<EffectObject> m_effectTargetCrashBomb = new List<EffectObject>();
    private EffectObject m_effectAttackStatusUp;
    private EffectObject m_effectSpeedStatusUp;
    private EffectObject m_effectDefenseStatusUp;
    private EffectObject m_effectHpUp;
    private EffectObject m_effectAttackStatusDown;
    private EffectObject m_effectSpeedStatusDown;
    private EffectObject m_effectDefenseStatusDown;
    private EffectObject m_effectRun;
    private EffectObject m_effectDash;
    private EffectObject m_effectEscape;
    private EffectObject m_effectCutinEffect;
    private EffectObject[] m_effectType = new EffectObject[g_spSkillNum];
    private EffectObject[] m_effectType2 = new EffectObject[g_spSkillNum];
    private EffectObject[] m_effectType3 = new EffectObject[g_spSkillNum];
    private ActionWater m_actionWater;
    private Vector3 m_damageEffectDefaultScale;
    private Vector3 m_spDamageEffectDefaultScale;

    public int m_playerID = -1;
    public int m_playerTeam = 1;
    private bool m_isSendSyncroData;
    private PhotonView m_photonView;
    private PhotonCharacterSyncronizer m_syncronizer;
    private UILabel m_labelDrawcall;

    public int m_spSkillNum = g_spSkillNum;
    private int m_currentSpSkillIndex;
    private SPSkillParameter[] m_spSkillCSVB = new SPSkillParameter[g_spSkillNum];
    /// <summary>
    /// Gauge values and timers with one entry per SP skill slot; each array has two entries.
    /// </summary>
    private int[] m_spSkillGauge = new int[2];
    private int m_spSkillGaugeMax;
    private float[] m_spSkillGaugeUpInterval = new float[2];
    private float[] m_spSkillGaugeUpTimeCount = new float[2];
    private float[] m_spSkillInvocationTimeCount = new float[2];
    private float m_spSkillWeekRate = 1f;
    private float m_spRateBySense;
    private float m_spRateTimeBySense;
    private int m_spSkillRapidTimeCount;
    private float m_spSkillRapidIntervalCount;
    private float m_spSkillMatchlessTimeCount;
    private float m_spSkillUncontrollableTimeCount;
    private float m_spSkillAttackMoveTimeCount;
    private float m_spSkillMultiLookAtTimeCount;
    private bool m_isFirstShotLatencyOver;
    private bool m_isFinishedSpSkillMatchlessTime;
    private bool m_isFinishedSpSkillUncontrollableTime;
    private Transform m_spSkillLockonTarget;
    private Vector3 m_TmpSpSkillLockonTargetPos = Vector3.zero;
    private bool m_isSpCutinOneTimeDone;
    private bool[] m_tmpShotEnabledFlag;
    /// <summary>
    /// Jagged array: the outer array has g_spSkillNum entries, and each inner flag array is null
    /// until assigned.
    /// </summary>
    private bool[][] m_tmpSpShotEnabledFlag = new bool[g_spSkillNum][];
    private FunnelManager[] m_funnelManager = new FunnelManager[g_spSkillNum];
    private bool m_isDebugAlwaysSpSkillFull;
    private float m_spBeforeWaitTime;
    private float m_spBeforeEffectWaitTime;
    private bool m_isPlaySpSkillLoopEffect;
    public bool m_failedWait;

    private PhotonSetType m_photonSetType;
    private PhotonSet m_photonSet;
    private Pilot m_pilot;
    private PilotPlayer m_pilotPlayer;
    private PilotEnemy m_pilotEnemy;
    private List<SenseParameter> m_senseParam = new List<SenseParameter>();
    private SenseIcon m_senseIcon;
    private bool m_senseStartTriger = true;
    private bool m_senseDyingTriger = true;
//    private FlatHeightColliderScript m_lockedCollider;
    private UnitParameter m_csvbUnitParameter;
    private UnitParameterEx m_csvbUnitParameterEx;
    private DamageActionParameter[] m_csvbDamageActionParams;
//    private int m_pilotMasterId;
    private bool m_isBoss;
    private Dictionary<string, PartsInfo> m_partsInfo = new Dictionary<string, PartsInfo>();
    private List<Texture2D> m_breakTextures = new List<Texture2D>();
    private List<Color[]> m_breakTexturesPixels = new List<Color[]>();
    private Texture2D m_texture;
    private int m_msMasterId;
    private Vector3 m_tmpMoveDirection;
    private float m_currentAnimSpeed;
    private bool m_rotateAttackState;
    private Quaternion m_rotateAttackTarget;

    private float m_stepInterval;
    private float m_stepIntervalCount;
    private float m_stepAfterIntervalCount;
    private int m_stepNum = 1;
    private int m_stepCount;
    private float m_stepIntoRadius;
    private float m_stepIntoLongRadius;
    private float m_stepIntoSpeed;
    private float m_stepIntoCombatRadius;
    private float m_stepIntoRateGround = 1f;
    private float m_stepIntoAddCustomParts;
    private bool m_isUseStepInto;
    private bool m_isStepIntoTarget;
    private bool m_isStepIntoTargetAttack;
    private Transform m_stepIntoTarget;
    private ActionControllerScript m_stepIntoTargetAc;
    private Vector3 m_stepIntoTargetPosition;
    private float m_stepIntoTargetRadius;
    private float m_stepIntoTargetLongRadius;
    private float m_stepIntoTargetCombatRadius;
    private float m_stepIntoTargetCloseDis;
    private bool m_isStepIntoTargetLeached;
    private bool m_isStepIntoDash;
    private CallBack m_stepIntoFinishedCB;

    private bool m_isAvoidance;
    private float m_avoidanceTime;
    private float m_avoidanceTimeCount;
    private bool m_isAvoidanceRotaLeft;
    private Vector3 m_avoidanceRota;
    private AvoidanceWay m_avoidanceWay;
    private Vector3 m_tmpJumpDirection;
    private Transform m_shotTarget;
    private bool m_isSaberMove;
    private float m_saberMoveCurrentTime;
    private float m_saberMoveLength;
    private float m_saberMoveTime;

    /// <summary>
    /// Static, so this value is shared by every ActionControllerScript instance rather than held
    /// per unit.
    /// </summary>
    private static bool m_spActonPauseModeForEnemy;
    private bool m_spSkillPlaying;
    private float m_spSkillWait;
    private Vector3 m_spBeforePosition;
    private float m_spSamePositionTime;
    private bool m_isSpSkillDash;
    private Quaternion m_spLookatRotate;
    private Vector3 m_toTargetPos;
    private bool m_isSpRotateInit;
    private SPSkillParameter.RotateOption m_spRotateOption;
    private float m_spRotateAngle;
    private float m_spRotateTime;
    private float m_spAdjustStartRotateAngle;
    private float m_spRotateTotalAngle;
    private bool m_isSpRotateLatencyOver;
    private float m_spRotateLatencyTimeCount;
    private bool m_isFirstTimeEffect;
    public GameObject m_lookatSPBullet;
    private bool m_isLookatSPBullet;
    private float m_spTargetCloseDistance = 1f;
    private bool m_isClosedSPTarget;
    private float m_spActionTime;
    private float m_nonActionTime;
    private float m_transitionTimeLatencyCount;
    private float m_toIdleTransitionTimeCount;
    private bool m_isFirstShotRestartAnim;
    private bool m_isToIdle;
    private bool m_isToIdleFinished;
    private bool m_isLastSpAttack;
    private bool m_isMultiLookAtEnemy;
    private bool m_isMultiLookAtPlayer;
    private bool m_spSkillEnableCutIn = true;
    public SPSkillActionProcess m_spSkillActionProcess;
    private EffectObject[] m_frmdNodeDifferentSpEffectObject = new EffectObject[g_spSkillNum];
    private bool m_effectInit;

    private float m_fireTime;
    private bool m_isSecondFootSound;
    private Vector3 m_movePositionSave = Vector3.zero;
    private float m_moveErrorTime;
    private bool isFireCancel;
    private bool m_isSetMatchlessInvalid;
    private int m_hitCharactorId = -1;
    private float m_hitCharactorTimer;
    private bool m_isHitSpLastAttack;
    private PhotonBullet m_expDamageBullet;
    private EventDelegate.Callback m_outGameTask;

    /// <summary>
    /// Remaining times for the status-up effects, four slots per status type.
    /// </summary>
    private float[] m_attackUpRestTime = new float[4];
    private float[] m_speedUpRestTime = new float[4];
    private float[] m_motionSpeedUpRestTime = new float[4];
    private float[] m_defenceUpRestTime = new float[4];
    private bool m_isUseStatusUpSP;
    private float m_bulletStatusUprestTime;
    private float m_bulletExpStatusUprestTime;
    private float m_spTextureChangeTime;
    private Vector3 m_supportAttackPos;
    private float m_supportAttackIntervalTime;
    private float m_supportAttackIntervalTimeCount;
    private int m_supportAttackNum;
    private int m_supportAttackNumCount;
    private float m_itemAddTimeBySense;
    private float m_itemAddTimeBySenseTimer;
    /// <summary>
    /// Three sound-effect track slots.
    /// </summary>
    private CriSeComponent[] m_seTracks = new CriSeComponent[3];

    private Material m_mainMaterial;
    private Texture2D m_beforeTexture;
    private Color[] m_beforeTexturePixels;
    private List<Texture2D> m_changeTextures = new List<Texture2D>();
    private List<Color[]> m_changeTexturesPixels = new List<Color[]>();
    private bool m_currentChangeFlag;

    //-------------------------------------------------------------- Functions

    /// @brief 列挙型の要素数を取得
    private static int GetEnumLength<T>()
    {
        // Enum.GetValues returns one entry per named constant, so two names that share a value are
        // counted twice.
        System.Array values = System.Enum.GetValues(typeof(T));
        return values.Length;
    }

    /// @brief 装甲補正値の合計
    public int AllArmorCorrctVal
    {
        get
        {
            // Plain sum with no clamp, so a negative total from debuffs is passed through to
            // armor.
            return m_armorAddItem + m_armorAddSense + m_armorAddSP + m_armorAddFieldEffect;
        }
    }

    /// @brief 補正込みの装甲
    public float armor
    {
        get
        {
            // Adds the corrections to base armor and floors the total. Example: base 5 with
            // corrections -7 gives -2, raised to 1. The int result is returned as float.
            int value = m_armor + AllArmorCorrctVal;
            if (value < armorLowestVal)
            {
                value = armorLowestVal;
            }
            return value;
        }
    }

    /// @brief モーション速度補正率の合計
    public float AllMotionSpeedAddRateCorrctVal
    {
        get
        {
            // Unclamped sum of the four motion-speed rate corrections; motionSpeed applies it as a
            // fraction of the base speed.
            float value = m_MotionSpeedAddRateItem + m_MotionSpeedAddRateSense + m_MotionSpeedAddRateSP + m_MotionSpeedAddRateFieldEffect;
            return value;
        }
    }

    /// @brief 補正込みのモーション速度
    public float motionSpeed
    {
        get
        {
            // Base speed 1 scaled by (1 + rate sum). Example: a sum of 0.3 gives 1.3. A sum of
            // -0.95 gives 0.05, which is raised to speedLowestVal 0.1, so motion never stops.
            float value = MOTION_BASE_SPEED + MOTION_BASE_SPEED * AllMotionSpeedAddRateCorrctVal;
            if (value < speedLowestVal)
            {
                value = speedLowestVal;
            }
            return value;
        }
    }

    /// @brief 移動速度補正率の合計
    public float AllMoveSpeedAddRateCorrctVal
    {
        get
        {
            // Rate sum shared by moveSpeed, RotaSpeed, DashSpeed and StepSpeed; there is no clamp
            // here, only in those properties.
            return m_moveAddRateItem + m_moveAddRateSense + m_moveAddRateSP + m_moveAddRateFieldEffect;
        }
    }

    /// @brief 補正込みの移動速度
    public float moveSpeed
    {
        get
        {
            // Ground and parts scale together, but the rate term uses base speed alone. Example:
            // base 6, parts 1, ground 0.5, rate 0.2 gives 7*0.5 + 6*0.2 = 4.7. The floor is 0, so
            // strong slow-downs can stop movement.
            float value = (m_moveSpeed + m_moveAddCustomParts) * m_moveRateGround + m_moveSpeed * AllMoveSpeedAddRateCorrctVal;
            if (value < 0f)
            {
                value = 0f;
            }
            return value;
        }
    }

    /// @brief 補正込みの旋回速度
    public float RotaSpeed
    {
        get
        {
            // Same rate sum as movement, with no ground multiplier. Example: base 5, parts 0, rate
            // 0.2 gives 6. The floor is 0.
            float value = m_rotaSpeed + m_rotaAddCustomParts + m_rotaSpeed * AllMoveSpeedAddRateCorrctVal;
            if (value < 0f)
            {
                value = 0f;
            }
            return value;
        }
    }

    /// @brief 後退速度
    public float BackMoveSpeed
    {
        get
        {
            // Derived from the already clamped moveSpeed, so it is never negative while
            // m_backMoveSpeed is not negative.
            return moveSpeed * m_backMoveSpeed;
        }
    }

    /// @brief 補正込みのダッシュ速度
    public float DashSpeed
    {
        get
        {
            // Same formula as moveSpeed, using dash values. Example: base 15, parts 0, ground 1,
            // rate -0.5 gives 15 - 7.5 = 7.5.
            float value = (m_dashSpeed + m_dashAddCustomParts) * m_dashRateGround + m_dashSpeed * AllMoveSpeedAddRateCorrctVal;
            if (value < 0f)
            {
                value = 0f;
            }
            return value;
        }
    }

    /// @brief 補正込みのステップ速度
    public float StepSpeed
    {
        get
        {
            // Same formula as moveSpeed, using step values and the step ground rate.
            float value = (m_stepSpeed + m_stepAddCustomParts) * m_stepRateGround + m_stepSpeed * AllMoveSpeedAddRateCorrctVal;
            if (value < 0f)
            {
                value = 0f;
            }
            return value;
        }
    }

    public bool IsGravity
    {
        get
        {
            return m_isGravity;
        }
    }

    /// @brief 弾速
    public float bulletSpeed
    {
        get
        {
            // The sense rate starts at 1, so this returns the base bullet speed until sense
            // changes it.
            return m_bulletSpeed * m_bulletSpeedRateBySense;
        }
    }

    /// @brief 射程
    public float bulletRange
    {
        get
        {
            // Range scaled by the sense rate, which starts at 1.
            return m_bulletRange * m_bulletRangeRateBySense;
        }
    }

    public float AdjustTargetSearchRadius
    {
        // Write-only; the stored radius is read elsewhere in this class.
        set
        {
            m_adjustTargetSearchRadius = value;
        }
    }

    /// @brief 装備カスタムパーツのパラメータを取得
    public EquipCustomPartsParam GetEquipCpParam(int equipIdx)
    {
        // Returns null when the dictionary is missing, when the index is at or past the entry
        // count, or when the key is absent; TryGetValue leaves param null on a miss. Example: keys
        // 0, 1 and 2 give null for index 3.
        if (m_equipCpParam == null)
        {
            return null;
        }
        int count = m_equipCpParam.Count;
        if (count <= equipIdx)
        {
            return null;
        }
        EquipCustomPartsParam param;
        m_equipCpParam.TryGetValue(equipIdx, out param);
        return param;
    }

    /// @brief 装備カスタムパーツ数
    public int GetEquipCpParamCount
    {
        get
        {
            // Returns 0 instead of failing when the dictionary is null.
            if (m_equipCpParam == null)
            {
                return 0;
            }
            return m_equipCpParam.Count;
        }
    }

    /// @brief 攻撃力補正値の合計
    public int AllAttackCorrctVal
    {
        get
        {
            // Unclamped sum of the four attack corrections; bulletDamage applies the floor.
            return m_bulletDamageAddItem + m_bulletDamageAddSense + m_bulletDamageAddSP + m_bulletDamageAddFieldEffect;
        }
    }

    /// @brief 補正込みの攻撃力
    public float bulletDamage
    {
        get
        {
            // Example: base 3 with corrections -5 gives -2, raised to damageLowestVal 1, so a hit
            // always deals at least 1 before armor is applied.
            int value = m_bulletDamage + AllAttackCorrctVal;
            if (value < damageLowestVal)
            {
                value = damageLowestVal;
            }
            return value;
        }
    }

    public FilePack AddBulletResources
    {
        get
        {
            return m_addBulletResources;
        }
    }

    /// @brief 照準誤差の設定
    public void SetErrorAimAngle(int baseAngle, int randomWidth)
    {
        // Only stores the two values; aiming code reads them through the public fields.
        m_errorAimAngle = baseAngle;
        m_errorAimAngleWidth = randomWidth;
    }

    /// @brief 照準誤差のリセット
    public void ResetErrorAimAngle()
    {
        // Zero for both base angle and width.
        m_errorAimAngle = 0;
        m_errorAimAngleWidth = 0;
    }

    public ActionAiming GetActionAiming
    {
        get
        {
            return m_actionAiming;
        }
    }

    public DAMAGE_ACTION DamageAction
    {
        get
        {
            return m_damageAction;
        }
    }

    public DAMAGE_ANIMATION CurrentDamageAnimation
    {
        get
        {
            return m_currentDamageAnimation;
        }
    }

    /// @brief 現在のダウン値（ダウン中は変更不可）
    public float CurrentDownValue
    {
        get
        {
            return m_currentDownValue;
        }
        set
        {
            // Writes are dropped while GetIsDownState() is true, so the value reached when going
            // down is kept until the down state ends.
            if (!GetIsDownState())
            {
                m_currentDownValue = value;
            }
        }
    }

    public float DownTime
    {
        get
        {
            return m_downTime;
        }
    }

    public float CurrentDownTime
    {
        get
        {
            return m_currentDownTime;
        }
    }

    public bool IsDownTerm
    {
        get
        {
            return m_isDownTerm;
        }
    }

    public float NormalizedDownValue
    {
        get
        {
            // Current down value as a fraction of the rank-up threshold. Example: 1.5 with the
            // default threshold 3 gives 0.5.
            return m_currentDownValue / m_rankUpDownValue;
        }
    }

    public Vector3 DamageEffectDefaultScale
    {
        get
        {
            return m_damageEffectDefaultScale;
        }
    }

    public Vector3 SpDamageEffectDefaultScale
    {
        get
        {
            return m_spDamageEffectDefaultScale;
        }
    }

    public bool IsFinishedSpSkillUncontrollableTime
    {
        get
        {
            return m_isFinishedSpSkillUncontrollableTime;
        }
    }

    /// @brief ステータスを直接設定する
    public void StatusDirectSetting(int current_hp, int max_hp, int atk, int def, int[] equipCpIds)
    {
        // Current HP is stored as given and is not clamped to the new maximum; only max HP is
        // floored at 1.
        m_currentHitPoint = current_hp;
        m_maxHitPoint = max_hp;
        m_maxHitPoint = Mathf.Max(m_maxHitPoint, 1);
        m_bulletDamage = atk;
        m_armor = def;

        // Custom parts are applied after the raw stats are set and before the floors below, so the
        // floors act on the result of CustomPartsReflectionParam.
        SetCustomPartsParam(equipCpIds);
        CustomPartsReflectionParam();

        float attackRate = 1f;
        float armorRate = 1f;
        m_bulletDamage = (int)(m_bulletDamage * attackRate);
        // Attack and armor are each floored at 1. Example: atk 0 becomes 1, and def -3 becomes 1.
        m_bulletDamage = Mathf.Max(m_bulletDamage, 1);
        m_armor = (int)(m_armor * armorRate);
        m_armor = Mathf.Max(m_armor, 1);

        // Only the current HP is pushed here, and only when a synchronizer exists and this view is
        // owned locally; AdjustParameter also pushes max HP.
        if (m_syncronizer != null && m_photonView.isMine)
        {
            m_syncronizer.SetReceiveHitPoint = m_currentHitPoint;
        }
    }

    /// @brief 装備カスタムパーツのパラメータをマスタから設定
    private void SetCustomPartsParam(int[] equipCpIds)
    {
        // A null ID array or a null dictionary leaves the parameters untouched.
        if (equipCpIds == null)
        {
            return;
        }
        if (m_equipCpParam == null)
        {
            return;
        }
        for (int i = 0; i < equipCpIds.Length; i++)
        {
            // Slots that already have an entry are skipped, so repeated calls keep the first
            // parameter stored for each slot.
            if (!m_equipCpParam.ContainsKey(i))
            {
                int partsId = equipCpIds[i];
                s_custom_parts_base_param master = StorageData.GetMasterDataCustomParts(partsId);
                // When no master data exists for an ID, that slot gets no key, and lookups for it
                // return null.
                if (master == null)
                {
                    continue;
                }
                EquipCustomPartsParam param = new EquipCustomPartsParam();
                param.m_equipEffTypeNum = master.effect_type_num;
                param.m_equipEffType = master.effect_type;
                param.m_equipEffectParam = master.effect_value_array;
                m_equipCpParam.Add(i, param);
            }
        }
    }

    /// @brief NPC AI パラメータでステータスを調整する
    public void AdjustParameter(NPCAIParameter aiParam)
    {
        // When the flag is true, AdjustHp replaces the base HP; when it is false, it is added to
        // the CSV base. Example: base 100 and AdjustHp 20 give 20 with the flag, or 120 without
        // it.
        if (aiParam.IsAddAdjustHp)
        {
            m_maxHitPoint = aiParam.AdjustHp;
        }
        else
        {
            m_maxHitPoint = m_csvbUnitParameter.m_maxHp + aiParam.AdjustHp;
        }
        m_maxHitPoint = Mathf.Max(m_maxHitPoint, 1);
        // For this case, the clamped max HP is also stored in StorageData.m_bossHPMAX.
        if (isExBoss)
        {
            StorageData.m_bossHPMAX = m_maxHitPoint;
        }
        // HP is refilled to the new maximum before it is synced, so both values sent are
        // consistent.
        m_currentHitPoint = m_maxHitPoint;
        // Sync runs only when the view exists, is locally owned, and m_isSendSyncroData is set.
        if (m_photonView != null && m_photonView.isMine && m_isSendSyncroData)
        {
            m_syncronizer.SetReceiveHitPoint = m_currentHitPoint;
            m_syncronizer.SetReceiveMaxHitPoint = m_maxHitPoint;
        }

        // Same replace-or-add rule as HP, using AdjustArmor, then floored at 1.
        if (aiParam.IsAddAdjustArmor)
        {
            m_armor = aiParam.AdjustArmor;
        }
        else
        {
            m_armor = m_csvbUnitParameter.m_armor + aiParam.AdjustArmor;
        }
        m_armor = Mathf.Max(m_armor, 1);

        m_spSkillWeekRate = aiParam.m_spWeekRate;

        // The initial 1 is overwritten in both branches; the same replace-or-add rule applies, and
        // the result is floored at 1.
        int damage = 1;
        if (aiParam.IsAddAdjustAttack)
        {
            damage = aiParam.AdjustAttack;
        }
        else
        {
            damage = m_csvbUnitParameter.m_damage + aiParam.AdjustAttack;
        }
        m_bulletDamage = Mathf.Max(damage, 1);

        // Parts info and the SP gauge update run last, after HP, armor and attack are final.
        updatePartsInfo();
        PartsBreakAfterSpSkillGaugeUpdate(m_pilotEnemy);
    }

    public PhotonSet GetPhotonSet
    {
        get
        {
            return m_photonSet;
        }
    }

    public Pilot GetPilot
    {
        get
        {
            return m_pilot;
        }
    }

    public PilotPlayer GetPilotPlayer
    {
        get
        {
            return m_pilotPlayer;
        }
    }

    public PilotEnemy GetPilotEnemy
    {
        get
        {
            return m_pilotEnemy;
        }
    }

    /// @brief プレイヤー機か
    public bool IsPlayer
    {
        get
        {
            // A null pilot makes this and the three checks below false; each compares a single
            // mode, so at most one of them is true.
            return m_pilot != null && m_pilot.PlayerMode == Pilot.PLAYER_MODE.PLAYER;
        }
    }

    /// @brief 僚機か
    public bool IsWing
    {
        get
        {
            return m_pilot != null && m_pilot.PlayerMode == Pilot.PLAYER_MODE.PARTNER;
        }
    }

    /// @brief 敵機か
    public bool IsEnemy
    {
        get
        {
            return m_pilot != null && m_pilot.PlayerMode == Pilot.PLAYER_MODE.ENEMY;
        }
    }

    /// @brief NPC機か
    public bool IsNpc
    {
        get
        {
            return m_pilot != null && m_pilot.PlayerMode == Pilot.PLAYER_MODE.NPC;
        }
    }
}
