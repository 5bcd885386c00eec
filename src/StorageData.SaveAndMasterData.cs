/*
 * Holds the player's owned units, pilots, parts, items, blueprints and missions as shared static
 * lists, and builds int-keyed dictionaries from the server master arrays so a save record can be
 * resolved to its master record. Unit HP regenerates linearly between hp_update_time and
 * max_hp_estimated_time. GetNowMsmHp and GetMAXRepairTime both read the time from the shared
 * m_nowTime, which is refreshed from AppMainScript.NowDateTimeJST only when m_timer has reached
 * m_MaxHpRecoverTime, so hpRecoverTimerUpdate has to be ticked per frame for the cached time to
 * advance. Each SetMasterData overload stores its array on saveData (or, for missions, loads it
 * into a QuestBaseData) and then rebuilds the matching dictionary. DevelopPossibleCheck compares a
 * blueprint master's material slots against the owned lists.
 */
using System.Collections.Generic ;
using UnityEngine;
using System ;
using GssSiteSystem.GameConnectProt;

public partial class StorageData{


	/// <summary>
	/// Adds frame time only while m_timer is at or below the threshold, so the timer stops just
	/// past m_MaxHpRecoverTime until checkHpRecover resets it to 0.
	/// </summary>
	public static void hpRecoverTimerUpdate(){
		if( m_timer <= m_MaxHpRecoverTime ){
			m_timer += Time.deltaTime ;
		}
	}
	
	/// <summary>
	/// Pushing m_timer above the threshold makes the next checkHpRecover succeed, so the next HP
	/// query re-reads the clock. With the default argument this happens only when the current and
	/// next scene numbers differ; passing false forces it.
	/// </summary>
	public static void resetHpRecoverTimer( bool isTransition = true ){
		if( SceneManager.currentSceneNo != SceneManager.nextSceneNo
		   || !isTransition )
		{
			m_timer = m_MaxHpRecoverTime + 1;
		}
	}
	
	/// <summary>
	/// Succeeds at most once per interval because it zeroes the timer on success; in between,
	/// callers keep using the cached m_nowTime. GetNowMsmHp and GetMAXRepairTime share this timer,
	/// so whichever runs first refreshes the time for both.
	/// </summary>
	private static bool checkHpRecover(){
		if( m_timer < m_MaxHpRecoverTime ){
			return false ;
		}
		m_timer = 0 ;
		return true ;
	}

	/// <summary>
	/// Interpolates HP linearly from hp at hp_update_time up to max_hp at max_hp_estimated_time,
	/// counting only whole elapsed minutes.
	/// </summary>
	static public int GetNowMsmHp( string user_ms_id ){
		s_ms_save_data save_data = GetSaveDataMsm (user_ms_id);
		// A full unit returns max_hp before either date string is parsed.
		if( save_data.hp >= save_data.max_hp ){
			return save_data.max_hp ;
		}
		
		string fmt = "yyyyMMddHHmmss" ;
		
		// Both stamps are yyyyMMddHHmmss strings parsed with the invariant culture; ParseExact
		// throws FormatException if either string does not match.
		DateTime updateTime = System.DateTime.ParseExact(save_data.hp_update_time,fmt,System.Globalization.CultureInfo.InvariantCulture);
		DateTime maxUpdateTime = System.DateTime.ParseExact(save_data.max_hp_estimated_time,fmt,System.Globalization.CultureInfo.InvariantCulture);
		if( checkHpRecover() ){
			m_nowTime = AppMainScript.NowDateTimeJST ;
		}
		// Raising m_nowTime to updateTime keeps the elapsed span from going negative when the
		// cached time is older than the last HP stamp. This also changes the shared m_nowTime that
		// later calls read.
		if( m_nowTime < updateTime ){
			m_nowTime = updateTime ;
		}
		TimeSpan maxSpan = maxUpdateTime - updateTime ;
		TimeSpan span = m_nowTime - updateTime ;
		
		float sabun = (float)save_data.max_hp - (float)save_data.hp ;
		
		// Example: hp 40, max_hp 100, a 120-minute window and 30.5 minutes elapsed give floor 30,
		// so 60 * 30 / 120 = 15 and retHp = 55.
		float updateHp = sabun * (Mathf.Floor((float)span.TotalMinutes) / (float)maxSpan.TotalMinutes);
		float retHp = save_data.hp + updateHp ;
		// Past the estimated time the ratio exceeds 1, and the clamp caps the result at max_hp.
		retHp = Mathf.Clamp(retHp, 0, save_data.max_hp) ;
		// The value is written back only once it reaches max_hp, so later calls take the early
		// return; partial recovery is never stored on the record.
		if( (int)retHp >= save_data.max_hp ){
			save_data.hp = (int)retHp ;
		}
		// The cast truncates toward zero, e.g. 55.9 becomes 55.
		return (int)retHp;
	}

