/*
 * Shows one of three user lists, chosen by the top tab buttons: friends, received requests or sent
 * requests. Choosing a tab slides the list out and requests the matching list from the server.
 * Each response stores the users and rebuilds the rows in CreateList, after which Update waits a
 * short delay, resets the scroll view and slides the list back in. Only the received list is split
 * into pages, with page buttons and two arrows that call back into CreateList. The static start
 * tab survives scene destruction once when setStartTypeResetSkip was called, so a return to this
 * scene reopens the previous tab.
 */
using UnityEngine;

public class FriendList : MonoBehaviour
{
	public GameObject m_titleBoardPrefab;
	/// <summary>
	/// Overwritten in CreateList with the number of rows on the current page.
	/// </summary>
	public int m_areaNum = 10;
	public GameObject m_listItem;
	/// <summary>
	/// Seconds Update waits after CreateList before showing the rebuilt list, counted in
	/// m_currentWTimeScreenDis.
	/// </summary>
	public float m_waitTimeScreenDisplay = 0.1f;
	private float m_currentWTimeScreenDis = 0.0f;
	public GameObject m_searchButton;
	/// <summary>
	/// Rows of the current list; all of them are destroyed and rebuilt on each CreateList.
	/// </summary>
	private GameObject[] m_listItemObj = null;
	public Transform m_topRoot;
	public FriendTopButtons m_friendTopButtons;
	private TitleBoard m_titleBoardScript;
	public GameObject m_listGrid;
	/// <summary>
	/// StartListType maps these to the tab numbers 1 to 3 that SelectListCB receives.
	/// </summary>
	public enum Type
	{
		FriendList = 0,
		Receive = 1,
		Send = 2,
		
	}
	
	/// <summary>
	/// Set by SelectListCB; it decides the branches in CreateList, TitleBoardSetting and
	/// ShowUserInfo.
	/// </summary>
	private Type m_currentType;

	public UISprite m_listBG;
	
	public UIPanel m_listPanel;
	public UIScrollView m_scrollView;
	public UISprite[] m_scrollBarSprite;

	public GameObject m_recruitButton;

	public GameObject m_listRoot;
	public TweenPosition m_listTw;
	/// <summary>
	/// Also used as the position of the user info view in ShowUserInfo.
	/// </summary>
	public Vector3 m_titleBoardPos =  new Vector3(0.0f, -162.0f, 0.0f);
	public GameObject m_infoRoot;
	public GameObject m_userInfoPrefab;
	public GameObject m_unitInfoPrefab;
	private GameObject m_unitInfoObject = null;

	private UserInfoData m_userInfoDataScript;
	private GssSiteSystem.GameConnectProt.get_user_public_detail_R m_user_detail;
	/// <summary>
	/// The list from the last response; row uniqIDs are absolute indices into it.
	/// </summary>
	private GssSiteSystem.GameConnectProt.s_user_public[] m_s_user_public;
	/// <summary>
	/// Request times for the received and sent lists, at the same index as m_s_user_public.
	/// </summary>
	private string[] m_timeArray;
	public static SceneNo m_friendListBackScene;
	public GameObject m_pagegrid;
	public GameObject m_pageListPrefab;
	private GiftPageList[] m_giftPageList;
	/// <summary>
	/// Rows per page of the received list. For example, 43 entries give ceil(43/20) = 3 pages, and
	/// the last page shows 43 - 2*20 = 3 rows.
	/// </summary>
	private int m_listMax = 20;
	public GameObject m_arrowButtonPrefab;
	public GameObject m_arrowRoot;
	public GameObject[] m_pageArrow;
	public ArrowAnime m_arrowAnime;
	private ArrowButton m_pageArrowButton;
	/// <summary>
	/// True once CreateList has run; cleared during a page switch so Update leaves the arrows alone
	/// until the new page is built.
	/// </summary>
	private bool m_pageArrowUpdate = false;
	/// <summary>
	/// Raised at the end of CreateList and consumed by Update after the delay.
	/// </summary>
	private bool m_isScreenDisplay = false;
	/// <summary>
	/// True until the first list is shown. While it is true, tab selection skips the slide-out and
	/// button suspension, and the first display uses the screen fade instead of the list slide.
	/// </summary>
	private bool m_firstHideInvalid = true;

#region 固定起動処理

