/*
 * Drives a unit's weapon aiming and saber combo animation on top of the ActionControllerScript on
 * the same GameObject. Each Update first connects to the controller, then CalcAimAngle turns the
 * shot or lock-on target into a smoothed yaw (m_shotDeg) and pitch (m_heightAim), then
 * MotionControl writes Animator parameters. For saber arms types it queues slash requests in a
 * small buffer and plays them as a timed combo; for other types it sets Fire and decides Hold from
 * the weapon layer. LateUpdate runs after animation and, for Programable aiming, rotates the
 * controller's root spine by the angles computed in Update.
 */
using UnityEngine;

public class ActionAiming : MonoBehaviour {
    public delegate void CallBack();

    /// <summary>
    /// Invoked at the end of MotionControl, except on the saber paths that return early (ghost
    /// cancel and slash start).
    /// </summary>
    private CallBack m_shotUpdateCB;

    /// <summary>
    /// Human feeds the angles to the Animator as AimYaw and AimPitch; Programable applies them to
    /// the spine in LateUpdate; None writes no angles in CalcAimAngle, and LateUpdate skips it.
    /// </summary>
    public enum AimingType
    {
        None = 0,
        Programable,
        Human
    };

    /// <summary>
    /// Cast to int and written to the Animator's ArmsType each frame. Saber, SaberDouble and
    /// SaberLeft take the slash combo path and skip aim calculation; every other value takes the
    /// gun path.
    /// </summary>
    public enum ArmsType
    {
        Gun = 0,
        Saber,
        Baz,
        HeadGun,
        LeftGun,
        SaberDouble,
        GunBoth,    //Gun * 2
        BazBoth,    //Baz * 2
        ShieldGun,  //Shield + Gun
        LeftGunBoth,  //LeftGun * 2
        LeftBaz,
        LeftBazBoth,
        LeftShieldGun, //LeftShield + Gun
        DualGun,
        DualBaz,
        BodyGun,
        DualShieldGun, //Shield * 2
        SaberLeft
    };

    public ArmsType m_armsType;     // 0 : Gun Only, 1 : Saber Only, 2 : Baz Only
    private ActionControllerScript m_ac;
    /// <summary>
    /// Target yaw and pitch, in degrees, that m_shotDeg and m_heightAim ease toward.
    /// </summary>
    private float m_markDeg;
    private float m_markDegPitch;

    /// <summary>
    /// Smoothed yaw and pitch, exposed as Yaw and Pitch. In Programable mode m_heightAim is instead
    /// taken straight from a LookRotation Euler x angle, so it lies in 0..360.
    /// </summary>
    private float m_shotDeg;
    private float m_heightAim;

    private Animator m_animator;
    /// <summary>
    /// Cleared at the start of every MotionControl call, so Hold describes only the latest frame.
    /// </summary>
    private bool m_isHold;
    /// <summary>
    /// Reset at the start of every CalcAimAngle call. It is set again when the yaw is within 10
    /// degrees of its mark or the target is closer than 2 units.
    /// </summary>
    private bool m_forceAim;    // アーミングを強制的にさせるフラグ

    /// <summary>
    /// Instance ID of the current target, or 0 when there is none. CalcAimAngle compares it with
    /// the previous frame's value.
    /// </summary>
    private int m_lockTargetId;
    /// <summary>
    /// Captured once, when the controller is first found. LateUpdate reuses its z Euler angle while
    /// the unit is running.
    /// </summary>
    private Quaternion m_defaultSpineRota;

    public AimingType m_type = AimingType.Programable;

    public float m_holdTime = 1.0f; // 銃を構えるまでの時間

    private float m_currentHoldTime;                            // 現在の銃を構える時間
    private ActionControllerScript.MOVE_STATE m_holdMoveState;  // 銃を構えるタイミング時に、ソードのハイポジション/ロングポジション何れかの判断に使う

    /// <summary>
    /// Remaining seconds of the current slash; a value above 0 means a slash is active. It is set
    /// to m_slashMotionTime when a slash starts, counts down, and is zeroed by the cancel methods.
    /// </summary>
    private float m_slashTimeCount;                             // ソード振り時の時間カウント
    /// <summary>
    /// Defaults are overwritten each time a slash starts. Their difference is the chaining
    /// threshold: with 0.5 and 0.225 a queued slash may start once the remaining time drops below
    /// 0.275, i.e. after 0.225 s have elapsed.
    /// </summary>
    private float m_slashMotionTime = 0.5f;
    private float m_slashCancelInputTime = 0.225f;