	//機体のHP回復に関数
	// 計算します
	static public void RepairMsmHp( string user_ms_id, int afterHp, string repaierDate,int itemMasterId,short itemCount )
	{
		// 機体情報
		s_ms_save_data msm_save_data = GetSaveDataMsm (user_ms_id);
		// Overwrites HP and its timestamp with the values the caller passes. The recovery end time
		// max_hp_estimated_time is left unchanged, unlike in the overload that takes
		// maxRepairDate.
		msm_save_data.hp 				= afterHp;
		msm_save_data.hp_update_time	= repaierDate;

		// アイテム情報（バンテージ）
		s_item_save_data item_save_data = GetSaveDataItem( itemMasterId );
		// The count is assigned, not subtracted, so itemCount must be the new total.
		// GetSaveDataItem returns null for an id that is not held, so the item must already be in
		// m_itemSaveDataList.
		item_save_data.num		= itemCount;
	}
	//機体のHP回復に関数
	// 計算します
	static public void RepairMsmHp( string user_ms_id, int afterHp, string repaierDate, string maxRepairDate, int[] itemMasterId,short[] itemCount ){
		s_ms_save_data msm_save_data = GetSaveDataMsm (user_ms_id);
		msm_save_data.hp 						= afterHp;
		msm_save_data.hp_update_time			= repaierDate;
		// Also moves the end of the recovery window, which GetNowMsmHp and GetMAXRepairTime use as
		// the time HP reaches max.
		msm_save_data.max_hp_estimated_time		= maxRepairDate ;

		// Pairs itemMasterId[i] with itemCount[i] by position. The loop runs over itemMasterId, so
		// itemCount must be at least as long.
		for( int i=0; i<itemMasterId.Length; i++ )
		{
			s_item_save_data item_save_data = GetSaveDataItem( itemMasterId[i] );
			item_save_data.num 					= itemCount[i];
		}
	}
	
	// 回復させるためのTimeSpanを取ります
	static public TimeSpan GetMAXRepairTime( string user_ms_id, int repairval ){
		// Returns the time left until the unit is full, shortened by the time that repairval HP of
		// recovery would otherwise take, and never below zero.
		s_ms_save_data save_data = GetSaveDataMsm( user_ms_id );
		// GetNowMsmHp runs first and may consume checkHpRecover, so the check below usually finds
		// the timer reset and reuses the m_nowTime just set.
		int nowHp = GetNowMsmHp( user_ms_id );
		int maxHp = GetSaveDataMsm (user_ms_id).max_hp;
		int sabunHp = maxHp - nowHp ;
		string fmt = "yyyyMMddHHmmss" ;
		DateTime updateTime = DateTime.ParseExact(save_data.hp_update_time, fmt, System.Globalization.CultureInfo.InvariantCulture ) ;
		DateTime repairTime = DateTime.ParseExact(save_data.max_hp_estimated_time, fmt, System.Globalization.CultureInfo.InvariantCulture ) ;
		if ( checkHpRecover() ){
			m_nowTime = AppMainScript.NowDateTimeJST ;
		}
		if( m_nowTime < updateTime ){
			m_nowTime = updateTime ;
		}
		// The whole window minus the elapsed part reduces to repairTime - m_nowTime.
		TimeSpan ts = repairTime - updateTime ;
		TimeSpan lastSpan = m_nowTime - updateTime ;

		ts -= lastSpan ;
		// Once the estimated time has passed, the remaining time is clamped to zero.
		if( ts.TotalMinutes <= 0 ){
			ts = new TimeSpan(0);
		}
		if( sabunHp > 0 && repairval > 0 ){
			// yusho is the HP recovered per remaining whole minute. Example: 60 HP missing over
			// 120 minutes gives 0.5, which is kept below 1; 60 HP over 25 minutes gives 2.4,
			// floored to 2.
			float yusho = (float)sabunHp / Mathf.Floor((float)ts.TotalMinutes);	// 1SPANの回復量
			// Flooring makes a per-minute rate of at least 1 an integer, so repairval / yusho below
			// is integer division; a rate below 1 is kept as it is.
			if( yusho >= 1 ) yusho = Mathf.Floor( yusho ) ;
			// repairval is converted to the minutes that amount of HP would take at rate yusho.
			// Example: 10 HP at 0.5 per minute removes 20 minutes, leaving 100 of 120.
			ts -= TimeSpan.FromMinutes( repairval / yusho ) ;
			if( ts.TotalMinutes <= 0 ){
				ts = new TimeSpan(0);
			}
		}
		return ts ;
	}
	
	// 回復させるための文字列を取ります
	static public string GetMAXRepairTimeString( string user_ms_id, int repairval ){
		TimeSpan ts = GetMAXRepairTime( user_ms_id, repairval ) ;
		// TimeSpan.Hours is only the hours component, so whole days and seconds are not shown; 1
		// day 2 hours 5 minutes formats as "02:05".
		int hour = ts.Hours ;

		return hour.ToString("00") + ":" + ts.Minutes.ToString("00");
	}
	
