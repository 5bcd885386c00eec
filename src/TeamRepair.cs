/*
 * Runs the repair dialog, where the player spends consumable items (common_type 2) to restore HP
 * on the up to three units of one team. Start builds the item rows and sort list from master data
 * and local copies of the owned items, then fills the three unit slots. Each repair button only
 * stages its effect: it lowers the local item count, adds to the slot's UseItemInfo.m_addHp and
 * animates the overlay gauge, while Update redraws live HP every frame. Confirming opens a check
 * dialog of before/after counts; OK sends one multi-unit request and closes the dialog, and Cancel
 * restores the counts saved at start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GssSiteSystem.GameConnectProt;

/// <summary>
/// Slot index 0–2 runs through every per-unit array and through the first/second/third field
/// groups, and matches the order of user_ms_ids in the team data.
/// </summary>
public class TeamRepair : MonoBehaviour
{
    /// <summary>
    /// -1 means no team chosen, so InfoSetting falls back to the battle team. Another screen can
    /// set it before this dialog opens, and OnDestroy puts it back to -1, so a choice lasts for one
    /// opening only.
    /// </summary>
    public static int m_repairTeamId = -1;
    /// <summary>
    /// Rebuilt on each all-repair press from the local item copies and sorted cheapest first;
    /// MaxRepairUnit works through it in that order.
    /// </summary>
    private List<ItemInfo> m_itemInfoList;

    private static TeamRepair m_instance = null;
    /// <summary>
    /// Looked up with FindObjectOfType on first use and cached. Unity's null check also treats a
    /// destroyed instance as null, which triggers a new search, and the result is null when no
    /// instance is in the scene.
    /// </summary>
    public static TeamRepair Ref
    {
        get
        {
            if (m_instance == null)
                m_instance = FindObjectOfType<TeamRepair>();
            return m_instance;
        }
    }

    /// <summary>
    /// Static so a caller can set it before the prefab is created; Start invokes it once and
    /// nothing here clears it.
    /// </summary>
    public static EventDelegate.Callback m_openCB;
    /// <summary>
    /// Invoked by OnCloseDialog only after the closing scale tween has finished, not when the close
    /// button is pressed.
    /// </summary>
    public EventDelegate.Callback m_closeCB;
    public TweenScale m_tweenScale;
    public Transform m_maskObject;
    public UILabel m_messageLabel;
    /// <summary>
    /// Write-only switch between the two fixed texts of m_messageLabel; true selects the
    /// HP-shortage message and false the team repair prompt.
    /// </summary>
    public bool HpLackMessage
    {
        set
        {
            if(value == true)
            {
                m_messageLabel.text = "ユニットのHPが足りません";
            }
            else
            {
                m_messageLabel.text = "出撃チームのユニットを回復します";
            }
        }
    }
    public AssetBundleTexture m_hpTexture;
    public AssetBundleTexture m_hpMaxTexture;
    public UILabel m_hpNumLabel;
    public UILabel m_hpMaxNumLabel;
    public UILabel m_firstUnitNameLabel;
    public AssetBundleTexture m_firstUnitTexture;
    public AssetBundleTexture m_firstPilotTexture;
    public UILabel m_firstHpLabel;
    public UILabel m_firstMaxHpLabel;
    public UISprite m_firstGaugeSprite;
    public UISprite m_firstRepairGaugeSprite;
    public UIButton m_firstRepairButton;
    public UIButton m_firstAllRepairButton;
    public UISprite m_firstNoneSprite;
    public TweenFilledTypeSprite m_firstTweenFilled;
    public UILabel m_secondUnitNameLabel;
    public AssetBundleTexture m_secondUnitTexture;
    public AssetBundleTexture m_secondPilotTexture;
    public UILabel m_secondHpLabel;
    public UILabel m_secondMaxHpLabel;
    public UISprite m_secondGaugeSprite;
    public UISprite m_secondRepairGaugeSprite;
    public UIButton m_secondRepairButton;
    public UIButton m_secondAllRepairButton;
    public UISprite m_secondNoneSprite;
    public TweenFilledTypeSprite m_secondTweenFilled;
    public UILabel m_thirdUnitNameLabel;
    public AssetBundleTexture m_thirdUnitTexture;
    public AssetBundleTexture m_thirdPilotTexture;
    public UILabel m_thirdHpLabel;
    public UILabel m_thirdMaxHpLabel;
    public UISprite m_thirdGaugeSprite;
    public UISprite m_thirdRepairGaugeSprite;
    public UIButton m_thirdRepairButton;
    public UIButton m_thirdAllRepairButton;
    public UISprite m_thirdNoneSprite;
    public TweenFilledTypeSprite m_thirdTweenFilled;
    public UIButton m_closeButton;
    public UILabel[] m_allRepairButtonLabels;
    public GameObject m_sortListItemPrefab;
    public UIScrollView m_sortScrollView;
    public UIGrid m_sortGrid;
    public UICenterOnChild m_sortCenterOnChild;
    public UILabel m_sortSelectLabel;
    public TweenScale m_sortTweenScale;
    public TweenScale m_sortListTweenScale;
    public Color m_nonSelectColor;
    public Color m_selectColor;
    public GameObject m_checkListItemPrefab;
    public UIScrollView m_checkScrollView;
    public UIGrid m_checkGrid;
    public UICenterOnChild m_checkCenterOnChild;
    public TweenScale m_checkTweenScale;
    public BackKey m_sortWindowBackKey;
    public BackKey m_checkWindowBackKey;
    /// <summary>
    /// Controller of the button that opens the check dialog; ResetButtonState enables it only while
    /// at least one slot has staged item use.
    /// </summary>
    public UIButtonControllerScript m_repairUseButtonCon;
    /// <summary>
    /// Enabled when the check dialog opens and disabled after OK or Cancel, so OK cannot send a
    /// second request before the dialog is opened again.
    /// </summary>
    public BoxCollider m_checkDialogOkButtonCollider;
    public UIButtonControllerScript m_allRepairButtonCon;
    public GameObject m_itemsRemainingPrefab;
    public GameObject m_itemsRemainingRoot;
    /// <summary>
    /// One row per consumable, filled in the same loop and order as m_itemList. The three per-slot
    /// repair buttons read fixed positions 0, 1 and 2 of this list.
    /// </summary>
    private List<ItemsRemainingList> m_itemsRemainingList;
    /// <summary>
    /// Flattened 3x3 grid read as index member*3 + column, mirroring m_itemUseCount; for example,
    /// slot 1's column 2 is label 5.
    /// </summary>
    public UILabel[] m_itemUseNumLabel;
    /// <summary>
    /// Third repair button of each slot; all three are hidden when there are fewer than three
    /// consumables, because their handler reads row 2.
    /// </summary>
    public UIButton[] m_eventRepairButton;
    /// <summary>
    /// Per-slot time text; UpdateStatus writes "00:00" for an empty slot and otherwise the string
    /// StorageData gives for that unit and its staged HP.
    /// </summary>
    public UILabel[] m_repairTime;

    /// <summary>
    /// Consumable master entries, in reverse master-data order. Each index is shared with
    /// m_itemsRemainingList, m_sortListItem and m_sortCenterObjectArray.
    /// </summary>
    private List<s_item_base_param> m_itemList;
    /// <summary>
    /// New objects copied field by field from StorageData's owned consumables. Staging lowers their
    /// num, so they show what would remain after confirmation, while StorageData keeps its own
    /// records untouched.
    /// </summary>
    private List<s_item_save_data> m_myItemList;
    /// <summary>
    /// num of each entry in m_myItemList at load time, at the same index. ClearUseItem restores
    /// from it, and OpenCheckDialog uses it as the "before" count.
    /// </summary>
    private List<int> m_myItemNumList;
    /// <summary>
    /// Save and master data per slot; an entry stays null when the team's id at that slot is "0".
    /// </summary>
    private s_ms_save_data[] m_msSaveDataArray;
    private s_ms_base_param[] m_msBaseDataArray;
    private s_pilot_save_data[] m_pilotSaveDataArray;
    private s_pilot_base_param[] m_pilotBaseDataArray;
    private int m_repairItemId;
    /// <summary>
    /// Local count left after the most recent staged decrement, shown in m_hpNumLabel and used by
    /// ResponseUnitHpRepair.
    /// </summary>
    private int m_repairItemNum;
    private int m_repairMemberNo;
    private GameObject m_sortCenterObject;
    private GameObject[] m_sortCenterObjectArray;
    private SortListItem[] m_sortListItem;
    /// <summary>
    /// Index of the selected item in m_itemList. Set from the sort list, but each repair button
    /// overwrites it with its own column (0, 1 or 2), and ClearUseItem reads it to refresh the
    /// held-count label.
    /// </summary>
    private int m_currentSelectItemIndex;
    /// <summary>
    /// Number of gauge tweens still running. Every repair handler returns at once while it is above
    /// zero, and ResetHpUI/RepairHpUI leave gauges alone so they do not overwrite the animation.
    /// </summary>
    private int m_isRepairTweenNowCount;
    /// <summary>
    /// Added to the close button at runtime in Start; turned off while the check dialog is open and
    /// turned back on when it finishes closing.
    /// </summary>
    private BackKey m_closeButtonBackKey;
    public UISprite[] m_customizeIcon;
    /// <summary>
    /// Index of the sort item nearest the scroll centre. CenterItemColor recomputes it every frame
    /// while the sort window is open, and CloseOKSortDialog commits it.
    /// </summary>
    private int m_selectIndex;
    private List<GameObject> m_listItemArray;
    /// <summary>
    /// Staged repair per slot; stays null for an empty slot and is created in InfoSetting whenever
    /// m_msSaveDataArray has data for that slot.
    /// </summary>
    private UseItemInfo[] m_useItemInfo = new UseItemInfo[3];
    /// <summary>
    /// True when a slot's repair buttons are disabled; AllRepairButtonSuspend suspends the
    /// all-repair button only when all three are true.
    /// </summary>
    private bool[] m_isSuspendRepairButtons = new bool[3];

    void Start()
    {
        // 開いた時の処理
        if (m_openCB != null)
            m_openCB();

        // Must exist before InfoSetting runs, since InfoSetting adds one row per consumable to it.
        m_itemsRemainingList = new List<ItemsRemainingList>();

        // ダイアログアニメー
        m_tweenScale.from = new Vector3(0f, 0f, 1f);
        // Scales from zero to full size to open the dialog; CloseDialog reuses the same tween in
        // reverse.
        m_tweenScale.to = new Vector3(1f, 1f, 1f);
        m_tweenScale.ResetToBeginning();
        m_tweenScale.enabled = true;
        // 無効領域アニメー
        m_maskObject.localScale = Vector3.one;

        // Created here and not in the prefab, so this component can switch its back-key handling
        // on and off around the check dialog.
        m_closeButtonBackKey = m_closeButton.gameObject.AddComponent<BackKey>();
        // ミッションボタンを非表示にするため
        if (MissionSelection.IsExistUi)
        {
            // Hidden while the dialog exists; OnDestroy shows it again under the same
            // MissionSelection.IsExistUi check.
            MissionSelectionUi.Ref.IsDisp = false;
        }

        // Runs after the list and back key exist, because it fills rows and ends with
        // ResetButtonState.
        InfoSetting();
    }

    /// <summary>
    /// Vertical offset used by CenterItemColor to line up sort item positions with the scroll view
    /// position.
    /// </summary>
    float m_sc_offset = 60f;
    void Update()
    {
        // HP is re-read from StorageData every frame, so both the base gauge and the staged total
        // follow HP that recovers while the dialog is open.
        UpdateStatus();
        CenterItemColor();
    }

    private void OnDestroy()
    {
        // Resets the shared team choice so the next dialog opens on the battle team unless a
        // caller picks another.
        m_repairTeamId = -1;
        // ミッションボタンを再表示するため
        if (MissionSelection.IsExistUi)
        {
            MissionSelectionUi.Ref.IsDisp = true;
        }
    }

    /// <summary>
    /// Staged item counts per [slot, column]. The three button handlers use column 0 for single, 1
    /// for max and 2 for event repair, while MaxRepairUnit picks the column from the item's effect
    /// type. ClearUseItem zeroes it.
    /// </summary>
    private int[,] m_itemUseCount = new int[3, 3];

    /// <summary>
    /// Runs only while the sort tween's target is full scale, meaning the window is open or
    /// opening. It colours every item as not selected, then colours the nearest one as selected.
    /// </summary>
    void CenterItemColor()
    {
        if (m_sortTweenScale.to == new Vector3(1f, 1f, 1f))
        {
            float compareY = 9999f;
            for (int i = 0; i < m_sortListItem.Length; i++)
            {
                // With the 60 offset and items 52 apart, items at y 0, -52 and -104 map to 60, 112
                // and 164. A scroll y of 110 gives distances 50, 2 and 54, so index 1 is chosen.
                float itemY = m_sc_offset - m_sortListItem[i].transform.localPosition.y;
                float scrollY = m_sortScrollView.transform.localPosition.y;
                // Both points share x = 0, so this is just the absolute difference in y. If no
                // distance is below 9999, the previous m_selectIndex is kept.
                float itemCompareY = Vector2.Distance(new Vector2(0, scrollY), new Vector2(0, itemY));
                if (itemCompareY < compareY)
                {
                    compareY = itemCompareY;
                    m_selectIndex = i;
                }
                m_sortListItem[i].ButtonLabelColor(m_nonSelectColor);
                m_sortListItem[i].ButtonPressedColor(m_nonSelectColor);
            }
            m_sortListItem[m_selectIndex].ButtonLabelColor(m_selectColor);
            m_sortListItem[m_selectIndex].ButtonPressedColor(m_selectColor);
        }
    }

    /// <summary>
    /// For each slot it shows live HP and, when items are staged, the staged total on top. An empty
    /// slot ("0") only gets "00:00".
    /// </summary>
    void UpdateStatus()
    {
        for (int i = 0; i < 3; i++)
        {
            if (StorageData.m_userData.team_data[m_repairTeamId].user_ms_ids[i] == "0")
            {
                m_repairTime[i].text = "00:00";
                continue;
            }
            int hp = StorageData.GetNowMsmHp(StorageData.m_userData.team_data[m_repairTeamId].user_ms_ids[i]);
            int max_hp = m_msSaveDataArray[i].max_hp;
            // m_currentHp is refreshed here, so the staged total is always live HP plus m_addHp.
            if (m_useItemInfo[i] != null && m_useItemInfo[i].m_useItemData != null)
            {
                m_useItemInfo[i].m_currentHp = hp;
                // Clamped for display only; m_addHp itself keeps any overshoot. For example, hp
                // 300 with addHp 500 and max 700 gives 800, which shows as 700.
                int add_hp = m_useItemInfo[i].m_currentHp + m_useItemInfo[i].m_addHp;
                if (add_hp > max_hp)
                    add_hp = max_hp;
                // ResetHpUI draws the base HP first; RepairHpUI then replaces the label with the
                // yellow staged total and sets the overlay gauge.
                ResetHpUI(i, hp, max_hp);
                RepairHpUI(i, add_hp, max_hp);
            }
            else
            {
                ResetHpUI(i, hp, max_hp);
            }
            // The remaining time is asked for with the staged HP included, so it shrinks as items
            // are staged.
            m_repairTime[i].text = StorageData.GetMAXRepairTimeString(StorageData.m_userData.team_data[m_repairTeamId].user_ms_ids[i], m_useItemInfo[i].m_addHp);
        }
    }


    #region 初期化時

    /// <summary>
    /// 全体情報設定
    /// </summary>
    private void InfoSetting()
    {
        int i;

        m_itemList = new List<s_item_base_param>();
        m_myItemList = new List<s_item_save_data>();
        m_myItemNumList = new List<int>();
        s_item_base_param[] dataArray = StorageData.saveData.m_masterDataItem;
        int index = 0;
        // Walks master data from the end, so rows and the sort list come out in reverse master
        // order. Rows sit 45 units apart from y 25: index 0 is at 25, 1 at -20, 2 at -65.
        for (i = dataArray.Length - 1; i >= 0; --i)
        {
            // 消耗品のみでリスト作成
            if (dataArray[i].common_type == 2)
            {
                m_itemList.Add(dataArray[i]);

                // インスタンスの作成
                GameObject itemsRemainingObj = Instantiate(m_itemsRemainingPrefab) as GameObject;
                itemsRemainingObj.transform.parent = m_itemsRemainingRoot.transform;
                itemsRemainingObj.transform.localScale = Vector3.one;
                itemsRemainingObj.transform.localPosition = new Vector3(0, -45 * index + 25, 0);
                ItemsRemainingList itemsRemainingList = itemsRemainingObj.GetComponent<ItemsRemainingList>();
                itemsRemainingList.SetItem(dataArray[i]);
                m_itemsRemainingList.Add(itemsRemainingList);
                index++;

            }
        }
        // 全てのアイテムのリスト数が3つ未満なら、イベント回復は非表示
        if (m_itemsRemainingList.Count < 3)
        {
            m_eventRepairButton[0].gameObject.SetActive(false);
            m_eventRepairButton[1].gameObject.SetActive(false);
            m_eventRepairButton[2].gameObject.SetActive(false);
        }

        {
            // Only consumables are copied, and as new objects, so staged decrements touch these
            // copies and not StorageData. The starting counts are kept separately in
            // m_myItemNumList.
            s_item_save_data[] itemSaveDataArray = StorageData.m_itemSaveDataList.ToArray();
            for (i = 0; i < itemSaveDataArray.Length; i++)
            {
                if (itemSaveDataArray[i].common_type == 2)
                {
                    s_item_save_data saveData = new s_item_save_data();
                    saveData.common_type = itemSaveDataArray[i].common_type;
                    saveData.item_mst_id = itemSaveDataArray[i].item_mst_id;
                    saveData.num = itemSaveDataArray[i].num;
                    saveData.status = itemSaveDataArray[i].status;
                    m_myItemList.Add(saveData);
                    m_myItemNumList.Add(saveData.num);
                }
            }
        }


        // A remembered RepairItemId that is no longer a consumable is reset to 0, which makes the
        // first list entry the initial selection below.
        bool isExist = false;
        for (i = 0; i < m_itemList.Count; i++)
        {
            if (StorageData.RepairItemId == m_itemList[i].item_mst_id)
            {
                isExist = true;
                break;
            }
        }
        if (isExist == false)
            StorageData.RepairItemId = 0;

        m_sortCenterObjectArray = new GameObject[m_itemList.Count];
        m_sortListItem = new SortListItem[m_itemList.Count];
        // Builds the sort list 52 units apart. uniqID is the m_itemList index, and tapping an item
        // calls CloseSortDialog(int) with it.
        for (i = 0; i < m_itemList.Count; i++)
        {
            // リストのアイテム作成
            GameObject item = Instantiate(m_sortListItemPrefab) as GameObject;
            item.transform.parent = m_sortGrid.transform;
            item.transform.localPosition = new Vector3(0, i * -52, 0);
            item.transform.localRotation = Quaternion.identity;
            item.transform.localScale = Vector3.one;
            SortListItem sortListItem = item.GetComponent<SortListItem>();

            sortListItem.uniqID = i;
            sortListItem.itemSelectCB = CloseSortDialog;
            sortListItem.m_label.text = m_itemList[i].name;
            sortListItem.m_label.fontSize = 40;
            sortListItem.ButtonEnable(true);

            item.GetComponent<UIDragScrollView>().scrollView = m_sortScrollView;
            // 初期アイテム選択
            if (m_sortCenterObject == null &&  (StorageData.RepairItemId == 0 || StorageData.RepairItemId == m_itemList[i].item_mst_id))
            {
                m_sortCenterObject = item;
                // センタリング
                m_sortCenterOnChild.CenterOn(m_sortCenterObject.transform);
                m_sortSelectLabel.text = m_itemList[i].name;
                s_item_save_data saveItem = MyItemSaveData(m_itemList[i].item_mst_id);
                // A consumable that exists in master data but is not owned shows a held count of
                // "0".
                m_hpNumLabel.text = (saveItem == null) ? "0" : saveItem.num.ToString();
                // アイテム決めておく
                m_currentSelectItemIndex = i;
                m_repairItemId = m_itemList[i].item_mst_id;
                StorageData.RepairItemId = m_itemList[i].item_mst_id;
            }
            m_sortCenterObjectArray[i] = item;
            m_sortListItem[i] = m_sortCenterObjectArray[i].GetComponent<SortListItem>();
        }

        if (m_repairTeamId == -1) //最初はバトルに出すチーム開く
            m_repairTeamId = StorageData.m_battleTeamId;

        // Both arrays are read at indexes 0–2, and "0" marks an empty slot in each.
        string[] userMsId = StorageData.m_userData.team_data[m_repairTeamId].user_ms_ids;
        string[] userPilotId = StorageData.m_userData.team_data[m_repairTeamId].user_pilot_ids;

        m_msSaveDataArray = new s_ms_save_data[3];
        m_msBaseDataArray = new s_ms_base_param[3];
        for (i = 0; i < m_msSaveDataArray.Length; i++)
        {
            // Empty slots keep null save and base data, and every later step checks these nulls
            // before using a slot.
            if (userMsId[i] != "0")
            {
                m_msSaveDataArray[i] = StorageData.GetSaveDataMsm(userMsId[i]);
                m_msBaseDataArray[i] = StorageData.m_msBaseParamDict[m_msSaveDataArray[i].ms_mst_id];
            }
        }

        m_pilotSaveDataArray = new s_pilot_save_data[3];
        m_pilotBaseDataArray = new s_pilot_base_param[3];
        for (i = 0; i < m_pilotSaveDataArray.Length; i++)
        {
            if (userPilotId[i] != "0")
            {
                m_pilotSaveDataArray[i] = StorageData.GetSaveDataPilot(userPilotId[i]);
                m_pilotBaseDataArray[i] = StorageData.m_pilotBaseParamDict[m_pilotSaveDataArray[i].pilot_mst_id];
            }
        }

        // 1機目
        if (m_msSaveDataArray[0] != null)
        {
            m_firstUnitNameLabel.text = m_msBaseDataArray[0].name;
            m_firstUnitTexture.StartLoadMsmThumbnail(m_msBaseDataArray[0].ms_mst_id);
            m_firstNoneSprite.enabled = false;
            m_customizeIcon[0].gameObject.SetActive(CustomPartsCommon.isCustomPertsEquipment(m_msSaveDataArray[0]));

            int pilot_mst_id = (m_pilotBaseDataArray[0] == null) ? 0 : m_pilotBaseDataArray[0].pilot_mst_id;
            m_firstPilotTexture.StartLoadPilotThumbnail(pilot_mst_id, null);
            int first_hp = StorageData.GetNowMsmHp(StorageData.m_userData.team_data[m_repairTeamId].user_ms_ids[0]);
            int first_max_hp = m_msSaveDataArray[0].max_hp;
            m_firstHpLabel.text = first_hp.ToString();
            m_firstMaxHpLabel.text = first_max_hp.ToString();
            m_firstGaugeSprite.width = (int)(((float)first_hp / first_max_hp) * 192f);
            // A unit already at full HP gets all three of its repair buttons disabled and is
            // marked suspended.
            if (first_hp >= first_max_hp)
            {
                m_firstRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                m_firstRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                m_firstAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                m_firstAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                m_eventRepairButton[0].GetComponent<UIButtonControllerScript>().suspend = true;
                m_eventRepairButton[0].GetComponent<UIButtonControllerScript>().isEnabled = false;
                m_isSuspendRepairButtons[0] = true;
            }

            // The baseline every later staging step adds to; m_addHp starts at 0 and m_useItemData
            // stays null until an item is used.
            m_useItemInfo[0] = new UseItemInfo();
            m_useItemInfo[0].m_userMsId = m_msSaveDataArray[0].user_ms_id;
            m_useItemInfo[0].m_currentHp = first_hp;
            m_useItemInfo[0].m_maxHp = first_max_hp;
        }
        else
        {
            m_firstUnitNameLabel.text = string.Empty;
            m_firstHpLabel.text = "0";
            m_firstMaxHpLabel.text = "0";
            m_firstGaugeSprite.enabled = false;
            m_firstRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
            m_firstRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
            m_firstAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
            m_firstAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
            m_eventRepairButton[0].GetComponent<UIButtonControllerScript>().suspend = true;
            m_eventRepairButton[0].GetComponent<UIButtonControllerScript>().isEnabled = false;
            m_isSuspendRepairButtons[0] = true;
            m_customizeIcon[0].gameObject.SetActive(false);
        }
        // The overlay gauge stays hidden until a repair is staged and RepairTween or RepairHpUI
        // turns it on.
        m_firstRepairGaugeSprite.enabled = false;

        // 2機目
        if (m_msSaveDataArray[1] != null)
        {
            m_secondUnitNameLabel.text = m_msBaseDataArray[1].name;
            m_secondUnitTexture.StartLoadMsmThumbnail(m_msBaseDataArray[1].ms_mst_id);
            m_secondNoneSprite.enabled = false;
            m_customizeIcon[1].gameObject.SetActive(CustomPartsCommon.isCustomPertsEquipment(m_msSaveDataArray[1]));

            int pilot_mst_id = (m_pilotBaseDataArray[1] == null) ? 0 : m_pilotBaseDataArray[1].pilot_mst_id;
            m_secondPilotTexture.StartLoadPilotThumbnail(pilot_mst_id, null);

            int second_hp = StorageData.GetNowMsmHp(StorageData.m_userData.team_data[m_repairTeamId].user_ms_ids[1]);
            int second_max_hp = m_msSaveDataArray[1].max_hp;
            m_secondHpLabel.text = second_hp.ToString();
            m_secondMaxHpLabel.text = second_max_hp.ToString();
            m_secondGaugeSprite.width = (int)(((float)second_hp / second_max_hp) * 192f);
            if (second_hp >= second_max_hp)
            {
                m_secondRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                m_secondRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                m_secondAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                m_secondAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                m_eventRepairButton[1].GetComponent<UIButtonControllerScript>().suspend = true;
                m_eventRepairButton[1].GetComponent<UIButtonControllerScript>().isEnabled = false;
                m_isSuspendRepairButtons[1] = true;
            }

            m_useItemInfo[1] = new UseItemInfo();
            m_useItemInfo[1].m_userMsId = m_msSaveDataArray[1].user_ms_id;
            m_useItemInfo[1].m_currentHp = second_hp;
            m_useItemInfo[1].m_maxHp = second_max_hp;
        }
        else
        {
            m_secondUnitNameLabel.text = string.Empty;
            m_secondHpLabel.text = "0";
            m_secondMaxHpLabel.text = "0";
            m_secondGaugeSprite.enabled = false;
            m_secondRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
            m_secondRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
            m_secondAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
            m_secondAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
            m_eventRepairButton[1].GetComponent<UIButtonControllerScript>().suspend = true;
            m_eventRepairButton[1].GetComponent<UIButtonControllerScript>().isEnabled = false;
            m_isSuspendRepairButtons[1] = true;
            m_customizeIcon[1].gameObject.SetActive(false);
        }
        m_secondRepairGaugeSprite.enabled = false;

        // 3機目
        if (m_msSaveDataArray[2] != null)
        {
            m_thirdUnitNameLabel.text = m_msBaseDataArray[2].name;
            m_thirdUnitTexture.StartLoadMsmThumbnail(m_msBaseDataArray[2].ms_mst_id);
            m_thirdNoneSprite.enabled = false;
            m_customizeIcon[2].gameObject.SetActive(CustomPartsCommon.isCustomPertsEquipment(m_msSaveDataArray[2]));

            int pilot_mst_id = (m_pilotBaseDataArray[2] == null) ? 0 : m_pilotBaseDataArray[2].pilot_mst_id;
            m_thirdPilotTexture.StartLoadPilotThumbnail(pilot_mst_id, null);

            int third_hp = StorageData.GetNowMsmHp(StorageData.m_userData.team_data[m_repairTeamId].user_ms_ids[2]);
            int third_max_hp = m_msSaveDataArray[2].max_hp;
            m_thirdHpLabel.text = third_hp.ToString();
            m_thirdMaxHpLabel.text = third_max_hp.ToString();
            m_thirdGaugeSprite.width = (int)(((float)third_hp / third_max_hp) * 192f);
            if (third_hp >= third_max_hp)
            {
                m_thirdRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                m_thirdRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                m_thirdAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                m_thirdAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                m_eventRepairButton[2].GetComponent<UIButtonControllerScript>().suspend = true;
                m_eventRepairButton[2].GetComponent<UIButtonControllerScript>().isEnabled = false;
                m_isSuspendRepairButtons[2] = true;
            }

            m_useItemInfo[2] = new UseItemInfo();
            m_useItemInfo[2].m_userMsId = m_msSaveDataArray[2].user_ms_id;
            m_useItemInfo[2].m_currentHp = third_hp;
            m_useItemInfo[2].m_maxHp = third_max_hp;
        }
        else
        {
            m_thirdUnitNameLabel.text = string.Empty;
            m_thirdHpLabel.text = "0";
            m_thirdMaxHpLabel.text = "0";
            m_thirdGaugeSprite.enabled = false;
            m_thirdRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
            m_thirdRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
            m_thirdAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
            m_thirdAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
            m_eventRepairButton[2].GetComponent<UIButtonControllerScript>().suspend = true;
            m_eventRepairButton[2].GetComponent<UIButtonControllerScript>().isEnabled = false;
            m_isSuspendRepairButtons[2] = true;
            m_customizeIcon[2].gameObject.SetActive(false);
        }
        m_thirdRepairGaugeSprite.enabled = false;

        // Runs last so item stock can override the HP-based enabling done above, for example by
        // disabling a column whose item is out of stock.
        ResetButtonState();
    }

    /// <summary>
    /// Sets suspend on every UIButtonControllerScript found under this object. It is set to true
    /// while a request is in flight and back to false in the single-item response handler.
    /// </summary>
    private void Suspend(bool enable)
    {
        UIButtonControllerScript[] controllers = gameObject.GetComponentsInChildren<UIButtonControllerScript>();
        foreach (UIButtonControllerScript child in controllers)
        {
            child.suspend = enable;
        }
    }

    /// <summary>
    /// ボタンの状態をアップデートし、有効･無効をonoffする
    /// </summary>
    private void ResetButtonState()
    {
        // Item index j selects the button column: 0 single repair, 1 max repair, 2 event repair.
        // Items after the third do not match any switch case, but they still update
        // m_isSuspendRepairButtons.
        for (int j = 0; j < m_itemList.Count; j++)
        {
            s_item_save_data saveData = MyItemSaveData(m_itemList[j].item_mst_id);
            short item_num = 0;
            if (saveData != null)
                item_num = saveData.num;
            if (item_num > 0)
            {
                // Compares against the HP saved at load time, not live or staged HP. An empty slot
                // gives 0 < 0, so its buttons stay disabled. Update's next RepairHpUI call
                // disables buttons again once a staged total reaches max.
                int first_hp = (m_msSaveDataArray[0] == null) ? 0 : m_msSaveDataArray[0].hp;
                int first_max_hp = 0;
                if (m_msSaveDataArray[0] != null)
                    first_max_hp = m_msSaveDataArray[0].max_hp;


                if (first_hp < first_max_hp)
                {
                    switch (j)
                    {
                        case 0:
                            m_firstRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = true;
                            m_firstRepairButton.GetComponent<UIButtonControllerScript>().suspend = false;
                            break;
                        case 1:
                            m_firstAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = true;
                            m_firstAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = false;
                            break;
                        case 2:
                            m_eventRepairButton[0].GetComponent<UIButtonControllerScript>().isEnabled = true;
                            m_eventRepairButton[0].GetComponent<UIButtonControllerScript>().suspend = false;
                            break;
                    }
                    m_isSuspendRepairButtons[0] = false;
                }
                else
                {
                    switch (j)
                    {
                        case 0:
                            m_firstRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                            m_firstRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                            break;
                        case 1:
                            m_firstAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                            m_firstAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                            break;
                        case 2:
                            m_eventRepairButton[0].GetComponent<UIButtonControllerScript>().suspend = true;
                            m_eventRepairButton[0].GetComponent<UIButtonControllerScript>().isEnabled = false;
                            break;
                    }
                    m_isSuspendRepairButtons[0] = true;
                }

                int second_hp = (m_msSaveDataArray[1] == null) ? 0 : m_msSaveDataArray[1].hp;
                int second_max_hp = 0;
                if (m_msSaveDataArray[1] != null)
                    second_max_hp = m_msSaveDataArray[1].max_hp;

                if (second_hp < second_max_hp)
                {
                    switch (j)
                    {
                        case 0:
                            m_secondRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = true;
                            m_secondRepairButton.GetComponent<UIButtonControllerScript>().suspend = false;
                            break;
                        case 1:
                            m_secondAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = true;
                            m_secondAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = false;
                            break;
                        case 2:
                            m_eventRepairButton[1].GetComponent<UIButtonControllerScript>().isEnabled = true;
                            m_eventRepairButton[1].GetComponent<UIButtonControllerScript>().suspend = false;
                            break;
                    }
                    m_isSuspendRepairButtons[1] = false;
                }
                else
                {
                    switch (j)
                    {
                        case 0:
                            m_secondRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                            m_secondRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                            break;
                        case 1:
                            m_secondAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                            m_secondAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                            break;
                        case 2:
                            m_eventRepairButton[1].GetComponent<UIButtonControllerScript>().suspend = true;
                            m_eventRepairButton[1].GetComponent<UIButtonControllerScript>().isEnabled = false;
                            break;
                    }
                    m_isSuspendRepairButtons[1] = true;
                }

                int third_hp = (m_msSaveDataArray[2] == null) ? 0 : m_msSaveDataArray[2].hp;
                int third_max_hp = 0;
                if (m_msSaveDataArray[2] != null)
                    third_max_hp = m_msSaveDataArray[2].max_hp;
                if (third_hp < third_max_hp)
                {
                    switch (j)
                    {
                        case 0:
                            m_thirdRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = true;
                            m_thirdRepairButton.GetComponent<UIButtonControllerScript>().suspend = false;
                            break;
                        case 1:
                            m_thirdAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = true;
                            m_thirdAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = false;
                            break;
                        case 2:
                            m_eventRepairButton[2].GetComponent<UIButtonControllerScript>().isEnabled = true;
                            m_eventRepairButton[2].GetComponent<UIButtonControllerScript>().suspend = false;
                            break;
                    }
                    m_isSuspendRepairButtons[2] = false;
                }
                else
                {
                    switch (j)
                    {
                        case 0:
                            m_thirdRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                            m_thirdRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                            break;
                        case 1:
                            m_thirdAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                            m_thirdAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                            break;
                        case 2:
                            m_eventRepairButton[2].GetComponent<UIButtonControllerScript>().suspend = true;
                            m_eventRepairButton[2].GetComponent<UIButtonControllerScript>().isEnabled = false;
                            break;
                    }
                    m_isSuspendRepairButtons[2] = true;
                }
            }
            else
            {
                switch (j)
                {
                    case 0:
                        m_firstRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                        m_firstRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                        m_secondRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                        m_secondRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                        m_thirdRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                        m_thirdRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                        break;
                    case 1:
                        m_firstAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                        m_firstAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                        m_secondAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                        m_secondAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                        m_thirdAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                        m_thirdAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                        break;
                    case 2:
                        m_eventRepairButton[0].GetComponent<UIButtonControllerScript>().suspend = true;
                        m_eventRepairButton[0].GetComponent<UIButtonControllerScript>().isEnabled = false;
                        m_eventRepairButton[1].GetComponent<UIButtonControllerScript>().suspend = true;
                        m_eventRepairButton[1].GetComponent<UIButtonControllerScript>().isEnabled = false;
                        m_eventRepairButton[2].GetComponent<UIButtonControllerScript>().suspend = true;
                        m_eventRepairButton[2].GetComponent<UIButtonControllerScript>().isEnabled = false;
                        break;
                }
            }
        }

        // Rows only show the local copy's count; rows without save data, or whose item has no
        // local copy, keep their last value.
        for (int i = 0; i < m_itemsRemainingList.Count; i++)
        {
            if(m_itemsRemainingList[i].GetSaveData != null)
            {
                s_item_save_data saveData = MyItemSaveData(m_itemsRemainingList[i].GetSaveData.item_mst_id);
                if (saveData == null)
                    continue;
                m_itemsRemainingList[i].ValueUpdate(saveData.num);
            }
        }
        // Writes the 3x3 staged counts into the flat label array using the same i*3+j layout.
        for(int i=0; i < m_itemUseCount.GetLength(0); i++)
        {
            for(int j=0; j < m_itemUseCount.GetLength(1); j++)
            {
                m_itemUseNumLabel[i * 3 + j].text = m_itemUseCount[i, j].ToString();
            }
        }

        // Enabled when any unit is below max including staged HP, then forced to suspended if no
        // consumable has stock left.
        UpdateAllRepairButton();

        if (IsEmptyAllRepairItem())
        {
            m_allRepairButtonCon.suspend = true;
        }

        // A slot counts when it holds a unit and has at least one staged item entry
        // (m_useItemData.num is the entry count UseItem keeps). The confirm button is live only
        // when at least one slot counts.
        int isModified = 0;
        for (int i = 0; i < m_useItemInfo.Length; i++)
        {
            if (m_useItemInfo[i] == null || m_useItemInfo[i].m_useItemData == null)
                continue;
            if (m_useItemInfo[i].m_userMsId != "0" && m_useItemInfo[i].m_useItemData.num > 0)
            {
                isModified++;
            }
        }
        if (isModified == 0)
        {
            m_repairUseButtonCon.suspend = true;
            m_repairUseButtonCon.m_isEnabled = false;
        }
        else
        {
            m_repairUseButtonCon.m_isEnabled = true;
            m_repairUseButtonCon.suspend = false;
        }
    }
    #endregion

    #region 回復ボタン関連
    /// <summary>
    /// Stages one use of the first consumable row (index 0) on the slot whose button was pressed,
    /// whatever item the sort list shows. It returns at once while a gauge tween is running.
    /// </summary>
    public void RepairButtonCB()
    {
        if (m_isRepairTweenNowCount > 0)
        {
            return;
        }
        CriSoundManager.PlayCommonSe("SE_SYS_RECOVER_HP");
        // UIButton.current is the button that fired this callback. If it is none of the three,
        // m_repairMemberNo keeps its previous value.
        UIButton button = UIButton.current;
        if (button == m_firstRepairButton)
        {
            m_repairMemberNo = 0;
        }
        else if (button == m_secondRepairButton)
        {
            m_repairMemberNo = 1;
        }
        else if (button == m_thirdRepairButton)
        {
            m_repairMemberNo = 2;
        }
        m_currentSelectItemIndex = 0;
        m_repairItemId = m_itemsRemainingList[m_currentSelectItemIndex].GetSaveData.item_mst_id;
        s_item_save_data saveData = MyItemSaveData(m_repairItemId);
        // Only the local copy is lowered. This relies on ResetButtonState having disabled column 0
        // when the stock is zero.
        m_repairItemNum = --saveData.num;
        // Tween start point: live HP plus whatever was already staged for this slot.
        int current_hp = m_useItemInfo[m_repairMemberNo].m_currentHp + m_useItemInfo[m_repairMemberNo].m_addHp;

        s_item_base_param baseParam = StorageData.m_itemBaseParamDict[saveData.item_mst_id];
        int repair_hp = 0;
        // Adds up every effect of the item: HpRepairAdd is a flat amount, and HpRepairRate is a
        // percentage of max HP, truncated. Volume 30 on max 750 gives 0.3*750 = 225, and an item
        // with both effects adds both.
        for(int i=0; i<baseParam.item_effect_type.Length; i++)
        {
            switch ((StorageData.ItemEffectType)baseParam.item_effect_type[i])
            {
                case StorageData.ItemEffectType.HpRepairAdd:
                    repair_hp += baseParam.item_effect_volume[i];
                    break;
                case StorageData.ItemEffectType.HpRepairRate:
                    float rate = baseParam.item_effect_volume[i] * 0.01f;
                    float recovery_hp = rate * m_useItemInfo[m_repairMemberNo].m_maxHp;
                    repair_hp += (int)(recovery_hp);
                    break;
            }

        }


        m_useItemInfo[m_repairMemberNo].m_addHp += repair_hp;
        // Records one use of this item for the later confirmation request, merging with earlier
        // uses of the same id.
        m_useItemInfo[m_repairMemberNo].UseItem(m_repairItemId, 1, baseParam.common_type);

        RepairTween(m_repairMemberNo, current_hp, m_useItemInfo[m_repairMemberNo].m_addHp, m_useItemInfo[m_repairMemberNo].m_maxHp);
        // Column 0 of the staged-count grid belongs to this button.
        m_itemUseCount[m_repairMemberNo, 0]++;

        m_hpNumLabel.text = m_repairItemNum.ToString();
        ResetButtonState();
    }

    /// <summary>
    /// Same flow as RepairButtonCB, but it uses the third consumable row (index 2) and counts into
    /// column 2.
    /// </summary>
    public void RepairEVENTButtonCB()
    {
        if (m_isRepairTweenNowCount > 0)
        {
            return;
        }
        CriSoundManager.PlayCommonSe("SE_SYS_RECOVER_HP");
        UIButton button = UIButton.current;
        if (button == m_eventRepairButton[0])
        {
            m_repairMemberNo = 0;
        }
        else if (button == m_eventRepairButton[1])
        {
            m_repairMemberNo = 1;
        }
        else if (button == m_eventRepairButton[2])
        {
            m_repairMemberNo = 2;
        }
        m_currentSelectItemIndex = 2;
        m_repairItemId = m_itemsRemainingList[m_currentSelectItemIndex].GetSaveData.item_mst_id;
        s_item_save_data saveData = MyItemSaveData(m_repairItemId);
        m_repairItemNum = --saveData.num;
        int current_hp = m_useItemInfo[m_repairMemberNo].m_currentHp + m_useItemInfo[m_repairMemberNo].m_addHp;

        s_item_base_param baseParam = StorageData.m_itemBaseParamDict[saveData.item_mst_id];
        int repair_hp = 0;
        for (int i = 0; i < baseParam.item_effect_type.Length; i++)
        {
            switch ((StorageData.ItemEffectType)baseParam.item_effect_type[i])
            {
                case StorageData.ItemEffectType.HpRepairAdd:
                    repair_hp += baseParam.item_effect_volume[i];
                    break;
                case StorageData.ItemEffectType.HpRepairRate:
                    float rate = baseParam.item_effect_volume[i] * 0.01f;
                    float recovery_hp = rate * m_useItemInfo[m_repairMemberNo].m_maxHp;
                    repair_hp += (int)(recovery_hp);
                    break;
            }

        }


        m_useItemInfo[m_repairMemberNo].m_addHp += repair_hp;
        m_useItemInfo[m_repairMemberNo].UseItem(m_repairItemId, 1, baseParam.common_type);

        RepairTween(m_repairMemberNo, current_hp, m_useItemInfo[m_repairMemberNo].m_addHp, m_useItemInfo[m_repairMemberNo].m_maxHp);
        m_itemUseCount[m_repairMemberNo, 2]++;

        m_hpNumLabel.text = m_repairItemNum.ToString();
        ResetButtonState();
    }

    /// <summary>
    /// Stages repeated uses of the second consumable row (index 1) on one slot until the staged
    /// total reaches max HP or the local stock runs out.
    /// </summary>
    public void MaxRepairButtonCB()
    {
        if (m_isRepairTweenNowCount > 0)
        {
            return;
        }
        CriSoundManager.PlayCommonSe("SE_SYS_RECOVER_HP");
        UIButton button = UIButton.current;
        if (button == m_firstAllRepairButton)
        {
            m_repairMemberNo = 0;
        }
        else if (button == m_secondAllRepairButton)
        {
            m_repairMemberNo = 1;
        }
        else if (button == m_thirdAllRepairButton)
        {
            m_repairMemberNo = 2;
        }
        m_currentSelectItemIndex = 1;
        m_repairItemId = m_itemsRemainingList[m_currentSelectItemIndex].GetSaveData.item_mst_id;
        s_item_save_data saveData = MyItemSaveData(m_repairItemId);
        s_item_base_param baseParam = StorageData.m_itemBaseParamDict[saveData.item_mst_id];

        int current_hp = m_useItemInfo[m_repairMemberNo].m_currentHp + m_useItemInfo[m_repairMemberNo].m_addHp;
        int count = 0;
        // Uses at least one item before checking. With current 200, max 1000 and a flat 300 item
        // with stock 5, the totals go 500, 800, 1100, then stop: count 3, stock 2. The 100
        // overshoot stays in m_addHp and is clamped only for display.
        do
        {
            m_repairItemNum = --saveData.num;

            count++;

            int repair_hp = 0;
            for (int i = 0; i < baseParam.item_effect_type.Length; i++)
            {
                switch ((StorageData.ItemEffectType)baseParam.item_effect_type[i])
                {
                    case StorageData.ItemEffectType.HpRepairAdd:
                        repair_hp += baseParam.item_effect_volume[i];
                        break;
                    case StorageData.ItemEffectType.HpRepairRate:
                        float rate = baseParam.item_effect_volume[i] * 0.01f;
                        float recovery_hp = rate * m_useItemInfo[m_repairMemberNo].m_maxHp;
                        repair_hp += (int)(recovery_hp);
                        break;
                }

            }

            m_useItemInfo[m_repairMemberNo].m_addHp += repair_hp;
        } while (m_repairItemNum > 0 && (m_useItemInfo[m_repairMemberNo].m_addHp + m_useItemInfo[m_repairMemberNo].m_currentHp) < m_useItemInfo[m_repairMemberNo].m_maxHp);

        // Staged as one merged entry of count items, and the whole run is animated with a single
        // tween.
        m_useItemInfo[m_repairMemberNo].UseItem(m_repairItemId, count, baseParam.common_type);

        RepairTween(m_repairMemberNo, current_hp, m_useItemInfo[m_repairMemberNo].m_addHp, m_useItemInfo[m_repairMemberNo].m_maxHp);
        m_itemUseCount[m_repairMemberNo, 1] += count;

        m_hpNumLabel.text = m_repairItemNum.ToString();
        ResetButtonState();
    }
    #endregion
    /// <summary>
    /// Builds the shop webview URL from the user id and auth key and opens it, unless a webview is
    /// already showing.
    /// </summary>
    public void GotoItemShop()
    {
        GssSiteSystem.GameConnectUrlmake cMk = new GssSiteSystem.GameConnectUrlmake();
        string url = cMk.makeURI(GssSiteServer.WebviewUrlHead("/wv/shop/index.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);

        WebviewDispOn(url);

        cMk = null;
    }

    /// <summary>
    /// Fills every occupied slot to max using all owned consumables, cheapest first. It does
    /// nothing while a tween runs or when every unit is already full.
    /// </summary>
    public void AllMaxRepairButtonCB()
    {
        if (m_isRepairTweenNowCount > 0)
        {
            return;
        }
        if (IsExistNotMaxHpUnit() == false)
            return;
        m_itemInfoList = new List<ItemInfo>();
        // Each ItemInfo holds the same s_item_save_data object as m_myItemList, so decrements made
        // in MaxRepairUnit show up in the local counts.
        for(int i = 0; i < m_myItemList.Count; i++)
        {
            ItemInfo item = new ItemInfo();
            item.m_baseParam = StorageData.m_itemBaseParamDict[m_myItemList[i].item_mst_id];
            item.m_saveData = m_myItemList[i];
            m_itemInfoList.Add(item);
        }
        // Sorted by price, ascending, so cheaper items are used before dearer ones.
        m_itemInfoList.Sort((a, b) => a.m_baseParam.price - b.m_baseParam.price);

        // Slots are filled in order 0, 1, 2, so earlier slots get first use of the cheap items and
        // later slots may get none.
        for(int i=0; i<m_msSaveDataArray.Length; i++)
        {
            if(m_msSaveDataArray[i] != null)
                MaxRepairUnit(i);
        }


        
        CriSoundManager.PlayCommonSe("SE_SYS_RECOVER_HP");

        // Refreshes the held count of the currently selected item, showing "0" when it has no
        // local copy.
        if (MyItemSaveData(m_repairItemId) != null)
            m_hpNumLabel.text = MyItemSaveData(m_repairItemId).num.ToString();
        else
            m_hpNumLabel.text = "0";

        ResetButtonState();
    }

    /// <summary>
    /// Uses staged HP (current plus added), so a unit already filled by staged items counts as
    /// full. UseItemInfo exists whenever the save-data entry does.
    /// </summary>
    private bool IsExistNotMaxHpUnit()
    {
        for(int i = 0; i < m_msSaveDataArray.Length; i++)
        {
            if(m_msSaveDataArray[i] != null && (m_useItemInfo[i].m_addHp + m_useItemInfo[i].m_currentHp) < m_useItemInfo[i].m_maxHp)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets suspend both ways from IsExistNotMaxHpUnit, which makes it the only place shown that
    /// lifts the suspend.
    /// </summary>
    private void UpdateAllRepairButton()
    {
        if (IsExistNotMaxHpUnit())
            m_allRepairButtonCon.suspend = false;
        else
            m_allRepairButtonCon.suspend = true;
    }


    /// <summary>
    /// Suspends the all-repair button when all three slots are flagged suspended and never
    /// unsuspends it; UpdateAllRepairButton is what turns it back on.
    /// </summary>
    private void AllRepairButtonSuspend()
    {
        foreach(bool isSuspend in m_isSuspendRepairButtons)
        {
            if(isSuspend == false)
                return;
        }
        m_allRepairButtonCon.suspend = true;
    }

    /// <summary>
    /// Tops up one slot from m_itemInfoList in order and plays one tween from the pre-call total to
    /// the new total, only if any item was used.
    /// </summary>
    private void MaxRepairUnit(int menber_no)
    {
        bool isUseItem = false;
        int current_hp = m_useItemInfo[menber_no].m_currentHp + m_useItemInfo[menber_no].m_addHp;
        for (int i = 0; i < m_itemInfoList.Count; i++)
        {
            // Checked before each item so later, dearer items are left alone once the unit is
            // full.
            if ((m_useItemInfo[menber_no].m_addHp + m_useItemInfo[menber_no].m_currentHp) >= m_useItemInfo[menber_no].m_maxHp)
                break;
            s_item_save_data saveData = m_itemInfoList[i].m_saveData;
            s_item_base_param baseParam = m_itemInfoList[i].m_baseParam;

            int item_num = saveData.num;
            int count = 0;
            // Uses items while stock remains and the staged total is below max; this lowers the
            // shared local count directly.
            while (item_num > 0 && ((m_useItemInfo[menber_no].m_addHp + m_useItemInfo[menber_no].m_currentHp) < m_useItemInfo[menber_no].m_maxHp))
            {
                item_num = --saveData.num;
                count++;

                int repair_hp = 0;
                // Chooses the staged-count column from the effect: 0 for a flat amount, 1 for a
                // percentage, 2 if neither matches. For an item with both, the later effect in the
                // array sets the column.
                int item_type = 2;
                for (int j = 0; j < baseParam.item_effect_type.Length; j++)
                {
                    switch ((StorageData.ItemEffectType)baseParam.item_effect_type[j])
                    {
                        case StorageData.ItemEffectType.HpRepairAdd:
                            repair_hp += baseParam.item_effect_volume[j];
                            item_type = 0;
                            break;
                        // Example: with max 800, current 100, item A (flat 200, stock 1) then B
                        // (50%, stock 3), A brings the total to 300. B then brings it to 700 and
                        // 1100, so B is used twice.
                        case StorageData.ItemEffectType.HpRepairRate:
                            float rate = baseParam.item_effect_volume[j] * 0.01f;
                            float recovery_hp = rate * m_useItemInfo[menber_no].m_maxHp;
                            repair_hp += (int)(recovery_hp);
                            item_type = 1;
                            break;

                    }
                }
                m_itemUseCount[menber_no, item_type]++;
                m_useItemInfo[menber_no].m_addHp += repair_hp;

            }
            if (count > 0)
            {
                // One merged UseItem entry per item, holding how many were spent on this slot.
                m_useItemInfo[menber_no].UseItem(baseParam.item_mst_id, count, baseParam.common_type);
                isUseItem = true;
            }

        }
        if (isUseItem)
        {
            RepairTween(menber_no, current_hp, m_useItemInfo[menber_no].m_addHp, m_useItemInfo[menber_no].m_maxHp);
        }

    }

    #region ダイアログ挙動全般

    // 閉じるボタンコールバック
    public void CloseDialogButtonCB()
    {
        CloseDialog();
    }

    /// <summary>
    /// Opens the check dialog only when something is staged. It suspends the confirm button and
    /// arms the OK collider until OK or Cancel.
    /// </summary>
    public void RepairUseButtonCB()
    {
        int isModified = 0;
        for(int i=0; i<m_useItemInfo.Length; i++)
        {
            if (m_useItemInfo[i] == null || m_useItemInfo[i].m_useItemData == null)
                continue;
            if (m_useItemInfo[i].m_userMsId != "0" && m_useItemInfo[i].m_useItemData.num > 0)
            {
                isModified++;
            }
        }
        if (isModified == 0)
            return;

        OpenCheckDialog();

        m_repairUseButtonCon.suspend = true;
        m_checkDialogOkButtonCollider.enabled = true;
    }

    /// <summary>
    /// ダイアログを閉じる
    /// </summary>
    void CloseDialog()
    {
        #region backkey無効
        // Unregisters the first BackKey found in the children. If that throws, the error is
        // recorded as extra crash data and the dialog stays open.
        try
        {
            BackKey back = GetComponentInChildren<BackKey>();
            if (back != null)
            {
                back.BackKeyListDEL();
            }
        }
        catch
        {
            SmartBeat.SmartBeat.addExtraData("Error", "TeamRepair.CloseDialog()");
            return;
        }
        #endregion

        // EventDelegate.Set replaces earlier handlers, so only OnCloseDialog runs when this
        // reverse tween ends. The mask collapses at once instead of animating.
        EventDelegate.Set(m_tweenScale.onFinished, OnCloseDialog);
        m_tweenScale.from = new Vector3(1f, 1f, 1f);
        m_tweenScale.to = new Vector3(0f, 0f, 1f);
        m_tweenScale.ResetToBeginning();
        m_tweenScale.enabled = true;
        m_maskObject.localScale = Vector3.zero;
    }

    /// <summary>
    /// 閉じる終わった時に呼ぶ
    /// </summary>
    void OnCloseDialog()
    {
        // Hands closing over to the owner's callback; nothing here destroys the dialog itself.
        if (m_closeCB != null)
            m_closeCB();
    }

    #endregion

    #region ソート処理
    /// <summary>
    /// Opens the sort window and its list with two tweens from zero scale. When the window tween
    /// ends, its back key is enabled and the list re-centres on the current selection.
    /// </summary>
    void OpenSortDialog()
    {
        // ダイアログアニメー
        m_sortTweenScale.gameObject.SetActive(true);
        m_sortTweenScale.from = new Vector3(0f, 0f, 1f);
        m_sortTweenScale.to = new Vector3(1f, 1f, 1f);
        m_sortTweenScale.ResetToBeginning();
        m_sortTweenScale.enabled = true;
        // 中身アニメー
        m_sortListTweenScale.gameObject.SetActive(true);
        m_sortListTweenScale.from = new Vector3(0f, 0f, 1f);
        m_sortListTweenScale.to = new Vector3(1f, 1f, 1f);
        m_sortListTweenScale.ResetToBeginning();
        m_sortListTweenScale.enabled = true;
        EventDelegate.Set(m_sortTweenScale.onFinished, () =>
        {
            m_sortWindowBackKey.enabled = true;
            if (m_sortCenterObject != null)
            {
                m_sortCenterOnChild.CenterOn(m_sortCenterObject.transform);
            }
        });
    }

    /// <summary>
    /// Tap handler for sort items. It only moves m_selectIndex and centres on the tapped item; the
    /// selection is committed by CloseOKSortDialog.
    /// </summary>
    public void CloseSortDialog(int uniqId)
    {
        m_selectIndex = uniqId;
        m_sortCenterOnChild.CenterOn(m_sortCenterObjectArray[m_selectIndex].transform);
    }

    /// <summary>
    /// Closes the sort window and commits m_selectIndex. It updates the label and held count and
    /// writes RepairItemId to StorageData, which InfoSetting uses to restore the choice next time.
    /// </summary>
    public void CloseOKSortDialog()
    {
        // ダイアログアニメー
        m_sortTweenScale.from = new Vector3(1f, 1f, 1f);
        m_sortTweenScale.to = new Vector3(0f, 0f, 1f);
        m_sortTweenScale.ResetToBeginning();
        m_sortTweenScale.enabled = true;
        // 中身アニメー
        m_sortListTweenScale.from = new Vector3(1f, 1f, 1f);
        m_sortListTweenScale.to = new Vector3(0f, 0f, 1f);
        m_sortListTweenScale.ResetToBeginning();
        m_sortListTweenScale.enabled = true;
        EventDelegate.Set(m_sortTweenScale.onFinished, SortWindowTweenFinish);

        m_sortCenterObject = m_sortCenterObjectArray[m_selectIndex];
        s_item_save_data saveData = MyItemSaveData(m_itemList[m_selectIndex].item_mst_id);
        string heldText = "0";
        if (saveData != null)
            heldText = saveData.num.ToString();

        m_sortSelectLabel.text = m_itemList[m_selectIndex].name;
        m_hpNumLabel.text = heldText;
        m_repairItemId = m_itemList[m_selectIndex].item_mst_id;
        StorageData.RepairItemId = m_itemList[m_selectIndex].item_mst_id;
        m_currentSelectItemIndex = m_selectIndex;
        ResetButtonState();
    }

    /// <summary>
    /// Closes the sort window without changing the committed item.
    /// </summary>
    public void CloseSortDialog()
    {
        // ダイアログアニメー
        m_sortTweenScale.from = new Vector3(1f, 1f, 1f);
        m_sortTweenScale.to = new Vector3(0f, 0f, 1f);
        m_sortTweenScale.ResetToBeginning();
        m_sortTweenScale.enabled = true;
        // 中身アニメー
        m_sortListTweenScale.from = new Vector3(1f, 1f, 1f);
        m_sortListTweenScale.to = new Vector3(0f, 0f, 1f);
        m_sortListTweenScale.ResetToBeginning();
        m_sortListTweenScale.enabled = true;
        EventDelegate.Set(m_sortTweenScale.onFinished, SortWindowTweenFinish);
    }

    public void SortWindowTweenFinish()
    {
        // Open and close share this tween, so the target scale tells them apart: the back key is
        // disabled only after a close.
        if (m_sortTweenScale.to == new Vector3(0f, 0f, 1f))
        {
            m_sortWindowBackKey.enabled = false;
        }
    }
    #endregion

    #region チェックダイアログ処理
    /// <summary>
    /// チェックダイアログ
    /// </summary>
    public void OpenCheckDialog()
    {
        // Lists only consumables whose count would change. "Before" is the load-time count,
        // "after" subtracts staged uses from every slot, and items not owned at load time are
        // skipped.
        m_listItemArray = new List<GameObject>();
        for (int i = 0; i < m_itemList.Count; i++)
        {
            int beforeNum = 0;
            for (int j = 0; j < m_myItemList.Count; j++)
            {
                // No break, so if the id appears more than once, the last matching local entry
                // supplies the count.
                if (m_myItemList[j].item_mst_id == m_itemList[i].item_mst_id)
                {
                    beforeNum = m_myItemNumList[j];
                }
            }
            if (beforeNum == 0)
                continue;
            int num = beforeNum;
            foreach (UseItemInfo use_item in m_useItemInfo)
            {
                if (use_item == null || use_item.m_useItemData == null)
                    continue;
                for (int j = 0; j < use_item.m_useItemData.item_mst_id.Length; j++)
                {
                    if (use_item.m_useItemData.item_mst_id[j] == m_itemList[i].item_mst_id)
                    {
                        num -= use_item.m_useItemData.use_num[j];
                    }
                }
            }

            if (beforeNum != num)
            {
                // インスタンスの作成
                GameObject item = Instantiate(m_checkListItemPrefab) as GameObject;
                item.transform.parent = m_checkGrid.transform;
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = Vector3.one;
                m_listItemArray.Add(item);
                CheckListItem checkListItem = item.GetComponent<CheckListItem>();
                checkListItem.ItemName = m_itemList[i].name;
                checkListItem.BeforeNum = beforeNum;
                checkListItem.AfterNum = num;
                checkListItem.ScrollView = m_checkScrollView;
            }
        }

        // Centres the rows vertically: one row at 0, two at -30 and 30, and three or more starting
        // at -60 and going up 60 each (-60, 0, 60, ...).
        float offset = 0;
        switch(m_listItemArray.Count)
        {
            case 1:
                offset = 0;
                break;
            case 2:
                offset = -30;
                break;
            default:
                offset = -60;
                break;
        }

        for(int i=0; i<m_listItemArray.Count; i++)
        {
            m_listItemArray[i].transform.localPosition = new Vector3(0, offset + 60 * i, 0);
        }

        // The close button's back key is off while the check dialog is shown;
        // CheckWindowTweenFinish turns it back on after the dialog closes.
        m_closeButtonBackKey.enabled = false;
        m_checkTweenScale.gameObject.SetActive(true);
        m_checkTweenScale.from = new Vector3(0f, 0f, 1f);
        m_checkTweenScale.to = new Vector3(1f, 1f, 1f);
        m_checkTweenScale.enabled = true;
        m_checkTweenScale.ResetToBeginning();
    }

    /// <summary>
    /// Sends the request before the rows are destroyed and the check dialog closes. The main dialog
    /// closes in ResponseUnitHpRepairMulti once the server answers.
    /// </summary>
    public void CheckDialogOkButtunCB()
    {
        //全員分まとめて回復処理通信
        RequestUnitHpRepairMulti();

        // 作りすぎ防止
        for (int i=0; i<m_listItemArray.Count; ++i)
        {
            Destroy(m_listItemArray[i]);
        }

        m_checkTweenScale.from = new Vector3(1f, 1f, 1f);
        m_checkTweenScale.to = new Vector3(0f, 0f, 1f);
        m_checkTweenScale.enabled = true;
        m_checkTweenScale.ResetToBeginning();

        m_repairUseButtonCon.suspend = true;

        m_checkDialogOkButtonCollider.enabled = false;
    }

    /// <summary>
    /// Discards the check rows and every staged change, then closes the check dialog.
    /// </summary>
    public void CheckDialogCancelButtunCB()
    {
        // ダイアログ内のオブジェクトを破壊
        for (int i = 0; i < m_listItemArray.Count; ++i)
        {
            Destroy(m_listItemArray[i]);
        }
        // 修理していたら、その情報を元に戻す
        ClearUseItem();

        m_checkTweenScale.from = new Vector3(1f, 1f, 1f);
        m_checkTweenScale.to = new Vector3(0f, 0f, 1f);
        m_checkTweenScale.enabled = true;
        m_checkTweenScale.ResetToBeginning();

        // Runs after ClearUseItem's ResetButtonState, which had suspended this button because
        // nothing is staged now; pressing it returns early in RepairUseButtonCB.
        m_repairUseButtonCon.suspend = false;

        m_checkDialogOkButtonCollider.enabled = false;

    }

    /// <summary>
    /// Tells open from close by the tween target, as SortWindowTweenFinish does, and restores the
    /// close button's back key only after closing.
    /// </summary>
    public void CheckWindowTweenFinish()
    {
        if (m_checkTweenScale.to == new Vector3(0f, 0f, 1f))
        {
            m_checkWindowBackKey.enabled = false;
            m_closeButtonBackKey.enabled = true;
        }
        else
        {
            m_checkWindowBackKey.enabled = true;
        }
    }

    /// <summary>
    /// Rolls every staged change back: local counts return to their load-time values by index,
    /// staged HP and item data are dropped, and labels, gauges and counters return to their
    /// unstaged look.
    /// </summary>
    void ClearUseItem()
    {
        for (int i=0; i<m_myItemList.Count; ++i)
        {
            // The two lists were filled together in InfoSetting, so the same index refers to the
            // same item in both.
            m_myItemList[i].num = (short)m_myItemNumList[i];
        }
        foreach (UseItemInfo useItem in m_useItemInfo)
        {
            if (useItem == null || useItem.m_useItemData == null)
                continue;
            useItem.m_addHp = 0;
            useItem.m_useItemData = null;
        }
        m_firstHpLabel.color = Color.white;
        m_secondHpLabel.color = Color.white;
        m_thirdHpLabel.color = Color.white;
        m_firstRepairGaugeSprite.enabled = false;
        m_secondRepairGaugeSprite.enabled = false;
        m_thirdRepairGaugeSprite.enabled = false;
        for(int i=0; i < m_itemUseCount.GetLength(0); i++)
        {
            for(int j=0; j< m_itemUseCount.GetLength(1); j++)
            {
                m_itemUseCount[i, j] = 0;
            }
        }
        ResetButtonState();
        // Refreshes the held count for m_currentSelectItemIndex, which may have been set by the
        // last repair button pressed rather than by the sort list.
        s_item_save_data saveData = MyItemSaveData(m_itemList[m_currentSelectItemIndex].item_mst_id);
        string heldText = "0";
        if (saveData != null)
            heldText = saveData.num.ToString();
        m_hpNumLabel.text = heldText;
    }
    #endregion

    #region 通信処理
    /// <summary>
    /// Sends a single-item HP repair request for the unit in m_repairMemberNo, unless that slot is
    /// empty, and suspends all buttons until the response.
    /// </summary>
    private void RequestUnitHpRepair(int mst_id)
    {
        if (m_msSaveDataArray[m_repairMemberNo] == null)
        {
            return;
        }

        ms_hp_potion_Q cQ = new ms_hp_potion_Q();
        cQ.user_ms_id = m_msSaveDataArray[m_repairMemberNo].user_ms_id;
        cQ.item_mst_id = mst_id;

        GssSiteServer.ConnectWithTicket(cQ, ResponseUnitHpRepair);

        Suspend(true);
    }
    // ユニットhp回復応答
    private void ResponseUnitHpRepair(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        // On an error the local data is left as it was; the held-count label is still refreshed
        // and the buttons unsuspended below.
        GssSiteSystem.GameConnectError cError = cR._error;
        // 正常に入ってこない
        if (cError != GssSiteSystem.GameConnectError.NONE)
        {
        }
        else
        {
            ms_hp_potion_R cRR = (ms_hp_potion_R)cR;

            int current_hp = cRR.hp;
            int hp_max = m_msSaveDataArray[m_repairMemberNo].max_hp;
            ResetHpUI(m_repairMemberNo, current_hp, hp_max);

            // Passes DeleteSaveDataItem the local remaining count minus the server's item_num,
            // floored at 0: local 3 with server 1 gives 2, and local 1 with server 3 gives 0.
            int num = m_repairItemNum - cRR.item_num;
            if (num < 0)
                num = 0;
            StorageData.DeleteSaveDataItem(m_repairItemId, num);
            StorageData.GetSaveDataMsm(m_msSaveDataArray[m_repairMemberNo].user_ms_id).hp = current_hp;

        }
        s_item_save_data saveData = StorageData.GetSaveDataItem(m_repairItemId);
        short num2 = (saveData == null) ? (short)0 : saveData.num;
        m_hpNumLabel.text = num2.ToString();
        Suspend(false);
        ResetButtonState();
    }


    /// <summary>
    /// Sends all staged repairs in one request: parallel arrays of unit ids and item-use data, in
    /// slot order, for each slot that has staged use. With nothing staged it just closes the
    /// dialog.
    /// </summary>
    private void RequestUnitHpRepairMulti()
    {
        int isModified = 0;
        int i;
        for (i = 0; i < m_useItemInfo.Length; i++)
        {
            if (m_useItemInfo[i] == null || m_useItemInfo[i].m_useItemData == null)
                continue;
            if (m_useItemInfo[i].m_userMsId != "0" && m_useItemInfo[i].m_useItemData.num > 0)
            {
                isModified++;
            }
        }
        if (isModified == 0)
        {
            CloseDialog();
            return;
        }

        string[] userMsIdList = new string[isModified];
        int counter = 0;
        for (i = 0; i < m_useItemInfo.Length; i++)
        {
            if (m_useItemInfo[i] == null || m_useItemInfo[i].m_useItemData == null)
                continue;
            if (m_useItemInfo[i].m_userMsId != "0" && m_useItemInfo[i].m_useItemData.num > 0)
            {
                userMsIdList[counter++] = m_useItemInfo[i].m_userMsId;
            }
        }

        s_use_item_data[] userItem = new s_use_item_data[isModified];
        counter = 0;
        for (i = 0; i < m_useItemInfo.Length; i++)
        {
            if (m_useItemInfo[i] == null || m_useItemInfo[i].m_useItemData == null)
                continue;
            if (m_useItemInfo[i].m_userMsId != "0" && m_useItemInfo[i].m_useItemData.num > 0)
            {
                userItem[counter++] = m_useItemInfo[i].m_useItemData;
            }
        }

        ms_hp_potion_multi_Q cQ = new ms_hp_potion_multi_Q();
        // At most three slots can count, so the byte cast always holds the number.
        cQ.num = (byte)isModified;
        cQ.user_ms_id = userMsIdList;
        cQ.user_item_list = userItem;
        
        GssSiteServer.ConnectWithTicket(cQ, ResponseUnitHpRepairMulti);

        Suspend(true);
    }

    /// <summary>
    /// On success, applies the server's HP and timing values for each returned unit, together with
    /// the item counts left in the local copies, to StorageData. Whether it succeeds or fails, the
    /// dialog then closes.
    /// </summary>
    private void ResponseUnitHpRepairMulti(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        GssSiteSystem.GameConnectError cError = cR._error;
        if (cError != GssSiteSystem.GameConnectError.NONE)
        {
            // 何かエラーが帰ってきた
        }
        else
        {
            ms_hp_potion_multi_R cRR = (ms_hp_potion_multi_R)cR;
            for(int i=0; i<cRR.user_ms_id.Length; i++)
            {
                UseItemInfo useItemInfo = null;
                for (int j = 0; j < m_useItemInfo.Length; j++)
                {
                    // Each returned unit id is matched to its slot's staged data, which supplies
                    // the item ids and the order of the remaining-count array built below.
                    if (m_useItemInfo[j] != null && m_useItemInfo[j].m_userMsId == cRR.user_ms_id[i])
                    {
                        useItemInfo = m_useItemInfo[j];
                        break;
                    }
                }
                short[] num_array = new short[useItemInfo.m_useItemData.use_num.Length];
                for(int j=0; j<num_array.Length; j++)
                {
                    num_array[j] = MyItemSaveData(useItemInfo.m_useItemData.item_mst_id[j]).num;
                }

                StorageData.RepairMsmHp(cRR.user_ms_id[i], cRR.hp[i], cRR.hp_update_time[i], cRR.max_hp_estimated_time[i], useItemInfo.m_useItemData.item_mst_id, num_array);
            }
        }
        CloseDialog();
    }

    #endregion

    /// <summary>
    /// 回復後のHP文字・ゲージのリセット
    /// </summary>
    /// <param name="no"></param>
    /// <param name="hp"></param>
    /// <param name="max_hp"></param>
    void ResetHpUI(int no, int hp, int max_hp)
    {
        // Draws a slot's base HP. While a tween is running, the label and gauge are left for the
        // tween to finish, but the full-HP button lock still applies.
        switch (no)
        {
            case 0:
                if (m_isRepairTweenNowCount == 0)
                {
                    m_firstHpLabel.text = hp.ToString();
                    m_firstMaxHpLabel.text = max_hp.ToString();
                    // Width scales to 192 at full: 300 of 400 HP gives 144.
                    m_firstGaugeSprite.width = (int)(((float)hp / max_hp) * 192f);
                }
                // Only disables. Buttons are re-enabled only through ResetButtonState or
                // InfoSetting.
                if (hp >= max_hp)
                {
                    m_firstRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                    m_firstRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_firstAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                    m_firstAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_eventRepairButton[0].GetComponent<UIButtonControllerScript>().suspend = true;
                    m_eventRepairButton[0].GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_isSuspendRepairButtons[0] = true;
                }
                break;
            case 1:
                if (m_isRepairTweenNowCount == 0)
                {
                    m_secondHpLabel.text = hp.ToString();
                    m_secondMaxHpLabel.text = max_hp.ToString();
                    m_secondGaugeSprite.width = (int)(((float)hp / max_hp) * 192f);
                }
                if (hp >= max_hp)
                {
                    m_secondRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                    m_secondRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_secondAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                    m_secondAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_eventRepairButton[1].GetComponent<UIButtonControllerScript>().suspend = true;
                    m_eventRepairButton[1].GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_isSuspendRepairButtons[1] = true;
                }

                break;
            case 2:
                if (m_isRepairTweenNowCount == 0)
                {
                    m_thirdHpLabel.text = hp.ToString();
                    m_thirdMaxHpLabel.text = max_hp.ToString();
                    m_thirdGaugeSprite.width = (int)(((float)hp / max_hp) * 192f);
                }

                if (hp >= max_hp)
                {
                    m_thirdRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                    m_thirdRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_thirdAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                    m_thirdAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_eventRepairButton[2].GetComponent<UIButtonControllerScript>().suspend = true;
                    m_eventRepairButton[2].GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_isSuspendRepairButtons[2] = true;
                }
                break;
        }

        // 全回復ボタンの有効無効チェック
        AllRepairButtonSuspend();
    }

    /// <summary>
    /// 回復処理後から回復情報が終わるまでのHPの表示
    /// </summary>
    /// <param name="no"></param>
    /// <param name="hp"></param>
    /// <param name="max_hp"></param>
    void RepairHpUI(int no, int hp, int max_hp)
    {
        // Shows a slot's staged total in yellow and, when no tween is running, sets the overlay
        // fill to total/max, so 450 of 600 gives 0.75. A full staged total disables the slot's
        // repair buttons.
        switch (no)
        {
            case 0:
                m_firstHpLabel.text = hp.ToString();
                m_firstHpLabel.color = Color.yellow;
                if (m_isRepairTweenNowCount == 0)
                {
                    m_firstRepairGaugeSprite.enabled = true;
                    m_firstRepairGaugeSprite.fillAmount = (float)hp / (float)max_hp;
                }

                if (hp >= max_hp)
                {
                    m_firstRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                    m_firstRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_firstAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                    m_firstAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_eventRepairButton[0].GetComponent<UIButtonControllerScript>().suspend = true;
                    m_eventRepairButton[0].GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_isSuspendRepairButtons[0] = true;
                }

                break;
            case 1:
                m_secondHpLabel.text = hp.ToString();
                m_secondHpLabel.color = Color.yellow;
                if (m_isRepairTweenNowCount == 0)
                {
                    m_secondRepairGaugeSprite.enabled = true;
                    m_secondRepairGaugeSprite.fillAmount = (float)hp / (float)max_hp;
                }

                if (hp >= max_hp)
                {
                    m_secondRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                    m_secondRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_secondAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                    m_secondAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_eventRepairButton[1].GetComponent<UIButtonControllerScript>().suspend = true;
                    m_eventRepairButton[1].GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_isSuspendRepairButtons[1] = true;
                }
                break;
            case 2:
                m_thirdHpLabel.text = hp.ToString();
                m_thirdHpLabel.color = Color.yellow;
                if (m_isRepairTweenNowCount == 0)
                {
                    m_thirdRepairGaugeSprite.enabled = true;
                    m_thirdRepairGaugeSprite.fillAmount = (float)hp / (float)max_hp;
                }

                if (hp >= max_hp)
                {
                    m_thirdRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                    m_thirdRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_thirdAllRepairButton.GetComponent<UIButtonControllerScript>().suspend = true;
                    m_thirdAllRepairButton.GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_eventRepairButton[2].GetComponent<UIButtonControllerScript>().suspend = true;
                    m_eventRepairButton[2].GetComponent<UIButtonControllerScript>().isEnabled = false;
                    m_isSuspendRepairButtons[2] = true;
                }

                break;
        }

        // 全回復ボタンの有効無効チェック
        AllRepairButtonSuspend();
    }

    /// <summary>
    /// Animates the overlay from current_hp/max to (live HP + total staged)/max, clamped to 1. With
    /// live 300, nothing staged before, a 200 item and max 400, it runs from 0.75 to 1.0.
    /// </summary>
    void RepairTween(int no, int current_hp, int repair_hp, int max_hp)
    {
        int from = current_hp;

        // repair_hp arrives as the cumulative m_addHp, and live HP is added here. The start value
        // is not clamped, only the end.
        repair_hp += StorageData.GetNowMsmHp(StorageData.m_userData.team_data[m_repairTeamId].user_ms_ids[no]);
        if (repair_hp > max_hp)
            repair_hp = max_hp;
        switch (no)
        {
            case 0:
                m_firstRepairGaugeSprite.enabled = true;
                m_firstTweenFilled.m_from = (float)from / max_hp;
                m_firstTweenFilled.m_to = (float)repair_hp / max_hp;
                // Each tween calls FinishRepairTween when it ends, which balances the increment
                // below and lets repair buttons work again.
                m_firstTweenFilled.m_cb = FinishRepairTween;
                m_firstTweenFilled.StartTween();
                break;
            case 1:
                m_secondRepairGaugeSprite.enabled = true;
                m_secondTweenFilled.m_from = (float)from / max_hp;
                m_secondTweenFilled.m_to = (float)repair_hp / max_hp;
                m_secondTweenFilled.m_cb = FinishRepairTween;
                m_secondTweenFilled.StartTween();
                break;
            case 2:
                m_thirdRepairGaugeSprite.enabled = true;
                m_thirdTweenFilled.m_from = (float)from / max_hp;
                m_thirdTweenFilled.m_to = (float)repair_hp / max_hp;
                m_thirdTweenFilled.m_cb = FinishRepairTween;
                m_thirdTweenFilled.StartTween();
                break;
        }
        m_isRepairTweenNowCount++;
    }

    /// <summary>
    /// Public so the filled-sprite tween can call it back; each call matches one RepairTween.
    /// </summary>
    public void FinishRepairTween()
    {
        m_isRepairTweenNowCount--;
    }

    /// <summary>
    /// Searches the local copies and returns the first one with this master id, or null if it is
    /// not owned.
    /// </summary>
    s_item_save_data MyItemSaveData(int mst_id)
    {
        foreach (s_item_save_data item in m_myItemList)
        {
            if (item.item_mst_id == mst_id)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// 所持している回復アイテムが全て0より大きくないか
    /// </summary>
    /// <returns></returns>
    bool IsEmptyAllRepairItem()
    {
        for (int i = 0; i < m_itemList.Count; i++)
        {
            s_item_save_data saveData = MyItemSaveData(m_itemList[i].item_mst_id);
            if (saveData == null)
                continue;
            if (saveData.num > 0)
                return false;
        }
        return true;

    }

    #region Webview操作
    /// <summary>
    /// Ignores a null or empty URL and does not open a second webview while one is showing.
    /// </summary>
    void WebviewDispOn(string url)
    {
        if (!string.IsNullOrEmpty(url))
        {
            DispLog.D("Webview open", true);

            if (!UIWebViewScript.IsDisp)
            {
                UIWebViewScript.OpenWebView(url, true);
            }
        }
    }

    /// <summary>
    /// Closes the webview only if one is showing.
    /// </summary>
    void WebviewDispOff()
    {
        if (UIWebViewScript.IsDisp)
        {
            UIWebViewScript.CloseWebView();
        }
    }
    #endregion

    /// <summary>
    /// Staged repair for one slot. m_currentHp is rewritten every frame by UpdateStatus, and
    /// m_addHp is the cumulative staged HP, which may exceed max. m_useItemData is null until the
    /// first UseItem and is reset by ClearUseItem.
    /// </summary>
    public class UseItemInfo
    {
        public string m_userMsId = "0";
        public int m_currentHp = 0;
        public int m_maxHp = 0;
        public int m_addHp = 0;
        public s_use_item_data m_useItemData = null;



        /// <summary>
        /// Merges uses by item id across three parallel arrays and keeps num equal to the entry
        /// count. For example, calls with (A,1), (B,3), (A,1) leave ids [A,B], use_num [2,3] and
        /// num 2.
        /// </summary>
        public void UseItem(int item_mst_id, int num, int common_type)
        {
            if (m_useItemData == null)
                m_useItemData = new s_use_item_data();
            bool isExist = false;
            // Existing entries are searched only when num is nonzero, so a new record goes
            // straight to array creation.
            if (m_useItemData.num != 0)
            {
                for (int i = 0; i < m_useItemData.num; i++)
                {
                    if (item_mst_id == m_useItemData.item_mst_id[i])
                    {
                        m_useItemData.use_num[i] += (short)num;
                        isExist = true;
                        break;
                    }
                }
            }

            if (isExist == false)
            {
                // 配列拡張
                if (m_useItemData.item_mst_id == null)
                {
                    m_useItemData.num = 1;
                    m_useItemData.item_mst_id = new int[1];
                    m_useItemData.use_num = new short[1];
                    m_useItemData.common_type = new int[1];
                }
                else
                {
                    // Grows each array by one, copies the old entries across, then writes the new
                    // item in the last position.
                    int[] beforeItemMstId = m_useItemData.item_mst_id;
                    short[] beforeUseNum = m_useItemData.use_num;
                    int[] beforeCommonType = m_useItemData.common_type;

                    m_useItemData.num = m_useItemData.item_mst_id.Length + 1;
                    m_useItemData.item_mst_id = new int[m_useItemData.num];
                    m_useItemData.use_num = new short[m_useItemData.num];
                    m_useItemData.common_type = new int[m_useItemData.num];
                    for (int i = 0; i < m_useItemData.num - 1; i++)
                    {
                        m_useItemData.item_mst_id[i] = beforeItemMstId[i];
                        m_useItemData.use_num[i] = beforeUseNum[i];
                        m_useItemData.common_type[i] = beforeCommonType[i];
                    }
                }

                m_useItemData.item_mst_id[m_useItemData.num - 1] = item_mst_id;
                m_useItemData.use_num[m_useItemData.num - 1] = (short)num;
                m_useItemData.common_type[m_useItemData.num - 1] = common_type;
            }
        }
    }

    /// <summary>
    /// Pairs an item's master parameters with the local save copy; m_saveData is the same object as
    /// the entry in m_myItemList, not a separate copy.
    /// </summary>
    public class ItemInfo
    {
        public s_item_base_param m_baseParam;
        public s_item_save_data m_saveData;
    }
}
