/*
 * Builds a diagonal, scaling scroll list of area or story items inside an NGUI scroll view and
 * restyles it as it scrolls. CreateList instantiates one item per data entry along a diagonal,
 * centers the requested item, and sets m_updateStart so that Update starts working. Update lays
 * out Y position, scale and draw depth whenever the panel's clip offset X changes. The item that
 * reaches full scale becomes m_centerNo and is reported through CenterCB. Taps go through
 * ListItemSelectCB, which either confirms the centered item via SelectCB or centers the tapped
 * one, and QuestSelection's arrows follow UICenterOnChild's centered object.
 */
using UnityEngine;

/// <summary>
/// <para>クエスト選択画面での斜めスクロールを制御するクラス</para>
/// </summary>
public class ScrollDiagonally : MonoBehaviour
{
    // スクロールを制御するScrollViewコンポーネントを持つUIScrollView
    public UIScrollView m_scrollView;
    // UIScrollViewのPanelコンポーネント
    private UIPanel m_listPanel;
    // リストアイテム
    public GameObject m_areaListItem;
    // UIGridコンポーネントを持つ親オブジェクト
    public GameObject m_listGrid;
    // リストを構成するリストアイテムオブジェクト
    private GameObject[] m_listItemObj;
    // リストアイテム数
    public int m_areaNum = 10;
    // リストアイテムのデフォルト横間隔
    public float m_intervalX = 180f;
    // リストアイテムのデフォルト縦間隔
    public float m_intervalY = 80f;
    // 縮小化倍率(Y/X)
    private float m_magnification;
    // スクロールは開始されているか
    private bool m_updateStart;
    // 前回のScrollViewのX位置(Yは計算しなくて良いので)
    private float m_beforeClipX = 9999f;
    // 中央位置で停止するようにアタッチされているコンポーネントのインスタンス取得用変数
    private UICenterOnChild m_centerOnChild;
    // リストアイテム位置のY値調整値
    public float m_panelPosY;

    /// <summary>
    /// <para>リストアイテム選択時のコールバック</para>
    /// </summary>
    public delegate void CallBack(int id);
    // リストアイテムのタップ選択時に呼び出されるコールバック
    private CallBack m_selectCB;
    /// <summary>
    /// ListItemSelectCB invokes this directly when the centered item is tapped, so it must be set
    /// before that can happen.
    /// </summary>
    public CallBack SelectCB
    {
        set { m_selectCB = value; }
    }

    // リストアイテム停止時の中央位置の移動時に、
    // 別画面で中央位置に配置するリストアイテムIDが必要なため用いられるコールバック
    private CallBack m_centerCB;
    /// <summary>
    /// Optional, since Update checks it for null. It is invoked on every recompute frame while some
    /// item is at full scale, not only when the centered item changes.
    /// </summary>
    public CallBack CenterCB
    {
        set { m_centerCB = value; }
    }
    // リストアイテムが中央位置に停止しているか
    public bool m_isCenterObj = true;
    // 中央位置に配置しているリストアイテムのID
    public int m_centerNo;
    private bool m_onemore;
    // 前回確認時に中央に配置されていたオブジェクト(矢印表示切り替え用)
    private GameObject m_centerObject;

    /// <summary>
    /// <para>BoxColliderの有効無効制御</para>
    /// </summary>
    public UnityEngine.BoxCollider m_boxCollider;

    /// <summary>
    /// <para>初期化</para>
    /// </summary>
    private void Start()
    {
        // UICenterOnChildコンポーネント取得
        m_centerOnChild = m_listGrid.GetComponent<UICenterOnChild>();
        
        // Replaces any inspector value. Update adds it to every item's Y, so the centered item
        // sits at this height.
        m_panelPosY = 75.0f;
    }

