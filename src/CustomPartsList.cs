/*
 * Shows the custom-part slots and cost pips for one unit, and runs the flow from choosing a new
 * part to sending a customize-start request. setup fills the slot icons from equipped ids, and
 * then from either a unit-carried part or the parts being made, before colouring the cost pips.
 * Open creates a CustomPartsWindow, and clicking one of its rows calls setCustomParts. That stores
 * the chosen part in m_use_perts and shows CustomizeDialog, whose OK calls Connect, so Open and
 * setCustomParts must run before Connect. Connect builds the request from m_use_perts and msSave
 * and raises the scene mask. Response lowers the mask on every outcome, but applies save-data,
 * stock and UI changes only on success.
 */
using UnityEngine;
using System.Collections.Generic;
using GssSiteSystem;
using GssSiteSystem.GameConnectProt;

public class CustomPartsList : MonoBehaviour
{
    public GameObject m_listPrefab = null;
    public GameObject m_listObject = null;
    public GameObject m_parent = null;
    public GameObject m_itemPrefab = null;
    public GameObject[] m_listPoint = null;
    /// <summary>
    /// Set only by Open; setCustomParts, cancelButton and Response all use it, so Open must have
    /// run first.
    /// </summary>
    private CustomPartsWindow m_window = null;
    private int m_index = 0;

    public bool isUnit = false;              //ユニット編集かどうか

    public bool isCustomize = false;

    /// <summary>
    /// One icon per slot, CUSTOM_PERTS_MAX in all, destroyed and rebuilt on every setup call.
    /// </summary>
    public CustomizePartsIcon[] m_icons = null;
    /// <summary>
    /// Pips covered by equipped parts; the values work out to about (1, 0.67, 0, 1), an orange.
    /// </summary>
    public Color m_baseCostColor = new Color(255 / 255.0f, 171 / 255.0f, 0 / 255.0f, 1);
    public Color m_disCostColor = new Color(0.5f, 0.5f, 0.5f, 1);
    public Color m_customizeColor = Color.red;

    /// <summary>
    /// One sprite per cost unit; only the first m_maxCost are shown.
    /// </summary>
    public UISprite[] m_costs = null;
    public int m_maxCost = 0;

    public CustomizeDialog m_dialog = null;

    public TweenScale m_tweenScale = null;

    private s_ms_save_data msSave = null;

    public CustomPertsInfo m_info = null;

    private int m_dockNumber = 0;
    /// <summary>
    /// Slot of the unit-carried part icon; it is written here and read nowhere in this class.
    /// </summary>
    private int m_equipIndex = 0;


    /// <summary>
    /// Parts from getOpenCutomPerts; window rows and setCustomParts index into this array in the
    /// same order.
    /// </summary>
    public s_custom_parts_base_param[] m_oepnPertsList = null;

    /// <summary>
    /// Part picked in setCustomParts; Connect reads every request field for the part from it.
    /// </summary>
    private s_custom_parts_base_param m_use_perts = null;

