/*
 * Holds quest settings as public fields: map and room layout, music, clear and continue rules, and
 * six generator slots, each naming up to two enemies with their AI and rare rates. Three enums
 * give names to clear-condition, continue-kit and repair-field values. MoveAttributeIsSpace is the
 * only method; when m_moveAttribute is 0, it defers to the stage manager's IsSpace flag.
 */
using UnityEngine;

public class QuestData
{
	public int m_no;
	public string m_title;
	public int m_series;
	
	public string m_mapType;        //mapName
	public string m_mapPrefab;      //prefabName
	public int m_mapStyle;
	public float m_cameraStyle;
	public int m_moveAttribute;
	public string m_sallyPicture;
	public int m_roomX;
	public int m_roomY;
	public int m_roomRndMin;
	public int m_roomRndMax;
	public int m_roomSize;
	public int m_roomSizeFix;
	
	public float m_objectRate;
	
	public string m_bgmName;
	
	public int m_autoModeOnoff;
	public int m_clearCondition;
	public int m_clearConditionParam;
	public int m_continueKitAvailability;
	public int m_repairFieldAvailability;
	
	public int m_wayEnemyCount;
	public string m_wayEnemy;
	
	/// <summary>
	/// Slots 1 to 6 repeat this same run of fields. Only slot 5 adds a boss fixed HP, and only slot
	/// 6 adds a rare timer.
	/// </summary>
	public string m_gen1Name;
	public int m_gen1RoomNoMin;
	public int m_gen1RoomNoMax;
	public int m_gen1HP;
	public int m_gen1Storage;
	public int m_gen1limit;
	public float m_gen1Interval;
	public string m_gen1EnemyNo1;
	public string m_gen1EnemyNo1AI;
	public string m_gen1EnemyNo2;
	public string m_gen1EnemyNo2AI;
	public float m_gen1RareRate;	//レアリレーション発生率
	public int m_gen1RareMax;		//レアリレーション最大発動数
		
	public string m_gen2Name;
	public int m_gen2RoomNoMin;
	public int m_gen2RoomNoMax;
	public int m_gen2HP;
	public int m_gen2Storage;
	public int m_gen2limit;
	public float m_gen2Interval;
	public string m_gen2EnemyNo1;
	public string m_gen2EnemyNo1AI;
	public string m_gen2EnemyNo2;
	public string m_gen2EnemyNo2AI;
	public float m_gen2RareRate;	//レアリレーション発生率
	public int m_gen2RareMax;		//レアリレーション最大発動数
		
	public string m_gen3Name;
	public int m_gen3RoomNoMin;
	public int m_gen3RoomNoMax;
	public int m_gen3HP;
	public int m_gen3Storage;
	public int m_gen3limit;
	public float m_gen3Interval;
	public string m_gen3EnemyNo1;
	public string m_gen3EnemyNo1AI;
	public string m_gen3EnemyNo2;
	public string m_gen3EnemyNo2AI;
	public float m_gen3RareRate;	//レアリレーション発生率
	public int m_gen3RareMax;		//レアリレーション最大発動数
	
	public string m_gen4Name;
	public int m_gen4RoomNoMin;
	public int m_gen4RoomNoMax;
	public int m_gen4HP;
	public int m_gen4Storage;
	public int m_gen4limit;
	public float m_gen4Interval;
	public string m_gen4EnemyNo1;
	public string m_gen4EnemyNo1AI;
	public string m_gen4EnemyNo2;
	public string m_gen4EnemyNo2AI;
	public float m_gen4RareRate;	//レアリレーション発生率
	public int m_gen4RareMax;		//レアリレーション最大発動数
	
	public string m_gen5Name;
	public int m_gen5RoomNoMin;
	public int m_gen5RoomNoMax;
	public int m_gen5HP;
	public int m_gen5Storage;
	public int m_gen5limit;
	public float m_gen5Interval;
	public string m_gen5EnemyNo1;
	public string m_gen5EnemyNo1AI;
	public string m_gen5EnemyNo2;
	public string m_gen5EnemyNo2AI;
	public float m_gen5RareRate;	//レアリレーション発生率
	public int m_gen5RareMax;		//レアリレーション最大発動数
	public int m_gen5BossHpFixedValue; //ボスロボ固定HP
	
	public string m_gen6Name;
	public int m_gen6RoomNoMin;
	public int m_gen6RoomNoMax;
	public int m_gen6HP;
	public int m_gen6Storage;
	public int m_gen6limit;
	public float m_gen6Interval;
	public string m_gen6EnemyNo1;
	public string m_gen6EnemyNo1AI;
	public string m_gen6EnemyNo2;
	public string m_gen6EnemyNo2AI;
	public float m_gen6RareRate;	//レアリレーション発生率
	public int m_gen6RareMax;		//レアリレーション最大発動数
	public int m_gen6RareTimer;		//レアリレーション発動をスタートまでの猶予（秒）
	
	public enum MissionClearCondition
	{
		None = 0,
	    /// <summary>
	    /// Members after None count up by one, so DestroyAllCount is 1 and DestroyTeamEnergy is 10.
	    /// </summary>
	    DestroyAllCount,
		DestroyTargetBase,
		DestroyTarget,
		DestroyAll,
		TimeClear,
		DestroyTargetOrDamage,
		ArriveNode,
		GetItem,
		DestroyAllBattleField,
		DestroyTeamEnergy,
		/// <summary>
		/// Each alias shares its reserve member's value: DestoryTimeZeroMiddle equals Reserve01
		/// (11) and DestoryTimeOneMiddle equals Reserve02 (12). Converting 11 or 12 to text may
		/// therefore give either name.
		/// </summary>
		Reserve01, DestoryTimeZeroMiddle = Reserve01,
		Reserve02, DestoryTimeOneMiddle = Reserve02,
		/// <summary>
		/// Reserve03 to Reserve08 continue at 13 through 18.
		/// </summary>
		Reserve03,
		Reserve04,
		Reserve05,
		Reserve06,
		Reserve07,
		Reserve08,
	}
	
	public enum MissionContinueKitAvailability
	{
		/// <summary>
		/// Starts at 0, so the following members are 1 and 2.
		/// </summary>
		Continue_Available_TimerReset = 0,
		Continue_Available_TimerContinuation,
		Continue_Unavailable,
	}
	
	public enum MissionRepairFieldAvailability
	{
		Repair_Field_Available_OFF = 0,
		Repair_Field_Available_ON,
	}
	
	/// <summary>
	/// Returns the stage's IsSpace flag when m_moveAttribute is 0, true when it is 2, and false for
	/// every other value, including 1 and any unlisted number such as 3.
	/// </summary>
	public bool MoveAttributeIsSpace()
	{
		bool isSpace = false;
		if( m_moveAttribute==0){
			// Only this branch reads PhotonStageManager.Ref, so the other values never touch that
			// object.
			isSpace = PhotonStageManager.Ref.IsSpace;
        }else{
            isSpace = (m_moveAttribute==2);
        }
        return isSpace;
    }
}
