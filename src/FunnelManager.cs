/*
 * Drives one special-skill funnel attack for an ActionControllerScript. Init reads an
 * SPSkillParameter into enums and settings, then pre-creates m_funnelNum hidden funnels, each
 * either a networked PhotonBullet or an EffectObject with a Funnel component added. StartFunnel
 * resets the counters and enters a Start, Update, End, None state machine that Update advances.
 * Start emits funnels one per shoot-out interval, Start and Update unlock attacks by timing mode,
 * Update waits for the summed attack quota and for bullets to end, and End waits for every funnel
 * to clear before setting the display root's after-skill scale. Every frame also tracks the game
 * time scale, a delayed camera switch, the actor's death and an enemy freeze during a special
 * pause.
 */
using UnityEngine;
using System.Collections.Generic;

public class FunnelManager : MonoBehaviour
{
    /// <summary>
    /// Takes the funnel's GameObject; CreateFunnel builds one of these to place a bullet funnel and
    /// send its setup RPC.
    /// </summary>
    public delegate void FireCallBack(GameObject bulletObj);

    public enum FunnelLayout
    {
        None,
        PlayerFlat,
        EnemyAround,
        Anim
    }

    public enum NodeAttach
    {
        None,
        Player,
        Target
    }

    public enum AttackTiming
    {
        None,
        Volley,
        Order,
    }

    public enum AttackPattern
    {
        None,
        Shot,
        Rush
    }

    public enum AttackRota
    {
        None,
        Target,
        Forward
    }

    public enum HitPattern
    {
        None,
        Explosion,
        Disappear
    }

    /// <summary>
    /// Pairs a funnel's visible model with the Funnel component added to that model's GameObject;
    /// the model is a PhotonBullet or an EffectObject depending on the constructor used.
    /// </summary>
    public class FunnelSet
    {
        public PhotonBullet m_photonBullet;
        public EffectObject m_effect;
        public Funnel m_funnel;

        public FunnelSet(PhotonBullet bullet, Funnel fun)
        {
            m_photonBullet = bullet;
            m_funnel = fun;
        }

        public FunnelSet(EffectObject effect, Funnel fun)
        {
            m_effect = effect;
            m_funnel = fun;
        }

        /// <summary>
        /// A live bullet goes through the Photon destroy helper; otherwise the effect's GameObject
        /// is reactivated and destroyed, then the EffectObject component itself. Nulling the
        /// references makes a second call skip the model part.
        /// </summary>
        public void DestroyFunnels()
        {
            if (m_photonBullet != null && m_photonBullet.gameObject != null)
            {
                UtilityScript.SafePhotonDestroy(m_photonBullet.gameObject);
                m_photonBullet = null;
            }
            else if (m_effect != null)
            {
                if (m_effect.ObjectTransform != null)
                {
                    m_effect.ObjectTransform.gameObject.SetActive(true);
                    Destroy(m_effect.ObjectTransform.gameObject);
                }
                Destroy(m_effect);
                m_effect = null;
            }
            if (m_funnel != null)
            {
                m_funnel.DestroyObj();
            }
        }
    }

    public enum Proccess
    {
        None,
        Start,
        Update,
        End,
    }

    public enum ModelType
    {
        None,
        Bullet,
        Effect
    }

    /// <summary>
    /// Current stage of the state machine advanced in Update; None means idle or finished.
    /// </summary>
    private Proccess m_proccess;
    private ActionControllerScript m_ac;
    private SPSkillParameter m_spSkillParam;

    private FunnelLayout m_funnelLayout;
    private NodeAttach m_nodeAttach;
    private AttackTiming m_attackTiming;
    private AttackPattern m_attackPattern;
    private AttackRota m_attackRota;
    private HitPattern m_hitPattern;

    private string m_funnelPrefabName;
    private int m_funnelNum;
    private float m_shootOutInterval;
    private int m_attackNum;
    private float m_attackInterval;
    private float m_animNodeMoveSpeed;
    private Transform m_dispRoot;

