/*
 * Drives an enemy NPC pilot. Init reads one row of CsvbManager.NPCAIParam, can blend it toward a
 * max-level row by mission level, and hands the result to the inherited action controller and to
 * two NPCAIScript instances: one for patrolling and one for attacking. Start marks the enemy dead,
 * so nothing runs until the controller's respawn callback calls Init. Each Update then runs the
 * rare-enemy timer, re-evaluates lock-on, lets damage redirect the target, runs the AI script that
 * matches CurrentAIState, and finally handles shooting and SP skills. The target list is filled
 * and emptied by trigger callbacks on the search collider. The static alert timer is shared by
 * every enemy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//**************************************
//
// PilotEnemy.cs
//
//**************************************

/// <summary>
/// 敵パイロット
/// </summary>
public class PilotEnemy : Pilot
{
    /// <summary>
    /// ＮＰＣ行動　通常walk停止状態
    /// </summary>
    public enum NPC_PATROL_AI_PATTERN
    {
        /// <summary>
        /// Enum.GetValues orders values by their unsigned bit pattern, so -2 and -1 come after 0–3.
        /// GetRandomEnum(-2) relies on this to leave out RANDOM and Nop.
        /// </summary>
        RANDOM = -2,	//!< ランダム
        Nop = -1,	//!< nop
        END_STAY = 0,				//!< 停止
        PATROL = 1,					//!< 巡回徘徊（停止&RandomWalk）

        GUARD = 2,                  //!< 固定位置
        AREA_GUARD = 3,             //!< エリア巡回（停止&RandomWalk+フィールドの子エリア限定版）
    }
    #region パトロール
    /// <summary>
    /// Init replaces Nop or RANDOM with a random real pattern. After that the field holds a
    /// concrete value, so a later respawn Init keeps the pattern it already drew.
    /// </summary>
    NPC_PATROL_AI_PATTERN m_npcPatrolAIPattern = NPC_PATROL_AI_PATTERN.Nop;	//!< パトロールアクションパターン
    private Task m_task;
    //! ターゲット索敵用コライダー
    public Collider m_targetSearchCollider;
    //! ターゲット索敵間隔
    public float m_targetSearchInterval = 1f;
    //! ターゲット発見確率
    public float m_targetAwarenessRatio = 80f;
    //! ターゲット攻撃時間
    public float m_targetAttackTime = 1f;
    public float m_counterTime = 5f;
    //! ラピッドレート
    public float m_shotRapidSpeed;
    /// <summary>
    /// Holds time scaled by GlobalGameTimeManager. TargetAttack adds to it until it reaches
    /// m_shotRapidSpeed, then fires and resets it to zero.
    /// </summary>
    float m_shotIntervalCount;
    //! ターゲットオブジェクト
    GameObject m_target;
    /// <summary>
    /// Set in Init from the scene object named "Background(Render)" and passed to both AI scripts.
    /// GameObject.Find leaves it null when no such object exists.
    /// </summary>
    GameObject m_structure;

    //! 現在のターゲット
    Transform m_currentTarget;

    /// <summary>
    /// Grows only while locked on and not attacking. Once it reaches m_targetSearchInterval, an
    /// awareness roll decides whether an attack burst starts. Both the roll and LostTarget reset
    /// it.
    /// </summary>
    float m_currentAttackTime;
    /// <summary>
    /// Seconds left in the current attack burst. It is set from m_targetAttackTime when a roll
    /// succeeds, and ShotUpdate counts it down.
    /// </summary>
    float m_currentAttackRestTime;
    /// <summary>
    /// True while a burst is in progress. ShotUpdate clears it once the burst time runs out or the
    /// target is gone.
    /// </summary>
    bool m_isAttacking = false;

    //! ラウンド開始時のレベル
    public int m_level;

    //! レア敵の時間切れタイマー
    public float m_RetreatTimer = 0f;

    //! 表示色クラス
    public SimpleInformation m_simpleInfomation;

    //! レア敵
    public bool m_isRareEnemy = false;
    #endregion パトロール

    #region ＮＰＣ詳細設定

    //! ＣＳＶ敵メカＡＩ番号参照用変数
    public int m_csvAIPatternNo;

    //! ＣＰＵタイプ　攻撃ＡＩパターン
    NPC_ATTACK_AI_PATTERN m_npcAttackAIPattern = NPC_ATTACK_AI_PATTERN.Nop;	//!< 攻撃アクションパターン
    #endregion ＮＰＣ詳細設定

    #region ロックオン

    public int m_genIdx = -1;

    /// <summary>
    /// Backing field for CurrentAIState. Always assign through the property, so the search radius
    /// and the attack task are updated too.
    /// </summary>
    NPC_AI_STATE m_currentAIState;

    //! ターゲットリスト
    List<Transform> m_targetList;

    //! ロックオン中フラグ
    bool m_isLockon = false;
    //! 現在のロックオンインターバル時間
    float m_currentLockonIntervalTime = 0f;

    //! ロックオン角外のターゲット
    bool m_isOutTargetInShotAngle = false;

    //! NPCAIParameter
    NPCAIParameter m_aiParam = null;

    //! ロックオンタイプ
    NPCAIParameter.LockonType m_lockonType;

    /// <summary>
    /// Static, so one value is shared by all enemies. Damage to any enemy, or any enemy gaining a
    /// lock, sets it to 3. Every instance's LateUpdate subtracts frame time, so with several
    /// enemies it runs out correspondingly sooner. While it is above zero, the unlocked search
    /// ignores the view-angle limit.
    /// </summary>
    static float m_alertTime;
    #endregion ロックオン

    #region <プロパティ>
    /// <summary>
    /// Stores the row index and reads the patrol pattern from the row's m_nolockonPatternNo and the
    /// attack pattern from its m_lockonPatternNo. Init reads m_csvAIPatternNo again, so this has to
    /// run before Init.
    /// </summary>
    public override void SetAI(int csvAINo)
    {
        m_csvAIPatternNo = csvAINo;

        if (m_csvAIPatternNo < 0 || m_csvAIPatternNo >= CsvbManager.NPCAIParam.Length)
        {
            UnityEngine.Debug.LogError("AI設定ミス！ " + m_csvAIPatternNo + "番が見つかりません");
        }

        NPC_PATROL_AI_PATTERN patrolAi = (NPC_PATROL_AI_PATTERN)CsvbManager.NPCAIParam[m_csvAIPatternNo].m_nolockonPatternNo;
        NPC_ATTACK_AI_PATTERN attackAi = (NPC_ATTACK_AI_PATTERN)CsvbManager.NPCAIParam[m_csvAIPatternNo].m_lockonPatternNo;

        SetAI(patrolAi, attackAi);
    }
    /// <summary>
    /// カスタマイズパラメータ設定
    /// </summary>
    /// <param name="patrolAi">パトロールAI種別名称(CSVで設定する敵AIの2番めの設定を代入してください)</param>
    /// <param name="attackAi">攻撃AI種別名称(CSVで設定する敵AIの1番めの設定を代入してください)</param>
    private void SetAI(NPC_PATROL_AI_PATTERN patrolAi, NPC_ATTACK_AI_PATTERN attackAi)
    {
        m_npcPatrolAIPattern = patrolAi;
        m_npcAttackAIPattern = attackAi;

        // 他のパラメータはCSVから取得しています
    }

    /// <summary>
    /// 列挙型のランダム取得
    /// </summary>
    /// <typeparam name="T">列挙型の型</typeparam>
    /// <param name="adjust">除外数</param>
    /// <returns></returns>
    private static T GetRandomEnum<T>(int adjust)
    {
        //パターンの種類(引数で渡される型の中の値数を取得)
        Array vals = Enum.GetValues(typeof(T));

        //ランダムな値を決めて返す
        T ti = (T)vals.GetValue(UnityEngine.Random.Range(0, vals.Length + adjust));

        // The value came from index Random.Range(0, Length + adjust), whose upper bound is
        // exclusive. NPC_PATROL_AI_PATTERN has six values, so adjust -2 gives indices 0–3, which
        // are END_STAY through AREA_GUARD.
        return (ti);
    }

    /// <summary>
    /// The setter reads m_aiParam, so it must not be used before Init has loaded the parameters.
    /// Every assignment of ATTACK calls TaskInit on the attack AI, even if the state was already
    /// ATTACK, which restarts its task sequence. Entering ATTACK also switches the search radius to
    /// the lock-on adjustment; any other state uses the no-lock-on adjustment.
    /// </summary>
    NPC_AI_STATE CurrentAIState
    {
        get
        {
            return m_currentAIState;
        }
        set
        {
            if (value == NPC_AI_STATE.ATTACK)
            {
                m_npcAttackAI.TaskInit();
                m_actionController.AdjustTargetSearchRadius = m_aiParam.m_lockonAdjustRange;
            }
            else
            {
                m_actionController.AdjustTargetSearchRadius = m_aiParam.m_nolockonAdjustRange;
            }

            m_currentAIState = value;
        }
    }

    /// <summary>
    /// Returns this enemy's own parameters: the shared CSV row, or a level-scaled clone of it.
    /// </summary>
    public NPCAIParameter AiParam
    {
        get { return m_aiParam; }
    }
    #endregion <プロパティ>

    override public void PlayerModeChangeInit()
    {
        m_currentPlayerMode = PLAYER_MODE.ENEMY;
    }

    /// <summary>
    /// Reach is the weapon's bullet range plus an offset. True selects the locked-on offset and
    /// false the searching offset. For example, bulletRange 30 with m_lockonAdjustRange 5 gives 35.
    /// </summary>
    float GetLockonDistance(bool lockonFlag)
    {
        if (lockonFlag)
        {
            return m_actionController.bulletRange + m_aiParam.m_lockonAdjustRange;
        }
        else
        {
            return m_actionController.bulletRange + m_aiParam.m_nolockonAdjustRange;
        }
    }
    /// <summary>
    /// Returns the full cone width; callers compare against half of it. For example, m_lockonAngle
    /// 90 plus an adjustment of 10 gives 100, which accepts targets up to 50° off the forward
    /// direction.
    /// </summary>
    float GetLockonAngle(bool lockonFlag)
    {
        if (lockonFlag)
        {
            return m_aiParam.m_lockonAngle + m_aiParam.m_lockonAdjustAngle;
        }
        else
        {
            return m_aiParam.m_lockonAngle + m_aiParam.m_nolockonAdjustAngle;
        }
    }
    /// <summary>
    /// Minimum scaled time between two lock-on checks, as the base interval plus the locked-on or
    /// searching adjustment.
    /// </summary>
    float GetLockonIntervalTime(bool lockonFlag)
    {
        if (lockonFlag)
        {
            return m_aiParam.m_lockonInterval + m_aiParam.m_lockonAdjustInterval;
        }
        else
        {
            return m_aiParam.m_lockonInterval + m_aiParam.m_nolockonAdjustInterval;
        }
    }

    /// <summary>
    /// A miss makes the attack AI count another missed shot; a hit resets that count.
    /// </summary>
    public override void MissShotCount(bool hit)
    {
        if (hit == false)
        {
            m_npcAttackAI.MissShotCount();
        }
        else
        {
            m_npcAttackAI.ClearMissShotCount();
        }
    }

    /// <summary>
    /// Also called again from RespawnCB. The aim object, both AI scripts and the search collider
    /// are reused, while the target list is rebuilt. The order matters: m_aiParam must be in place
    /// before the AI setup and before CurrentAIState is first assigned.
    /// </summary>
    override public void Init()
    {
        PlayerModeChangeInit();

        m_actionController = gameObject.GetAddComponent<ActionControllerScript>();
        UnitParameter parameter = m_actionController.UnitParameter;

        m_structure = GameObject.Find("Background(Render)");

        // The controller calls these on death and respawn, which keeps the dead/alive cycle inside
        // this class.
        m_actionController.DeadCB = DestroyCharacter;
        m_actionController.RespawnCB = RespawnCB;

        // The aim-point object is created once and kept across respawns. TargetAttack moves it
        // onto the target, and both AI scripts receive its transform.
        if (m_target == null)
        {
            m_target = new GameObject("NPCtarget");
        }
        // Sits beside this enemy under the same parent and starts at the origin.
        m_target.transform.parent = base.gameObject.transform.parent;
        m_target.transform.position = Vector3.zero;

        // Collider callbacks are wired only when the collider is taken from the controller's
        // TargetSearch. A collider assigned beforehand keeps whatever callbacks it already has.
        if (m_targetSearchCollider == null && m_actionController.TargetSearch != null)
        {
            m_targetSearchCollider = m_actionController.TargetSearch.GetComponent<Collider>();
            if (m_targetSearchCollider != null)
            {
                m_targetSearchCollider.gameObject.GetComponent<ColliderCallBackScript>().TriggerEnterCB = TargetEnterCB;
                m_targetSearchCollider.gameObject.GetComponent<ColliderCallBackScript>().TriggerExitCB = TargetExitCB;
            }
        }

        // A fresh list on every Init, so targets from before a respawn are dropped.
        m_targetList = new List<Transform>();

        if (m_npcPatrolAIPattern == NPC_PATROL_AI_PATTERN.RANDOM || m_npcPatrolAIPattern == NPC_PATROL_AI_PATTERN.Nop)
        {
            m_npcPatrolAIPattern = GetRandomEnum<NPC_PATROL_AI_PATTERN>(-2);
        }
        // The same random replacement, using the attack enum's own GetValues order with its last
        // two entries left out.
        if (m_npcAttackAIPattern == NPC_ATTACK_AI_PATTERN.RANDOM || m_npcAttackAIPattern == NPC_ATTACK_AI_PATTERN.Nop)
        {
            m_npcAttackAIPattern = GetRandomEnum<NPC_ATTACK_AI_PATTERN>(-2);
        }

        // At first this references the shared CSV row directly; it is replaced only when level
        // scaling applies.
        m_aiParam = CsvbManager.NPCAIParam[m_csvAIPatternNo];

        // Scaling needs a positive mission level, a positive maximum level, and a positive
        // max-level row number in this row.
        if (StorageData.missionStartLevel > 0
            && StorageData.missionStartLevelMax > 0
            && m_aiParam.m_levMaxAiNo > 0)
        {
            // The max-level row is only read, never written.
            NPCAIParameter maxParam = CsvbManager.NPCAIParam[m_aiParam.m_levMaxAiNo];
            Debug.Log("敵AI<" + m_aiParam.m_name + ">～<" + maxParam.m_name + ">でレベルアップ計算します");

            // 算出された補正値
            int missionLevel = Mathf.Min(StorageData.missionStartLevel, StorageData.missionStartLevelMax);

            Debug.Log("クエストレベル="
                + missionLevel
                + "/"
                + StorageData.missionStartLevelMax);

            // The clone keeps the shared row intact. Writing blended values into it would compound
            // for every enemy and every respawn that uses the same row. The blends below read
            // their base values from the clone.
            m_aiParam = CsvbManager.NPCAIParam[m_csvAIPatternNo].Clone();

            // 上の計算は元のデータから行いたいので、クローンを作成
            m_aiParam.m_levMaxAiNo = 0;

            // missionLevel is capped at the maximum and both are positive, so st lies in (0, 1].
            // For example, level 3 of 10 gives 0.3, and a lock-on angle of 60 with a max-row value
            // of 120 becomes 78.
            float st = (float)missionLevel / (float)StorageData.missionStartLevelMax;
            m_aiParam.m_lockonAngle = Mathf.Lerp(m_aiParam.m_lockonAngle, maxParam.m_lockonAngle, st);
            m_aiParam.m_lockonInterval = Mathf.Lerp(m_aiParam.m_lockonInterval, maxParam.m_lockonInterval, st);
            m_aiParam.m_nolockonStayTime = Mathf.Lerp(m_aiParam.m_nolockonStayTime, maxParam.m_nolockonStayTime, st);
            m_aiParam.m_nolockonMoveTime = Mathf.Lerp(m_aiParam.m_nolockonMoveTime, maxParam.m_nolockonMoveTime, st);
            m_aiParam.m_nolockonAdjustRange = Mathf.Lerp(m_aiParam.m_nolockonAdjustRange, maxParam.m_nolockonAdjustRange, st);
            m_aiParam.m_nolockonAdjustAngle = Mathf.Lerp(m_aiParam.m_nolockonAdjustAngle, maxParam.m_nolockonAdjustAngle, st);
            m_aiParam.m_nolockonAdjustInterval = Mathf.Lerp(m_aiParam.m_nolockonAdjustInterval, maxParam.m_nolockonAdjustInterval, st);
            m_aiParam.m_lockonStayTime = Mathf.Lerp(m_aiParam.m_lockonStayTime, maxParam.m_lockonStayTime, st);
            m_aiParam.m_lockonMoveTime = Mathf.Lerp(m_aiParam.m_lockonMoveTime, maxParam.m_lockonMoveTime, st);
            m_aiParam.m_lockonAdjustRange = Mathf.Lerp(m_aiParam.m_lockonAdjustRange, maxParam.m_lockonAdjustRange, st);
            m_aiParam.m_lockonAdjustAngle = Mathf.Lerp(m_aiParam.m_lockonAdjustAngle, maxParam.m_lockonAdjustAngle, st);
            m_aiParam.m_lockonAdjustInterval = Mathf.Lerp(m_aiParam.m_lockonAdjustInterval, maxParam.m_lockonAdjustInterval, st);
            m_aiParam.m_lockonChangeRate = Mathf.Lerp(m_aiParam.m_lockonChangeRate, maxParam.m_lockonChangeRate, st);
            // Stores the uncapped mission level even when the blend used the capped value.
            m_aiParam.m_level = StorageData.missionStartLevel;

            // Integer fields are blended as floats and then truncated toward zero. For example,
            // 100 toward 250 at 0.3 gives 145.
            m_aiParam.AdjustHp = (int)Mathf.Lerp((float)m_aiParam.AdjustHp, (float)maxParam.AdjustHp, st);
            m_aiParam.m_SpInit = (int)Mathf.Lerp(m_aiParam.m_SpInit, maxParam.m_SpInit, st);
            // A negative charge time is left as it is and is not blended toward the max row.
            if (m_aiParam.m_SpChargeTime >= 0)
            {
                m_aiParam.m_SpChargeTime = Mathf.Lerp(m_aiParam.m_SpChargeTime, maxParam.m_SpChargeTime, st);
            }
            m_aiParam.m_spStartDisTime = Mathf.Lerp(m_aiParam.m_spStartDisTime, maxParam.m_spStartDisTime, st);
            m_aiParam.m_spStartProb = Mathf.Lerp(m_aiParam.m_spStartProb, maxParam.m_spStartProb, st);
            m_aiParam.m_Sp2Init = (int)Mathf.Lerp(m_aiParam.m_Sp2Init, maxParam.m_Sp2Init, st);
            if (m_aiParam.m_Sp2ChargeTime >= 0)
            {
                m_aiParam.m_Sp2ChargeTime = Mathf.Lerp(m_aiParam.m_Sp2ChargeTime, maxParam.m_Sp2ChargeTime, st);
            }
            m_aiParam.m_sp2StartDisTime = Mathf.Lerp(m_aiParam.m_sp2StartDisTime, maxParam.m_sp2StartDisTime, st);
            m_aiParam.m_sp2StartProb = Mathf.Lerp(m_aiParam.m_sp2StartProb, maxParam.m_sp2StartProb, st);
            m_aiParam.AdjustArmor = (int)Mathf.Lerp((float)m_aiParam.AdjustArmor, (float)maxParam.AdjustArmor, st);
            m_aiParam.m_spWeekRate = Mathf.Lerp(m_aiParam.m_spWeekRate, maxParam.m_spWeekRate, st);

            // 索敵関連
            m_aiParam.m_targetSearchInterval = Mathf.Lerp(m_aiParam.m_targetSearchInterval, maxParam.m_targetSearchInterval, st);
            m_aiParam.m_targetAwarenessRatio = Mathf.Lerp(m_aiParam.m_targetAwarenessRatio, maxParam.m_targetAwarenessRatio, st);

            m_aiParam.AdjustAttack = (int)Mathf.Lerp((float)m_aiParam.AdjustAttack, (float)maxParam.AdjustAttack, st);
            m_aiParam.m_attackTime = Mathf.Lerp(m_aiParam.m_attackTime, maxParam.m_attackTime, st);

            m_aiParam.m_adjustRapid = Mathf.Lerp(m_aiParam.m_adjustRapid, maxParam.m_adjustRapid, st);
            m_aiParam.m_errorAimAngle = (int)Mathf.Lerp((float)m_aiParam.m_errorAimAngle, (float)maxParam.m_errorAimAngle, st);
            m_aiParam.m_errorAimAngleWidth = (int)Mathf.Lerp((float)m_aiParam.m_errorAimAngleWidth, (float)maxParam.m_errorAimAngleWidth, st);
            m_aiParam.m_addStunTime = Mathf.Lerp(m_aiParam.m_addStunTime, maxParam.m_addStunTime, st);

            // ダッシュ攻撃
            m_aiParam.m_dashAttackDistance = Mathf.Lerp(m_aiParam.m_dashAttackDistance, maxParam.m_dashAttackDistance, st);
            m_aiParam.m_dashAttackLongDistance = Mathf.Lerp(m_aiParam.m_dashAttackLongDistance, maxParam.m_dashAttackLongDistance, st);
            m_aiParam.m_dashAttackSpeed = Mathf.Lerp(m_aiParam.m_dashAttackSpeed, maxParam.m_dashAttackSpeed, st);
            m_aiParam.m_dashAttackCombatDistance = Mathf.Lerp(m_aiParam.m_dashAttackCombatDistance, maxParam.m_dashAttackCombatDistance, st);
        }

        // From here on the code works with this enemy's parameter set, whether it was scaled or
        // not.
        NPCAIParameter aiParam = m_aiParam;

        m_actionController.AdjustParameter(aiParam);

        m_actionController.SetErrorAimAngle(aiParam.m_errorAimAngle, aiParam.m_errorAimAngleWidth);

        m_level = aiParam.m_level;
        m_targetAttackTime = aiParam.m_attackTime;
        // Shot interval is the unit's rapid speed times the AI's rapid factor. For example, 0.5 ×
        // 1.2 gives 0.6 seconds of scaled time between shots.
        m_shotRapidSpeed = parameter.m_rapidSpeed * aiParam.m_adjustRapid;
        // Starting from zero makes the first shot wait a full interval.
        m_shotIntervalCount = 0f;

        m_targetSearchInterval = aiParam.m_targetSearchInterval;
        m_targetAwarenessRatio = aiParam.m_targetAwarenessRatio;
        m_lockonType = (NPCAIParameter.LockonType)aiParam.m_lockonType;

        m_actionController.AddStunTime = aiParam.m_addStunTime;

        // Reused on respawn; Init on the script is still called every time.
        if (m_npcPatrolAI == null)
        {
            m_npcPatrolAI = new NPCAIScript();
        }
        m_npcPatrolAI.Init(m_actionController, m_structure, m_target.transform);
        // Each case issues its calls to the patrol AI in the order shown. Since Nop and RANDOM
        // were resolved above, default only catches numbers from the CSV that match no member.
        switch (m_npcPatrolAIPattern)
        {
            case NPC_PATROL_AI_PATTERN.END_STAY:
                m_npcPatrolAI.EndStay(false, false, true);
                break;

            case NPC_PATROL_AI_PATTERN.PATROL:
                m_npcPatrolAI.RandomWalk(m_aiParam.m_lockonMoveTime, 3f, 4f);
                m_npcPatrolAI.Stay(m_aiParam.m_lockonStayTime);
                break;

            case NPC_PATROL_AI_PATTERN.GUARD:
                m_npcPatrolAI.RandomWalk(m_aiParam.m_lockonMoveTime, 3f, 4f);
                m_npcPatrolAI.EndStay(true, true, true);
                break;
            case NPC_PATROL_AI_PATTERN.AREA_GUARD:
                m_npcPatrolAI.AreaRandomWalk(m_aiParam.m_lockonMoveTime, 3f, 4f);
                m_npcPatrolAI.Stay(m_aiParam.m_lockonStayTime);
                break;

            default:
                m_npcPatrolAI.EndStay(false, false, true);
                break;
        }
        // Distance band for the attack AI. Short-range units get only a minimum, their collider
        // radius plus constant 247. Middle and Long scale the bullet range for the two targeting
        // patterns and the locked-on reach for all others. Range types not listed leave both at 0.
        float min = 0f;
        float max = 0f;
        switch (m_actionController.UnitType)
        {
            case MissionManager.MSRangeType.Short:
                min = m_actionController.CharacterColliderRadius + CsvbManager.ActionConstData[247].m_valueF;
                break;

            case MissionManager.MSRangeType.Middle:
                if (m_npcAttackAIPattern == NPC_ATTACK_AI_PATTERN.PARTNER_TARGETING
                    || m_npcAttackAIPattern == NPC_ATTACK_AI_PATTERN.TARGETING)
                {
                    min = m_actionController.bulletRange * CsvbManager.ActionConstData[248].m_valueF;
                    max = m_actionController.bulletRange * CsvbManager.ActionConstData[250].m_valueF;
                }
                else
                {
                    // For example, with bulletRange 30 and lock-on adjust 5 this gives 35 times
                    // constant entry 248.
                    min = GetLockonDistance(true) * CsvbManager.ActionConstData[248].m_valueF;
                    max = GetLockonDistance(true) * CsvbManager.ActionConstData[250].m_valueF;
                }
                break;

            case MissionManager.MSRangeType.Long:
                if (m_npcAttackAIPattern == NPC_ATTACK_AI_PATTERN.PARTNER_TARGETING
                    || m_npcAttackAIPattern == NPC_ATTACK_AI_PATTERN.TARGETING)
                {
                    min = m_actionController.bulletRange * CsvbManager.ActionConstData[249].m_valueF;
                    max = m_actionController.bulletRange * CsvbManager.ActionConstData[251].m_valueF;
                }
                else
                {
                    min = GetLockonDistance(true) * CsvbManager.ActionConstData[249].m_valueF;
                    max = GetLockonDistance(true) * CsvbManager.ActionConstData[251].m_valueF;
                }
                break;
        }
        if (m_npcAttackAI == null)
        {
            m_npcAttackAI = new NPCAIScript();
        }
        m_npcAttackAI.Init(m_actionController, m_structure, m_target.transform);
        // When the attack AI reports a missing target, the enemy drops its lock and returns to
        // patrol.
        m_npcAttackAI.m_missingTargetCB = () => { LostTarget(); };
        // Most patterns first call TargetingStay and then make one movement call; max is passed
        // before min. KEEP_DISTANCE and PARTNER_TARGETING make the same calls. FREEZE, END_STAY
        // and default make a single call.
        switch (m_npcAttackAIPattern)
        {
            case NPC_ATTACK_AI_PATTERN.END_STAY:
                m_npcAttackAI.EndTargetingStay();
                break;

            case NPC_ATTACK_AI_PATTERN.RANDOM_WALK:
                m_npcAttackAI.TargetingStay(m_aiParam.m_lockonStayTime);
                m_npcAttackAI.RandomWalk(m_aiParam.m_lockonMoveTime, 3, 4);
                break;

            case NPC_ATTACK_AI_PATTERN.RANDOM_DASH:
                m_npcAttackAI.TargetingStay(m_aiParam.m_lockonStayTime);
                m_npcAttackAI.RandomDash();
                break;

            case NPC_ATTACK_AI_PATTERN.GUARD:
                m_npcAttackAI.TargetingStay(m_aiParam.m_lockonStayTime);
                m_npcAttackAI.AreaRandomWalk(m_aiParam.m_lockonMoveTime, 3, 4);
                break;

            case NPC_ATTACK_AI_PATTERN.KEEP_DISTANCE:
                m_npcAttackAI.TargetingStay(m_aiParam.m_lockonStayTime);
                m_npcAttackAI.PartnerTargeting(m_aiParam.m_lockonMoveTime, max, min);
                break;

            case NPC_ATTACK_AI_PATTERN.TARGETING:
                m_npcAttackAI.TargetingStay(m_aiParam.m_lockonStayTime);
                m_npcAttackAI.TargetingWalk(m_aiParam.m_lockonMoveTime, max, min);
                break;

            case NPC_ATTACK_AI_PATTERN.TARGETING_DASH:
                m_npcAttackAI.TargetingStay(m_aiParam.m_lockonStayTime);
                m_npcAttackAI.RandomCountTargetingDash(m_aiParam.m_lockonMoveTime, min);
                break;

            case NPC_ATTACK_AI_PATTERN.TARGETING_RANDOM:
                m_npcAttackAI.TargetingStay(m_aiParam.m_lockonStayTime);
                // min is passed twice, with 2 as a literal between max and the second min.
                m_npcAttackAI.RandomCountTargetingWalkAndDash(m_aiParam.m_lockonMoveTime, max, min, 2f, min);
                break;

            case NPC_ATTACK_AI_PATTERN.ESCAPE:
                m_npcAttackAI.TargetingStay(m_aiParam.m_lockonStayTime);
                m_npcAttackAI.Escape();
                break;

            case NPC_ATTACK_AI_PATTERN.ESCAPE_DASH:
                m_npcAttackAI.TargetingStay(m_aiParam.m_lockonStayTime);
                m_npcAttackAI.EscapeDash();
                break;

            case NPC_ATTACK_AI_PATTERN.FREEZE:
                m_npcAttackAI.EndStay(false, false, false);
                break;

            case NPC_ATTACK_AI_PATTERN.PARTNER_TARGETING:
                m_npcAttackAI.TargetingStay(m_aiParam.m_lockonStayTime);
                m_npcAttackAI.PartnerTargeting(m_aiParam.m_lockonMoveTime, max, min);
                break;
            default:
                m_npcAttackAI.EndTargetingStay();
                break;
        }
        // Going through the property sets the search radius to the no-lock-on adjustment; this
        // needs m_aiParam from above.
        CurrentAIState = NPC_AI_STATE.PATROL;
        m_actionController.CreatePartsMarker();
        m_actionController.CreateTargetMarker();
        m_actionController.AllPartsNodeInfoToPlayer();
        m_actionController.TargetInfoToPlayer();

        m_actionController.InitStep();
    }
    /// <summary>
    /// Detaches the child named "TargetIcon", if present, from this enemy's hierarchy.
    /// </summary>
    void OnDestroy()
    {
        if (transform.FindChild("TargetIcon"))
        {
            transform.FindChild("TargetIcon").parent = null;
        }
    }

    /// <summary>
    /// Init sets the PATROL state itself as well; m_isDead has to be cleared first so that Update
    /// runs again.
    /// </summary>
    void RespawnCB()
    {
        // デッドのデフォルトを使いましょう
        m_isDead = false;
        Init();
        CurrentAIState = NPC_AI_STATE.PATROL;
    }

    /// <summary>
    /// Starts out dead, so Update and the target callbacks do nothing until RespawnCB.
    /// </summary>
    void Start()
    {
        m_isDead = true;
    }

    void Update()
    {
        // Dead or paused enemies skip the whole frame.
        if (m_isDead) return;
        if (SpecialPause.Ref.IsPause) return; // ポーズチェック.

        // 行動不能時らは何もせず
        switch (m_actionController.CurrentMoveState)
        {
            // Damage refreshes the shared alert timer but does not stop the rest of the frame,
            // unlike the states listed below.
            case ActionControllerScript.MOVE_STATE.DAMAGE:
                m_alertTime = 3f;
                break;
            case ActionControllerScript.MOVE_STATE.APPEAR:
            case ActionControllerScript.MOVE_STATE.RETREAT:
            case ActionControllerScript.MOVE_STATE.ATTACK_TURN:
            case ActionControllerScript.MOVE_STATE.SP_SKILL_CUTIN:
            case ActionControllerScript.MOVE_STATE.SP_ACTION_BEFORE:
            case ActionControllerScript.MOVE_STATE.SP_ACTION_BEFORE_WAIT:
            case ActionControllerScript.MOVE_STATE.SP_ACTION_START:
            case ActionControllerScript.MOVE_STATE.SP_ACTION:
            case ActionControllerScript.MOVE_STATE.SP_ACTION_AFTER:
                return;
            default:
                break;
        }

        // レア敵の制限時間.
        RareEnemyUpdate();
        // Checked again after RareEnemyUpdate, so a pause set during it skips the rest of the
        // frame.
        if (SpecialPause.Ref.IsPause) return; // ポーズチェック.

        // Runs before DamagedUpdate, so a switch caused by damage overrides this frame's lock-on
        // decision.
        TargetListUpdate();

        // ダメージを食らっていたら対象を変える
        DamagedUpdate();

        // 行動
        switch (CurrentAIState)
        {
            // The patrol AI runs only while not locked; the attack AI takes over in ATTACK.
            case NPC_AI_STATE.PATROL:
                m_npcPatrolAI.Update();
                break;

            case NPC_AI_STATE.ATTACK:
                // 変形した場合にもターゲットしてたモードに戻れる可能性があるので、回転しないようにする
                if (m_actionController.UnitParameter.m_turnShotFlag != 0)
                {
                    if (m_actionController.IsReserveFire)
                    {
                        return;
                    }
                }

                m_npcAttackAI.Update();
                break;

            default:
                break;
        }

        // 砲撃
        ShotUpdate();

        // SPスキル
        SPSkillUpdate();
    }

    /// <summary>
    /// Runs on every instance, dead or alive, and clamps the shared timer at zero.
    /// </summary>
    void LateUpdate()
    {
        // 警戒タイマーの加算減算処理.
        if (m_alertTime > 0f)
        {
            m_alertTime -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
            if (m_alertTime < 0f)
            {
                m_alertTime = 0f;
            }
        }
    }

    /// <summary>
    /// Registered as the controller's death callback. It empties the target list and both target
    /// references, runs any drop-item callback, and cancels an ongoing aimed action.
    /// </summary>
    public void DestroyCharacter()
    {
        m_isDead = true;
        for (int i = m_targetList.Count - 1; i >= 0; i--)
        {
            m_targetList.RemoveAt(i);
        }
        CurrentTarget = null;
        m_currentTarget = null;

        if (m_dropItemCB != null)
        {
            m_dropItemCB();
        }
        // ビーム射撃中なら射撃を中止する.
        if (m_actionController.GetActionAiming != null)
        {
            m_actionController.GetActionAiming.SlashCancel();
        }
    }

    /// <summary>
    /// Calls TargetAttack every frame while a burst has time left and a target exists. For example,
    /// m_targetAttackTime 1 means roughly one second of scaled time of attack calls.
    /// </summary>
    void ShotUpdate()
    {
        if (m_isAttacking && CurrentTarget != null && m_currentAttackRestTime > 0f)
        {
            TargetAttack(CurrentTarget);
            m_currentAttackRestTime -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
        }
        else
        {
            m_isAttacking = false;
        }
    }

    /// <summary>
    /// Only colliders that carry FlatHeightColliderScript and no ColliderCallBackScript qualify.
    /// That excludes other search triggers; ghost units are excluded as well.
    /// </summary>
    void TargetEnterCB(Collider col)
    {
        if (m_isDead)
        {
            return;
        }
        // Uses the global time manager's pause, not SpecialPause as Update does.
        if (GlobalGameTimeManager.Instance.IsPause)
        {
            return;
        }
        if (col.GetComponent<FlatHeightColliderScript>() == null)
        {
            return;
        }
        if (col.GetComponent<ColliderCallBackScript>() != null)
        {
            return;
        }
        if (col.GetComponent<ActionControllerScript>() != null && col.GetComponent<ActionControllerScript>().IsGhost)
        {
            return;
        }

        FlatHeightColliderScript fhcs = col.GetComponent<FlatHeightColliderScript>();

        // The owner must be tagged "Target", must not be another enemy and must not be this enemy.
        if (fhcs.Parent.GetComponent<PilotEnemy>() != null
          || gameObject == fhcs.Parent.gameObject
          || fhcs.Parent.tag != "Target")
        {
            return;
        }
        // The Contains check keeps each owner in the list at most once.
        if (!m_targetList.Contains(fhcs.Parent))
        {
            m_targetList.Add(fhcs.Parent);
        }
    }

    /// <summary>
    /// Removal skips the tag and ghost filters; removing an owner that is not in the list changes
    /// nothing.
    /// </summary>
    void TargetExitCB(Collider col)
    {
        if (m_isDead)
        {
            return;
        }
        if (GlobalGameTimeManager.Instance.IsPause)
        {
            return;
        }
        if (col.GetComponent<FlatHeightColliderScript>() == null)
        {
            return;
        }

        FlatHeightColliderScript fhcs = col.GetComponent<FlatHeightColliderScript>();
        TargetListRemove(fhcs.Parent);
    }

    /// <summary>
    /// Runs in three steps. Fixed rules for PlayerOnly and ExceptPlayerOnly may pick a target and
    /// end the search. A scan removes destroyed entries and drops a ghost current target. Then
    /// either the locked branch confirms the target and rolls attacks, or the unlocked branch
    /// searches the list for a new target.
    /// </summary>
    void TargetListUpdate()
    {
        bool searchEnd = false;

        bool player = false;
        // Compared with the local player's transform, not with any player pilot.
        if (CurrentTarget == PilotPlayer.PlayerController.transform)
        {
            player = true;
        }

        // Only these two lock-on types act here; other types leave searchEnd false.
        switch (m_lockonType)
        {
            // 攻撃ＡＩＴＹＰＥ：プレイヤーのみ				0:ターゲットリストに関わらず、必ずプレイヤーをターゲットする
            case NPCAIParameter.LockonType.PlayerOnly:
                // Forces the local player as target whenever the current target is empty or is
                // anyone else.
                if (CurrentTarget == null || !player)
                {
                    CurrentTarget = PilotPlayer.PlayerController.transform;
                    m_isLockon = true;
                    searchEnd = true;
                    CurrentAIState = NPC_AI_STATE.ATTACK;
                    m_npcAttackAI.UpdateTarget(CurrentTarget);
                }
                else if (player)
                {
                    searchEnd = true;
                }
                break;
            case NPCAIParameter.LockonType.ExceptPlayerOnly:
                // Tries a live pilot other than the local player. If none exists and the player is
                // already the target, the player is kept. If none exists and there is no target,
                // it falls back to the player.
                if (CurrentTarget == null || player)
                {
                    Transform exceptPlayer = GetExceptPlayer();
                    if (exceptPlayer == null && player)
                    {
                        //プレイヤ以外自分以外いない場合は、プレイヤを選ぶ
                        break;
                    }
                    else
                    {
                        CurrentTarget = exceptPlayer;
                        if (CurrentTarget == null)
                        {
                            CurrentTarget = PilotPlayer.PlayerController.transform;
                        }
                        m_isLockon = true;
                        searchEnd = true;
                        CurrentAIState = NPC_AI_STATE.ATTACK;
                        m_npcAttackAI.UpdateTarget(CurrentTarget);
                    }
                }
                else
                {
                    // A ghost target (shot down) is not held: it goes through the search below, as before.
                    ActionControllerScript targetAcs = CurrentTarget.GetComponent<ActionControllerScript>();
                    // A target without an ActionControllerScript is also held.
                    searchEnd = targetAcs == null || !targetAcs.IsGhost;
                }
                break;
        }

        {
            // Entries that Unity reports as null, meaning destroyed objects, are removed. A ghost
            // entry that is the current target ends the lock.
            if (!searchEnd)
            {
                // An empty list drops any lock, even one set by the fixed rules above.
                if (m_targetList.Count == 0)
                {
                    LostTarget();
                    return;
                }

                for (int i = (m_targetList.Count - 1); i >= 0; i--)
                {
                    if (m_targetList[i] == null)
                    {
                        m_targetList.RemoveAt(i); continue;
                    }
                    ActionControllerScript targetAcs = m_targetList[i].GetComponent<ActionControllerScript>();
                    if (targetAcs != null)
                    {
                        if (!targetAcs.IsGhost)
                        {
                            if (!targetAcs.IsLockonCurrentTargetMoveState())
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (CurrentTarget == m_targetList[i])
                            {
                                CurrentTarget = null;
                                LostTarget();
                            }
                        }
                    }
                }
            }
        }

        // Locked: attack rolls come first, then rate-limited checks of angle and distance.
        if (m_isLockon)
        {
            if (CurrentTarget == null)
            {
                LostTarget();
                return;
            }

            // Every m_targetSearchInterval seconds it rolls Random.Range(0, 99.999). For example,
            // a ratio of 80 starts a burst of m_targetAttackTime on about 80% of rolls.
            if (!m_isAttacking)
            {
                if (m_currentAttackTime < m_targetSearchInterval)
                {
                    m_currentAttackTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
                    return;
                }
                m_currentAttackTime = 0f;

                float prob = UnityEngine.Random.Range(0f, 99.999f);
                if (prob >= m_targetAwarenessRatio)
                {
                    return;
                }

                m_isAttacking = true;
                m_currentAttackRestTime = m_targetAttackTime;
            }
            // Targets fixed by PlayerOnly or ExceptPlayerOnly skip the angle and distance checks,
            // so leaving the cone does not drop them.
            if (searchEnd)
            {
                return;
            }
            // Angle and distance are checked only once per locked-on interval.
            if (m_currentLockonIntervalTime < GetLockonIntervalTime(true))
            {
                m_currentLockonIntervalTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
                return;
            }
            m_currentLockonIntervalTime = 0f;
            Vector3 direction = CurrentTarget.position - transform.position;
            float angle = Vector3.Angle(direction, transform.forward);
            // Compared against half the cone. A full angle of 100 drops a target more than 50° off
            // the forward direction.
            if (angle > GetLockonAngle(true) * 0.5f)
            {
                LostTarget();
                return;
            }
            m_isOutTargetInShotAngle = true;
            {
                // Distance is measured in the XZ plane, ignoring height. For example, a target at
                // (10, 50, 0) is 10 away from an enemy at the origin.
                Vector2 v2Target = new Vector2(CurrentTarget.position.x, CurrentTarget.position.z);
                Vector2 v2Mine = new Vector2(transform.position.x, transform.position.z);
                float distance = Vector2.Distance(v2Target, v2Mine);
                if (distance > GetLockonDistance(true))
                {
                    LostTarget();
                    return;
                }
            }
        }
        else
        {
            // A non-positive searching reach or angle turns off searching entirely.
            if (GetLockonDistance(false) <= 0 || GetLockonAngle(false) <= 0)
            {
                return;
            }
            if (m_currentLockonIntervalTime < GetLockonIntervalTime(false))
            {
                m_currentLockonIntervalTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
                return;
            }
            m_currentLockonIntervalTime = 0f;
            // Resetting here makes a new lock wait a full search interval before its first attack
            // roll.
            m_currentAttackTime = 0f;

            // Stays true when every pilot other than the local player is a ghost, or when there
            // are no other pilots.
            bool searchPlayerOnly = true;
            foreach (PilotPlayer pilot in GlobalReferenceManager.GetPilotPlayerList)
            {
                if (pilot != PilotPlayer.PlayerController)
                {
                    if (!pilot.m_actionController.IsGhost)
                    {
                        searchPlayerOnly = false;
                        break;
                    }
                }
            }

            // The first eligible entry in list order becomes the target.
            for (int i = 0; i < m_targetList.Count; i++)
            {
                ActionControllerScript targetAcs = m_targetList[i].GetComponent<ActionControllerScript>();
                if (targetAcs != null && targetAcs.IsGhost)
                {
                    continue;
                }
                switch (m_lockonType)
                {
                    // プレイヤのみ、プレイヤ以外のプレイヤのみの場合は、常にロックオンしない
                    case NPCAIParameter.LockonType.PlayerOnly:
                    case NPCAIParameter.LockonType.ExceptPlayerOnly:
                        // Returns from the whole method: these two types gain their target only
                        // through the fixed rules above.
                        return;
                    // 攻撃ＡＩＴＹＰＥ：プレイヤ以外　　　		1:プレイヤ以外の味方機(左右コンビに索敵してとらわれないように)     ※念のためさきにプレイヤ以外を検索し、もし存在しなかったら、プレイヤを検索するように
                    case NPCAIParameter.LockonType.ExceptPlayer:
                        // While another live pilot exists, the local player is skipped; otherwise
                        // the player may be picked.
                        if (searchPlayerOnly == false)
                        {
                            PilotPlayer pilot = m_targetList[i].GetComponent<PilotPlayer>();
                            if (pilot != null && pilot == PilotPlayer.PlayerController)
                            {
                                continue;
                            }
                        }
                        break;
                    // 攻撃ＡＩＴＹＰＥ：プレイヤのみ				2:プレイヤ以外の味方機にとらわれず..見つからなかったらロストするパターン
                    case NPCAIParameter.LockonType.Player:
                        // While another live pilot exists, pilots other than the local player are
                        // skipped. Entries without a PilotPlayer still pass.
                        if (searchPlayerOnly == false)
                        {
                            PilotPlayer pilot = m_targetList[i].GetComponent<PilotPlayer>();
                            if (pilot != null && pilot != PilotPlayer.PlayerController)
                            {
                                continue;
                            }
                        }
                        break;
                    default:
                        break;
                }
                Vector3 direction = m_targetList[i].position - transform.position;
                float angle = Vector3.Angle(direction, transform.forward);
                // While the shared alert timer runs, targets outside the searching cone can be
                // picked as well.
                if (m_alertTime <= 0f &&
                    angle > GetLockonAngle(false) * 0.5f)
                {
                    continue;
                }

                CurrentTarget = m_targetList[i];
                m_isLockon = true;
                CurrentAIState = NPC_AI_STATE.ATTACK;
                m_npcAttackAI.UpdateTarget(CurrentTarget);

                // Gaining a lock puts all enemies on alert for 3 seconds.
                m_alertTime = 3f;
                break;
            }
        }
    }
    void TargetListRemove(Transform target)
    {
        m_targetList.Remove(target);
    }

    /// <summary>
    /// Starts at a random index and wraps around. For example, with 4 pilots and start 2 it checks
    /// 2, 3, 0, 1. An empty list gives Range(0, 0) = 0, the loop never runs, and null is returned.
    /// </summary>
    Transform GetExceptPlayer()
    {
        // プレイヤ以外の機体をランダムな位置から探す
        PilotPlayer[] arry = GlobalReferenceManager.GetPilotPlayerList.ToArray();

        int randomStart = UnityEngine.Random.Range(0, arry.Length);
        for (int i = 0; i < arry.Length; i++)
        {
            int idx = (randomStart + i) % arry.Length;
            if (arry[idx] != PilotPlayer.PlayerController)
            {
                if (!arry[idx].m_actionController.IsGhost)
                {
                    return arry[idx].transform;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Resets every lock and attack field. Going back to PATROL through the property also restores
    /// the search radius, and the controller releases its lock-on.
    /// </summary>
    void LostTarget()
    {
        m_currentTarget = null;
        m_isAttacking = false;
        CurrentTarget = null;
        m_isLockon = false;
        m_currentAttackTime = 0f;
        m_isOutTargetInShotAngle = false;
        CurrentAIState = NPC_AI_STATE.PATROL;
        m_actionController.ReleaseLockon();
    }

    /// <summary>
    /// Moves the aim object onto the target every call and fires once the shot interval has passed.
    /// A melee unit that is still out of reach steps toward the target instead; that return skips
    /// the interval reset, so it tries again on the next frame.
    /// </summary>
    void TargetAttack(Transform col)
    {
        m_target.transform.position = col.position;
        if (m_shotIntervalCount >= m_shotRapidSpeed)
        {
            // Turn-shot units stop moving before they fire.
            if (m_actionController.UnitParameter.m_turnShotFlag != 0)
            {
                m_actionController.StopMove();
            }
            switch (m_actionController.m_armsType)
            {
                case ActionAiming.ArmsType.Saber:
                case ActionAiming.ArmsType.SaberDouble:
                case ActionAiming.ArmsType.SaberLeft:
                    // 距離取れているなら一歩常に近づく
                    ActionControllerScript targetAcs = col.GetComponentInChildren<ActionControllerScript>();
                    float colliderRadius = m_actionController.CharacterColliderRadius;

                    if (targetAcs != null)
                    {
                        colliderRadius += targetAcs.CharacterColliderRadius;
                    }

                    // Gap between the two collider surfaces. For example, centres 12 apart with
                    // radii 1 and 1.5 give 9.5, which is compared with constant entry 114.
                    float distance = Vector3.Distance(m_target.transform.position, transform.position) - colliderRadius;

                    if (distance > CsvbManager.ActionConstData[114].m_valueF && targetAcs != null)
                    {
                        m_actionController.StepIntoTarget(col.GetComponentInChildren<FlatHeightColliderScript>().transform, true, () => { });
                        return;
                    }
                    else
                    {
                        m_actionController.Fire(col);
                    }
                    break;
                default:
                    m_actionController.Fire(col);
                    break;
            }

            m_shotIntervalCount = 0f;
        }
        else
        {
            m_shotIntervalCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
        }
        // Records the target actually attacked and passes it to the attack AI on every call that
        // does not step in.
        m_currentTarget = col;
        m_npcAttackAI.UpdateTarget(col);
    }
    /// <summary>
    /// Only the Photon master client starts SP skills; the other clients return at once.
    /// </summary>
    void SPSkillUpdate()
    {
        // 撃つのがマスターだけ. 他クライアントはマスター起動。
        if (!PhotonNetwork.isMasterClient)
        {
            return;  // マスタークライアント以外は、射撃指示しない.
        }
        // ここで、カットインやムービーになると途中で止まらない点も留意する
        // また、ここは射撃待機でもドンドン打ちます
        switch (m_actionController.CurrentMoveState)
        {
            case ActionControllerScript.MOVE_STATE.APPEAR:
            case ActionControllerScript.MOVE_STATE.RETREAT:
            case ActionControllerScript.MOVE_STATE.UNMOVED:
            case ActionControllerScript.MOVE_STATE.ATTACK_TURN:
            case ActionControllerScript.MOVE_STATE.DAMAGE:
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
            case ActionControllerScript.MOVE_STATE.STRIKERS_BURST_ACTION_AFTER:{
                }break;
            default:
                // Checks gauge 0 and then gauge 1, and starts only the first one that is full. The
                // break leaves just the loop.
                for (int idx = 0; idx < 2; ++idx)
                {
                    if (m_actionController.CheckSPSkillGaugeisFull(idx))
                    {
                        // ゲージマックスでスキル発動
                        m_actionController.SPSkillPreprocessStart(idx);
                        break;
                    }
                }
                break;
        }

    }

    /// <summary>
    /// DamagedOtherPlayer holds whoever last damaged this unit. With no current target, the enemy
    /// switches to that attacker unless it is a ghost. A ghost attacker is not cleared and is
    /// checked again next frame. With a target, a chance roll decides and the reference is always
    /// cleared.
    /// </summary>
    void DamagedUpdate()
    {
        // ダメージを与えた他プレイヤ
        if (m_actionController.DamagedOtherPlayer != null)
        {
            if (m_currentTarget == null)
            {
                if (m_actionController.DamagedOtherPlayer != null && !m_actionController.DamagedOtherPlayer.IsGhost)
                {
                    ChangeTargetToDamagedOtherPlayer();
                    m_actionController.DamagedOtherPlayer = null;
                }
            }
            else
            {
                // ターゲット変更する確率
                bool lockonChange = UnityEngine.Random.Range(0f, 1f) <= m_aiParam.m_lockonChangeRate;
                // Random.Range(0, 1) ≤ rate; for example, a rate of 0.25 switches on about a
                // quarter of hits.
                if (lockonChange)
                {
                    // 常にプレイヤをロックする敵
                    switch (m_lockonType)
                    {
                        // PlayerOnly never changes target because of damage.
                        case NPCAIParameter.LockonType.PlayerOnly:  // プレイヤーのみ(ブレないっ!!!)
                            // プレイヤー狙いは、常にブレない
                            break;

                        case NPCAIParameter.LockonType.Player:      // プレイヤーと他のプレイヤ
                            // A Player-type enemy keeps the local player as target. Any other
                            // current target is replaced by the attacker, whatever kind it is.
                            if (m_currentTarget == PilotPlayer.PlayerController.transform)
                            {
                                if (m_actionController.DamagedOtherPlayer.IsPlayer)
                                {
                                    // プレイヤが攻撃して、デバフされた場合は、ターゲットが変わらない
                                }
                            }
                            else
                            {
                                if (m_actionController.DamagedOtherPlayer.IsPlayer)
                                {
                                    // プレイヤ以外がプレイヤをターゲットしているので、プレイヤに変える
                                    ChangeTargetToDamagedOtherPlayer();
                                }
                                else
                                {
                                    // 他AIの場合はデバフされた方に変える。（複数パイロット攻撃する場合）
                                    ChangeTargetToDamagedOtherPlayer();
                                }
                            }
                            break;
                        case NPCAIParameter.LockonType.ExceptPlayer: // プレイヤ以外
                        case NPCAIParameter.LockonType.ExceptPlayerOnly: // プレイヤ以外
                            // These types switch only when the attacker's IsPlayer is false; hits
                            // from an attacker with IsPlayer true never move them.
                            if (m_currentTarget == PilotPlayer.PlayerController.transform)
                            {
                                if (m_actionController.DamagedOtherPlayer.IsPlayer)
                                {
                                    // プレイヤが攻撃して、デバフされた場合は、ターゲットが変わらない
                                }
                                else
                                {
                                    // 他のパイロットをターゲットする
                                    ChangeTargetToDamagedOtherPlayer();
                                }
                            }
                            else
                            {
                                if (m_actionController.DamagedOtherPlayer.IsPlayer)
                                {
                                }
                                else
                                {
                                    // 他AIの場合はデバフされた方に変える。（複数パイロット攻撃する場合）
                                    ChangeTargetToDamagedOtherPlayer();
                                }
                            }
                            break;
                        default:
                        // Lock-on types not listed always switch to the attacker.
                        ChangeTargetToDamagedOtherPlayer();
                            break;
                    }
                }

                // 処理したので、保存していた対象はクリアする
                m_actionController.DamagedOtherPlayer = null;
            }
        }
    }

    /// <summary>
    /// Does nothing if the attacker is already the target. Otherwise it re-enters ATTACK, which
    /// restarts the attack task, locks both target references and adds the attacker to the list
    /// without duplicates.
    /// </summary>
    void ChangeTargetToDamagedOtherPlayer()
    {
        if (m_currentTarget == m_actionController.DamagedOtherPlayer.transform)
        {
            return;
        }

        CurrentAIState = NPC_AI_STATE.ATTACK;
        m_currentTarget = m_actionController.DamagedOtherPlayer.transform;
        m_isLockon = true;
        CurrentTarget = m_actionController.DamagedOtherPlayer.transform;
        m_npcAttackAI.UpdateTarget(m_actionController.DamagedOtherPlayer.transform);
        if (!m_targetList.Contains(m_actionController.DamagedOtherPlayer.transform))
        {
            m_targetList.Add(m_actionController.DamagedOtherPlayer.transform);
        }
    }

    // レア敵の制限時間.
    void RareEnemyUpdate()
    {
        // Counts down only for rare enemies that are alive, not ghosts, with no generic message
        // showing and no chronicle playing.
        if (m_isRareEnemy == false)
        {
            return;
        }
        if (m_actionController.IsGhost)
        {
            return;
        }
        if (m_actionController.CurrentHitPoint <= 0)
        {
            return;
        }

        if (!GenericMessage.Ref.IsFinished)
        {
            return;
        }

        // 「千年断章」再生中なら、無視.
        if (ChronicleManager.Ref.IsPlaying())
        {
            return;
        }

        // A timer of zero or less never counts down. A positive timer fires once when it crosses
        // zero, and after that this check fails.
        if (m_RetreatTimer > 0f)
        {
            m_RetreatTimer -= GlobalGameTimeManager.Instance.TimeScale * Time.deltaTime;
            if (m_RetreatTimer <= 0f)
            {
                // レア敵を逃がします.
                Debug.Log("レア敵の時間切れ→　撤退させます");

                // Either the chronicle effect handles the escape, or the unit retreats directly
                // and shows a message.
                if (MissionManager.Ref.ChronicleEffectCheck(ChronicleManager.Timing.RareTargetEnd))
                {
                    // 千年断章エフェクト.
                    MissionManager.Ref.MessageEscapeRareTarget();
                }
                else
                {
                    m_actionController.SetRetreat(); // 撤退する
                    GenericMessage.Ref.MessageAnimeStart("特殊クリア報酬ターゲットに逃げられた！");
                }
            }
        }
    }

    /// <summary>
    /// PATROL runs the patrol AI; ATTACK runs the attack AI together with lock-on confirmation.
    /// </summary>
    private enum NPC_AI_STATE
    {
        PATROL,
        ATTACK
    }

    private delegate void Task();
}