	private static FriendList m_instance = null;
	/// <summary>
	/// Finds the instance in the scene on first use and caches it; it stays null if none exists.
	/// </summary>
	public static FriendList Ref
	{
		get 
		{
			if(m_instance==null)
			{
				m_instance=FindObjectOfType<FriendList>();
			}
			return m_instance;
		}
	}
	
	// ListType設定
	private static int m_startType = 1;
	/// <summary>
	/// Stores the tab number (1 to 3) that Start and FriendNumUpdate select; it defaults to 1, the
	/// friend list.
	/// </summary>
	public static void StartListType( Type type ) {
	
		switch(type)
		{
		case Type.FriendList:
			m_startType = 1;
			break;
		case Type.Receive:
			m_startType = 2;
			break;
		case Type.Send:
			m_startType = 3;
			break;			
		}
	}
	
	/// <summary>
	/// When set, OnDestroy keeps m_startType one time and then clears the flag.
	/// </summary>
	private static bool	m_resetSkip = false;
#endregion

	/// <summary>
	/// Builds the arrow button with previous and next callbacks at the placed arrow positions and
	/// depths. It then creates the title board with no buttons until a list loads, hooks the tab
	/// callback, selects the start tab and shows the badge count.
	/// </summary>
	void Start()
	{
		GameObject arrowButton = Instantiate(m_arrowButtonPrefab) as GameObject;
		arrowButton.transform.parent = m_arrowRoot.transform;
		arrowButton.transform.localPosition = Vector3.zero;
		arrowButton.transform.localScale    = Vector3.one;
		m_pageArrowButton = arrowButton.GetComponent<ArrowButton>();
		
		Vector3[]                  arroewPos = new Vector3[2];
		Vector2[]                  size      = new Vector2[2];
		ArrowButton.CallBack[] buttonCB = new ArrowButton.CallBack[2];
		
		arroewPos[0]   = m_pageArrow[0].transform.localPosition;
		arroewPos[1]   = m_pageArrow[1].transform.localPosition;
		size[0]        = new Vector2( 73.0f, 62.0f );
		size[1]        = new Vector2( 73.0f, 62.0f );
		buttonCB[0]    = PageArrowPrevious;
		buttonCB[1]    = PageArrowNext;
		
		
		m_pageArrowButton.ButtonSetting( m_pageArrow, arroewPos, size, buttonCB, null);
		int depth1 = m_pageArrow[0].GetComponent<UISprite>().depth;
		int depth2 = m_pageArrow[1].GetComponent<UISprite>().depth;
		m_pageArrowButton.DepthSet( depth1, depth2);

		// Arrow animation counting stays off until a received list is built.
		m_arrowAnime.m_arrowAnimeCountStart = false;

		m_firstHideInvalid = true;

		GameObject titleBoardObj=(GameObject)Instantiate(m_titleBoardPrefab);
		titleBoardObj.transform.parent = m_topRoot;
		titleBoardObj.transform.localPosition = m_titleBoardPos;
		titleBoardObj.transform.localScale = Vector3.one;
		m_titleBoardScript = titleBoardObj.GetComponent<TitleBoard>();
		m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.None, string.Empty);
		m_titleBoardScript.SetTitle("フレンドリスト", null);

		m_friendTopButtons.SelectCB = SelectListCB;
		// Selects the stored start tab, which is 1 unless a previous visit set it.
		m_friendTopButtons.SelectButtonChange(m_startType);
		