    private bool m_isDispRoot;
    private bool m_isReturn;
    private bool m_isZscaleAttack;
    private bool m_isZscaleAttackStay;

    /// <summary>
    /// Number of funnels emitted so far, and so also the index of the next funnel CreateFunnel
    /// tries, since FunnelSetting advances it.
    /// </summary>
    private int m_funnelCreateCnt;
    /// <summary>
    /// Game time toward the next emission; StartFunnel presets it to the full interval so the first
    /// funnel leaves on the first Start frame.
    /// </summary>
    private float m_shootOutIntervalCnt;
    /// <summary>
    /// Game time toward the next attack unlock, preset to the full interval so the first unlock
    /// comes as soon as the timing rules allow.
    /// </summary>
    private float m_attackIntervalCnt;
    /// <summary>
    /// Next funnel to unlock in Order timing; wraps to 0 after the last.
    /// </summary>
    private int m_attackFunnelIndex;
    /// <summary>
    /// Set by AttackEnd once the attack quota is met; blocks further unlocking.
    /// </summary>
    private bool m_isAllAttacked;

    private List<FunnelSet> m_funnelList = new List<FunnelSet>();

    private string m_shootoutNodeName;

    /// <summary>
    /// Game time since StartFunnel for the camera switch; it stops growing at 0.5, so the switch
    /// happens once per run.
    /// </summary>
    private float m_cameraChangeDelayCnt;

    /// <summary>
    /// True while the actor is an enemy and SpecialPause is paused; refreshed every frame by
    /// CheckUnit.
    /// </summary>
    private bool m_isFreezeFunnel;

    private FunnelAnimationNode m_animNode;
    private ModelType m_modelType;
    /// <summary>
    /// Caches a true result of IsAllFunnelOnStage until StartFunnel resets it.
    /// </summary>
    private bool m_isAllFunnelOnStage;

    /// <summary>
    /// Last seen time scale; animation speed is only reassigned when the global scale differs from
    /// it.
    /// </summary>
    private float m_currentGameSpeed;

    /// <summary>
    /// Non-null only while frozen; holds the restore action run when the freeze ends.
    /// </summary>
    private EventDelegate.Callback m_playerSpSkillEndCB;
    /// <summary>
    /// Animation time captured when the freeze began, restored by PlayerSpSkillEndCB.
    /// </summary>
    private float m_animNodeOnStayTime;

    public Proccess ManagerProccess { get { return m_proccess; } }
    public FunnelLayout Layout { get { return m_funnelLayout; } }
    public NodeAttach GetNodeAttach { get { return m_nodeAttach; } }
    public AttackTiming Timing { get { return m_attackTiming; } }
    public AttackPattern GetAttackPattern { get { return m_attackPattern; } }
    public AttackRota GetAttackRota { get { return m_attackRota; } }
    public HitPattern GetHitPattern { get { return m_hitPattern; } }
    public bool IsReturn { get { return m_isReturn; } }
    public bool IsZscaleAttack { get { return m_isZscaleAttack; } }
    public bool IsZscaleAttackStay { get { return m_isZscaleAttackStay; } }
    public int AttackNum { get { return m_attackNum; } }
    public int FunnelNum { get { return m_funnelNum; } }
    public ModelType GetModelType { get { return m_modelType; } }
    public Transform DispRoot { get { return m_dispRoot; } }
    public bool IsFreezeFunnel { get { return m_isFreezeFunnel; } }

    /// <summary>
    /// Must follow Init, which creates the funnels these counters index. Resets all per-run state
    /// so the manager can be started again; the state is set to Start last, so the next Update
    /// begins emitting.
    /// </summary>
    public void StartFunnel()
    {
        m_funnelCreateCnt = 0;
        m_shootOutIntervalCnt = m_shootOutInterval;
        m_attackIntervalCnt = m_attackInterval;
        m_attackFunnelIndex = 0;
        m_isAllFunnelOnStage = false;
        m_isAllAttacked = false;
        m_cameraChangeDelayCnt = 0f;
        m_isFreezeFunnel = false;

        m_playerSpSkillEndCB = null;

        if (m_animNode != null)
        {
            m_animNode.AttachAnimNode(m_nodeAttach, m_ac, m_animNodeMoveSpeed);
        }

        DispOnOffNode(true);

        m_proccess = Proccess.Start;
    }