    /// <summary>
    /// <para>クエスト選択画面のリストを制御する処理</para>
    /// </summary>
    public void CreateList(QuestSelection.AreaListData[] listData, int centerId)
    {
        // 使われていたら初期化
        if (m_listItemObj != null)
        {
            // Destroy is deferred to the end of the frame, so old and new items coexist briefly
            // under m_listGrid.
            for (int i = 0; i < m_listItemObj.Length; ++i)
            {
                Destroy(m_listItemObj[i]);
            }
        }

        // 配列数をリストアイテム数で初期化
        m_areaNum = listData.Length;
        // m_areaNum follows the data length, so its default of 10 only matters before the first
        // call.
        m_listItemObj = new GameObject[m_areaNum];

        // リストアイテムの生成
        for (int i = 0; i < m_areaNum; ++i)
        {
            GameObject obj = Instantiate(m_areaListItem) as GameObject;
            obj.transform.parent = m_listGrid.transform;
            obj.transform.localScale = Vector3.one;
            // Item i starts at (i*180, -i*80) with default spacing, e.g. item 3 at (540, -240);
            // Update later overwrites Y.
            obj.transform.localPosition = new Vector3(i * m_intervalX, i * -m_intervalY, 0f);
            // エリア選択リストアイテムの取得
            AreaSelecttItem item = obj.GetComponent<AreaSelecttItem>();
            // UniqIDを設定
            item.uniqID = i;
            // 背景用画像の設定
            item.m_assetbundleTexture.StartLoad(StorageData.LocalizeBannerFileName("M_QUEST" + listData[i].m_areaId.ToString()));
            // ラベルテキストの設定
            item.LabelText = listData[i].m_areaName;
            // リストアイテムが選択された時の処理をAreaSelect.ItemSelectCBに設定
            item.itemSelectCB = ListItemSelectCB;
            // 新規マークのON/OFF
            item.NewMarkEnable = listData[i].m_isNew;
            // 配列へ設定
            m_listItemObj[i] = obj;
        }

        //UIScrollViewのPanelコンポーネントを取得
        m_listPanel = m_scrollView.panel;

        // centerId must be a valid index into listData; an empty list throws here.
        m_listGrid.GetComponent<UICenterOnChild>().CenterOn(m_listItemObj[centerId].transform);
        // Leaves the panel at x = -m_intervalX * centerId, e.g. -360 for centerId 2 with the
        // defaults, which is where Update's distance to item centerId is zero.
        m_scrollView.MoveRelative(new Vector3(-m_listPanel.transform.localPosition.x - (m_intervalX * centerId), 0f, 0f));

        // 縮小化倍率の計算(固定)
        m_magnification = (float)m_intervalY / m_intervalX;
        // スクロールの開始
        m_beforeClipX = 99999f;
        // With m_beforeClipX reset above to a value no clip offset is expected to equal, the next
        // Update lays out every item even if the view has not moved.
        m_updateStart = true;

        // リストアイテムが1つの時は矢印を表示しない
        if (m_listItemObj.Length <= 1)
        {
            // Update's arrow logic only runs for more than one item, so here both arrows get false
            // as the second argument, the value Update uses for a hidden arrow.
            QuestSelection.Ref.DispQuestArrow(true, false);
            QuestSelection.Ref.DispQuestArrow(false, false);
        }
    }

    /// <summary>
    /// <para>ストーリー選択画面用</para>
    /// </summary>
    public void CreateList(QuestSelection.MissionListData[] listData, int centerId)
    {
        // 使われていたら初期化
        if (m_listItemObj != null)
        {
            for (int i = 0; i < m_listItemObj.Length; ++i)
            {
                Destroy(m_listItemObj[i]);
            }
        }

        // 配列数をリストアイテム数で初期化
        m_areaNum = listData.Length;
        m_listItemObj = new GameObject[m_areaNum];

        // One builder is reused for every item and cleared after each banner name is built.
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        // リストアイテムの生成
        for (int i = 0; i < m_areaNum; ++i)
        {
            GameObject obj = Instantiate(m_areaListItem) as GameObject;
            obj.transform.parent = m_listGrid.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(i * m_intervalX, i * -m_intervalY, 0f);
            // エリア選択リストアイテムの取得
            AreaSelecttItem item = obj.GetComponent<AreaSelecttItem>();
            // UniqIDを設定
            item.uniqID = i;
            // 背景用画像の設定
            sb.Append("M_STORY");
            string addStr = "200";
            string strMission = listData[i].m_missionId.ToString();
            // The banner name is "M_STORY" plus a prefix plus the mission id: id 15 gives
            // "M_STORY20015", while a four-character id such as 1234 gives "M_STORY201234".
            if (strMission.Length == 4)
            {
                addStr = "20";
            }
            sb.Append(addStr);
            sb.Append(strMission);
            item.m_assetbundleTexture.StartLoad(StorageData.LocalizeBannerFileName(sb.ToString()));
            // Clears the builder so the next item's name starts from "M_STORY" again.
            sb.Length = 0;
            
            // ラベルテキストの設定
            item.LabelText = listData[i].m_chronicleName;
            // リストアイテムが選択された時の処理をAreaSelect.ItemSelectCBに設定
            item.itemSelectCB = ListItemSelectCB;
            // 新規マークのON/OFF
            item.NewMarkEnable = listData[i].m_isNew;
            // 配列へ設定
            m_listItemObj[i] = obj;
        }

        //UIScrollViewのPanelコンポーネントを取得
        m_listPanel = m_scrollView.panel;

        // Same centering as in the quest overload; centerId must index listData.
        m_listGrid.GetComponent<UICenterOnChild>().CenterOn(m_listItemObj[centerId].transform);
        m_scrollView.MoveRelative(new Vector3(-m_listPanel.transform.localPosition.x - (m_intervalX * centerId), 0f, 0f));

        // 縮小化倍率の計算(固定)
        m_magnification = (float)m_intervalY / m_intervalX;
        // スクロールの開始
        m_beforeClipX = 99999f;
        m_updateStart = true;

        // リストアイテムが1つの時は矢印を表示しない
        if (m_listItemObj.Length <= 1)
        {
            QuestSelection.Ref.DispQuestArrow(true, false);
            QuestSelection.Ref.DispQuestArrow(false, false);
        }
    }

