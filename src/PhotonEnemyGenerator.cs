/*
 * Runs one networked enemy spawner. Setup or SetQuestSettingGenerater configure it, and Start or
 * SetQuestSettingGenerater register it with PhotonStageManager as a room, out-route or out-room
 * generator. On the master client, Update decides each frame under the chosen PopLogic whether any
 * active player triggers a spawn. CreateChara picks the normal or rare enemy, takes an instance
 * from NPCInstancePool, places and checks it, then sends CreateCharaMember so other clients repeat
 * the spawn with the master's choice and view ID. The remaining-spawn count and a sync flag travel
 * through OnPhotonSerializeView, and both master and other clients run the same crash checks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
//using QuestSetting;

public class PhotonEnemyGenerator : Photon.MonoBehaviour
{
    /// <summary>
    /// Selects the per-player trigger test in Update. Setup assigns None when it returns early, and
    /// no case in Update handles None, so such a generator never spawns from Update.
    /// </summary>
    public enum PopLogic
    {
        None,
        // 出入口コードで敵を出すか出さないか決定
        Range,

        // その部屋にプレイヤーがいる間だけ敵が出現進行
        RoomIn,

        // 外に出たら敵が生成

        RoomOut,
        // フィールドに出現する敵ジェネレータの場合
        // フィールドが有効になったら
        // プレイヤーの出入り口までの判定を無視して常に一定間隔で敵を生成
        Always
    };

    public PopLogic m_popLogic = PopLogic.Range;

    public GameObject m_enemyCharacterRoot;  //敵キャラクターのルート
    public float m_interval = 1f;            //生成間隔
    /// <summary>
    /// Compared with m_currentCharaNum, which holds the mission's active enemy count as refreshed
    /// on the previous qualifying frame.
    /// </summary>
    public int m_globalCreateMax = 10;       //全体の最大エネミー数
    /// <summary>
    /// Compared with the number of tracked NPCs in m_createNpc. NPCInstancePool.Allocate also reads
    /// it to decide how many instances to prepare per enemy name.
    /// </summary>
    public int m_localCreateMax = 3;         //ローカル最大エネミー数

    /// <summary>
    /// Filled by SetSpawnPoint. CreateChara walks through it round-robin using m_dropPointIndex.
    /// </summary>
    public List<Transform> m_spawnPoint;     //スポーンポイント
    // デフォルトの生成位置、ミッション内での位置移動がありうる
    public Vector3 m_spawnPointOrigin;
    /// <summary>
    /// On the owner this value is streamed out. Non-master clients overwrite it every Update with
    /// the last received m_getSyncro.
    /// </summary>
    public bool m_isSyncronizer = true;      //管理人かどうか
    private bool m_getSyncro = false;        //同期受け取りテンプ

    /// <summary>
    /// When true, Update pins m_restGeneration at 1 and CreateChara skips the decrement, so the
    /// quota never runs out.
    /// </summary>
    public bool m_infiniteMode = false;
    public int m_generationCount;
    public int m_restGeneration;

    public string m_enemyNo1;
    public string m_enemyNo1AI;
    public string m_enemyNo2;
    public string m_enemyNo2AI;
    /// <summary>
    /// A percentage: CreateChara compares it against a roll of 0 to 99.
    /// </summary>
    public float m_rareRate = 0f;
    /// <summary>
    /// 0 disables the rare enemy. A negative value leaves m_rareCount at 10000, and that count is
    /// never decremented.
    /// </summary>
    public int m_rareMax = 0;
    public int m_rareCount = 0;
    public int m_rareTimer = 0;

    public bool m_Target = false;
    public bool m_isRareEnemy = false;
    /// <summary>
    /// Read by NPCInstancePool.Allocate to fix the HP of a pooled instance.
    /// </summary>
    public int m_bossHpFixedValue = 0;

    /// <summary>
    /// Accumulates scaled time while spawning is allowed. Spawning fires once it passes m_interval
    /// + 0.25.
    /// </summary>
    private float m_intervaltime = 0;       //生成時計測用

    // 判定範囲
    public float m_reactionRange = 10f;

    private int m_currentCharaNum;          //現在のキャラクター数
    /// <summary>
    /// Within this class, entries are added only by the ADD_NPCList RPC and removed by
    /// RemoveNPCList. Its count drives both the local cap and the crash checks.
    /// </summary>
    private List<GameObject> m_createNpc;   //生成したプレイヤー（参照用）

    /// <summary>
    /// -1 makes the first CreateChara draw a random spawn point. After that the index advances and
    /// wraps.
    /// </summary>
    private int m_dropPointIndex = -1;

    private PilotPlayer[] m_players;
    private PhotonStageObject m_obstacle;

    /// <summary>
    /// Together with m_roomNo, this decides which of forRoom, forOutRoute or forOutRoom is true.
    /// </summary>
    private QuestSetting.Generator m_qgen = null;
    private int m_roomNo = -1;
    public int m_genIdx = -1;

    /// <summary>
    /// Update does nothing until this is set, either by InitializeGenerateCount or by the first
    /// received stream.
    /// </summary>
    private bool m_fastReceive = false;

    public enum State
    {
        Standby,    // イニシャライズのみ済んでいる状態
        Active,     // 機能が有効になった
        Crash       // 機能停止中
    }

    /// <summary>
    /// Start moves the state to Standby, CreateChara to Active, and Update to Crash once the quota
    /// or the obstacle is finished.
    /// </summary>
    private State m_state = State.Active;

    public bool IsStandby
    {
        get { return m_state == State.Standby; }
    }
    public bool IsActive
    {
        get { return m_state == State.Active; }
    }
    public bool IsCrash
    {
        get { return m_state == State.Crash; }
    }

    /// <summary>
    /// m_roomNo comes from the quest generator's route index, so a negative index places this
    /// generator outside any room.
    /// </summary>
    public void SetQuestSettingGenerater(QuestSetting.Generator qgen)
    {
        m_qgen = qgen;
        m_roomNo = m_qgen.m_routeIndex;

        // Only non-owners register here, because the owner registers itself in Start.
        if (photonView.isMine == false)
        {
            if (m_roomNo >= 0)
            {
                PhotonStageManager.Ref.GeneratorList(m_roomNo).Add(this);

            }
            else if (m_qgen != null)
            {
                PhotonStageManager.Ref.OutRouteGeneratorList.Add(this);
            }
            else
            {
                PhotonStageManager.Ref.OutRoomGenerator = this;
            }
        }
    }

    //=========================================================================
    /// <summary>
    /// 敵キャラクタ生成ジェネレータにパラメータを入れる
    /// </summary>
    /// <param name="generaterObject">生成位置として使うオブジェクト</param>
    /// <param name="genInfo">生成パラメータ</param>
    /// <param name="genIndex">生成位置の枠の番号</param>
    public void Setup(GameObject generaterObject, Vector3 spawnOrigenPoint, PhotonStageManager.Generator genInfo, int genIndex)
    {
        //----------------------------------------------------------
        if (genIndex < 0 && genInfo.m_wayEnemyCount <= 0)
        {
            // The early return skips spawn points, counts, the target flag and the rare count,
            // leaving m_fastReceive unset by this path.
            m_popLogic = PopLogic.None;
            return;
        }

        //----------------------------------------------------------
        SetSpawnPoint(generaterObject);

        // デフォルトの生成位置
        m_spawnPointOrigin = spawnOrigenPoint;

        //----------------------------------------------------------
        if (genInfo.m_enemyCount == -1 || m_popLogic == PopLogic.RoomOut)
        {
            // -1 は敵を倒し続ける限り無限に沸かせ続ける、ということ
            InitializeGenerateCount(genInfo.m_enemyCount);
            // RoomOut generators are infinite whatever m_enemyCount is. The count is still stored,
            // so -1 sits in m_restGeneration until Update pins it to 1.
            m_infiniteMode = true;
        }
        else
        {
            // それ以外は設定した総数を沸かせ終わればいいということ
            InitializeGenerateCount(genInfo.m_enemyCount);
            // Finite mode: CreateChara decrements m_restGeneration on each spawn, and Update
            // crashes the generator once it reaches 0 and no tracked NPC is left.
            m_infiniteMode = false;
        }
        switch (StorageData.GetMissionClearCondition())
        {
            case QuestData.MissionClearCondition.DestroyAll:
            case QuestData.MissionClearCondition.TimeClear:
            default:
                m_Target = false;
                break;

            // For the target-type clear conditions, only the generator with genIndex 4 marks its
            // spawns as targets.
            case QuestData.MissionClearCondition.DestroyTargetBase:
            case QuestData.MissionClearCondition.DestroyTarget:
            case QuestData.MissionClearCondition.DestroyTargetOrDamage:
                // 最終エリアのジェネレータのとき
                if (genIndex == 4)
                {
                    m_Target = true;
                }
                else
                {
                    m_Target = false;
                }
                break;
        }

        // m_rareCount is the rare spawns left. For example, m_rareMax 2 allows two rare spawns,
        // and then every roll falls back to the normal enemy.
        if (m_rareMax >= 0)
        {
            m_rareCount = m_rareMax;
        }
        else
        {
            m_rareCount = 10000;
        }
    }

    //========================================================================
    /// <summary>
    /// スポーンポイントを複数取得できる
    /// </summary>
    /// <param name="generaterObject">生成位置</param>
    public void SetSpawnPoint(GameObject generaterObject)
    {
        // A null object keeps the existing spawn points unchanged.
        if (generaterObject == null)
            return;

        if (m_spawnPoint == null)
        {
            m_spawnPoint = new List<Transform>();
        }
        else
        {
            m_spawnPoint.Clear();
        }

        // The result includes the root object's own transform, so the root is also used as a point
        // if its name contains "_gen_".
        Transform[] allChildren = generaterObject.GetComponentsInChildren<Transform>();

        foreach (var child in allChildren)
        {
            if (child.gameObject.name.IndexOf("_gen_") != -1)
            {
                m_spawnPoint.Add(child);
            }
        }
    }

    //========================================================================
    // Use this for initialization
    void Start()
    {
        // Must run before Update uses m_createNpc. Update calls Count and RemoveNPCList on it.
        m_createNpc = new List<GameObject>();
        m_obstacle = this.GetComponent<PhotonStageObject>();

        if (photonView.isMine)
        {
            m_fastReceive = true;

            // On non-fixed maps, the room is recomputed from the spawn origin. m_qgen is cleared
            // when a room is found, so the generator counts as a room generator.
            if (PhotonStageManager.Ref.IsFixedOrSpace == false)
            {
                RandomMapMaker.RoomInfo roomInfo = PhotonStageManager.Ref.GetRoomInfo(m_spawnPointOrigin);
                if (roomInfo != null)
                {
                    m_roomNo = roomInfo.m_no;
                    m_qgen = null;
                }
            }

            // Registration follows the same priority as forRoom, forOutRoute and forOutRoom: room
            // first, then out-route when m_qgen is set, otherwise the single out-room slot.
            if (m_roomNo >= 0)
            {
                PhotonStageManager.Ref.GeneratorList(m_roomNo).Add(this);

            }
            else if (m_qgen != null)
            {
                PhotonStageManager.Ref.OutRouteGeneratorList.Add(this);
            }
            else
            {
                PhotonStageManager.Ref.OutRoomGenerator = this;
            }
        }

        m_state = State.Standby;
    }

    /// <summary>
    /// Exactly one of these three properties is true at any time, checked in the order room index,
    /// then m_qgen.
    /// </summary>
    public bool forRoom
    {
        get { return m_roomNo >= 0; }
    }
    public bool forOutRoute
    {
        get
        {
            if (m_roomNo >= 0)
                return false;
            if (m_qgen == null)
                return false;
            return true;
        }
    }
    public bool forOutRoom
    {
        get
        {
            if (m_roomNo >= 0)
                return false;
            if (m_qgen != null)
                return false;
            return true;
        }
    }



    //========================================================================
    // Update is called once per frame
    void Update()
    {
        // Nothing happens, not even the crash checks, outside the Action mission state.
        if (MissionManager.Ref.missionState != MissionManager.MissionState.Action)
            return;

        PilotPlayer mainPlayer = PilotPlayer.PlayerController;

        if (mainPlayer != null)
        {
            if (m_popLogic == PopLogic.RoomOut)
            {
                // The RoomOut generator travels with the local player, so its obstacle position
                // follows the player.
                transform.position = mainPlayer.transform.position;
                transform.rotation = mainPlayer.transform.rotation;
            }
        }

        if (PhotonRoomManager.roomState == PhotonRoomManager.RoomState.Game && !IsCrash)
        {
            if (PhotonNetwork.isMasterClient)
            {
                // モンスターを出現し切ったということ
                if (m_fastReceive == false)
                {
                    return;
                }
                // Infinite generators crash only when they have a destructible obstacle (max HP
                // above 0) whose HP has reached 0.
                if (m_infiniteMode)
                {
                    m_restGeneration = 1;

                    if (m_obstacle.m_maxHitPoint > 0 && m_obstacle.CurrentHp <= 0)
                    {
                        m_state = State.Crash;
                    }
                }
                else
                {
                    // Without a destructible obstacle, only an exhausted quota with no tracked
                    // NPCs left crashes the generator. With one, finishing the quota also
                    // force-crashes the obstacle, and losing the obstacle zeroes the quota.
                    if (m_obstacle.m_maxHitPoint <= 0)
                    {
                        if (m_createNpc.Count <= 0 && m_restGeneration == 0)
                        {
                            m_state = State.Crash;
                        }
                    }
                    else
                    {
                        if (m_createNpc.Count <= 0 && m_restGeneration == 0)
                        {
                            m_state = State.Crash;
                            m_obstacle.ForceCrash();
                        }
                        else if (m_obstacle.CurrentHp <= 0)
                        {
                            m_restGeneration = 0;
                            m_state = State.Crash;
                        }
                    }
                }
                // Crashing on this frame stops spawning at once. Later frames are skipped by the
                // !IsCrash test.
                if (m_state == State.Crash)
                {
                    return;
                }

                BattleField battleField = PhotonStageManager.Ref.GetBattleField;
                bool isGenerate = false;

                // 最大生成数を超えている場合は、条件を満たしていても敵キャラクタの生成はしない。
                if (m_currentCharaNum < m_globalCreateMax && m_createNpc.Count < m_localCreateMax && m_restGeneration > 0)
                {
                    isGenerate = true;
                }

                // Only ACTIVE players count, and any one qualifying player is enough to allow a
                // spawn this frame.
                m_players = GlobalReferenceManager.GetPilotPlayerList.ToArray();
                bool bMonsterGenerate = false;
                if (m_obstacle != null)
                {
                    foreach (var player in m_players)
                    {
                        if (player.PlayerMode != PilotState.ACTIVE)
                        {
                            continue;
                        }
                        Vector3 playerPos = player.transform.position;

                        switch (m_popLogic)
                        {
                            case PopLogic.Range:
                                // 範囲内であれば、敵キャラクタを生成する
                                if (isGenerate)
                                {
                                    // With no battlefield shown, a room generator only reacts in
                                    // the mission's current progress room. Setting the timer to
                                    // 999999 makes the first qualifying frame spawn immediately.
                                    if (battleField == null || !battleField.isDisp)
                                    {
                                        if (forRoom)
                                        {
                                            m_intervaltime = 999999;
                                            if (MissionManager.Ref.NowStageProgressRoomNo != m_roomNo)
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Once the battlefield is shown, room generators in the
                                        // progress room spawn without the distance test. Other
                                        // room generators are skipped.
                                        if (forRoom)
                                        {
                                            if (MissionManager.Ref.NowStageProgressRoomNo == m_roomNo)
                                            {
                                                bMonsterGenerate = true;
                                            }
                                            continue;
                                        }
                                    }

                                    // Horizontal distance only. For example, with range 10 and a
                                    // player collider radius 1, the player must be within 9 units
                                    // of the obstacle.
                                    Vector3 vec = m_obstacle.SetPos - playerPos;
                                    vec.y = 0f;
                                    if (vec.magnitude <= m_reactionRange - player.m_actionController.CharacterColliderRadius)
                                    {
                                        bMonsterGenerate = true;
                                    }
                                }
                                break;

                            case PopLogic.RoomIn:
                                // 入り口にプレイヤーがいる間だけ敵が出現進行
                                if (isGenerate)
                                {
                                    // The first player found in the room switches the generator to
                                    // Always for good. A player outside it resets the timer.
                                    if (PhotonStageManager.Ref.CheckRoomInPlayers(m_roomNo, player.transform))
                                    {
                                        bMonsterGenerate = true;
                                        // 1回でも部屋に入ったら常時沸きになる
                                        m_popLogic = PopLogic.Always;
                                    }
                                    else
                                    {
                                        m_intervaltime = 0;
                                    }
                                }
                                break;

                            case PopLogic.RoomOut:
                                // 外に出たら敵を生成
                                if (PhotonStageManager.Ref.GetRoomInfo(player.transform.position) != null || (battleField != null && battleField.isDisp))
                                {
                                    // Any player inside a room, or a shown battlefield, clears the
                                    // flag set by earlier players in this loop, and the out-room
                                    // NPCs are ghosted and dropped.
                                    bMonsterGenerate = false;
                                    m_intervaltime = 0;

                                    if (m_createNpc != null)
                                    {
                                        // Iterates backwards because RemoveNPCList shrinks the
                                        // list during the loop.
                                        for (int i = m_createNpc.Count - 1; i >= 0; i--)
                                        {
                                            GameObject gobj = m_createNpc[i];
                                            if (gobj != null)
                                            {
                                                ActionControllerScript controller = gobj.GetComponentInChildren<ActionControllerScript>();
                                                if (controller != null)
                                                {
                                                    controller.ForceGhost();
                                                    RemoveNPCList(gobj);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (isGenerate)
                                    {
                                        bMonsterGenerate = true;
                                    }
                                }
                                break;
                            case PopLogic.Always:
                                if (isGenerate)
                                {
                                    bMonsterGenerate = true;
                                }
                                break;
                        }
                    }

                    // 全体の最大キャラ数に達してなければ最新の状態を取得しておく
                    m_currentCharaNum = MissionManager.Ref.GetActiveEnemyCount();

                    // For example, with m_interval 1 the spawn fires after more than 1.25 seconds
                    // of scaled game time.
                    if (bMonsterGenerate)
                    {
                        m_intervaltime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;              //時間加算

                        if (m_intervaltime > m_interval + 0.25f)
                        {
                            // 敵キャラクタの生成
                            if (CreateChara() != null)
                            {
                                if (m_popLogic == PopLogic.Range &&
                                    battleField != null && !battleField.isDisp)
                                {
                                    // The first successful Range spawn shows the battlefield. A
                                    // battleFieldNo of 1 maps to iventB01, 2 to the next timing,
                                    // and so on.
                                    battleField.DispOn(m_qgen);

                                    ChronicleManager.Timing timing = ChronicleManager.Timing.iventB01 + m_qgen.m_battleFieldNo - 1;
                                    MissionManager.Ref.ChronicleEffectStart(timing);

                                    HintMessage.Ref.ActionSceneHintStart(m_qgen.m_battleFieldNo);
                                }
                            }
                            // The timer resets even when CreateChara returns null, so a rejected
                            // spawn waits a full interval before trying again.
                            m_intervaltime = 0;                                                         //リセット
                        }
                    }
                }
            }
            else
            {
                // Non-master clients never spawn from Update. They only track the received state
                // and run the same crash checks.
                m_isSyncronizer = m_getSyncro;
                if (m_fastReceive == false)
                {
                    return;
                }
                if (m_infiniteMode)
                {
                    m_restGeneration = 1;

                    if (m_obstacle.m_maxHitPoint > 0 && m_obstacle.CurrentHp <= 0)
                    {
                        m_state = State.Crash;
                    }
                }
                else
                {
                    if (m_obstacle.m_maxHitPoint <= 0)
                    {
                        if (m_createNpc.Count <= 0 && m_restGeneration == 0)
                        {
                            m_state = State.Crash;
                        }
                    }
                    else
                    {
                        if (m_createNpc.Count <= 0 && m_restGeneration == 0)
                        {
                            m_state = State.Crash;
                            m_obstacle.ForceCrash();
                        }
                        else if (m_obstacle.CurrentHp <= 0)
                        {
                            m_restGeneration = 0;
                            m_state = State.Crash;
                        }
                    }
                }
            }
        }
    }
    //=========================================================================
    [PunRPC]
    private void CreateCharaMember(string sendName, string sendAI, int viewID, int dropPointIndex)
    {
        // A view ID that does not exist yet on this client makes it drop the spawn instead of
        // creating a mismatched instance.
        if (viewID != -1 && PhotonView.Find(viewID) == null)
        {
            return;
        }

        // 敵キャラクタの生成
        if (CreateChara(sendName, sendAI, viewID, dropPointIndex) != null)
        {
            if (m_popLogic == PopLogic.Range)
            {
                BattleField battleField = PhotonStageManager.Ref.GetBattleField;

                if (battleField != null && !battleField.isDisp)
                {
                    battleField.DispOn(m_qgen);

                    ChronicleManager.Timing timing = ChronicleManager.Timing.iventB01 + m_qgen.m_battleFieldNo - 1;
                    MissionManager.Ref.ChronicleEffectStart(timing);

                    HintMessage.Ref.ActionSceneHintStart(m_qgen.m_battleFieldNo);
                }
            }
        }
    }

    //=========================================================================
    /// <summary>
    /// キャラクタを生成する
    /// </summary>
    public PhotonEnemySet CreateChara(string sendName = "", string sendAI = "", int viewID = -1, int dropPointIndex = -1)
    {
        bool isRareSpawn = false;

        // レア敵の抽選
        int gacha = UnityEngine.Random.Range(0, 100);

        string nowMsmPrefabName = m_enemyNo1;
        string nowAIName = m_enemyNo1AI;
        bool nowBoss = m_Target;
        bool nowRareMonster = m_isRareEnemy;

        // The rare enemy needs both a name and an AI. When it is configured but not chosen,
        // nowBoss is cleared, so boss placement then only applies to the rare pick.
        if (String.IsNullOrEmpty(m_enemyNo2) == false && String.IsNullOrEmpty(m_enemyNo2AI) == false && m_rareMax != 0)
        {
            if (m_rareCount > 0 && gacha < m_rareRate)
            {
                // 乱数の方が低かった場合にレア敵が出現する
                nowMsmPrefabName = m_enemyNo2;
                nowAIName = m_enemyNo2AI;
                isRareSpawn = true;
            }
            else
            {
                // ジェネレータとしてレア敵はボスでない
                nowBoss = false;
            }
        }

        // Both tests check sendName, so when the master sends a name, the AI always comes from
        // sendAI.
        if (sendName != String.Empty)
        {
            nowMsmPrefabName = sendName;
        }
        if (sendName != String.Empty)
        {
            nowAIName = sendAI;
        }

        // Reuses a dead pooled instance with the same name, or creates one. A viewID other than -1
        // refers to the master's existing view.
        GameObject prefabData = NPCInstancePool.GetNpcSet(nowMsmPrefabName, nowAIName, viewID);
        PhotonEnemySet gameSet = prefabData.GetComponent<PhotonEnemySet>();
        gameSet.SetRootManager(photonView.viewID);
        // Uses the generator-level m_isRareEnemy flag, not whether the rare enemy was rolled this
        // time.
        gameSet.SetRareEnemy(nowRareMonster);            // 生成するのがレア敵か念のため参照

        if (PhotonNetwork.isMasterClient == false)
        {
            // Non-master clients use the spawn point index sent by the master.
            m_dropPointIndex = dropPointIndex;
        }

        // Only set when a random spawn point is drawn, so 0 is sent to other clients in every
        // other case.
        int index = 0;

        // The placement, safety checks and appear messages all run only for an already generated
        // set. The RPC, quota and PlayAppear run either way.
        if (gameSet.IsGenerated)
        {
            PilotEnemy enemyPlayer = gameSet.Respawn(m_Target, m_isRareEnemy);
            enemyPlayer.m_genIdx = m_genIdx;

            if (m_isRareEnemy)
            {
                enemyPlayer.m_RetreatTimer = m_rareTimer;
                if (enemyPlayer.m_RetreatTimer > 0)
                    Debug.Log("レア敵<" + m_enemyNo2 + ">に撤退タイマー " + m_rareTimer + "秒 が設定されました");
            }

            // An index out of range, such as the initial -1, draws a random spawn point.
            if (m_dropPointIndex < 0 || m_dropPointIndex >= m_spawnPoint.Count)
            {
                m_dropPointIndex = RMMTool.Dice(0, m_spawnPoint.Count - 1);
                index = m_dropPointIndex;
            }
            if (m_spawnPoint[m_dropPointIndex] != null)
            {
                // The spawn point's world position is written to localPosition.
                enemyPlayer.transform.localPosition = m_spawnPoint[m_dropPointIndex].position;
                enemyPlayer.transform.localRotation = m_spawnPoint[m_dropPointIndex].localRotation;

                if (MissionManager.Ref.PlayerObject != null)
                {
                    RandomMapMaker.RoomInfo roomInfo = PhotonStageManager.Ref.GetRoomInfo(m_roomNo);

                    if (roomInfo != null)
                    {
                        Vector3 center = PhotonStageManager.Ref.ChipToWorldPositoin(roomInfo.m_centerFloat.x, roomInfo.m_centerFloat.y);

                        Vector3 pos = enemyPlayer.transform.position - center;
                        pos.y = 0f;
                        // Clamps far spawns back inside the room. For example, with range 10 a
                        // point 12 units from the center moves to 8 units along the same
                        // direction.
                        if (pos.magnitude >= m_reactionRange)
                        {
                            pos.Normalize();
                            pos *= (m_reactionRange * 0.8f);
                            enemyPlayer.transform.position = center + pos;
                        }

                        // A boss is placed at the room center at its current height. Others face
                        // along the line from the center toward the player.
                        if (nowBoss)
                        {
                            float height = enemyPlayer.transform.position.y;
                            enemyPlayer.transform.position = new Vector3(center.x, height, center.z);
                        }
                        else
                        {
                            enemyPlayer.transform.rotation = Quaternion.LookRotation(MissionManager.Ref.PlayerObject.transform.position - center);
                        }
                    }

                    if (nowBoss)
                    {
                        enemyPlayer.transform.LookAt(MissionManager.Ref.PlayerObject.transform);
                    }
                }
            }

            // Advances round-robin. For example, with 3 points, index 2 wraps to 0.
            m_dropPointIndex++;
            if (m_dropPointIndex >= m_spawnPoint.Count)
            {
                m_dropPointIndex = 0;
            }

            // Casts a 0.5 radius sphere down from 150 above over 300 units. Ground more than 5
            // above, a Character hit, or no hit at all rejects the spawn.
            if (PhotonNetwork.isMasterClient && PhotonStageManager.Ref.IsGround)
            {
                #region Check Safe Spawn Position
                Vector3 testPos = enemyPlayer.transform.position;

                RaycastHit hit;
                Ray ray = new Ray(new Vector3(testPos.x, enemyPlayer.transform.position.y + 150.0f, enemyPlayer.transform.position.z), new Vector3(0, -1, 0));
                bool bHit = Physics.SphereCast(ray, 0.5f, out hit, 300.0f, LayerMask.GetMask("Map", "Hill Obstacle"));
                if (bHit)
                {
                    Vector3 colpos = hit.point;
                    float height = (colpos.y - enemyPlayer.transform.position.y);
                    Debug.Log("高さ＝" + height);
                    if (height > 5.0f)
                    {
                        gameSet.ForceGhost();
                        RemoveNPCList(gameSet.gameObject);
                        // Returning null skips the RPC, the quota decrement and PlayAppear, so a
                        // rejected spawn costs nothing from the quota.
                        return null;
                    }
                    else if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Character"))
                    {
                        gameSet.ForceGhost();
                        RemoveNPCList(gameSet.gameObject);
                        return null;
                    }
                    else if (height >= 0.0f)
                    {
                        // Ground from 0 to 5 above is snapped to 1 unit over the hit point. Ground
                        // below the enemy leaves its height unchanged.
                        enemyPlayer.transform.position = new Vector3(enemyPlayer.transform.position.x, hit.point.y + 1.0f, enemyPlayer.transform.position.z);
                    }
                }
                else
                {
                    gameSet.ForceGhost();
                    RemoveNPCList(gameSet.gameObject);
                    return null;
                }
                #endregion
            }

            if (PhotonNetwork.isMasterClient)
            {
                #region Check Other Enemy Position
                // Rejects the spawn if its horizontal distance to any visible enemy is at most the
                // sum of both collider radii.
                foreach (var ac in MissionManager.Ref.EnemysList)
                {
                    if (ac.IsGhost)
                    {
                        continue;
                    }
                    if (ac.gameObject.GetInstanceID() == enemyPlayer.gameObject.GetInstanceID())
                    {
                        continue;
                    }
                    Vector3 vec = ac.transform.position - enemyPlayer.transform.position;
                    vec.y = 0f;
                    if (vec.magnitude <= ac.CharacterColliderRadius + enemyPlayer.m_actionController.CharacterColliderRadius)
                    {
                        gameSet.ForceGhost();
                        RemoveNPCList(gameSet.gameObject);
                        return null;
                    }
                }
                #endregion
            }

            // Ex-bosses, bosses and the generator's rare enemies all get the appear-target
            // message.
            if (enemyPlayer.m_actionController.isExBoss)
            {
                MissionManager.Ref.MessageAppearTarget(enemyPlayer.m_actionController);
            }
            else
                if (enemyPlayer.m_actionController.isBoss)
                {
                    MissionManager.Ref.MessageAppearTarget(enemyPlayer.m_actionController);
                }
                else
                    if (nowRareMonster == true)
                    {
                        MissionManager.Ref.MessageAppearTarget(enemyPlayer.m_actionController);
                    }
        }

        if (PhotonNetwork.isMasterClient)
        {
            // Sends the master's enemy name, AI, view ID and index so other clients reuse the same
            // view in CreateCharaMember.
            photonView.RPC("CreateCharaMember", PhotonTargets.Others, nowMsmPrefabName, nowAIName, gameSet.photonView.viewID, index);
        }

        if (m_infiniteMode == false)
        {
            // 残り生成数
            m_restGeneration--;
        }

        // レア敵生成数
        if (isRareSpawn)
        {
            // Only a positive m_rareMax consumes rare count, which keeps the negative-max case
            // unlimited.
            if (m_rareMax > 0)
            {
                m_rareCount--;
            }
        }

        gameSet.PlayAppear();

        // Any successful spawn marks the generator Active, leaving Standby.
        m_state = State.Active;
        return gameSet;
    }

    // ルームを出た時の処理
    void OnLeftRoom()
    {

    }

    /// <summary>
    /// Also opens the Update gate, so a generator set up by Setup starts evaluating on the next
    /// frame.
    /// </summary>
    public void InitializeGenerateCount(int count)
    {
        m_generationCount = m_restGeneration = count;
        m_fastReceive = true;
    }

    public void RemoveNPCList(GameObject obj)
    {
        m_createNpc.Remove(obj);
    }

    /// <summary>
    /// Looks up the spawned NPC by view ID and tracks it without duplicates. An unknown ID is
    /// ignored.
    /// </summary>
    [PunRPC]
    private void ADD_NPCList(int viewID)
    {
        PhotonView photonView = PhotonView.Find(viewID);

        if (photonView && !m_createNpc.Contains(photonView.gameObject))
        {
            m_createNpc.Add(photonView.gameObject);
        }
    }
    //=========================================================================
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Reads must mirror the write order: first the sync flag, then the remaining count.
        if (stream.isWriting)
        {
            stream.SendNext(m_isSyncronizer);
            stream.SendNext(m_restGeneration);
        }
        else
        {
            m_getSyncro = (bool)stream.ReceiveNext();
            m_restGeneration = (int)stream.ReceiveNext();
            // The first received stream enables Update on clients that never ran
            // InitializeGenerateCount.
            m_fastReceive = true;
        }
    }
}