    /// <summary>
    /// Sets the display root's scale. With m_isDispRoot set, the root is scale one while funnels
    /// run and zero afterwards; without it the two are swapped. Does nothing when no root was
    /// found.
    /// </summary>
    private void DispOnOffNode(bool is_start_funnel)
    {
        if (m_dispRoot == null)
        {
            return;
        }

        if (is_start_funnel == true)
        {
            if (m_isDispRoot == true)
            {
                m_dispRoot.localScale = Vector3.one;
            }
            else
            {
                m_dispRoot.localScale = Vector3.zero;
            }
        }
        else
        {
            if (m_isDispRoot == true)
            {
                m_dispRoot.localScale = Vector3.zero;
            }
            else
            {
                m_dispRoot.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Loads the skill settings and pre-creates the funnels; must run before StartFunnel. A null
    /// actor or parameter logs an error and returns with nothing set.
    /// </summary>
    public void Init(ActionControllerScript ac, SPSkillParameter param, int spSkillIndex)
    {
        if (ac == null)
        {
            Debug.LogError("Funnelmanager.Init()引数エラー  ac");
            return;
        }

        if (param == null)
        {
            Debug.LogError("Funnelmanager.Init()引数エラー  param");
            return;
        }

        m_ac = ac;
        m_spSkillParam = param;

        // The parameter's integer codes are cast straight into the enums, in their declared order.
        m_funnelLayout = (FunnelLayout)param.m_funnelLayout;
        m_nodeAttach = (NodeAttach)param.m_funnelAnimNodeAttach;
        m_attackTiming = (AttackTiming)param.m_attackTiming;
        m_attackPattern = (AttackPattern)param.m_attackPattern;
        m_attackRota = (AttackRota)param.m_funnelAttackRota;
        m_hitPattern = (HitPattern)param.m_hitPattern;

        m_funnelPrefabName = param.m_funnelPrefabName;
        m_funnelNum = param.m_funnelNum;
        m_shootOutInterval = param.m_shootOutInterval;
        m_attackNum = param.m_rapidTime;
        m_attackInterval = param.m_rapidInterval;
        m_animNodeMoveSpeed = param.m_funnelHomingSpeed;

        // Only a value of exactly 1 turns a flag on; 0, 2 or any other value leaves it off.
        m_isDispRoot = param.m_isDispRoot == 1 ? true : false;
        m_isReturn = param.m_isReturn == 1 ? true : false;
        m_isZscaleAttack = param.m_isFunnelZscaleAttack == 1 ? true : false;
        m_isZscaleAttackStay = param.m_isFunnelZscaleAttackStay == 1 ? true : false;

        m_shootoutNodeName = param.m_funnelShootoutNodeName;

        // May be null if the named child is not found; DispOnOffNode then does nothing and
        // GetFunnelShootoutPos falls back to the actor.
        m_dispRoot = FindUtilityScript.GetComponentDeep<Transform>(ac.transform, param.m_dispRootName);

        m_animNode = FunnelAnimationNode.GenerateAnimNode(param.m_funnelAnimNodeName);

        // A missing animation node is logged but does not stop setup; funnels are built without
        // animation nodes and the Anim layout steps are skipped.
        if (m_animNode == null)
        {
            Debug.LogError("FunnelAnimationNode.GenerateAnimNodeでNode取得に失敗しました");
        }
        else
        {
            m_animNode.Init();
        }

        // Runs last because it uses the prefab name, funnel count, layout and shoot-out node name
        // set above.
        GenerateFunnel(spSkillIndex);
    }

    /// <summary>
    /// Builds all funnels in advance from one prefab name. The "Bullet" prefix picks the networked
    /// bullet path and anything else the effect path; m_modelType records which, so later code
    /// reads the matching field of each FunnelSet.
    /// </summary>
    private void GenerateFunnel(int spSkillIndex)
    {
        for (int i = 0; i < m_funnelNum; i++)
        {
            if(m_funnelPrefabName.StartsWith("Bullet"))
            {
                PhotonBullet photonBullet = null;
                // A name registered in the actor's extra bullet resources is created through the
                // PhotonView-ID variant; other names use the skill-index variant.
                if ( m_ac.AddBulletResources != null && m_ac.AddBulletResources.IsExist(m_funnelPrefabName) )
                {
                    photonBullet = PhotonBullet.CreateWithPhotonViewID(m_funnelPrefabName, m_ac, -1, null);
                }
                else
                {
                    photonBullet = PhotonBullet.Create(m_funnelPrefabName, m_ac, -1, null, spSkillIndex);
                }

                photonBullet.gameObject.name = "Funnel";

                Funnel funnel = InitFunnel(photonBullet.gameObject, i, spSkillIndex);

                // コライダーが必要な場合
                switch (m_hitPattern)
                {
                    // With no hit behaviour, every collider under the bullet is removed so the
                    // funnel body cannot hit anything.
                    case HitPattern.None:
                        Collider[] colliders = photonBullet.GetComponentsInChildren<Collider> ();
                        foreach( Collider col in colliders)
                        {
                            Destroy( col );
                        }
                        break;
                    default:
                        break;
                }

                FunnelSet set = new FunnelSet(photonBullet, funnel);
                m_funnelList.Add(set);

                m_modelType = ModelType.Bullet;
            }
            else
            {
                EffectObject photonBullet = null;
                // Without an effect manager the loop stops, keeping only the funnels made so far.
                if (EffectManager.Ref == null)
                {
                    return;
                }
                photonBullet = EffectObject.Create(EffectManager.Ref.gameObject, m_funnelPrefabName, EffectManager.Ref.gameObject.name, 1f, 1f, -1, m_ac);

                photonBullet.ObjectTransform.name = "Funnel";

                Funnel funnel = InitFunnel(photonBullet.ObjectTransform.gameObject, i, spSkillIndex);

                FunnelSet set = new FunnelSet(photonBullet, funnel);
                m_funnelList.Add(set);

                // Effect funnels start inactive; CreateFunnel treats an inactive object as ready
                // to emit and activates it.
                photonBullet.ObjectTransform.gameObject.SetActive(false);

                m_modelType = ModelType.Effect;
            }
        }
    }

    /// <summary>
    /// Adds and initialises the Funnel on a model. Both nodes are numbered from 1: funnel 0 gets
    /// animation node 1 and the shoot-out child named the configured prefix plus "1", and funnel 2
    /// gets node 3 and prefix plus "3". An empty prefix leaves the shoot-out node null.
    /// </summary>
    private Funnel InitFunnel(GameObject attach_object, int no, int spSkillIndex)
    {
        Funnel funnel = attach_object.AddComponent<Funnel>();

        if (m_funnelLayout == FunnelLayout.Anim && m_animNode != null)
        {
            Transform animNode = m_animNode.GetAnimNode(no + 1);
            funnel.SetAnimNode(animNode);
        }

        string shootoutNodeStr = string.Empty;
        Transform shootoutNode = null;
        if (string.IsNullOrEmpty(m_shootoutNodeName) == false)
        {
            shootoutNodeStr = m_shootoutNodeName + (no + 1).ToString();
            shootoutNode = UtilityScript.FindChildDeep(m_ac.transform, shootoutNodeStr);
        }

        funnel.Init(this, m_ac, m_spSkillParam, no, shootoutNode, spSkillIndex);

        return funnel;
    }

    /// <summary>
    /// Emits the funnel at m_funnelCreateCnt only when its model is idle (bullet not enabled,
    /// effect not active). If it is still busy, nothing changes and StartTask tries again after
    /// another interval. Both paths place it at GetFunnelShootoutPos, facing this manager's
    /// forward.
    /// </summary>
    private void CreateFunnel()
    {
        if (m_modelType == ModelType.Bullet)
        {
            if (m_funnelList[m_funnelCreateCnt].m_photonBullet.GetEnabled() == false)
            {
                int index = m_funnelCreateCnt;
                FunnelSetting(index);

                Vector3 pos = GetFunnelShootoutPos(index);
                Quaternion rota = Quaternion.LookRotation(this.transform.forward);

                // Places the bullet locally, then sends PhotonBulletSet to all clients with the
                // actor's team, ID and the same pose.
                FireCallBack func = (bulletObj) =>
                {
                    bulletObj.transform.position = pos;
                    bulletObj.transform.rotation = rota;
                    bulletObj.GetComponent<PhotonView>().RPC("PhotonBulletSet",
                        PhotonTargets.All, m_ac.m_playerTeam, m_ac.m_playerID, true, 0, (Vector3)pos, (Quaternion)rota,
                        null, 0);
                };
                // The Funnel was added to the bullet's own GameObject, so this passes the bullet
                // object to the callback.
                func(m_funnelList[index].m_funnel.gameObject);
            }
        }
        else
        {
            if (m_funnelList[m_funnelCreateCnt].m_effect.ObjectTransform.gameObject.activeSelf == false)
            {
                int index = m_funnelCreateCnt;
                FunnelSetting(index);

                Vector3 pos = GetFunnelShootoutPos(index);
                Quaternion rota = Quaternion.LookRotation(this.transform.forward);

                // Activating it marks the funnel as out for IsAllFunnelClear and as busy for later
                // CreateFunnel checks.
                m_funnelList[index].m_effect.ObjectTransform.gameObject.SetActive(true);
                m_funnelList[index].m_effect.ObjectTransform.localPosition = pos;
                m_funnelList[index].m_effect.ObjectTransform.localRotation = rota;
            }
        }
    }

    /// <summary>
    /// Clears the funnel's data, aims it at the actor's current skill target and locks its attack
    /// until AttackControl unlocks it. Incrementing the create counter here is what moves StartTask
    /// forward.
    /// </summary>
    private void FunnelSetting(int no)
    {
        m_funnelList[no].m_funnel.DataClear();

        //  ファンネルのターゲットを指定
        m_funnelList[no].m_funnel.Target = m_ac.SPSkillTarget;

        //  攻撃タイミング設定
        m_funnelList[no].m_funnel.IsAttackLock = true;

        //  生成数カウンタを加算
        m_funnelCreateCnt++;
    }

    /// <summary>
    /// Chooses the start point in this order: the funnel's shoot-out node, then the display root,
    /// then the actor's middle. With a collider height of 2, the middle is 1 unit above the actor's
    /// position.
    /// </summary>
    private Vector3 GetFunnelShootoutPos(int no)
    {
        if (m_funnelList[no].m_funnel.ShootoutNode != null)
        {
            return m_funnelList[no].m_funnel.ShootoutNode.position;
        }

        if (m_dispRoot != null)
        {
            return m_dispRoot.position;
        }

        return m_ac.transform.position + Vector3.up * m_ac.CharacterColliderHeight / 2f;
    }

    /// <summary>
    /// Seeds the cached time scale so AdjustAnimationSpeed does not fire on the first frame.
    /// </summary>
    private void Start()
    {
        m_currentGameSpeed = GlobalGameTimeManager.Instance.TimeScale;
    }


    /// <summary>
    /// Start emits and may unlock attacks, Update keeps unlocking and checks for the end, and End
    /// waits for clearing. The three calls after the switch run in every state, None included.
    /// </summary>
    private void Update()
    {
        switch (m_proccess)
        {
            case Proccess.None:
                break;
            case Proccess.Start:
                StartTask();
                AttackControl();
                break;
            case Proccess.Update:
                AttackControl();
                AttackEnd();
                break;
            case Proccess.End:
                EndTask();
                break;
        }

        AdjustAnimationSpeed();
        CameraChange();
        CheckUnit();
    }

    /// <summary>
    /// Destroys every funnel model and the animation node along with the manager.
    /// </summary>
    private void OnDestroy()
    {
        if (m_funnelList != null)
        {
            for (int i = 0; i < m_funnelList.Count; i++)
            {
                if (m_funnelList[i] != null)
                {
                    m_funnelList[i].DestroyFunnels();
                }
            }
            m_funnelList.Clear();
        }

        if (m_animNode != null && m_animNode.gameObject != null)
        {
            Destroy(m_animNode.gameObject);
        }
    }

    /// <summary>
    /// Each frame either spends one interval on an emission or adds scaled frame time, so at most
    /// one funnel leaves per frame; subtracting rather than zeroing keeps any overshoot. With an
    /// interval of 0, an emission is tried every frame. Once the count reaches m_funnelNum, the
    /// state moves to Update.
    /// </summary>
    private void StartTask()
    {
        if (m_shootOutIntervalCnt >= m_shootOutInterval)
        {
            m_shootOutIntervalCnt -= m_shootOutInterval;
            if (m_funnelCreateCnt < m_funnelNum)
            {
                CreateFunnel();
            }
        }
        else
        {
            m_shootOutIntervalCnt += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
        }

        if (m_funnelCreateCnt >= m_funnelNum)
        {
            m_proccess = Proccess.Update;
        }
    }

    /// <summary>
    /// Once per run, 0.5 seconds of game time after StartFunnel, moves the player camera to the
    /// skill target. Outside multiplayer missions this only happens for the Target attach mode, and
    /// always only for the local owner's player character. If the target is null at that moment,
    /// the switch is skipped for the rest of the run.
    /// </summary>
    private void CameraChange()
    {
        bool isMulti = StorageData.isMultiMission();
        if (isMulti == false)
        {
            switch (m_nodeAttach)
            {
                case NodeAttach.None:
                case NodeAttach.Player:
                    return;
            }
        }
        if (m_ac.MyPhotonView.isMine == false || m_ac.IsPlayer == false)
        {
            return;
        }
        if (m_cameraChangeDelayCnt < 0.5f)
        {
            m_cameraChangeDelayCnt += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
            if (m_cameraChangeDelayCnt >= 0.5f && m_ac.SPSkillTarget != null)
            {
                PlayerCamera.SetPlayer(m_ac.SPSkillTarget.gameObject);
            }
        }
    }

    /// <summary>
    /// Unlocks funnel attacks according to the timing mode, then starts the layout animation once
    /// every funnel is on stage.
    /// </summary>
    private void AttackControl()
    {
        switch (m_attackTiming)
        {
            // Order unlocks one funnel per interval in list order, even during Start. The interval
            // is consumed before the on-stage check, so a funnel that has not arrived waits one
            // more full interval.
            case AttackTiming.Order:
                if (CountAttackInterval() == false)
                {
                    return;
                }
                if (m_isAllAttacked == true)
                {
                    return;
                }
                if (m_funnelList[m_attackFunnelIndex].m_funnel.IsOnStage == false)
                {
                    return;
                }
                SetFunnelAttackLock(false, m_attackFunnelIndex++);
                if (m_attackFunnelIndex >= m_funnelNum)
                {
                    m_attackFunnelIndex = 0;
                }
                break;

            // Volley waits until emission is finished and every funnel is on stage, then unlocks
            // them all at once each interval.
            case AttackTiming.Volley:
                if (m_proccess == Proccess.Start)
                {
                    return;
                }
                if (IsAllFunnelOnStage() == false)
                {
                    return;
                }
                if (CountAttackInterval() == false)
                {
                    return;
                }
                if (m_isAllAttacked == true)
                {
                    return;
                }
                SetFunnelAttackLock(false);
                break;
        }

        if (m_funnelLayout == FunnelLayout.Anim && m_animNode != null)
        {
            if (IsAllFunnelOnStage() == true && m_animNode.IsAnimPlay == false)
            {
                m_animNode.StartAnimation();
            }
        }
    }

    private void SetFunnelAttackLock(bool is_lock)
    {
        for (int i = 0; i < m_funnelNum; i++)
        {
            m_funnelList[i].m_funnel.IsAttackLock = is_lock;
        }
    }

    private void SetFunnelAttackLock(bool is_lock, int index)
    {
        m_funnelList[index].m_funnel.IsAttackLock = is_lock;
    }

    /// <summary>
    /// Returns true once per elapsed interval and subtracts it to keep the remainder; otherwise
    /// adds scaled frame time. An interval of 0 returns true on every call.
    /// </summary>
    private bool CountAttackInterval()
    {
        if (m_attackIntervalCnt >= m_attackInterval)
        {
            m_attackIntervalCnt -= m_attackInterval;
            return true;
        }
        else
        {
            m_attackIntervalCnt += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
            return false;
        }
    }

    /// <summary>
    /// Funnels whose component is disabled are ignored. A true result is cached until the next
    /// StartFunnel, so funnels leaving the stage later do not change it.
    /// </summary>
    private bool IsAllFunnelOnStage()
    {
        if (m_isAllFunnelOnStage == true)
        {
            return true;
        }

        for (int i = 0; i < m_funnelNum; i++)
        {
            if (m_funnelList[i].m_funnel.enabled == true
                && m_funnelList[i].m_funnel.IsOnStage == false )
            {
                return false;
            }
        }

        m_isAllFunnelOnStage = true;
        return true;
    }

    /// <summary>
    /// Relocks every funnel once the attack quota is met. Moves to End when the quota is met and
    /// all funnel bullets are off, or when every funnel model is already clear; the Anim layout
    /// also needs its animation to have ended. If the actor's skill stops playing, ForceEnd ends
    /// the run regardless.
    /// </summary>
    private void AttackEnd()
    {
        m_isAllAttacked = AttackCounter();
        if (m_isAllAttacked == true)
        {
            SetFunnelAttackLock(true);
        }
        switch (m_funnelLayout)
        {
            case FunnelLayout.Anim:
                if (m_animNode != null)
                {
                    if ((m_animNode.IsAnimEnd == true && m_isAllAttacked == true
                        && IsAllFunnelBulletEnabledFalse() == true) || IsAllFunnelClear() == true )
                    {
                        m_animNode.EndAnimation();
                        m_proccess = Proccess.End;
                    }
                }
                break;
            default:
                if ((m_isAllAttacked == true && IsAllFunnelBulletEnabledFalse() == true) || IsAllFunnelClear() == true )
                {
                    m_proccess = Proccess.End;
                }
                break;
        }

        if (m_ac.isSPSkillPlaying == false)
        {
            ForceEnd();
        }
    }

    /// <summary>
    /// The quota is attacks per funnel times funnel count, so 3 attacks and 4 funnels give 12; with
    /// z-scale attack it is just 3. Counts above the quota also count as done.
    /// </summary>
    private bool AttackCounter()
    {
        int resultAttackCnt = 0;
        for (int i = 0; i < m_funnelNum; i++)
        {
            resultAttackCnt += m_funnelList[i].m_funnel.AttackCount;
        }

        int totalAttackCnt = m_attackNum * m_funnelNum;
        if (m_isZscaleAttack == true)
        {
            totalAttackCnt = m_attackNum;
        }

        if (resultAttackCnt >= totalAttackCnt)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only when each funnel reports that all its bullets are off.
    /// </summary>
    private bool IsAllFunnelBulletEnabledFalse()
    {
        for (int i = 0; i < m_funnelNum; i++)
        {
            if (m_funnelList[i].m_funnel.IsAllBulletEnabledOff() == false)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Ends the animation and jumps to End whatever attacks remain; EndTask still waits for the
    /// funnels to clear.
    /// </summary>
    private void ForceEnd()
    {
        if (m_animNode != null)
        {
            m_animNode.EndAnimation();
        }
        m_proccess = Proccess.End;
    }

    /// <summary>
    /// Leaves End only after every funnel model is cleared, then applies the after-skill display
    /// root scale and returns to idle.
    /// </summary>
    private void EndTask()
    {
        if (IsAllFunnelClear() == true)
        {
            DispOnOffNode(false);
            m_proccess = Proccess.None;
        }
    }

    /// <summary>
    /// Checks the field matching m_modelType: an enabled bullet or an active effect object means
    /// that funnel is still out.
    /// </summary>
    private bool IsAllFunnelClear()
    {
        for (int i = 0; i < m_funnelNum; i++)
        {
            if (m_modelType == ModelType.Bullet)
            {
                if (m_funnelList[i].m_photonBullet.GetEnabled() == true)
                {
                    return false;
                }
            }
            else
            {
                if (m_funnelList[i].m_effect.ObjectTransform.gameObject.activeSelf == true)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Asks each Funnel to run its own end step.
    /// </summary>
    private void AllFunnelClear()
    {
        for (int i = 0; i < m_funnelNum; i++) 
        {
            m_funnelList[i].m_funnel.EndTask();
        }
    }

    /// <summary>
    /// Reapplies animation speed only when the global time scale changes, forcing 0 while frozen.
    /// Since the cache then holds 0, a non-zero scale differs again on the next frame, so 0 is
    /// reapplied every frame until the freeze ends and the real scale is written.
    /// </summary>
    private void AdjustAnimationSpeed()
    {
        if (m_currentGameSpeed != GlobalGameTimeManager.Instance.TimeScale)
        {
            m_currentGameSpeed = GlobalGameTimeManager.Instance.TimeScale;

            if (m_isFreezeFunnel == true)
            {
                m_currentGameSpeed = 0f;
            }

            if (m_animNode != null)
            {
                m_animNode.AnimationSpeed = m_currentGameSpeed;
            }
        }
    }

    /// <summary>
    /// Skipped when idle. When the actor has no hit points left, it ends every funnel and tries to
    /// finish; otherwise it tracks the freeze.
    /// </summary>
    private void CheckUnit()
    {
        if(m_proccess == Proccess.None)
        {
            return;
        }

        if (m_ac.CurrentHitPoint <= 0)
        {
            AllFunnelClear();
            EndTask();
            return;
        }

        // Freezing applies only to enemy actors, and only while SpecialPause is paused.
        m_isFreezeFunnel = m_ac.IsEnemy && SpecialPause.Ref.IsPause == true;

        if (m_isFreezeFunnel == true)
        {
            // On the first frozen frame, the current animation time is stored and the restore
            // callback armed; later frozen frames leave both alone.
            if (m_playerSpSkillEndCB == null)
            {
                m_playerSpSkillEndCB = PlayerSpSkillEndCB;

                if (m_animNode != null)
                {
                    m_animNodeOnStayTime = m_animNode.CurrentAnimationTime;
                }
            }
        }
        else
        {
            // On the first frame after the freeze, the callback restores the stored animation time
            // and is then disarmed.
            if (m_playerSpSkillEndCB != null)
            {
                m_playerSpSkillEndCB();
                m_playerSpSkillEndCB = null;
            }
        }
    }

    /// <summary>
    /// Rewinds the animation node to where it stood when the freeze began.
    /// </summary>
    private void PlayerSpSkillEndCB()
    {
        if (m_animNode != null)
        {
            m_animNode.CurrentAnimationTime = m_animNodeOnStayTime;
        }
    }
}
