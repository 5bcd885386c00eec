/*
 * Declares the nested helper types and constants used by the action controller. FlickStepTimeInfo
 * keeps one lazily created instance, and each GetInstance call refills it from a row of the action
 * constant table chosen by info type and mission range. PartsInfo holds per-part HP, break state,
 * break bonuses and effects. Physique holds node references and offsets, and MuzzleSort orders
 * muzzles by a score. The enums name move states, damage reactions, status-up kinds and special
 * skill conditions; ActionWater reads StatusUpType.TYPE_FIELDEFFECT and several MOVE_STATE values.
 */
using UnityEngine;

public partial class ActionControllerScript
{
    #region FlickSpSkillTime Class
    private partial class FlickStepTimeInfo
    {
        #region StepInfo enum

        public enum InfoType
        {
            NONE = 0,

            TYPE_NODAMEGE,
            TYPE_RIGIDITY
        }

        #endregion //StepInfo enum

        /// <summary>
        /// Every caller shares one instance, and each call overwrites its values. A reference kept
        /// from an earlier call therefore shows the latest lookup, not the one it was fetched for.
        /// </summary>
        public static FlickStepTimeInfo GetInstance(MissionManager.MSRangeType idx,
                                                    FlickStepTimeInfo.InfoType infoType)
        {
            if (m_Instance == null)
            {
                m_Instance = new FlickStepTimeInfo();
            }
            m_Instance.GetVal(idx, infoType);

            return m_Instance;
        }


        public void GetVal(MissionManager.MSRangeType idx, FlickStepTimeInfo.InfoType infoType)
        {
            // Base row in the action constant table. NONE and any unlisted type fall back to the
            // same base as TYPE_NODAMEGE.
            int constTblIdx = 0;

            switch (infoType)
            {
                case FlickStepTimeInfo.InfoType.TYPE_NODAMEGE:
                    constTblIdx = 98;
                    break;

                case FlickStepTimeInfo.InfoType.TYPE_RIGIDITY:
                    constTblIdx = 102;
                    break;

                default:
                    constTblIdx = 98;
                    break;
            }


            // The row is the base plus the range's integer value, so each range reads its own row
            // after the base.
            switch (idx)
            {
                case MissionManager.MSRangeType.None:
                case MissionManager.MSRangeType.Short:
                case MissionManager.MSRangeType.Middle:
                case MissionManager.MSRangeType.Long:
                    //船+枠の番地分ずれる.
                    int idx_csvbtbl = constTblIdx + ((int)idx);

                    // A row past the end of the table, or a range outside the four listed cases,
                    // leaves the three values as they were before the call.
                    if (idx_csvbtbl > CsvbManager.ActionConstData.Length - 1)
                    {
                        break;
                    }

                    m_iStepTimeInfo = CsvbManager.ActionConstData[idx_csvbtbl].m_valueI;
                    m_fStepTimeInfo = CsvbManager.ActionConstData[idx_csvbtbl].m_valueF;
                    m_pStepTimeInfo = CsvbManager.ActionConstData[idx_csvbtbl].m_valueS;

                    break;
            }
            return;
        }

        /// <summary>
        /// These return whatever the last GetVal stored; which of the three is meaningful depends
        /// on the table row.
        /// </summary>
        public int GetI
        {
            get { return m_iStepTimeInfo; }
        }
        public float GetF
        {
            get { return m_fStepTimeInfo; }
        }

        public string GetS
        {
            get { return m_pStepTimeInfo; }
        }
    }

    #endregion //FlickSpSkillTime Class

    #region Parts Class

    public class PartsInfo
    {
        /// <summary>
        /// PartsMax shares the value 6 with Parts6, so it is an inclusive upper bound for part
        /// numbers. All is 0, and None (-1) marks an unassigned part.
        /// </summary>
        public enum PartsNum
        {
            None = -1,
            All = 0,
            Parts1 = 1,
            Parts2 = 2,
            Parts3 = 3,
            Parts4 = 4,
            Parts5 = 5,
            Parts6 = 6,
            PartsMax = 6,
        }

        public Transform m_node = null;

