/*
 * Fills one row of an item list with a thumbnail, a name and a count. One SetItem overload takes
 * save data and looks up the item's base parameters by its id. The other takes base parameters,
 * looks up the save data, and shows 0 when the player has none. The row keeps the save data it was
 * given for later reads through GetSaveData.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class ItemsRemainingList : MonoBehaviour {
[SerializeField]
public GameObject m_itemRemainingIconObj;
[SerializeField]
public UILabel m_itemRemainingName;
[SerializeField]
public UILabel m_itemRemainingValue;
private s_item_save_data m_itemSaveData;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetItem(s_item_save_data itemSaveData)
    {

        m_itemSaveData = itemSaveData;
        s_item_base_param itemBaseData = StorageData.m_itemBaseParamDict[itemSaveData.item_mst_id];
        
        AssetBundleTexture.StartLoadItemThumbnail(itemSaveData.item_mst_id, m_itemRemainingIconObj);
        m_itemRemainingName.text = itemBaseData.name;
        m_itemRemainingValue.text = itemSaveData.num.ToString();
    }
    /// <summary>
    /// m_itemSaveData becomes null here when GetSaveDataItem finds nothing, so GetSaveData then
    /// also returns null.
    /// </summary>
    public void SetItem(s_item_base_param itemBaseData)
    {
        s_item_save_data saveData = StorageData.GetSaveDataItem(itemBaseData.item_mst_id);
        m_itemSaveData = saveData;
        AssetBundleTexture.StartLoadItemThumbnail(itemBaseData.item_mst_id, m_itemRemainingIconObj);
        m_itemRemainingName.text = itemBaseData.name;
        if (saveData != null)
        {
            m_itemRemainingValue.text = saveData.num.ToString();
        }
        else {
            m_itemRemainingValue.text = "0";
        }
    }
    /// <summary>
    /// Changes only the shown number; the stored save data keeps its old count.
    /// </summary>
    public void ValueUpdate(int value) {
        m_itemRemainingValue.text = value.ToString();
    }
    /// <summary>
    /// Returns the save data from the last SetItem, or null before any call.
    /// </summary>
    public s_item_save_data GetSaveData {
        get {
            if (m_itemSaveData != null)
            {
                return m_itemSaveData;
            }
            return null;
        }
    }
}