	//自機体セーブデータを取ります
	static public s_ms_save_data GetSaveDataMsm( string id )
	{
		//フレンド機体
		if(id == FriendUnitID)
		{
			// The friend unit and the "guest" rental unit are resolved before the owned list, so
			// they are returned even when m_msSaveDataList is empty or null.
			return s_friendUnitSaveData;
		}
		else if(id == "guest")
		{
			return m_rentalUnitInfo.m_unitStatus.m_saveData;
		}

		// Returns null for "0", for an unset or empty list, and when no owned unit has this
		// user_ms_id.
		if (id=="0" || m_msSaveDataList==null || m_msSaveDataList.Count<=0) return null ;
		int index = m_msSaveDataList.FindIndex( delegate( s_ms_save_data item ){
			return item.user_ms_id == id ;
		}) ;
		if (index<0) return null;
		return m_msSaveDataList[index];
	}

	//パイロットセーブデータを取ります
	static public s_pilot_save_data GetSaveDataPilot( string id )
	{
		// Unlike the unit lookup there is no friend case; only "guest" maps to the rental pilot.
		if(id == "guest")
		{
			return m_rentalUnitInfo.m_pilotStatus.m_saveData;
		}

		// Returns null for "0", for an unset or empty list, and when no pilot matches; otherwise
		// the first record with this user_pilot_id.
		if (id=="0" || m_pilotSaveDataList==null || m_pilotSaveDataList.Count<=0) return null ;
		int index = m_pilotSaveDataList.FindIndex( delegate( s_pilot_save_data item ){
			return item.user_pilot_id == id ;
		}) ;
		if (index<0) return null;
		return m_pilotSaveDataList[index];
	}
	
	//自機体同一機種セーブデータを取ります
	static public List<s_ms_save_data> GetSaveDataListMsm( int masterId )
	{
		// Collects every owned unit of one master type. The result is an empty list when none
		// match and null only when the owned list is unset.
		if(m_msSaveDataList != null){
			var saveDataList = m_msSaveDataList.FindAll(
				delegate( s_ms_save_data item ){
					return item.ms_mst_id == masterId ;
				});
			return saveDataList;
		}
		return null;
	}
	
	//自機体セーブデータを取ります
	static public s_ms_save_data GetSaveDataMsm( s_ms_save_data save_data )
	{
		// Re-finds the stored record by user_ms_id, so the caller gets the list's own instance.
		// Because of the null check here, friend and guest ids resolve only while the owned list
		// exists.
		if( m_msSaveDataList != null )
			return GetSaveDataMsm( save_data.user_ms_id );
		return null;
	}
	//パイロットセーブデータを取ります
	static public s_pilot_save_data GetSaveDataPilot( s_pilot_save_data save_data )
	{
		// Searches the list directly, so the "guest" and "0" handling of the string overload does
		// not apply here.
		if( m_pilotSaveDataList != null)
		{
			return m_pilotSaveDataList.Find(
				delegate( s_pilot_save_data item ){
					return item.user_pilot_id == save_data.user_pilot_id ;
				});
		}
		return null;
	}
	//パーツセーブデータを取ります
	static public s_part_save_data GetSaveDataDevps( s_part_save_data save_data )
	{
		return GetSaveDataDevps( save_data.part_mst_id ) ;
	}
	//パーツセーブデータを取ります
	static public s_part_save_data GetSaveDataDevps( int id )
	{
		// Parts are matched by part_mst_id, and Find returns the first match or null.
		if (m_partSaveDataList!=null) {
			return m_partSaveDataList.Find(
				delegate( s_part_save_data item ){
					return item.part_mst_id == id ;});
		}
		return null;
	}
	//ビルドパーツセーブデータを取ります
	static public s_buildup_part_save_data GetSaveDataBuildpt( s_buildup_part_save_data save_data )
	{
		return GetSaveDataBuildpt( save_data.part_mst_id ) ;
	}
	//ビルドパーツセーブデータを取ります
	static public s_buildup_part_save_data GetSaveDataBuildpt( int id )
	{
		// Built-up parts are matched by part_mst_id, and Find returns the first match or null.
		if (m_buildupPartSaveDataList!=null) {
			return m_buildupPartSaveDataList.Find( 
				delegate( s_buildup_part_save_data item ){
					return item.part_mst_id == id ;});
		}
		return null;
	}
	//ギフトセーブデータを取ります
	static public s_item_save_data GetSaveDataItem( s_item_save_data save_data )
	{
		return GetSaveDataItem(save_data.item_mst_id);
	}
	//ギフトセーブデータを取ります
	static public s_item_save_data GetSaveDataItem( int masterId)
	{
		if (m_itemSaveDataList != null) 
		{
			int index = m_itemSaveDataList.FindIndex( 
				delegate( s_item_save_data item ){
					return item.item_mst_id == masterId ;}) ;
			// FindIndex returns -1 when nothing matches, which leads to null here.
			if (index < 0 || index >= m_itemSaveDataList.Count) {
				return null ;
			}
			return m_itemSaveDataList[index]  ;
		}
		return null;
	}
	/// <summary>
	/// Builds a new list of the held items whose common_type equals the GiftType value. It is empty
	/// when none match and null only when the item list is unset.
	/// </summary>
	static public List<s_item_save_data> FindSaveDataItemByType( GiftType commonType )
	{
		List<s_item_save_data> ret = new List<s_item_save_data>();

		if (m_itemSaveDataList != null) 
		{
			foreach( s_item_save_data data in m_itemSaveDataList )
			{
				if( data.common_type == (int)commonType )
				{
					ret.Add( data );
				}
			}
			return ret  ;
		}
		return null;
	}

	
	/// <summary>
	/// 設計図セーブデータを取ります
	/// </summary>
	/// <returns>The bluept.</returns>
	/// <param name="save_data">Save_data.</param>
	static public s_blueprint_save_data GetSaveDataBluept( s_blueprint_save_data save_data )
	{
		return GetSaveDataBluept(save_data.blueprint_mst_id);
	}
	/// <summary>
	/// 設計図セーブデータを取ります
	/// </summary>
	/// <returns>The bluept.</returns>
	/// <param name="masterId">設計図マスターID.</param>
	static public s_blueprint_save_data GetSaveDataBluept( int masterId )
	{
		if (m_blueprintSaveDataList != null) 
		{
			int index = m_blueprintSaveDataList.FindIndex( 
				delegate( s_blueprint_save_data blueprint ){
					return blueprint.blueprint_mst_id == masterId ;}) ;
			// FindIndex gives -1 when no blueprint has this master id, and that case returns null.
			if (index != -1) {
				return m_blueprintSaveDataList[index]  ;
			}
			return null;
		}
		return null;
	}
	/// <summary>
	/// ミッションセーブデータを取ります
	/// </summary>
	/// <returns>The mission.</returns>
	/// <param name="save_data">Missionデータ.</param>
	static public s_mission_save_data GetSaveDataMission( s_mission_save_data save_data )
	{
		return GetSaveDataMission(save_data.mission_id);
	}
	/// <summary>
	/// ミッションセーブデータを取ります
	/// </summary>
	/// <returns>The mission.</returns>
	/// <param name="missionId">ミッションID.</param>
	static public s_mission_save_data GetSaveDataMission( int missionId )
	{
		if (m_missionSaveDataList != null) 
		{
			int index = m_missionSaveDataList.FindIndex( 
				delegate( s_mission_save_data mission ){
					return mission.mission_id == missionId ;}) ;
			// FindIndex gives -1 when no mission has this id, and that case returns null.
			if (index != -1) {
				return m_missionSaveDataList[index]  ;
			}
			return null;
		}
		return null;
	}