        /// <summary>
        /// Stays None until a part number is assigned.
        /// </summary>
        public PartsNum m_partsNum = PartsNum.None;

        public int m_hpMax;

        public int m_hpNow;

        public int m_SpkHalfPlayhpRate;

        public int m_SpkQuarterPlayhpRate;

        public int m_texWriteX;

        public int m_texWriteY;

        public int m_breakTexId = 0;

        public int m_breakAfterEffect = 0;
        public float m_breakAfterUpperATK = 0.0f;
        public float m_breakAfterUpperDEF = 0.0f;
        public float m_breakAfterUpperSPD = 0.0f;

        public float m_breakAfterDamage = 0.0f;

        public EffectObject m_effect = null;

        public EffectObject m_QuarterEffect = null;

        public EffectObject m_HalfEffect = null;

        public bool m_isBreak = false;

        public int m_dropItemEmergeID;

        public float m_dropItemLifeTime;
    }

    #endregion

    #region Physique Class

    private class Physique
    {
        public Transform m_node = null;
        public Transform m_nodeOffset = null;

        public Vector3 m_offset = Vector3.zero;
        public Vector3 m_saveLocalPosition = new Vector3(6.246687e+09f, 5.7685627e+09f, 6.6164163e+10f);
    }

    #endregion

    #region MuzzleSort Class

    /// <summary>
    /// Pairs a muzzle index with a score so that a list of muzzles can be ordered by that score.
    /// </summary>
    private class MuzzleSort
    {
        public int muzzleIdx;
        public float inner;

        /// <summary>
        /// Comparison for List.Sort that orders by inner, highest first. With a.inner 0.8 and
        /// b.inner 0.3 the difference is 0.5, so it returns -1 and a comes first. Equal scores, or
        /// a NaN difference, return 0.
        /// </summary>
        public static int Sort(MuzzleSort a, MuzzleSort b)
        {
            float val = a.inner - b.inner;
            if (val < 0.0f)
            {
                return 1;
            }
            else if (val > 0.0f)
            {
                return -1;
            }

            return 0;
        }
    }

    #endregion

    #region Const

    /// <summary>
    /// Takes no arguments; FireCallBack instead receives a bullet GameObject.
    /// </summary>
    public delegate void CallBack();
    public delegate void FireCallBack(GameObject bulletObj);

    #region ENUM

    public enum DAMAGE_ACTION
    {
        NO_REACTION = 0,
        WINCE,
        WINCE_DOWN,
        BLOW_OFF,
        STUN,

        NO_REACTION_SP,

        TARGET_CRASH,
    }

    #region MOVESTATE

    /// <summary>
    /// ActionWater treats RUN, DASH, STEP, DAMAGE and SP_ACTION as moving states that keep spawning
    /// splashes while in water. Every other state splashes only when the water state changes.
    /// </summary>
    public enum MOVE_STATE
    {
        NONE = 0,
        APPEAR,     //出現.

        RETREAT,    //退場(画面外にフェードアウトしていく)

        STAY,       //待機.
        RUN,        //移動.
        DASH,       //ダッシュ.
        STEP,       //ステップ.
        UNMOVED,    //動かないキャラ.
        ATTACK_TURN,
        JUMP,
        DAMAGE,
        SP_SKILL_CUTIN,   //必殺のカットイン
        SP_ACTION_BEFORE,
        SP_ACTION_BEFORE_WAIT,
        SP_ACTION_START,
        SP_ACTION,
        SP_ACTION_AFTER,
        SP_TO_STRIKERS_BURST_BEFORE_WAIT,
        STRIKERS_BURST_BEFORE,
        STRIKERS_BURST_BEFORE_WAIT,
        STRIKERS_BURST_ZOOMUP_START,
        STRIKERS_BURST_ZOOMUP_WAIT,
        STRIKERS_BURST_START,
        STRIKERS_BURST_ACTION,
        STRIKERS_BURST_ACTION_AFTER,
    }

    #endregion //MOVESTATE

    #region SeTrackId

    /// <summary>
    /// Count follows the last track, so it equals the number of tracks (3) and can size per-track
    /// arrays.
    /// </summary>
    public enum SeTrackId
    {
        Attack = 0,
        Move,
        Damage,

