/*
 * Drives the present box screen. It asks the server for one page of presents at a time for the
 * saved category filter, then builds one scrolling row per present and a five-button page strip.
 * The player can claim one present or every present on the page. Start builds the title board and
 * arrows and calls SortDecision, which leads on to GetGiftBoxList_limited, its response, and then
 * CreateList. A claim goes through ReceiveGiftBox or BulkReceives, their responses, a result
 * dialog and ReFreshList, which fetches the page again. Leaving goes through OnBackButton and
 * LoadSaveData, which reloads save data only if a claim succeeded.
 */
using UnityEngine;
using System.Collections.Generic;
using GssSiteSystem;
using GssSiteSystem.GameConnect;
using GssSiteSystem.GameConnectProt;

public class GiftBox : MonoBehaviour
{
    #region Unity設定
    [SerializeField]
    public GameObject m_titleBoardPrefab;
    [SerializeField]
    public Transform m_topRoot;
    [SerializeField]
    public GameObject m_giftListItemPrefab;
    [SerializeField]
    public GameObject m_listgrid;
    [SerializeField]
    public GameObject m_pagegrid;
    [SerializeField]
    public GameObject m_pageListPrefab;
    [SerializeField]
    public GameObject m_sortWindowPrefab;
    [SerializeField]
    public UILabel m_sortlabel;
    [SerializeField]
    public UILabel m_pageValue;
    [SerializeField]
    public UILabel m_giftValue;
    [SerializeField]
    public UICenterOnChild m_pageCenterOnChild;
    [SerializeField]
    public UIScrollView m_scrollView;
    [SerializeField]
    public UIButtonControllerScript m_bulkReceiveBtn;
    [SerializeField]
    public UIScrollView m_pageScrollView;
    [SerializeField]
    public GameObject m_arrowButtonPrefab;
    [SerializeField]
    public GameObject m_arrowRoot;
    [SerializeField]
    public GameObject[] m_pageArrow;
    [SerializeField]
    public GameObject m_unitInfoPrefab;
    [SerializeField]
    public GameObject m_pilotInfoPrefab;
    [SerializeField]
    public Transform m_centerRoot;
    [SerializeField]
    public Transform[] m_hideObjects;
    private GameObject m_infoObject;
    /// <summary>
    /// Local position given to the title board that Start creates.
    /// </summary>
    public Vector3 m_titleBoardPos = new Vector3(0.0f, -162.0f, 0.0f);
    /// <summary>
    /// Page size: it is the limit sent with each list request and the divisor for the page count.
    /// With 20, the request for page index 2 asks from offset 40.
    /// </summary>
    public int m_listItemMAX = 20;
    #endregion

    /// <summary>
    /// Title board created in Start; OnThumbnailSelect and ReturnGiftBox pair a Push and a Pop on
    /// it.
    /// </summary>
    private TitleBoard m_titleBoardScript;

	/// <summary>
	/// Raw present entries of the current page as returned by the server.
	/// </summary>
	private s_present_data[] m_presentDataList;
    /// <summary>
    /// Copy of the current page's entries. CreateList builds one row per element, and the row
    /// index, m_selectIndex and the thumbnail callbacks all index into it.
    /// </summary>
    private List<s_present_data> m_filterpresentData;

    /// <summary>
    /// Rows built by CreateList; they are destroyed and rebuilt on each call.
    /// </summary>
    private GameObject[] m_giftlistObj;

    private GameObject m_sortWindowObj;

    /// <summary>
    /// The five page buttons of the page strip, rebuilt on each CreateList.
    /// </summary>
    private GiftPageList[] m_giftPageList;

    /// <summary>
    /// Number of rows CreateList built, which equals m_filterpresentData.Count. BulkReceives sends
    /// that many IDs, and the responses compare against it.
    /// </summary>
    private int m_currentListItem = 0;

	private int m_selectIndex = 0;
    private int m_currentPage = 0;