	//サーバーのマスターから自機体を取ります
	static public GssSiteSystem.GameConnectProt.s_ms_base_param GetMasterDataMsm( string ids )
	{
		if(m_msBaseParamDict == null)
		{
			return null;
		}
		// The unit must exist in save data and its ms_mst_id must be a key in the dictionary;
		// otherwise the dereference or the indexer throws.
		int mst_id = GetSaveDataMsm(ids).ms_mst_id ;
		return m_msBaseParamDict[ mst_id ] ;
	}
	//サーバーのマスターからパイロットを取ります
	static public GssSiteSystem.GameConnectProt.s_pilot_base_param GetMasterDataPilot( string ids )
	{
		if(m_pilotBaseParamDict == null)
		{
			return null;
		}
		// The pilot must exist in save data and its pilot_mst_id must be a key in the dictionary;
		// otherwise the dereference or the indexer throws.
		int mst_id = GetSaveDataPilot(ids).pilot_mst_id;
		return m_pilotBaseParamDict[ mst_id ] ;
	}
	//サーバーのマスターからパーツを取ります
	static public GssSiteSystem.GameConnectProt.s_part_base_param GetMasterDataDevps( int index )
	{
		if(m_partBaseParamDict == null)
		{
			return null;
		}
		// The argument is a position in m_partSaveDataList, not a master id; that record's
		// part_mst_id becomes the dictionary key.
		int mst_id = m_partSaveDataList[index].part_mst_id;
		return m_partBaseParamDict[ mst_id ] ;
	}
	//サーバーのマスターからギフトを取ります
	static public GssSiteSystem.GameConnectProt.s_item_base_param GetMasterDataItem( int index )
	{
		if( m_itemBaseParamDict == null)
		{
			return null;
		}
		// The argument is a position in m_itemSaveDataList, which is mapped to that record's
		// item_mst_id.
		int mst_id = m_itemSaveDataList[index].item_mst_id;
		return m_itemBaseParamDict[ mst_id ] ;
	}
	//サーバーのマスターから設計図を取ります
	static public GssSiteSystem.GameConnectProt.s_blueprint_base_param GetMasterDataBluept( int index )
	{
		if(m_blueprintBaseParamDict == null)
		{
			return null;
		}
		// The argument is a position in m_blueprintSaveDataList, which is mapped to that record's
		// blueprint_mst_id.
		int mst_id = m_blueprintSaveDataList[index].blueprint_mst_id;
		return m_blueprintBaseParamDict[ mst_id ] ;
	}
	//サーバーのマスターからカスタムパーツを取ります
	static public GssSiteSystem.GameConnectProt.s_custom_parts_base_param GetMasterDataCustomParts( int index )
	{
		if(m_customPartsBaseParamDict == null)
		{
			return null;
		}
		if( !m_customPartsBaseParamDict.ContainsKey(index) )
		{
			return null;
		}
		// Entries are stored under their own custom_parts_mst_id, so this second lookup returns
		// the same entry the key check found.
		int mst_id = m_customPartsBaseParamDict[index].custom_parts_mst_id;
		return m_customPartsBaseParamDict[ mst_id ] ;
	}

