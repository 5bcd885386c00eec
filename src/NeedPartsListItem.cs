/*
 * Fills one row of a required-materials list. For an ID and a gift type, it loads the thumbnail,
 * looks up the display name in the matching master data and the owned amount in the user's save
 * data, then writes the name, the needed count and the owned count as labels with a "個" suffix.
 */
using UnityEngine;

public class NeedPartsListItem : MonoBehaviour {
	public GameObject m_thumbnail;
	public UITexture m_partsTexture;
	public UILabel m_partsName;
	public UILabel m_needValue;
	public UILabel m_possessValue;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void SetParameter(int mst_id,int needValue,int type)
	{
		// These defaults remain if the type has no case or the ID is not found: an empty name and
		// 0 owned.
		string sPartsName = string.Empty;
		int iPossessValue = 0;
		
		StorageData.ItemLoadThumbnail(mst_id,type,m_thumbnail);

		//パーツ縦断画面の素材はパーツしか無いが・・・一応場合分けをしておく
		switch(type)
		{
			case (int)StorageData.GiftType.Parts:{
				foreach( GssSiteSystem.GameConnectProt.s_part_base_param val_i in StorageData.saveData.m_masterDataDevps) {
					if(val_i.part_mst_id == mst_id){
						sPartsName = val_i.name;//パーツの名前
						break;
					}
				}
				// Parts are stored as stacked records, so the owned amount is the num of the first
				// matching entry; the item case below works the same way.
				foreach( GssSiteSystem.GameConnectProt.s_part_save_data val_j in StorageData.m_userData.part_save_array) {
					if(val_j.part_mst_id == mst_id){
						iPossessValue = val_j.num;//所有量
						break;
					}
				}
			}break;
			case (int)StorageData.GiftType.Ticket:
			// Ticket and HiddenItems share one lookup in the item tables.
			case (int)StorageData.GiftType.HiddenItems:{
				foreach( GssSiteSystem.GameConnectProt.s_item_base_param item_i in StorageData.saveData.m_masterDataItem) {
					if(item_i.item_mst_id == mst_id){
						sPartsName = item_i.name;//パーツの名前
						break;
					}
				}
				foreach( GssSiteSystem.GameConnectProt.s_item_save_data item_j in StorageData.m_userData.item_save_array) {
					if(item_j.item_mst_id == mst_id){
						iPossessValue = item_j.num;//所有量
						break;
					}
				}
			}break;
			case (int)StorageData.GiftType.MS:{
				foreach( GssSiteSystem.GameConnectProt.s_ms_base_param val_i in StorageData.saveData.m_masterDataMsm) {
					if(val_i.ms_mst_id == mst_id){
						sPartsName = val_i.name;//パーツの名前
						break;
					}
				}
				// Units are stored one entry per owned copy, so every matching entry adds one; for
				// example, three saved entries with this ID give 3. Pilots below are counted the
				// same way.
				foreach( GssSiteSystem.GameConnectProt.s_ms_save_data val_j in StorageData.m_msSaveDataList) {
					if(val_j.ms_mst_id == mst_id){
						iPossessValue++;
					}
				}	
			}break;
			case (int)StorageData.GiftType.Pilot:{
				foreach( GssSiteSystem.GameConnectProt.s_pilot_base_param val_i in StorageData.saveData.m_masterDataPilot) {
					if(val_i.pilot_mst_id == mst_id){
						sPartsName = val_i.name;//パーツの名前
						break;
					}
				}
				foreach( GssSiteSystem.GameConnectProt.s_pilot_save_data val_j in StorageData.m_pilotSaveDataList) {
					if(val_j.pilot_mst_id == mst_id){
						iPossessValue++;
					}
				}	
			}break;
		}
		
		
		m_partsName.text = sPartsName;
		m_needValue.text = needValue.ToString()+"個";
		m_possessValue.text = iPossessValue.ToString()+"個";
	}
}