        Count
    }

    #endregion //SeTrackId

    public enum DAMAGE_ANIMATION
    {
        NONE = 0,
        WINCE,
        AIR_WINCE,
        FALL_DOWN,
        /// <summary>
        /// WINCE4YES sits on the same line as DOWN but is a separate member with the value 5.
        /// </summary>
        DOWN, WINCE4YES,
    }

    public enum SpeedUpType
    {
        TYPE_UNKNOWN = -1,
        TYPE_MOVE,
        TYPE_MOTION,
    }

    /// <summary>
    /// Values run from 0 for TYPE_DROPITEM to 3 for TYPE_FIELDEFFECT. TYPE_MAX and ST_STATUS_MAX
    /// are both 4, the number of valid types. ActionWater passes TYPE_FIELDEFFECT as an int when it
    /// applies water field effects.
    /// </summary>
    public enum StatusUpType
    {
        TYPE_UNKNOWN = -1,
        TYPE_DROPITEM,      //アイテムのドロップ量.[レアリティブースト]
        TYPE_SENSE,         //索敵.
        TYPE_SPSKILL,       //必殺技.
        TYPE_FIELDEFFECT,   //フィールド効果.

        TYPE_MAX, ST_STATUS_MAX = TYPE_MAX,
    }

    public enum AvoidanceWay
    {
        Walk = 0,
        Dash,
    }

    #region GenerationTiming(出現種類)
    public enum GenerationTiming
    {
        None = 0,               //しない.
        Always,                 //常に.
        StartOnce,              //ステージ開始時.
        GetItem,                //アイテム取得時.
        Hit,                    //攻撃継続ヒット中.
        Damage,                 //攻撃を受けたとき.
        Dying,                  //瀕死時.
        Step,                   //ステップ時.
        Crash,                  //体当たり時.
        SpMax,                  //必殺ゲージMAX時.
        HitWithEnemyType,       //敵にヒット中(特定敵).
        DamageWithEnemyType,    //ダメージを受けた(特定敵).
        DamageWithMyHpRate,     //仕切られたHP(残量少なくなったらとか).
    }
    #endregion //GenerationTiming


    /// <summary>
    /// NULL (-1) marks that no side has been set.
    /// </summary>
    public enum PhotonSetType
    {
        NULL = -1,
        Player = 0,
        Enemy,
    }

    #endregion //ENUM
    #region スペシャルスキルが部位破壊に関わるか

    /// <summary>
    /// UNKNOWN is -1, so PARTS_BREAK_SPSKILL_USE is 0 and PARTS_BREAK_SPSKILL_NOT_USE is 1.
    /// </summary>
    public enum IS_PARTS_BREAK_SPSKILL_USE
    {
        UNKNOWN = -1,

        PARTS_BREAK_SPSKILL_USE,

        PARTS_BREAK_SPSKILL_NOT_USE,
    }

    #endregion //スペシャルスキルが部位破壊に関わるか

    #region 今使われているspスキルの種類の列挙

    public enum SPSKILL_KIND
    {
        UNKNOWN = -1,

        SPSKILL_NUM1,

        SPSKILL_NUM2,

        /// <summary>
        /// Equals 2, the number of skill kinds, because the first kind is 0.
        /// </summary>
        SPSKILL_NUM_MAX
    }

    #endregion //今使われているspスキルの種類の列挙

    #region bossの発動条件列挙クラス

    /// <summary>
    /// Numbering starts at 1, so 0 is not a member; the later members follow as 2, 3 and 4.
    /// </summary>
    public enum BOSS_SPSKILL_CHARGE_CONDITIONS
    {
        UNKNOWN = -1,

        PARTS_BREAK = 1,

        PARTS_NOT_BREAK,

        BOSS_SP_ALWAYS_RISE,
        BOSS_SP_NOT_RISE
    }

    #endregion //bossの発動条件列挙クラス

    #region 通常攻撃的な何かの

    public enum SPSkillActionProcess
    {
        ActionUpdate = 0,       //アニメーションしている.
        ToIdle=1,               //次の行動に移る.
    }
    #endregion

    #endregion //Const
}