	// 設計図の数を取ります
	static public int GetDevptCount()
	{
		// Counts the owned blueprint records by enumeration and returns 0 when the list is unset.
		int count = 0 ;
		if( m_blueprintSaveDataList != null )
		{
			foreach(GssSiteSystem.GameConnectProt.s_blueprint_save_data s in m_blueprintSaveDataList)
			{
				count++ ;
			}
		}
		return count ;
	}
	// 設計図の製作可能かチェックします
	static public bool DevelopPossibleCheck(int mstID)
	{
		// Returns false at the first material slot where the held amount is below material_volume.
		// Slots typed GiftType.none are skipped, and mstID must be a key in the blueprint
		// dictionary.
		for( int material = 0; material < m_blueprintBaseParamDict[mstID].material_num; material++ )
		{
			if( m_blueprintBaseParamDict[mstID].common_type[material] != (int)GiftType.none )
			{
				int haveVolume = 0 ;
				// Any other type leaves haveVolume at 0, so such a slot passes only when its
				// required volume is 0 or less.
				switch((GiftType)m_blueprintBaseParamDict[mstID].common_type[material])
				{
				// パーツ
				case GiftType.Parts:
					foreach(GssSiteSystem.GameConnectProt.s_part_save_data data in m_partSaveDataList)
					{
						if(data.part_mst_id == m_blueprintBaseParamDict[mstID].common_mst_id[material])
						{
							// For stackable parts the held amount is the num of the first matching
							// record.
							haveVolume = data.num ;
							break ;
						}
					}
					break ;
				// チケット系
				case GiftType.Ticket:
				case GiftType.HiddenItems:
					foreach(GssSiteSystem.GameConnectProt.s_item_save_data data in m_itemSaveDataList)
					{
						if(data.item_mst_id == m_blueprintBaseParamDict[mstID].common_mst_id[material])
						{
							haveVolume = data.num ;
							break ;
						}
					}
					break ;
				// モビルスーツ
				case GiftType.MS:
					foreach(GssSiteSystem.GameConnectProt.s_ms_save_data data in m_msSaveDataList)
					{
						// Units are counted one per owned record of the master id whose level
						// meets material_level. Example: a slot needs 2 of one unit at level 10;
						// owned copies at levels 12, 8 and 10 count 2, so the slot passes.
						if(data.ms_mst_id == m_blueprintBaseParamDict[mstID].common_mst_id[material])
						{
							if(m_blueprintBaseParamDict[mstID].material_level[material] <= data.level)
							{
								haveVolume++ ;
							}
						}
					}
					break;
				// パイロット
				case GiftType.Pilot:
					foreach(GssSiteSystem.GameConnectProt.s_pilot_save_data data in m_pilotSaveDataList)
					{
						// Pilots are counted the same way as units: one per owned record at or
						// above the required level.
						if(data.pilot_mst_id == m_blueprintBaseParamDict[mstID].common_mst_id[material])
						{
							if(m_blueprintBaseParamDict[mstID].material_level[material] <= data.level)
							{
								haveVolume++ ;
							}
						}
					}
					break;
				}

				// 保有数
				if( haveVolume < m_blueprintBaseParamDict[mstID].material_volume[material] )
					return false ;
			}
		}
		return true ;
	}
	
#region マスターデータ設定
	// GetMasterDataメソッド群でマスターデータを取得するのに必要なデータをセットする
	static public void SetMasterData( s_ms_base_param[] baseParamList )
	{
		// Storing the array on saveData first lets SetALLBaseParamDictionary rebuild this
		// dictionary later from the same data.
		saveData.m_masterDataMsm = baseParamList ;
		SetBaseParamDictionary( saveData.m_masterDataMsm ) ;
	}
	// GetMasterDataメソッド群でマスターデータを取得するのに必要なデータをセットする
	static public void SetMasterData( s_pilot_base_param[] baseParamList )
	{
		saveData.m_masterDataPilot = baseParamList ;
		SetBaseParamDictionary( saveData.m_masterDataPilot ) ;
	}
	// GetMasterDataメソッド群でマスターデータを取得するのに必要なデータをセットする
	static public void SetMasterData( s_part_base_param[] baseParamList )
	{
		saveData.m_masterDataDevps = baseParamList ;
		SetBaseParamDictionary( saveData.m_masterDataDevps ) ;
	}
	// GetMasterDataメソッド群でマスターデータを取得するのに必要なデータをセットする
	static public void SetMasterData( s_item_base_param[] baseParamList )
	{
		saveData.m_masterDataItem = baseParamList ;
		SetBaseParamDictionary( saveData.m_masterDataItem ) ;
	}
	// GetMasterDataメソッド群でマスターデータを取得するのに必要なデータをセットする
	static public void SetMasterData( s_blueprint_base_param[] baseParamList )
	{
		saveData.m_masterDataBluept = baseParamList ;
		SetBaseParamDictionary( saveData.m_masterDataBluept ) ;
	}
	// GetMasterDataメソッド群でマスターデータを取得するのに必要なデータをセットする
	static public void SetMasterData( s_custom_parts_base_param[] baseParamList )
	{
		saveData.m_masterDataCustomParts = baseParamList ;
		SetBaseParamDictionary( saveData.m_masterDataCustomParts ) ;
	}
	// GetMasterDataメソッド群でマスターデータを取得するのに必要なデータをセットする
	static public void SetMasterData( s_sp_skill_base_param[] baseParamList )
	{
		saveData.m_masterDataSpSkill = baseParamList ;
		SetBaseParamDictionary( saveData.m_masterDataSpSkill ) ;
	}
	// GetMasterDataメソッド群でマスターデータを取得するのに必要なデータをセットする
	static public void SetMasterData( s_skill_base_param[] baseParamList )
	{
		saveData.m_masterDataSkill = baseParamList ;
		SetBaseParamDictionary( saveData.m_masterDataSkill ) ;
	}
	// GetMasterDataメソッド群でマスターデータを取得するのに必要なデータをセットする
	static public void SetMasterData( s_sense_base_param[] baseParamList )
	{
		saveData.m_masterDataSense = baseParamList ;
		SetBaseParamDictionary( saveData.m_masterDataSense ) ;
	}
	// GetMasterDataメソッド群でマスターデータを取得するのに必要なデータをセットする
	static public void SetMasterData( s_material_type_base_param[] baseParamList )
	{
		saveData.m_masterDataMaterialType = baseParamList ;
		SetBaseParamDictionary( saveData.m_masterDataMaterialType ) ;
	}
	// GetMasterDataメソッド群でマスターデータを取得するのに必要なデータをセットする
	static public void SetMasterData( s_exp_type_base_param[] baseParamList )
	{
		saveData.m_masterDataExpType = baseParamList ;
		SetBaseParamDictionary( saveData.m_masterDataExpType ) ;
	}
	// GetMasterDataメソッド群でマスターデータを取得するのに必要なデータをセットする
	static public void SetMasterData( s_level_base_param[] baseParamList )
	{
		saveData.m_masterDataLevel = baseParamList ;
		SetBaseParamDictionary( saveData.m_masterDataLevel ) ;
	}
	// GetMasterDataメソッド群でマスターデータを取得するのに必要なデータをセットする
	static public void SetMasterData( s_rarity_base_param[] baseParamList )
	{
		saveData.m_masterDataRarity = baseParamList ;
		SetBaseParamDictionary( saveData.m_masterDataRarity ) ;
	}
	// GetMasterDataメソッド群でマスターデータを取得するのに必要なデータをセットする
	static public void SetMasterData( QuestMode questMode, get_all_mission_master_R responseGetAllMissionMaster )
	{
		// The quest mode selects one QuestBaseData slot. The response is loaded into that slot,
		// and its missions are then merged into the shared mission dictionary.
		saveData.m_masterDataMission[(int)questMode].SetResponseGetAllMissionMaster(responseGetAllMissionMaster) ;
		SetBaseParamDictionary( saveData.m_masterDataMission[(int)questMode] ) ;
	}
	