		BadeUpdate();

	}

	/// <summary>
	/// Does two things: the delayed display after CreateList, and arrow visibility for the received
	/// list's pages.
	/// </summary>
	void Update()
	{
		if( m_isScreenDisplay )
		{
			// Adds deltaTime each frame until the total passes the wait (0.1 by default), then
			// acts once and resets the counter.
			if( m_currentWTimeScreenDis > m_waitTimeScreenDisplay)
			{
				m_currentWTimeScreenDis=0.0f;
				m_isScreenDisplay = false;

				// Returns the scroll view to its start for the newly built rows.
				m_scrollView.ResetPosition();

				// After the first display, the list slides in and SuspendRelease re-enables the
				// buttons when the tween finishes. The first time, the screen fade is used instead
				// and the flag is cleared.
				if(m_firstHideInvalid==false)
				{
					ListMoveAnime(true, SuspendRelease);
				}
				else
				{
					ScreenSwitchingDirecting.Ref.ScreenDisplay();
					if(m_firstHideInvalid)
					{
						m_firstHideInvalid=false;
					}
				}
			}
			else
			{
				m_currentWTimeScreenDis += Time.deltaTime;
			}
		}

		// ページ送り矢印表示
		if (m_pageArrow != null && m_pageArrowUpdate) {
			// With 3 pages, page 0 shows only the right arrow, page 2 only the left, and page 1
			// both. A single page shows neither.
			if (m_pageMAXNum > 1) {
				if (m_currentPage == 0) {
					SetArrowActive (false, true);
				} else if (m_currentPage == m_pageMAXNum - 1) {
					SetArrowActive (true, false);
				} else {
					SetArrowActive (true, true);
				}
			} else {
				SetArrowActive (false, false);
			}

			if (m_pageArrowButton != null) {
				// A hidden arrow also has its button suspended, so it cannot be pressed.
				m_pageArrowButton.ButtonSuspend (0, !m_pageArrow [0].activeSelf);
				m_pageArrowButton.ButtonSuspend (1, !m_pageArrow [1].activeSelf);
			}
		}
	}
	
	// ページ送り表示
	private void SetArrowActive( bool left, bool right ) {
		// Calls SetActive only when the state actually changes.
		if( m_pageArrow[0].activeSelf != left ) {
			m_pageArrow[0].SetActive( left );
		}
		if( m_pageArrow[1].activeSelf != right ) {
			m_pageArrow[1].SetActive( right );
		}
	}
	
	/// <summary>
	/// Keeps the start tab only when a skip was requested just before; otherwise the next visit
	/// opens the friend list.
	/// </summary>
	void OnDestroy()
	{
		if(m_resetSkip)
		{
			m_resetSkip=false;
		}
		else
		{
			m_startType=1;
		}
	}
	
	/// <summary>
	/// num is a tab number from 1 to 3. After the first display, all buttons stay suspended until
	/// the new list slides in.
	/// </summary>
	private void SelectListCB( int num )
	{
		
		if(m_firstHideInvalid==false)
		{
			ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
		}
		
		switch(num)
		{
		case 1:
			m_currentType = Type.FriendList;

			if(m_firstHideInvalid==false)
			{			
				// Slides the list out first; the fetch starts when the tween finishes.
				ListMoveAnime(false,GetFriendList);
			}
			else
			{
				GetFriendList();
			}
			
			break;
		case 2:
			m_currentType = Type.Receive;
			// The received list always reopens on its first page.
			m_currentPage = 0;
			
			if(m_firstHideInvalid==false)
			{			
				ListMoveAnime(false,GetFriendReceiveList);
			}
			else
			{
				GetFriendReceiveList();
			}
			
			break;
		case 3:
			m_currentType = Type.Send;
			
			if(m_firstHideInvalid==false)
			{			
				ListMoveAnime(false,GetFriendSendList);
			}
			else
			{
				GetFriendSendList();
			}
			
			break;
		}

	}
	/// <summary>
	/// When flag is true, the list slides from m_hidePos to m_displayPos; when false, it slides
	/// back. The title board moves with it, and the duration matches the screen switch.
	/// </summary>
	private void ListMoveAnime(bool flag, EventDelegate.Callback cb)
	{
		TitleBoard.Ref.TitleMove(flag);
		

		// Drops the previous callback so that only cb runs when this tween finishes.
		m_listTw.onFinished.Clear();
		m_listTw.duration=ScreenSwitchingDirecting.Ref.m_duration;

		if(flag)
		{
			m_listTw.from = m_hidePos;
			m_listTw.to = m_displayPos;
		}
		else
		{
			m_listTw.from = m_displayPos;
			m_listTw.to = m_hidePos;
		}

		if(cb!=null)
		{
			EventDelegate.Set(m_listTw.onFinished, cb);
		}
		
		m_listTw.enabled = true;		
		// Restarts the tween from its from position after enabling it.
		m_listTw.ResetToBeginning();

	}
	private void SuspendRelease()
	{
		ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
	}
	private Vector3 m_displayPos = new Vector3(0.0f, 0.0f, 0.0f );
	/// <summary>
	/// Off screen, 1000 units to the right.
	/// </summary>
	private Vector3 m_hidePos    = new Vector3(1000.0f, 0.0f, 0.0f );
	
	/// <summary>
	/// Needs m_s_user_public to be set by a response first. It destroys the old rows and page
	/// buttons, sizes and builds the rows for the current page, updates the title board, and flags
	/// Update to show the list.
	/// </summary>
	public void CreateList()
	{
		m_pageArrowUpdate = true;
		
		if(m_listItemObj!=null)
		{
			for(int i=0;i<m_listItemObj.Length;i++)
				Destroy(m_listItemObj[i]);
		}

		if (m_giftPageList != null)
		{
			for (int i = 0; i < m_giftPageList.Length; i++)
			{
				Destroy(m_giftPageList[i].gameObject);
			}
			m_giftPageList = null;
		}

		// Stays 0 for the friend and sent lists, which keeps the page arrows hidden.
		m_pageMAXNum = 0;

		// By default, every entry goes on one page.
		m_areaNum = m_s_user_public.Length;

		// ページ送り時の矢印挙動をリセット
		m_arrowAnime.m_arrowAnimeCountStart = false;

		switch (m_currentType)
		{
		case Type.Receive:

			m_arrowAnime.m_arrowAnimeCountStart = true;

			// An empty list gives 0 pages, which is raised to 1 so that page 0 is valid.
			int pageNum = Mathf.CeilToInt((float)(m_s_user_public.Length) / (float)(m_listMax));
			if (pageNum == 0) pageNum++;
			m_pageMAXNum = pageNum;

			// For example, with 43 entries on page 2 of 3, the rows cover 40 to 42, so there are 3
			// of them; every other page shows 20.
			if (m_areaNum > m_listMax)
			{
				m_areaNum = m_listMax;
				
				if (m_currentPage+1 == m_pageMAXNum)
				{
					m_areaNum = m_s_user_public.Length - m_currentPage * m_listMax;
				}
			}

			{
				// Five page buttons for the page offsets -2 to +2 around the current page, placed
				// at x = 90*i - 180 (from -180 to 180). Buttons outside 0 to m_pageMAXNum-1 are
				// hidden.
				m_giftPageList = new GiftPageList[5];
				
				for (int i = 0; i < m_giftPageList.Length; i++)
				{
					int pageCount = -2 + i;
					
					GameObject giftPage = Instantiate(m_pageListPrefab) as GameObject;
					giftPage.transform.parent = m_pagegrid.transform;
					giftPage.transform.localScale = Vector3.one;
					giftPage.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
					// The page index is stored zero-based in m_uniqID and labelled one-based.
					giftPage.transform.localPosition = new Vector3(90.0f * (float)(i) - 180.0f, 0.0f, 0.0f);
					
					m_giftPageList[i] = giftPage.GetComponent<GiftPageList>();
					
					if ((0 <= m_currentPage + pageCount) && (m_currentPage + pageCount < m_pageMAXNum))
					{
						m_giftPageList[i].m_uniqID = m_currentPage + pageCount;
						m_giftPageList[i].itemSelectCB = this.OnSelectPageCB;
						m_giftPageList[i].SetPageNum(m_currentPage + pageCount + 1);
						m_giftPageList[i].m_buttonSprite.depth = 2;
						m_giftPageList[i].m_pageNumLabel.depth = 3;
						
						// The current page is white and disabled; the others are grey and open
						// that page through OnSelectPageCB.
						if (pageCount == 0)
						{
							m_giftPageList[i].ButtonColorChange(new Color(1.0f, 1.0f, 1.0f, 1.0f));
							m_giftPageList[i].ButtonEnable(false);
						}
						else
						{
							m_giftPageList[i].ButtonColorChange(new Color(0.50f, 0.50f, 0.50f, 1.0f));
							m_giftPageList[i].ButtonEnable(true);
						}
					}
					else
					{
						m_giftPageList[i].gameObject.SetActive(false);
					}
				}
			}
			break;
		}

		m_listItemObj = new GameObject[m_areaNum];
		
		for(int i=0;i<m_areaNum;i++)
		{
			m_listItemObj[i] = Instantiate(m_listItem) as GameObject;
			m_listItemObj[i].transform.parent=m_listGrid.transform;
			m_listItemObj[i].transform.localScale = Vector3.one;
			// Each row sits 242 units below the previous one, starting at y = 100.
			m_listItemObj[i].transform.localPosition = new Vector3(0.0f,(float)(i*-242+100),0.0f);
			
			FriendListItem itemObj = m_listItemObj[i].GetComponent<FriendListItem>();
			itemObj.itemSelectCB = this.OnFriendInfoButton;
			itemObj.LongPressCB = this.OnFriendUnitIconPress;
			
			// Only the received list offsets by page; for example, page 1 starts at entry 20.
			int pageTop = 0;
			switch (m_currentType)
			{
			case Type.Receive:
				pageTop = m_currentPage * m_listMax;
				break;
			}
			
			// The absolute index lets the tap and long-press callbacks reach the right user.
			itemObj.uniqID=pageTop+i;
			
			itemObj.IconTextureSet( m_s_user_public[pageTop+i].ace_ms_mst_id );
			itemObj.UserNameSet(m_s_user_public[pageTop+i].nickname);
			itemObj.LevelSet(m_s_user_public[pageTop+i].user_level);
			itemObj.FriendSet(m_s_user_public[pageTop+i].friend_num,m_s_user_public[pageTop+i].friend_max_num);
			itemObj.setCustomize(CustomPartsCommon.isCustomPertsEquipment(m_s_user_public[pageTop+i].ace_ms_equip_cp));
			// Friends show their last login; received and sent rows show the request date from
			// m_timeArray.
			switch(m_currentType)
			{
			case Type.FriendList:
				itemObj.LastPlaySet(StorageData.LastTimeCheck(m_s_user_public[pageTop+i].last_login));
				break;
			case Type.Receive:
				itemObj.SendSet(StorageData.DateTimeParse(m_timeArray[pageTop+i]));
				break;
			case Type.Send:
				itemObj.SendSet(StorageData.DateTimeParse(m_timeArray[pageTop+i]));
				break;
			}
		}

		TitleBoardSetting();
		
		m_isScreenDisplay=true;
	}
	
	/// <summary>
	/// Resets the list layout and buttons to the defaults first, so that a tab change from Receive
	/// undoes its larger layout.
	/// </summary>
	void TitleBoardSetting()
	{
		// 検索ボタンは基本ある
		m_searchButton.SetActive( true );
		
		// クローズフレンド期限が切れているか
		if( Title.m_closeFriend > AppMainScript.NowDateTimeJST ) {
			// The recruit button is shown only while Title.m_closeFriend is later than the current
			// JST time.
			m_recruitButton.SetActive( true );
		}
		else {
			m_recruitButton.SetActive( false );
		}
		
		m_listBG.height = 540;
		m_listBG.transform.localPosition =  new Vector3( 0.0f, -25.0f, 0.0f );
		// Keeps the current clip width (z) and changes only the offset and height.
		m_listPanel.baseClipRegion = new Vector4( 0.0f, 0.0f, m_listPanel.baseClipRegion.z, 460.0f );
		foreach( UISprite sp in m_scrollBarSprite ) {
			sp.height = 460;
		}
		
		switch(m_currentType)
		{
		case Type.FriendList:
			m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
			m_titleBoardScript.SetTitle("フレンドリスト", BackButton);

			break;
		case Type.Receive:
			// Received adds room for the page buttons and has no search or recruit button.
			m_listBG.height = 620;
			m_listBG.transform.localPosition =  new Vector3( 0.0f, -65.0f, 0.0f );
			m_listPanel.baseClipRegion = new Vector4( 0.0f, -5.0f, m_listPanel.baseClipRegion.z, 470.0f );
			foreach( UISprite sp in m_scrollBarSprite ) {
				sp.height = 470;
			}
			m_searchButton.SetActive( false );
			m_recruitButton.SetActive( false );
			m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
			m_titleBoardScript.SetTitle("フレンド通知", BackButton);

			break;
		case Type.Send:
			m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
			m_titleBoardScript.SetTitle("フレンド申請状況", BackButton);

			break;
		}
		
	}

	//========================================
	// 長押し
	//========================================
	private void OnFriendUnitIconPress( int uniqID )
	{
		// Long press on a row icon. Behind the screen hide, it opens the unit info beside the
		// list, hides the list and tabs, and points the title back button at HideUnitInfo.
		m_selectID = uniqID;
		ScreenSwitchingDirecting.Ref.ScreenHide(()=>{
			m_unitInfoObject = (GameObject)Instantiate(m_unitInfoPrefab);
			// If instantiation yields nothing, the screen is shown again unchanged.
			if( m_unitInfoObject != null ) {
				m_unitInfoObject.transform.parent = m_listRoot.transform.parent;
				m_unitInfoObject.transform.localScale = Vector3.one;
				m_unitInfoObject.transform.localPosition = new Vector3( 0f, -20f, 0f );
				UnitInfo unitInfo = m_unitInfoObject.GetComponent<UnitInfo>();
				unitInfo.Setup( m_s_user_public[uniqID],HideUnitInfo );
				m_titleBoardScript.SetTitle( UnitInfo.TitleName, HideUnitInfo );

				m_listRoot.SetActive( false );
				m_friendTopButtons.gameObject.SetActive( false );
			}
			ScreenSwitchingDirecting.Ref.ScreenDisplay();
		});
	}
	
	/// <summary>
	/// Destroys the unit info and restores the list without fetching it again.
	/// </summary>
	private void HideUnitInfo()
	{
		ScreenSwitchingDirecting.Ref.ScreenHide(()=>{
			Destroy( m_unitInfoObject );
			ReturnFriendScreen();
		});
	}

	//========================================
	// ユーザー情報
	//========================================
	int m_selectID;
	/// <summary>
	/// When true, the received response is replaced by 43 generated entries.
	/// </summary>
	private bool m_testMode = false;

	/// <summary>
	/// Stays 0 until a received list is built.
	/// </summary>
	private int m_pageMAXNum = 0;
	/// <summary>
	/// Zero-based index of the shown page of the received list.
	/// </summary>
	private int m_currentPage = 0;

	/// <summary>
	/// Tap on a row: the index is stored before the screen hides, and the detail request starts
	/// once it is hidden.
	/// </summary>
	private void OnFriendInfoButton(int uniqID)
	{
		m_selectID=uniqID;
		ScreenSwitchingDirecting.Ref.ScreenHide(GetUserInfoDetail);
	}
	
	/// <summary>
	/// Reads the user that m_selectID, set in OnFriendInfoButton, points to.
	/// </summary>
	private void GetUserInfoDetail()
	{
		var QL = new GssSiteSystem.GameConnectProt.get_user_public_detail_Q();
		QL.target_user_id = m_s_user_public[m_selectID].user_id;
		// アクセスを行えば良い.
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_user_public_detail_R>( QL, GetUserInfoDetailResponse );
	}
	/// <summary>
	/// On an error, it returns without building the info view.
	/// </summary>
	private void GetUserInfoDetailResponse( GssSiteSystem.GameConnect.GssProtocolBase cR )
	{
		GssSiteSystem.GameConnectError error = cR._error;
		if( error != GssSiteSystem.GameConnectError.NONE ){
			return;
		}
		var R = (GssSiteSystem.GameConnectProt.get_user_public_detail_R)cR;
		// R.をゲーム変数達に代入していく
		m_user_detail = R;
		
		ShowUserInfo();
	}
	
	/// <summary>
	/// Replaces the list with the user info view. The info buttons depend on the current tab.
	/// </summary>
	private void ShowUserInfo()
	{
		m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
		m_titleBoardScript.SetTitle("ユーザー情報", UserInfoBack);
		
		m_infoRoot.SetActive(true);
		m_listRoot.SetActive(false);

		m_friendTopButtons.gameObject.SetActive(false);
		
		GameObject infoObj=(GameObject)Instantiate(m_userInfoPrefab);
		infoObj.transform.parent = m_infoRoot.transform;
		infoObj.transform.localScale = Vector3.one;
		infoObj.transform.localPosition = m_titleBoardPos;
		m_userInfoDataScript = infoObj.GetComponent<UserInfoData>();
		
		switch(m_currentType)
		{
		case Type.FriendList:
			m_userInfoDataScript.SetButton( UserInfoData.ButtonType.Friend, true );
			break;
		case Type.Receive:
			m_userInfoDataScript.SetButton( UserInfoData.ButtonType.Receive, true );
			break;
		case Type.Send:
			m_userInfoDataScript.SetButton( UserInfoData.ButtonType.Send, true);
			break;
		}

		// Keeps the current tab as the start tab, so a scene change from the info view reopens the
		// same tab.
		setStartTypeResetSkip();
		StartListType(m_currentType);

		m_userInfoDataScript.TitleBoard = m_titleBoardScript;
		// The summary row and the fetched detail are passed together.
		m_userInfoDataScript.SetInfoData(m_s_user_public[m_selectID],m_user_detail,null);
		
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}
	
	public void UserInfoBack()
	{
		ScreenSwitchingDirecting.Ref.ScreenHide(HideUserInfo);
	}
	
	private void HideUserInfo()
	{
		Destroy(m_userInfoDataScript.gameObject);
		ReturnFriendScreen();
	}

	/// <summary>
	/// Restores the list, tabs and title for the still-current tab, and reuses the rows already
	/// built.
	/// </summary>
	private void ReturnFriendScreen()
	{
		setStartTypeResetSkip(false);
		
		// Clears the skip and sets the start tab back to the friend list, undoing ShowUserInfo.
		StartListType(Type.FriendList);
		m_infoRoot.SetActive(false);
		m_listRoot.SetActive(true);

		m_friendTopButtons.gameObject.SetActive(true);

		TitleBoardSetting();
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}

	//========================================
	// フレンドリストAPI
	private void GetFriendList()
	{
		// Fetches the friend list; its response feeds CreateList directly.
		var QL = new GssSiteSystem.GameConnectProt.get_friend_list_Q();
		// アクセスを行えば良い.
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_friend_list_R>( QL, GetFriendListResponse );
	}
	
	private void GetFriendListResponse( GssSiteSystem.GameConnect.GssProtocolBase cR )
	{
		GssSiteSystem.GameConnectError error = cR._error;
		if( error != GssSiteSystem.GameConnectError.NONE ){
			return;
		}
		var R = (GssSiteSystem.GameConnectProt.get_friend_list_R)cR;
		// R.をゲーム変数達に代入していく
		m_s_user_public = R.user_public_array;
		
		// Badge 1 shows count/max, for example 12 and 50 give "12/50", with max taken from the
		// stored player data.
		m_friendTopButtons.SetBatch1(R.num.ToString()+"/"+(StorageData.m_userData).player_data[0].friend_max_num);
		
		CreateList();
	}

	//========================================
	// フレンド受信API
	private void GetFriendReceiveList()
	{
		var QL = new GssSiteSystem.GameConnectProt.get_friend_receive_list_Q();
		// アクセスを行えば良い.
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_friend_receive_list_R>( QL, GetFriendReceiveListResponse );
	}
	
	/// <summary>
	/// Stores the received users and their times, then chains a friend-list request, so CreateList
	/// runs only after both responses.
	/// </summary>
	private void GetFriendReceiveListResponse( GssSiteSystem.GameConnect.GssProtocolBase cR )
	{
		GssSiteSystem.GameConnectError error = cR._error;
		if( error != GssSiteSystem.GameConnectError.NONE ){
			return;
		}
		var R = (GssSiteSystem.GameConnectProt.get_friend_receive_list_R)cR;
		// R.をゲーム変数達に代入していく
		m_s_user_public = R.user_public_array;
		m_timeArray = R.time_array;
		
		// testdata
		if( m_testMode ) {
			var testdata = new GssSiteSystem.GameConnectProt.s_user_public[ 43 ]; // testcount
			var testtime = new string[testdata.Length];
			for( int i = 0; i < testdata.Length; i++ ) {
				testdata[i] = new GssSiteSystem.GameConnectProt.s_user_public();
				testdata[i].user_id = i;
				testdata[i].user_level = (short)( i + 1 );
				testdata[i].nickname = "test" + i;
				testdata[i].ace_ms_mst_id = 1;
				testtime[i] = "20151225000000";
			}
			m_s_user_public = testdata;
			m_timeArray = testtime;
		}
		
		// Badge 2 shows the number of received requests.
		m_friendTopButtons.SetBatch2( R.num.ToString() );
		GetFriendListBadges();
	}
	
	private void GetFriendSendList()
	{
		var QL = new GssSiteSystem.GameConnectProt.get_friend_send_list_Q();
		// アクセスを行えば良い.
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_friend_send_list_R>( QL, GetFriendSendListResponse );
	}
	/// <summary>
	/// Same chain as the received list, without touching badge 2.
	/// </summary>
	private void GetFriendSendListResponse( GssSiteSystem.GameConnect.GssProtocolBase cR )
	{
		GssSiteSystem.GameConnectError error = cR._error;
		if (error != GssSiteSystem.GameConnectError.NONE){
			return;
		}
		var R = (GssSiteSystem.GameConnectProt.get_friend_send_list_R)cR;
		// R.をゲーム変数達に代入していく
		m_s_user_public = R.user_public_array;
		m_timeArray = R.time_array;
		
		GetFriendListBadges();
	}
	// バッチカウント用にフレンドリストを取得しバッチカウントを取得する
	private void GetFriendListBadges() {
		// Fetched only to refresh badge 1; its user array is not stored, so the list being built
		// stays the received or sent one.
		var QL = new GssSiteSystem.GameConnectProt.get_friend_list_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_friend_list_R>( QL, GetFriendListBadgesResponse );
	}
	private void GetFriendListBadgesResponse( GssSiteSystem.GameConnect.GssProtocolBase cR ) {
		GssSiteSystem.GameConnectError error = cR._error;
		if( error != GssSiteSystem.GameConnectError.NONE ) {
			return;
		}
		var R = (GssSiteSystem.GameConnectProt.get_friend_list_R)cR;
		// R.をゲーム変数達に代入していく
		m_friendTopButtons.SetBatch1( R.num.ToString() + "/" + ( StorageData.m_userData ).player_data[0].friend_max_num );
		CreateList();
	}
	//========================================
	
	public void BadeUpdate()
	{
		// バッジ数を更新
		if( StorageData.m_badgeData != null ) {
			// Only the first badge entry of type 4 updates badge 2; with no badge data, the badge
			// is left as is.
			foreach( GssSiteSystem.GameConnectProt.s_badge_data badeDatas in StorageData.m_badgeData ) {
				if( badeDatas.badge_type == 4 ) {
					m_friendTopButtons.SetBatch2( badeDatas.num.ToString() );
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// フレンド数に変更があった場合更新
	/// </summary>
	public void FriendNumUpdate()
	{
		// Reselects the stored start tab, which fetches the list again.
		m_friendTopButtons.SelectButtonChange(m_startType);
	}


	// フレンド検索シーンへ
	public void OnSearchButton() {
		// The scene changes only after the screen has hidden.
		ScreenSwitchingDirecting.Ref.ScreenHide(GotoSearchScene);
	}
	// 招待ページ表示
	public void OnRecruitButton() {
		// Builds the invite page address from the webview base path, the user id and the auth key,
		// and opens it in a webview.
		var _url = new GssSiteSystem.GameConnectUrlmake ();
		string cURL = _url.makeURI( GssSiteServer.WebviewUrlHead( "/wv/invite/index.php/" ),
	                           StorageData.MyUserId,
		                           StorageData.MyUserAuthKey
		                        );
		WebviewDispOn( cURL );
		_url = null;
	}
	
	private void WebviewDispOn( string url ) {
		
		// Ignores an empty address, and does not open a second webview while one is shown.
		if( string.IsNullOrEmpty( url ) == false ) {
			DispLog.D ("Webview open", true);
			
			if( UIWebViewScript.IsDisp == false ) {
				UIWebViewScript.OpenWebView( url, true );
			}
		}
	}
	private void WebviewDispOff() {
		
		// Closes the webview only if one is currently displayed.
		if(UIWebViewScript.IsDisp)
		{
			UIWebViewScript.CloseWebView();
		}
	}
	
	/// <summary>
	/// Marks the current tab as the start tab that survives this scene's destruction.
	/// </summary>
	private void GotoSearchScene()
	{
		setStartTypeResetSkip();
		
		// FriendSearchシーンで戻ってきた時に前回の一覧を表示するためリスタートを防ぐ
		StartListType(m_currentType);

		// シーン変更処理
		SceneManager.Push(SceneNo.FriendSearch);
		SceneManager.CurrentSceneDestroy();
	}
	
	public void BackButton()
	{
		ScreenSwitchingDirecting.Ref.ScreenHide(GotoBeforeScene);
	}
	
	private void GotoBeforeScene()
	{
		// The back button always leads to MyPage.
		SceneManager.Push(SceneNo.MyPage);
		SceneManager.CurrentSceneDestroy();
	}

	//========================================
	private void OnSelectPageCB(int uniqID)
	{
		// Pauses the arrow updates and suspends all buttons. The list slides out, CreateList
		// rebuilds the page when the tween finishes, and the slide-in re-enables the buttons.
		m_pageArrowUpdate = false;
		ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
		m_currentPage = uniqID;
		ListMoveAnime(false, CreateList);
	}

	/// <summary>
	/// Jumps to the last page, not to the next one. It does nothing with a single page or when the
	/// last page is already shown.
	/// </summary>
	private void PageArrowNext() {
		if (m_pageMAXNum > 1 && m_currentPage != m_pageMAXNum - 1) {
			m_currentPage = m_pageMAXNum - 1;
			OnSelectPageCB(m_currentPage);
		}
	}
	/// <summary>
	/// Jumps to the first page, and does nothing when there is one page or it is already shown.
	/// </summary>
	private void PageArrowPrevious() {
		if (m_pageMAXNum > 1 && m_currentPage != 0) {
			m_currentPage = 0;
			OnSelectPageCB(m_currentPage);
		}
	}
	/// <summary>
	/// With no argument, it sets the skip, which OnDestroy consumes.
	/// </summary>
	public static void setStartTypeResetSkip( bool flag = true ) {
		m_resetSkip = flag;
	}
}