    /// <summary>
    /// True only in the frame the lock target's ID changed. It blocks Hold on the gun path.
    /// </summary>
    private bool m_changeLockTarget;                            // ロックターゲット変更フラグ

    // property
    public Xft.XWeaponTrail[] GetXWeaponTrail
    {
        get
        {
            // The search over children, including inactive ones, runs only once. The search flag
            // keeps later calls on the cached result even if it was empty, so trails added
            // afterwards are not found.
            if (m_XweaponTrail != null || m_isXweaponSerach) return m_XweaponTrail;
            m_XweaponTrail = gameObject.transform.GetComponentsInChildren<Xft.XWeaponTrail>(true);
            m_isXweaponSerach = true;
            return m_XweaponTrail;
        }
    }

    /// <summary>
    /// Assigning replaces any earlier callback rather than adding to it.
    /// </summary>
    public CallBack ShotUpdateCB { set { m_shotUpdateCB = value; } }

    // 射撃の角度
    public float Yaw { get { return m_shotDeg; } set { m_shotDeg = value; } }
    /// <summary>
    /// Both setters can be overwritten by the next CalcAimAngle whenever its branch writes the
    /// angle.
    /// </summary>
    public float Pitch { get { return m_heightAim; } set { m_heightAim = value; } }
    public bool Hold { get { return m_isHold; } }
    public float slashTimeCount { get { return m_slashTimeCount; } }

    public void ResetSlashAction()
    {
        // Acts only while a slash is running. Unlike SlashCancel, it leaves the weapon trails
        // active.
        if (m_slashTimeCount > 0)
        {
            m_slashTimeCount = 0;
            m_animator.SetInteger("SlashType", 0);
            m_ac.m_slashCount = 0;
            m_ac.m_slashHitCount = 0;
            SlashAttackTypeAHeadClear();
        }
    }

    public float slashMotionTime { get { return m_slashMotionTime; } }
    public float slashCancelInputTime { get { return m_slashCancelInputTime; } }

    // port from transform
    private Transform m_myTransform;

    //AimPosition
    private Vector3     m_aimPosition;
    public Vector3      aimPosition     { get { return m_aimPosition; } }

    public void ResetParameters()
    {
        // ResetSlashAction is called before the timer is zeroed because it only clears the
        // animator, the controller counts and the buffer while the timer is still above 0.
        m_shotDeg = m_markDeg = m_markDegPitch = m_heightAim = 0.0f;
        m_isHold = false;
        m_forceAim = false;
        m_lockTargetId = 0;
        m_predictionShootRate = 0f;
        ResetSlashAction();
        m_slashTimeCount = 0;

        // Puts animator layer 1 back into its idle state for the arms type. Sabers use SaberIdle;
        // every other type uses the state named "null".
        if (m_animator != null)
        switch (m_armsType)
        {
            case ArmsType.Saber:
            case ArmsType.SaberDouble:
            case ArmsType.SaberLeft:
                m_animator.Play("SaberIdle",1);
                break;
            default:
                m_animator.Play("null", 1);
                break;
        }

    }

    // ソード3連ヘッドキャンセル状況用定数
    public enum SlashAttackTypeAHead
    {
        None = -1,  
        SlashAttackTypeAHeadNum01,
        SlashAttackTypeAHeadNum02,  // 01 -> 02     接続可能なソードモーション
        SlashAttackTypeAHeadNum03,  // 02 -> 03     接続可能なソードモーション
        SlashAttackTypeAHeadNum04,
        SlashAttackTypeAHeadNum05,
        SlashAttackTypeAHeadNum06,
        SlashAttackTypeAHeadNum07,
        SlashAttackTypeAHeadNum08,
        SlashAttackTypeAHeadNum09,
        SlashAttackTypeAHeadNum10,
        SlashAttackTypeAHeadNumMax,
    }

    /// <summary>
    /// FIFO of requested slash types, filled from the front. A value of 0 or less marks a free
    /// slot. The enum members from Num01 to Num10 are its 10 indexes, and NumMax is its length.
    /// </summary>
    int[] m_requestSlashNo = new int[(int)SlashAttackTypeAHead.SlashAttackTypeAHeadNumMax];

    // ソード3連ヘッドキャンセル状況用バッファ初期化
    public void SlashAttackTypeAHeadClear()
    {
        for( int i = 0 ; i < (int)SlashAttackTypeAHead.SlashAttackTypeAHeadNumMax ; i++ ) 
        {
            m_requestSlashNo[i] = 0;
        }
    }