	// GetMasterDataメソッド群でマスターデータを取得するのに必要なデータをセットする
	static public void SetMasterData(s_define_value[] baseParamList)
	{
		saveData.m_masterDataDefineValue = baseParamList ;
		SetBaseParamDictionary( saveData.m_masterDataDefineValue ) ;
	}
	
	// GetMasterDataメソッドで使うマスターデータ辞書をアップデートする
	static public void SetALLBaseParamDictionary()
	{
		// Rebuilds every lookup dictionary from the arrays already stored on saveData, without new
		// server data.
		SetBaseParamDictionary( saveData.m_masterDataMsm ) ;
		SetBaseParamDictionary( saveData.m_masterDataPilot ) ;
		SetBaseParamDictionary( saveData.m_masterDataDevps ) ;
		SetBaseParamDictionary( saveData.m_masterDataItem ) ;
		SetBaseParamDictionary( saveData.m_masterDataBluept ) ;
		SetBaseParamDictionary( saveData.m_masterDataCustomParts ) ;
		SetBaseParamDictionary( saveData.m_masterDataSpSkill ) ;
		SetBaseParamDictionary( saveData.m_masterDataSkill ) ;
		SetBaseParamDictionary( saveData.m_masterDataSense ) ;
		SetBaseParamDictionary( saveData.m_masterDataMaterialType ) ;
		SetBaseParamDictionary( saveData.m_masterDataExpType ) ;
		SetBaseParamDictionary( saveData.m_masterDataLevel ) ;
		SetBaseParamDictionary( saveData.m_masterDataRarity ) ;
		SetBaseParamDictionary( saveData.m_masterDataDefineValue ) ;
		// Missions from every quest mode below MAXNUM go into one dictionary, so a mission_id that
		// appears in a later mode replaces the same id from an earlier one.
		for( int i = 0; i < (int)QuestMode.MAXNUM; i++ ){
			SetBaseParamDictionary( saveData.m_masterDataMission[i] ) ;
		}
	}
#region 各マスターデータ配列を辞書に格納
	// ユーザーの機体情報マスターから自分機体を取得するのに必要なデータを、辞書にセットする
	static public void SetBaseParamDictionary( s_ms_base_param[] baseParamList )
	{
		// The dictionary is cleared before the null check, so a null array leaves it empty instead
		// of keeping the old entries.
		if( m_msBaseParamDict != null )
			m_msBaseParamDict.Clear() ;
		else
			m_msBaseParamDict = new Dictionary<int, s_ms_base_param>() ;
		
		if( baseParamList == null )
		{
			Debug.Log( "baseParamList == null" ) ;
			return ;
		}
		
		Debug.Log( "baseParamList.Length == " + baseParamList.Length ) ;
		int i = 0 ;
		foreach( s_ms_base_param baseParam in baseParamList )
		{
			Debug.Log( "baseParamList loop " + i + " " + baseParam.name ) ;
			// Dictionary.Add throws ArgumentException if two entries share an ms_mst_id.
			m_msBaseParamDict.Add( baseParam.ms_mst_id, baseParam ) ;
			i++ ;
		}
	}
	// ユーザーのパイロット情報マスターからパイロット情報を取得するのに必要なデータを、辞書にセットする
	static public void SetBaseParamDictionary( s_pilot_base_param[] baseParamList )
	{
		if( m_pilotBaseParamDict != null )
			m_pilotBaseParamDict.Clear() ;
		else
			m_pilotBaseParamDict = new Dictionary<int, s_pilot_base_param>() ;
		
		if( baseParamList == null )
		{
			Debug.Log( "baseParamList == null" ) ;
			return ;
		}
		
		foreach( s_pilot_base_param baseParam in baseParamList )
		{
			m_pilotBaseParamDict.Add( baseParam.pilot_mst_id, baseParam ) ;
		}
	}
	// ユーザーのパーツ情報マスターからパーツ情報を取得するのに必要なデータを、辞書にセットする
	static public void SetBaseParamDictionary( s_part_base_param[] baseParamList )
	{
		if( m_partBaseParamDict != null )
			m_partBaseParamDict.Clear() ;
		else
			m_partBaseParamDict = new Dictionary<int, s_part_base_param>() ;
		
		if( baseParamList == null )
		{
			Debug.Log( "baseParamList == null" ) ;
			return ;
		}
		
		foreach( s_part_base_param baseParam in baseParamList )
		{
			m_partBaseParamDict.Add( baseParam.part_mst_id, baseParam ) ;
		}
	}
	// ユーザーのギフト情報マスターからギフト情報を取得するのに必要なデータを、辞書にセットする
	static public void SetBaseParamDictionary( s_item_base_param[] baseParamList )
	{
		if( m_itemBaseParamDict != null )
			m_itemBaseParamDict.Clear() ;
		else
			m_itemBaseParamDict = new Dictionary<int, s_item_base_param>() ;
		
		if( baseParamList == null )
		{
			Debug.Log( "baseParamList == null" ) ;
			return ;
		}
		
		foreach( s_item_base_param baseParam in baseParamList )
		{
			m_itemBaseParamDict.Add( baseParam.item_mst_id, baseParam ) ;
		}
	}
	// ユーザーの設計図情報マスターから設計図情報を取得するのに必要なデータを、辞書にセットする
	static public void SetBaseParamDictionary( s_blueprint_base_param[] baseParamList )
	{
		if( m_blueprintBaseParamDict != null )
			m_blueprintBaseParamDict.Clear() ;
		else
			m_blueprintBaseParamDict = new Dictionary<int, s_blueprint_base_param>() ;
		
		if( baseParamList == null )
		{
			Debug.Log( "baseParamList == null" ) ;
			return ;
		}
		
		foreach( s_blueprint_base_param baseParam in baseParamList )
		{
			m_blueprintBaseParamDict.Add( baseParam.blueprint_mst_id, baseParam ) ;
		}
	}
	// カスタムパーツ情報マスターからカスタムパーツ情報を取得するのに必要なデータを、辞書にセットする
	static public void SetBaseParamDictionary( s_custom_parts_base_param[] baseParamList )
	{
		if( m_customPartsBaseParamDict != null )
			m_customPartsBaseParamDict.Clear() ;
		else
			m_customPartsBaseParamDict = new Dictionary<int, s_custom_parts_base_param>() ;
		
		if( baseParamList == null )
		{
			Debug.Log( "baseParamList == null" ) ;
			return ;
		}
		
		foreach( s_custom_parts_base_param baseParam in baseParamList )
		{
			m_customPartsBaseParamDict.Add( baseParam.custom_parts_mst_id, baseParam ) ;
		}
	}
	// ミッション情報マスターからミッション情報を取得するのに必要なデータを、辞書にセットする
	static public void SetBaseParamDictionary( QuestBaseData baseParamList )
	{
		// Unlike the other dictionaries this one is never cleared: each call adds or replaces
		// entries by mission_id and keeps the ids already stored.
		if( m_missionBaseParamDict == null )
			m_missionBaseParamDict = new Dictionary<int, s_mission_base_param>() ;
		
		if( baseParamList == null )
		{
			Debug.Log( "baseParamList == null" ) ;
			return ;
		}
		if( baseParamList.m_mission_mst_list == null ){
			Debug.Log( "baseParamList.m_mission_mst_list == null" ) ;
			return ;
		}
		
		foreach( s_mission_base_param baseParam in baseParamList.m_mission_mst_list )
		{
			int key = baseParam.mission_id ;
			if( m_missionBaseParamDict.ContainsKey( key ) )
				m_missionBaseParamDict[ key ] = baseParam ;
			else
				m_missionBaseParamDict.Add( key, baseParam ) ;
		}
	}
	