    /// <summary>
    /// ids and pos run in parallel, with pos[i] giving the slot number for ids[i]; dev_ids is read
    /// only when dev is true, but its cost is always summed below.
    /// </summary>
    public void setup(s_ms_save_data ms, int dockNumber, int cost, int ap, int[] ids,byte[] pos,bool dev,int[] dev_ids)
    {
        if (m_icons != null)
        {
            for (int i = 0; i < m_icons.Length; i++)
            {
                if (m_icons[i] != null)
                {
                    // Old icons are destroyed at once so the new ones are the only children under
                    // the same list points.
                    DestroyImmediate(m_icons[i].gameObject);
                }
            }
        }

        List<CustomizePartsIcon> list = new List<CustomizePartsIcon>();

        // m_listPoint needs at least CUSTOM_PERTS_MAX entries, one parent per slot.
        for (int i = 0; i < CustomPartsCommon.CUSTOM_PERTS_MAX; i++)
        {
            
            GameObject obj = (GameObject)Instantiate(m_itemPrefab);
            obj.transform.parent = m_listPoint[i].transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            list.Add(obj.GetComponent<CustomizePartsIcon>());
        }

        m_icons = list.ToArray();

        m_oepnPertsList = CustomPartsCommon.getOpenCutomPerts();

        m_dockNumber = dockNumber;

        int index = -1;
        m_maxCost = cost;

        msSave = ms;
        bool customize = CustomPartsCommon.isCustomize(ms);

        for (int i = 0; i < m_icons.Length; i++)
        {
            // All slots start hidden; only the slots filled below are shown.
            m_icons[i].gameObject.SetActive(false);
        }


        //実際に装備されたカスタムパーツ
        for (int i = 0; i < ids.Length; i++)
        {
            var temp = CustomPartsCommon.GetCustomPertsToID(ids[i]);
            if (temp == null)
            {
                continue;
            }

            // index moves only for ids that resolve, so icons pack from slot 0: ids {5, 9, 7} with
            // 9 unknown fill icons 0 and 1 from pos[0] and pos[2].
            index++;
            m_icons[index].m_index = pos[i];
            m_icons[index].m_shopIndex = dockNumber;
            m_icons[index].isCustomize = customize;
            m_icons[index].msSave = ms;
            m_icons[index].setTexture(ids[i], CustomPartsCommon.CUSTOM_PERTS_COMMON_TYPE);
            m_icons[index].gameObject.SetActive(true);
            m_icons[index].setCost(temp.equip_size);
        }



        if (!dev)
        {
            // The unit-carried part appears only when not customizing and the unit's own part cost
            // is above zero; it shows texture id 0 and cost 0.
            if (!customize && CustomPartsCommon.getUnitCustomPertsCost(ms) > 0)
            {
                //ユニット持参パーツ
                index++;
                if (index < m_icons.Length)
                {
                    m_icons[index].setTexture(0, CustomPartsCommon.CUSTOM_PERTS_COMMON_TYPE, true);
                    m_icons[index].gameObject.SetActive(true);
                    m_icons[index].setCost(0);
                }

                m_equipIndex = index;
            }

            // The slot after the last filled one gets cost 0 but is not activated here.
            index++;
            if (index < m_icons.Length)
            {
                m_icons[index].setCost(0);
            }
        }
        else
        {
            //製造中のカスタムパーツ
            for (int i = 0; i < dev_ids.Length; i++)
            {
                var temp = CustomPartsCommon.GetCustomPertsToID(dev_ids[i]);
                if (temp == null)
                {
                    continue;
                }
                // Parts being made follow the equipped ones. Their m_index is the icon position,
                // not a pos entry.
                index++;
                m_icons[index].setTexture(dev_ids[i], CustomPartsCommon.CUSTOM_PERTS_COMMON_TYPE, true);
                m_icons[index].gameObject.SetActive(true);
                m_icons[index].setCost(temp.equip_size);

                m_icons[index].m_index = index;
                m_icons[index].m_shopIndex = dockNumber;
                m_icons[index].isCustomize = customize;
                m_icons[index].msSave = ms;
            }

        }

        int costNum = CustomPartsCommon.getCustomPertsCost(ids);
        int devnum = CustomPartsCommon.getCustomPertsCost(dev_ids);

        // Example: m_maxCost 5, costNum 2, devnum 1 gives pips 0–1 orange, pip 2 red, pips 3–4
        // grey, and any further pips hidden.
        for (int i = 0; i < m_costs.Length; i++)
        {
            if (m_maxCost > i)
            {
                m_costs[i].gameObject.SetActive(true);
                if (i < costNum)
                {
                    m_costs[i].color = m_baseCostColor;
                }
                else if (i < costNum + devnum)
                {
                    m_costs[i].color = m_customizeColor;
                }
                else
                {
                    m_costs[i].color = m_disCostColor;
                }
            }
            else
            {
                m_costs[i].gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Does nothing unless isUnit is set; the window is parented under m_parent and reset to unit
    /// scale at the origin.
    /// </summary>
    public void Open(int index)
    {
        if (!isUnit)
        {
            return;
        }

        m_index = index;
        m_listObject = Instantiate(m_listPrefab) as GameObject;
        m_listObject.transform.parent = m_parent.transform;
        m_listObject.transform.transform.localScale = new Vector3(1, 1, 1);
        m_listObject.transform.localPosition = new Vector3(0, 0, 0);
        m_window = m_listObject.GetComponent<CustomPartsWindow>();
        m_window.Setup(this,msSave);
    }

    /// <summary>
    /// Same as calling Connect directly.
    /// </summary>
    public void okButton()
    {
        Connect();
    }

    /// <summary>
    /// Built inside Connect so it can capture that call's request; Response runs it only on
    /// success.
    /// </summary>
    private EventDelegate.Callback m_connectEnd;

    //カスタマイズ条件に満たしている時接続
    public void Connect()
    {
        // The mask blocks input until Response lowers it.
        if (CustomizeScene.Ref != null)
        {
            CustomizeScene.Ref.maskActive(true);
        }
        customize_ms_start_Q tempQ = new customize_ms_start_Q();

        tempQ.user_id = StorageData.MyUserId;

        tempQ.shop_number = (byte)m_dockNumber;
        tempQ.user_ms_id = msSave.user_ms_id;

        //装備カスタムパーツ
        tempQ.custom_parts_num = 1;

        // One part per request, placed in the first vacant slot reported for msSave.
        tempQ.equip_number = new byte[1];
        tempQ.equip_number[0] = (byte)CustomPartsCommon.getCustomPertsVacancyIndex(msSave);

        tempQ.custom_parts_mst_id = new int[1];
        tempQ.custom_parts_mst_id[0] = m_use_perts.custom_parts_mst_id;

        //材料

        List<string> material_id = new List<string>();
        List<int> material_mst = new List<int>();
        List<short> material_volu = new List<short>();
        List<int> material_pert_mst = new List<int>();
        List<short> material_pert_volu = new List<short>();

        // Type 4 materials go to the part lists and all others to the item lists, and id 0 is
        // skipped. Example: types {4,2,10}, ids {12,30,0}, volumes {3,1,0} give part [12]/[3] and
        // item [30]/[1].
        for (int i = 0; i < m_use_perts.common_type.Length; i++)
        {
            if (m_use_perts.common_type[i] == 10 && m_use_perts.common_mst_id[i] == 0)
            {
                continue;
            }

            if (m_use_perts.common_type[i] == 4)
            {
                if (m_use_perts.common_mst_id[i] == 0)
                {
                    continue;
                }

                material_pert_mst.Add(m_use_perts.common_mst_id[i]);
                material_pert_volu.Add((short)m_use_perts.material_volume[i]);
            }
            else
            {
                if (m_use_perts.common_mst_id[i] == 0)
                {
                    continue;
                }

                material_mst.Add(m_use_perts.common_mst_id[i]);
                material_volu.Add((short)m_use_perts.material_volume[i]);
            }
        }


        // Counts are cast to byte, and an empty list is sent as a null array with a zero count.
        tempQ.ms_num = (byte)material_id.Count;
        tempQ.material_user_ms_id = material_id.Count == 0 ? null : material_id.ToArray();

        tempQ.part_num = (byte)material_pert_mst.Count;
        tempQ.material_part_mst_id = material_pert_mst.Count == 0 ? null : material_pert_mst.ToArray();
        tempQ.material_part_volume = material_pert_volu.Count == 0 ? null : material_pert_volu.ToArray();

        tempQ.item_num = (byte)material_mst.Count;
        tempQ.material_item_mst_id = material_mst.Count == 0 ? null : material_mst.ToArray();
        tempQ.material_item_volume = material_volu.Count == 0 ? null : material_volu.ToArray();

        //完了時間
        tempQ.customize_sec = m_use_perts.develop_sec;


        //料金
        tempQ.gold = m_use_perts.price;

        // After success, subtracts each used part material from the local stock of parts in
        // development.
        m_connectEnd = delegate ()
        {
            if (tempQ.material_part_mst_id == null)
            {
                return;
            }

            for (int i = 0; i < tempQ.material_part_mst_id.Length; i++)
            {
                UpdateUseDevPerts(tempQ.material_part_mst_id[i], tempQ.material_part_volume[i]);
            }

        };

        GssSiteServer.ConnectWithTicket<customize_ms_start_Q>(tempQ, Response);

    }

    /// <summary>
    /// Changes apply only when there is no error and result is 1; otherwise just the mask is
    /// lowered below.
    /// </summary>
    private void Response(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        var error = cR._error;
        if (error == GameConnectError.NONE)
        {
            var response = (customize_ms_start_R)cR;
            if (response.result == 1)
            {
                // Expects at least one entry in shop_data and in unit_data.
                CustomPartsCommon.setMasterDataCustomShop(response.shop_data[0]);
                StorageData.playerSaveData.gold = response.balance;

                // Local part stock is reduced before the unit data is replaced and the scene
                // reset.
                m_connectEnd();

                //宇宙母艦＿編成情報
                StorageData.UpdataSaveDataMsm(response.unit_data[0]);

                CustomizeScene.Ref.Reset(true);
                CriSoundManager.PlayCommonSe("SE_SYS_SPECIAL_WIPE");

                m_dialog.gameObject.SetActive(false);
                // Destroys the window at once, without the slide-out tween in close.
                m_window.closeFinish();
            }
        }

        if (CustomizeScene.Ref != null)
        {
            CustomizeScene.Ref.maskActive(false);
        }
    }

    public void ConnectResponce()
    {
        
    }

    /// <summary>
    /// Returns from the confirm dialog to the part list.
    /// </summary>
    public void cancelButton()
    {
        m_dialog.gameObject.SetActive(false);
        m_window.gameObject.SetActive(true);
    }

    /// <summary>
    /// index is the row position, which equals the index into m_oepnPertsList.
    /// </summary>
    public void setCustomParts(int index)
    {
        m_window.gameObject.SetActive(false);
        m_dialog.gameObject.SetActive(true);

        m_use_perts = m_oepnPertsList[index];

        m_dialog.setup(m_use_perts, msSave);
    }

    public void UpdateUseDevPerts(int id, int use_num)
    {
        var devParts = StorageData.GetSaveDataDevps(id);
        if (devParts == null)
        {
            return;
        }

        // Clamped at zero: a stock of 2 with 5 used becomes 0. An unknown id changes nothing.
        devParts.num = (short)Mathf.Max(0, devParts.num - use_num);
    }
    

}
