/*
 * Handles a character's grounding and state queries, respawn, ghost and vanish switches, and the
 * breakable-parts system of units that have extended parameters. SetupPartsInfo builds up to six
 * part records from the extended row, keyed by skeleton node name, each with an HP share, break
 * stats, a texture cell and three spark effects. PartsInit then copies the mesh texture so it can
 * be painted and caches each part's break texture; PartsRelease drops these again. Damage enters
 * through PartsBreak, which finds the part by lock-on name, subtracts HP and, on a break, paints
 * the texture, applies status changes, plays feedback and may drop an item. m_maxHitPoint must be
 * set before SetupPartsInfo, and PartsInit relies on the dictionary that SetupPartsInfo fills.
 */
using UnityEngine;
using System;

public partial class ActionControllerScript : MonoBehaviour
{
    //--------
    // プロパティー
    //--------
    public GameObject TargetCollider {
        get{return m_targetColliderObject;}
        set{m_targetColliderObject = value;}
    }
    public UISprite HitPointGauge {
        get { return m_hitpointGauge; }
        set { m_hitpointGauge = value; }
    }
    public UILabel LabelDrawCall { set { m_labelDrawcall = value; } }
    /// <summary>
    /// The answer depends on who owns the character: the owning client works it out locally, while
    /// other clients use the Ground flag last received through m_syncronizer. The getter can move
    /// the character, so reading it is not free of side effects.
    /// </summary>
    public bool IsGrounded
    {
        get 
        {
            if (m_photonView.isMine == true)
            {
                // Only on stages flagged as having ground does the CharacterController's own
                // contact test decide.
                if (PhotonStageManager.Ref.IsGround == true)
                {
                    return m_controller.isGrounded;
                }
                else
                {
                    // On other stages y = 0 acts as the floor. A character at or below it is
                    // snapped back to exactly 0 and counts as grounded. For example, y = -0.3
                    // becomes 0 and returns true, while y = 0.01 returns false.
                    if (transform.position.y <= 0.0f)
                    {
                        transform.position = new Vector3
                        (
                            transform.position.x,
                            0.0f,
                            transform.position.z
                        );
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                // Remote copies never touch their transform here; they only report the
                // synchronized flag.
                return m_syncronizer.GetReceiveParamKind
                (
                    PhotonCharacterSyncronizer.IsParamKind.Ground
                );
            }
        }
    }
    /// <summary>
    /// These three pass through the CharacterController's current radius, height and velocity
    /// unchanged.
    /// </summary>
    public float CharacterColliderRadius  { get { return m_controller.radius; } } 
    public float CharacterColliderHeight { get { return m_controller.height; } }
    public Vector3 MoveVelocity { get { return m_controller.velocity; } }
    public float ShotSpineDeg { get { return m_shotSpineDeg; } set { m_shotSpineDeg = value; } }
    public bool IsFire { get { return m_isFire; } }
    /// <summary>
    /// Hold state is kept by the aiming action, not by this class.
    /// </summary>
    public bool IsHold { get { return m_actionAiming.Hold; } }
    public bool IsReserveFire { get { return m_isReserveFire; } }
    public int RequestSlashType { get { return m_slashType; } set { m_slashType = value; } }
    public bool IsRun{get{return m_isRun;}}
    public bool IsGuard{get{return m_isGuard;}}
    public bool IsJump{get{return m_isJump;}}
    public bool IsRising { get { return m_isRising; } }
    /// <summary>
    /// Write-only switch; the value is read elsewhere in the class.
    /// </summary>
    public bool IsSendSyncroData { set { m_isSendSyncroData = value; } }
    public bool IsGhost { get { return m_isGhost; } }
    public bool IsFall { get { return m_isFalling; } set { m_isFalling = value; } }
    public bool IsStun { get { return m_isStun; } }
    /// <summary>
    /// Write-only; the stored extra stun time is used by code outside this part of the class.
    /// </summary>
    public float AddStunTime { set { m_addStunTime = value; } }
    public PhotonView MyPhotonView {
        get {return m_photonView;}
        set {m_photonView = value;}
    }

    //-------
    // 初期化、後始末など
    //-------
    public CallBack InitCB
    {
        // Callbacks are stored as given and can be replaced at any time. Respawn calls m_respawnCB
        // without a null check, so it has to be assigned before the first respawn.
        set { m_initCB = value; }
    }

    public CallBack DeadCB
    {
        set { m_deadCB = value; }
    }

    public CallBack RespawnCB
    {
        set { m_respawnCB = value; }
    }

    /// <summary>
    /// Order: parameters are reset first, so the respawn callback and SetAppear see fresh values.
    /// Generation triggers run last.
    /// </summary>
    public void Respawn()
    {
        ResetParameters();
        
        // Called directly, with no null guard, unlike m_deadCB in ForceGhost.
        m_respawnCB();
        SetAppear();

        // Always-timed triggers fire only while the mission is in the Action or Continue state. In
        // any other state the respawn happens with no trigger check.
        switch (MissionManager.Ref.missionState)
        {
        case MissionManager.MissionState.Action:
        case MissionManager.MissionState.Continue:
            TriggeringCheck(GenerationTiming.Always, null);
            break;
        }
    }

    /// <summary>
    /// HP is zeroed before the dead callback, so the callback already sees a dead character. The
    /// optional callback runs before GhostMode switches modes.
    /// </summary>
    public void ForceGhost()
    {
        m_currentHitPoint = 0;
        if (m_deadCB != null)
        {
            m_deadCB();
        }
        GhostMode();
    }

    /// <summary>
    /// isEnable true hides the character and false shows it again. A ghost ignores the call
    /// entirely, so this cannot override ghost visuals.
    /// </summary>
    public void ForceVanish(bool isEnable)
    {
        if (m_isGhost == true)
        {
            return;
        }

        // Scaling the root to zero hides the whole hierarchy without deactivating it, so scripts
        // and components below keep running.
        if (m_rootNode != null)
        {
            if (isEnable == true)
            {
                m_rootNode.localScale = Vector3.zero;
            }
            else
            {
                m_rootNode.localScale = Vector3.one;
            }
        }
        // Assumes a FastShadow component sits on the same GameObject. The shadow is turned off
        // while hidden.
        GetComponent<FastShadow>().enabled = (!isEnable);

        if (RootMesh != null)
        {
            RootMesh.enabled = (!isEnable);
        }

        // Any running damage reaction is cleared and the remembered attacker dropped, so the
        // character comes back from a vanish with no damage state left over.
        DamageActionReset(true);
        m_damagedOtherPlayer = null;

        if (isEnable == true)
        {
            // While hidden the animator is culled by renderer visibility. Since the renderers are
            // disabled, animation effectively stops until the character is shown again and
            // AlwaysAnimate is restored.
            m_animator.cullingMode = AnimatorCullingMode.BasedOnRenderers;
        }
        else
        {
            m_animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        }

        m_mesh.enabled = (!isEnable);

        // Null slots in m_effectSaber are skipped.
        foreach (EffectObject ef in m_effectSaber)
        {
            if (ef == null)
            {
                continue;
            }

            // Every MeshRenderer under each saber effect's joint node is toggled, so attached
            // blade meshes hide together with the body.
            MeshRenderer[] mr_ = ef.m_jointNode.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer mr in mr_)
            {
                if (mr == null)
                {
                    continue;
                }
                mr.enabled = (!isEnable);
            }
        }
    }

    /// <summary>
    /// The flag and the timer are set as a pair. Enabling stores -1.0f in the timer; disabling
    /// zeroes it and also clears m_isSetMatchlessInvalid, so a later enable starts from a clean
    /// state.
    /// </summary>
    public void ForceMatchless(bool enabled)
    {
        m_isMatchless = enabled;
        if (enabled)
        {
            m_currentMatchlessTime = -1.0f;
        }
        else
        {
            m_currentMatchlessTime = 0.0f;
            m_isSetMatchlessInvalid = false;
        }
    }

    public bool isMatchless()
    {
        return m_isMatchless;
    }

    /// <summary>
    /// True only when SetupPartsInfo found an extended parameter row. Every parts method checks
    /// this, so a normal unit has no parts.
    /// </summary>
    public bool isExBoss
    {
        get { return m_csvbUnitParameterEx == null ? false : true; }
    }

    /// <summary>
    /// Plain auto-property; nothing in this part sets or reads it.
    /// </summary>
    public bool isBoss { get; set; }

    /// <summary>
    /// Read from the enemy pilot, so it is only meaningful when m_pilotEnemy is set.
    /// </summary>
    public bool isRareEnemy { get { return m_pilotEnemy.m_isRareEnemy; } }

    /// <summary>
    /// Returns true only when both skill ids are positive. Missing parameters, or either id at zero
    /// or below, give false; for example, ids 12 and 0 return false.
    /// </summary>
    public bool isSpSkillMultiple()
    {
        bool isMultiple = false;
        if (m_csvbUnitParameter == null)
        {
            return isMultiple;
        }

        int sk1 = m_csvbUnitParameter.m_spSkill_1;
        int sk2 = m_csvbUnitParameter.m_spSkill_2;

        if (sk1 > 0 && sk2 > 0)
        {
            isMultiple = true;
        }

        return isMultiple;
    }

    /// <summary>
    /// Runs before PartsInit. It uses m_maxHitPoint to size each part's HP, so the unit's max HP
    /// must already be final.
    /// </summary>
    private void SetupPartsInfo()
    {
        // Clearing first makes isExBoss false for every early return below.
        m_csvbUnitParameterEx = null;
        // Only prefabs whose name starts with the "MSM1" prefix can have extended parameters; for
        // all others the method stops here.
        if (m_csvbUnitParameter.m_prefabName.StartsWith("MSM1") == false)
        {
            return;
        }

        // The prefab name is mapped to a row index, and that index picks the extended row.
        // isExBoss then depends on whether that row is null.
        int csvbExNum = CsvbManager.GetExUnitCsvbNo(m_csvbUnitParameter.m_prefabName);
        m_csvbUnitParameterEx = CsvbManager.UnitParamEx[csvbExNum];

        if (isExBoss == false)
        {
            return;
        }

        // Previous parts are dropped so a repeated setup does not carry over old entries.
        m_partsInfo.Clear();

        int parts_num = 0;
        //プロック1
        {
            string node_name = m_csvbUnitParameterEx.m_plock1NodeName;
            int tex_index = m_csvbUnitParameterEx.m_plock1TexIndex;
            int break_tex_no = m_csvbUnitParameterEx.m_plock1BreakTexNo;
            if (string.IsNullOrEmpty(node_name) == false)
            {
                // The six blocks below are identical apart from the slot they read (plock1 to
                // plock6) and the PartsNum they record. A slot with an empty node name defines no
                // part.
                ActionControllerScript.PartsInfo info = new ActionControllerScript.PartsInfo();

                // The entry is added under its node name before its node is resolved, so lock-on
                // lookups by that name find it even if no node was found.
                m_partsInfo.Add(node_name, info);

                // The node is searched for deep in the hierarchy by name. If it is missing, HP,
                // break stats and drop data stay at their defaults, and updatePartsInfo later
                // skips this part.
                info.m_node = FindUtilityScript.GetComponentDeep<Transform>(transform, node_name);
                if (info.m_node != null)
                {
                    // Each part gets a share of the unit's max HP. For example, a rate of 0.2 with
                    // m_maxHitPoint 5000 gives hpMax = hpNow = 1000, truncated to int.
                    info.m_hpMax = info.m_hpNow = (int)(m_csvbUnitParameterEx.m_plock1HpRate * m_maxHitPoint);
                    // The two spark thresholds are fractions of the part's own HP: with hpMax 1000
                    // and a rate of 0.5, m_SpkHalfPlayhpRate is 500.
                    info.m_SpkHalfPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock1SpkHalfHpRate);
                    info.m_SpkQuarterPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock1SpkQuarterHpRate);
                    info.m_breakAfterEffect = m_csvbUnitParameterEx.m_plock1BreakEffect;
                    info.m_breakAfterUpperATK = m_csvbUnitParameterEx.m_plock1BreakAfterATK;
                    info.m_breakAfterUpperDEF = m_csvbUnitParameterEx.m_plock1BreakAfterDEF;
                    info.m_breakAfterUpperSPD = m_csvbUnitParameterEx.m_plock1BreakAfterSPD;
                    info.m_breakAfterDamage = m_csvbUnitParameterEx.m_plock1BreakAfterDamage;
                    info.m_dropItemEmergeID = m_csvbUnitParameterEx.m_plock1DropItemEmergeID;
                    info.m_dropItemLifeTime = m_csvbUnitParameterEx.m_plock1DropItemLifeTime;
                }
                // tex_index picks a cell in a 4-wide grid of 64-pixel cells. Column = index % 4;
                // for index 5 that is column 1, so x = 64.
                info.m_texWriteX = (tex_index % 4) * 64;
                // Rows are counted from the top of a four-row grid, while texture pixel rows start
                // at the bottom. Index 5 is row 1, so y = (4 - 1 - 1) * 64 = 128, and index 0
                // gives y = 192.
                info.m_texWriteY = (4 - (tex_index / 4) - 1) * 64;
                info.m_breakTexId = break_tex_no;
                // The slot number is stored so updatePartsInfo knows which plock fields to read
                // again.
                info.m_partsNum = PartsInfo.PartsNum.Parts1;
                // エフェクト追加
                {
                    // Three looping spark effects are attached to the part's node, with the effect
                    // names and fields kept as written. Whether they show is decided elsewhere.
                    info.m_effect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageSparkLoop",
                        node_name,
                        1.0f
                    );
                    info.m_QuarterEffect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageHalfSparkLoop",
                        node_name,
                        1.0f
                    );
                    info.m_HalfEffect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageQuarterSparkLoop",
                        node_name,
                        1.0f
                    );
                }
                // Counts only slots with a node name, including those whose node was not found.
                ++parts_num;
            }
        }

        //プロック2
        {
            // Slot 2: same steps as slot 1, reading the plock2 fields.
            string node_name = m_csvbUnitParameterEx.m_plock2NodeName;
            int tex_index = m_csvbUnitParameterEx.m_plock2TexIndex;
            int break_tex_no = m_csvbUnitParameterEx.m_plock2BreakTexNo;
            if (string.IsNullOrEmpty(node_name) == false)
            {
                ActionControllerScript.PartsInfo info = new ActionControllerScript.PartsInfo();

                m_partsInfo.Add(node_name, info);

                info.m_node = FindUtilityScript.GetComponentDeep<Transform>(transform, node_name);
                if (info.m_node != null)
                {
                    info.m_hpMax = info.m_hpNow = (int)(m_csvbUnitParameterEx.m_plock2HpRate * m_maxHitPoint);
                    info.m_SpkHalfPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock2SpkHalfHpRate);
                    info.m_SpkQuarterPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock2SpkQuarterHpRate);
                    info.m_breakAfterEffect = m_csvbUnitParameterEx.m_plock2BreakEffect;
                    info.m_breakAfterUpperATK = m_csvbUnitParameterEx.m_plock2BreakAfterATK;
                    info.m_breakAfterUpperDEF = m_csvbUnitParameterEx.m_plock2BreakAfterDEF;
                    info.m_breakAfterUpperSPD = m_csvbUnitParameterEx.m_plock2BreakAfterSPD;
                    info.m_breakAfterDamage = m_csvbUnitParameterEx.m_plock2BreakAfterDamage;
                    info.m_dropItemEmergeID = m_csvbUnitParameterEx.m_plock2DropItemEmergeID;
                    info.m_dropItemLifeTime = m_csvbUnitParameterEx.m_plock2DropItemLifeTime;
                }
                info.m_texWriteX = (tex_index % 4) * 64;
                info.m_texWriteY = (4 - (tex_index / 4) - 1) * 64;
                info.m_breakTexId = break_tex_no;
                info.m_partsNum = PartsInfo.PartsNum.Parts2;
                // エフェクト追加
                {
                    info.m_effect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageSparkLoop",
                        node_name,
                        1.0f
                    );
                    info.m_QuarterEffect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageHalfSparkLoop",
                        node_name,
                        1.0f
                    );
                    info.m_HalfEffect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageQuarterSparkLoop",
                        node_name,
                        1.0f
                    );
                }
                ++parts_num;
            }
        }

        //プロック3
        {
            // Slot 3: same steps as slot 1, reading the plock3 fields.
            string node_name = m_csvbUnitParameterEx.m_plock3NodeName;
            int tex_index = m_csvbUnitParameterEx.m_plock3TexIndex;
            int break_tex_no = m_csvbUnitParameterEx.m_plock3BreakTexNo;
            if (string.IsNullOrEmpty(node_name) == false)
            {
                ActionControllerScript.PartsInfo info = new ActionControllerScript.PartsInfo();

                m_partsInfo.Add(node_name, info);

                info.m_node = FindUtilityScript.GetComponentDeep<Transform>(transform, node_name);
                if (info.m_node != null)
                {
                    info.m_hpMax = info.m_hpNow = (int)(m_csvbUnitParameterEx.m_plock3HpRate * m_maxHitPoint);
                    info.m_SpkHalfPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock3SpkHalfHpRate);
                    info.m_SpkQuarterPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock3SpkQuarterHpRate);
                    info.m_breakAfterEffect = m_csvbUnitParameterEx.m_plock3BreakEffect;
                    info.m_breakAfterUpperATK = m_csvbUnitParameterEx.m_plock3BreakAfterATK;
                    info.m_breakAfterUpperDEF = m_csvbUnitParameterEx.m_plock3BreakAfterDEF;
                    info.m_breakAfterUpperSPD = m_csvbUnitParameterEx.m_plock3BreakAfterSPD;
                    info.m_breakAfterDamage = m_csvbUnitParameterEx.m_plock3BreakAfterDamage;
                    info.m_dropItemEmergeID = m_csvbUnitParameterEx.m_plock3DropItemEmergeID;
                    info.m_dropItemLifeTime = m_csvbUnitParameterEx.m_plock3DropItemLifeTime;
                }
                info.m_texWriteX = (tex_index % 4) * 64;
                info.m_texWriteY = (4 - (tex_index / 4) - 1) * 64;
                info.m_breakTexId = break_tex_no;
                info.m_partsNum = PartsInfo.PartsNum.Parts3;
                // エフェクト追加
                {
                    info.m_effect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageSparkLoop",
                        node_name,
                        1.0f
                    );
                    info.m_QuarterEffect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageHalfSparkLoop",
                        node_name,
                        1.0f
                    );
                    info.m_HalfEffect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageQuarterSparkLoop",
                        node_name,
                        1.0f
                    );
                }
                ++parts_num;
            }
        }

        //プロック4
        {
            // Slot 4: same steps as slot 1, reading the plock4 fields.
            string node_name = m_csvbUnitParameterEx.m_plock4NodeName;
            int tex_index = m_csvbUnitParameterEx.m_plock4TexIndex;
            int break_tex_no = m_csvbUnitParameterEx.m_plock4BreakTexNo;
            if (string.IsNullOrEmpty(node_name) == false)
            {
                ActionControllerScript.PartsInfo info = new ActionControllerScript.PartsInfo();

                m_partsInfo.Add(node_name, info);

                info.m_node = FindUtilityScript.GetComponentDeep<Transform>(transform, node_name);
                if (info.m_node != null)
                {
                    info.m_hpMax = info.m_hpNow = (int)(m_csvbUnitParameterEx.m_plock4HpRate * m_maxHitPoint);
                    info.m_SpkHalfPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock4SpkHalfHpRate);
                    info.m_SpkQuarterPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock4SpkQuarterHpRate);
                    info.m_breakAfterEffect = m_csvbUnitParameterEx.m_plock4BreakEffect;
                    info.m_breakAfterUpperATK = m_csvbUnitParameterEx.m_plock4BreakAfterATK;
                    info.m_breakAfterUpperDEF = m_csvbUnitParameterEx.m_plock4BreakAfterDEF;
                    info.m_breakAfterUpperSPD = m_csvbUnitParameterEx.m_plock4BreakAfterSPD;
                    info.m_breakAfterDamage = m_csvbUnitParameterEx.m_plock4BreakAfterDamage;
                    info.m_dropItemEmergeID = m_csvbUnitParameterEx.m_plock4DropItemEmergeID;
                    info.m_dropItemLifeTime = m_csvbUnitParameterEx.m_plock4DropItemLifeTime;
                }
                info.m_texWriteX = (tex_index % 4) * 64;
                info.m_texWriteY = (4 - (tex_index / 4) - 1) * 64;
                info.m_breakTexId = break_tex_no;
                info.m_partsNum = PartsInfo.PartsNum.Parts4;
                // エフェクト追加
                {
                    info.m_effect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageSparkLoop",
                        node_name,
                        1.0f
                    );
                    info.m_QuarterEffect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageHalfSparkLoop",
                        node_name,
                        1.0f
                    );
                    info.m_HalfEffect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageQuarterSparkLoop",
                        node_name,
                        1.0f
                    );
                }
                ++parts_num;
            }
        }

        //プロック5
        {
            // Slot 5: same steps as slot 1, reading the plock5 fields.
            string node_name = m_csvbUnitParameterEx.m_plock5NodeName;
            int tex_index = m_csvbUnitParameterEx.m_plock5TexIndex;
            int break_tex_no = m_csvbUnitParameterEx.m_plock5BreakTexNo;
            if (string.IsNullOrEmpty(node_name) == false)
            {
                ActionControllerScript.PartsInfo info = new ActionControllerScript.PartsInfo();

                m_partsInfo.Add(node_name, info);

                info.m_node = FindUtilityScript.GetComponentDeep<Transform>(transform, node_name);
                if (info.m_node != null)
                {
                    info.m_hpMax = info.m_hpNow = (int)(m_csvbUnitParameterEx.m_plock5HpRate * m_maxHitPoint);
                    info.m_SpkHalfPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock5SpkHalfHpRate);
                    info.m_SpkQuarterPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock5SpkQuarterHpRate);
                    info.m_breakAfterEffect = m_csvbUnitParameterEx.m_plock5BreakEffect;
                    info.m_breakAfterUpperATK = m_csvbUnitParameterEx.m_plock5BreakAfterATK;
                    info.m_breakAfterUpperDEF = m_csvbUnitParameterEx.m_plock5BreakAfterDEF;
                    info.m_breakAfterUpperSPD = m_csvbUnitParameterEx.m_plock5BreakAfterSPD;
                    info.m_breakAfterDamage = m_csvbUnitParameterEx.m_plock5BreakAfterDamage;
                    info.m_dropItemEmergeID = m_csvbUnitParameterEx.m_plock5DropItemEmergeID;
                    info.m_dropItemLifeTime = m_csvbUnitParameterEx.m_plock5DropItemLifeTime;
                }
                info.m_texWriteX = (tex_index % 4) * 64;
                info.m_texWriteY = (4 - (tex_index / 4) - 1) * 64;
                info.m_breakTexId = break_tex_no;
                info.m_partsNum = PartsInfo.PartsNum.Parts5;
                // エフェクト追加
                {
                    info.m_effect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageSparkLoop",
                        node_name,
                        1.0f
                    );
                    info.m_QuarterEffect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageHalfSparkLoop",
                        node_name,
                        1.0f
                    );
                    info.m_HalfEffect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageQuarterSparkLoop",
                        node_name,
                        1.0f
                    );
                }
                ++parts_num;
            }
        }

        //プロック6
        {
            // Slot 6: same steps as slot 1, reading the plock6 fields.
            string node_name = m_csvbUnitParameterEx.m_plock6NodeName;
            int tex_index = m_csvbUnitParameterEx.m_plock6TexIndex;
            int break_tex_no = m_csvbUnitParameterEx.m_plock6BreakTexNo;
            if (string.IsNullOrEmpty(node_name) == false)
            {
                ActionControllerScript.PartsInfo info = new ActionControllerScript.PartsInfo();

                m_partsInfo.Add(node_name, info);

                info.m_node = FindUtilityScript.GetComponentDeep<Transform>(transform, node_name);
                if (info.m_node != null)
                {
                    info.m_hpMax = info.m_hpNow = (int)(m_csvbUnitParameterEx.m_plock6HpRate * m_maxHitPoint);
                    info.m_SpkHalfPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock6SpkHalfHpRate);
                    info.m_SpkQuarterPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock6SpkQuarterHpRate);
                    info.m_breakAfterEffect = m_csvbUnitParameterEx.m_plock6BreakEffect;
                    info.m_breakAfterUpperATK = m_csvbUnitParameterEx.m_plock6BreakAfterATK;
                    info.m_breakAfterUpperDEF = m_csvbUnitParameterEx.m_plock6BreakAfterDEF;
                    info.m_breakAfterUpperSPD = m_csvbUnitParameterEx.m_plock6BreakAfterSPD;
                    info.m_breakAfterDamage = m_csvbUnitParameterEx.m_plock6BreakAfterDamage;
                    info.m_dropItemEmergeID = m_csvbUnitParameterEx.m_plock6DropItemEmergeID;
                    info.m_dropItemLifeTime = m_csvbUnitParameterEx.m_plock6DropItemLifeTime;
                }
                info.m_texWriteX = (tex_index % 4) * 64;
                info.m_texWriteY = (4 - (tex_index / 4) - 1) * 64;
                info.m_breakTexId = break_tex_no;
                info.m_partsNum = PartsInfo.PartsNum.Parts6;
                // エフェクト追加
                {
                    info.m_effect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageSparkLoop",
                        node_name,
                        1.0f
                    );
                    info.m_QuarterEffect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageHalfSparkLoop",
                        node_name,
                        1.0f
                    );
                    info.m_HalfEffect = EffectObject.Create
                    (
                        gameObject,
                        "effDamageQuarterSparkLoop",
                        node_name,
                        1.0f
                    );
                }
                ++parts_num;
            }
        }

        // With no parts defined, the special-mission part data is left as it was.
        if (parts_num > 0)
        {
            // The count is stored as a byte, which is enough for at most six parts.
            StorageData.m_specialMissionData.partDestoryCount = (byte)parts_num;
            // One id slot per part, each starting at 0.
            StorageData.m_specialMissionData.partDestoryIds = new int[parts_num];
            for (int i = 0; i < StorageData.m_specialMissionData.partDestoryIds.Length; ++i)
            {
                StorageData.m_specialMissionData.partDestoryIds[i] = 0;
            }
        }
    }

    // データを更新
    private void updatePartsInfo()
    {
        // Meant to run after m_maxHitPoint changes, so each part's HP share is worked out again
        // from the new value.
        if (isExBoss == false)
        {
            return;
        }
        // Parts whose node was not found are skipped, the same way SetupPartsInfo skipped filling
        // them.
        foreach (ActionControllerScript.PartsInfo info in m_partsInfo.Values)
        {
            if (info.m_node != null)
            {
                // Every part is refreshed from its own slot's rates and stats. Drop items are
                // not refreshed.
                switch (info.m_partsNum)
                {
                case PartsInfo.PartsNum.Parts1:
                    // hpNow is reset to the new hpMax along with it, so any damage already dealt
                    // to a part is undone by this refresh.
                    info.m_hpMax = info.m_hpNow = (int)(m_csvbUnitParameterEx.m_plock1HpRate * m_maxHitPoint);
                    info.m_SpkHalfPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock1SpkHalfHpRate);
                    info.m_SpkQuarterPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock1SpkQuarterHpRate);
                    info.m_breakAfterEffect = m_csvbUnitParameterEx.m_plock1BreakEffect;
                    info.m_breakAfterUpperATK = m_csvbUnitParameterEx.m_plock1BreakAfterATK;
                    info.m_breakAfterUpperDEF = m_csvbUnitParameterEx.m_plock1BreakAfterDEF;
                    info.m_breakAfterUpperSPD = m_csvbUnitParameterEx.m_plock1BreakAfterSPD;
                    info.m_breakAfterDamage = m_csvbUnitParameterEx.m_plock1BreakAfterDamage;
                    break;
                case PartsInfo.PartsNum.Parts2:
                    info.m_hpMax = info.m_hpNow = (int)(m_csvbUnitParameterEx.m_plock2HpRate * m_maxHitPoint);
                    info.m_SpkHalfPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock2SpkHalfHpRate);
                    info.m_SpkQuarterPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock2SpkQuarterHpRate);
                    info.m_breakAfterEffect = m_csvbUnitParameterEx.m_plock2BreakEffect;
                    info.m_breakAfterUpperATK = m_csvbUnitParameterEx.m_plock2BreakAfterATK;
                    info.m_breakAfterUpperDEF = m_csvbUnitParameterEx.m_plock2BreakAfterDEF;
                    info.m_breakAfterUpperSPD = m_csvbUnitParameterEx.m_plock2BreakAfterSPD;
                    info.m_breakAfterDamage = m_csvbUnitParameterEx.m_plock2BreakAfterDamage;
                    break;
                case PartsInfo.PartsNum.Parts3:
                    info.m_hpMax = info.m_hpNow = (int)(m_csvbUnitParameterEx.m_plock3HpRate * m_maxHitPoint);
                    info.m_SpkHalfPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock3SpkHalfHpRate);
                    info.m_SpkQuarterPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock3SpkQuarterHpRate);
                    info.m_breakAfterEffect = m_csvbUnitParameterEx.m_plock3BreakEffect;
                    info.m_breakAfterUpperATK = m_csvbUnitParameterEx.m_plock3BreakAfterATK;
                    info.m_breakAfterUpperDEF = m_csvbUnitParameterEx.m_plock3BreakAfterDEF;
                    info.m_breakAfterUpperSPD = m_csvbUnitParameterEx.m_plock3BreakAfterSPD;
                    info.m_breakAfterDamage = m_csvbUnitParameterEx.m_plock3BreakAfterDamage;
                    break;
                case PartsInfo.PartsNum.Parts4:
                    info.m_hpMax = info.m_hpNow = (int)(m_csvbUnitParameterEx.m_plock4HpRate * m_maxHitPoint);
                    info.m_SpkHalfPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock4SpkHalfHpRate);
                    info.m_SpkQuarterPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock4SpkQuarterHpRate);
                    info.m_breakAfterEffect = m_csvbUnitParameterEx.m_plock4BreakEffect;
                    info.m_breakAfterUpperATK = m_csvbUnitParameterEx.m_plock4BreakAfterATK;
                    info.m_breakAfterUpperDEF = m_csvbUnitParameterEx.m_plock4BreakAfterDEF;
                    info.m_breakAfterUpperSPD = m_csvbUnitParameterEx.m_plock4BreakAfterSPD;
                    info.m_breakAfterDamage = m_csvbUnitParameterEx.m_plock4BreakAfterDamage;
                    break;
                case PartsInfo.PartsNum.Parts5:
                    info.m_hpMax = info.m_hpNow = (int)(m_csvbUnitParameterEx.m_plock5HpRate * m_maxHitPoint);
                    info.m_SpkHalfPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock5SpkHalfHpRate);
                    info.m_SpkQuarterPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock5SpkQuarterHpRate);
                    info.m_breakAfterEffect = m_csvbUnitParameterEx.m_plock5BreakEffect;
                    info.m_breakAfterUpperATK = m_csvbUnitParameterEx.m_plock5BreakAfterATK;
                    info.m_breakAfterUpperDEF = m_csvbUnitParameterEx.m_plock5BreakAfterDEF;
                    info.m_breakAfterUpperSPD = m_csvbUnitParameterEx.m_plock5BreakAfterSPD;
                    info.m_breakAfterDamage = m_csvbUnitParameterEx.m_plock5BreakAfterDamage;
                    break;
                case PartsInfo.PartsNum.Parts6:
                    info.m_hpMax = info.m_hpNow = (int)(m_csvbUnitParameterEx.m_plock6HpRate * m_maxHitPoint);
                    info.m_SpkHalfPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock6SpkHalfHpRate);
                    info.m_SpkQuarterPlayhpRate = (int)(info.m_hpMax * m_csvbUnitParameterEx.m_plock6SpkQuarterHpRate);
                    info.m_breakAfterEffect = m_csvbUnitParameterEx.m_plock6BreakEffect;
                    info.m_breakAfterUpperATK = m_csvbUnitParameterEx.m_plock6BreakAfterATK;
                    info.m_breakAfterUpperDEF = m_csvbUnitParameterEx.m_plock6BreakAfterDEF;
                    info.m_breakAfterUpperSPD = m_csvbUnitParameterEx.m_plock6BreakAfterSPD;
                    info.m_breakAfterDamage = m_csvbUnitParameterEx.m_plock6BreakAfterDamage;
                    break;
                }
            }
        }
    }

    // 部位破壊用テクスチャのセットアップ
    private void PartsInit()
    {
        // Does nothing for normal units, or for an extended unit whose slots had no node names.
        if (isExBoss == true && m_partsInfo.Count > 0)
        {
            // 元テクスチャーを複製して差し替える
            SkinnedMeshRenderer[] meshs = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
            // For each skinned mesh, only the first material with a main texture is copied. The
            // break after the copy leaves that mesh's other materials unchanged.
            foreach (SkinnedMeshRenderer mesh in meshs)
            {
                foreach (Material mat in mesh.materials)
                {
                    // The main texture is cast to Texture2D. A material with no main texture gives
                    // null and is skipped.
                    Texture2D tex = (Texture2D)mat.mainTexture;

                    if (tex == null)
                    {
                        continue;
                    }

                    // The copy is made so parts can be painted at runtime without changing the
                    // shared source texture. GetPixels needs the source to be readable.
                    m_texture = new Texture2D(tex.width, tex.height);
                    Color[] texDatas = tex.GetPixels(0, 0, tex.width, tex.height);
                    m_texture.SetPixels(0, 0, tex.width, tex.height, texDatas);
                    // Apply uploads the copied pixels to the GPU before the copy replaces the
                    // original on the material.
                    m_texture.Apply();

                    // m_texture is overwritten on every mesh, so after the loop it holds only the
                    // last mesh's copy, and PartsDamage paints into that one.
                    mat.mainTexture = m_texture;

                    break;
                }
            }

            // 破壊用テクスチャー読み込み
            m_breakTextures.Clear();
            // Both lists are filled with nulls, one slot per part, so they can be indexed directly
            // by m_breakTexId.
            m_breakTexturesPixels.Clear();
            for (int i = 0; i < m_partsInfo.Count; ++i)
            {
                m_breakTextures.Add(null);
                m_breakTexturesPixels.Add(null);
            }
            // Each part's m_breakTexId must be between 0 and the number of parts minus 1, or the
            // indexing below fails.
            foreach (PartsInfo info in m_partsInfo.Values)
            {
                int texId = info.m_breakTexId;
                // Parts sharing a break texture id load it only once. Without m_addBulletResources
                // nothing loads, and breaks then skip the repaint.
                if (m_breakTextures[texId] == null && m_addBulletResources != null)
                {
                    // The resource name is the prefab name plus "_" plus the id; for id 2 that is
                    // the prefab name followed by "_2".
                    string resName = m_csvbUnitParameter.m_prefabName + "_" + texId;
                    if (m_addBulletResources.IsExist(resName))
                    {
                        m_breakTextures[texId] = m_addBulletResources.Get<Texture2D>(resName);
                        // Pixels are cached once here so a break can paint without reading the
                        // texture again.
                        m_breakTexturesPixels[texId] = m_breakTextures[texId].GetPixels();
                    }
                }
            }
        }
    }

    // 部位破壊用テクスチャのリリース
    private void PartsRelease()
    {
        // Clearing the parts makes every PartsLockonInfo and GetPartsLockonInfo call return null
        // from now on.
        m_partsInfo.Clear();

        // Every entry is passed to Resources.UnloadAsset, including slots that stayed null.
        foreach (Texture2D tex in m_breakTextures)
        {
            Resources.UnloadAsset(tex);
        }
        m_breakTextures.Clear();
        m_breakTexturesPixels.Clear();

        // Only the reference is dropped; materials keep whatever texture they were given in
        // PartsInit.
        m_texture         = null;
    }

    //必要な時に必要な部位情報だけを返す(自機専用)
    public PartsInfo PartsLockonInfo()
    {
        // Uses the local player's lock-on part name. An empty dictionary, an empty name or an
        // unknown name returns null.
        if (m_partsInfo.Count <= 0)
        {
            return null;
        }
        string parts_name = PilotPlayer.PlayerController.m_partsLockName;
        if (string.IsNullOrEmpty(parts_name) == true)
        {
            return null;
        }
        if (m_partsInfo.ContainsKey(parts_name) == false)
        {
            return null;
        }

        // Destroyed parts are still returned here. Filtering out parts with no HP is done by
        // GetPartsLockonInfo.
        return m_partsInfo[parts_name];
    }

    //必要な時に必要な部位情報だけを返す(引数入り)
    public PartsInfo PartsLockonInfo(PilotPlayer pilot)
    {
        // Same lookup using the given pilot's lock name; a null pilot returns null.
        if (pilot == null)
        {
            return null;
        }

        if (m_partsInfo.Count <= 0)
        {
            return null;
        }
        string parts_name = pilot.m_partsLockName;
        if (string.IsNullOrEmpty(parts_name) == true)
        {
            return null;
        }
        if (m_partsInfo.ContainsKey(parts_name) == false)
        {
            return null;
        }

        return m_partsInfo[parts_name];
    }

    /// <summary>
    /// Same lookup by an explicit part name, which is the node name used as the dictionary key.
    /// </summary>
    public PartsInfo PartsLockonInfo(string parts_name)
    {
        if (m_partsInfo.Count <= 0)
        {
            return null;
        }
        if (string.IsNullOrEmpty(parts_name) == true)
        {
            return null;
        }
        if (m_partsInfo.ContainsKey(parts_name) == false)
        {
            return null;
        }

        return m_partsInfo[parts_name];
    }

    //共通処理もろもろ
    private PartsInfo PartsDamage(int damage, string pLockonName)
    {
        // Missing parts and parts already at 0 HP both come back null, so they take no damage.
        PartsInfo info = GetPartsLockonInfo(pLockonName);
        if (info == null)
        {
            return null;
        }

        // There is no floor before the check, so a big hit can push HP below zero. For example,
        // 120 HP taking 150 damage gives -30, which is then set to 0.
        info.m_hpNow -= damage;

        // A null return tells PartsBreak that nothing broke, so it skips the reaction and the item
        // drop.
        if(info.m_hpNow > 0)//破壊されなかった
        {
            return null;

        }
        //破壊された
        info.m_hpNow = 0;
        // Repainting only happens when PartsInit made a texture copy. Breaks still take effect
        // without it.
        if (m_texture != null)
        {
            //破壊時のテクスチャーに塗り替える
            Texture2D breakTex = m_breakTextures[info.m_breakTexId];
            Color[] breakTexColor = m_breakTexturesPixels[info.m_breakTexId];
            if (breakTex != null && breakTexColor != null)
            {
                int texWidth = breakTex.width;
                int texHeight = breakTex.height;
                // The break texture is written at the part's grid cell. With 64x64 break textures
                // and index 5, the block at (64, 128) is replaced.
                m_texture.SetPixels(info.m_texWriteX, info.m_texWriteY, texWidth, texHeight, breakTexColor);
                // Apply uploads the painted pixels, so the break appears on the mesh.
                m_texture.Apply();
            }
        }

        // Changes to stats after the break come from the part's m_breakAfter fields and are
        // applied before the feedback below.
        PartsBreakAfterSetStatus(info);

        // The explosion effect plays at the part's node position, so the part must have a resolved
        // node to get this far.
        m_effectZbang.PlayOneShot(info.m_node.position);

        // The sound effect and on-screen message play on every break, once per part, because later
        // hits find the part already at 0 HP.
        PlaySE(SeTrackId.Damage, "SE_EXP_L");

        {
            GenericMessage.Ref.MessageAnimeStart("ボスの部位を破壊！");
        }
        
        // Returning the part gives the caller its drop data.
        return info;
    }

    // 外部から使用する用
    private PartsInfo GetPartsLockonInfo(string pLockonName = "")
    {
        // Lookup for damage. An empty name falls back to the local player's lock-on, and a
        // non-empty name is used as the part key directly.
        if (m_partsInfo.Count <= 0)
        {
            return null;
        }

        PartsInfo info = null;
        if (string.IsNullOrEmpty(pLockonName) == true)
        {
            info = PartsLockonInfo();
        }
        else
        {
            info = PartsLockonInfo(pLockonName);
        }

        if (info == null)
        {
            return null;
        }

        //破壊された部位には当てない
        if (info.m_hpNow <= 0)
        {
            return null;
        }

        // Only parts with HP left are returned.
        return info;

    }

    /// <summary>
    /// Same as the string version, but resolves the part from the given pilot's lock name and has
    /// no fallback.
    /// </summary>
    private PartsInfo GetPartsLockonInfo(PilotPlayer pilot)
    {
        if (m_partsInfo.Count <= 0)
        {
            return null;
        }

        // A null pilot gives null from PartsLockonInfo, which returns here.
        PartsInfo info = PartsLockonInfo(pilot);
        if (info == null)
        {
            return null;
        }

        //破壊された部位には当てない
        if (info.m_hpNow <= 0)
        {
            return null;
        }

        return info;

    }

    //ダメージ
    public void PartsBreak(int damage, string pLockonName)
    {
        // All reaction and drop logic below runs only when this hit broke the part.
        PartsInfo info = PartsDamage(damage, pLockonName);
        if (info != null)
        {
            // A break always shows a flinch. A character that would show no reaction (NO_REACTION
            // or NO_REACTION_SP) is switched to WINCE, and stronger reactions already set are
            // kept.
            switch (m_damageAction)
            {
            case DAMAGE_ACTION.NO_REACTION:
            case DAMAGE_ACTION.NO_REACTION_SP:
                m_damageAction = DAMAGE_ACTION.WINCE;
                break;
            }

            //ボスのスタン禁止フラグが立ってなければスタンを解除
            if (IsBossHpFixed == false)
            {
                // A part break ends a stun unless IsBossHpFixed is set, in which case the stun
                // stays.
                m_isStun = false;
            }

            int emegerItemID = info.m_dropItemEmergeID;
            // The part's emerge id gives a random support item type. NONE means nothing drops, and
            // the position work below is skipped.
            DropItem.ITEM_TYPE item_type = DropItemManager.Ref.GetRandomSupportItemType(emegerItemID);
            //もしアイテムドロップが有効それ以前にアイテム番号が0だった場合何も出さない
            if (item_type != DropItem.ITEM_TYPE.NONE)
            {
                // Starts from the character's position and keeps its height; only a horizontal
                // offset is added.
                Vector3 emergePosition = base.transform.position;
                if (info.m_node != null)
                {
                  
                        //ドロップアイテムが出現する位置 
                        Vector3 characterpos = base.transform.position;
                        // Both points are flattened to y = 0, so the offset is purely horizontal.
                        Vector3 basepos = new Vector3(characterpos.x, 0, base.transform.position.z);//自機から測定したベクトル

                        Vector3 nodepos = info.m_node.position;
                        Vector3 temppos = new Vector3(nodepos.x, 0, info.m_node.position.z);//自機から部位破壊が起きた場所をベクトル化したもの


                        // The offset from the body to the broken part is doubled, so the item
                        // lands beyond the part. For example, the body at (10, 5, 10) and the node
                        // at (11, 8, 12) give an offset of (2, 0, 4) and a drop at (12, 5, 14).
                        Vector3 resultpos = (temppos - basepos) * 2;//部位破壊が起きた座標
                        emergePosition += resultpos;

                    
                }

                Vector3 hitpos = emergePosition;
                // The manager reports a position in hitpos. The return value is not used; only the
                // reported position matters here.
                DropItemManager.Ref.IsInBattleField(emergePosition, out hitpos);
                if (emergePosition != hitpos)
                {
                    // When the reported position differs, it replaces the computed one. The item
                    // then appears there with the part's own lifetime.
                    emergePosition = hitpos;
                }
                //アイテムドロップ出現
                DropItemManager.Ref.CreateDropItem(
                    item_type,
                    emergePosition,
                    info.m_dropItemLifeTime
                    );
            }
        }
    }
}