	// SPスキル情報マスターからSPスキル情報を取得するのに必要なデータを、辞書にセットする
	static public void SetBaseParamDictionary( s_sp_skill_base_param[] baseParamList )
	{
		if( m_spSkillBaseParamDict != null )
			m_spSkillBaseParamDict.Clear() ;
		else
			m_spSkillBaseParamDict = new Dictionary<int, s_sp_skill_base_param>() ;
		
		if( baseParamList == null )
		{
			Debug.Log( "baseParamList == null" ) ;
			return ;
		}
		
		foreach( s_sp_skill_base_param baseParam in baseParamList )
		{
			m_spSkillBaseParamDict.Add( baseParam.sp_skill_mst_id, baseParam ) ;
		}
	}
	
	// スキル情報マスターからスキル情報を取得するのに必要なデータを、辞書にセットする
	static public void SetBaseParamDictionary( s_skill_base_param[] baseParamList )
	{
		if( m_skillBaseParamDict != null )
			m_skillBaseParamDict.Clear() ;
		else
			m_skillBaseParamDict = new Dictionary<int, s_skill_base_param>() ;
		
		if( baseParamList == null )
		{
			Debug.Log( "baseParamList == null" ) ;
			return ;
		}
		
		foreach( s_skill_base_param baseParam in baseParamList )
		{
			m_skillBaseParamDict.Add( baseParam.skill_id, baseParam ) ;
		}
	}
	
