/*
 * Spawns pickup items during a mission from a list of triggers, each built from an emergence
 * parameter row and fired by elapsed time, attack hits, low player HP or the death of enemies from
 * one generator. The MonoBehaviour registers itself as a static singleton in Awake. Each frame in
 * the Action mission state, it works out whether the area is road, battle field or boss, updates
 * the triggers that match, and resets triggers when a battle field closes. A firing trigger rolls
 * its weighted item table, asks the manager for a spawn point and instantiates the prefab through
 * CreateDropItem; spawned items stay tracked until their destroy callback or AllItemClear removes
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropItemManager : Photon.MonoBehaviour {

	/// <summary>
	/// Base trigger holding the emergence parameters, the floor it runs on and the counters that
	/// cap total and simultaneous spawns; subclasses decide when to call CreateItem.
	/// </summary>
	public class DropItemTrigger
	{
		public enum FloorType
		{
			Road,		//轰ハI
			BattleField,//Н轰ハ
			Boss,		//BOSS
			BattleFieldEx,//да
		};

		public enum ItemType
		{
			Unknown = -1,
			Support,
			Container,
		};

		public FloorType m_floorType;
		public ItemType m_ItemType = ItemType.Unknown;
		public SupportItemEmergeParam m_param;

		/// <summary>
		/// Live items spawned by this trigger; destroyed entries are pruned before each spawn so
		/// m_sameTimeNum counts only items still in the scene.
		/// </summary>
		private List<DropItem> m_createItemList;
		/// <summary>
		/// Spawn attempts so far, including rolls that picked NONE; compared against m_emergeNum.
		/// </summary>
		private int m_currentCreateCount;
		protected bool m_isStopCreate;

		/// <summary>
		/// When set, CountInit leaves the counters untouched, so Init, OnContinue and a battle
		/// field closing never restore the total cap.
		/// </summary>
		public bool m_isNeverInit;
		/// <summary>
		/// Raised by the manager each time a battle field closes.
		/// </summary>
		public int m_bfCloseNum;

		/// <summary>
		/// 1-based battle field number this trigger is limited to; zero or less means any battle
		/// field. Example: value 2 runs only once m_bfCloseNum is 1.
		/// </summary>
		public int m_createItemOnBfNum;

		public float m_lifeTime = 10.0f;
		


		/// <summary>
		/// ワd
		/// </summary>
		/// <param name="type"></param>
		/// <returns>truewd</returns>
		public bool IsFloorType(FloorType type)
		{
			// BattleFieldEx matches battle field, boss and itself, so such a trigger keeps running
			// during a boss; every other type matches only itself.
			switch (m_floorType)
			{
				case FloorType.BattleFieldEx:
					//この概念にZ罐Сの概念を沥Wする
					if (type == FloorType.BattleField || type == FloorType.Boss || type == FloorType.BattleFieldEx)
					{
						return true;
					}
					break;
				default:
					if (type == m_floorType)
					{
						return true;
					}
					break;
			}
			return false;
		}

		/// <summary>
		/// Sound effect played when an item appears; every branch currently yields the same name.
		/// </summary>
		private string getItemPopSeName(DropItem.ITEM_TYPE type) {
			string name = string.Empty;
			switch ( type ) {
			case DropItem.ITEM_TYPE.ATK:		name = "SE_SYSTEM06"; break;
			case DropItem.ITEM_TYPE.ATK_P:		name = "SE_SYSTEM06"; break;
			case DropItem.ITEM_TYPE.DEF:		name = "SE_SYSTEM06"; break;
			case DropItem.ITEM_TYPE.DEF_P:		name = "SE_SYSTEM06"; break;
			case DropItem.ITEM_TYPE.SPD:		name = "SE_SYSTEM06"; break;
			case DropItem.ITEM_TYPE.SPD_P:		name = "SE_SYSTEM06"; break;
			case DropItem.ITEM_TYPE.SP_P:		name = "SE_SYSTEM06"; break;
			case DropItem.ITEM_TYPE.SP_MAX:	name = "SE_SYSTEM06"; break;
			case DropItem.ITEM_TYPE.HP_M:		name = "SE_SYSTEM06"; break;
			case DropItem.ITEM_TYPE.HP_L:		name = "SE_SYSTEM06"; break;
			case DropItem.ITEM_TYPE.SUPPORT:	name = "SE_SYSTEM06"; break;
			case DropItem.ITEM_TYPE.MATCHLESS:	name = "SE_SYSTEM06"; break;
			case DropItem.ITEM_TYPE.CONTAINER_B:
			case DropItem.ITEM_TYPE.CONTAINER_S:
			case DropItem.ITEM_TYPE.CONTAINER_G:
				name = "SE_SYSTEM06"; break;
			default:									name = "SE_SYSTEM06"; break;
			}
			return name;
		}

		/// <summary>
		/// A new list means items spawned before no longer count against the simultaneous limit;
		/// the manager calls this again on every battle field close.
		/// </summary>
		public virtual void Init()
		{
			m_createItemList = new List<DropItem>();
			CountInit();
		}
		public virtual void Update()
		{

		}

		public virtual void CountInit()
		{
			if (m_isNeverInit)
			{
				return;
			}

			m_currentCreateCount = 0;
			m_isStopCreate = false;
		}

		/// <summary>
		/// A y of -1000 tells the overload to ask the manager for a spawn position instead of using
		/// the given one.
		/// </summary>
		protected void CreateItem()
		{
			CreateItem(new Vector3(0, -1000, 0), false);
		}

		/// <summary>
		/// Checks run in order: total cap, pruning, simultaneous cap, chance roll against
		/// m_caseRate, weighted pick. Example: m_caseRate 0.3 and a roll of 0.5 returns without
		/// counting an attempt.
		/// </summary>
		protected void CreateItem(Vector3 target_pos, bool is_use_rpc)
		{
			// The cap is only noticed on the call after the last spawn: with m_emergeNum 2, the
			// third call sets m_isStopCreate, which the subclasses poll to stop early.
			if (m_currentCreateCount >= m_param.m_emergeNum)
			{
				m_isStopCreate = true;
				return;
			}

			// Walking backwards keeps indices valid while removing.
			for (int i = m_createItemList.Count - 1; i >= 0; i--)
			{
				if (m_createItemList[i] == null || m_createItemList[i].gameObject == null)
				{
					m_createItemList.RemoveAt(i);
				}
			}

			if (m_createItemList.Count >= m_param.m_sameTimeNum)
			{
				return;
			}

			var rate = Random.Range(0, 1.0f);
			if (rate > m_param.m_caseRate)
			{
				return;
			}

			var result_type = DropItem.ITEM_TYPE.NONE;
			var id = GetRandomItemNo();
			// Ids 0 to 4 select items A to E.
			switch (id)
			{
				case 0:
					result_type = (DropItem.ITEM_TYPE)m_param.m_emergeItemA;
					break;
				case 1:
					result_type = (DropItem.ITEM_TYPE)m_param.m_emergeItemB;
					break;
				case 2:
					result_type = (DropItem.ITEM_TYPE)m_param.m_emergeItemC;
					break;
				case 3:
					result_type = (DropItem.ITEM_TYPE)m_param.m_emergeItemD;
					break;
				case 4:
					result_type = (DropItem.ITEM_TYPE)m_param.m_emergeItemE;
					break;
			}

			if (result_type != DropItem.ITEM_TYPE.NONE)
			{
				var target = Vector3.zero;
				// When no position is found the attempt is not counted, so later calls retry.
				if (target_pos.y == -1000.0f)
				{
					if (!DropItemManager.Ref.IsCreateItem(out target)) {
						return;
					}
				}
				else
				{
					target = target_pos;
				}

				m_createItemList.Add(DropItemManager.Ref.CreateDropItem(result_type, target, m_lifeTime));

				m_currentCreateCount++;

				// Only DestroyGeneratorEnemy passes true; the same type, position and life time go
				// to other clients through the local player's PhotonPlayerSet.
				if (is_use_rpc)
				{
					var pps = PilotPlayer.PlayerController.GetComponentInParent<PhotonPlayerSet>();
					pps.UseRpcCreateDropItem(result_type, target, m_lifeTime);
				}

				var se_name = getItemPopSeName( result_type );
				CriSoundManager.PlayCommonSe( se_name );

				Debug.Log("補助アイテム生成 : " + (SupportItemEmergeParam.EmergeCase)m_param.m_case + " , " + result_type);
			}
			else
			{
				// A NONE pick still uses up one of the m_emergeNum attempts.
				m_currentCreateCount++;
			}
		}

		/// <summary>
		/// Draws between 0 and the weight sum, then subtracts each weight in turn. Example: weights
		/// 5, 3, 2, 0, 0 and a draw of 6.5 fail A, leave 1.5 &lt; 3 and return 1. With all weights
		/// zero no test passes and 4 is returned.
		/// </summary>
		private int GetRandomItemNo()
		{
			var sum = m_param.m_dropRateA + m_param.m_dropRateB + m_param.m_dropRateC + m_param.m_dropRateD + m_param.m_dropRateE;

			var rate = Random.Range(0, sum);
			if (rate < m_param.m_dropRateA)
			{
				return 0;
			}
			rate -= m_param.m_dropRateA;

			if (rate < m_param.m_dropRateB)
			{
				return 1;
			}
			rate -= m_param.m_dropRateB;

			if (rate < m_param.m_dropRateC)
			{
				return 2;
			}
			rate -= m_param.m_dropRateC;

			if (rate < m_param.m_dropRateD)
			{
				return 3;
			}
			return 4;
		}
	};

	/// <summary>
	/// Timer trigger that fires every m_param.m_caseValue seconds of scaled game time.
	/// </summary>
	public class ElapsedTime : DropItemTrigger
	{
		public float m_currentElapsedTime;

		public override void Init()
		{
			base.Init();
			CountInit();
		}

		public override void Update()
		{
			// A trigger numbered for a battle field runs only while m_bfCloseNum + 1 equals that
			// number; otherwise it runs on any floor the manager passes it.
			if (IsFloorType(FloorType.BattleField) && m_createItemOnBfNum > 0)
			{
				if (m_createItemOnBfNum != m_bfCloseNum + 1)
				{
					return;
				}
			}

			if (m_isStopCreate)
			{
				return;
			}
			
			// The timer resets even when CreateItem spawned nothing, so the next attempt waits a
			// full period.
			if (m_currentElapsedTime >= m_param.m_caseValue)
			{
				CreateItem();
				m_currentElapsedTime = 0;
			}
			else
			{
				// Scaling by the global time scale stretches the interval when game time slows.
				m_currentElapsedTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			}
		}

		public override void CountInit()
		{
			base.CountInit();

			// The manager also writes m_currentElapsedTime to force a container spawn when a
			// battle field closes.
			m_currentElapsedTime = 0;
		}
	}

	/// <summary>
	/// Counts hits forwarded by the manager and attempts a spawn every m_caseValue hits, truncated
	/// to int.
	/// </summary>
	public class AttackHit : DropItemTrigger
	{
		private int m_attackHitCount;

		public override void Init()
		{
			base.Init();
			CountInit();
		}

		public void AttackHitCount()
		{
			if (IsFloorType(FloorType.BattleField) && m_createItemOnBfNum > 0)
			{
				if (m_createItemOnBfNum != m_bfCloseNum + 1)
				{
					return;
				}
			}

			// すでに全て生成済みであれば何もしない
			if (m_isStopCreate)
			{
				return;
			}

			// 対象のフロアでなければ何もしない
			if (!IsFloorType(DropItemManager.Ref.m_currentFloorType))
			{
				return;
			}

			m_attackHitCount++;
			// Example: m_caseValue 3 attempts on the third hit and restarts at 0; a value of 1 or
			// less attempts on every hit.
			if (m_attackHitCount >= (int)m_param.m_caseValue)
			{
				CreateItem();
				m_attackHitCount = 0;
			}
		}

		public override void CountInit()
		{
			base.CountInit();
			m_attackHitCount = 0;
		}
	}

	/// <summary>
	/// Attempts a spawn every frame while the local player's HP fraction is at or below m_caseValue
	/// percent; only the caps and chance roll in CreateItem limit it. Example: m_caseValue 30 and
	/// 300 of 1000 HP gives 0.3 &lt;= 0.3.
	/// </summary>
	public class RestHp : DropItemTrigger
	{
		public override void Init()
		{
			base.Init();
		}

		public override void Update()
		{
			if (IsFloorType(FloorType.BattleField) && m_createItemOnBfNum > 0)
			{
				if (m_createItemOnBfNum != m_bfCloseNum + 1)
				{
					return;
				}
			}

			// すでに全て生成済みであれば何もしない
			if (m_isStopCreate)
			{
				return;
			}

			var player = PilotPlayer.PlayerController;
			var hp = (float)player.m_actionController.CurrentHitPoint / (float)player.m_actionController.m_maxHitPoint;
			if (hp <= 0.01f * m_param.m_caseValue)
			{
				CreateItem();
			}
		}
	}

	/// <summary>
	/// Runs on the master client only. It tracks enemies of one generator and attempts a spawn at
	/// each one's position when it turns ghost, sending the item to other clients by RPC.
	/// </summary>
	public class DestroyGeneratorEnemy : DropItemTrigger
	{
		private bool m_isInitEnemyList;
		private List<PilotEnemy> m_enemyList = new List<PilotEnemy>();

		private List<ActionControllerScript> m_spawnEnemyList = new List<ActionControllerScript>();

		public override void Update()
		{
			if (!PhotonNetwork.isMasterClient)
			{
				return;
			}

			SetEnemyList();
			SetSpawnEnemy();
			CheckDestroyEnemy();
		}

		/// <summary>
		/// Captures PilotEnemy components under the object named CharacterManager once, on the
		/// first Action-state frame; enemies added there later are not seen.
		/// </summary>
		private void SetEnemyList()
		{
			if (m_isInitEnemyList)
			{
				return;
			}

			if (MissionManager.Ref.missionState != MissionManager.MissionState.Action)
			{
				return;
			}

			if (m_enemyList.Count > 0)
			{
				return;
			}

			var cm = GameObject.Find("CharacterManager");
			var list = cm.GetComponentsInChildren<PilotEnemy>();

			m_enemyList = new List<PilotEnemy>(list);

			m_isInitEnemyList = true;
		}

		/// <summary>
		/// Runs every frame to add living, untracked enemies of the chosen generator as they become
		/// active.
		/// </summary>
		private void SetSpawnEnemy()
		{
			if (!m_isInitEnemyList)
			{
				return;
			}

			foreach (var enemy in m_enemyList)
			{
				// Skipping ghosts means enemies already dead when first seen never drop anything.
				if (enemy.m_actionController.IsGhost)
				{
					continue;
				}

				if (m_spawnEnemyList.Contains(enemy.m_actionController))
				{
					continue;
				}

				// m_genIdx is 0-based and m_caseValue 1-based: a value of 2 selects m_genIdx 1.
				if (enemy.m_genIdx + 1 != (int)m_param.m_caseValue)
				{
					continue;
				}

				m_spawnEnemyList.Add(enemy.m_actionController);
			}
		}

		/// <summary>
		/// Each tracked enemy that turns ghost gets exactly one spawn attempt and is then dropped,
		/// whether or not an item appeared.
		/// </summary>
		private void CheckDestroyEnemy()
		{
			if (m_spawnEnemyList.Count == 0)
			{
				return;
			}

			for (int i = m_spawnEnemyList.Count - 1; i >= 0; i--)
			{
				if (!m_spawnEnemyList[i].IsGhost)
				{
					continue;
				}

				CreateItem(m_spawnEnemyList[i].transform.position, true);

				m_spawnEnemyList.RemoveAt(i);
			}
		}
	}

	public bool m_isDebug = true;

	/// <summary>
	/// Set in Awake; Ref returns null before then.
	/// </summary>
	private static DropItemManager m_instance;
	public static DropItemManager Ref
	{
		get
		{
			return m_instance;
		}
	}

	public GameObject m_dropItemPrefab;
	private List<DropItem> m_dropItemList;

	private string[] m_dropItemTextureName;

	/// <summary>
	/// Triggers updated each frame; filled by SetSupportItemTrigger and SetContainer, emptied by
	/// InitTrigger.
	/// </summary>
	private List<DropItemTrigger> m_dropItemTriggerList;
	private DropItemTrigger.FloorType m_currentFloorType;
	/// <summary>
	/// True while a battle field was shown last frame; its change to false marks a battle field
	/// closing.
	/// </summary>
	private bool m_isBfOnClose;


	/// <summary>
	/// トリガ`の生成
	/// </summary>
	/// <param name="id">補助アイテム出F表テ`ブルから取得で来るID</param>
	/// <param name="floor_type">ワ</param>
	public void SetSupportItemTrigger(int id, DropItemTrigger.FloorType floor_type)
	{
		// Uses the first row whose m_no equals id and adds one trigger chosen by m_case: 1 timer,
		// 2 hits, 3 HP, 4 generator enemy. Case 0, any other case or no matching row adds nothing.
		// Every trigger takes its life time from constant entry 228.
		foreach (var data in CsvbManager.SupportItemEmergeParameter)
		{
			if (data.m_no != id)
			{
				continue;
			}
			if (data.m_case == 0)
			{
				break;
			}

			switch (data.m_case)
			{
				case 1:
					{
						var setParam = new ElapsedTime();
						setParam.m_param = data;
						setParam.m_floorType = floor_type;
						setParam.m_lifeTime = CsvbManager.ActionConstData[228].m_valueF;
						setParam.Init();
						m_dropItemTriggerList.Add(setParam);
					}
					break;
				case 2:
					{
						var setParam = new AttackHit();
						setParam.m_param = data;
						setParam.m_floorType = floor_type;
						setParam.m_lifeTime = CsvbManager.ActionConstData[228].m_valueF;
						setParam.Init();
						m_dropItemTriggerList.Add(setParam);
					}
					break;
				case 3:
					{
						var setParam = new RestHp();
						setParam.m_param = data;
						setParam.m_floorType = floor_type;
						setParam.m_lifeTime = CsvbManager.ActionConstData[228].m_valueF;
						setParam.Init();
						m_dropItemTriggerList.Add(setParam);
					}
					break;
				case 4:
					{
						var setParam = new DestroyGeneratorEnemy();
						setParam.m_param = data;
						setParam.m_floorType = floor_type;
						setParam.m_lifeTime = CsvbManager.ActionConstData[228].m_valueF;
						setParam.Init();
						m_dropItemTriggerList.Add(setParam);
					}
					break;
				default:
					break;
			}
			break;
		}
	}

	public void SetContainer(int container_type, int on_create_bf_num, int all_bf_num)
	{
		// Builds a container trigger by hand: a timer on BattleFieldEx whose chance roll always
		// passes, with one item in total and at once, its item id chosen from the container type.
		var setParam = new ElapsedTime();

		var param = new SupportItemEmergeParam();

		param.m_case = 1;
		param.m_caseRate = 1.0f;
		param.m_caseValue = CsvbManager.ActionConstData[232].m_valueF;

		switch (container_type)
		{
			case (int)StorageData.ContainerType.Bronze:
				param.m_emergeItemA = 15;
				break;
			case (int)StorageData.ContainerType.Silver:
				param.m_emergeItemA = 16;
				break;
			case (int)StorageData.ContainerType.Gold:
				param.m_emergeItemA = 17;
				break;
		}

		param.m_dropRateA = 1;
		param.m_emergeNum = 1;
		param.m_sameTimeNum = 1;

		setParam.m_param = param;

		setParam.m_floorType = DropItemTrigger.FloorType.BattleFieldEx;
		setParam.m_ItemType = DropItemTrigger.ItemType.Container;
		setParam.m_createItemOnBfNum = on_create_bf_num;

		setParam.m_lifeTime = CsvbManager.ActionConstData[228].m_valueF;
		setParam.Init();
		
		//生成cR
		setParam.m_isNeverInit = true;

		m_dropItemTriggerList.Add(setParam);
	}

	/// <summary>
	/// Дをリヤット淖
	/// </summary>
	public void InitTrigger()
	{
		// Only the triggers are dropped; items already spawned remain.
		m_dropItemTriggerList.Clear();
	}

	public DropItem CreateDropItem(DropItem.ITEM_TYPE type, Vector3 pos, float life_time = 10.0f)
	{
		GameObject obj = GameObject.Instantiate(m_dropItemPrefab) as GameObject;
		// Items sit 0.6 above the given height.
		obj.transform.localPosition = new Vector3(pos.x, 0.6f + pos.y, pos.z);

		int textureNo = (int)type;

		DropItem item = obj.GetComponent<DropItem>();
		// The destroy callback removes the item from m_dropItemList, so the list holds only live
		// items.
		item.OnDestroyCB = ItemClear;
		item.DropObject(type, life_time);
		m_dropItemList.Add(item);

		return item;
	}

	/// <summary>
	/// 全てのアイテムを破
	/// </summary>
	public void AllItemClear()
	{
		// Destroys every tracked item that still exists, then empties the list.
		for (int i = 0; i < m_dropItemList.Count; i++)
		{
			if (m_dropItemList[i] != null && m_dropItemList[i].gameObject != null)
			{
				GameObject.Destroy(m_dropItemList[i].gameObject);
			}
		}

		m_dropItemList.Clear();
	}

	/// <summary>
	/// Resets the counters of every trigger except those flagged m_isNeverInit.
	/// </summary>
	public void OnContinue()
	{
		foreach (var item in m_dropItemTriggerList)
		{
			item.CountInit();
		}
	}

	public void AttackHitCount()
	{
		foreach (var item in m_dropItemTriggerList)
		{
			// Rows with case 2 are only ever built as AttackHit by SetSupportItemTrigger, which is
			// what lets the cast hold.
			if (item.m_param.m_case == 2)
			{
				var attack_hit_obj = (AttackHit)item;
				attack_hit_obj.AttackHitCount();
			}
		}
	}


	/// <summary>
	/// Folds positions into a running pairwise midpoint, so later players weigh more. Example: x
	/// values 0, 0, 4 give 0, then 0, then 2. Returns (0, -100, 0) when no living player is found.
	/// </summary>
	public Vector3 PlayerTeamCenterPos()
	{
		// オ`トプレイで参加している人に炎色する
		var players = GlobalReferenceManager.GetPilotPlayerList;
		var pos_list = new List<Vector3>();
		for (int i = 0; i < players.Count; i++)
		{
			if (players[i] != null)
			{
				if (!players[i].m_actionController.IsGhost)
				{
					pos_list.Add(players[i].transform.position);
				}
			}
		}
		if (pos_list.Count == 0)
		{
			return Vector3.up * -100;
		}

		var p = pos_list[0];
		for (int i = 1; i < pos_list.Count; i++)
		{
			p = (p + pos_list[i]) / 2.0f;
		}
		return p;
	}

	/// <summary>
	/// Tries other living players first, starting at the index after the local player's, then
	/// living enemies, then six directions around the player. A target success yields the midpoint
	/// between player and target.
	/// </summary>
	public bool IsCreateItem(out Vector3 create_pos)
	{
		var player_tf = PilotPlayer.PlayerController.transform;

		// プレイヤ`リストの取得
		var player_list = GlobalReferenceManager.GetPilotPlayerList.ToArray();

		//自桉蠅らBまでのチェックの始点を取得
		int self_idx = 0;
		for (int i = 0; i < player_list.Length; i++)
		{
			if (player_tf == player_list[i])
			{
				// Wraps around. Example: with 4 players and the local one at index 3, checking
				// starts at 0.
				self_idx = (i + 1) % player_list.Length;
			}
		}

		//プレイヤ`、操作扦雒欷酥汗Д蚯啢肖洗_ける
		for (int i = 0; i < player_list.Length; i++)
		{
			int check_idx = (self_idx + i) % player_list.Length;

			if (player_tf == player_list[check_idx] || player_list[check_idx].m_actionController.IsGhost)
			{
				continue;
			}

			if (IsCreateItemToTarget(player_tf, player_list[check_idx].transform, out create_pos))
			{
				return true;
			}
		}

		// 倭工違帽瑜_ける
		var enemy_list = MissionManager.Ref.EnemysList.ToArray();
		for (int i = 0; i < enemy_list.Length; i++)
		{
			if (enemy_list[i].IsGhost)
			{
				continue;
			}

			if (IsCreateItemToTarget(player_tf, enemy_list[i].transform, out create_pos))
			{
				return true;
			}
		}

		//プレイヤ`からC囡Lの距xの位置に生成
		if (IsCreateItemAroundPlayer(player_tf, out create_pos))
		{
			return true;
		}

		create_pos = Vector3.zero;
		return false;
	}

	/// <summary>
	/// Succeeds only if the target is at least entry 229 and under entry 230 away, and a line of
	/// length entry 231 toward it at height 0.6 hits nothing on the listed layers. The midpoint
	/// must also lie inside the battle field.
	/// </summary>
	private bool IsCreateItemToTarget(Transform player, Transform target, out Vector3 center_pos)
	{
		// タ`ゲットとの距xをチェック
		var dist = Vector3.Distance(player.position, target.position);
		if (dist < CsvbManager.ActionConstData[229].m_valueF || dist >= CsvbManager.ActionConstData[230].m_valueF)
		{
			center_pos = Vector3.zero;
			return false;
		}

		// 絞らがあるか_ける
		RaycastHit hit;
		var pos = new Vector3(player.position.x, 0.6f, player.position.z);
		var dir = (target.position - player.position).normalized;
		var layer = LayerMask.GetMask(new string[] { "Map", "Obstacle", "Hill Obstacle", "Effect" });
		var linecast_target = pos + dir * CsvbManager.ActionConstData[231].m_valueF;
		if (Physics.Linecast(pos, linecast_target, out hit, layer))
		{
			center_pos = Vector3.zero;
			return false;
		}

		// クェスト勉瑢去
		center_pos = (target.position + player.position) / 2.0f;

		// クェスト勉瑢去
		if (!IsInBattleField(center_pos))
		{
			center_pos = Vector3.zero;
			return false;
		}

		return true;
	}

	/// <summary>
	/// Tries six directions 60 degrees apart from a random start. Each needs clear space one unit
	/// beyond the spawn point, which sits entry 231 out from the player at height 0.6.
	/// </summary>
	public bool IsCreateItemAroundPlayer(Transform player, out Vector3 create_pos)
	{
		//icみでにくくする
		int start_idx = UnityEngine.Random.Range(0, 6);

		for (int i = 0; i < 6; i++)
		{
			int idx = (start_idx + i) % 6;
			var dir = Quaternion.AngleAxis(60.0f * idx, Vector3.up) * player.forward;
			RaycastHit hit;
			var pos = new Vector3(player.position.x, 0.6f, player.position.z);
			var layer = LayerMask.GetMask(new string[] { "Map", "Obstacle", "Hill Obstacle", "Effect" });
			var linecast_target = pos + dir * (CsvbManager.ActionConstData[231].m_valueF + 1.0f);
			if (!Physics.Linecast(pos, linecast_target, out hit, layer))
			{
				create_pos = pos + dir * CsvbManager.ActionConstData[231].m_valueF;
				if (IsInBattleField(create_pos))
				{
					return true;
				}
			}
		}

		create_pos = Vector3.zero;
		return false;
	}

	/// <summary>
	/// Same search, but also rejects a point exactly equal to one in exclusionPos, using Vector3
	/// equality.
	/// </summary>
	public bool IsCreateItemAroundPlayer(Transform player, out Vector3 create_pos, List<Vector3> exclusionPos)
	{
		//icみでにくくする
		int start_idx = UnityEngine.Random.Range(0, 6);

		for (int i = 0; i < 6; i++)
		{
			int idx = (start_idx + i) % 6;
			var dir = Quaternion.AngleAxis(60.0f * idx, Vector3.up) * player.forward;
			RaycastHit hit;
			var pos = new Vector3(player.position.x, 0.6f, player.position.z);
			var layer = LayerMask.GetMask(new string[] { "Map", "Obstacle", "Hill Obstacle", "Effect" });
			var linecast_target = pos + dir * (CsvbManager.ActionConstData[231].m_valueF + 1.0f);
			if (!Physics.Linecast(pos, linecast_target, out hit, layer))
			{
				create_pos = pos + dir * CsvbManager.ActionConstData[231].m_valueF;
				if (IsInBattleField(create_pos) && !exclusionPos.Contains(create_pos))
				{
					return true;
				}
			}
		}

		create_pos = Vector3.zero;
		return false;
	}

	public bool IsInBattleField(Vector3 pos)
	{
		Vector3 result_pos = Vector3.zero;
		return IsInBattleField(pos, out result_pos);
	}

	/// <summary>
	/// With no room at the player or no active battle field, any position counts as inside.
	/// Otherwise the radius is room.m_sizeX minus a constant for the player's unit size; outside
	/// points are clamped onto that circle and false is returned. Example: center at origin, radius
	/// 10, pos (20, 0, 0) gives (10, 0, 0) and false.
	/// </summary>
	public bool IsInBattleField(Vector3 pos, out Vector3 result_pos)
	{
		var ac = PilotPlayer.PlayerController.m_actionController;
		var room = PhotonStageManager.Ref.GetRoomInfo(ac.transform.position);
		if (room == null || !PhotonStageManager.Ref.CheckActiveBattleField())
		{
			result_pos = pos;
			return true;
		}

		// 生成cRチェック
		float on_range = room.m_sizeX;
		switch ((UnitParameter.Size)ac.UnitParameter.m_size)
		{
			case UnitParameter.Size.SS:
				on_range -= CsvbManager.ActionConstData[233].m_valueF;
				break;
			case UnitParameter.Size.S:
				on_range -= CsvbManager.ActionConstData[235].m_valueF;
				break;
			case UnitParameter.Size.M:
				on_range -= CsvbManager.ActionConstData[237].m_valueF;
				break;
			case UnitParameter.Size.L:
				on_range -= CsvbManager.ActionConstData[239].m_valueF;
				break;
			case UnitParameter.Size.LL:
				on_range -= CsvbManager.ActionConstData[241].m_valueF;
				break;
		}

		var center = PhotonStageManager.Ref.GetBattleFieldPosition();
		var range = Vector3.Distance(center, pos);
		
		// クェスト梗罅
		if (range < on_range)
		{
			result_pos = pos;
			return true;
		}

		// クェスト氦
		var dir = (pos - center).normalized;
		result_pos = dir * on_range + center;
		return false;
	}

	/// <summary>
	/// Same weighted pick as the triggers use, but the table is indexed by array position rather
	/// than m_no; an out-of-range id returns NONE.
	/// </summary>
	public DropItem.ITEM_TYPE GetRandomSupportItemType(int id)
	{
		if (id < 0 || id >= CsvbManager.SupportItemEmergeParameter.Length)
		{
			return DropItem.ITEM_TYPE.NONE;
		}

		var param = CsvbManager.SupportItemEmergeParameter[id];

		var sum = param.m_dropRateA + param.m_dropRateB + param.m_dropRateC + param.m_dropRateD + param.m_dropRateE;

		var rate = Random.Range(0, sum);
		if (rate < param.m_dropRateA)
		{
			return (DropItem.ITEM_TYPE)param.m_emergeItemA;
		}
		rate -= param.m_dropRateA;

		if (rate < param.m_dropRateB)
		{
			return (DropItem.ITEM_TYPE)param.m_emergeItemB;
		}
		rate -= param.m_dropRateB;

		if (rate < param.m_dropRateC)
		{
			return (DropItem.ITEM_TYPE)param.m_emergeItemC;
		}
		rate -= param.m_dropRateC;

		if (rate < param.m_dropRateD)
		{
			return (DropItem.ITEM_TYPE)param.m_emergeItemD;
		}
		return (DropItem.ITEM_TYPE)param.m_emergeItemE;
	}

	// Use this for initialization
	void Awake () {
		// Must run before any trigger spawns, since triggers reach the manager through Ref.
		m_instance = this;
		m_dropItemList = new List<DropItem>();
		
		//テクスチャリストを取得
		m_dropItemTextureName = new string[m_dropItemPrefab.GetComponent<DropItem>().m_texturesName.Length];
		for (int i=0; i<m_dropItemTextureName.Length; i++) {
			m_dropItemTextureName[i] = m_dropItemPrefab.GetComponent<DropItem>().m_texturesName[i];
		}

		m_dropItemTriggerList = new List<DropItemTrigger>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_isDebug)
		{
			InitDebug();
		}

		var missionState = MissionManager.Ref.missionState;
		if (missionState != MissionManager.MissionState.Action)
		{
			return;
		}

		// フロアタイプのチェック
		var floor_type = DropItemTrigger.FloorType.Road;

		//1回の任躐稳胜长螭いたらfalseにする
		bool is_bf_on_close = false;

		//Борька
		var battle_field = PhotonStageManager.Ref.GetBattleField;
		if (battle_field != null && battle_field.isDisp)
		{
			floor_type = DropItemTrigger.FloorType.BattleField;

			m_isBfOnClose = true;
		}
		// Борькаが闭じたとき
		else if (m_isBfOnClose)
		{
			m_isBfOnClose = false;
			is_bf_on_close = true;
		}

		//ボス
		var boss = MissionManager.Ref.TargetAC;
		if (boss != null)
		{
			floor_type = DropItemTrigger.FloorType.Boss;
		}

		// On the frame a battle field closes, each trigger is reset and its close counter raised.
		// A container whose timer had started is first pushed to its threshold and updated, so it
		// spawns at once; its battle field check still sees the old counter.
		foreach (var item in m_dropItemTriggerList)
		{
			//生成出瓮饯筏
			if (item.IsFloorType(floor_type))
			{
				item.Update();
			}

			//タ`ゲットがいなくなった
			if (is_bf_on_close)
			{
				if (item.m_ItemType == DropItemManager.DropItemTrigger.ItemType.Container)
				{
					var container = (ElapsedTime)item;
					if (container.m_currentElapsedTime > 0)
					{
						container.m_currentElapsedTime = container.m_param.m_caseValue;
						container.Update();
					}
				}

				item.Init();
				item.m_bfCloseNum++;
			}
		}

		// Stored for AttackHit, whose hits arrive outside this loop.
		m_currentFloorType = floor_type;
	}

	void OnDestroy()
	{
		AllItemClear();
	}

	/// <summary>
	/// Destroy callback from DropItem; ignores items that are not tracked.
	/// </summary>
	private void ItemClear(DropItem item)
	{
		if (m_dropItemList.Contains(item))
		{
			m_dropItemList.Remove(item);
		}
	}

	private void InitDebug()
	{
	}
}
