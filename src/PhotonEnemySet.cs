/*
 * Drives one network-spawned enemy unit over Photon. Start marks the owner ready to load at once;
 * remote copies wait until the SetRootManager RPC carries the unit id and any asset-bundle load
 * finishes. Update then calls SetChara until the model is built and wired to its action
 * controller, AI and hit-point panel. Respawn re-arms the unit and its panel, and DropItem runs as
 * the pilot's callback when it is defeated. Ghost requests and damage state arrive as RPCs and act
 * on the pilot that SetChara created.
 */
using UnityEngine;

public class PhotonEnemySet : PhotonSet {
	public GameObject[] m_setCharaPrefab;		//キャラのリソースを呼び込める
	public bool m_isSyncro;						//同期する、しないを決める	
	public GameObject m_shadowMaterial;
	public GameObject m_itemPrefab = null;
	public float m_itemLifeTime = 10.0f;
	public float m_itemRate = 100.0f;
	private PilotEnemy.NPC_PATROL_AI_PATTERN m_npcPatrolAIPattern = PilotEnemy.NPC_PATROL_AI_PATTERN.RANDOM;
	private Pilot.NPC_ATTACK_AI_PATTERN m_npcAttackAIPattern = Pilot.NPC_ATTACK_AI_PATTERN.RANDOM;
	public GameObject m_targetSearchPrefab = null;
	public GameObject m_targetColliderPrefab = null;
	public GameObject m_simpleInformationPrefab = null;

	public int m_AINo = 0;
	private PilotEnemy m_pilotEnemy;

	[HideInInspector] private int		m_getNPCHp;					//HPを保存してる
	[HideInInspector] private Vector3 	m_getNPCPosition;			//座標
	[HideInInspector] private Quaternion m_getNPCRotation;
	[HideInInspector] private float 	m_getAniSpeed;				//歩くモーションのスピード
	[HideInInspector] private float 	m_getAniZSpeed;				//前歩きのスピード		
	[HideInInspector] private PhotonEnemyGenerator m_manager;

	private GameObject m_information;
	private UILabel m_nameplateLabel;
	private UISprite m_hitpointGauge;
	private Camera m_mainCamera;
	private Camera m_screenCamera;
	private float m_hpOffSet;

	private GameObject m_subInformation;
	private SimpleInformation m_subSimpleInfo;
	private UILabel m_subNameplateLabel;
	private UISprite m_subHitpointGauge;
	private float m_subHpOffSet;

	private bool m_ghostMode = false;
	private float m_initializeRotation = 0;

	/// <summary>
	/// Gives an empty string until SetChara has created the pilot.
	/// </summary>
	public string MSName {
		get {
			if (m_pilot == null) {
				return string.Empty;
			}
			return m_pilot.name;
		}
	}

	/// <summary>
	/// Reports false, not dead, while no pilot exists yet.
	/// </summary>
	public bool IsDead {
		get{
			if(m_pilot == null){
				return false;
			}
			return m_pilot.m_isDead;
		}
	}

	public bool IsGenerated {
		get {
			return m_pilot != null;
		}
	}

	public void SetCreateMsRotation(float degYaw) {
		m_initializeRotation = degYaw;
	}

	/// <summary>
	/// Only raises a flag; Update applies ForceGhost on a later frame once a pilot exists, so a
	/// request that arrives before loading is not lost.
	/// </summary>
	[PunRPC]
	public void SetGhostMode() {
		m_ghostMode = true;
	}

	private bool m_loadStart = false;
	private int m_hpFixedValue = 0;
	private bool m_addNpcSetListFlag = false;

	public int HpFixedValue {
		set{
			m_hpFixedValue = value;
		}
	}

	public void SetCreateMsAI(PilotEnemy.NPC_PATROL_AI_PATTERN patrolAi, Pilot.NPC_ATTACK_AI_PATTERN attackAi) {
		m_npcPatrolAIPattern = patrolAi;
		m_npcAttackAIPattern = attackAi;
	}