    // ソード3連ヘッドキャンセル状況用バッファ追加データ挿入 ※挿入側で要素の書き換えが発生
    private void SlashAttackTypeAHeadInsert( int insertIndex , int insertIndexVal , bool isWritable = true)
    {
        // A negative index is ignored. When writable, the slot is overwritten; otherwise later
        // entries shift one place right and the last is dropped. For example, [1,2,0,...] with (1,
        // 3, false) becomes [1,3,2,0,...].
        if( insertIndex < 0  )
       {
            return;
       }

        if (isWritable)
        {
            m_requestSlashNo[insertIndex] = insertIndexVal;
        }
        else
        {
            for (int i = (int)SlashAttackTypeAHead.SlashAttackTypeAHeadNumMax - 1; i > insertIndex; i--)
            {
                m_requestSlashNo[i] = m_requestSlashNo[i - 1];
            }
            m_requestSlashNo[insertIndex] = insertIndexVal;
        }
    }

    // ソード3連ヘッドキャンセル状況用バッファ追加データ配列後尾追加
    private void SlashAttackTypeAHeadPush(int insertIndexVal)
    {
        // When the last slot is occupied the request is dropped. Otherwise the value goes into the
        // first free slot, so [2,0,...] with push 3 becomes [2,3,0,...].
        if( m_requestSlashNo[(int)SlashAttackTypeAHead.SlashAttackTypeAHeadNumMax - 1] > 0 )
        {
            return;
        }
        for (int i = 0; i < (int)SlashAttackTypeAHead.SlashAttackTypeAHeadNumMax; i++)
        {
            if (m_requestSlashNo[i] <= 0 )
            {
                m_requestSlashNo[i] = insertIndexVal;
                break;
            }
        }
    }

    // ソード3連ヘッドキャンセル状況用バッファ先頭取り出し
    private int SlashAttackTypeAHeadPop()
    {
        // Returns 0 when the buffer is empty. Otherwise it returns the front value and shifts
        // entries left up to the first free slot, then zeroes the last occupied one. For example,
        // [1,2,3,0,...] returns 1 and becomes [2,3,0,...].
        int pop = 0;
        if( 0 < m_requestSlashNo[(int)SlashAttackTypeAHead.SlashAttackTypeAHeadNum01] )
        {
            pop = m_requestSlashNo[(int)SlashAttackTypeAHead.SlashAttackTypeAHeadNum01];
            int LastNum = 0;

            for (int i = (int)SlashAttackTypeAHead.SlashAttackTypeAHeadNum01; i < (int)SlashAttackTypeAHead.SlashAttackTypeAHeadNumMax - 1; i++ )
            {
                if (m_requestSlashNo[i+1] <= 0)
                {
                    LastNum = i;
                    break;
                }
                else
                {
                    m_requestSlashNo[i] = m_requestSlashNo[i + 1];
                }
            }

            m_requestSlashNo[LastNum] = 0;
        }

        return pop;
    }

    public void SlashCancel()
    {
        m_slashTimeCount = 0;
        m_animator.SetInteger("SlashType", 0);
        SlashAttackTypeAHeadClear();
        m_ac.m_slashCount = 0;
        m_ac.m_slashHitCount = 0;
        // The playing flag is cleared inside the loop, so it changes only when at least one trail
        // exists.
        if (GetXWeaponTrail != null)
        {
            foreach (var item in m_XweaponTrail)
            {
                m_isPlayXweapon = false;
                item.Deactivate();
            }

        }
    }

    /// <summary>
    /// ActionController参照。
    /// </summary>
    /// <returns>false: no action controller.</returns>
    private bool ActionControllerConect()
    {
        // Update stops when this returns false, so nothing in Update runs without the controller.
        // The default spine rotation is captured only on the first successful lookup.
        if( m_ac != null )
        {
            return true;
        }

        m_ac = GetComponent<ActionControllerScript>();
        if( m_ac == null )
        {
            return false;
        }

        if (m_ac.RootSpine != null)
        {
            m_defaultSpineRota = m_ac.RootSpine.localRotation;
        }

        return true;
    }

    void Start()
    {
        ActionControllerConect();
        m_animator = GetComponent<Animator>();
        // A missing Animator logs an error and returns before the transform is cached and
        // parameters are reset.
        if( m_animator == null )
        {
            Debug.LogError("ユニットモデルにAnimatorが見つかりませんでした["+gameObject.name+"]");
            return;
        }
        // An Animator without a controller is treated as absent, so later null checks skip
        // Animator calls.
        if( m_animator.runtimeAnimatorController == null )
            m_animator = null;

        m_myTransform = this.transform;

        ResetParameters();
    }
    /// <summary>
    /// Clamped to 0..1 by PredictionShooting, where 0 aims at the target's current position.
    /// ResetParameters zeroes it on Start.
    /// </summary>
    public float m_predictionShootRate;
    int m_SlashNoIndex;

