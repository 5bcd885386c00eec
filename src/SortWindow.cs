/*
 * Shows a vertically scrolling picker of sort or filter labels, chosen by SortType, and reports
 * the chosen label through a callback. CenterItem fills the label array, builds one list item per
 * label with CreateList and snaps the list onto the current choice. Update then runs every frame:
 * it highlights the entry nearest the panel's scroll position and enables only the buttons near
 * the centered one. Tapping an item recenters on it, OK sends the selected label, and Back sends
 * the label recorded before.
 */
using System;
using UnityEngine;

public class SortWindow : MonoBehaviour
{
    public enum SortType
    {
        Develop,
        UnitSelect,
        CharaSelect,
        PartSelect,
        AutoTeamSet,
        NumSelect,
        GiftBoxFilter
    }

    public GameObject m_listPanel;
    public GameObject m_sortListItemPrefab;
    public GameObject m_listgrid;

    public string[] m_listItemText;

    public Color m_nonSelectColor;
    public Color m_selectColor;

    public int m_listNum = 5;

    private UICenterOnChild m_centerOnChild;
    private GameObject[] m_listItemObject;
    private SortListItem[] m_sortListItem;

    /// <summary>
    /// Vertical offset between the panel's scroll position and an item's local y; Update adds it
    /// when finding which item sits in the selection slot.
    /// </summary>
    private float m_sc_offset = 60f;

    private string[] m_listItemTextDevelop;
    private string[] m_listItemTextUnitSelect;
    private string[] m_listItemTextCharaSelect;
    private string[] m_listItemTextPartSelect;
    private string[] m_listItemTextAutoTeamSet;

    private string[] m_listItemTextGiftBoxFilter;

    /// <summary>
    /// Label that OnBackButton sends back, set by CenterItem or SetBeforeSort.
    /// </summary>
    private string m_beforeSort;

    protected Action<string> m_itemSelectCB;

    private int m_beforeSortIndex;

    /// <summary>
    /// Index into m_listItemText of the highlighted entry, written by Update each frame and by
    /// OnSelectItem; OnOKButton reports it.
    /// </summary>
    private int m_sortIndex;

    public Action<string> itemSelectCB
    {
        set { m_itemSelectCB = value; }
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Null until CreateList has run, so nothing happens before CenterItem is called.
        if (m_centerOnChild != null)
        {
            // Stays 0 if the centered object is not one of the items, for example before any
            // centering.
            var cnter_idx = 0;
            var center_c_obj = m_centerOnChild.centeredObject;
            for (var i = 0; i < m_listItemObject.Length; i++)
            {
                if (m_listItemObject[i] == center_c_obj)
                {
                    cnter_idx = i;
                    break;
                }
            }
            var minDist = 9999f;
            for (var j = 0; j < m_sortListItem.Length; j++)
            {
                // With the 52-unit spacing from CreateList, item j sits at y = -52j, so this gives
                // 60 + 52j; a panel at y 164 is closest to item 2.
                var listItemPosy = m_sc_offset - m_listItemObject[j].transform.localPosition.y;
                var scrollViewPosy = m_listPanel.transform.localPosition.y;
                var dist = Vector2.Distance(new Vector2(0, scrollViewPosy), new Vector2(0, listItemPosy));
                if (dist < minDist)
                {
                    minDist = dist;
                    m_sortIndex = j;
                }
                // Only items within three places of the centered one accept presses; for example,
                // a centered index of 5 enables items 2 to 8.
                if (j >= cnter_idx - 3 && j <= cnter_idx + 3)
                {
                    m_sortListItem[j].ButtonEnable(true);
                }
                else
                {
                    m_sortListItem[j].ButtonEnable(false);
                }
                // Every item is reset to the unselected color before the nearest one is recolored
                // below, so one entry is highlighted.
                m_sortListItem[j].ButtonLabelColor(m_nonSelectColor);
                m_sortListItem[j].ButtonPressedColor(m_nonSelectColor);
            }
            m_sortListItem[m_sortIndex].ButtonLabelColor(m_selectColor);
            m_sortListItem[m_sortIndex].ButtonPressedColor(m_selectColor);
        }
    }

