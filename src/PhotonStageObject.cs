using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The attribute guarantees a PhotonView on this object, because every RPC and the serialize
/// callback below go through photonView.
/// </summary>
[RequireComponent(typeof(PhotonView))]

public class PhotonStageObject : Photon.MonoBehaviour
{
    /// <summary>
    /// This is the starting hit points. SetMaxHitPoint overwrites it and resets m_currentHitPoint
    /// to the same value.
    /// </summary>
    public int m_maxHitPoint = 10;
    /// <summary>
    /// When true, CreateObject tags the obstacle "Structure" rather than "TargetStructure", and
    /// ObstacleDamage ignores all damage.
    /// </summary>
    public bool m_invincible = false;
    /// <summary>
    /// Selects the "Hill Obstacle" layer instead of "Map". CreateObject also forces it to true when
    /// a plain obstacle's collider top is no higher than the stage's route check height.
    /// </summary>
    public bool m_jumpOver = false;
    public GameObject m_itemPrefab;
    /// <summary>
    /// NONE disables drops. On the owning client, SetInfo replaces this with genIdx cast to the
    /// enum whenever no enemies are generated.
    /// </summary>
    public DropItem.ITEM_TYPE m_itemType = DropItem.ITEM_TYPE.NONE;
    public GameObject m_targetStructurePrefab;
    /// <summary>
    /// Start overwrites this from a constant table, so the inspector value never reaches
    /// CreateDropItem.
    /// </summary>
    public float m_itemLifeTime = 10.0f;
    /// <summary>
    /// This is a percentage. An item drops when a roll from Random.Range(1, 100) is at or below it,
    /// so 100 always drops and values below 1 never do.
    /// </summary>
    public float m_itemRate = 100.0f;

    /// <summary>
    /// Kept in step across clients by OnPhotonSerializeView, and lowered by ObstacleDamage.
    /// </summary>
    int m_currentHitPoint;
    int m_questNo;
    GameObject m_mapchip;
    Transform m_rootTransform;
    GameObject m_obstacle;

    /// <summary>
    /// The placement fields are filled by SetInfo and resent unchanged by InfoSend, so late joiners
    /// build the same obstacle.
    /// </summary>
    string m_setObject;
    string m_rootName;
    Vector3 m_setPos;
    Vector3 m_setScale;
    Vector3 m_setRot;

    /// <summary>
    /// Values of 0 and above pick that row of csvbGeneratorInfo. -1 builds a generator from row 0
    /// with 0 HP, and anything lower builds no generator.
    /// </summary>
    int m_genIdx;
    /// <summary>
    /// Stays -1 until SetQuestSettingGenerater runs with a generator present. InfoSend and Update
    /// hold back ADD_NPCManager until then.
    /// </summary>
    int m_qgenIndex = -1;
    QuestSetting.Generator m_qgen;
    /// <summary>
    /// Makes CreateObject run once, on the first game-state Update after SetInfo has set m_mapchip.
    /// </summary>
    bool m_isCreate = false;

    PhotonEnemyGenerator m_npcGenerator;
    QuestData m_questData;

    EffectObject m_effectZbang;
    /// <summary>
    /// These are the animators found under the obstacle. They are reparented and hidden at
    /// creation, and DestroyAnime shows one of them at random.
    /// </summary>
    Animator[] m_breakObstacle;
    /// <summary>
    /// Stays -1 until DestroyAnime picks an animator. Update then waits for that animation to
    /// finish before destroying the network object.
    /// </summary>
    int m_breakAnimeIndex = -1;
    bool m_isDestroy = false;
    /// <summary>
    /// Set when a remote copy is instantiated before the generator table exists, so Update can send
    /// the request later.
    /// </summary>
    bool m_reservedInfoSend = false;
    /// <summary>
    /// This is master-side state: players who asked for info before the quest generator index was
    /// known. Update answers them one per frame.
    /// </summary>
    bool m_reservedInfoSendMaster = false;
    List<PhotonPlayer> m_infoSendPlayerList = null;

    CriSeComponent m_se;

