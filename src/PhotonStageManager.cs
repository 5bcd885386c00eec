/*
 * Builds and runs a networked stage and answers position questions about it. Create loads the map
 * prefab from Resources or from an asset bundle. Create2 generates a room grid with
 * RandomMapMaker, and StageBulid turns every grid cell into tile meshes, hit meshes and networked
 * stage objects; only the view owner spawns the networked ones. Through the singleton Ref, other
 * code converts between chip-grid and world coordinates and looks up rooms: QuestSetting answers
 * for fixed or space maps and RandomMapMaker for random maps. Ref also keeps per-room enemy
 * generator lists for counting. Update scrolls the space background, warps players after a period
 * with no battle field, and places players and bakes meshes once the tiles exist, while Photon
 * RPCs share the map name, mission state, result and load failures between clients.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public partial class PhotonStageManager : Photon.MonoBehaviour
{
	/// <summary>
	/// The space terrain is copied into a 3×3 grid centred on the origin, one SpaceScrollModelSize
	/// apart. With 3 and 70 the copies sit at -70, 0 and 70 on both x and z.
	/// </summary>
	private const int SpaceScrollObjectCountXZ = 3;//宇宙ステージの背景物を並べる数X,Zで３×３
	public float m_spaceScrollStarSpeed = 14.0f;//星の外側へ流れるスピード
	public float m_spaceScrollEffectSpeed = 7.0f;//エフェクト類の外側へ流れるスピード

	//ロードなどでデバック用に発生させたコマンドをプレイヤーが無視するか
	private bool m_waitCheck = true;
	/// <summary>
	/// A latch that lets Update send the mission result RPC only once; it is cleared right after
	/// the send.
	/// </summary>
	private bool m_missionResultCheck = true;

	/// <summary>
	/// When true, Update calls MeshBake once, after the players have been placed.
	/// </summary>
	public bool m_useBake;
	/// <summary>
	/// MeshBake uses the first entry whose name contains the loaded map prefab's name; if none
	/// matches, baking is skipped.
	/// </summary>
	public MB2_TextureBakeResults[] m_bakeResults;
	public MB2_MultiMeshBaker m_multiMeshBaker;
	public PhotonEnemyGenerator m_npcManager;

	/// <summary>
	/// Prepended to m_mapPrefabName for Resources.Load in Create. If that load finds nothing, the
	/// prefab named m_mapPrefabName is downloaded as an asset bundle.
	/// </summary>
	public string m_mapResourcesAddress;
	public string m_mapPrefabName;
	/// <summary>
	/// Template of the whole map. ResourceMapLoad only fetches it from the asset bundle cache while
	/// it is still null, so a prefab already found by Resources.Load is kept.
	/// </summary>
	public GameObject m_usedMapChip;
	public GameObject m_characterManager;
	/// <summary>
	/// Parent of every tile block built by SetChip. Update waits until it has children before it
	/// places players, and in space maps UpdateSpaceScroll moves it each frame.
	/// </summary>
	public GameObject m_randomObjRoot;
	/// <summary>
	/// Only this object's name is handed to PhotonStageObject.SetInfo for every spawned obstacle,
	/// generator, door piece and barricade.
	/// </summary>
	public GameObject m_obstacleObjRoot;
	/// <summary>
	/// Receives CreateChild_ copies, the SKY object and space OBJ children; OnLeftRoom destroys all
	/// of its children.
	/// </summary>
	public GameObject m_otherObjRoot;
	/// <summary>
	/// When true, the space background flows along world x at a constant speed instead of following
	/// the player's facing.
	/// </summary>
	public bool m_RightScrollSpace;

	private float m_forceBattleTimeCount;// 一定時間経過で戦闘フィールドを展開
	/// <summary>
	/// Compared against m_forceBattleTimeCount, which only grows in space maps while no battle
	/// field is shown and the game is not paused.
	/// </summary>
	private float m_forceBattleTime = 60.0f;//戦闘フィールドを展開するまでの秒数

	/// <summary>
	/// InformationSharing fills this from quest data. Its m_makeType decides whether QuestSetting
	/// (fixed or space) or RandomMapMaker (random) answers room queries.
	/// </summary>
	public MapSettingInfo m_MapSettingInfo = new MapSettingInfo();
	/// <summary>
	/// Indexed by player team in Update. StageBulid writes indices 0 to 3, so the array needs at
	/// least four entries.
	/// </summary>
	public Transform[] m_spawnObject;
	/// <summary>
	/// Passed to every generator spawned through SetInfo.
	/// </summary>
	public bool m_generateEnemy = true;

	/// <summary>
	/// One list per room index, reset by InitGeneratorList. GeneratorList returns null for an index
	/// outside the list.
	/// </summary>
	private List<List<PhotonEnemyGenerator>> m_generatorList = new List<List<PhotonEnemyGenerator>>();
	/// <summary>
	/// StageBulid lays this many rings of None chips around every side of the grid.
	/// </summary>
	public int m_outsideWidth = 5;//アウトサイド部分の外周の厚み
	public float m_autoRouteCheckHeight = 2f;// 自動移動経路チェック時の高さ

	public QuestData m_questData;//データ更新管理用
	private int m_stageSizeX;
	private int m_stageSizeY;
	/// <summary>
	/// Together with m_startY, the world offset subtracted in ChipToWorldPositoin*:
	/// m_stageSizeX*m_scale/2 - m_scale/2 + centre offset. For 20 columns, scale 5 and an odd room
	/// count this is 50 - 2.5 = 47.5, so chip 0 lands at x = -47.5 and chip 19 at 47.5.
	/// </summary>
	private float m_startX;
	private float m_startY;

	/// <summary>
	/// The grid returned by RandomMapMaker.Make, read by GetMapChip.
	/// </summary>
	private int[,] m_mapData;
	/// <summary>
	/// Jagged copy of m_mapData that StageBulid writes generator chips into. GetMapChip therefore
	/// never reports those generator chips.
	/// </summary>
	private int[][] m_useMapData;
	private int[][] m_getMapData;

	private RandomMapMaker m_rmMaker;

	/// <summary>
	/// Set by Create2. Update then waits for tiles to exist before placing players and baking, and
	/// clears the flag when done.
	/// </summary>
	private bool m_scanFlag = false;
	private float m_scanTimer = 0.0f;
	/// <summary>
	/// Every transform under the instantiated map except its root, filled by
	/// _RandomMapModelAnalyze. SetChip searches it by name when a tile number has no "Map" models.
	/// </summary>
	private GameObject[] m_mapChip;
	private List<GameObject> m_objChip;
	/// <summary>
	/// Fifteen lists indexed by the two-digit number at characters 3-4 of a child's name. m_parts
	/// holds "Map" display models and m_hitparts holds "Hit" collision models for the same tile
	/// number.
	/// </summary>
	private List<GameObject>[] m_parts;
	private List<GameObject>[] m_hitparts;
	/// <summary>
	/// Per cell, the variant index into m_parts[tile] that SetChip picked. Only the view owner
	/// writes it; other clients keep the zeros from Create2.
	/// </summary>
	private int[][] m_setChipData;
	/// <summary>
	/// Per cell, the index into m_objChip used for obstacle objects and for their spawn height.
	/// </summary>
	private int[][] m_setObjData;
	private List<GameObject> m_doorChip;

	private GameObject m_bgPrefab;
	private GameObject m_bgSprite;

	/// <summary>
	/// Scratch output of chipCheck, read by SetChip straight after the call. The tile number
	/// selects the m_parts list and the rotation case, so chipCheck must run right before each
	/// read.
	/// </summary>
	private int m_setchip;
	private DIRECTION m_setDirection;

	/// <summary>
	/// World units per grid chip. It is also the uniform scale given to every tile model.
	/// </summary>
	private static int m_scale = 5;

	private QuestSetting m_questSetting;//結び先：クエスト設定
	/// <summary>
	/// Six entries for chip ids 10 to 15 in order, so the list index is chip id - 10 for random
	/// maps and m_csvbGenId - 1 for QuestSetting generators.
	/// </summary>
	private List<Generator> m_generatorInfo;
	/// <summary>
	/// Stays true unless the random-map branch of StageBulid places generator chips. While true,
	/// SetChip spawns an ordinary obstacle object on a generator chip and StageBulid logs a
	/// warning.
	/// </summary>
	private bool m_geneObjNotFound = false;

	// 宇宙用背景処理
	private Vector3 m_spaceScrollOffset = Vector3.zero;
	public Vector3 m_spaceScrollForward = Vector3.zero;
	/// <summary>
	/// The current scroll multiplier, eased each frame toward the target chosen in
	/// UpdateSpaceScroll.
	/// </summary>
	private float m_spaceScrollRate = 1.0f;
	/// <summary>
	/// Scroll target while the player runs or dashes, or during a direction camera or chronicle
	/// playback.
	/// </summary>
	private float m_spaceScrollRateMove = 1.0f;
	/// <summary>
	/// Scroll target while a battle field is shown, eased toward at m_rateSpeedBattleField.
	/// </summary>
	private float m_spaceScrollRateBattleField = 0.25f;
	private float m_rateSpeedMove = 0.5f;
	private float m_rateSpeedBattleField = 0.1f;
	/// <summary>
	/// Edge length of one space terrain copy. The scroll offset wraps modulo this, so the 3×3
	/// copies tile without a visible seam.
	/// </summary>
	private float SpaceScrollModelSize = 70.0f;
	/// <summary>
	/// Static so that the setter can be used before the stage is built. StageBulid reads it to
	/// force generator six to a 100 % rare spawn.
	/// </summary>
	private static bool m_isRareEnemy = false;// スペシャルガチャ時にレアエネミーを強制的常時ON

	/// <summary>
	/// Flat set of generator parameters copied from the gen1 to gen6 fields of QuestData. m_chipId
	/// is the grid value that marks where this generator sits in a random map.
	/// </summary>
	public class Generator
	{
		public int m_chipId;
		public string m_prefabName; //ジェネレーターモデル名
		/// <summary>
		/// m_roomNoMin and m_roomNoMax form an inclusive range; on random maps the generator is
		/// placed in every room inside it.
		/// </summary>
		public int m_roomNoMin = 0;
		public int m_roomNoMax;
		public int m_hp;
		public int m_enemyCount;
		public int m_activeEnemyMax; //一度に展開する上限数
		public float m_waitTime; //発生のインターバル
		/// <summary>
		/// Set from QuestSetting's m_fieldSize for fixed or space generators and used as the
		/// uniform scale passed to SetInfo.
		/// </summary>
		public float m_reactionRange;
		public string m_enemy1; //通常エネミー識別番号
		public string m_enemy1AI; //通常エネミー単体AI（未使用）
		public string m_enemy2; //レアエネミー識別番号
		public string m_enemy2AI; //レアエネミー単体AI（未使用）
		public float m_enemy2Rate; //レア出現率（％値で指定）
		public int m_enemy2Max; //レアの出現数上限
		public int m_enemy2Timer; //レアの出現判定インターバル
        public bool m_isRareEnemy; // 今回の発生判定内でレアエネミーが発生したか
		public int m_wayEnemyCount; //見えない雑魚の出現数
		public string m_wayEnemy; //見えない雑魚の識別番号
		public int m_bossHpFixedValue; // 表示用のボスのHP固定値
	}

	/// <summary>
	/// Orientation picked by chipCheck. SetChip maps it to a Z rotation of 0, 90, 180 or 270
	/// degrees, depending on the tile number.
	/// </summary>
	private enum DIRECTION : int
	{
		North = 1,
		South = 2,
		West = 3,
		East = 4,
		Northwest = 5,
		Northeast = 6,
		Southwest = 7,
		Southeast = 8,
	}

    // Use this for initialization
    void Awake()
    {
        // A second instance is destroyed over the network and the first stays registered, so Ref
        // always points at the earliest manager.
        if (m_singleton != null)
        {

            Debug.LogError("シングルトンを多重生成しました");
            PhotonNetwork.Destroy(this.gameObject);
        }
        else
        {
            m_singleton = this;
        }
    }

    /// <summary>
    /// Write-only; StageBulid reads the backing static flag.
    /// </summary>
    public static bool IsRareEnemy { set{m_isRareEnemy=value;}}

    /// <summary>
    /// Fixed maps count as ground, because only Space is excluded.
    /// </summary>
    public bool IsGround
    {
        get 
        {
            return !IsSpace;
        }
    }

    public bool IsSpace
    {
        get
        {
            switch (m_MapSettingInfo.m_makeType)
            {
                case MapSettingInfo.MakeType.Space:
                    return true;
            }
            return false;

        }
    }

    /// <summary>
    /// True for fixed and space maps, which take room data from QuestSetting instead of
    /// RandomMapMaker.
    /// </summary>
    public bool IsFixedOrSpace
    {
        get
        {
            switch (m_MapSettingInfo.m_makeType)
            {
                case MapSettingInfo.MakeType.Fixed:
                    return true;
                case MapSettingInfo.MakeType.Space:
                    return true;
            }
            return false;

        }
    }

	private bool m_withWater = false;
	/// <summary>
	/// Reset to false at the start of every StageBulid and set by _FixedMapModelAnalyze when a
	/// collision mesh name ends in _Water or _Mud.
	/// </summary>
	public bool WithWater {get {return m_withWater;}}
	private string m_waterEffectName;
	/// <summary>
	/// Holds the splash effect name of the last _Water or _Mud mesh found.
	/// </summary>
	public string WaterEffectName {get {return m_waterEffectName;}}

	// 戦闘フィールド
    private BattleField m_battleField = null;
    /// <summary>
    /// Taken from the same GameObject in Start, so it is null before Start runs.
    /// </summary>
    public BattleField GetBattleField { get { return m_battleField; } }

	//ステージを出現しまして準備完了を待つ
	private bool loadWait = false;

	//伝統のシングルトン化
	private static PhotonStageManager m_singleton;
	/// <summary>
	/// Assigned in Awake; it is the only way static members reach instance state.
	/// </summary>
	public static PhotonStageManager Ref{
		get{
			return m_singleton;
		}
	}
	
	// クエストのゴールとなるルート番号
	public int goalRouteIndex
	{
		// Fixed and space maps read the goal from QuestSetting. Random maps treat the last
		// generated room as the goal, so 6 rooms give 5.
		get
		{
            if (IsFixedOrSpace) { return QuestSetting.GoalRouteIndex; }
            return this.RandomMapMaker.GetRoomCount() - 1;
		}
	}

	// 部屋数
	public int roomCount
	{
		get
		{
			// One more than the goal index, because room numbers start at 0.
			return goalRouteIndex + 1;
		}
	}

	public RandomMapMaker RandomMapMaker
	{
		get{
			// Created in Start and filled by Make in Create2, so random-map room queries depend on
			// both having run.
			return m_rmMaker;
		}
	}

	//アウトルートの演出用のエネミージェネレーター
	private PhotonEnemyGenerator m_outRoomGenerator;
	
	/// <summary>
	/// chip * m_scale - m_startX. With scale 5 and m_startX 47.5, chip 3 gives 15 - 47.5 = -32.5.
	/// </summary>
	public float ChipToWorldPositoinX (float chipPosX)
	{
		float wposX = chipPosX;
		
		wposX *= m_scale;
		wposX -= m_startX;
		return wposX;
	}
	
	/// <summary>
	/// The grid's second axis maps to world z, using m_startY as the offset.
	/// </summary>
	public float ChipToWorldPositoinZ (float chipPosY)
	{
		float wposZ = (float)chipPosY;
		
		wposZ *= m_scale;
		wposZ -= m_startY;
		return wposZ;
	}
	
	/// <summary>
	/// The grid's y becomes world z and world y is always 0.
	/// </summary>
	public Vector3 ChipToWorldPositoin (IPos2 chipPos)
	{
		Vector3 wpos = new Vector3(chipPos.x, 0, chipPos.y);
		
		wpos*= m_scale;
		wpos.x -= m_startX;
		wpos.z -= m_startY;

		return wpos;
	}
	
	public Vector3 ChipToWorldPositoin (float cx, float cy)
	{
		Vector3 wpos = new Vector3(cx, 0, cy);
		
		wpos*= m_scale;
		wpos.x -= m_startX;
		wpos.z -= m_startY;

		return wpos;
	}
	
	/// <summary>
	/// Adds the origin offset plus half a chip before truncating, so any point within 2.5 units of
	/// a chip centre maps to that chip. World x -32.5 becomes -32.5 + 47.5 + 2.5 = 17.5, which
	/// truncates to 17 before division by m_scale.
	/// </summary>
	public IPos2 WorldToChipPositoin (Vector3 wpos)
	{
		float half_scale = (float)m_scale * 0.5f;
		float x = m_startX + half_scale;
		float y = m_startY + half_scale;
		
		Vector2 wpos2;
		
		wpos2 = new Vector2(wpos.x + x, wpos.z + y);
		
		IPos2 cpos = new IPos2((int)wpos2.x, (int)wpos2.y);
		
		cpos /= m_scale;
		
		return cpos;
	}

	/// <summary>
	/// Without the half-chip shift and truncation a chip centre comes back as a whole number and
	/// points between chips as fractions; -32.5 gives (-32.5 + 47.5) / 5 = 3.
	/// </summary>
	public Vector2 WorldToChipPositoinFloat(Vector3 wpos)
	{
		float x = m_startX;
		float y = m_startY;
		
		Vector2 wpos2;
		
		wpos2 = new Vector2(wpos.x + x, wpos.z + y);
		
		wpos2 /= (float)m_scale;
		
		return wpos2;
	}

	/// <summary>
	/// Returns null on a random map when RandomMapMaker has not been created yet.
	/// </summary>
	public RandomMapMaker.RoomInfo GetRoomInfo(int roomNo)
	{
		if (IsFixedOrSpace)
		{
			return QuestSetting.GetRoomInfo(roomNo);
		}

		// 入力が0で部屋が無い時はnull
		if (m_rmMaker == null) { return null; }
		return m_rmMaker.GetRoomInfo(roomNo);
	}
	
	/// <summary>
	/// On fixed or space maps wpos is ignored. The answer is the current progress room, but only
	/// after none of that room's generators is still on standby. On random maps the position is
	/// snapped to a chip the same way as in WorldToChipPositoin.
	/// </summary>
	public RandomMapMaker.RoomInfo GetRoomInfo(Vector3 wpos)
	{
		if (IsFixedOrSpace)
		{
            // A negative progress number means no room has been entered yet.
            int roomNo = MissionManager.Ref.NowStageProgressRoomNo;
            if(roomNo<0){ return null; }
            List<PhotonEnemyGenerator> generatorList = PhotonStageManager.Ref.GeneratorList(roomNo);
            if (generatorList == null) { return null; }

            foreach (PhotonEnemyGenerator currentGenerator in generatorList)
            {
                if (currentGenerator.IsStandby)
                {
                    // 起動前のジェネレーターを踏んでも部屋は反応しない
                    return null;
                }
            }

            return QuestSetting.GetRoomInfo(roomNo);
		}

		// 入力が0の時はnull
		if (m_rmMaker == null) { return null; }

		// The same half-chip rounding as WorldToChipPositoin, repeated here.
		float half_scale = (float)m_scale * 0.5f;
		float x = m_startX + half_scale;
		float y = m_startY + half_scale;
		
		Vector2 wpos2;
		
		wpos2 = new Vector2(wpos.x + x, wpos.z + y);

		// 部屋情報全体からポジションを照合
		IPos2 cpos = new IPos2((int)wpos2.x, (int)wpos2.y);
		cpos /= m_scale;
		return m_rmMaker.GetRoomInfo(cpos.x, cpos.y);
	}
	
	/// <summary>
	/// Centres the grid on its size alone and ignores m_startX, so it differs from
	/// ChipToWorldPositoin only by the centre offset. For 20 columns chip 0 gives 0 - 50 + 2.5 =
	/// -47.5.
	/// </summary>
	public Vector3 MapChipToWorldPosition (float chipX, float worldY, float chipY)
	{
		float wposX = chipX*MapChipScale();
		float wposY = chipY*MapChipScale();
		
		wposX -= m_stageSizeX*0.5f*MapChipScale();
		wposY -= m_stageSizeY*0.5f*MapChipScale();
		
		wposX += MapChipScale()*0.5f;
		wposY += MapChipScale()*0.5f;
		
		return new Vector3(wposX, worldY, wposY);
    }

    // 入力した部屋から表示上相対するドアの位置情報群を返す
	public IPos2[] GetExitPositionToNextRoom(int nowRoomNo, int nextRoomNo)
	{
		// m_doorToRoom and m_doorways are parallel lists: the doorway cells at index i lead to the
		// room at index i. The result is null when the two rooms do not share a door.
		RandomMapMaker.RoomInfo nowRoom = GetRoomInfo(nowRoomNo);
		for (int i = 0; i < nowRoom.m_doorToRoom.Count; ++i)
		{
			RandomMapMaker.RoomInfo room = nowRoom.m_doorToRoom[i];
			if (room != null && nextRoomNo == room.m_no)
			{
				return nowRoom.m_doorways[i];
			}
		}
		return null;
	}

	//渡した座標のドアが通っている部屋を返す
	public RandomMapMaker.RoomInfo GetRoomInfoFromDoor(Vector3 doorsWpos)
	{
		// Converts with half the stage size and no half-chip shift; for 20 columns, x = -47.5
		// becomes -47.5 + 50 = 2.5 and truncates to 2 before division.
		if (m_rmMaker == null)
		{
			return null;
		}

		Vector2 wpos2;
		wpos2 = new Vector2(doorsWpos.x + m_stageSizeX * m_scale * 0.5f, doorsWpos.z + m_stageSizeY * m_scale * 0.5f);
		IPos2 cpos = new IPos2((int)wpos2.x, (int)wpos2.y);
		cpos /= m_scale;

		return m_rmMaker.GetRoomInfoFromDoor(cpos.x, cpos.y);
	}

	//渡したドアの座標から繋がっている部屋を返す
	public RandomMapMaker.RoomInfo GetNextRoomInfoFromDoor(Vector3 doorsWpos)
	{
		// Uses the same conversion as GetRoomInfoFromDoor, but asks for the room on the far side
		// of the door.
		if (m_rmMaker == null)
		{
			return null;
		}

		Vector2 wpos2;
		wpos2 = new Vector2(doorsWpos.x + m_stageSizeX * m_scale * 0.5f, doorsWpos.z + m_stageSizeY * m_scale * 0.5f);
		IPos2 cpos = new IPos2((int)wpos2.x, (int)wpos2.y);
		cpos /= m_scale;

		return m_rmMaker.GetNextRoomInfoFromDoor(cpos.x, cpos.y);

	}

	/// <summary>
	/// A static accessor so that static helpers can read m_scale.
	/// </summary>
	public static float MapChipScale()
	{
		return m_scale;
	}
	
	/// <summary>
	/// Coordinates outside the grid read as None instead of indexing past the array. Generator
	/// chips placed by StageBulid never show here, because they go into the jagged copy.
	/// </summary>
	public RandomMapMaker.ChipType GetMapChip(int chipX, int chipY)
	{
		if(chipX < 0 || chipX >= m_mapData.GetLength(0))
		{
			return RandomMapMaker.ChipType.None;
		}
		
		if(chipY < 0 || chipY >= m_mapData.GetLength(1))
		{
			return RandomMapMaker.ChipType.None;
		}
		
		int type = m_mapData[chipX, chipY];
		
		return (RandomMapMaker.ChipType)type;
    }

    /// <summary>
    /// SmartBeat is switched off on iOS while the cache lookup runs and switched back on
    /// afterwards.
    /// </summary>
    private void ResourceMapLoad()
    {
        if(m_usedMapChip == null)
        {
            if (AppMainScript.IsIOS)
            {
                SmartBeat.SmartBeat.disable();
            }
            // マップ本体のロード

            m_usedMapChip = AssetBundleManagerScript.GetAssetFromCache<GameObject>(m_mapPrefabName);
            if (AppMainScript.IsIOS)
            {
                SmartBeat.SmartBeat.enable();
            }
        }
    }

	// ジェネレーターリストの初期化
	public void InitGeneratorList(int roomCount)
	{
		// Also drops the out-route list and the out-room generator. It creates one empty list per
		// room, so GeneratorList(i) is non-null for every i below roomCount.
		m_generatorList.Clear();
		m_outRouteGeneratorList.Clear();
		m_outRoomGenerator = null;
		for (int i = 0; i < roomCount; ++i)
		{
			m_generatorList.Add(new List<PhotonEnemyGenerator>());
		}
	}

	// 渡した番号の部屋にあるジェネレータを返す
	public List<PhotonEnemyGenerator> GeneratorList(int roomNo)
	{
		// Callers treat null as a room with no generators.
		if (roomNo < 0) { return null; }
		if (roomNo >= m_generatorList.Count) { return null; }
		return m_generatorList[roomNo];
	}

	// アクティブな荷電済みのアウトルートリストを返す
	public List<PhotonEnemyGenerator> GetActiveOutRouteGeneratorList()
	{
		// Builds a new list on each call, so changing the result does not touch
		// m_outRouteGeneratorList.
		List<PhotonEnemyGenerator> actGenList = new List<PhotonEnemyGenerator>();
		foreach (PhotonEnemyGenerator outGen in m_outRouteGeneratorList)
		{
			if (outGen.IsActive)
			{
				actGenList.Add(outGen);
			}
		}
		return actGenList;
	}

	// アウトルートの演出用のエネミージェネレーター
	public PhotonEnemyGenerator OutRoomGenerator
	{
		get
		{
			return m_outRoomGenerator;
		}
		set
		{
			m_outRoomGenerator = value;
		}
	}

	private List<PhotonEnemyGenerator> m_outRouteGeneratorList = new List<PhotonEnemyGenerator>();
	public List<PhotonEnemyGenerator> OutRouteGeneratorList
	{
		get
		{
			return m_outRouteGeneratorList;
		}
		set
		{
			m_outRouteGeneratorList = value;
		}
	}
	
	// 渡した番号の部屋のジェネレーターが削除されているかどうか
	public bool CheckDestroyRoomGenerator(int roomNo)
	{
		// A null or empty list counts as destroyed. Otherwise the result is true only when every
		// generator reports IsCrash.
		List<PhotonEnemyGenerator> generatorList = GeneratorList(roomNo);
		if (generatorList == null) { return true; }
		foreach (PhotonEnemyGenerator currentGenerator in generatorList)
		{
			if (!currentGenerator.IsCrash)
			{
				return false;
			}
		}
		return true;
	}

	// すべてのアウトルート　ジェネレーターが削除されているかどうか
	public bool CheckDestroyOutRouteGenerator()
	{
		// Same rule as CheckDestroyRoomGenerator, applied to the out-route list.
		List<PhotonEnemyGenerator> generatorList = OutRouteGeneratorList;
		if (generatorList == null) { return true; }
		foreach (PhotonEnemyGenerator currentGenerator in generatorList)
		{
			if (!currentGenerator.IsCrash)
			{
				return false;
			}
		}
		return true;
	}

	public List<Generator> csvbGeneratorInfo
	{
		get { return m_generatorInfo; }
	}

	// すべての部屋とルートのジェネレーターが削除されているかどうか
	public bool CheckDestroyAllRoomGenerator()
	{
		// Checks rooms 0 to roomCount - 1 first and stops at the first room with a living
		// generator, then checks the out-route list.
		for (int roomNo = 0; roomNo < roomCount; ++roomNo)
		{
			if (!CheckDestroyRoomGenerator(roomNo))
			{
				return false;
			}
		}
		// アウトルートのジェネレーター
		if (!CheckDestroyOutRouteGenerator())
		{
			return false;
		}
		return true;
	}

	// ジェネレーターが残っている部屋数を返す
	public int GetCountAllRoomGenerator()
	{
		// Counts rooms that still hold a living generator, plus every living out-route generator
		// one by one. Two rooms with three living generators each and two living out-route
		// generators give 2 + 2 = 4.
		int leaveGeneratorCount = 0;
		// 部屋とルート
		for (int roomNo = 0; roomNo < roomCount; ++roomNo)
		{
			if (!CheckDestroyRoomGenerator(roomNo))
			{
				++leaveGeneratorCount;
			}
		}
		// アウトルートのジェネレーター
		List<PhotonEnemyGenerator> generatorList = OutRouteGeneratorList;
		if (generatorList != null)
		{
			foreach (PhotonEnemyGenerator currentGenerator in generatorList)
			{
				if (!currentGenerator.IsCrash)
				{
					++leaveGeneratorCount;
				}
			}
		}
		return leaveGeneratorCount;
	}

	//渡した部屋にあるジェネレータ総数を返す
	public int GetRoomEnemyCount(int roomNo)
	{
		// A room with no list reports 0 enemies.
		List<PhotonEnemyGenerator> generatorList = GeneratorList(roomNo);
		if (generatorList == null) { return 0; }
		int ciantityCount = 0;

		// Under the target-destroy clear conditions, a placed target in the room hides the count
		// and returns 0. Infinite generators and ones with a negative count are skipped before the
		// target test, so a target still wins over them.
		switch (StorageData.GetMissionClearCondition())
		{
			case QuestData.MissionClearCondition.DestroyTargetBase:
			case QuestData.MissionClearCondition.DestroyTarget:
			case QuestData.MissionClearCondition.DestroyTargetOrDamage:
				foreach (PhotonEnemyGenerator currentGenerator in generatorList)
				{
					// 無限は発生数に関係ない
					if (currentGenerator.m_infiniteMode){ continue; }
					// 手配書などで固定表示してる部分を表記に反映させない
					if (currentGenerator.m_generationCount < 0) { continue; }
					//配置されている手配書のターゲットを検索
					if (currentGenerator.m_Target)
					{
						// 配置されている手配書のターゲットがあれば表記しない
						return 0;
					}

				}
				break;
		}

		// A single infinite generator or negative count makes the result -1, meaning no number is
		// shown. Otherwise the planned totals are added, so counts of 5 and 3 give 8.
		foreach (PhotonEnemyGenerator currentGenerator in generatorList)
		{
			if (currentGenerator.m_infiniteMode)
			{
				return -1;
			}
			if (currentGenerator.m_generationCount < 0)
			{
				return -1;
			}
			ciantityCount += currentGenerator.m_generationCount;
		}
		return ciantityCount;
	}

	//  渡した部屋にある現在フィールド上に存在する敵の総数（＋撃破数に表示しないジェネレーターの数）を返す
	public int GetRestRoomEnemyCount(int roomNo)
	{
		// Remaining spawns in the room plus every living enemy on the field, as computed by
		// GetRestEnemyCountInBattleField.
		return GetRestEnemyCountInBattleField(GeneratorList(roomNo));
	}

	//ジェネレータで生成される設定された残敵の総数（指定なしは表記なしとしてマイナス値を返す）
	public int GetAllRestRoomEnemyCount()
	{
		// Stops at the first -1 from any room or from the out-route list. Otherwise it adds
		// remaining spawns from all rooms and routes to the living enemies, e.g. rooms 2 + 0,
		// route 1 and 3 living give 6.
		int td = 0;
		// 部屋ジェネレータ
		for (int i = 0; i < roomCount; ++i)
		{
			int restCount = GetRestGenerationCount(GeneratorList(i));
			if (restCount < 0) { return restCount; }
			td += restCount;
		}
		// ルートジェネレータ
		int allEnemyCount = GetRestGenerationCount(OutRouteGeneratorList);
		if (allEnemyCount < 0) { return allEnemyCount; }
		td += allEnemyCount;
		// フィールド上の敵
		td += GetLivingEnemyCount();
		return td;
	}

	// ジェネレータの残り発生数の合計（指定なしはマイナス値）
	private int GetRestGenerationCount(List<PhotonEnemyGenerator> genList)
	{
		// The -1 sentinel is decided from m_generationCount, while the sum uses m_restGeneration,
		// the spawns still left.
		if (genList == null) { return 0; }
		int restCount = 0;
		foreach (PhotonEnemyGenerator currentGenerator in genList)
		{
			if (currentGenerator.m_infiniteMode) { return -1; }
			if (currentGenerator.m_generationCount < 0) { return -1; }
			restCount += currentGenerator.m_restGeneration;
		}
		return restCount;
	}

	// フィールド上に生存している敵の数
	private int GetLivingEnemyCount()
	{
		// Ghosts and units at zero or lower hit points are not counted, across the whole
		// EnemysList.
		int num = 0;
		foreach (ActionControllerScript currentAction in MissionManager.Ref.EnemysList)
		{
			if (currentAction.IsGhost) { continue; }
			if (currentAction.CurrentHitPoint <= 0) { continue; }
			++num;
		}
		return num;
	}

	/// <summary>
	/// Same as GetRestGenerationCount followed by the living count. The living part covers the
	/// whole EnemysList, not only the enemies of genList.
	/// </summary>
	public int GetRestEnemyCountInBattleField(List<PhotonEnemyGenerator> genList)
	{
		if(genList == null)
		{
			return 0;
		}
		
		int num = 0;
		foreach(PhotonEnemyGenerator currentGenerator in genList)
		{
			if(currentGenerator.m_infiniteMode)
			{
				return -1;
			}

			if(currentGenerator.m_generationCount < 0)
			{
				return -1;
			}

			num += currentGenerator.m_restGeneration;
		}

		foreach (ActionControllerScript currentAction in MissionManager.Ref.EnemysList)
		{
			if (currentAction.IsGhost) { continue; }
			if (currentAction.CurrentHitPoint <= 0) { continue; }
			++num;
		}
		
		return num;
	}

	// 配置されているターゲットのmsmIdを返す 見つからなければ0
	public int GetTargetMsmId()
	{
		// Searches room lists in order and returns the first placed target. The rare enemy wins
		// when its rate is positive, its id is set and its maximum is non-zero. Out-route
		// generators are not searched, and any other clear condition gives 0.
		foreach (List<PhotonEnemyGenerator> list in m_generatorList)
		{
			if (list == null) { continue; }
			switch (StorageData.GetMissionClearCondition())
			{
				case QuestData.MissionClearCondition.DestroyTargetBase:
				case QuestData.MissionClearCondition.DestroyTarget:
				case QuestData.MissionClearCondition.DestroyTargetOrDamage:
					foreach (PhotonEnemyGenerator gen in list)
					{
						// 無限は発生数に関係ない
						if (gen.m_infiniteMode) { continue; }
						// 手配書などで固定表示してる部分を表記に反映させない
						if (gen.m_generationCount < 0) { continue; }
						//配置されている手配書のターゲット
						if (gen.m_Target)
						{
							// レアエネミーのほうを優先
							if (0.0f < gen.m_rareRate && !string.IsNullOrEmpty(gen.m_enemyNo2) && 0 != gen.m_rareMax)
							{
								return CsvbManager.GetMsmId(gen.m_enemyNo2);
							}
							if (!string.IsNullOrEmpty(gen.m_enemyNo1))
							{
								return CsvbManager.GetMsmId(gen.m_enemyNo1);
							}
						}

					}
					break;
			}
		}
		return 0;
	}
	
	public bool CheckRoomInPlayers(int roomNo, Transform player)
	{
		// The room rectangle is shrunk by half a chip on every side, 2.5 units at scale 5, so a
		// 4-chip room 20 units wide tests against 15. The edges count as inside.
		if(player == null)
		{
			return false;
		}

		Vector3 target = new Vector3();
		target.x = player.position.x;
		target.y = player.position.y;
		target.z = player.position.z;

		float m_margin = MapChipScale() * 0.5f;
		float marginX = m_margin;
		float marginY = m_margin;
		Rect roomRect = GetRoomRect(roomNo, marginX, marginY);
		
		if(target.x < roomRect.xMin)
		{
			return false;
		}
		
		if(target.x > roomRect.xMax)
		{
			return false;
		}
		
		if(target.z < roomRect.yMin)
		{
			return false;
		}
		
		if(target.z > roomRect.yMax)
		{
			return false;
		}
		
		return true;
	}

	// 渡した部屋へプレイヤーを強制移動する
	public static void RoomInPlayersForce(int roomNo)
	{
		// Each player is clamped with its own collider radius as margin, so its whole body stays
		// inside the room.
		foreach (ActionControllerScript currentAction in MissionManager.Ref.PlayersList)
		{
			currentAction.transform.position = Ref.RoomInForce(roomNo, currentAction.transform.position, currentAction.CharacterColliderRadius);
		}
	}

	// 渡した位置を中心とした部屋にプレイヤーを強制移動する
	public static void RoomInPlayersForce(QuestSetting.Generator qgen)
	{
		foreach (ActionControllerScript currentAction in MissionManager.Ref.PlayersList)
		{
			currentAction.transform.position = Ref.RoomInForce(currentAction.transform.position, qgen, currentAction.CharacterColliderRadius);
		}
	}
	// 渡した位置を中心とした部屋にプレイヤーが全員いるかどうか
	public static bool isRoomInPlayers(QuestSetting.Generator qgen)
	{
		// Null entries are skipped, so an empty or all-null player list counts as everyone inside.
		bool res = true;
		// 部屋の中にいるかをチェック
		foreach (ActionControllerScript currentAction in MissionManager.Ref.PlayersList)
		{
			if (currentAction == null) { continue; }
			bool isIn = Ref.isRoomInPlayer(currentAction.transform.position, qgen, currentAction.CharacterColliderRadius);
			if (!isIn)
			{
				res = false;
				break;
			}
		}
		return res;
	}

	/// <summary>
	/// Inside means within m_fieldSize - margin of the generator; a field of 20 and a radius of 1
	/// allow 19. A null generator always gives false.
	/// </summary>
	public bool isRoomInPlayer(Vector3 playerPos, QuestSetting.Generator qgen, float margin)
	{
		bool isIn = false;
		if (qgen != null)
		{
			float r = qgen.m_fieldSize - margin;
			Vector3 genPos = QuestSetting.GetGeneratorPosition(qgen);

			// 部屋の中にいるかをチェック
			if ((playerPos - genPos).magnitude <= r)
			{
				isIn = true;
			}
		}
		return isIn;
	}

	// 渡したユニットが部屋にいるかどうかをチェックして、部屋にいない場合は部屋の中に入るように返す
	public Vector3 RoomInForce(ActionControllerScript unit)
	{
		// 所属部屋がなければそのままの座標を戻す
		if (!CheckActiveBattleField()) { return unit.transform.position; }
		// Clamps only while a battle field is shown, and uses the current progress room.
		return RoomInForce(MissionManager.Ref.NowStageProgressRoomNo, unit.transform.position, unit.CharacterColliderRadius);
	}

    public Vector3 RoomInForce(int roomNo, Vector3 playerPos)
	{
		// Zero margin lets the point reach the room edge exactly.
		return RoomInForce(roomNo, playerPos, 0.0f);
	}

	/// <summary>
	/// A point outside the circle is pulled back along the line from the generator, e.g. generator
	/// at the origin, r = 10, player at (20, 0, 0) gives (10, 0, 0). Height is part of that
	/// difference, so y changes too when player and generator differ in height.
	/// </summary>
	public Vector3 RoomInForce(Vector3 playerPos, QuestSetting.Generator qgen, float margin)
	{
        Vector3 target = new Vector3();
        target.x = playerPos.x;
        target.y = playerPos.y;
        target.z = playerPos.z;

		if (qgen != null)
		{
			float r = qgen.m_fieldSize - margin;
			Vector3 genPos = QuestSetting.GetGeneratorPosition(qgen);
			Vector3 diff = playerPos - genPos;
			if (diff.magnitude > r)
			{
				target = Vector3.Normalize(diff) * r + genPos;
			}
		}
		return target;
	}

	public Vector3 RoomInForce(int roomNo, Vector3 playerPos, float margin)
	{
		// Fixed and space maps clamp to the circle of the generator for this route index instead
		// of a rectangle.
		if (IsFixedOrSpace)
		{
			QuestSetting.Generator qgen = QuestSetting.GetGeneratorFromRouteIndex(roomNo);
			return RoomInForce(playerPos, qgen, margin);
		}

        Vector3 target = new Vector3();
        target.x = playerPos.x;
        target.y = playerPos.y;
        target.z = playerPos.z;

		// 部屋の中にプレイヤーの思考対象を強制移動する
		float marginX = margin;
		float marginY = margin;
		Rect roomRect = GetRoomRect(roomNo, marginX, marginY);
		// A zero-size rectangle, which GetRoomRect returns for an unknown room, leaves the point
		// unchanged.
		if (roomRect.size.magnitude <= 0f) { return target; }

        // Each axis is clamped on its own, e.g. a room spanning x 10 to 20 moves a player at x =
        // 25 to 20 and leaves z as it is.
        if (target.x < roomRect.xMin)
        {
            target.x = roomRect.xMin;
        }

        if (target.x > roomRect.xMax)
        {
            target.x = roomRect.xMax;
        }

        if (target.z < roomRect.yMin)
        {
            target.z = roomRect.yMin;
        }

        if (target.z > roomRect.yMax)
        {
            target.z = roomRect.yMax;
        }

        return target;
	}

	public Rect GetRoomRect(int roomNo)
	{
		// The full room with no margin.
		return GetRoomRect(roomNo, 0, 0);
	}

	/// <summary>
	/// Centre from m_centerFloat through ChipToWorldPositoin; size is chips * scale - 2 * margin,
	/// floored at 0. A 4×3-chip room with a 2.5 margin gives 20 - 5 = 15 by 15 - 5 = 10. An unknown
	/// room gives an all-zero Rect.
	/// </summary>
	public Rect GetRoomRect(int roomNo, float marginX, float marginY)
	{
		Rect rect = new Rect();
		RandomMapMaker.RoomInfo roomInfo = Ref.GetRoomInfo(roomNo);
		if (roomInfo == null) { return rect; }
		// エリア中心の座標
		float scale = MapChipScale();
		float centerX = Ref.ChipToWorldPositoinX(roomInfo.m_centerFloat.x);
		float centerZ = Ref.ChipToWorldPositoinZ(roomInfo.m_centerFloat.y);
		float areaSizeX = roomInfo.m_sizeX * scale - marginX * 2.0f;
		float areaSizeY = roomInfo.m_sizeY * scale - marginY * 2.0f;
		if (areaSizeX <= 0f) { areaSizeX = 0f; }
		if (areaSizeY <= 0f) { areaSizeY = 0f; }
		rect.Set(centerX - areaSizeX * 0.5f, centerZ - areaSizeY * 0.5f, areaSizeX, areaSizeY);
		return rect;
	}
	
	//渡した部屋に一致する敵のリストを返す　リストが空なら発見エネミーはいない
	public List<Transform> EnemySearchofRoom(int roomNo)
	{
		// Looks up each live enemy's room from its position and keeps those matching roomNo. On
		// fixed or space maps the position lookup always returns the current progress room.
		List<Transform> list = new List<Transform>();
		// 元の部屋情報
		RandomMapMaker.RoomInfo srcInfo = GetRoomInfo(roomNo);
		
		// Requires a child named "EnemyCharacter" under m_characterManager.
		ActionControllerScript[] allEnemys = m_characterManager.transform.Find("EnemyCharacter").GetComponentsInChildren<ActionControllerScript>();
		foreach (ActionControllerScript currentAction in allEnemys)
		{
			if (currentAction.IsGhost) { continue; }
			// 現在の部屋情報
			RandomMapMaker.RoomInfo currentInfo = GetRoomInfo(currentAction.transform.position);
			
			if(currentInfo != null)
			{
	            if(srcInfo.m_no == currentInfo.m_no)
		        {
					list.Add(currentAction.transform);
		        }
		    }
		}

		return list;
	}

	//戦闘フィールドが表示されているかどうか
	public bool CheckActiveBattleField()
	{ return m_battleField != null && m_battleField.isDisp; }

	//戦闘フィールドの座標
	public Vector3 GetBattleFieldPosition()
	{
		// Vector3.zero when there is no BattleField component.
		if( m_battleField != null )
		{
			return m_battleField.Position;
		}
		
		return Vector3.zero;
	}

	//渡したユニットが壁から頭を出して埋まって表示されていないかどうかを確認して、エラーならerrorを返す
	public float CheckUnitPositionError(ActionControllerScript unit, Vector3 position)
	{
		// Returns -1 when the position is unusable, otherwise a height difference. On ground maps
		// a sphere is cast 300 units down from 150 above, against Map and Hill Obstacle.
		float diff = 0.0f;
		RaycastHit hit;
		if (Ref.IsGround)
		{
            if (Physics.SphereCast(new Ray(new Vector3(position.x, position.y + 150, position.z), new Vector3(0, -1, 0)), 0.5f, out hit, 300, LayerMask.GetMask("Map", "Hill Obstacle")))
			{
				diff = hit.point.y - position.y;
				// Ground more than 5 units above the unit means the unit would be buried.
				if (diff > 5.0f)
				{
					Debug.Log("ユニット" + unit.gameObject.name + "出現時の高さエラー＝" + diff);
					return -1.0f;
				}

				// 衝突したオブジェクトのレイヤーチェックでキャラクタなら他の機体に位置が重なったエラー
				if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Character"))
				{
					Debug.Log("ユニット" + unit.gameObject.name + "が他の機体の頭上に出現したエラー");
					return -1.0f;
				}
                
				// 検査をパスしていたらそのZ
				if (diff >= 0)
				{
					// A non-negative height passes at once, without the overlap tests below. Only
					// a negative height and space maps go on to those tests.
					return diff;
				}
			}
			else
			{
				// No ground below means the position is off the map.
				return -1.0f;
			}
		}
		// Overlap is checked on the horizontal plane: radii 1.5 and 1 with centres 2.4 apart fail,
		// because 2.4 ≤ 2.5. The unit itself is skipped by instance id.
		foreach (ActionControllerScript currentAction in MissionManager.Ref.EnemysList)
		{
			if(currentAction.gameObject.GetInstanceID() == unit.gameObject.GetInstanceID()) { continue; }
			Vector3 sa = currentAction.transform.position - position;
			sa.y = 0;
			float ic = currentAction.CharacterColliderRadius + unit.CharacterColliderRadius;
			if(sa.magnitude <= ic)
			{
				return -1.0f;
			}
		}

		foreach (ActionControllerScript currentAction in MissionManager.Ref.PlayersList)
		{
			if(currentAction.gameObject.GetInstanceID() == unit.gameObject.GetInstanceID()) { continue; }
			Vector3 sa = currentAction.transform.position - position;
			sa.y = 0;
			float ic = currentAction.CharacterColliderRadius + unit.CharacterColliderRadius;
			if(sa.magnitude <= ic)
			{
				return -1.0f;
			}
		}

		return diff;
	}

	// 現在地から足が付いたままたどりやすい次の部屋を返す
	public RandomMapMaker.RoomInfo GetNextRoomInfoForAutoMove(Transform unitTrans)
	{
		// Scans route nodes from the current room (or the goal before any room is entered) down to
		// 1, never node 0, and keeps the one nearest the unit. Ties keep the higher index, because
		// only a strictly shorter distance replaces it.
		int nowProgressRoomNo = MissionManager.Ref.NowStageProgressRoomNo;
		int routeRoomNo = nowProgressRoomNo;
		int addNo = 0;
		if (nowProgressRoomNo < 0)
		{
			// 移動前はゴールをロックオン
			routeRoomNo = QuestSetting.GoalRouteIndex;
			// Before the first room, a goal at index 0 or below gives no target.
			if(routeRoomNo <= 0) { return null; }
		}
		float lastDist = -1.0f;
		int nextRoomNo = 0;
		// 次のルートポイントからスタート地点を比べて一番近い部屋を返す
		for (int i = routeRoomNo; 0 < i; --i)
		{
			Vector2 pos = QuestSetting.GetNode(i);
			if (lastDist < 0)
			{
				lastDist = (new Vector3(pos.x, unitTrans.position.y, pos.y) - unitTrans.position).magnitude;
				nextRoomNo = i;
			}
			else
			{
				float mag = (new Vector3(pos.x, unitTrans.position.y, pos.y) - unitTrans.position).magnitude;
				if(lastDist > mag)
				{
					lastDist = mag;
					nextRoomNo = i;
				}
			}
		}
		// A nearest node below the starting index is advanced by one: with progress 3, nearest
		// node 2 returns room 3 and nearest node 3 also returns room 3.
		nowProgressRoomNo = nextRoomNo;
		if (nowProgressRoomNo < routeRoomNo) { addNo = 1; } else{
			addNo = 0;
		}
		nowProgressRoomNo += addNo;
		return QuestSetting.GetRoomInfo(nowProgressRoomNo);
	}

	// 渡したターゲット位置を足が入らない無難な位置に返す
	public static Vector3 GetTargetPositionWithFieldAI(Vector3 targetPos, Vector3 myPos, float rayRadius)
	{
		// Casts a sphere flat at m_autoRouteCheckHeight from myPos toward targetPos. When the cast
		// is clear the target is returned unchanged; otherwise a detour point in front of the
		// blocking wall is returned.
		Vector3 target = targetPos;
		// 高さを調整して足元にあるオブジェクトを捕らえないようにね
		float posY = Ref.m_autoRouteCheckHeight;
		
		RaycastHit rh;
		Vector3 baseLine = new Vector3(myPos.x, posY, myPos.z);
		Vector3 diff = target - myPos;
		diff.y = 0;
		float rayLength = diff.magnitude;
		float radius = rayRadius;
		int mask = LayerMask.GetMask("Map", "Obstacle", "Hill Obstacle");
		// The cast length is the horizontal distance only, because the height was removed from
		// diff.
		bool isHit = Physics.SphereCast(baseLine, radius, diff, out rh, rayLength, mask);

		if (isHit)
		{
			// 当たり対象対象を中継点として返しておく
			rh.point = rh.point + rh.normal * radius * 1.2f;
			// The hit point is moved 1.2 radii out along the wall normal and pinned to the check
			// height, so the side casts start clear of the wall.
			Vector3 rhp = rh.point;
			rh.point = new Vector3(rhp.x, posY, rh.point.z);
			Debug.DrawRay(baseLine, diff);
			// 左右でレイキャスト
			Vector3 right = Quaternion.Euler(0.0f, 90.0f, 0.0f) * diff;
			// Rotating diff 90° about Y gives the sideways direction; both side casts reach 16
			// units.
			right = right.normalized * 16;
			Vector3 left = right * -1.0f;
			RaycastHit rh1;
			// A side with no hit uses its full 16-unit reach as the end point.
			if (Physics.SphereCast(rh.point, radius, right, out rh1, right.magnitude, mask))
			{
				rh1.point = rh1.point + rh1.normal * radius * 1.2f;
				Vector3 rh1p = rh1.point;
				rh1.point = new Vector3(rh1p.x, posY, rh1.point.z);
				Debug.DrawLine(rh.point, rh1.point);
			}
			else
			{
				rh1 = new RaycastHit();
				rh1.point = rh.point + right;
			}
			RaycastHit rh2;
			if (Physics.SphereCast(rh.point, radius, left, out rh2, left.magnitude, mask))
			{
				rh2.point = rh2.point + rh2.normal * radius * 1.2f;
				Vector3 rh2p = rh2.point;
				rh2.point = new Vector3(rh2p.x, posY, rh2.point.z);
				Debug.DrawLine(rh.point, rh2.point);
			}
			else
			{
				rh2 = new RaycastHit();
				rh2.point = rh.point + left;
			}
			Debug.DrawLine(rh1.point, rh2.point);
			// The midpoint of the two side points becomes the detour. With no side walls, +16 and
			// -16 cancel and the detour is the moved hit point itself; the original height is
			// kept.
			target = (rh1.point + rh2.point) * 0.5f;
			target.y = targetPos.y;

			Debug.DrawLine(target + diff.normalized, target - diff.normalized);
		}
		return target;
	}

	// 渡した経路で歩く為の経路リストを返す　自分の現在地に近いrouteリストを返す
	public static bool GetTargetPositionWithFieldAI(ref List<Vector3> pathList, ref int lr, Vector3 myPos, float rayRadius)
	{
		// 頭のターゲット
		Vector3 target = pathList[0];

		// pathList must not be empty. When the way to its head is blocked, the centre of the
		// nearer side corridor is inserted as the new head and false is returned. True means the
		// head can be walked to directly.
		Vector3 headPos = target;
		// 高さを調整して足元にあるオブジェクトを捕らえないようにね
		float posY = Ref.m_autoRouteCheckHeight;

		RaycastHit rh;
		Vector3 baseLine = new Vector3(myPos.x, posY, myPos.z);
		Vector3 diff = headPos - myPos;
		diff.y = 0;
		float rayLength = diff.magnitude;
		float radius = rayRadius;
		int mask = LayerMask.GetMask("Map", "Obstacle", "Hill Obstacle");
		// The cast runs at the fixed check height, so low objects at the feet are not hit.
		bool isHit = Physics.SphereCast(baseLine, radius, diff, out rh, rayLength, mask);

		if (isHit)
		{
			// 障害物の真横が足幅を避けた状態の通路の壁
			Debug.DrawLine(baseLine, rh.point);
			// 左右でレイキャストして、通れる方向を検索
			Vector3 right = Quaternion.Euler(0.0f, 90.0f, 0.0f) * diff;
			// Both sides are searched up to 100 units via GetCenterOfWay.
			Vector3 left = right * -1.0f;
			right = right.normalized;
			left = left.normalized;
			// 100000 marks "no corridor found" and loses every comparison with a real distance.
			float rightDistance = 100000;
			float leftDistance = 100000;
			Vector3 centerR;
			Vector3 centerL;
			bool isRightRayHit = GetCenterOfWay(rh.point, right, 100.0f, radius, mask, out centerR);
			bool isLeftRayHit = GetCenterOfWay(rh.point, left, 100.0f, radius, mask, out centerL);
			// Distances are measured from the unit's own check-height position, not from the hit
			// point.
			if (isRightRayHit)
			{
				Vector3 calcR = (centerR - baseLine);
				rightDistance = calcR.magnitude;
			}
			if (isLeftRayHit)
			{
				// 計算用はY軸移動を固定　必要経路長さを自分の現在位置から計算する
				Vector3 calcL = (centerL - baseLine);
				leftDistance = calcL.magnitude;
			}

			// 右も左もその手前に障害がある場合で、その場所の受け答えが無い時は、この場所の対応スルー
			if (rightDistance >= 100000 && leftDistance >= 100000){ return false; }
			// どっちかはちゃんと返せているので、短い方を返す
			if (rightDistance <= leftDistance)
			{
				// Ties go to the right-hand corridor. When neither side has a corridor, the list
				// is left unchanged and false is still returned.
				pathList.Insert(0, centerR);
			}
			else
			{
				pathList.Insert(0, centerL);
			}
			return false;
		}
		// ターゲットを返す
		return true;
	}

	// レイの始点からdirection方向へlengthだけ進ませて壁に当たったら、レイとして逆方向にレイを飛ばして壁にあたった始点の中心点を返す
	private static bool GetCenterOfWay(Vector3 rayStart, Vector3 direction, float length, float radius, int layer, out Vector3 center)
	{
		// Casts toward direction until a wall, then casts back the same length from that hit, and
		// returns the midpoint of the two walls. If either cast misses, the result is false and
		// center stays zero.
		center = Vector3.zero;
		Debug.DrawRay(rayStart, direction);
		RaycastHit rh;
		if (Physics.SphereCast(rayStart, radius, direction, out rh, length, layer))
		{
			direction = direction * -1.0f;
			RaycastHit rh2;
			if (Physics.SphereCast(rh.point, radius, direction, out rh2, length, layer))
			{
				center = (rh.point + rh2.point) * 0.5f;
				Debug.DrawLine(rh.point, rh2.point);
				return true;
			}
		}
		return false;
	}

	// Use this for initialization
	void Start ()
	{
		// Online, a view without an id is given the fixed id 2 with synchronization off, so the
		// view only carries RPCs.
		if (!PhotonNetwork.offlineMode && photonView!=null && photonView.viewID == 0)//新規部屋作成の時だけが実行してください
		{
			photonView.synchronization = ViewSynchronization.Off;
			photonView.viewID = 2;
		}

        // RandomMapMaker is created here, so random-map room counts and lookups work only after
        // Start.
        m_rmMaker = new RandomMapMaker();
        m_scanTimer = 0.0f;
        m_scanFlag = false;
        m_spaceScrollForward = Vector3.zero;
        m_spaceScrollOffset = Vector3.zero;

        m_forceBattleTimeCount = 0.0f;
        m_battleField = base.gameObject.GetComponent<BattleField>();
    }
    

    // Update is called once per frame
    void Update()
    {
        // Outside the Game room state the warp timer restarts, so time spent loading never counts.
        if (PhotonRoomManager.roomState != PhotonRoomManager.RoomState.Game)
        {
            m_forceBattleTimeCount = 0.0f;
            return;
        }

        if (!PhotonNetwork.offlineMode && MissionManager.Ref != null)
        {
            // Online, the first non-None result is sent once to the other clients.
            if (m_missionResultCheck && StorageData.m_missionResult != StorageData.MissionResult.None)
            {
                m_missionResultCheck = false;
                photonView.RPC("MissionResultSend", PhotonTargets.Others, (int)StorageData.m_missionResult);
            }
        }
        // Runs every in-game frame; it returns at once on ground maps.
        UpdateSpaceScroll();
        switch (MissionManager.Ref.missionState)
        {
            case MissionManager.MissionState.Action:
                // 宇宙マップのスクロール
                if (IsSpace)
                {
                    // A shown battle field resets the warp timer.
                    if (CheckActiveBattleField())
                    {
                        m_forceBattleTimeCount = 0;
                    }
                    else if (!SpecialPause.Ref.IsPause)
                    {
                        // Scaled by the global time scale, so slowed time delays the warp.
                        m_forceBattleTimeCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
                        if (m_forceBattleTimeCount >= m_forceBattleTime)
                        {
                            //
                            // 無理やりワープさせる
                            //
                            m_forceBattleTimeCount = 0;

                            //次の部屋を取得
                            PhotonEnemyGenerator nextRoomInfo = MissionManager.Ref.GetNextRoomInfo;
                            // The warp needs a next-room generator with at least one child; the
                            // first child's position is the anchor.
                            if (nextRoomInfo != null && nextRoomInfo.transform.childCount > 0)
                            {
                                // 半分の長さのベクトルでプレイヤーを移動させる
                                var wPos = nextRoomInfo.transform.GetChild(0).position;
                                Vector3 diff = PilotPlayer.PlayerController.transform.position - wPos;
                                // Players land half the reaction range from the anchor, on the
                                // local player's side: anchor (0,0,0), player at (100,0,0) and
                                // range 40 give (20,0,0).
                                wPos += diff.normalized * (nextRoomInfo.m_reactionRange * 0.5f);

                                foreach (ActionControllerScript currentAction in MissionManager.Ref.PlayersList)
                                {
                                    // Every living, non-ghost player is moved to the same point.
                                    if (currentAction.CurrentHitPoint > 0 && !currentAction.IsGhost)
                                    {
                                        currentAction.transform.position = wPos;
                                    }
                                }
                                Debug.Log("一定時間経過したので、ワープさせます");
                            }
                        }
                    }
                }
                break;
        }

        if (m_scanFlag)
        {
            m_scanTimer += Time.deltaTime;
            // Waits more than 0.1 s after Create2, then also until m_randomObjRoot has a child,
            // because GetComponentsInChildren includes the root itself.
            if (m_scanTimer > 0.1f)
            {
                Transform[] objList = m_randomObjRoot.GetComponentsInChildren<Transform>();
                if (objList.Length > 1)
                {
                    var players = m_characterManager.GetComponentsInChildren<PhotonPlayerSet>();
                    float direction = 1.0f;
                    float distance = 3.0f; //プレイヤー間の距離
                    int priority = 1;
                    //左下の部屋を取得
                    RandomMapMaker.RoomInfo a_1 = GetRoomInfo(0);
                    //左から二番目とその部屋を取得
                    RandomMapMaker.RoomInfo a_2 = GetRoomInfo(1);

                    //ターゲットない場合用
                    Vector2 a_1cp = Vector2.zero;
                    Vector2 a_2cp = Vector2.zero;
                    //左下の部屋と左から二番目の部屋の角度を求める
                    if (a_1 != null) { a_1cp = a_1.m_centerFloat; }
                    if (a_2 != null) { a_2cp = a_2.m_centerFloat; }
                    // Players face from room 0's centre toward room 1's centre; a missing room
                    // counts as the grid origin.
                    var forward = Quaternion.LookRotation(new Vector3(a_2cp.x, 0.0f, a_2cp.y) - new Vector3(a_1cp.x, 0.0f, a_1cp.y));//前向き


                    foreach (var pp in players)
                    {
                        // Only locally owned player sets are moved.
                        if (pp.photonView.isMine)
                        {
                            int p = pp.m_memberOffset;

                            // 順番指定がある場合は順番を取得
                            if (StorageData.isMultiMission() && StorageData.m_multiPlayInfo.player != null)
                            {
                                // In multi missions this user's slot index p is looked up, and the
                                // side starts at (-1)^p: p = 2 gives +1 and p = 3 gives -1.
                                for (int i = 0; i < StorageData.m_multiPlayInfo.player.Length; i++)
                                {
                                    if (StorageData.m_multiPlayInfo.player[i] == null){ continue; }
                                    if (StorageData.m_multiPlayInfo.player[i].user_id == StorageData.MyUserId)
                                    {
                                        p = i;
                                        break;
                                    }
                                }
                                // 前向きを上書きする
                                direction = 1.0f;
                                for (int i = 0; i < p; i++)
                                {
                                    direction *= -1.0f;
                                }
                            }
                            // Offset 0 gives priority 1 and 1/2 = 0, so that player stands on the
                            // spawn point. Offset 1 gives 2/2 = 1, i.e. 3 units along z and -3
                            // along x, and offset 3 gives 2 steps.
                            priority = pp.m_memberOffset + 1;

                            //プレイヤーの間隔と並んだ後の場所調整
                            //間隔を空けて並ぶ
                            Vector3 fpos = new Vector3();
                            fpos.y = 0;
                            fpos.z = priority / 2 * distance * direction;
                            fpos.x = -priority / 2 * distance;//3Dなので横方向は2Dのｙ方向

                            //向きに合わせて移動
                            fpos = forward * Quaternion.Euler(0, -90, 0) * fpos; //90度回転させて調整

                            //指定位置を加算し、本来の並ぶ目標位置にする
                            fpos += m_spawnObject[pp.m_playerTeam].position;

                            //プレイヤーが壁や障害物の上に出現してしまった場合、出現場所を再調整する（破損対策）
                            fpos = RoomInForce(0, fpos);

                            //移動
                            pp.transform.position = new Vector3(fpos.x, pp.transform.position.y, fpos.z);
                            // Only the yaw of the facing is applied; the player's current height
                            // is kept.
                            pp.transform.rotation = Quaternion.Euler(0, forward.eulerAngles.y, 0);//向きの変更

                            // Flipping the side after each player alternates left and right.
                            direction *= -1.0f; //方向反転
                        }
                    }

                    if (m_useBake)
                    {
                        MeshBake();
                    }
                    // Clearing the flag here makes placement and baking run once per Create2.
                    m_scanFlag = false;
                    m_scanTimer = 0.0f;
                }
            }

        }
        
    }

    /// <summary>
    /// The field bundle named in PhotonRoomManager is unloaded with its loaded objects, with memory
    /// use logged before and after.
    /// </summary>
    public void UnloadAssetBundle()
    {
        // 不要になったフィールドをアンロード
        if (!string.IsNullOrEmpty(PhotonRoomManager.Ref.m_assetBundleCacheField))
        {
            Debug.Log("不要になったフィールドを破棄-------------------------↓");
            Debug.Log(UtilityScript.GetStringUsingTotalMemory());
            AssetBundleManagerScript.UnLoad(PhotonRoomManager.Ref.m_assetBundleCacheField, true);
            Debug.Log(UtilityScript.GetStringUsingTotalMemory());
            Debug.Log("不要になったフィールドを破棄-------------------------↑");
        }
    }

	public void Create()
	{
        // Resources first; Create2 runs at once when the prefab is found there.
        m_usedMapChip = Resources.Load(m_mapResourcesAddress + m_mapPrefabName) as GameObject;
        if (m_usedMapChip != null)
        {
            Ref.Create2();
        }
        else
        {
            // A cached field bundle under another name is unloaded before the download starts.
            if (PhotonRoomManager.Ref.m_assetBundleCacheField != m_mapPrefabName)
            {
                UnloadAssetBundle();
            }

            // アセットバンドルを取得する
            AssetBundleManagerScript.StartDownLoad(
                m_mapPrefabName, new EventDelegate.Callback(() =>
                {
                    // The callback records the bundle name, so the next Create knows what is
                    // cached, then builds the stage.
                    PhotonRoomManager.Ref.m_assetBundleCacheField = m_mapPrefabName;
                    Ref.Create2();
            }), true);
        }
	}

    public void Create2()
	{
        // Room counts summing below 3, e.g. 1 and 1, are raised to 2×2; 2 and 1 sum to 3 and are
        // kept.
        if (m_MapSettingInfo.m_roomMaxNumX + m_MapSettingInfo.m_roomMaxNumY < 3)
        {
            m_MapSettingInfo.m_roomMaxNumX = 2;
            m_MapSettingInfo.m_roomMaxNumY = 2;
        }
        
        m_MapSettingInfo.m_largeRoomSizeX = m_MapSettingInfo.m_roomMaxNumX;
        m_MapSettingInfo.m_largeRoomSizeY = m_MapSettingInfo.m_roomMaxNumY;
        // Make returns the grid; its size sets every per-cell array below.
        m_mapData = m_rmMaker.Make(m_MapSettingInfo);
		
		// The jagged copies have the same size as the grid. The two per-cell choice arrays start
		// at 0.
		m_useMapData = new int[m_mapData.GetLength(0)][];
		m_setChipData = new int[m_mapData.GetLength(0)][];
		m_setObjData = new int[m_mapData.GetLength(0)][];
		
		for(int x = 0 ; x < m_mapData.GetLength(0) ; x++)
		{
			m_useMapData[x] = new int[m_mapData.GetLength(1)];
			m_setChipData[x] = new int[m_mapData.GetLength(1)];
			m_setObjData[x] = new int[m_mapData.GetLength(1)];
			for(int y = 0 ; y < m_mapData.GetLength(1) ; y++)
			{
				m_useMapData[x][y] = m_mapData[x,y];
			}
		}

		// InitGeneratorList must follow Make, because roomCount on random maps comes from the
		// generated rooms.
		InitGeneratorList(roomCount);
		
        StageBulid(m_useMapData);
        
		m_multiMeshBaker.ClearMesh();
        // Arms Update's one-time player placement and bake.
        m_scanFlag = true;
	}



	void OnLeftRoom()
	{
		// Destroy is deferred to the end of the frame, so childCount stays stable while the loops
		// index over it.
		m_scanFlag = false;
		
		m_getMapData = null;
		
		m_useMapData = null;
		
		for(int i = 0 ; i < m_randomObjRoot.transform.childCount ; i++)
		{
			Transform child = m_randomObjRoot.transform.GetChild(i);
			
			Destroy(child.gameObject);
		}
		
		for(int i = 0 ; i < m_obstacleObjRoot.transform.childCount ; i++)
		{
			Transform child = m_obstacleObjRoot.transform.GetChild(i);
			
			Destroy(child.gameObject);
		}

		if(m_bgSprite) { Destroy(m_bgSprite); }

		for(int i = 0 ; i < m_otherObjRoot.transform.childCount ; i++)
		{
			Transform child = m_otherObjRoot.transform.GetChild(i);
			
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Loads the map, sets the grid origin, builds generator data, places generator chips on random
	/// maps and then analyses the map model. After that it spawns networked objects, instantiates
	/// every cell plus an outer ring, and destroys the model.
	/// </summary>
	private void StageBulid(int[][] map_data)
	{
        ResourceMapLoad();

		m_stageSizeX = map_data.Length;
		// An empty grid gives a height of 0.
		m_stageSizeY = (map_data.Length <= 0) ? 0 : map_data[0].Length;
		
		m_withWater = false;

		float MapCenterOffsetX = 0f;
		float MapCenterOffsetY = 0f;

		//偶数時用 真ん中のタイルを基準にするため
		MapCenterOffsetX = m_MapSettingInfo.m_roomMaxNumX % 2 == 1 ? 0.0f : 0.5f; //部屋の大きさが偶数の場合１タイルの半分だけずらす
		// An even room count adds 0.5 to the origin, so with 21 columns m_startX is 52.5 - 2.5 +
		// 0.5 = 50.5 instead of 50.
		MapCenterOffsetY = m_MapSettingInfo.m_roomMaxNumY % 2 == 1 ? 0.0f : 0.5f;

		m_startX = (m_stageSizeX*m_scale *0.5f) - (m_scale*0.5f) + MapCenterOffsetX;
		m_startY = (m_stageSizeY*m_scale *0.5f) - (m_scale*0.5f) + MapCenterOffsetY;

		// Used only to log how long building took.
		float startTime = Time.realtimeSinceStartup;

		// ジェネレーター情報の構築
		m_generatorInfo = new List<Generator>();
		{
			// The six blocks differ only in gen number and chip id; every block also copies the
			// shared invisible-enemy fields.
			Generator generator = new Generator();
            generator.m_chipId = 10;
			generator.m_prefabName = m_questData.m_gen1Name;
			generator.m_hp = m_questData.m_gen1HP;
			generator.m_roomNoMin = m_questData.m_gen1RoomNoMin;
			generator.m_roomNoMax = m_questData.m_gen1RoomNoMax;
			generator.m_enemyCount = m_questData.m_gen1Storage;
			generator.m_activeEnemyMax = m_questData.m_gen1limit;
			generator.m_waitTime = m_questData.m_gen1Interval;
			generator.m_enemy1 = m_questData.m_gen1EnemyNo1;
			generator.m_enemy1AI = m_questData.m_gen1EnemyNo1AI;
			generator.m_enemy2 = m_questData.m_gen1EnemyNo2;
			generator.m_enemy2AI = m_questData.m_gen1EnemyNo2AI;
			generator.m_enemy2Rate = m_questData.m_gen1RareRate;
			generator.m_enemy2Max = m_questData.m_gen1RareMax;
			generator.m_wayEnemyCount = m_questData.m_wayEnemyCount;
			generator.m_wayEnemy = m_questData.m_wayEnemy;
			m_generatorInfo.Add(generator);
		}
		{
			Generator generator = new Generator();
            generator.m_chipId = 11;
			generator.m_prefabName = m_questData.m_gen2Name;
			generator.m_hp = m_questData.m_gen2HP;
			generator.m_roomNoMin = m_questData.m_gen2RoomNoMin;
			generator.m_roomNoMax = m_questData.m_gen2RoomNoMax;
			generator.m_enemyCount = m_questData.m_gen2Storage;
			generator.m_activeEnemyMax = m_questData.m_gen2limit;
			generator.m_waitTime = m_questData.m_gen2Interval;
			generator.m_enemy1 = m_questData.m_gen2EnemyNo1;
			generator.m_enemy1AI = m_questData.m_gen2EnemyNo1AI;
			generator.m_enemy2 = m_questData.m_gen2EnemyNo2;
			generator.m_enemy2AI = m_questData.m_gen2EnemyNo2AI;
			generator.m_enemy2Rate = m_questData.m_gen2RareRate;
			generator.m_enemy2Max = m_questData.m_gen2RareMax;
			generator.m_wayEnemyCount = m_questData.m_wayEnemyCount;
			generator.m_wayEnemy = m_questData.m_wayEnemy;
			m_generatorInfo.Add(generator);
		}
		{
			Generator generator = new Generator();
			generator.m_chipId = 12;
			generator.m_prefabName = m_questData.m_gen3Name;
			generator.m_hp = m_questData.m_gen3HP;
			generator.m_roomNoMin = m_questData.m_gen3RoomNoMin;
			generator.m_roomNoMax = m_questData.m_gen3RoomNoMax;
			generator.m_enemyCount = m_questData.m_gen3Storage;
			generator.m_activeEnemyMax = m_questData.m_gen3limit;
			generator.m_waitTime = m_questData.m_gen3Interval;
			generator.m_enemy1 = m_questData.m_gen3EnemyNo1;
			generator.m_enemy1AI = m_questData.m_gen3EnemyNo1AI;
			generator.m_enemy2 = m_questData.m_gen3EnemyNo2;
			generator.m_enemy2AI = m_questData.m_gen3EnemyNo2AI;
			generator.m_enemy2Rate = m_questData.m_gen3RareRate;
			generator.m_enemy2Max = m_questData.m_gen3RareMax;
			generator.m_wayEnemyCount = m_questData.m_wayEnemyCount;
			generator.m_wayEnemy = m_questData.m_wayEnemy;
			m_generatorInfo.Add(generator);
		}
		{
			Generator generator = new Generator();
			generator.m_chipId = 13;
			generator.m_prefabName = m_questData.m_gen4Name;
			generator.m_hp = m_questData.m_gen4HP;
			generator.m_roomNoMin = m_questData.m_gen4RoomNoMin;
			generator.m_roomNoMax = m_questData.m_gen4RoomNoMax;
			generator.m_enemyCount = m_questData.m_gen4Storage;
			generator.m_activeEnemyMax = m_questData.m_gen4limit;
			generator.m_waitTime = m_questData.m_gen4Interval;
			generator.m_enemy1 = m_questData.m_gen4EnemyNo1;
			generator.m_enemy1AI = m_questData.m_gen4EnemyNo1AI;
			generator.m_enemy2 = m_questData.m_gen4EnemyNo2;
			generator.m_enemy2AI = m_questData.m_gen4EnemyNo2AI;
			generator.m_enemy2Rate = m_questData.m_gen4RareRate;
			generator.m_enemy2Max = m_questData.m_gen4RareMax;
			generator.m_wayEnemyCount = m_questData.m_wayEnemyCount;
			generator.m_wayEnemy = m_questData.m_wayEnemy;
			m_generatorInfo.Add(generator);
		}
		{
			Generator generator = new Generator();
            generator.m_chipId = 14;
			generator.m_prefabName = m_questData.m_gen5Name;
			generator.m_hp = m_questData.m_gen5HP;
			generator.m_roomNoMin = m_questData.m_gen5RoomNoMin;
			generator.m_roomNoMax = m_questData.m_gen5RoomNoMax;
			generator.m_enemyCount = m_questData.m_gen5Storage;
			generator.m_activeEnemyMax = m_questData.m_gen5limit;
			generator.m_waitTime = m_questData.m_gen5Interval;
			generator.m_enemy1 = m_questData.m_gen5EnemyNo1;
			generator.m_enemy1AI = m_questData.m_gen5EnemyNo1AI;
			generator.m_enemy2 = m_questData.m_gen5EnemyNo2;
			generator.m_enemy2AI = m_questData.m_gen5EnemyNo2AI;
			generator.m_enemy2Rate = m_questData.m_gen5RareRate;
			generator.m_enemy2Max = m_questData.m_gen5RareMax;
			generator.m_wayEnemyCount = m_questData.m_wayEnemyCount;
			generator.m_wayEnemy = m_questData.m_wayEnemy;
			m_generatorInfo.Add(generator);
		}
		{
			Generator generator = new Generator();
            generator.m_chipId = 15;
			generator.m_prefabName = m_questData.m_gen6Name;
			generator.m_hp = m_questData.m_gen6HP;
			generator.m_roomNoMin = m_questData.m_gen6RoomNoMin;
			generator.m_roomNoMax = m_questData.m_gen6RoomNoMax;
			generator.m_enemyCount = m_questData.m_gen6Storage;
			generator.m_activeEnemyMax = m_questData.m_gen6limit;
			generator.m_waitTime = m_questData.m_gen6Interval;
			generator.m_enemy1 = m_questData.m_gen6EnemyNo1;
			generator.m_enemy1AI = m_questData.m_gen6EnemyNo1AI;
			generator.m_enemy2 = m_questData.m_gen6EnemyNo2;
			generator.m_enemy2AI = m_questData.m_gen6EnemyNo2AI;
			generator.m_enemy2Rate = m_questData.m_gen6RareRate;
			generator.m_enemy2Max = m_questData.m_gen6RareMax;
			// Only generator six reads a rare timer and can be forced rare.
			generator.m_enemy2Timer = m_questData.m_gen6RareTimer;
			generator.m_isRareEnemy = false;
            bool isRare = false;
            // Any one of the server mission flag, the debug checkbox or the static m_isRareEnemy
            // makes it rare.
            if (StorageData.m_missionStartInfo != null && StorageData.m_missionStartInfo.m_mission_start_R != null)
            {
                if (StorageData.m_missionStartInfo.m_mission_start_R.rare_enemy_flag == 1)
                {
                    isRare = true;
                }
            }
            // デバッグ時にデバッグのチェックボックスを見てレアを出現させる判定
            if (MissionManager.Ref.m_debugUI && RareEnemyCheckBox.Ref != null && RareEnemyCheckBox.Ref.IsCheck)
            {
                isRare = true;
            }

            if (m_isRareEnemy) { isRare = true; }
            if (isRare)
            {
                // A forced rare spawns with a 100 % rate, at most once.
                generator.m_enemy2Rate = 100.0f;
                generator.m_enemy2Max = 1;
                generator.m_isRareEnemy = true;
            }
			generator.m_wayEnemyCount = m_questData.m_wayEnemyCount;
			generator.m_wayEnemy = m_questData.m_wayEnemy;
			m_generatorInfo.Add(generator);
		}

		// Cleared only by the random-map branch below, so fixed and space maps keep it true.
		m_geneObjNotFound = true;

		// 置き場所が無いときの部屋配置
		if (!IsFixedOrSpace)
		{
			// For each room, the chip ids of named generators whose inclusive range covers it are
			// collected. With gen1 in 0 to 2 and gen2 in 2 to 2, room 2 gets [10, 11].
			for (int roomNo = 0; roomNo < roomCount; ++roomNo)
			{
				List<int> genType = new List<int>();
				foreach (Generator currentGenerator in m_generatorInfo)
				{
					if (string.IsNullOrEmpty(currentGenerator.m_prefabName)) { continue; }
					if (currentGenerator.m_roomNoMin <= roomNo && roomNo <= currentGenerator.m_roomNoMax)
					{
						genType.Add(currentGenerator.m_chipId);
					}
				}

				if (0 < genType.Count)
				{
					// その部屋にジェネの置き場所が存在しない場合の回避を行う
					int marginXY = 1;
					RandomMapMaker.RoomInfo info = GetRoomInfo(roomNo);
					// A one-chip border is excluded: a 6×5 room offers a 4×3 area. Cells are rx =
					// x + centre.x - sx/2, so centre 10 and sx 4 give 8 to 11.
					int sx = info.m_sizeX - marginXY * 2;
					int sy = info.m_sizeY - marginXY * 2;
					List<IPos2> list = new List<IPos2>();
					for (int x = 0; x < sx; ++x)
					{
						for (int y = 0; y < sy; ++y)
						{
							int rx = x + info.m_center.x - (sx / 2);
							int ry = y + info.m_center.y - (sy / 2);

							// Only ObstacleNone cells can take a generator.
							if (map_data[rx][ry] == (int)RandomMapMaker.ChipType.ObstacleNone)
							{
								list.Add(new IPos2(rx, ry));
							}
						}
					}

					// ランダムアレンジ
					int len = list.Count;
					// len random pair swaps mix the candidate cells.
					for (int i = 0; i < len; ++i)
					{
						int src = UnityEngine.Random.Range(0, len);
						int targ = UnityEngine.Random.Range(0, len);
						IPos2 cpos = list[src];
						list[src] = list[targ];
						list[targ] = cpos;
					}

					// The first genType.Count shuffled cells receive the chip ids, so the room
					// needs at least as many candidate cells as generators.
					for (int i = 0; i < genType.Count; ++i)
					{
						IPos2 cpos = list[i];
						int x = cpos.x;
						int y = cpos.y;
						int chip = (int)genType[i];
						map_data[x][y] = chip;
					}

				}
			}
			// From here SetChip spawns real generators on generator chips.
			m_geneObjNotFound = false;
		}



		// The instance is only a parts source and is destroyed at the end of this method.
		GameObject useMap = Instantiate(m_usedMapChip) as GameObject;
		m_objChip = new List<GameObject>();
		m_doorChip = new List<GameObject>();
		
		// Fifteen slots, one per two-digit tile number read from model names.
		m_parts = new List<GameObject>[15];
		m_hitparts = new List<GameObject>[15];
		
		for(int i = 0 ; i < m_parts.Length ; i++)
		{
			m_parts[i] = new List<GameObject>();
			m_hitparts[i] = new List<GameObject>();
		}
		
		if(IsFixedOrSpace)
		{
			_FixedMapModelAnalyze(useMap);
		}
		else
		{
			_RandomMapModelAnalyze(useMap);
		}

		if(m_geneObjNotFound)
		{
			Debug.Log("ジェネレーター候補が見つかりません");
		}
		
		Debug.Log("map_data.Length : " + m_stageSizeX + ","+ m_stageSizeY);

		//クエスト設定の配置用にクエストナンバーを参照して実行
		m_questSetting = useMap.GetComponent<QuestSetting>();
		// QuestSetting's static accessors below refer to the setup done here.
		if (m_questSetting != null)
		{
			m_questSetting.Setup(m_questData.m_no);

            // 親と子がそれぞれ配布するとプレイヤーは2つのテイムオブジェクトを所持します
            // それ対策
            if (photonView.isMine)
            {
                //ジェネレーターの登録
                int count = QuestSetting.GeneratorCount;
                for (int genCount = 0; genCount < count; ++genCount)
                {
                    // Each of the GeneratorCount heads is followed through its m_link chain, so
                    // linked generators are spawned too.
                    for (QuestSetting.Generator currentGenerator = QuestSetting.GetGenerator(genCount); currentGenerator != null; currentGenerator = currentGenerator.m_link)
                    {
                        string prefabName = string.Empty;
                        int cid = -1;
                        bool isJump = true;
                        int hp = m_MapSettingInfo.m_objHP;
                        bool isJumOver = m_MapSettingInfo.m_objJumpOver;
                        // m_csvbGenId counts from 1. The field size is stored on the shared entry,
                        // so it holds the size of the last quest generator processed with that id.
                        cid = currentGenerator.m_csvbGenId - 1;
                        Generator generatorInfo = m_generatorInfo[cid];
                        generatorInfo.m_reactionRange = currentGenerator.m_fieldSize;
                        prefabName = generatorInfo.m_prefabName;
                        // A positive generator HP makes it destructible with that HP; otherwise
                        // the map-wide object HP and jump-over setting apply.
                        if (generatorInfo.m_hp > 0)
                        {
                            isJump = false;
                            hp = generatorInfo.m_hp;
                            isJumOver = true;
                        }

                        if (!string.IsNullOrEmpty(prefabName))
                        {
                            Vector3 pos = QuestSetting.GetGeneratorPosition(currentGenerator);
                            Quaternion rot = new Quaternion();
                            rot.Set(0, 0, 0, 0);
                            // Spawned at the origin; SetInfo supplies the real position and the
                            // reaction range as uniform scale.
                            GameObject obj = PhotonNetwork.InstantiateSceneObject("Prefabs/Action/PhotonStageObject", Vector3.zero, rot, 0, null);

                            PhotonStageObject stageObj = obj.GetComponent<PhotonStageObject>();
                            stageObj.SetInfo(prefabName, m_obstacleObjRoot.name, pos, ((Vector3.one) * generatorInfo.m_reactionRange), new Vector3(0, 0, 0), hp, isJump, isJumOver, m_generateEnemy, m_questData.m_no, cid);
                            stageObj.SetQuestSettingGenerater(currentGenerator, genCount);
                        }
                    }
                }
                // 障害物の配置
                int barricadeCount = QuestSetting.BarricadeCount;

                for (int id = 0; id < barricadeCount; ++id)
                {
                    QuestSetting.Barricade barricade = QuestSetting.GetBarricade(id);
                    string prefabName = string.Empty;
                    bool isJump = true;
                    int hp = barricade.m_hp;
                    bool isJumOver = false;
                    // The prefab name is always set, so every barricade is spawned; a HP of 0 or
                    // more clears isJump.
                    prefabName = "Barricade" + barricade.m_id;
                    if (hp >= 0)
                    {
                        isJump = false;
                    }

                    if (!string.IsNullOrEmpty(prefabName))
                    {
                        Vector3 pos = new Vector3(barricade.m_pos.x, 0, barricade.m_pos.y);
                        Quaternion rot = new Quaternion();
                        rot.Set(0, 0, 0, 0);
                        GameObject obj = PhotonNetwork.InstantiateSceneObject("Prefabs/Action/PhotonStageObject", Vector3.zero, rot, 0, null);

                        PhotonStageObject stageObj = obj.GetComponent<PhotonStageObject>();
                        // The barricade's item value travels in the slot that carries the
                        // generator index for generators.
                        stageObj.SetInfo(prefabName, m_obstacleObjRoot.name, pos, new Vector3(m_scale, m_scale, m_scale), new Vector3(0, 0, 0), hp, isJump, isJumOver, false, m_questData.m_no, (int)barricade.m_item);
                    }
                }
            }
		}
		
		// プレイヤーのスポーン設定用マップチップ設置
		RandomMapMaker.RoomInfo roomInfo0 = GetRoomInfo(0);
		// With no room 0 the spawn point falls back to chip (0, 0).
		float cx = roomInfo0 == null ? 0f : roomInfo0.m_centerFloat.x;
		float cy = roomInfo0 == null ? 0f : roomInfo0.m_centerFloat.y;
		//  少し下にずらしておく
		m_spawnObject [0].position = new Vector3 (ChipToWorldPositoinX (cx), -0.8f, ChipToWorldPositoinZ (cy));
		// All four team spawn points share room 0's centre, 0.8 below ground level.
		m_spawnObject [1].position = new Vector3(ChipToWorldPositoinX(cx), -0.8f, ChipToWorldPositoinZ(cy));
		m_spawnObject [2].position = new Vector3(ChipToWorldPositoinX(cx), -0.8f, ChipToWorldPositoinZ(cy));
		m_spawnObject [3].position = new Vector3(ChipToWorldPositoinX(cx), -0.8f, ChipToWorldPositoinZ(cy));
		
		float time;
		// Every grid cell is built in column order.
		for (int x=0 ; x<map_data.Length ; x++)
		{
			for (int y=0 ; y<map_data[0].Length ; y++)
			{
				SetChip((RandomMapMaker.ChipType)map_data[x][y],x,y);
			}
		}

		//外壁
		if(map_data.Length > 0)
		{
			// For a 20×10 grid and width 5, the first pair of loops covers x -5 to 24 on rows 0 to
			// -4 and 10 to 14. The second pair covers columns -1 to -5 and 20 to 24 on rows 0 to
			// 9.
			for(int x = -m_outsideWidth ; x < map_data.Length + m_outsideWidth ; x++)
			{
				for(int y = 0 ; y < m_outsideWidth ; y++)
				{
					SetChip(RandomMapMaker.ChipType.None, x, -y);
					SetChip(RandomMapMaker.ChipType.None, x, map_data[0].Length + y);
				}
			}

			for(int x = 0 ; x < m_outsideWidth ; x++)
			{
				for(int y = 0 ; y < map_data[0].Length ; y++)
				{
					SetChip(RandomMapMaker.ChipType.None, -x - 1, y);
					SetChip(RandomMapMaker.ChipType.None, map_data.Length + x, y);
				}
			}
		}

		time = Time.realtimeSinceStartup - startTime;
		Debug.Log("check time : " + time.ToString("0.00000"));

		// Only instantiated copies are kept; the template instance goes.
		Destroy(useMap);
		// The BG instance is a child of this manager, so it follows its transform.
		if(m_bgPrefab != null)
		{
			m_bgSprite = Instantiate(m_bgPrefab) as GameObject;
			m_bgSprite.transform.parent = this.transform;
			m_bgSprite.transform.localScale = Vector3.one;
			m_bgSprite.transform.localPosition = Vector3.zero;
		}

		m_forceBattleTimeCount = 0.0f;
	}
	
	private void SetChip(RandomMapMaker.ChipType chioNo, int x, int y)
	{
        bool isNotFieldArea = false;
        // Cells of the outer ring lie outside the per-cell arrays, so nothing is recorded for
        // them.
        if (x < 0 || x >= m_setChipData.Length || y < 0 || y >= m_setChipData[0].Length)
        {
            isNotFieldArea = true;
        }
		// Every cell gets its own container under m_randomObjRoot, which Update and MeshBake later
		// scan.
		GameObject useObj = new GameObject("RandomBlock");
		List<GameObject> Obs = new List<GameObject>();
		List<GameObject> setObs = new List<GameObject>();
		
		useObj.transform.parent = m_randomObjRoot.transform;
		
		if(chioNo == RandomMapMaker.ChipType.None)
		{
			// Random.Range(0, 0) returns 0, so an empty parts list still gives a valid index.
			int num = UnityEngine.Random.Range(0,m_parts[0].Count);
            if (photonView.isMine && !isNotFieldArea)
            {
				m_setChipData[x][y] = num;
			}
			
			if(m_parts[0].Count>0)
			{
				GameObject createObj = Instantiate(m_parts[0][num]) as GameObject;
				
				createObj.transform.parent = useObj.transform;
				createObj.transform.position = ChipToWorldPositoin(x,y);
				createObj.transform.localScale = new Vector3(m_scale,m_scale,m_scale);
				
				createObj.GetComponent<MeshRenderer>().receiveShadows = false;
				createObj.GetComponent<MeshRenderer>().castShadows = false;
			}else{
				// With no tile-0 models, every map child whose name contains "00_" is copied.
				foreach(GameObject chips in m_mapChip)
				{
					if(chips.name.IndexOf("00_") != -1)
					{
						GameObject createObj = Instantiate(chips) as GameObject;
						
						createObj.transform.parent = useObj.transform;
						createObj.transform.position = ChipToWorldPositoin(x,y);
						createObj.transform.localScale = new Vector3(m_scale,m_scale,m_scale);
						
						Obs.Add(createObj);
					}
				}
				
				// One copy is kept at random, together with any other copy of the same name.
				if(Obs.Count >= 2)
				{
					int useNo = UnityEngine.Random.Range(0,Obs.Count);
					
					for(int i = 0 ; i < Obs.Count ; i++)
					{
						if(Obs[useNo].name != Obs[i].name)
						{
							Destroy(Obs[i]);
						}
					}
				}
			}
			
		}else{
			// chipCheck reads the eight neighbours, so the cell must not lie on the grid edge.
			chipCheck(x,y);
		
            if (photonView.isMine)
            {
				// Only the owner rolls the variant; other clients build variant 0 unless
				// m_setChipData has been changed.
				m_setChipData[x][y] = UnityEngine.Random.Range(0,m_parts[m_setchip].Count);
			    
			    // Obstacle chips on tile 1 also roll which obstacle object they use.
			    if(m_rmMaker.isObstacle(chioNo) && m_setchip == 1)
			    {
					m_setObjData[x][y] = UnityEngine.Random.Range(0,m_objChip.Count);    
			    }   
            }
			
			if(m_parts[m_setchip].Count>0)
			{
				GameObject createObj = Instantiate(m_parts[m_setchip][m_setChipData[x][y]]) as GameObject;
				
				createObj.transform.parent = useObj.transform;
				createObj.transform.position = ChipToWorldPositoin(x,y);
				createObj.transform.localScale = new Vector3(m_scale,m_scale,m_scale);
				
				createObj.GetComponent<MeshRenderer>().receiveShadows = false;
				createObj.GetComponent<MeshRenderer>().castShadows = false;
				
				// Tiles are static and on Hill Obstacle, the layer that the ground and route casts
				// use.
				createObj.isStatic = true;
				
				createObj.layer = LayerMask.NameToLayer("Hill Obstacle");
				
				Vector3 hitAngle = Vector3.zero;
				
				// Tiles 2, 3, 4, 5, 8, 10 and 11 turn by direction. hitAngle records the same turn
				// so the collision mesh matches; other tiles stay unrotated.
				switch(m_setchip)
				{
				case 2:	
					if(m_setDirection == DIRECTION.North)
					{
						hitAngle = new Vector3(0,0,0);
						createObj.transform.Rotate(new Vector3(0,0,0));
					}else if(m_setDirection == DIRECTION.South){
						hitAngle = new Vector3(0,0,180);
						createObj.transform.Rotate(new Vector3(0,0,180));
					}else if(m_setDirection == DIRECTION.West){
						hitAngle = new Vector3(0,0,270);
						createObj.transform.Rotate(new Vector3(0,0,270));
					}else if(m_setDirection == DIRECTION.East){
						hitAngle = new Vector3(0,0,90);
						createObj.transform.Rotate(new Vector3(0,0,90));
					}
					break;
				case 3:
					if(m_setDirection == DIRECTION.Southwest)
					{
						hitAngle = new Vector3(0,0,180);
						createObj.transform.Rotate(new Vector3(0,0,180));
					}else if(m_setDirection == DIRECTION.Northwest){
						hitAngle = new Vector3(0,0,270);
						createObj.transform.Rotate(new Vector3(0,0,270));
					}else if(m_setDirection == DIRECTION.Southeast){
						hitAngle = new Vector3(0,0,90);
						createObj.transform.Rotate(new Vector3(0,0,90));
					}else if(m_setDirection == DIRECTION.Northeast){
						hitAngle = new Vector3(0,0,0);
						createObj.transform.Rotate(new Vector3(0,0,0));
					}
					break;
				case 4:
					if(m_setDirection == DIRECTION.Southwest)
					{
						hitAngle = new Vector3(0,0,180);
						createObj.transform.Rotate(new Vector3(0,0,180));
					}else if(m_setDirection == DIRECTION.Northwest){
						hitAngle = new Vector3(0,0,270);
						createObj.transform.Rotate(new Vector3(0,0,270));
					}else if(m_setDirection == DIRECTION.Southeast){
						hitAngle = new Vector3(0,0,90);
						createObj.transform.Rotate(new Vector3(0,0,90));
					}else if(m_setDirection == DIRECTION.Northeast){
						hitAngle = new Vector3(0,0,0);
						createObj.transform.Rotate(new Vector3(0,0,0));
					}
					break;
				case 5:
					if(m_setDirection == DIRECTION.North)
					{
						hitAngle = new Vector3(0,0,180);
						createObj.transform.Rotate(new Vector3(0,0,180));
					}else if(m_setDirection == DIRECTION.South){
						hitAngle = new Vector3(0,0,0);
						createObj.transform.Rotate(new Vector3(0,0,0));
					}else if(m_setDirection == DIRECTION.West){
						hitAngle = new Vector3(0,0,90);
						createObj.transform.Rotate(new Vector3(0,0,90));
					}else if(m_setDirection == DIRECTION.East){
						hitAngle = new Vector3(0,0,270);
						createObj.transform.Rotate(new Vector3(0,0,270));
					}
					break;
				case 8:
					if(m_setDirection == DIRECTION.North)
					{
						hitAngle = new Vector3(0,0,0);
						createObj.transform.Rotate(new Vector3(0,0,0));
					}else if(m_setDirection == DIRECTION.East){
						hitAngle = new Vector3(0,0,90);
						createObj.transform.Rotate(new Vector3(0,0,90));
					}
					break;
				case 10:
					if(m_setDirection == DIRECTION.Southwest)
					{
						hitAngle = new Vector3(0,0,180);
						createObj.transform.Rotate(new Vector3(0,0,180));
					}else if(m_setDirection == DIRECTION.Northwest){
						hitAngle = new Vector3(0,0,270);
						createObj.transform.Rotate(new Vector3(0,0,270));
					}else if(m_setDirection == DIRECTION.Southeast){
						hitAngle = new Vector3(0,0,90);
						createObj.transform.Rotate(new Vector3(0,0,90));
					}else if(m_setDirection == DIRECTION.Northeast){
						hitAngle = new Vector3(0,0,0);
						createObj.transform.Rotate(new Vector3(0,0,0));
					}
					break;
				case 11:
					if(m_setDirection == DIRECTION.North)
					{
						hitAngle = new Vector3(0,0,180);
						createObj.transform.Rotate(new Vector3(0,0,180));
					}else if(m_setDirection == DIRECTION.South){
						hitAngle = new Vector3(0,0,0);
						createObj.transform.Rotate(new Vector3(0,0,0));
					}else if(m_setDirection == DIRECTION.West){
						hitAngle = new Vector3(0,0,90);
						createObj.transform.Rotate(new Vector3(0,0,90));
					}else if(m_setDirection == DIRECTION.East){
						hitAngle = new Vector3(0,0,270);
						createObj.transform.Rotate(new Vector3(0,0,270));
					}
					break;
				}
				
				
				int hitChip = -1;
				
				// Strips three leading characters and the seven of "(Clone)" that Instantiate
				// appends, leaving the text that the matching Hit model must contain.
				string searchName = UtilityScript.StringRemove(createObj.name,0,3);
				searchName = UtilityScript.StringRemove(searchName,searchName.Length - 7);
				
				for(int i = 0 ; i < m_hitparts[m_setchip].Count ; i++)
				{
					if(m_hitparts[m_setchip][i].name.IndexOf(searchName) != -1)
					{
						hitChip = i;
						break;
					}
				}
				
				// Without a match, the first hit model of the tile is used.
				if(hitChip == -1)
				{
					hitChip = 0;
				}
				
				GameObject hitMesh = Instantiate(m_hitparts[m_setchip][hitChip]) as GameObject;
				
				hitMesh.transform.parent = useObj.transform;
				
				hitMesh.transform.position = createObj.transform.position;
				  
				hitMesh.transform.Rotate(hitAngle);
				
				// The collision mesh is doubled along its local z.
				hitMesh.transform.localScale = new Vector3(m_scale,m_scale,m_scale * 2);
				
				// 障害物の登録
				if(photonView.isMine)
				{
                    // Only the owner spawns networked objects. Obstacles and generators both need
                    // m_objChip to be non-empty, because its entry sets their height.
                    if (m_rmMaker.isObstacle(chioNo) || m_rmMaker.isGenerator(chioNo))
                    {
						if(m_objChip.Count>0)
						{
							string createObjName = string.Empty;
							int cid = -1;
							bool isInvincible = m_MapSettingInfo.m_objInvincible;
							int hp = m_MapSettingInfo.m_objHP;
							bool isJump = m_MapSettingInfo.m_objJumpOver;
		                    // Obstacle chips use an object model only on plain tile 1.
		                    if (m_rmMaker.isObstacle(chioNo) && m_setchip == 1)
							{
								createObjName = m_objChip[m_setObjData[x][y]].name;
							}
                            else if (m_rmMaker.isGenerator(chioNo))
                            {
                                if (!m_geneObjNotFound)
                                {
                                    // Chip ids start at 10 for the first generator; a positive HP
                                    // makes it destructible, with isJump true.
                                    cid = (int)chioNo - 10;
                                    Generator generatorInfo = m_generatorInfo[cid];
                                    createObjName = generatorInfo.m_prefabName;
                                    if (generatorInfo.m_hp > 0)
                                    {
                                        isInvincible = false;
                                        hp = generatorInfo.m_hp;
                                        isJump = true;
                                    }
                                }
                                else
                                {
                                    // Without placed generators, a generator chip spawns an
                                    // ordinary obstacle object instead.
                                    createObjName = m_objChip[m_setObjData[x][y]].name;
                                }
							}

							if(!string.IsNullOrEmpty(createObjName))
							{

								Quaternion rot = new Quaternion();
								rot.Set(0, 0, 0, 0);
								GameObject obj = PhotonNetwork.InstantiateSceneObject("Prefabs/Action/PhotonStageObject", Vector3.zero, rot, 0, null);
								PhotonStageObject stageObj = obj.GetComponent<PhotonStageObject>();
                                // Height comes from the chosen object model's local y, using
                                // m_setObjData for generators as well.
                                stageObj.SetInfo(createObjName, m_obstacleObjRoot.name, new Vector3(ChipToWorldPositoinX(x), m_objChip[m_setObjData[x][y]].transform.localPosition.y, ChipToWorldPositoinZ(y)), new Vector3(m_scale, m_scale, m_scale), new Vector3(0, 0, 0), hp, isInvincible, isJump, m_generateEnemy, m_questData.m_no, cid);
							}
						}

                    }
                    else if (chioNo == RandomMapMaker.ChipType.Doorway)
                    {
                        // ドアっぽいオブジェクトの配置

                        //最初の部屋に繋がるドアには配置しない
                        Vector3 createPos = createObj.transform.position;
                        // Doors that open into room 0 get no door piece.
                        bool isHit = false;
                        RandomMapMaker.RoomInfo info = Ref.RandomMapMaker.GetRoomInfoFromDoor(x, y);
                        if (info != null && 0 == info.m_no)
                        {
                            isHit = true;
                        }

						// 障害物を配置する
						if (0 < m_doorChip.Count && !isHit)
						{
							// One piece goes on each side whose neighbour is a doorway outside any
							// room, turned to face it. A further doorway on the diagonal shifts
							// the piece sideways by m_scale * 0.25 - 0.38, which is 0.87 at scale
							// 5.
							List<float> angles = new List<float>();
							List<Vector3> positions = new List<Vector3>();

							if (m_useMapData[x - 1][y] == (int)RandomMapMaker.ChipType.Doorway && m_rmMaker.GetRoomInfo(x - 1, y) == null)
							{
								angles.Add(90);
                                createPos = createObj.transform.position;
                                createPos.x -= (float)(m_scale * 0.5f);
                                if (m_useMapData[x - 1][y - 1] == (int)RandomMapMaker.ChipType.Doorway) { createPos.z -= (float)(m_scale * 0.25f - 0.38f); }
                                if (m_useMapData[x - 1][y + 1] == (int)RandomMapMaker.ChipType.Doorway) { createPos.z += (float)(m_scale * 0.25f - 0.38f); }
                                positions.Add(createPos);
							}
							if (m_useMapData[x + 1][y] == (int)RandomMapMaker.ChipType.Doorway && m_rmMaker.GetRoomInfo(x + 1, y) == null)
							{
								angles.Add(270);
                                createPos = createObj.transform.position;
                                createPos.x += (float)(m_scale * 0.5f);
                                if (m_useMapData[x + 1][y - 1] == (int)RandomMapMaker.ChipType.Doorway) { createPos.z -= (float)(m_scale * 0.25f - 0.38f); }
                                if (m_useMapData[x + 1][y + 1] == (int)RandomMapMaker.ChipType.Doorway) { createPos.z += (float)(m_scale * 0.25f - 0.38f); }
                                positions.Add(createPos);
							}
							if (m_useMapData[x][y - 1] == (int)RandomMapMaker.ChipType.Doorway && m_rmMaker.GetRoomInfo(x, y - 1) == null)
							{
								angles.Add(0);
                                createPos = createObj.transform.position;
                                createPos.z -= (float)(m_scale * 0.5f);
                                if (m_useMapData[x - 1][y - 1] == (int)RandomMapMaker.ChipType.Doorway) { createPos.x -= (float)(m_scale * 0.25f - 0.38f); }
                                if (m_useMapData[x + 1][y - 1] == (int)RandomMapMaker.ChipType.Doorway) { createPos.x += (float)(m_scale * 0.25f - 0.38f); }
                                positions.Add(createPos);
							}
							if (m_useMapData[x][y + 1] == (int)RandomMapMaker.ChipType.Doorway && m_rmMaker.GetRoomInfo(x, y + 1) == null)
							{
								angles.Add(180);
                                createPos = createObj.transform.position;
                                createPos.z += (float)(m_scale * 0.5f);
                                if (m_useMapData[x - 1][y + 1] == (int)RandomMapMaker.ChipType.Doorway) { createPos.x -= (float)(m_scale * 0.25f - 0.38f); }
                                if (m_useMapData[x + 1][y + 1] == (int)RandomMapMaker.ChipType.Doorway) { createPos.x += (float)(m_scale * 0.25f - 0.38f); }
                                positions.Add(createPos);
							}

							for (int i = 0; i < positions.Count; ++i)
							{
								Quaternion rot = new Quaternion();
								rot.Set(0, 0, 0, 0);
								GameObject obj = PhotonNetwork.InstantiateSceneObject("Prefabs/Action/PhotonStageObject", Vector3.zero, rot, 0, null);
								PhotonStageObject stageObj = obj.GetComponent<PhotonStageObject>();
								// Every piece uses the first door model.
								stageObj.SetInfo(m_doorChip[0].name, m_obstacleObjRoot.name, positions[i], new Vector3(m_scale, m_scale, m_scale), new Vector3(0, 0, angles[i]), m_MapSettingInfo.m_objHP, true, false, false, m_questData.m_no, -1);
							}
						}
                    }

                }
				
			}else{
				// With no models for the tile number, map children named with that number, e.g.
				// "02_", and directly under the map instance are copied and rotated like the
				// branch above.
				foreach(GameObject chips in m_mapChip)
				{
					if(chips.name.IndexOf(m_setchip.ToString("00") + "_") != -1 && chips.transform.parent.name == m_usedMapChip.name + "(Clone)")
					{
						GameObject createObj = Instantiate(chips) as GameObject;
						
						createObj.transform.parent =  useObj.transform;
						createObj.transform.position = ChipToWorldPositoin(x,y);
						
						// Copies with "h" in their name get a flat z scale of 1.5 and are tracked
						// separately.
						if(chips.name.IndexOf("h") != -1)
						{
							createObj.transform.localScale = new Vector3(m_scale,m_scale,1.5f);
							setObs.Add(createObj);
						}else{
							createObj.transform.localScale = new Vector3(m_scale,m_scale,m_scale);
							Obs.Add(createObj);
						}

						switch(m_setchip)
						{
						case 2:
							if(m_setDirection == DIRECTION.North)
							{
								createObj.transform.Rotate(new Vector3(0,0,0));
							}else if(m_setDirection == DIRECTION.South){
								createObj.transform.Rotate(new Vector3(0,0,180));
							}else if(m_setDirection == DIRECTION.West){
								createObj.transform.Rotate(new Vector3(0,0,270));
							}else if(m_setDirection == DIRECTION.East){
								createObj.transform.Rotate(new Vector3(0,0,90));
							}
							break;
						case 3:
							if(m_setDirection == DIRECTION.Southwest)
							{
								createObj.transform.Rotate(new Vector3(0,0,180));
							}else if(m_setDirection == DIRECTION.Northwest){
								createObj.transform.Rotate(new Vector3(0,0,270));
							}else if(m_setDirection == DIRECTION.Southeast){
								createObj.transform.Rotate(new Vector3(0,0,90));
							}else if(m_setDirection == DIRECTION.Northeast){
								createObj.transform.Rotate(new Vector3(0,0,0));
							}
							break;
						case 4:
							if(m_setDirection == DIRECTION.Southwest)
							{
								createObj.transform.Rotate(new Vector3(0,0,180));
							}else if(m_setDirection == DIRECTION.Northwest){
								createObj.transform.Rotate(new Vector3(0,0,270));
							}else if(m_setDirection == DIRECTION.Southeast){
								createObj.transform.Rotate(new Vector3(0,0,90));
							}else if(m_setDirection == DIRECTION.Northeast){
								createObj.transform.Rotate(new Vector3(0,0,0));
							}
							break;
						case 5:
							if(m_setDirection == DIRECTION.North)
							{
								createObj.transform.Rotate(new Vector3(0,0,180));
							}else if(m_setDirection == DIRECTION.South){
								createObj.transform.Rotate(new Vector3(0,0,0));
							}else if(m_setDirection == DIRECTION.West){
								createObj.transform.Rotate(new Vector3(0,0,90));
							}else if(m_setDirection == DIRECTION.East){
								createObj.transform.Rotate(new Vector3(0,0,270));
							}
							break;
						case 8:
							if(m_setDirection == DIRECTION.North)
							{
								createObj.transform.Rotate(new Vector3(0,0,0));
							}else if(m_setDirection == DIRECTION.East){
								createObj.transform.Rotate(new Vector3(0,0,90));
							}
							break;
						case 10:
							if(m_setDirection == DIRECTION.Southwest)
							{
								createObj.transform.Rotate(new Vector3(0,0,180));
							}else if(m_setDirection == DIRECTION.Northwest){
								createObj.transform.Rotate(new Vector3(0,0,270));
							}else if(m_setDirection == DIRECTION.Southeast){
								createObj.transform.Rotate(new Vector3(0,0,90));
							}else if(m_setDirection == DIRECTION.Northeast){
								createObj.transform.Rotate(new Vector3(0,0,0));
							}
							break;
						case 11:
							if(m_setDirection == DIRECTION.North)
							{
								createObj.transform.Rotate(new Vector3(0,0,180));
							}else if(m_setDirection == DIRECTION.South){
								createObj.transform.Rotate(new Vector3(0,0,0));
							}else if(m_setDirection == DIRECTION.West){
								createObj.transform.Rotate(new Vector3(0,0,90));
							}else if(m_setDirection == DIRECTION.East){
								createObj.transform.Rotate(new Vector3(0,0,270));
							}
							break;
						}
					}
				}
				
				if(Obs.Count >= 2)
				{
					int useNo = UnityEngine.Random.Range(0,Obs.Count);
					
					// The kept "h" copy is the one whose name equals the chosen copy's name with
					// "h" inserted before "(Clone)".
					string useName = Obs[useNo].name.Insert(Obs[useNo].name.Length - 7,"h");
					
					for(int i = 0 ; i < setObs.Count ; i++)
					{
						if(useName != setObs[i].name)
						{
							Destroy(setObs[i]);
						}
					}
					
					for(int i = 0 ; i < Obs.Count ; i++)
					{
						if(Obs[useNo].name != Obs[i].name)
						{
							Destroy(Obs[i]);
						}
					}
					
				}
			}
		}
	}

	//Prefabの名前からモデルを分解して、作業用の配列に入れる
	private void _RandomMapModelAnalyze(GameObject useMap)
	{
		Transform[] allChild = useMap.GetComponentsInChildren<Transform>();
		
		// The root is skipped, so the array is one shorter than the transform list.
		m_mapChip = new GameObject[allChild.Length-1];
		
		int i = 0;
		
		foreach(Transform chips in allChild)
		{
			if(chips.name != useMap.name)
			{
				m_mapChip[i] = chips.gameObject;

				int no = 0;
				
				try
				{
					// A name too short or not numeric at characters 3-4 leaves the index at 0.
					no = int.Parse(chips.name.Substring(3,2));
				}catch{
				}

				// Tests run in this order, so a name containing both "Map" and "Hit" counts as
				// Map.
				if(chips.name.IndexOf("Map") != -1)
				{
					m_parts[no].Add(chips.gameObject);
				}else if(chips.name.IndexOf("Hit") != -1){
					m_hitparts[no].Add(chips.gameObject);
				}else if(chips.name.IndexOf("Obj") != -1){
					m_objChip.Add(chips.gameObject);
				}else if(chips.name.IndexOf("Door") != -1){
					m_doorChip.Add(chips.gameObject);
				}else if(chips.name == "BG"){
					m_bgPrefab = chips.gameObject;
				}else{
					// 未知の制御コードを発見　便宜上 CreateChild_で始まるオブジェクトもマッチさせます
					_CreateChildObject(chips);
				}

				++i;
			}
		}
	}

	// 子オブジェクトからPhotonStageManagerと親子関係がない必要なオブジェクトを生成して親オブジェクトにくっつける
	private void _CreateChildObject(Transform chipChild)
	{
		// CreateChild_ objects are copied under m_otherObjRoot. A directional Light_ light passes
		// its rotation, intensity and colour to a directional MainLight; other names are ignored.
		if (chipChild.name.IndexOf("CreateChild_") != -1)
		{
			// 自分の子オブジェクトを生成して、自分の親オブジェクトを移転させて、くっつける
			GameObject createObj = Instantiate(chipChild.gameObject) as GameObject;

			createObj.transform.parent = m_otherObjRoot.transform;
			return;
		}
		else if (chipChild.name.IndexOf("Light_") != -1)
		{
			// マップのライト設定をメインライトに反映する
			Light childLight = chipChild.GetComponent<Light>();
			// Expects a Light component on any child named Light_.
			if(childLight.type == LightType.Directional)
			{
				GameObject mainLight = GameObject.Find("MainLight");
				if(mainLight != null)
				{
					Light rightScroll = mainLight.GetComponent<Light>();
					if (rightScroll != null && rightScroll.type == LightType.Directional)
					{
						rightScroll.transform.localRotation = childLight.transform.localRotation;
						rightScroll.intensity = childLight.intensity;
						rightScroll.color = childLight.color;
					}
				}
			}
		}
	}

	/// <summary>
	/// 宇宙マップのスクロール
	/// </summary>
	private void UpdateSpaceScroll()
	{
		// Picks a target rate, eases m_spaceScrollRate toward it and moves the 3×3 background
		// around the camera by a wrapping offset. Ground maps skip all of it.
		if (IsGround) { return; }

		float target = 0.0f;
		float rateSpeed = m_rateSpeedMove;
		// Cutscene cameras and chronicle playback always scroll at the move rate.
		if (PlayerCamera.IsPlayingDirectionCamera() || ChronicleManager.Ref.IsPlaying())
		{
			target = m_spaceScrollRateMove;
		}
		else
		{
			// プレイヤーの移動で変化
			if (Ref.CheckActiveBattleField())
			{
				// A shown battle field slows the scroll to a quarter and eases more slowly.
				target = m_spaceScrollRateBattleField;
				rateSpeed = m_rateSpeedBattleField;
			}
			else
			{
				GameObject player = MissionManager.Ref.PlayerObject;
				if (player != null)
				{
					ActionControllerScript actC = player.GetComponent<ActionControllerScript>();
					if (actC != null)
					{
						switch(actC.CurrentMoveState)
						{
							case ActionControllerScript.MOVE_STATE.RUN:
							case ActionControllerScript.MOVE_STATE.DASH:
								target = m_spaceScrollRateMove;
								break;
						}
					}
				}
			}
		}
		// Each call moves toward the target by rateSpeed times the scaled frame time. Standing
		// still without a battle field targets 0.
		m_spaceScrollRate = UtilityScript.Adjust(m_spaceScrollRate, target, rateSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale);
        Transform pc = PlayerCamera.GetLookatTransform;
        if (pc != null && m_randomObjRoot != null)
        {
            // The root follows the camera's look target on x and z, so the copies always surround
            // it.
            Vector3 pos = new Vector3(pc.position.x, 0.0f, pc.position.z);

            pos += m_spaceScrollOffset;
            pos.x -= SpaceScrollModelSize * 0.5f;
            pos.z -= SpaceScrollModelSize * 0.5f;

            m_randomObjRoot.transform.position = pos;

            // Right scrolling uses a fixed speed along +x; otherwise the player's facing sets the
            // direction, and without a player the previous frame's vector is kept.
            if (Ref.m_RightScrollSpace)
            {
                m_spaceScrollForward = new Vector3(m_spaceScrollStarSpeed * Time.deltaTime, 0, 0);
            }
            else
            {
                GameObject player = MissionManager.Ref.PlayerObject;
                if (player != null)
                {
                    m_spaceScrollForward = player.transform.forward.normalized * m_spaceScrollStarSpeed * Time.deltaTime;
                }
            }
            m_spaceScrollForward *= m_spaceScrollRate;

            // The offset moves against the forward motion, so the background flows backwards.
            // Mathf.Repeat keeps it in [0, 70): -3 wraps to 67.
            m_spaceScrollOffset -= m_spaceScrollForward;
            m_spaceScrollOffset.x = Mathf.Repeat(m_spaceScrollOffset.x, SpaceScrollModelSize);
            m_spaceScrollOffset.z = Mathf.Repeat(m_spaceScrollOffset.z, SpaceScrollModelSize);
        }
    }


	// 固定シーンの解析
	private void _FixedMapModelAnalyze(GameObject useMap)
	{
		// マップ描画用のTransform
		Transform mapFrame = useMap.transform.FindChild("MAP");
		// 見えているマップはスケールをスタジオ用から1に戻す
		mapFrame.localScale = Vector3.one;
		// Requires children named MAP and TERR1; the grid root is reset so the map sits at world
		// origin.
		m_randomObjRoot.transform.position = Vector3.zero;
		m_randomObjRoot.transform.rotation = Quaternion.identity;

		// マップ描画用オブジェクト
		Transform terrainOrg = mapFrame.transform.FindChild("TERR1");

		//
		// 障害物の処理
		//

		// Barricadeだけは、オブジェクトを記録
		Transform barricade = useMap.transform.FindChild("Barricade");
		// Only children whose names start with "Barricade" are recorded.
		if (barricade != null)
		{
			for (int i = 0; i < barricade.childCount; i++)
			{
				Transform obj = barricade.GetChild(i);
				if (obj.gameObject.name.StartsWith("Barricade"))
				{
					m_objChip.Add(obj.gameObject);
				}
			}
		}


		switch (m_MapSettingInfo.m_makeType)
		{
			case MapSettingInfo.MakeType.Space:

				for (int i = 0; i < SpaceScrollObjectCountXZ; ++i)
				{
					for (int j = 0; j < SpaceScrollObjectCountXZ; ++j)
					{
						GameObject cloneMap = Instantiate(terrainOrg.gameObject) as GameObject;
						cloneMap.transform.parent = m_randomObjRoot.transform;
						// Copies are centred on the origin: i = 0, 1, 2 gives x = -70, 0, 70.
						cloneMap.transform.position = new Vector3(SpaceScrollModelSize * i - SpaceScrollModelSize * (SpaceScrollObjectCountXZ - 1) * 0.5f, 0.0f, SpaceScrollModelSize * j - SpaceScrollModelSize * (SpaceScrollObjectCountXZ - 1) * 0.5f);
						m_objChip.Add(cloneMap);

					}
				}
				// 描画オブジェクトのOBJはOtherObjの子にセット
				for (int i = 0; i < mapFrame.transform.childCount; ++i)
				{
					Transform oneObj = mapFrame.transform.GetChild(i);
					if (oneObj.gameObject.name.StartsWith("OBJ"))
					{
						oneObj.parent = m_otherObjRoot.transform;
					}
				}
				break;

			case MapSettingInfo.MakeType.Fixed:
				// 壁はそのままの場所に配置
				terrainOrg.parent = m_randomObjRoot.transform;
				// Fixed maps move the terrain under the grid root unchanged; COLI1 is required.
				terrainOrg.position = Vector3.zero;
				terrainOrg.rotation = Quaternion.identity;

				// マップの当たり判定用オブジェクト
				Transform coli = mapFrame.transform.FindChild("COLI1");

				coli.parent = m_randomObjRoot.transform;
				coli.position = Vector3.zero;
				coli.rotation = Quaternion.identity;

				// 当たり判定用オブジェクトから付属されているすべてのメッシュ情報を取得
				MeshRenderer[] meshesColi = coli.GetComponentsInChildren<MeshRenderer>();

				// Collision meshes become invisible MeshColliders tagged Structure. _Water and
				// _Mud meshes turn into triggers on the Water layer and record the splash effect
				// name; all others are solid Hill Obstacle.
				foreach (MeshRenderer mr in meshesColi)
				{
					MeshCollider useMeshCollider = UtilityScript.GetAddComponent<MeshCollider>(mr.gameObject);
					mr.gameObject.layer = LayerMask.NameToLayer("Hill Obstacle");
					mr.gameObject.tag = "Structure";

					mr.enabled = false;

					if(mr.gameObject.name.EndsWith("_Water"))
					{
						mr.gameObject.layer = LayerMask.NameToLayer("Water");
						useMeshCollider.isTrigger = true;

						m_withWater = true;
						m_waterEffectName = "effSplashWater";
					}
					else if(mr.gameObject.name.EndsWith("_Mud"))
					{
						mr.gameObject.layer = LayerMask.NameToLayer("Water");
						useMeshCollider.isTrigger = true;

						m_withWater = true;
						m_waterEffectName = "effSplashMud";
					}
					else
					{
						mr.gameObject.layer = LayerMask.NameToLayer("Hill Obstacle");
						useMeshCollider.isTrigger = false;
					}

				}
				break;
		}

		// SKYだけはステージオブジェクトから分離、OtherObjの子オブジェクトへ移動
		for (int i = 0; i < useMap.transform.childCount; ++i)
		{
			// Only the first SKY child is moved under m_otherObjRoot and given a Sky component;
			// all of its children move to the Sky layer.
			Transform skyTrans = useMap.transform.GetChild(i);
			if(skyTrans.gameObject.name.StartsWith("SKY"))
			{
				Transform useSkyTransform = skyTrans;
				useSkyTransform.parent = m_otherObjRoot.transform;
				Sky tmpSky = UtilityScript.GetAddComponent<Sky>(useSkyTransform.gameObject);
				tmpSky.m_cameraName = "GameCameraDirectional";
				// 子オブジェクトすべてをSkyレイヤーに変更
				Transform[] allChild = useSkyTransform.GetComponentsInChildren<Transform>();
				foreach (Transform item in allChild)
				{
					item.gameObject.layer = LayerMask.NameToLayer("Sky");
				}
				break;
			}
		}


		// 固定マップの中にあるすべてのオブジェクトに対して判定検索を実行
		Transform[] childs = useMap.GetComponentsInChildren<Transform>();
		// Every remaining transform of the map is checked for CreateChild_ and Light_ names.
		foreach (Transform chipChild in childs)
        {
            _CreateChildObject(chipChild);
        }

		//アウトルートのエネミージェネレーターを生成
        if (photonView.isMine)
        {
			// Only the owner spawns the out-room generator, with 100000 HP.
			Quaternion rot = new Quaternion();
			rot.Set(0, 0, 0, 0);
			GameObject obj = PhotonNetwork.InstantiateSceneObject("Prefabs/Action/PhotonOutRoomGenerator", Vector3.zero, rot, 0, null);
			PhotonStageObject stageObj = obj.GetComponent<PhotonStageObject>();
			stageObj.SetInfo("PhotonStageObject", m_obstacleObjRoot.name, Vector3.zero, new Vector3(m_scale, m_scale, m_scale), new Vector3(0, 0, 0), 100000, true, false, true, m_questData.m_no, -1);
        }
	}

	//チップの周りを見て、何番目のチップを設置するかを調べる
	private void chipCheck(int x, int y)
	{
		// A neighbour value of 0 means empty. Each chip type picks the tile number and direction
		// from which neighbours are empty, so this and the four-way checks below need all eight
		// neighbours in range. For values not listed, m_setchip and m_setDirection keep the
		// previous cell's values.
		switch (m_useMapData[x][y])
		{
			case (int)RandomMapMaker.ChipType.Pathway:
				// Open on both x sides gives straight tile 8 North, and open on both y sides gives
				// tile 8 East.
				if (m_useMapData[x - 1][y] == 0 && m_useMapData[x + 1][y] == 0)
				{
					m_setchip = 8;
					m_setDirection = DIRECTION.North;
				}
				else if (m_useMapData[x][y - 1] == 0 && m_useMapData[x][y + 1] == 0)
				{
					m_setchip = 8;
					m_setDirection = DIRECTION.East;
				}
				else if (m_useMapData[x - 1][y] == 0)
				{
                    // Open left and below gives a corner: tile 3 for routes 2 or more wide, tile
                    // 10 for narrow routes, facing Southwest.
                    if (m_useMapData[x][y - 1] == 0)
					{
						if (m_MapSettingInfo.m_rootsize >=2)
							m_setchip = 3;
						else
							m_setchip = 10;
						m_setDirection = DIRECTION.Southwest;
					}
                    else if (m_useMapData[x][y + 1] == 0)
					{
						if (m_MapSettingInfo.m_rootsize >=2)
							m_setchip = 3;
						else
							m_setchip = 10;
						m_setDirection = DIRECTION.Northwest;
                    }
                    else
                    {
                        if (m_MapSettingInfo.m_rootsize >= 2)
                        {
                            m_setchip = 2;
							m_setDirection = DIRECTION.West;
						}
                        else
                        {
                            m_setchip = 11;
							m_setDirection = DIRECTION.West;
                        }
                    }
                }
				else if (m_useMapData[x + 1][y] == 0)
				{
                    if (m_useMapData[x][y - 1] == 0)
                    {
						if (m_MapSettingInfo.m_rootsize >=2)
							m_setchip = 3;
						else
							m_setchip = 10;
						m_setDirection = DIRECTION.Southeast;
					}
                    else if (m_useMapData[x][y + 1] == 0)
                    {
						if (m_MapSettingInfo.m_rootsize >=2)
							m_setchip = 3;
						else
							m_setchip = 10;
						m_setDirection = DIRECTION.Northeast;
                    }
                    else
                    {
                        if (m_MapSettingInfo.m_rootsize >= 2)
                        {
                            m_setchip = 2;
							m_setDirection = DIRECTION.East;
						}
                        else
                        {
                            m_setchip = 11;
							m_setDirection = DIRECTION.East;
                        }
                    }
                }
				else if (m_useMapData[x][y - 1] == 0)
				{
					if (m_MapSettingInfo.m_rootsize >= 2)
					{
						m_setchip = 2;
						m_setDirection = DIRECTION.South;
					}
					else
					{
						m_setchip = 11;
						m_setDirection = DIRECTION.South;
					}
				}
				else if (m_useMapData[x][y + 1] == 0)
				{
					if (m_MapSettingInfo.m_rootsize >= 2)
					{
						m_setchip = 2;
						m_setDirection = DIRECTION.North;
					}
					else
					{
						m_setchip = 11;
						m_setDirection = DIRECTION.North;
					}
				}
				else
				{
					// Closed on all four sides gives 9 on narrow routes. On wide routes an open
					// diagonal gives inner corner 4, otherwise tile 1.
					m_setchip = 9;

					//通路ルートサイズ1以下はシングルパスに
					if (m_MapSettingInfo.m_rootsize >= 2)
					{
						if (m_useMapData[x - 1][y - 1] == 0)
						{
							m_setchip = 4;
							m_setDirection = DIRECTION.Southwest;
						}
						else if (m_useMapData[x - 1][y + 1] == 0)
						{
							m_setchip = 4;
							m_setDirection = DIRECTION.Northwest;
						}
						else if (m_useMapData[x + 1][y - 1] == 0)
						{
							m_setchip = 4;
							m_setDirection = DIRECTION.Southeast;
						}
						else if (m_useMapData[x + 1][y + 1] == 0)
						{
							m_setchip = 4;
							m_setDirection = DIRECTION.Northeast;
						}
						else
						{
							m_setchip = 1;
						}
					}
				}
				break;

			case (int)RandomMapMaker.ChipType.Doorway:

				// Wide doorways are tiled from the first open diagonal found; with no open
				// diagonal they get tile 1.
				if (m_MapSettingInfo.m_rootsize >= 2)
				{
					if (m_useMapData[x - 1][y - 1] == 0)
					{
						if (m_useMapData[x - 1][y] == 0)
						{
							m_setchip = 2;
							m_setDirection = DIRECTION.West;
						}
						else if (m_useMapData[x][y - 1] == 0)
						{
							m_setchip = 2;
							m_setDirection = DIRECTION.South;
						}
						else
						{
							m_setchip = 4;
							m_setDirection = DIRECTION.Southwest;
						}
					}
					else if (m_useMapData[x - 1][y + 1] == 0)
					{
						if (m_useMapData[x - 1][y] == 0)
						{
							m_setchip = 2;
							m_setDirection = DIRECTION.West;
						}
						else if (m_useMapData[x][y + 1] == 0)
						{
							m_setchip = 2;
							m_setDirection = DIRECTION.North;
						}
						else
						{
							m_setchip = 4;
							m_setDirection = DIRECTION.Northwest;
						}
					}
					else if (m_useMapData[x + 1][y - 1] == 0)
					{
						if (m_useMapData[x + 1][y] == 0)
						{
							m_setchip = 2;
							m_setDirection = DIRECTION.East;
						}
						else if (m_useMapData[x][y - 1] == 0)
						{
							m_setchip = 2;
							m_setDirection = DIRECTION.South;
						}
						else
						{
							m_setchip = 4;
							m_setDirection = DIRECTION.Southeast;
						}
					}
					else if (m_useMapData[x + 1][y + 1] == 0)
					{
						if (m_useMapData[x + 1][y] == 0)
						{
							m_setchip = 2;
							m_setDirection = DIRECTION.East;
						}
						else if (m_useMapData[x][y + 1] == 0)
						{
							m_setchip = 2;
							m_setDirection = DIRECTION.North;
						}
						else
						{
							m_setchip = 4;
							m_setDirection = DIRECTION.Northeast;
						}
					}
					else
					{
						m_setchip = 1;
					}
				}
				else
				{
					// Narrow doorways always use tile 5, facing the first neighbouring doorway;
					// with none, the previous direction stays.
					m_setchip = 5;
					
					if (m_useMapData[x - 1][y] == (int)RandomMapMaker.ChipType.Doorway)
					{
						m_setDirection = DIRECTION.West;
					}
					else if (m_useMapData[x + 1][y] == (int)RandomMapMaker.ChipType.Doorway)
					{
						m_setDirection = DIRECTION.East;
					}
					else if (m_useMapData[x][y - 1] == (int)RandomMapMaker.ChipType.Doorway)
					{
						m_setDirection = DIRECTION.South;
					}
					else if (m_useMapData[x][y + 1] == (int)RandomMapMaker.ChipType.Doorway)
					{
						m_setDirection = DIRECTION.North;
					}
				}
				break;

			case (int)RandomMapMaker.ChipType.Room:
			case (int)RandomMapMaker.ChipType.Obstacle1:
			case (int)RandomMapMaker.ChipType.Obstacle2:
			case (int)RandomMapMaker.ChipType.Obstacle3:
			case (int)RandomMapMaker.ChipType.Obstacle4:
			case (int)RandomMapMaker.ChipType.Obstacle5:

			case (int)RandomMapMaker.ChipType.Generator1:
			case (int)RandomMapMaker.ChipType.Generator2:
			case (int)RandomMapMaker.ChipType.Generator3:
			case (int)RandomMapMaker.ChipType.Generator4:
			case (int)RandomMapMaker.ChipType.Generator5:
				// Rooms, obstacles and generators 1 to 5 share the wall rules: all four sides
				// closed gives plain 1, or inner corner 4 on wide routes. One or two open sides
				// give wall 2 or corner 3.
				if (m_useMapData[x - 1][y] != 0 && m_useMapData[x + 1][y] != 0 && m_useMapData[x][y - 1] != 0 && m_useMapData[x][y + 1] != 0)
				{
					if (m_MapSettingInfo.m_rootsize >= 2)
					{
						if (m_useMapData[x - 1][y - 1] == 0)
						{
							m_setchip = 4;
							m_setDirection = DIRECTION.Southwest;
						}
						else if (m_useMapData[x - 1][y + 1] == 0)
						{
							m_setchip = 4;
							m_setDirection = DIRECTION.Northwest;
						}
						else if (m_useMapData[x + 1][y - 1] == 0)
						{
							m_setchip = 4;
							m_setDirection = DIRECTION.Southeast;
						}
						else if (m_useMapData[x + 1][y + 1] == 0)
						{
							m_setchip = 4;
							m_setDirection = DIRECTION.Northeast;
						}
						else
						{
							m_setchip = 1;
						}
					}
					else
					{
						m_setchip = 1;
					}
				}
				else if (m_useMapData[x - 1][y] == 0)
				{
					if (m_useMapData[x][y - 1] == 0)
					{
						m_setchip = 3;
						m_setDirection = DIRECTION.Southwest;
					}
					else if (m_useMapData[x][y + 1] == 0)
					{
						m_setchip = 3;
						m_setDirection = DIRECTION.Northwest;
					}
					else
					{
						m_setchip = 2;
						m_setDirection = DIRECTION.West;
					}
				}
				else if (m_useMapData[x + 1][y] == 0)
				{
					if (m_useMapData[x][y - 1] == 0)
					{
						m_setchip = 3;
						m_setDirection = DIRECTION.Southeast;
					}
					else if (m_useMapData[x][y + 1] == 0)
					{
						m_setchip = 3;
						m_setDirection = DIRECTION.Northeast;
					}
					else
					{
						m_setchip = 2;
						m_setDirection = DIRECTION.East;
					}
				}
				else if (m_useMapData[x][y - 1] == 0)
				{
					m_setchip = 2;
					m_setDirection = DIRECTION.South;
				}
				else if (m_useMapData[x][y + 1] == 0)
				{
					m_setchip = 2;
					m_setDirection = DIRECTION.North;
				}
				break;
		}
	}

	private void MeshBake()
	{
		// The bake target is chosen by map name; with no matching result nothing is baked.
		m_multiMeshBaker.textureBakeResults = null;

		for (int i = 0; i < m_bakeResults.Length; i++)
		{
			if (m_bakeResults[i].name.IndexOf(m_usedMapChip.name) != -1)
			{
				m_multiMeshBaker.textureBakeResults = m_bakeResults[i];
				break;
			}
		}

		if (m_multiMeshBaker.textureBakeResults == null)
		{
			return;
		}

		// "h" and "Hit" meshes are hidden first, because GetComponentsInChildren skips inactive
		// objects and the next collection then leaves them out of the bake.
		MeshFilter[] children = m_randomObjRoot.GetComponentsInChildren<MeshFilter>();

		for (int i = 0; i < children.Length; i++)
		{
			if (children[i].name != m_randomObjRoot.name)
			{
				if (children[i].name.IndexOf("h") != -1 || children[i].name.IndexOf("Hit") != -1)
				{
					children[i].gameObject.SetActive(false);
				}
			}
		}

		MeshFilter[] mesh = m_randomObjRoot.GetComponentsInChildren<MeshFilter>();
		GameObject[] meshOb = new GameObject[mesh.Length];
		for (int i = 0; i < mesh.Length; i++)
		{
			meshOb[i] = mesh[i].gameObject;
		}

		// After baking, the hit and "h" meshes are shown again and the original display meshes are
		// hidden, since the baked mesh replaces them.
		m_multiMeshBaker.AddDeleteGameObjects(meshOb, null);
		m_multiMeshBaker.Apply();

		for (int i = 0; i < children.Length; i++)
		{
			if (children[i].name != m_randomObjRoot.name)
			{
				if (children[i].name.IndexOf("h") != -1 || children[i].name.IndexOf("Hit") != -1)
				{
					children[i].gameObject.SetActive(true);
				}
				else
				{
					children[i].gameObject.SetActive(false);
				}
			}
		}

	}

	//ユーザが参加した時の処理
	private void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		// The owner tells each joining player which map and quest to build.
		if (photonView.isMine)
		{
			photonView.RPC("InformationSharing", player, m_mapPrefabName, m_questData.m_no);
		}
	}

	//既にロードしているユーザへ参加した際のデータ送受信
	[PunRPC]
	private void InformationSharing(string usePrefabName , int questNo)
	{
		// Copies the quest's room and map settings into m_MapSettingInfo. LargeRoom keeps
		// obstacles and full size in room 0; every other type clears them and minimises room 0. An
		// unknown quest number leaves the settings unchanged, but the map is still created.
		Debug.Log("InformationSharing");
		m_mapPrefabName = usePrefabName;

        QuestData[] questParam = CsvbManager.QuestDataParam;
        for (int i = 0; i < questParam.Length; i++)
        {
            if (questParam[i].m_no == questNo)
            {
                m_questData = questParam[i];
                m_MapSettingInfo.m_roomMaxNumX = m_questData.m_roomX;
                m_MapSettingInfo.m_roomMaxNumY = m_questData.m_roomY;
                m_MapSettingInfo.m_roomRndMin = m_questData.m_roomRndMin;
                m_MapSettingInfo.m_roomRndMax = m_questData.m_roomRndMax;
                m_MapSettingInfo.m_initRoomSizeX = m_MapSettingInfo.m_initRoomSizeY = m_questData.m_roomSize;
                m_MapSettingInfo.m_roomSizeFix = m_questData.m_roomSizeFix == 0 ? false : true;
                m_MapSettingInfo.m_makeType = (MapSettingInfo.MakeType)m_questData.m_mapStyle;
                m_MapSettingInfo.m_objectPercentage = (int)m_questData.m_objectRate;
                switch (m_MapSettingInfo.m_makeType)
                {
                    case MapSettingInfo.MakeType.LargeRoom:
                        m_MapSettingInfo.m_obstacleOffInRoom0 = false;
                        m_MapSettingInfo.m_room0SizeMin = false;
                        break;
                    default:
                        m_MapSettingInfo.m_obstacleOffInRoom0 = true;
                        m_MapSettingInfo.m_room0SizeMin = true;
                        break;
                }
                break;
            }
        }
        // Runs after the settings are copied, so the member's map uses the shared quest.
        PauseMenu.Ref.SetCondition();
        MissionManager.Ref.MemberCreateMap();
    }

    public void ShadowAdjustment(ShadowReceiver receive)
    {
    }

    //ミッションステータスの送信処理
    [PunRPC]
    private void MissionStateSend(PhotonPlayer player, int missionState)
    {
        // Inserts or overwrites the sender's state by player ID.
        if (!MissionManager.Ref.m_memberMissionState.ContainsKey(player.ID))
        {
            MissionManager.Ref.m_memberMissionState.Add(player.ID, (MissionManager.MissionState)missionState);
        }
        else
        {
            MissionManager.Ref.m_memberMissionState[player.ID] = (MissionManager.MissionState)missionState;
        }
    }

    //ミッション成否状況の送信処理
    [PunRPC]
    private void MissionResultSend(int missionResult)
    {
        // Lets other clients' results overwrite the local result.
        StorageData.m_missionResult = (StorageData.MissionResult)missionResult;
    }



    //レディ状態をスキップして、開始する処理
    [PunRPC]
    private void StartProcessSkipSend()
    {
        // Does nothing unless a start process with a pre-condition exists.
        if (StartProcess.Ref != null && StartProcess.Ref.m_condPre != null)
        {
            StartProcess.Ref.m_condPre.NextProgress();
        }
    }

    //出撃メンバーのUser_ms_idを取得する
    [PunRPC]
    public void setSortieMember(string user_ms_id)
    {
        if (MissionManager.Ref != null)
        {
            MissionManager.Ref.setSortieMember(user_ms_id);
        }
    }

    //同期処理を出撃メンバーに送信する
    [PunRPC]
    public void setSortieRpcSync(string user_ms_id, int methodID, params object[] parameters)
    {
        if (MissionManager.Ref != null)
        {
            MissionManager.Ref.setSortieRpcSync(user_ms_id, methodID, parameters);
        }
    }

    [PunRPC]
    public void LoadWaitTimeUP()
    {
        // Marks the wait as failed, replaces any open dialog and shows one red OK button that
        // leaves the mission.
        MissionManager.Ref.m_multiWaitTimeUp = true;

        // ダイアログ表示
        if (CommonMessageDialogScript.Ref.isOpened)
        {
            CommonMessageDialogScript.Ref.CloseDialog();
        }

        CommonMessageDialogScript.DialogSetting settingTimeUp = new CommonMessageDialogScript.DialogSetting();
        settingTimeUp.SetMessage("タイムアウトしました\nプレイを中断します");

        string[] buttonNameTimeUp = { "OK" };
        CommonMessageDialogScript.DialogSetting.ButtonColor[] buttonColorTimeUp = { CommonMessageDialogScript.DialogSetting.ButtonColor.Red };
        EventDelegate.Callback[] funcTimeUp = new EventDelegate.Callback[]
        {
            delegate()
            {
                // 強制中断
                MissionManager.Ref.LeavingButtonOfPauseCB();
            },
        };
        settingTimeUp.SetButton(1, buttonNameTimeUp, buttonColorTimeUp, funcTimeUp);
        CommonMessageDialogScript.Ref.OpenDialog(settingTimeUp);
    }
    [PunRPC]
    public void LoadWaitUserLogout()
    {
        // Same flow as LoadWaitTimeUP, with the user-left message.
        MissionManager.Ref.m_multiWaitTimeUp = true;

        // ダイアログ表示
        if (CommonMessageDialogScript.Ref.isOpened)
        {
            CommonMessageDialogScript.Ref.CloseDialog();
        }

        CommonMessageDialogScript.DialogSetting settingTimeUp = new CommonMessageDialogScript.DialogSetting();
        settingTimeUp.SetMessage("ロード中にユーザーが離脱しました\nプレイを中断します");

        string[] buttonNameTimeUp = { "OK" };
        CommonMessageDialogScript.DialogSetting.ButtonColor[] buttonColorTimeUp = { CommonMessageDialogScript.DialogSetting.ButtonColor.Red };
        EventDelegate.Callback[] funcTimeUp = new EventDelegate.Callback[]
        {
            delegate()
            {
                // 強制中断
                MissionManager.Ref.LeavingButtonOfPauseCB();
            },
        };
        settingTimeUp.SetButton(1, buttonNameTimeUp, buttonColorTimeUp, funcTimeUp);
        CommonMessageDialogScript.Ref.OpenDialog(settingTimeUp);
    }

    [PunRPC]
    public void RebornPermit(int idx)
    {
        // Revival runs only while the mission has no result yet.
        if(StorageData.m_missionResult == StorageData.MissionResult.None)
        {
            QuickRepairCapsule.Ref.RebornRun(idx);
        }
    }
}