	// センス情報マスターからセンス情報を取得するのに必要なデータを、辞書にセットする
	static public void SetBaseParamDictionary( s_sense_base_param[] baseParamList )
	{
		if( m_senseBaseParamDict != null )
			m_senseBaseParamDict.Clear() ;
		else
			m_senseBaseParamDict = new Dictionary<int, s_sense_base_param>() ;
		
		if( baseParamList == null )
		{
			Debug.Log( "baseParamList == null" ) ;
			return ;
		}
		
		foreach( s_sense_base_param baseParam in baseParamList )
		{
			m_senseBaseParamDict.Add( baseParam.sense_mst_id, baseParam ) ;
		}
	}
	
	// 素材タイプ情報マスターから素材タイプ情報を取得するのに必要なデータを、辞書にセットする
	static public void SetBaseParamDictionary( s_material_type_base_param[] baseParamList )
	{
		if( m_materialTypeBaseParamDict != null )
			m_materialTypeBaseParamDict.Clear() ;
		else
			m_materialTypeBaseParamDict = new Dictionary<int, s_material_type_base_param>() ;
		
		if( baseParamList == null )
		{
			Debug.Log( "baseParamList == null" ) ;
			return ;
		}
		
		foreach( s_material_type_base_param baseParam in baseParamList )
		{
			m_materialTypeBaseParamDict.Add( baseParam.material_type_id, baseParam ) ;
		}
	}
	
	// 経験値タイプ情報マスターから経験値タイプ情報を取得するのに必要なデータを、辞書にセットする
	static public void SetBaseParamDictionary( s_exp_type_base_param[] baseParamList )
	{
		if( m_expTypeBaseParamDict != null )
			m_expTypeBaseParamDict.Clear() ;
		else
			m_expTypeBaseParamDict = new Dictionary<int, s_exp_type_base_param>() ;
		
		if( baseParamList == null )
		{
			Debug.Log( "baseParamList == null" ) ;
			return ;
		}
		
		foreach( s_exp_type_base_param baseParam in baseParamList )
		{
			m_expTypeBaseParamDict.Add( baseParam.exp_type_id, baseParam ) ;
		}
	}
	
	// レベル情報マスターからレベル情報を取得するのに必要なデータを、辞書にセットする
	static public void SetBaseParamDictionary( s_level_base_param[] baseParamList )
	{
		if( m_levelBaseParamDict != null )
			m_levelBaseParamDict.Clear() ;
		else
			m_levelBaseParamDict = new Dictionary<int, s_level_base_param>() ;
		
		if( baseParamList == null )
		{
			Debug.Log( "baseParamList == null" ) ;
			return ;
		}
		
		foreach( s_level_base_param baseParam in baseParamList )
		{
			// Entries are keyed by the level cast to int; Add throws on a repeated level.
			m_levelBaseParamDict.Add( (int)baseParam.level, baseParam ) ;
		}
	}
#endregion
#endregion
}