    /// <summary>
    /// <para>BoxCollider有効化</para>
    /// </summary>
    public void BoxColliderOn()
    {
        m_boxCollider.enabled = true;
    }

    /// <summary>
    /// <para>リストアイテムのBoxCollider有効無効切り替え</para>
    /// </summary>
    public void ListBoxColliderEnable(bool enable)
    {
        // Covers calls made before CreateList or after it was given an empty list.
        if (m_listItemObj == null || m_listItemObj.Length == 0)
        {
            return;
        }

        foreach (GameObject obj in m_listItemObj)
        {
            // Every list item is expected to carry a BoxCollider.
            obj.GetComponent<BoxCollider>().enabled = enable;
        }
    }

    /// <summary>
    /// <para>フレーム毎に行う処理</para>
    /// </summary>
    private void Update()
    {
        // リスト作成前処理:スクロールが始まっていなければ通らない
        if (!m_updateStart)
        {
            // m_listPanel and m_listItemObj are only set by CreateList, so nothing here can run
            // before it.
            return;
        }

        // Layout is recomputed only when the clip offset X changes, which happens as the scroll
        // view moves.
        if (m_listPanel.clipOffset.x != m_beforeClipX)
        {
            // Reset here and set again only if some item reaches full scale in the loop below.
            m_isCenterObj = false;

            Vector2 wkClipOffset = m_listPanel.clipOffset;
            m_beforeClipX = wkClipOffset.x;
            for (int i = 0; i < m_listItemObj.Length; ++i)
            {
                // リストアイテムのpositionとUIPanelのclipOffset距離を計算
                float distance = Vector3.Distance(m_listPanel.transform.localPosition,
                    new Vector3(i * -m_intervalX, m_listPanel.transform.localPosition.y, m_listPanel.transform.localPosition.z));
                // 倍率調節
                distance *= 0.01f;
                // 中心に近いほどscaleを大きくする(全体の大きさを調整)
                distance = 2f - distance;
                // Scale is (2 - d*0.01)*0.8, where d is the horizontal gap between the panel and
                // -i*m_intervalX. d=0 gives 1.6, d=100 gives 0.8, d<=75 reaches 1 and d>137.5
                // falls below 0.5.
                distance *= 0.8f;

                // スクロール量に合わせてリストアイテムのY位置を斜めに調整
                Vector3 listItemPos = m_listItemObj[i].transform.localPosition;
                // When the panel is at -i*m_intervalX, the magnification term equals i*m_intervalY
                // and cancels the first term, so the item nearest the center sits at m_panelPosY
                // and the rest slide diagonally.
                listItemPos.y = (i * -m_intervalY) - (m_listPanel.transform.localPosition.x * m_magnification)
                                + m_panelPosY;
                m_listItemObj[i].transform.localPosition = listItemPos;

                // scale値の計算と設定
                if (distance >= 1.0f)
                {
                    // 大きさが100%になったら画面中央位置に配置されていると判定
                    m_listItemObj[i].transform.localScale = new Vector3(1f, 1f, 1f);
                    // With 180 spacing at most one item is within 75 units; if none is, m_centerNo
                    // keeps its previous value.
                    m_centerNo = i;
                    m_isCenterObj = true;
                    if (m_centerCB != null)
                    {
                        m_centerCB(m_centerNo);
                    }
                }
                else
                {
                    // 最低スケーリングを常に50%に決定
                    if (distance < 0.5f)
                    {
                        // Items far from the center never shrink below half size.
                        distance = 0.5f;
                    }

                    // 中心から端に行くほどリストアイテムを小さくする。
                    m_listItemObj[i].transform.localScale = new Vector3(distance, distance, 1.0f);
                }

                // 描画優先度計算
                bool hitFlag = false;
                // Item i-1 already has this frame's scale, while item i+1 still has the scale from
                // the previous recompute. The next-item check below overwrites this result for
                // every item but the last.
                if (i > 0 && i <= m_listItemObj.Length - 1)
                {
                    if (m_listItemObj[i].transform.localScale.x > m_listItemObj[i - 1].transform.localScale.x)
                    {
                        hitFlag = true;
                    }
                    else
                    {
                        hitFlag = false;
                    }
                }

                if (i != m_listItemObj.Length - 1)
                {
                    if (m_listItemObj[i].transform.localScale.x > m_listItemObj[i + 1].transform.localScale.x)
                    {
                        hitFlag = true;
                    }
                    else
                    {
                        hitFlag = false;
                    }
                }

                // The full-size item is always drawn in the raised depth band.
                if (m_listItemObj[i].transform.localScale.x >= 1.0f)
                {
                    hitFlag = true;
                }

                AreaSelecttItem areaItemObj = m_listItemObj[i].GetComponent<AreaSelecttItem>();
                if (hitFlag)
                {
                    // Depth falls by 4 per index, e.g. 10 items and i=2 give 7.
                    areaItemObj.SetDepth((m_listItemObj.Length - i * 4) + 5);
                }
                else
                {
                    var adddJudge = 0;
                    if (m_centerNo > i)
                    {
                        // Items before the center sink a further 8 per step: 10 items, center 3
                        // and i=1 give 10-4-16 = -10.
                        adddJudge = -(m_centerNo - i) * 8;
                    }
                    areaItemObj.SetDepth((m_listItemObj.Length - i * 4) + adddJudge);
                }
            }
        }

        // Arrows are only touched when UICenterOnChild reports a different centered object.
        if (m_centerObject != m_centerOnChild.centeredObject)
        {
            m_centerObject = m_centerOnChild.centeredObject;
            // 矢印表示の切り替え
            if (m_listItemObj.Length > 1)
            {
                // First item centered: (false, true) and (true, false). Last item centered: the
                // opposite pair. Any other item: both with true.
                if (m_centerObject == m_listItemObj[0])
                {
                    QuestSelection.Ref.DispQuestArrow(false, true);
                    QuestSelection.Ref.DispQuestArrow(true, false);
                }
                else if (m_centerObject == m_listItemObj[(m_listItemObj.Length) - 1])
                {
                    QuestSelection.Ref.DispQuestArrow(true, true);
                    QuestSelection.Ref.DispQuestArrow(false, false);
                }
                else
                {
                    QuestSelection.Ref.DispQuestArrow(true, true);
                    QuestSelection.Ref.DispQuestArrow(false, true);
                }
            }
        }
    }

    /// <summary>
    /// <para>リストアイテムがタップ選択された時のコールバック</para>
    /// </summary>
    private void ListItemSelectCB(int uniqId)
    {
        // m_centerNo starts at 0, so before Update has run a tap on item 0 counts as a
        // confirmation.
        if (m_centerNo == uniqId)
        {
            // 既に中央にあるリストアイテムなのであれば決定処理
            m_selectCB(uniqId);
        }
        else
        {
            // リストアイテムが選択されたら実行される
            m_centerOnChild.CenterOn(m_listItemObj[uniqId].transform);
        }
    }

    // 指定IDのリストアイテムを中央に配置
    public void SetCenter(int id)
    {
        // Does nothing before Start or CreateList has run; id must be a valid index.
        if (m_listItemObj != null && m_centerOnChild != null)
        {
            m_centerOnChild.CenterOn(m_listItemObj[id].transform);
        }
    }
}