    private Xft.XWeaponTrail[] m_XweaponTrail;
    private bool m_isXweaponSerach = false;
    private bool m_isPlayXweapon;

    void Update()
    {
        if ( !ActionControllerConect() )
        {
            return;
        }

        // Aim runs before motion so that MotionControl's Hold check sees this frame's m_forceAim
        // and m_changeLockTarget.
        CalcAimAngle();

        MotionControl();
    }

    private void MotionControl()
    {
        if (m_animator != null)
            m_animator.SetInteger("ArmsType", (int)m_armsType);
        m_isHold = false;
        switch (m_armsType)
        {
            case ArmsType.Saber:    // 行動コントローラ用アニメーション処理でDFの飛び道具に関するステートを発生させない事を前提にした仕様
            case ArmsType.SaberDouble:
            case ArmsType.SaberLeft:
                // A ghost unit whose trails are playing cancels its slash and skips the rest of
                // the frame, including the callback.
                if (m_ac.IsGhost && m_isPlayXweapon)
                {
                    SlashCancel();
                    return;
                }
                else
                {
                    m_isHold = true;

                    // The controller's request is moved into the buffer and cleared, so each
                    // request is queued once.
                    if(m_ac.RequestSlashType != 0)
                    {
                        SlashAttackTypeAHeadPush(m_ac.RequestSlashType);
                    }
                    m_ac.RequestSlashType = 0;

                    if ( m_ac.m_slashCount < m_ac.m_slashCountMax)
                    {
                        // Example: with motion 0.5 and cancel 0.225 the threshold is 0.275. A
                        // slash started at 0.5 reaches 0.2 after 0.3 s, so a queued request starts
                        // then.
                        float fRequestSlashEndIsTimer = m_slashMotionTime - m_slashCancelInputTime; // この経過値以降にソードモーションキャンセルが可能かどうか判断

                        if ( m_ac.m_slashCount == 0                 // 初段ソードモーション
                           || m_slashTimeCount < fRequestSlashEndIsTimer   // 接続予約判定
                           )
                        {
                            if (m_requestSlashNo[(int)SlashAttackTypeAHead.SlashAttackTypeAHeadNum01] != 0)
                            {

                                if (m_ac.m_slashCount == 0)
                                {
                                    // Normalized time 1.0 plays SaberIdle from its end, so the
                                    // first slash begins from a reset weapon pose.
                                    m_animator.Play("SaberIdle", 1, 1.0f);    // 初段の場合は武器モーションをリセットしておく
                                }

                                int slashpop = SlashAttackTypeAHeadPop();
                                m_animator.SetInteger("SlashType", slashpop);
                                m_animator.SetBool("Slash", true);
                                m_ac.CreatePhotonBullet();
                                // Slash types 1 to 3 load per-unit timings; any other value keeps
                                // the previous timings.
                                switch (slashpop)
                                {
                                    case 1:
                                        m_slashMotionTime = m_ac.UnitParameter.m_saber1Time;
                                        m_slashCancelInputTime = m_ac.UnitParameter.m_saber1InputCancelTime;
                                        break;
                                    case 2:
                                        m_slashMotionTime = m_ac.UnitParameter.m_saber2Time;
                                        m_slashCancelInputTime = m_ac.UnitParameter.m_saber2InputCancelTime;
                                        break;
                                    case 3:
                                        m_slashMotionTime = m_ac.UnitParameter.m_saber3Time;
                                        m_slashCancelInputTime = m_ac.UnitParameter.m_saber3InputCancelTime;
                                        break;
                                }
                                if (GetXWeaponTrail != null)
                                {
                                    foreach (var item in m_XweaponTrail)
                                    {
                                        m_isPlayXweapon = true;
                                        item.Activate();
                                    }
                                
                                }
                                // A non-positive timing falls back to the table. Slash type 3
                                // reads entry 110 here and entry 111 for the cancel time. When a
                                // motion speed correction is set, the time is divided by
                                // motionSpeed, so speed 2 turns 0.5 into 0.25.
                                if (m_slashMotionTime <= 0)
                                {
                                    // BALANCE_CSV 足回り編集
                                    m_slashMotionTime = CsvbManager.ActionConstData[ 106 + ( slashpop - 1 ) * 2 ].m_valueF;

                                    // ゲーム速度変更 & アニメスピードカット Motion Speed 毎、実調整
                                    if (m_ac.AllMotionSpeedAddRateCorrctVal != 0)
                                    {
                                        float inv = m_ac.motionSpeed;
                                        float ans = 1.0f / inv;
                                        m_slashMotionTime = m_slashMotionTime * ans;
                                    }
                                }
                                if (m_slashCancelInputTime <= 0)
                                {
                                    // BALANCE_CSV 足回り編集
                                    m_slashCancelInputTime = CsvbManager.ActionConstData[ 107 + ( slashpop - 1 ) * 2 ].m_valueF;

                                    // ゲーム速度変更 & アニメスピードカット Motion Speed 毎、実調整
                                    if (m_ac.AllMotionSpeedAddRateCorrctVal != 0)
                                    {
                                        float inv = m_ac.motionSpeed;
                                        float ans = 1.0f / inv;
                                        m_slashCancelInputTime = m_slashCancelInputTime * ans;
                                    }
                                }
                                // Clearing the buffer drops any other queued requests. The early
                                // return skips this frame's countdown and the callback.
                                ++m_ac.m_slashCount;
                                SlashAttackTypeAHeadClear();    // 予約使用したスロットで使用状況クリーンしてあげる
                                m_slashTimeCount = m_slashMotionTime;
                                m_ac.RequestSlashType = 0;
                                return;
                            }
                        }
                    }


                    if (m_slashTimeCount > 0.0f)
                    {
                        // ソー関係の動作であって、行動コントローラの動作に干渉してはいけない仕様になってしまっているアニメーション処理と
                        // 行動コントローラ用アニメーション処理のカップリングを外す為、処理ビン内のアニメ処理の記述に依らず
                        // 行動コントローラ側と同じ基準を定めて、ソードがハンドスピードタイプ（実体が活性状態で攻撃が可能な時間や条件
                        // が明示されているソード攻撃等） 
                        // の攻撃アニメーション時の武器取り出しアニメーション再生制御が外れるタイミングで
                        // 行動コントローラから独立して、稼動していた武器取り出し処理を制御する処理を外して監視に切り替える。
                        // BulletType ごとの場合わけを追加
                        switch ((UnitParameter.PhotonBulletType)m_ac.UnitParameter.m_bulletType)
                        {
                            case UnitParameter.PhotonBulletType.Non:
                            case UnitParameter.PhotonBulletType.ShootArmAndReturn:
                                break;
                            case UnitParameter.PhotonBulletType.Funnel:
                            case UnitParameter.PhotonBulletType.Strike:     // Period ProjectileType
                            default:
                                // Scaled by the global time scale, so slowing game time lengthens
                                // the slash.
                                m_slashTimeCount -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
                                break;
                        }

                        if(m_slashTimeCount <= 0.0f )
                        {
                            SlashCancel();
                        }

                        ActionControllerScript.MOVE_STATE ms = m_ac.CurrentMoveState;
                        bool IsSaberMove = m_ac.IsSaberMove;
                        bool IsGravity = m_ac.IsGravity;

                        // A step that is neither a saber move nor under gravity ends the slash at
                        // once.
                        if( !IsSaberMove && !IsGravity && ms == ActionControllerScript.MOVE_STATE.STEP)
                        {
                            SlashCancel();
                        }
                    }
                }
                break;
            default:
                if (m_animator != null)
                {
                    bool FireStateCheck = true;
                    // During DASH or STEP, Fire is left as it was if a shot target exists and
                    // forced false if not. In both cases Hold stays false.
                    switch (m_ac.CurrentMoveState)
                    {
                        case ActionControllerScript.MOVE_STATE.DASH:
                        case ActionControllerScript.MOVE_STATE.STEP:
                            if(m_ac.ShotTarget != null)
                            {
                                FireStateCheck = false;
                            }
                            else
                            {
                                FireStateCheck = false;
                                m_animator.SetBool("Fire", false);
                            }
                            break;
                    }
                    bool isFire = m_ac.IsFire;

                    if(FireStateCheck)
                    {
                        m_animator.SetBool("Fire", isFire);

                        // Hold needs the layer-1 checks to pass, the Aim state's normalized time
                        // to reach 1, an unchanged target, and either forced aim or no lock
                        // target. A locked target 15 degrees off the mark therefore gives no Hold.
                        if (UtilityScript.AnimatorCheckNextStateName(m_animator, null, 1))
                        {
                            if (UtilityScript.AnimatorCheckStateName(m_animator, "Aim", 1))
                            {
                                if (UtilityScript.AnimatorGetNormalizeTime(m_animator, 1) >= 1.0f)
                                {
                                    m_isHold = (!m_changeLockTarget) && (m_forceAim || (0 == m_lockTargetId));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without an Animator, Hold simply follows IsFire.
                    if ( m_ac.IsFire )
                        m_isHold = true;
                }

                switch( m_type )
                {
                case AimingType.Human:
                    {
                        // The divisors match the ±90 and ±45 clamps in CalcAimAngle, so the
                        // parameters fall in -1..1.
                        m_animator.SetFloat("AimYaw", Yaw / 90.0f);
                        m_animator.SetFloat("AimPitch", Pitch / 45.0f);
                    }
                    break;
                }
                break;
        }

        if (m_shotUpdateCB != null)
        {
            m_shotUpdateCB();
        }
    }

    void CalcAimAngle()
    {
        // Sabers return here, leaving every angle at its last value.
        switch (m_armsType)
        {
            case ArmsType.Saber:
            case ArmsType.SaberDouble:
            case ArmsType.SaberLeft:
                return;
        }

        // find target
        Transform target = m_ac.ShotTarget;
        // A PilotPlayer lock-on replaces the controller's shot target unless the lock-on is marked
        // out.
        PilotPlayer pilot = GetComponent<PilotPlayer>();
        if (pilot != null)
        {
            if (!pilot.IsOutLockonTarget)
                target = pilot.LockonTarget;
        }
        int saveID = m_lockTargetId;
        if (target != null)
            m_lockTargetId = target.gameObject.GetInstanceID();
        else
            m_lockTargetId = 0;

        m_forceAim = false;

        m_changeLockTarget = (m_lockTargetId != saveID);

        // With no target the aim point is one unit in front of the unit.
        m_aimPosition = (target != null) ? target.position : m_myTransform.position + m_myTransform.forward;

        // bullet ready
        if (m_ac.IsFire || target != null)
        {
            // Firing with no target returns here, so the angles hold their last values. Easing
            // back to neutral happens only when not firing and without a target.
            if (target == null)
                return;

            Vector3 aimPosition = PredictionShooting(target, m_predictionShootRate);
            m_aimPosition = aimPosition;
            float distance = Vector3.Distance(m_myTransform.position, target.position);
            // Within 2 units no angle is updated and aim is forced instead.
            bool isStop = (distance < 2.0f);
            if (isStop == false)
            {
                // Used as the Lerp factor. At 60 fps, deltaTime × 10 ≈ 0.17, so each frame closes
                // about a sixth of the gap.
                float speed = 10.0f;

                // aiming
                switch (m_type)
                {
                    case AimingType.Human:
                        {

                            // While the Animator's Dash flag is set, the yaw target is 0.
                            if (!m_animator.GetBool("Dash"))
                            {
                                m_markDeg = UtilityScript.PositionsToYaw(m_myTransform, aimPosition);
                                m_markDeg = Mathf.Clamp(m_markDeg, -90.0f, 90.0f);
                            }
                            else
                            {
                                m_markDeg = 0.0f;
                            }


                            m_shotDeg = Mathf.Lerp(m_shotDeg, m_markDeg, Time.deltaTime * speed);

                            if (Mathf.Abs(Mathf.DeltaAngle(m_shotDeg, m_markDeg)) <= 10)
                            {
                                m_forceAim = true;
                            }

                            // Both heights are raised by table entries at 6 + the unit size; a
                            // size of 2 reads entry 8.
                            Vector3 startPitch = m_myTransform.position;
                            Vector3 targetPosition = aimPosition;
                            ActionControllerScript acs = target.GetComponent<ActionControllerScript>();
                            if (acs != null)
                            {
                                int size = acs.UnitParameter.m_size;
                                int unit_size_to_height = 6 + size;
                                targetPosition.y += CsvbManager.ActionConstData[unit_size_to_height].m_valueF;
                            }
                            int my_size = m_ac.UnitParameter.m_size;
                            int my_size_to_height = 6 + my_size;
                            startPitch.y += CsvbManager.ActionConstData[my_size_to_height].m_valueF;

                            m_markDegPitch = UtilityScript.PositionsToPitch(startPitch, targetPosition);

                            m_markDegPitch = Mathf.Clamp(m_markDegPitch, -45.0f, 45.0f);

                            m_heightAim = Mathf.Lerp(m_heightAim, m_markDegPitch, Time.deltaTime * speed);
                        }
                        break;
                    case AimingType.Programable:
                        {
                            // aim calc
                            float xx = m_ac.RootRifle.position.x - aimPosition.x;
                            // Rifle-root-to-aim angle in the XZ plane, in degrees from Atan2(z,
                            // x).
                            float zz = m_ac.RootRifle.position.z - aimPosition.z;
                            float pos = Mathf.Atan2(zz, xx);
                            float temp1 = pos * Mathf.Rad2Deg;

                            float xx_2 = m_myTransform.position.x - aimPosition.x;
                            float zz_2 = m_myTransform.position.z - aimPosition.z;
                            float pos_2 = Mathf.Atan2(zz_2, xx_2);
                            float temp2 = pos_2 * Mathf.Rad2Deg;
                            // Combines the unit-to-aim direction with the unit's own yaw. Both
                            // parts are positive, so the result is in 0..360.
                            float myPosAng = ((360 - temp2 - 90) + (360 - m_myTransform.eulerAngles.y)) % 360;
                            if (myPosAng > 90 && myPosAng < 270)
                            {
                                // Between 90 and 270 an offset is added. For example, 120 adds
                                // -160 and then 10 more below, so the mark becomes temp1 - 160 +
                                // 90 + 10.
                                temp1 += (myPosAng < 180) ? myPosAng - 280 : myPosAng - 80;
                            }

                            m_markDeg = (temp1 + 90);

                            if (myPosAng > 90 && myPosAng < 180)
                            {
                                m_markDeg += 10;
                            }
                            else if (myPosAng > 180 && myPosAng < 270)
                            {
                                m_markDeg -= 10;
                            }

                            m_shotDeg = Mathf.Lerp(m_shotDeg, m_markDeg, Time.deltaTime * 10);

                            if (Mathf.Abs(Mathf.DeltaAngle(m_shotDeg, m_markDeg)) <= 10)
                            {
                                m_forceAim = true;
                            }

                            GameObject targetTest = target.gameObject;
                            if (targetTest != null)
                            {
                                if (isStop == false)
                                {
                                    // The CharacterController center, or else the BoxCollider
                                    // center with an extra -0.5 × center.y, is scaled by 0.1 and
                                    // added to the target position. A box center y of 4 gives
                                    // target y + 0.4 - 2.
                                    Vector3 centerCC = Vector3.zero;
                                    float heighAdj = 0;
                                    if (targetTest.GetComponent<CharacterController>())
                                    {
                                        centerCC = targetTest.GetComponent<CharacterController>().center;
                                    }
                                    else
                                    {
                                        BoxCollider collider = targetTest.GetComponent<BoxCollider>();
                                        centerCC = collider.center;
                                        heighAdj = collider.center.y * -0.5f;
                                    }
                                    centerCC *= 0.1f;
                                    centerCC += targetTest.transform.position;
                                    centerCC = new Vector3(centerCC.x, centerCC.y + heighAdj, centerCC.z);
                                    Vector3 Target = m_ac.RootRifle.position;
                                    Quaternion targetRotation = Quaternion.LookRotation(Target - centerCC);
                                    // The pitch is taken from the rotation looking from the target
                                    // center to the rifle root, with no smoothing.
                                    m_heightAim = targetRotation.eulerAngles.x;
                                }
                            }
                        }
                        break;
                }
            }
            else
            {
                m_forceAim = true;
            }
        }
        else
        {
            // The neutral pose: Human eases both angles to 0; Programable eases the yaw toward the
            // unit's forward direction minus ShotSpineDeg.
            switch (m_type)
            {
                case AimingType.Human:
                    {
                        m_markDeg = 0.0f;
                        m_shotDeg = Mathf.Lerp(m_shotDeg, m_markDeg, Time.deltaTime * 10.0f);

                        m_markDegPitch = 0;
                        m_heightAim = Mathf.Lerp(m_heightAim, m_markDegPitch, Time.deltaTime * 10.0f);
                    }
                    break;
                case AimingType.Programable:
                    {
                        Vector3 pp = m_myTransform.forward + m_myTransform.position;
                        float xx_ = m_myTransform.position.x - pp.x;
                        float zz_ = m_myTransform.position.z - pp.z;
                        float pos_ = Mathf.Atan2(zz_, xx_);
                        float temp_ = pos_ * Mathf.Rad2Deg;

                        m_markDeg = (temp_ + 90);
                        m_markDeg -= m_ac.ShotSpineDeg;

                        // LerpAngle takes the shortest way around, so a mark across the ±180 wrap
                        // does not swing the long way.
                        m_shotDeg = Mathf.LerpAngle(m_shotDeg, m_markDeg, Time.deltaTime * 10.0f);
                    }
                    break;
            }
            
        }

    }

    void LateUpdate() 
    {
        // Runs after animation, so these rotations are layered on the pose the Animator produced
        // this frame.
        if (m_type != AimingType.Programable)
            return;

        if (m_ac.IsFire && m_ac.RootSpine != null)
        {
            // While running, the spine's z angle is restored to the default captured at connect
            // time.
            if (m_ac.IsRun)
                m_ac.RootSpine.eulerAngles = new Vector3(m_ac.RootSpine.eulerAngles.x, m_ac.RootSpine.eulerAngles.y, m_defaultSpineRota.eulerAngles.z);

            // Multiplying on the right applies the yaw about the spine's local right axis, then
            // the pitch about its local forward axis.
            float markAngle = m_shotDeg + (m_myTransform.eulerAngles.y + m_ac.ShotSpineDeg);
            m_ac.RootSpine.rotation *= Quaternion.AngleAxis(markAngle, Vector3.right);
            m_ac.RootSpine.rotation *= Quaternion.AngleAxis(m_heightAim, Vector3.forward);
        }

        else if (m_ac.RootSpine != null)
        {
            if (m_ac.IsRun)
                m_ac.RootSpine.eulerAngles = new Vector3(m_ac.RootSpine.eulerAngles.x, m_ac.RootSpine.eulerAngles.y, m_defaultSpineRota.eulerAngles.z);

            // When not firing, only the controller's fixed spine angle and the current pitch are
            // applied.
            m_ac.RootSpine.rotation *= Quaternion.AngleAxis(m_ac.ShotSpineDeg, Vector3.right);
            m_ac.RootSpine.rotation *= Quaternion.AngleAxis(m_heightAim, Vector3.forward);
        }
    }

    private Vector3 PredictionShooting(Transform lockonTarget, float rate)
    {
        // With a rate of 0, or no CharacterController in the target, the target's current position
        // is returned.
        rate = Mathf.Clamp(rate, 0.0f, 1.0f);

        CharacterController cc = lockonTarget.GetComponentInChildren<CharacterController>();
        if (cc == null || rate <= 0.0f)
            return lockonTarget.position;

        // Only the horizontal velocity is scaled by the rate and used for leading.
        Vector3 moveDir = cc.velocity * rate;
        Vector3 aimPosition = lockonTarget.position;

        // 判定ブレ幅.
        float per                   = 0.05f; // この値を小さくすると判定精度は高まるが重くなります.
        // This budget is spent in steps of per, capping each search at about 40 steps, which moves
        // time by about 2 s.
        float xzDiff                = 2.0f;

        moveDir.y = 0;

        // A zero bullet speed would break the flight-time division, so leading is skipped.
        if (m_ac.bulletSpeed > 0.0f && moveDir.magnitude > 0.0f && Time.deltaTime > 0)
        {
            float distance              = Vector3.Distance(m_myTransform.position, lockonTarget.position);
            // The first guess is the flight time to the current position, so
            // newPosideBulletDistance equals the current distance.
            float time                  = distance / m_ac.bulletSpeed;

            float newPosideBulletDistance   = m_ac.bulletSpeed * time;
            float newPosidistance           = Vector3.Distance(m_myTransform.position, aimPosition + moveDir * time);

            if (newPosideBulletDistance < newPosidistance)
            {
                // Example: at distance 20, bullet speed 40 and a target moving straight away at
                // 10, time starts at 0.5. It grows to 0.7, where 28 ≥ 27, and the aim ends 7 units
                // ahead.
                while (m_ac.bulletSpeed * time < Vector3.Distance(m_myTransform.position, aimPosition + moveDir * time))
                {
                    if ((xzDiff -= per) < 0.0f)
                        break;

                    time += per;
                }
            }
            else if (newPosideBulletDistance > newPosidistance)
            {
                // The opposite case, for a target moving closer: time shrinks until the bullet no
                // longer overshoots the predicted point.
                while (m_ac.bulletSpeed * time > Vector3.Distance(m_myTransform.position, aimPosition + moveDir * time))
                {
                    if ((xzDiff -= per) < 0.0f)
                        break;
                    time -= per;
                }
            }

            aimPosition += moveDir * time;
        }

        return aimPosition;
    }
}