	/// <summary>
	/// Maps the CSV AI name to a number and stores it through the int overload, which SetChara and
	/// Respawn later pass to SetAI.
	/// </summary>
	public void SetCreateMsAI(string csvAIName){
		SetCreateMsAI(CsvbManager.GetAINo( csvAIName ));
	}

	public void SetCreateMsAI(int csvAINo){
		m_AINo = csvAINo;
	}

	/// <summary>
	/// On the owner, loading may start at once. Other clients must wait for the SetRootManager RPC
	/// to supply m_msId and finish any resource load before m_loadStart becomes true.
	/// </summary>
	private void Start() {
		transform.parent = GameObject.Find("EnemyCharacter").transform;

		if (photonView.isMine) {
			m_loadStart = true;
		} else {
			m_addNpcSetListFlag = true;
		}
		
		InitAppear();
		m_itemLifeTime = CsvbManager.ActionConstData[228].m_valueF;

	}

	private void Update() {
		base.Update();

		//通信で追加されたものを、リストに登録。
		if( ! PhotonNetwork.offlineMode && m_addNpcSetListFlag ) {
			switch( PhotonRoomManager.roomState ) {
				case PhotonRoomManager.RoomState.ResourcesLoad:
				case PhotonRoomManager.RoomState.ResourcesLoadWait:
				case PhotonRoomManager.RoomState.Game:
					NPCInstancePool.AddNpcSetList( gameObject );
					m_addNpcSetListFlag = false;
					break;
				default:
					break;
			}
		}

		if( ! m_loadStart ) {
			return;
		}

		// If GetMsmResource gives null, SetChara returns before assigning m_pilot, so this branch
		// retries every frame until the resource is available.
		if (m_pilot == null) {	//nullだったら一回キャラクターをSETするメソッドに入る
			SetChara();
			return;
		}
		//ゴーストモードだったら
		if (m_ghostMode) {
			m_pilot.m_actionController.ForceGhost();
			m_ghostMode = false;
		}

		switch (PhotonRoomManager.roomState) {
		case PhotonRoomManager.RoomState.Game:
			switch (MissionManager.Ref.missionState) {
			case MissionManager.MissionState.Action:
				break;

			default:
				break;
			}
			break;

		default:
			break;
		}


	}

	private void SetRespawnPosition() {
		
	}

	/// <summary>
	/// The Ex boss label takes precedence over targetFlag. A target gets isBoss and the TARGET
	/// panel; every other enemy gets a plain ENEMY panel. The drop callback is registered again on
	/// each respawn because ForceGhost clears it.
	/// </summary>
	public PilotEnemy Respawn(bool targetFlag, bool isRareEnemy) {
		m_pilot.SetAI(m_AINo);
		m_pilot.m_actionController.Respawn();
		if (m_pilot.m_actionController.isExBoss) {
			CreateInformation(true, "[990000]Ex BOSS");
		} else {
			if( targetFlag ) {
				m_pilot.m_actionController.isBoss = true;
				CreateInformation(true);
			}else if( isRareEnemy ) {
				CreateInformation(false);
			}else{
				CreateInformation(false);
			}
		}

		SetRespawnPosition();

		// NPCが倒されたときのコールバック関数登録
		m_pilot.DropItemCB = new Pilot.CallBack(DropItem);

		return m_pilot as PilotEnemy;
	}

	/// <summary>
	/// Clearing DropItemCB before forcing ghost means this removal never triggers DropItem or an
	/// item drop.
	/// </summary>
	public void ForceGhost() {
		m_effAppear.Stop();
		m_pilot.DropItemCB = null;
		m_pilot.m_actionController.ForceGhost();
	}