    private ArrowButton m_pageArrowButton;
    /// <summary>
    /// Set once any claim succeeds, so that LoadSaveData reloads save data from the server before
    /// leaving.
    /// </summary>
    private bool m_saveDataUpdate = false;
    /// <summary>
    /// Page count computed by CreateList; it is at least 1 after the first build.
    /// </summary>
    private int m_pageMAXNum = 0;
    /// <summary>
    /// While true, Update refreshes the arrow buttons each frame. CreateList sets it and PageBack
    /// clears it.
    /// </summary>
    private bool m_pageArrowUpdate = false;
    /// <summary>
    /// Decides how a list response proceeds. When true, it builds rows at once; when false, it
    /// first calls ScreenHide with FilterResetList. SortDecision and the list response clear it,
    /// and ReFreshList sets it again.
    /// </summary>
    private bool m_FirstStartUp = true;
    /// <summary>
    /// Total presents for the filter across all pages, taken from the server's all_num. It drives
    /// the page count and the total label.
    /// </summary>
    private int m_allNum = 20;

    private static GiftBox m_instance;
    public bool SaveDataUpdate { get { return m_saveDataUpdate; } } 

    /// <summary>
    /// Returns the cached instance. It searches the scene with FindObjectOfType only while none is
    /// cached or the cached one has been destroyed.
    /// </summary>
    public static GiftBox Ref
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType<GiftBox>();
			}
			return m_instance;
		}
	}

    void Start()
    {
		// Creates the page arrow control under m_arrowRoot and gives it both arrow objects, their
		// current positions, a 73x62 size each, and PageArrowPrevious then PageArrowNext as
		// callbacks. So index 0 is the left arrow and index 1 the right.
		GameObject slideObj = Instantiate(m_arrowButtonPrefab) as GameObject;
		slideObj.transform.parent = m_arrowRoot.transform;
		slideObj.transform.localPosition = Vector3.zero;
		slideObj.transform.localScale = Vector3.one;
		m_pageArrowButton = slideObj.GetComponent<ArrowButton>();

		Vector3[] tPos = new Vector3[]{m_pageArrow[0].transform.localPosition,m_pageArrow[1].transform.localPosition};
		Vector2[] tSiz = new Vector2[]{new Vector2(73.0f,62.0f),new Vector2(73.0f,62.0f)};
		ArrowButton.CallBack[] cb = new ArrowButton.CallBack[]{PageArrowPrevious,PageArrowNext};
		
		m_pageArrowButton.ButtonSetting(m_pageArrow,tPos,tSiz,cb,null);

        // When a page scroll view is assigned, it is destroyed along with the Rigidbody and
        // UIPanel above the center-on-child and the UICenterOnChild itself. The page buttons are
        // then placed by CreateList's fixed x offsets.
        if (m_pageScrollView != null)
        {
            Destroy(m_pageScrollView);
            Destroy(m_pageCenterOnChild.GetComponentInParent<Rigidbody>());
            Destroy(m_pageCenterOnChild.GetComponentInParent<UIPanel>());
            Destroy(m_pageCenterOnChild);
        }

        // Set before SortDecision so that the first request is sent without calling ScreenHide.
        m_saveDataUpdate = false;
        m_FirstStartUp = true;
		GameObject newObj = Instantiate (m_titleBoardPrefab) as GameObject;
		newObj.transform.parent = m_topRoot;
		newObj.transform.localPosition = m_titleBoardPos;
		newObj.transform.localScale = Vector3.one;
		m_titleBoardScript = newObj.GetComponent<TitleBoard> ();
		m_titleBoardScript.SetButtonType (TitleBoard.ButtonType.NoItem, string.Empty);
		m_titleBoardScript.SetTitle ("プレゼントBOX", OnBackButton);

        // Starts the first fetch using the filter label saved in app data.
        SortDecision(StorageData.saveData.m_appData.m_giftBoxSortStr);
    }

    /// <summary>
    /// Sets the arrow states. On the first of several pages only the right arrow shows; on the last
    /// page only the left; in between both; with one page neither. Hidden arrows are also suspended
    /// in the arrow control.
    /// </summary>
    void Update()
    {
        if (m_pageArrow != null && m_pageArrowUpdate)
        {
            if (m_pageMAXNum > 1)
            {
                if (m_currentPage == 0)
                {
                    SetArrowActive(false, true);
                }
                else if (m_currentPage == m_pageMAXNum - 1)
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

            if (m_pageArrowButton != null)
            {
                m_pageArrowButton.ButtonSuspend(0, !m_pageArrow[0].activeSelf);
                m_pageArrowButton.ButtonSuspend(1, !m_pageArrow[1].activeSelf);
            }
        }
    }

    private void SetArrowActive(bool left, bool right)
    {
        // Calls SetActive only when the current state differs from the wanted one.
        if (m_pageArrow[0].activeSelf == !left)
        {
            m_pageArrow[0].SetActive(left);
        }
        if (m_pageArrow[1].activeSelf == !right)
        {
            m_pageArrow[1].SetActive(right);
        }
    }

    /// <summary>
    /// Requests the whole present list without paging; once it arrives, the response reapplies the
    /// saved filter through SortDecision. Errors are dropped.
    /// </summary>
    private void GetGiftBoxList()
    {
        get_present_list_Q req = new get_present_list_Q();

        GssSiteServer.Connect<get_present_list_R>(req, this.GetGiftBoxListResponse);
    }

    private void GetGiftBoxListResponse(GssProtocolBase cR)
    {
        GameConnectError error = cR._error;
        if (error != 0)
        {
            return;
        }

        get_present_list_R res = (get_present_list_R)cR;
        m_presentDataList = res.present_data;

        SortDecision(StorageData.saveData.m_appData.m_giftBoxSortStr);
    }

    /// <summary>
    /// Requests one page. The offset is the current page times the page size, the limit is the page
    /// size (both cast to short), and target_type comes from the saved filter label. For example,
    /// page 1 with 20 per page asks for offset 20, limit 20.
    /// </summary>
    private void GetGiftBoxList_limited()
    {
        get_present_list_limited_Q req = new get_present_list_limited_Q();
        req.offset = (short)(m_currentPage * m_listItemMAX);
        req.limit = (short)m_listItemMAX;
        req.target_type = TargetType();

        GssSiteServer.Connect<get_present_list_limited_R>(req, this.GetGiftBoxList_limitedResponse);
    }

    private void GetGiftBoxList_limitedResponse(GssProtocolBase cR)
    {
        GameConnectError error = cR._error;
        // On error the response is ignored, leaving the previous rows and page state as they were.
        if (error != 0)
        {
            return;
        }

        get_present_list_limited_R res = (get_present_list_limited_R)cR;
        m_presentDataList = res.present_data;
        m_allNum = res.all_num;

        // Rows are built from this copy of the page's entries.
        m_filterpresentData = new List<s_present_data>(m_presentDataList);

        if (m_FirstStartUp)
        {
            m_FirstStartUp = false;
            FilterResetList();
        }
        else
        {
            ScreenSwitchingDirecting.Ref.ScreenHide(FilterResetList);
        }
    }

    /// <summary>
    /// Rebuilds the screen from m_filterpresentData and m_allNum. Old rows are destroyed, and one
    /// row per entry is laid out 186 units apart from y 160 (row 0 at 160, row 1 at -26). Each row
    /// is told its index and given SelectListItem and OnThumbnailSelect as callbacks.
    /// </summary>
    private void CreateList()
    {
        m_scrollView.ResetPosition();

        if (m_giftlistObj != null)
        {
            for (int i = 0; i < m_giftlistObj.Length; i++)
            {
                Destroy(m_giftlistObj[i]);
            }
        }

        m_giftlistObj = new GameObject[m_filterpresentData.Count];
        m_currentListItem = 0;

        for (int i = 0; i < m_giftlistObj.Length; i++)
        {
            m_giftlistObj[i] = Instantiate(m_giftListItemPrefab) as GameObject;
            m_giftlistObj[i].transform.parent = m_listgrid.transform;
            m_giftlistObj[i].transform.localScale = Vector3.one;
            m_giftlistObj[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            m_giftlistObj[i].transform.localPosition = new Vector3(0, (i * -186) + 160, 0);

            GiftBoxListItem tScript = m_giftlistObj[i].GetComponent<GiftBoxListItem>();
            tScript.m_uniqID = i;
            tScript.itemSelectCB = SelectListItem;
			tScript.thumbnailSelectCB = OnThumbnailSelect;
            tScript.SetData(m_filterpresentData[i]);

            m_currentListItem++;
        }

        // The page count rounds up and is never below one. For example, 45 presents at 20 per page
        // gives ceil(2.25) = 3, and 0 presents gives 0, which is bumped to 1.
        int pageNum = Mathf.CeilToInt((float)m_allNum / (float)m_listItemMAX);
        if (pageNum == 0)
        {
            pageNum++;
        }
        m_pageMAXNum = pageNum;

        if (m_giftPageList != null)
        {
            for (int i = 0; i < m_giftPageList.Length; i++)
            {
                Destroy(m_giftPageList[i].gameObject);
            }
        }

        // The five page buttons stand for pages current-2 through current+2, placed at x -180,
        // -90, 0, 90 and 180; slots outside 0..pageNum-1 are hidden. On page 0 of 3, slots 0 and 1
        // hide, slot 2 shows 1 in white and disabled as the current page, and slots 3 and 4 show 2
        // and 3 in grey and enabled.
        m_giftPageList = new GiftPageList[5];

        for (int i = 0; i < m_giftPageList.Length; i++)
        {
            int setPage = -2 + i;

            GameObject listObj = Instantiate(m_pageListPrefab) as GameObject;
            listObj.transform.parent = m_pagegrid.transform;
            listObj.transform.localScale = Vector3.one;
            listObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            listObj.transform.localPosition = new Vector3((i * 90) - 180, 0, 0);

            m_giftPageList[i] = listObj.GetComponent<GiftPageList>();

            if ((0 <= m_currentPage + setPage) && (m_currentPage + setPage < pageNum))
            {
                m_giftPageList[i].m_uniqID = m_currentPage + setPage;
                m_giftPageList[i].itemSelectCB = OnSelectPageCB;
                // Labels are one-based, while m_uniqID keeps the zero-based page that is passed
                // back to OnSelectPageCB.
                m_giftPageList[i].SetPageNum(m_currentPage + setPage + 1);

                if (setPage == 0)
                {
                    m_giftPageList[i].ButtonColorChange(new Color(1.0f, 1.0f, 1.0f, 1.0f));
                    m_giftPageList[i].ButtonEnable(false);
                }
                else
                {
                    m_giftPageList[i].ButtonColorChange(new Color(0.5f, 0.5f, 0.5f, 1.0f));
                    m_giftPageList[i].ButtonEnable(true);
                }
            }
            else
            {
                m_giftPageList[i].gameObject.SetActive(false);
            }
        }

        // Bulk receive is enabled only when the page has at least one row.
        if (m_filterpresentData.Count > 0)
        {
            m_bulkReceiveBtn.isEnabled = true;
        }
        else
        {
            m_bulkReceiveBtn.isEnabled = false;
        }

        if (m_currentPage >= pageNum && m_currentPage > 0)
        {
            m_currentPage = m_giftPageList.Length - 1;
        }

        // Shows the total count and the one-based page position, for example 1/3.
        m_giftValue.text = m_allNum.ToString();
        m_pageValue.text = (m_currentPage+1) + "/" + m_pageMAXNum;

        // Lets Update refresh the arrows, then reveals the screen now that the rows exist.
        m_pageArrowUpdate = true;

        ScreenSwitchingDirecting.Ref.ScreenDisplay();
    }

	/// <summary>
	/// uniq is a row index. Thumbnails of common_type 10 open the unit info view and 11 the pilot
	/// info view, each behind ScreenHide. The view is parented to m_centerRoot keeping local values
	/// and given the entry's common_mst_id and ReturnGiftBox. Its title is pushed on the title
	/// board and m_hideObjects are switched off. Other types do nothing here.
	/// </summary>
	private void OnThumbnailSelect(int uniq)
	{
		switch ((int)m_filterpresentData[uniq].common_type)
		{
		case 10:{
			ScreenSwitchingDirecting.Ref.ScreenHide(delegate()
			{
				m_infoObject = Instantiate (m_unitInfoPrefab) as GameObject;
				if(m_infoObject != null)
				{
					m_infoObject.transform.SetParent(m_centerRoot,false);
					m_infoObject.transform.localPosition = new Vector3(0,-20.0f,0);
					UnitInfo unitInfo = m_infoObject.GetComponent<UnitInfo>();
					unitInfo.Setup(m_filterpresentData[uniq].common_mst_id, ReturnGiftBox);

					m_titleBoardScript.Push(UnitInfo.TitleName,ReturnGiftBox);

					foreach(var temp in m_hideObjects)
					{
						temp.gameObject.SetActive(false);
					}
				}
				ScreenSwitchingDirecting.Ref.ScreenDisplay();
			});
			break;}
		case 11:{
			ScreenSwitchingDirecting.Ref.ScreenHide(delegate()
			{
				m_infoObject = Instantiate (m_pilotInfoPrefab) as GameObject;
				if(m_infoObject != null)
				{
					m_infoObject.transform.SetParent(m_centerRoot,false);
					m_infoObject.transform.localPosition = new Vector3(0,-20.0f,0);
					PilotInfo pilotInfo = m_infoObject.GetComponent<PilotInfo>();
					pilotInfo.Setup(m_filterpresentData[uniq].common_mst_id, ReturnGiftBox);


					m_titleBoardScript.Push(PilotInfo.TitleName,ReturnGiftBox);

					foreach(var temp in m_hideObjects)
					{
						temp.gameObject.SetActive(false);
					}
				}
				ScreenSwitchingDirecting.Ref.ScreenDisplay();
			});
			break;}
		}
	}

	/// <summary>
	/// Undoes OnThumbnailSelect behind ScreenHide: it pops the title, shows m_hideObjects again and
	/// destroys the info view.
	/// </summary>
	private void ReturnGiftBox()
	{
		ScreenSwitchingDirecting.Ref.ScreenHide(delegate()
		{
			m_titleBoardScript.Pop();

			foreach(var temp in m_hideObjects)
			{
				temp.gameObject.SetActive(true);
			}

			Destroy(m_infoObject);
            m_infoObject = null;
			ScreenSwitchingDirecting.Ref.ScreenDisplay();
		});
	}

    /// <summary>
    /// uniq is the index CreateList gave the row, so it indexes m_filterpresentData.
    /// </summary>
    private void SelectListItem(int uniq)
    {
        m_selectIndex = uniq;
        ReceiveGiftBox();
    }

    private void ReceiveGiftBox()
    {
        // All buttons stay suspended until the response arrives; every response path, error
        // included, lifts the suspension again.
        ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);

        // Claims a single present by its present_box_id.
        update_present_Q req = new update_present_Q();
        req.num = 1;
        req.catch_array = new string[req.num];
        
        req.catch_array[0] = m_filterpresentData[m_selectIndex].present_box_id;
        
        GssSiteServer.ConnectWithTicket<update_present_R>(req, this.ReceiveGiftBoxResponse);
    }

    private void ReceiveGiftBoxResponse(GssProtocolBase cR)
    {
        GameConnectError error = cR._error;
        if (error != 0)
        {
            ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
            return;
        }

        update_present_R res = (update_present_R)cR;

        // received_num 0 means nothing was granted. The dialog about the holding limit only
        // closes, and the list is not refetched.
        if (res.received_num == 0)
        {
            // 受け取り不可

            CommonMessageDialogScript.DialogSetting message = new CommonMessageDialogScript.DialogSetting();
            message.SetMessage("所持上限を超えてしまうため\n受け取れませんでした");

            string[] btnText = { "OK" };
            CommonMessageDialogScript.DialogSetting.ButtonColor[] bc =
                                                            { CommonMessageDialogScript.DialogSetting.ButtonColor.Red};
            EventDelegate.Callback[] eventCb = { delegate() { }, };

            message.SetButton(1, btnText, bc, eventCb);

            CommonMessageDialogScript.Ref.OpenDialog(message);
        }
        else
        {
            // When this was the page's only row, PageBack may step back a page before the refetch.
            if (m_currentListItem == 1)
            {
                PageBack();
            }

            // Registers missions released by the claim and marks save data for reload on exit;
            // pressing OK runs ReFreshList.
            StorageData.SetNewMissionInfo(res.release_mission_num, ref res.release_mission_ids);
            m_saveDataUpdate = true;

            CommonMessageDialogScript.DialogSetting message = new CommonMessageDialogScript.DialogSetting();
            message.SetMessage("受け取りました");

            string[] btnText = { "OK" };
            CommonMessageDialogScript.DialogSetting.ButtonColor[] bc =
                                                            { CommonMessageDialogScript.DialogSetting.ButtonColor.Red};
            EventDelegate.Callback[] eventCb = { delegate() { ReFreshList(); }, };

            message.SetButton(1, btnText, bc, eventCb);

            CommonMessageDialogScript.Ref.OpenDialog(message);
        }

        ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
    }

    /// <summary>
    /// Shows the new-mission dialog through StorageData, passing a callback that sets
    /// m_FirstStartUp and refetches the current page behind ScreenHide. Because the flag is set,
    /// the response builds the rows without calling ScreenHide again.
    /// </summary>
    private void ReFreshList()
    {
        EventDelegate.Callback recallCB = delegate()
        {
            m_FirstStartUp = true;
            ScreenSwitchingDirecting.Ref.ScreenHide(GetGiftBoxList_limited);
        };

        StorageData.OpenNewMissionDialog(null, recallCB);
    }

    /// <summary>
    /// Queues MyPage on SceneManager and, behind ScreenHide, runs LoadSaveData, which ends by
    /// destroying this scene.
    /// </summary>
    public void OnBackButton()
    {
        SceneManager.Push(SceneNo.MyPage);
        ScreenSwitchingDirecting.Ref.ScreenHide(LoadSaveData);
    }

    private void NextScene()
    {
        SceneManager.CurrentSceneDestroy();
    }

    /// <summary>
    /// uniqID is a zero-based page; that page is fetched behind ScreenHide.
    /// </summary>
    private void OnSelectPageCB(int uniqID)
    {
        m_currentPage = uniqID;
        ScreenSwitchingDirecting.Ref.ScreenHide(GetGiftBoxList_limited);
    }

    /// <summary>
    /// Claims every row on the page at once by sending the present_box_id of the first
    /// m_currentListItem entries. That is all of them, since CreateList counts one per entry. It
    /// does nothing on an empty page.
    /// </summary>
    public void BulkReceives()
    {
        if (m_filterpresentData.Count > 0)
        {
            ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);

            update_present_Q req = new update_present_Q();
            // The row count is cast to short for the request.
            req.num = (short)m_currentListItem;
            req.catch_array = new string[req.num];
            for (int i = 0; i < req.num; i++)
            {
                req.catch_array[i] = m_filterpresentData[i].present_box_id;
            }

            GssSiteServer.ConnectWithTicket<update_present_R>(req, this.BulkReceivesResponse);
        }
    }

    private void BulkReceivesResponse(GssProtocolBase cR)
    {
        GameConnectError error = cR._error;
        if (error != 0)
        {
            ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
            return;
        }

        // There are three outcomes. If none are granted, a dialog only, with no refetch. If all
        // are granted: PageBack, missions, the reload flag, and a refetch on OK. If some are
        // granted: missions, the reload flag and a refetch on OK, keeping the page.
        update_present_R res = (update_present_R)cR;
        if (res.received_num == 0)
        {
            // 受け取り不可

            CommonMessageDialogScript.DialogSetting message = new CommonMessageDialogScript.DialogSetting();
            message.SetMessage("所持上限を超えてしまうため\n受け取れませんでした");

            string[] btnText = { "OK" };
            CommonMessageDialogScript.DialogSetting.ButtonColor[] bc =
                                                            { CommonMessageDialogScript.DialogSetting.ButtonColor.Red};
            EventDelegate.Callback[] eventCb = { delegate() { }, };

            message.SetButton(1, btnText, bc, eventCb);

            CommonMessageDialogScript.Ref.OpenDialog(message);
        }
        else if (m_currentListItem == res.received_num)
        {
            // 全部受け取り

            PageBack();

            StorageData.SetNewMissionInfo(res.release_mission_num, ref res.release_mission_ids);
            m_saveDataUpdate = true;

            CommonMessageDialogScript.DialogSetting message = new CommonMessageDialogScript.DialogSetting();
            // The count message goes through LanguageManager with received_num filled in.
            message.SetMessage(string.Format(LanguageManager.getText("{0}個受け取りました"), res.received_num));

            string[] btnText = { "OK" };
            CommonMessageDialogScript.DialogSetting.ButtonColor[] bc =
                                                            { CommonMessageDialogScript.DialogSetting.ButtonColor.Red};
            EventDelegate.Callback[] eventCb = { delegate() { ReFreshList(); }, };

            message.SetButton(1, btnText, bc, eventCb);

            CommonMessageDialogScript.Ref.OpenDialog(message);
        }
        else
        {
            // 一部受け取り不可

            StorageData.SetNewMissionInfo(res.release_mission_num, ref res.release_mission_ids);
            m_saveDataUpdate = true;

            CommonMessageDialogScript.DialogSetting message = new CommonMessageDialogScript.DialogSetting();
            message.SetMessage("所持数が上限を超えない物を受け取りました");

            string[] btnText = { "OK" };
            CommonMessageDialogScript.DialogSetting.ButtonColor[] bc =
                                                            { CommonMessageDialogScript.DialogSetting.ButtonColor.Red};
            EventDelegate.Callback[] eventCb = { delegate() { ReFreshList(); }, };

            message.SetButton(1, btnText, bc, eventCb);

            CommonMessageDialogScript.Ref.OpenDialog(message);
        }

        ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
    }

    /// <summary>
    /// Opens the sort window once, under this screen's parent, centred on the saved filter.
    /// SortDecision is its selection callback and destroys it.
    /// </summary>
    public void OnFilterButton()
    {
        if(m_sortWindowObj == null)
        {
            m_sortWindowObj = Instantiate(m_sortWindowPrefab) as GameObject;
            m_sortWindowObj.transform.parent = transform.parent;
            m_sortWindowObj.transform.localScale = Vector3.one;
            m_sortWindowObj.transform.localPosition = Vector3.zero;

            SortWindow tScript = m_sortWindowObj.GetComponent<SortWindow>();
            tScript.itemSelectCB = SortDecision;
            tScript.CenterItem(StorageData.saveData.m_appData.m_giftBoxSortStr, SortWindow.SortType.GiftBoxFilter);
        }
    }

    /// <summary>
    /// Applies a filter label. It shows the label, closes the sort window, returns to page 0,
    /// clears the rows' data and saves the label in app data before fetching, because TargetType
    /// reads the saved label when the request is built.
    /// </summary>
    private void SortDecision(string sortName)
    {
        m_sortlabel.text = sortName;
        if (m_sortWindowObj != null)
        {
            Destroy(m_sortWindowObj);
        }

        m_currentPage = 0;
        m_filterpresentData = new List<s_present_data>();
        StorageData.saveData.m_appData.m_giftBoxSortStr = sortName;
        StorageData.SaveApp();

        if (m_FirstStartUp)
        {
            m_FirstStartUp = false;
            GetGiftBoxList_limited();
        }
        else
        {
            ScreenSwitchingDirecting.Ref.ScreenHide(GetGiftBoxList_limited);
        }
    }

    /// <summary>
    /// Maps the saved filter label to target_type codes 0 to 7; ALL and any unknown label give 0.
    /// </summary>
    private byte TargetType()
    {
        switch (StorageData.saveData.m_appData.m_giftBoxSortStr)
        {
            case "ALL":
                return 0;
            case "ユニット":
                return 1;
            case "キャラ":
                return 2;
            case "開発パーツ":
                return 3;
            case "設計図":
                return 4;
            case "アイテム":
                return 5;
            case "その他":
                return 6;
            case "強化パーツ":
                return 7;
        }

        return 0;
    }

    private void FilterResetList()
    {
        CreateList();
    }

    /// <summary>
    /// Reloads save data from the server only when a claim succeeded; otherwise the scene is
    /// destroyed at once.
    /// </summary>
    public void LoadSaveData()
    {
        if (m_saveDataUpdate)
        {
            load_save_data_Q req = new load_save_data_Q();

            GssSiteServer.Connect<load_save_data_R>(req, this.LoadSaveDataResponse);
        }
        else
        {
            SceneManager.CurrentSceneDestroy();
        }
    }

    /// <summary>
    /// On error it returns without destroying the scene. A result of 1 applies the first save data
    /// entry before the scene is destroyed.
    /// </summary>
    private void LoadSaveDataResponse(GssProtocolBase cR)
    {
        GameConnectError error = cR._error;
        if (error != 0)
        {
            return;
        }

        load_save_data_R res = (load_save_data_R)cR;

        if (res.result == 1)
        {
            StorageData.SetDownloadUserData(res.save_data[0]);
        }

        SceneManager.CurrentSceneDestroy();
    }

    /// <summary>
    /// Right arrow: jumps straight to the last page when there are several pages and the last one
    /// is not already shown.
    /// </summary>
    private void PageArrowNext()
    {
        if(m_pageMAXNum > 1 && m_currentPage != m_pageMAXNum-1)
        {
            m_currentPage = m_pageMAXNum-1;
            OnSelectPageCB(m_currentPage);
        }
    }

    /// <summary>
    /// Left arrow: jumps to page 0 under the same conditions.
    /// </summary>
    private void PageArrowPrevious()
    {
        if(m_pageMAXNum > 1 && m_currentPage != 0)
        {
            m_currentPage = 0;
            OnSelectPageCB(m_currentPage);
        }
    }

    /// <summary>
    /// Called when a claim empties the page. It stops arrow refreshes until CreateList runs again.
    /// If the page was the last and not the first, it moves one page back: page index 2 of 3
    /// becomes 1, while page 0 stays 0.
    /// </summary>
    private void PageBack()
    {
        m_pageArrowUpdate = false;
        if (m_currentPage == m_pageMAXNum-1)
        {
            if(m_currentPage > 0)
            {
                m_currentPage--;
            }
        }
    }
}
