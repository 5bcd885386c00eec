/*
 * Configures a single-player mission. On Start it connects the stage manager to this object's
 * enemy generator, character manager and spawn points, and reads the enemy flags from StorageData.
 * On every Update it writes the inspector toggles into StorageData and the saved app data.
 */
using UnityEngine;

public class SingleMissionManager : MonoBehaviour
{
	public bool	m_enableDash = true;
	public bool	m_enableJump = true;
	public bool m_enableShotPlayers = true;
	public bool	m_enableMoveEnemys = true;
	public bool	m_enableShotEnemys = true;
	public bool m_enableAutoShot = true;
	public bool m_enableGenerateEnemy = true;
	public bool m_enableMsmSelect = true;
    public bool m_enablePopItem = true;
    public bool m_enableMovePatners = true;
    public bool m_enableAttackPatners = true;

	// Use this for initialization
	void Awake () {
	
	}

	// Use this for initialization
	void Start ()
	{
		PhotonStageManager			photonStagemanager = PhotonStageManager.Ref;
		Transform					characterManager = transform.FindChild ("CharacterManager");
		PhotonEnemyGenerator		photonEnemyGenerator = GetComponentInChildren<PhotonEnemyGenerator>();
		MissionManager				missionManager = GetComponentInChildren<MissionManager> ();
		
		if (photonStagemanager != null
		    && photonEnemyGenerator != null
		    && missionManager != null
		    && characterManager != null)
		{
			photonStagemanager.m_npcManager = photonEnemyGenerator;

			photonStagemanager.m_characterManager = characterManager.gameObject;

			// One spawn point is copied per slot in the mission manager's array, so the stage
			// manager must provide at least that many.
			for (int i=0; i<missionManager.m_spornPositionArray.Length; ++i)
			{
				missionManager.m_spornPositionArray [i] = photonStagemanager.m_spawnObject [i];
			}

			photonStagemanager.m_generateEnemy = m_enableGenerateEnemy;
		}

		// These two inspector toggles are replaced by the values from StorageData.
		m_enableMoveEnemys = StorageData.m_enableMoveEnemys;
		m_enableShotEnemys = StorageData.m_enableAttackEnemys;
	}
	
	// Update is called once per frame
	void Update () {

		// Because these writes repeat every frame, inspector changes take effect at once and
		// replace the stored values while this component is active.
		StorageData.saveData.m_appData.m_enableJump = m_enableJump;
		StorageData.saveData.m_appData.m_enableDash = m_enableDash;

		StorageData.m_enableAttackPlayers = m_enableShotPlayers;

		StorageData.saveData.m_appData.m_enableAutoAttack = m_enableAutoShot;
		StorageData.saveData.m_appData.m_enableMsmSelect = m_enableMsmSelect;
        StorageData.saveData.m_appData.m_enablePopItem = m_enablePopItem;

        StorageData.m_enableMovePatners = m_enableMovePatners;
        StorageData.m_enableAttackPatners = m_enableAttackPatners;
	}
}