	// キャラをセットするメソッド
	public void SetChara() {
		UnitParameter param = CsvbManager.UnitParam[m_msId];

		// JARFのロード。
		GameObject loadObject = GetMsmResource();

		if( loadObject == null ) {
			return;
		}

		// The model is parented under this object, which Start itself parented under
		// "EnemyCharacter".
		GameObject instMs = Instantiate(loadObject) as GameObject;
		// キャスト
		m_pilotEnemy = instMs.GetAddComponent<PilotEnemy>();
		m_pilot = m_pilotEnemy;

		instMs.layer = LayerMask.NameToLayer("Character");
		instMs.transform.parent = transform;
		SetRespawnPosition();
		m_pilot.SetAI(m_AINo);

		m_pilot.m_actionController = instMs.GetAddComponent<ActionControllerScript>();
		m_pilot.m_actionController.SetCSVBParameter(m_msId, m_pilotMasterId, null);
		m_pilot.m_actionController.m_transitionTime = 0.1f;	//遷移時間
		m_pilot.m_actionController.m_isAutoAimed = true;

		// With syncing on, only the owning client sends sync data and the copies receive it; with
		// syncing off, every instance sends its own.
		if (m_isSyncro) {		//シンクロフラグ
			if (photonView.isMine) {
				m_pilot.m_actionController.IsSendSyncroData = true;	
			} else {
				m_pilot.m_actionController.IsSendSyncroData = false;
			}
		} else {
			m_pilot.m_actionController.IsSendSyncroData = true;
		}

		m_pilot.m_actionController.m_playerID = photonView.viewID;	//プレイヤーIDを持たせる
		m_pilot.m_actionController.m_playerTeam = 5;
		m_pilot.m_actionController.InitCB = new ActionControllerScript.CallBack(m_pilot.Init);	// コールバック関数渡していますよー

		ActionConstData[] const_table = CsvbManager.ActionConstData;
		// The gauge height offset comes from constant-table entries 56 to 60, chosen by unit size.
		// Size L also enlarges the appear effect to (3, 5, 3).
		switch ((UnitParameter.Size)m_pilot.m_actionController.UnitParameter.m_size) {
		case UnitParameter.Size.SS:
			m_hpOffSet = const_table[56].m_valueF;
			break;
		case UnitParameter.Size.S:
			m_hpOffSet = const_table[57].m_valueF;
			break;
		case UnitParameter.Size.M:
			m_hpOffSet = const_table[58].m_valueF;
			break;
		case UnitParameter.Size.L:
			m_effAppear.ObjectTransform.localScale = new Vector3(3, 5, 3);
			m_hpOffSet = const_table[59].m_valueF;
			break;
		case UnitParameter.Size.LL:
			m_hpOffSet = const_table[60].m_valueF;
			break;
		}
		m_subHpOffSet = const_table[61].m_valueF;
		
		//Appear
		SetAppearSize((UnitParameter.Size)m_pilot.m_actionController.UnitParameter.m_size);

		// The panel is built now so the pilot has its SimpleInformation, but it stays hidden until
		// Respawn calls CreateInformation again.
		CreateInformation(false);
		m_information.SetActive(false);

		// Buffered to the others, so clients that join later still get m_msId; the 0 view id
		// selects the two-int overload.
		if (PhotonNetwork.isMasterClient) {
			photonView.RPC("SetRootManager", PhotonTargets.OthersBuffered, 0, m_msId);
		}
	}

	public void SetRareEnemy(bool is_rare) {
		m_pilotEnemy.m_isRareEnemy = is_rare;
	}

	/// <summary>
	/// The panel is parented under "SimpleInformations", not under this object, so it has to be
	/// destroyed explicitly.
	/// </summary>
	private void OnDestroy() {
		if (m_information != null) {
			Destroy(m_information);
		}
	}

	// NPCが死んだときの死骸状態にした時に呼ぶ関数
	private void DropItem() {
		if (m_manager) {
			m_manager.RemoveNPCList(gameObject);
		}

		if (m_information != null) {
			m_information.SetActive(false);
		}

		if (m_pilot.m_isDead) {
			// Random.Range with floats includes both ends, so with m_itemRate at 100 an item
			// always drops when popping is enabled. At 50, about half of all kills drop.
			if (StorageData.saveData.m_appData.m_enablePopItem && Random.Range(1.0f, 100.0f)<=m_itemRate ) {
				// The int overload excludes the upper bound, so the item type is from 1 to 17.
				int dropItemType = Random.Range(1, 18);
				DropItemManager.Ref.CreateDropItem((DropItem.ITEM_TYPE)dropItemType, m_pilot.transform.position, m_itemLifeTime);
			}
		}
	}