    public void CenterItem(string currentSort, SortType type)
    {
        m_beforeSort = currentSort;
        m_listItemTextDevelop = new[] { "獲得順", "シリーズ順", "ID順", "レアリティ順", "コスト順", "開発可能順", "攻撃タイプ順" };
        m_listItemTextUnitSelect = new[] { "獲得順", "ID順", "レアリティ順", "レベル順", "コスト順", "攻撃タイプ順", "HP順", "攻撃力順", "防御力順" };
        m_listItemTextCharaSelect = new[] { "獲得順", "ID順", "レアリティ順", "レベル順", "コスト順", "近距離攻撃補正順", "中距離攻撃補正順", "遠距離攻撃補正順", "特殊攻撃補正順" };
        m_listItemTextPartSelect = new[] { "獲得順", "ID順", "レアリティ順", "種類順", "所持数順" };
        m_listItemTextAutoTeamSet = new[] { "バランス", "近距離優先", "中距離優先", "遠距離優先" };

        // プレゼントボックスソート
        m_listItemTextGiftBoxFilter = new[] { "ALL", "ユニット", "キャラ", "強化パーツ", "開発パーツ", "設計図", "アイテム", "その他" };

        // NumSelect has no case here, so the array filled by the three-argument overload is kept.
        switch (type)
        {
            case SortType.Develop:
                m_listItemText = m_listItemTextDevelop;
		        break;

            case SortType.UnitSelect:
                m_listItemText = m_listItemTextUnitSelect;
		        break;

            case SortType.CharaSelect:
                m_listItemText = m_listItemTextCharaSelect;
		        break;

            case SortType.PartSelect:
                m_listItemText = m_listItemTextPartSelect;
		        break;

            case SortType.AutoTeamSet:
                m_listItemText = m_listItemTextAutoTeamSet;
		        break;

            case SortType.GiftBoxFilter:
                m_listItemText = m_listItemTextGiftBoxFilter;
		        break;
        }
        // The list length follows the chosen labels, replacing the Inspector value.
        m_listNum = m_listItemText.Length;
        CreateList();
        for (var i = 0; i < m_listNum; i++)
        {
            if (m_listItemText[i] == currentSort)
            {
                // The spring is raised so the list jumps almost at once to the current label, then
                // lowered to 8 for later movement; if no label matches currentSort, no centering
                // happens.
                m_centerOnChild.springStrength = 1000f;
                m_centerOnChild.CenterOn(m_sortListItem[i].transform);
                m_centerOnChild.springStrength = 8f;
                break;
            }
        }
    }

    public void CenterItem(string currentSort, SortType type, int num)
    {
        switch (type)
        {
            case SortType.NumSelect:
                // Labels run from 0 to num inclusive, so a num of 3 gives 0, 1, 2, 3.
                m_listItemText = new string[num+1];
                for (var i = 0; i < num + 1; i++)
                {
                    m_listItemText[i] = i.ToString();
                }
                break;
        }
        CenterItem(currentSort, type);
    }

    public void SetBeforeSort(string sort)
    {
        m_beforeSort = sort;
    }

    private void CreateList()
    {
        m_listItemObject = new GameObject[m_listNum];
        m_sortListItem = new SortListItem[m_listItemObject.Length];
        for (var i = 0; i < m_listNum; i++)
        {
            // Items are parented to the grid and stacked 52 units apart downward; uniqID ties each
            // item to its index so OnSelectItem can find it.
            m_listItemObject[i] = (Instantiate(m_sortListItemPrefab) as GameObject);
            m_listItemObject[i].transform.parent = m_listgrid.transform;
            m_listItemObject[i].transform.localScale = Vector3.one;
            m_listItemObject[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            m_listItemObject[i].transform.localPosition = new Vector3(0, 0 + i * -52, 0);

            m_sortListItem[i] = m_listItemObject[i].GetComponent<SortListItem>();
            m_sortListItem[i].uniqID = i;
            m_sortListItem[i].itemSelectCB = OnSelectItem;
            m_sortListItem[i].m_label.text = m_listItemText[i];
        }
        m_centerOnChild = m_listgrid.GetComponent<UICenterOnChild>();
    }

    private void OnSelectItem(int uniqId)
    {
        // Recenters on the tapped item and selects it at once; Update then recomputes the index
        // from the scroll position each frame.
        m_centerOnChild.CenterOn(m_listItemObject[uniqId].transform);
        m_sortIndex = uniqId;
    }

    public void OnBackButton()
    {
        if (m_itemSelectCB != null)
        {
            // Sends the label recorded before the window opened, leaving the earlier choice in
            // place.
            m_itemSelectCB(m_beforeSort);
        }
    }

    public void OnOKButton()
    {
        if (m_itemSelectCB != null)
        {
            // Sends the label at m_sortIndex, the entry last highlighted by Update or tapped.
            m_itemSelectCB(m_listItemText[m_sortIndex]);
        }
    }
}
