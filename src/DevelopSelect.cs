/*
 * Shows the player's blueprints as pages of icons that can be sorted, paged and tapped. Start
 * builds the title board and arrow buttons, then applies the saved sort through SortDecision,
 * which reorders StorageData.m_blueprintSaveDataList in place and rebuilds every page with
 * CreateList. Each icon's id is its index in that list, so OnIconSelect depends on the list
 * keeping the order it had when the pages were built. Update follows whichever page the centering
 * component has centered: it enables colliders only on that page, shows and hides the arrows, and
 * starts the fade-in once after a short delay.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GameDataEnum;
using Common.Struct;
using GssSiteSystem.GameConnectProt;
using System;

// 開発アイテム選択
public class DevelopSelect : MonoBehaviour
{
    public GameObject m_unitIconListItemPrefab; // アイコン一つのプレハブ
    public GameObject m_iconListBG; // アイコンリスト背景
    public GameObject m_listgrid; // リスト生成場所
    public GameObject m_sortWindowPrefab;
    public UILabel m_sortlabel; // ソートのタイプ表示ラベル
    public UILabel m_pageValue;
    public UILabel m_unitValue;
    public UICenterOnChild m_centerOnChild; // リストのセンタリング
    public GameObject m_titleBoardPrefab;
    public Transform m_topRoot;

    public GameObject m_arrow;          // リスト矢印
    public GameObject[] m_arrowObj;     // リスト矢印配列
    public GameObject m_arrowButtonPrefab;      // リスト矢印ボタン
    public UIScrollView m_scrollView;

    /// <summary>
    /// CreateList overwrites this with the number of saved blueprints before each rebuild.
    /// </summary>
    public int m_listNum = 50;
    /// <summary>
    /// Shown as the denominator of the owned-count label, for example "12/999".
    /// </summary>
    public int m_listMax = 999; // 所持数で使う？
    public Vector3 m_titleBoardPos = new Vector3(0.0f, -162.0f, 0.0f);
    /// <summary>
    /// Seconds Update waits before it starts the fade-in.
    /// </summary>
    public float m_waitTime = 0.1f;    // 表示開始までの時間(暫定)

    private TitleBoard m_titleBoardScript; // タイトルボード
    private List<GameObject> m_iconListBGObjs; // アイコンリスト背景オブジェクト格納用変数
    /// <summary>
    /// Indexed by position in the blueprint save list, not by display order, so slots for
    /// blueprints with a count of 0 stay empty.
    /// </summary>
    private GameObject[] m_iconListItemObj; // アイコンオブジェクト格納用変数
    private GameObject m_sortWindowObj; // ソートウィンドウのオブジェクト格納用変数
    private float m_currentWaitTime = 0.0f;    // 経過時間
    private bool m_screenAnimePlay = false;
    private string[] m_testTexStr;
    /// <summary>
    /// Number of pages from the last CreateList, shown as the denominator in the page label.
    /// </summary>
    private int m_pageMax;

    private ArrowButton m_listArrowButton;          // リスト矢印ボタン
    /// <summary>
    /// Index of the centered page, set by Update and moved by the arrow callbacks.
    /// </summary>
    private int m_pageIndex;

	// Use this for initialization
	void Start ()
    {
        // The title board's title is set with OnBackButton as its back handler.
        ResidentUIManager.Ref.AllEnable(true);

        // Names of icon textures under UnitIconTexture that CreateList picks from at random for
        // each icon.
        m_testTexStr = new string[6];
        m_testTexStr[0] = "icn_MSM000004";
        m_testTexStr[1] = "icn_MSM000012";
        m_testTexStr[2] = "icn_MSM000015";
        m_testTexStr[3] = "icn_MSM000023";
        m_testTexStr[4] = "icn_MSM000047";
        m_testTexStr[5] = "icn_MSM000254";

        GameObject titleBoard = Instantiate(m_titleBoardPrefab) as GameObject;
        titleBoard.transform.parent = m_topRoot;
        titleBoard.transform.localPosition = m_titleBoardPos;
        titleBoard.transform.localScale = Vector3.one;
        m_titleBoardScript = titleBoard.GetComponent<TitleBoard>();
        m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, String.Empty);
        m_titleBoardScript.SetTitle("開発リスト", OnBackButton);

        // 一番最初のソート
        SortDecision(StorageData.saveData.m_appData.m_developSelectSortStr);

        // リスト矢印ボタン生成
        GameObject buttonObj = Instantiate(m_arrowButtonPrefab) as GameObject;
        buttonObj.transform.parent = m_arrow.transform;
        buttonObj.transform.localPosition = Vector3.zero;
        buttonObj.transform.localScale = Vector3.one;
        m_listArrowButton = buttonObj.GetComponent<ArrowButton>();

        UnityEngine.Vector3[] btnObjPos = new UnityEngine.Vector3[2];
        UnityEngine.Vector2[] boxSize = new UnityEngine.Vector2[2];
        ArrowButton.CallBack[] cb = new ArrowButton.CallBack[2];

        btnObjPos[0] = m_arrowObj[0].transform.localPosition;
        btnObjPos[1] = m_arrowObj[1].transform.localPosition;
        boxSize[0] = new Vector2(73.0f, 62.0f);
        boxSize[1] = new Vector2(73.0f, 62.0f);
        // Index 0 is the left arrow, which pages back, and index 1 is the right arrow, which pages
        // forward; SetArrowActive and ButtonSuspend use the same order.
        cb[0] = ListArrowPrevious;
        cb[1] = ListArrowNext;

        m_listArrowButton.ButtonSetting(m_arrowObj, btnObjPos, boxSize, cb, m_scrollView);

        // [ネコ道場]チュートリアル制御
        if (StorageData.tutorialFlag < 99)
        {
            // While the tutorial value is below 99, the back key, the item button and shortcut
            // keys are suspended and the auto check is turned off.
            ResidentUIManager.Ref.BackKeySuspend(true);
            TitleBoard.Ref.ItemButtonSuspend(true);
            ResidentUIManager.Ref.ShortcutkeySuspend(true); // [CRIつよつよ仕様]ショートカットキー無効化 2015/03/31
            ResidentUIManager.Ref.m_autoCheck = false;
        }

        CriSoundManager.PlayMainBgm("BGM_MENU");
    }

    // Update is called once per frame
    void Update ()
    {
        // Only the centered page keeps its colliders enabled, so off-screen icons cannot be tapped
        // while pages scroll past.
        for(int i = 0; i < m_iconListBGObjs.Count; ++i)
        {
            if (m_iconListBGObjs[i] == m_centerOnChild.centeredObject)
            {
                m_pageIndex = i;
                m_pageValue.text = (i + 1) + "/" + m_pageMax.ToString();
                BoxCollider[] colliders = m_iconListBGObjs[i].transform.GetComponentsInChildren<BoxCollider>();
                foreach (BoxCollider collider in colliders)
                {
                    collider.enabled = true;
                }
            }
            else
            {
                BoxCollider[] colliders = m_iconListBGObjs[i].transform.GetComponentsInChildren<BoxCollider>();
                foreach (BoxCollider collider in colliders)
                {
                    collider.enabled = false;
                }
            }
        }

        // Runs once: time builds up each frame until it exceeds m_waitTime, then the fade-in
        // starts and m_screenAnimePlay stops further checks.
        if (m_screenAnimePlay == false)
        {
            if (m_currentWaitTime > m_waitTime)
            {
                // The method name is passed as a string, so renaming ScreenDisplayStart would
                // break this link.
                ScreenEffectScript.FadeInBegin(0.3f, this.gameObject, "ScreenDisplayStart");
                m_screenAnimePlay = true;
            }
            else
            {
                m_currentWaitTime += Time.deltaTime;
            }
        }

        // 両矢印ボタンアクティブ制御
        if (m_arrowObj != null)
        {
            // The first page shows only the right arrow and the last page shows only the left one;
            // a single page shows neither.
            if (m_iconListBGObjs.Count > 1)
            {
                if (m_pageIndex == 0)
                {
                    SetArrowActive(false, true);
                }
                else if (m_pageIndex == m_iconListBGObjs.Count - 1)
                {
                    SetArrowActive(true, false);
                }
                else
                {
                    SetArrowActive(true, true);
                }
            }
            else
            {
                SetArrowActive(false, false);
            }

            if (m_listArrowButton != null)
            {
                // An arrow that is hidden is also suspended, so its hit box cannot trigger paging.
                m_listArrowButton.ButtonSuspend(0, !m_arrowObj[0].activeSelf);
                m_listArrowButton.ButtonSuspend(1, !m_arrowObj[1].activeSelf);
            }
        }
    }

    void SetArrowActive(bool left, bool right)
    {
        // SetActive is called only when the current state differs from the requested one, which
        // avoids a toggle every frame.
        if (m_arrowObj[0].activeSelf == !left)
        {
            m_arrowObj[0].SetActive(left);
        }

        if (m_arrowObj[1].activeSelf == !right)
        {
            m_arrowObj[1].SetActive(right);
        }
    }

    private void ScreenDisplayStart()
    {
        ScreenSwitchingDirecting.Ref.ScreenDisplay();
    }

    /// <summary>
    /// uniqId is the list index given in CreateList; it is used to find the blueprint's master
    /// parameters, which are stored as the selection before switching to the development
    /// confirmation scene.
    /// </summary>
    private void OnIconSelect(int uniqId)
    {
        UnitDevelopmentConf.m_selectBlueprint = StorageData.m_blueprintBaseParamDict[StorageData.m_blueprintSaveDataList[uniqId].blueprint_mst_id];
        SceneManager.Push(SceneNo.UnitDevelopmentConf);
        // NextScene destroys this scene after the hide transition finishes.
        ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
    }

    // ソートボタン
    public void OnSortButton()
    {
        // すでに存在するかチェック
        if (m_sortWindowObj == null)
        {
            // Parented to this object's parent so the window sits beside the list instead of
            // inside it.
            m_sortWindowObj = Instantiate(m_sortWindowPrefab) as GameObject;
            m_sortWindowObj.transform.parent = transform.parent;
            m_sortWindowObj.transform.localScale = Vector3.one;
            m_sortWindowObj.transform.localPosition = Vector3.zero;

            SortWindow sortWindow = m_sortWindowObj.GetComponent<SortWindow>();
            // Picking a sort in the window calls SortDecision, which also destroys the window and
            // clears the way for a new one.
            sortWindow.itemSelectCB = SortDecision;
            sortWindow.CenterItem(StorageData.saveData.m_appData.m_developSelectSortStr, SortWindow.SortType.Develop);
        }
    }

    /// <summary>
    /// Used both for the first sort in Start and for a pick in the sort window; the name is saved
    /// so the same sort is applied the next time the screen opens.
    /// </summary>
    private void SortDecision(string sortName)
    {
        m_sortlabel.text = sortName;

        if (m_sortWindowObj != null)
        {
            Destroy(m_sortWindowObj);
        }

        // ソート名を保存しておく
        StorageData.saveData.m_appData.m_developSelectSortStr = sortName;
        StorageData.SaveApp();

        // デバッグビルドの場合はマスタに存在しないデータのチェックを行う		ここから
        if (Debug.isDebugBuild)
        {
            // ユニットデータ表示
            String tmpStr = StorageData.ExistMsBaseParamStr();
            // In debug builds, when blueprints missing from master data are found, the list is
            // built unsorted and the method returns early, so none of the sorts below run.
            if (!String.IsNullOrEmpty(tmpStr))
            {
                this.CreateList();

                // 誤認識防止用メッセージボックス
                String tmpMsg = String.Format(LanguageManager.getText("マスタに存在しない設計図データ\n「{0}」"), tmpStr);
                CommonMessageDialogScript.Ref.OpenDialog(tmpMsg, "OK", false, () => { return; });
                return;
            }
        }
        // デバッグビルドの場合はマスタに存在しないデータのチェックを行う		ここまで

        switch (sortName)
        {
            // LINQ OrderBy is stable, so sorting by id first and then by the main key leaves ties
            // in id order; for example, two blueprints with the same acquisition date appear by
            // ascending id.
            case "獲得順":
                StorageData.m_blueprintSaveDataList =
                    StorageData.m_blueprintSaveDataList.OrderBy(x => x.blueprint_mst_id).OrderBy(x => x.first_get_date).ToList();
                break;
            case "シリーズ順":

                // Gets the work value of the unit behind a blueprint, using the blueprint master
                // and then the unit master.
                Func<s_blueprint_save_data, int> workKeySelector = x => StorageData.m_msBaseParamDict[
                    StorageData.m_blueprintBaseParamDict[x.blueprint_mst_id].ms_mst_id].work;

                StorageData.m_blueprintSaveDataList =
                    StorageData.m_blueprintSaveDataList.OrderBy(x => x.blueprint_mst_id).OrderBy(workKeySelector).ToList();
                break;

            case "ID順":
                StorageData.m_blueprintSaveDataList =
                    StorageData.m_blueprintSaveDataList.OrderBy(x => x.blueprint_mst_id).ToList();
                break;
            case "レアリティ順":
                // Descending order puts the highest rarity first, with ties kept in ascending id
                // order.
                StorageData.m_blueprintSaveDataList =
                    StorageData.m_blueprintSaveDataList.OrderBy(x => x.blueprint_mst_id).OrderByDescending(
                     x => StorageData.m_msBaseParamDict[StorageData.m_blueprintBaseParamDict[x.blueprint_mst_id].ms_mst_id].rarity).ToList();
                break;
            case "コスト順":
                StorageData.m_blueprintSaveDataList =
                    StorageData.m_blueprintSaveDataList.OrderBy(x => x.blueprint_mst_id).OrderByDescending(
                     x => StorageData.m_msBaseParamDict[StorageData.m_blueprintBaseParamDict[x.blueprint_mst_id].ms_mst_id].cost).ToList();
                break;
            // The check returns a bool, and descending order puts true (developable) before false.
            case "開発可能順":
                StorageData.m_blueprintSaveDataList =
                    StorageData.m_blueprintSaveDataList.OrderBy(x => x.blueprint_mst_id).OrderByDescending(
                    x => StorageData.DevelopPossibleCheck(StorageData.m_blueprintBaseParamDict[x.blueprint_mst_id].blueprint_mst_id)).ToList();
                break;
            case "攻撃タイプ順":
                StorageData.m_blueprintSaveDataList =
                    StorageData.m_blueprintSaveDataList.OrderBy(x => x.blueprint_mst_id).OrderBy(x => StorageData.m_msBaseParamDict[
                        StorageData.m_blueprintBaseParamDict[x.blueprint_mst_id].ms_mst_id].battle_type).ToList();
                break;
        }

        // Also reached when the sort name matches no case, which rebuilds the list in its current
        // order.
        CreateList();
    }

    private void OnMouseDrag()
    {
        Debug.Log("OnMouseDrag");
    }

    public void OnBackButton()
    {
        SceneManager.Push(SceneNo.MyPage);
        ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
    }

    private void NextScene()
    {
        SceneManager.CurrentSceneDestroy();
    }

    /// <summary>
    /// Destroys the old pages and icons, then lays out every owned blueprint (count above 0) on
    /// pages of 5 columns by 6 rows, 30 icons per page.
    /// </summary>
    public void CreateList()
    {
        // アイコン背景削除
        if(m_iconListBGObjs != null)
        {
            foreach(GameObject iconBG in m_iconListBGObjs)
                Destroy(iconBG);
        }
        m_iconListBGObjs = new List<GameObject>();

        // アイコン削除
        m_listNum = StorageData.m_blueprintSaveDataList.Count;

        if (m_iconListItemObj != null)
        {
            foreach (GameObject iconItem in m_iconListItemObj)
                Destroy(iconItem);
        }
        m_iconListItemObj = new GameObject[m_listNum];

        // アイコン設定
        int column = 0;
        int tab = 0;
        int row = 0;

        GameObject iconList = Instantiate(m_iconListBG) as GameObject;
        iconList.transform.parent = m_listgrid.transform;
        iconList.transform.localScale = Vector3.one;
        // The first page is always created, so m_iconListBGObjs[0] exists even when nothing is
        // owned.
        iconList.transform.localPosition = new Vector3(0, -14, 0);
        m_iconListBGObjs.Add(iconList);

        int getCount = 0;
        for (int i = 0; i < m_listNum; ++i)
        {
            int blueprintId = StorageData.m_blueprintSaveDataList[i].blueprint_mst_id;
            if (StorageData.m_blueprintSaveDataList[i].num > 0)
            {
                getCount++;
                // A new page starts only when an icon needs one. With 30 owned blueprints, row
                // reaches 6 after the last icon, but no page is added, so m_pageMax is 1; a 31st
                // blueprint opens a page at x 630.
                if (row >= 6)
                {
                    tab++;
                    row = 0;
                    iconList = Instantiate(m_iconListBG) as GameObject;
                    iconList.transform.parent = m_listgrid.transform;
                    iconList.transform.localScale = Vector3.one;
                    iconList.transform.localPosition = new Vector3(tab * 630, -14, 0);
                    m_iconListBGObjs.Add(iconList);
                }

                m_iconListItemObj[i] = Instantiate(m_unitIconListItemPrefab) as GameObject;
                m_iconListItemObj[i].transform.parent = iconList.transform;
                m_iconListItemObj[i].transform.localScale = Vector3.one;
                m_iconListItemObj[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                // Icons are 102 apart across and 106 apart down from (-205, 260); column 2 in row
                // 1 lands at (-1, 154).
                m_iconListItemObj[i].transform.localPosition = new Vector3(column * 102 - 205, row * -106 + 260, 0);

                UnitIconListItem unitIconByPacketScript = m_iconListItemObj[i].GetComponent<UnitIconListItem>();
                // The id is the save list index, not the blueprint master id, so OnIconSelect
                // reads the list at that index.
                unitIconByPacketScript.uniqID = i;
                unitIconByPacketScript.itemSelectCB = OnIconSelect;

                int rnd = UnityEngine.Random.Range(0, m_testTexStr.Length);
                Texture tex = Resources.Load("UnitIconTexture/" + m_testTexStr[rnd]) as Texture;

                bool potisionflag = true;
                potisionflag = StorageData.DevelopPossibleCheck(blueprintId);

                bool developflag = true;

                if (StorageData.m_blueprintSaveDataList.Count > 0 && StorageData.m_blueprintSaveDataList[i].develop_flag == 0)
                {
                    developflag = false;
                }

                unitIconByPacketScript.SetIcon(tex, potisionflag);
                unitIconByPacketScript.SetInfo(new string[] { "×" + StorageData.m_blueprintSaveDataList[i].num }, false);
                // The thumbnail is loaded by list index after the random texture is set.
                unitIconByPacketScript.LoadThumbnail(i, UnitIconListItem.IconType.BluePrint);

                column++;
                if (column >= 5)
                {
                    column = 0;
                    row++;
                }
            }
        }

        // tab counts the extra pages, so adding 1 gives the total.
        m_pageMax = tab + 1;
        m_pageValue.text = "1/" + m_pageMax.ToString();
        m_unitValue.text = getCount + "/" + m_listMax;
        // Every rebuild returns the view to the first page.
        m_centerOnChild.CenterOn(m_iconListBGObjs[0].transform);
    }

    private void ListArrowPrevious()
    {
        // Stops at the first page; the arrow is hidden there in any case.
        if (m_pageIndex > 0)
        {
            m_pageIndex--;
            m_centerOnChild.CenterOn(m_iconListBGObjs[m_pageIndex].transform);
        }
    }

    private void ListArrowNext()
    {
        // Stops at the last page, so the index stays within the page list.
        if (m_pageIndex < m_iconListBGObjs.Count - 1)
        {
            m_pageIndex++;
            m_centerOnChild.CenterOn(m_iconListBGObjs[m_pageIndex].transform);
        }
    }
}