	private void CreateInformation(bool target, string name)
	{
		if (m_simpleInformationPrefab == null) {
			return;
		}
		// Reuses the existing panel on later calls and only set it up again with the new name and
		// attribute.
		if( m_information == null )
		{
			m_information = Instantiate( m_simpleInformationPrefab ) as GameObject;
			m_information.transform.parent = GameObject.Find("SimpleInformations").transform;
			m_information.transform.localScale = Vector3.one;
		}

		SimpleInformation component = m_information.GetComponent<SimpleInformation>();
		if (target) {
			component.SetUp(name, m_pilot.m_actionController, m_pilot.transform, m_hpOffSet, SimpleInformation.ForcesAttribute.TARGET, -1);
		} else {
			//ここに書いてあるやつは通常のもの
			component.SetUp(name, m_pilot.m_actionController, m_pilot.transform, m_hpOffSet, SimpleInformation.ForcesAttribute.ENEMY);
		}
		m_pilotEnemy.m_simpleInfomation = component;
		m_information.SetActive(true);
	}

	//通常送信側が呼ぶ。
	private void CreateInformation(bool target) {
		CreateInformation(target, string.Empty);
	}

	/// <summary>
	/// Builds a half-size panel with no action controller, which only follows the given transform,
	/// with interpolation and the target mark switched off.
	/// </summary>
	private void CreateSubInformation(Transform target) {
		if( m_simpleInformationPrefab == null ) {
			return;
		}

		m_subInformation = Instantiate( m_simpleInformationPrefab ) as GameObject;
		m_subInformation.transform.parent = GameObject.Find("SimpleInformations").transform;
		m_subInformation.transform.localScale = Vector3.one * 0.5f;
		m_subInformation.name = "Ex BOSS:Sub";

		m_subSimpleInfo = m_subInformation.GetComponent<SimpleInformation>();
		string name = string.Empty;
		m_subSimpleInfo.SetUp(name, null, target, m_subHpOffSet, SimpleInformation.ForcesAttribute.ENEMY);
		m_subSimpleInfo.LerpEnable(false);
		m_subSimpleInfo.targetMarkEnable(false);
	}

	[PunRPC]
	public void SetRootManager(int viewID) {
		PhotonView view = PhotonView.Find(viewID);
		if (view) {
			m_manager = view.GetComponent<PhotonEnemyGenerator>();
			view.RPC("ADD_NPCList", PhotonNetwork.player, photonView.viewID);
		}
	}

	//MSMNoを親のレートに送信
	[PunRPC]
	public void SetRootManager(int viewID, int msId) {
		// The viewID argument is not read here; only msId matters. The effect resources are queued
		// before the model load.
		m_msId = msId;
		string path = CsvbManager.GetMsmName(m_msId);
		ActionControllerScript.UnitEffectResourcesLoad(m_msId);

		if( CsvbManager.UnitParam[m_msId].m_onMemory == 0 ) {

			// Loading is started only for units whose m_onMemory is 0. For any other value the
			// resource is already in memory, so m_loadStart is set at once.
			AssetBundleMsmPrefab.LoadStart(gameObject, path, ()=>{
				m_loadStart = true;
			}, true);
		} else {
			m_loadStart = true;
		}
	}

	[PunRPC]
	public void SendRootManager(PhotonPlayer player) {
		photonView.RPC("SetRootManager", player, 0, m_msId);
	}

	[PunRPC]
	private void CallDamegeUpdate() {
		// Puts the unit into the DAMAGE move state only when its hit points are gone and it is not
		// already a ghost.
		if (m_pilot.m_actionController.CurrentHitPoint <= 0 && !m_pilot.m_actionController.IsGhost) {
			m_pilot.m_actionController.CurrentMoveState = ActionControllerScript.MOVE_STATE.DAMAGE;
		}
	}
}