    void OnDestroy()
    {
        // Only the TargetIcon under the built obstacle is handled, so nothing happens if
        // CreateObject never built one.
        if( m_obstacle != null )
        {
            Transform target = m_obstacle.transform.Find("TargetIcon");
            if( target )
            {
                // 削除すると色々変になるので切り離して非表示にする
                target.parent = null;
                ((MeshRenderer)target.GetComponent<MeshRenderer>()).enabled = false;
            }
        }
    }

    public Vector3 SetPos
    {
        get { return m_setPos; }
    }

    /// <summary>
    /// Because current HP is reset as well, calling this after damage restores full health.
    /// </summary>
    public void SetMaxHitPoint(int max)
    {
        m_maxHitPoint = max;
        m_currentHitPoint = m_maxHitPoint;
    }

    public int CurrentHp
    {
        get
        {
            return m_currentHitPoint;
        }
    }

    /// <summary>
    /// The owner gets SetInfo from whoever spawned it. Remote copies instead ask the master client
    /// for the same data, or defer the request until the stage manager's generator table is loaded.
    /// </summary>
    void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        if( !photonView.isMine )
        {
            if( PhotonStageManager.Ref.csvbGeneratorInfo != null )
            {
                photonView.RPC("InfoSend", PhotonTargets.MasterClient, new object[] { PhotonNetwork.player });
            }
            else
            {
                m_reservedInfoSend = true;
            }
        }
    }

    /// <summary>
    /// This does nothing without a generator component, so plain obstacles keep m_qgenIndex at -1.
    /// </summary>
    public void SetQuestSettingGenerater( QuestSetting.Generator qgen, int qgenIndex )
    {
        if( m_npcGenerator != null )
        {
            m_qgen = qgen;
            m_qgenIndex = qgenIndex;
            m_npcGenerator.SetQuestSettingGenerater( qgen );
        }
    }

    /// <summary>
    /// Builds the visible obstacle from a temporary copy of the map chip. It looks for a descendant
    /// named m_setObject and falls back to a resource of that name. The match is instantiated under
    /// this object and the copy is destroyed afterwards. The break state and parenting are reset
    /// even when an obstacle already exists.
    /// </summary>
    void CreateObject()
    {
        m_breakAnimeIndex = -1;
        m_isDestroy = false;
        transform.parent = m_rootTransform;

        // An obstacle adopted by SetupNpcGeneratorInfo makes construction stop here.
        if( m_obstacle != null )
        {
            return;
        }

        GameObject mapchip = (GameObject)GameObject.Instantiate( m_mapchip ) as GameObject;
        Transform[] objectList = mapchip.GetComponentsInChildren<Transform>();

        GameObject setObj = null;
        for( int no = 0; no < objectList.Length; ++no )
        {
            // The first match wins, in the order GetComponentsInChildren returns, which includes
            // the copy's root.
            if( objectList[no].name == m_setObject )
            {
                setObj = objectList[no].gameObject;
                break;
            }
        }

        if( setObj == null )
        {
            setObj = Resources.Load<GameObject>( m_setObject );
        }

        if( setObj == null )
        {
            Debug.LogWarning( "ジェネレータ用Objectが見つかりませんでした[" + m_setObject + "]" );
        }
        else
        {
            m_obstacle = (GameObject)GameObject.Instantiate( setObj ) as GameObject;
            m_obstacle.transform.parent = transform;
            m_obstacle.transform.position = m_setPos;
            m_obstacle.transform.localScale = new Vector3( m_setScale.x, m_setScale.y, m_setScale.z );
            m_obstacle.transform.Rotate( m_setRot );

            if( m_invincible )
            {
                m_obstacle.tag = "Structure";
            }
            else
            {
                m_obstacle.tag = "TargetStructure";
            }
            // Any object whose name contains "Door" gets a Door component.
            if( m_setObject.IndexOf("Door") != -1 )
            {
                Door door = m_obstacle.AddComponent<Door>();
            }

            // Generator objects only get a spawn point and the effect. The collider, navmesh and
            // break setup below apply only to plain obstacles.
            if( m_npcGenerator )
            {
                m_npcGenerator.SetSpawnPoint( m_obstacle );
                m_effectZbang = EffectObject.Create( gameObject, "eff618" + (PhotonStageManager.Ref.IsSpace ? "_Space" : "") );
            }
            else
            {
                m_effectZbang = EffectObject.Create( gameObject, "eff618" + (PhotonStageManager.Ref.IsSpace ? "_Space" : "") );
                {
                    CapsuleCollider col = UtilityScript.GetAddComponent<CapsuleCollider>( m_obstacle );
                    // The capsule centre moves to y = 0 while the height grows by twice the old
                    // offset. For example, centre 1 and height 2 (spanning 0 to 2) becomes centre
                    // 0 and height 4 (spanning -2 to 2), so the top stays where it was.
                    float sa = col.center.y;
                    col.center = new Vector3( col.center.x, 0, col.center.z );
                    col.height += sa*2;

                    Bounds bounds = col.bounds;
                    if( bounds.max.y <= PhotonStageManager.Ref.m_autoRouteCheckHeight )
                    {
                        // With a vertical capsule centred at 0, the height grows equally both
                        // ways, hence the doubling; dividing by the scale converts the world value
                        // to local units. Example: check height 1.0, top 0.8 and scale 2 give (1.0
                        // + 0.5 - 0.8) * 2 / 2 = 0.7. That raises the top by 0.35 local, or 0.7
                        // world, to 1.5.
                        float addUpHeight = (PhotonStageManager.Ref.m_autoRouteCheckHeight + 0.5f - bounds.max.y) * 2 / m_obstacle.transform.lossyScale.y;
                        col.height += addUpHeight;

                        m_jumpOver = true;
                    }

                    NavMeshObstacle nmo = UtilityScript.GetAddComponent<NavMeshObstacle>( m_obstacle );
                    // Carving cuts the obstacle's shape out of the navmesh, so agents path around
                    // it.
                    nmo.carving = true;

                    m_breakObstacle = m_obstacle.GetComponentsInChildren<Animator>();
                    if( m_breakObstacle != null )
                    {
                        for( int i = 0; i < m_breakObstacle.Length; ++i )
                        {
                            // The animators are moved under this object so that hiding the
                            // obstacle on breakage does not hide them too.
                            m_breakObstacle[i].transform.parent = transform;
                            m_breakObstacle[i].gameObject.SetActive( false );
                        }
                    }
                }
            }

            if( m_jumpOver )
            {
                m_obstacle.layer = LayerMask.NameToLayer("Hill Obstacle");
            }
            else
            {
                m_obstacle.layer = LayerMask.NameToLayer("Map");
            }

            if( m_obstacle.tag == "TargetStructure" )
            {
                // The overlay prefab copies the obstacle's local transform and is told to follow
                // it.
                GameObject targetStructureObj = GameObject.Instantiate( m_targetStructurePrefab ) as GameObject;
                targetStructureObj.transform.parent = transform;
                targetStructureObj.transform.localPosition = m_obstacle.transform.localPosition;
                targetStructureObj.transform.localRotation = m_obstacle.transform.localRotation;
                targetStructureObj.transform.localScale = m_obstacle.transform.localScale;
                targetStructureObj.GetComponent<FlatHeightColliderScript>().Parent = m_obstacle.transform;
            }
        }
        GameObject.Destroy( mapchip );
    }

    /// <summary>
    /// Runs on the owner and on joiners answered by InfoSend. Only the owner sets HP and the
    /// generator. Other clients get HP from serialization and the generator from ADD_NPCManager.
    /// Setting m_mapchip lets Update call CreateObject.
    /// </summary>
    [PunRPC]
    public void SetInfo( string setobj, string root, Vector3 pos,Vector3 scale, Vector3 rot, int maxHP, bool invincible, bool jumpOver, bool generateEnemy, int questNo, int genIdx )
    {
        // グローバル
        m_invincible = invincible;
        m_jumpOver = jumpOver;
        // 共通変数
        m_setObject = setobj;
        m_rootName = root;
        m_setPos = pos;
        m_setScale = scale;
        m_setRot = rot;
        m_genIdx = genIdx;

        PhotonStageManager manager = PhotonStageManager.Ref;
        m_mapchip = manager.m_usedMapChip;
        m_questNo = questNo;

        // CreateObject later parents this object to the named child of the stage manager.
        m_rootTransform = manager.transform.FindChild( m_rootName ).transform;

        if( photonView.isMine )
        {
            SetMaxHitPoint( maxHP );
            if( generateEnemy )
            {
                SetupNpcGeneratorInfo(true);
            }
            else
            {
                // genIdx doubles as the drop item type when no enemies are generated.
                m_itemType = (DropItem.ITEM_TYPE)genIdx;
            }
        }
    }

    [PunRPC]
    public void InfoSend( PhotonPlayer player )
    {
        // generateEnemy is always sent as true, but the receiver only acts on it for a view it
        // owns.
        object[] arguments = new object[]
        {
            m_setObject,
            m_rootName,
            m_setPos,
            m_setScale,
            m_setRot,
            m_maxHitPoint,
            m_invincible,
            m_jumpOver,
            true,
            m_questNo,
            m_genIdx,
        };
        photonView.RPC("SetInfo", player, arguments);

        // If the quest generator is known, the generator data goes out immediately. Otherwise the
        // player is queued for Update.
        if( m_npcGenerator && m_qgenIndex != -1 )
        {
            arguments = new object[] { m_qgenIndex, m_npcGenerator.m_reactionRange };
            photonView.RPC("ADD_NPCManager", player, arguments );
        }
        else
        {
            m_reservedInfoSendMaster = true;

            if( m_infoSendPlayerList == null )
            {
                m_infoSendPlayerList = new List<PhotonPlayer>();
            }
            m_infoSendPlayerList.Add( player );
        }
    }

    [PunRPC]
    void ADD_NPCManager( int qgenIndex, float reactionRange )
    {
        // On the guest, the generator is built with the master's reaction range. The quest
        // generator is then fetched by index.
        if( SetupNpcGeneratorInfo(false,reactionRange) )
        {
            // マネージャーを経由してデータ引っ張ってくる
            m_qgen = QuestSetting.GetGenerator( qgenIndex );
            SetQuestSettingGenerater( m_qgen, qgenIndex );
        }
    }

    /// <summary>
    /// Returns whether a generator was added. hostFlag decides whether the row's reaction range is
    /// used and whether genIdx is stored on the generator.
    /// </summary>
    bool SetupNpcGeneratorInfo( bool hostFlag, float reactionRangeForGuest = 0 )
    {
        PhotonStageManager.Generator csvbInfo = null;

        // NPC発生装置要素を充填
        bool generateEnemy = false;
        // Example: genIdx 3 uses row 3 and its HP, -1 uses row 0 with 0 HP, and -2 adds nothing
        // and returns false.
        if( m_genIdx >= -1 )
        {
            generateEnemy = true;
            if( m_genIdx >= 0 )
            {
                csvbInfo = PhotonStageManager.Ref.csvbGeneratorInfo[ m_genIdx ];
                SetMaxHitPoint( csvbInfo.m_hp );
            }
            else
            {
                csvbInfo = PhotonStageManager.Ref.csvbGeneratorInfo[ 0 ];
                SetMaxHitPoint( 0 );
            }
        }

        if( generateEnemy )
        {
            m_npcGenerator = gameObject.AddComponent<PhotonEnemyGenerator>();
            m_npcGenerator.m_enemyCharacterRoot = GameObject.Find("EnemyCharacter");
            if( m_genIdx >= 0 )
            {
                m_npcGenerator.m_localCreateMax = csvbInfo.m_activeEnemyMax;
                m_npcGenerator.m_interval = csvbInfo.m_waitTime;

                m_npcGenerator.m_enemyNo1 = csvbInfo.m_enemy1;
                m_npcGenerator.m_enemyNo1AI = csvbInfo.m_enemy1AI;

                m_npcGenerator.m_enemyNo2 = csvbInfo.m_enemy2;
                m_npcGenerator.m_enemyNo2AI = csvbInfo.m_enemy2AI;
                m_npcGenerator.m_rareRate = csvbInfo.m_enemy2Rate;
                m_npcGenerator.m_rareMax = csvbInfo.m_enemy2Max;
                m_npcGenerator.m_rareTimer = csvbInfo.m_enemy2Timer;
                m_npcGenerator.m_isRareEnemy = csvbInfo.m_isRareEnemy;       // 希少側で取得か？

                if( hostFlag )
                {
                    m_npcGenerator.m_genIdx = m_genIdx;
                }

                if( PhotonStageManager.Ref.IsFixedOrSpace )
                {
                    m_npcGenerator.m_popLogic = PhotonEnemyGenerator.PopLogic.Range;

                    if( hostFlag )
                    {
                        m_npcGenerator.m_reactionRange = csvbInfo.m_reactionRange;
                    }
                    else
                    {
                        m_npcGenerator.m_reactionRange = reactionRangeForGuest;
                    }
                }
                else
                {
                    m_npcGenerator.m_popLogic = PhotonEnemyGenerator.PopLogic.RoomIn;
                }
            }
            else
            {
                // A -1 generator uses row 0's way-enemy fields with fixed values: interval 5, rare
                // rate 30, rare max -1.
                m_npcGenerator.m_localCreateMax = csvbInfo.m_wayEnemyCount;
                m_npcGenerator.m_interval = 5;

                m_npcGenerator.m_enemyNo1 = csvbInfo.m_enemy1;
                m_npcGenerator.m_enemyNo1AI = csvbInfo.m_enemy1AI;

                m_npcGenerator.m_enemyNo2 = csvbInfo.m_wayEnemy;
                m_npcGenerator.m_enemyNo2AI = csvbInfo.m_enemy1AI;        // こっちは弱いので楽に倒させてやる

                m_npcGenerator.m_rareRate = 30;
                m_npcGenerator.m_rareMax = -1;
                m_npcGenerator.m_rareTimer = 0;
                m_npcGenerator.m_isRareEnemy = csvbInfo.m_isRareEnemy;       // 希少側で取得か？

                m_npcGenerator.m_popLogic = PhotonEnemyGenerator.PopLogic.RoomOut;
            }
            // When called before CreateObject, the first child is adopted as the obstacle, so
            // CreateObject returns without building.
            if( m_obstacle == null && transform.childCount > 0 )
            {
                m_obstacle = transform.GetChild(0).gameObject;
            }
            // Spawning happens at the placement position with its height fixed at 2.
            m_npcGenerator.Setup( m_obstacle, new Vector3( m_setPos.x, 2.0f, m_setPos.z ), csvbInfo, m_genIdx );
        }

        return generateEnemy;
    }

    public void SetDamage( int damage )
    {
        if( photonView.isMine )
        {
            // Only the owning client forwards damage, and it goes to the master client, which
            // applies it in ObstacleDamage.
            photonView.RPC( "ObstacleDamage", PhotonTargets.MasterClient, new object[] { damage } );
        }
    }

    public void ForceCrash()
    {
        if( photonView.isMine )
        {
            photonView.RPC( "ObstacleCrash", PhotonTargets.MasterClient );
        }
    }

    [PunRPC]
    void ObstacleDamage( int damege )
    {
        // m_isDestroy makes the break, sound and drop happen at most once.
        if( !m_invincible && !m_isDestroy )
        {
            m_currentHitPoint -= damege;
            if( m_currentHitPoint <= 0 )
            {
                DestroyAnime();
                m_se.Play("SE_EXP_M");

                {
                    // ドロップアイテム生成
                    if( m_itemType != DropItem.ITEM_TYPE.NONE )
                    {
                        // Example with m_itemRate 40: a roll of 35.2 drops an item, and a roll of
                        // 40.1 does not.
                        if( Random.Range( 1.0f, 100.0f ) <= m_itemRate )
                        {
                            DropItemManager.Ref.CreateDropItem( m_itemType, m_setPos, m_itemLifeTime );
                        }
                    }
                }
            }
        }
    }

    [PunRPC]
    void ObstacleCrash()
    {
        // This ignores invincibility, and does nothing once HP is already 0.
        if( m_currentHitPoint > 0 )
        {
            m_currentHitPoint = 0;
            m_effectZbang.PlayOneShot( m_obstacle.transform.position );
            DestroyAnime();
        }
    }

    void Start()
    {
        m_itemLifeTime = CsvbManager.ActionConstData[228].m_valueF;

        // An existing CriSeComponent is reused, or a new one is added.
        m_se = UtilityScript.GetAddComponent<CriSeComponent>( gameObject );
        if( m_se != null )
        {
            m_se.SetCueSheet("SEAction");
        }
    }

    void Update()
    {
        // Update first flushes deferred requests and queued replies. Everything after the
        // room-state check, including the first CreateObject, runs only in the Game state.
        if( m_reservedInfoSend && PhotonStageManager.Ref.csvbGeneratorInfo != null )
        {
            m_reservedInfoSend = false;
            photonView.RPC("InfoSend", PhotonTargets.MasterClient, new object[] { PhotonNetwork.player } );
        }
        // NPCの自動生成に必要な情報が受信完了した
        if( m_reservedInfoSendMaster && m_npcGenerator && m_qgenIndex != -1 )
        {
            // Each frame answers one queued player, oldest first.
            photonView.RPC("ADD_NPCManager", m_infoSendPlayerList[0], new object[] { m_qgenIndex, m_npcGenerator.m_reactionRange } );
            m_infoSendPlayerList.RemoveAt( 0 );
            if( m_infoSendPlayerList.Count <= 0 )
            {
                m_reservedInfoSendMaster = false;
            }
        }

        var state = PhotonRoomManager.roomState;
        if( state != PhotonRoomManager.RoomState.Game )
        {
            return;
        }

        if( m_obstacle != null )
        {
            if( m_breakObstacle != null && m_breakAnimeIndex != -1 )
            {
                // A normalized time above 1.0 means one full play has finished, and then the
                // networked object is destroyed.
                if( UtilityScript.AnimatorGetNormalizeTime( m_breakObstacle[m_breakAnimeIndex], 0 ) > 1.0f )
                {
                    PhotonNetwork.Destroy( gameObject );
                }
            }
            else if( m_isDestroy )
            {
                // Without break animators, destruction waits until both the obstacle is hidden and
                // the effect has stopped.
                if( m_breakObstacle == null || m_breakObstacle.Length == 0 )
                {
                    if( !m_obstacle.activeSelf && !m_effectZbang.isActive )
                    {
                        PhotonNetwork.Destroy( gameObject );
                    }
                }
            }

            // The obstacle is hidden while the direction camera plays and shown again afterwards,
            // unless it was destroyed.
            if( PlayerCamera.IsPlayingDirectionCamera() )
            {
                if( !m_isDestroy && m_obstacle.activeSelf )
                {
                    m_obstacle.SetActive( false );
                }
            }
            else
            {
                if( !m_isDestroy && !m_obstacle.activeSelf )
                {
                    m_obstacle.SetActive( true );
                }
            }
        }

        if( !m_isCreate && m_mapchip != null )
        {
            CreateObject();
            m_isCreate = true;
        }
    }

    void OnPhotonSerializeView( PhotonStream stream, PhotonMessageInfo info )
    {
        // The read order must mirror the write order: HP first, then the remaining generation
        // count when a generator exists.
        if( stream.isWriting )
        {
            stream.SendNext( m_currentHitPoint );
            if( m_npcGenerator )
            {
                stream.SendNext( m_npcGenerator.m_restGeneration );
            }
        }
        else
        {
            m_currentHitPoint = (int)stream.ReceiveNext();
            if( m_npcGenerator )
            {
                m_npcGenerator.m_restGeneration = (int)stream.ReceiveNext();
            }
        }
    }

    /// <summary>
    /// Plays the effect, marks the object destroyed and hides the obstacle. It then shows one
    /// random break animator, whose progress Update watches.
    /// </summary>
    void DestroyAnime()
    {
        if( m_effectZbang != null )
        {
            m_effectZbang.PlayOneShot( m_obstacle.transform.position );
        }

        m_isDestroy = true;
        m_obstacle.SetActive( false );

        if( m_breakObstacle != null && m_breakObstacle.Length > 0 )
        {
            // The integer Random.Range excludes its maximum, so the index always falls within the
            // array.
            m_breakAnimeIndex = Random.Range( 0, m_breakObstacle.Length );
            m_breakObstacle[m_breakAnimeIndex].gameObject.SetActive( true );
        }
    }
}
