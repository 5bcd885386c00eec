/*
 * Runs a friend-search screen with three modes, picked through FriendTopButtons: a level-based
 * featured search that starts at once, and name and ID searches that first open a scaling input
 * dialog. Each search sends a request through GssSiteServer, keeps the returned user array in
 * m_s_user_public and rebuilds the list in CreateList. Update then waits briefly, resets the
 * scroll view and reveals the list. Tapping an item loads detailed user info; a long press opens a
 * unit panel. Both views return through ReturnFriendSearchScreen. ScreenSwitchingDirecting
 * suspends buttons while the list and dialog tweens run.
 */
using System;


using UnityEngine;

public class FriendSearch : MonoBehaviour {

	public GameObject m_titleBoardPrefab;

	public Transform m_topRoot;

	public FriendTopButtons m_friendTopButtons;

	public GameObject m_listItem;

	public GameObject m_listGrid;

	public UIScrollView m_scrollView;

	public TweenScale m_dialogTw;
	public UIInput m_dialogInput;
	public UILabel m_dialogTitle;

	public GameObject m_listRoot;
	public TweenPosition m_listTw;

	public GameObject m_infoRoot;

	public GameObject m_userInfoPrefab;
	private GameObject m_unitInfoObject;
	public GameObject m_unitInfoPrefab;

	private UserInfoData m_userInfoDataScript = null;

	/// <summary>
	/// Seconds counted by Update since CreateList set m_isScreenDisplay; set back to 0 once the
	/// wait has passed.
	/// </summary>
	private float m_currentWTimeScreenDis = 0f;

	/// <summary>
	/// Item objects from the previous CreateList call, destroyed before the list is rebuilt.
	/// </summary>
	private GameObject[] m_listItemObj;

	private TitleBoard m_titleBoardScript;
	/// <summary>
	/// Decides which search SearchStart runs and which title TitleBoardSetting shows.
	/// </summary>
	private Type m_currentType = Type.None;

	private GssSiteSystem.GameConnectProt.get_user_public_detail_R m_user_detail;
	/// <summary>
	/// Last search result; list items and m_selectID index into it.
	/// </summary>
	private GssSiteSystem.GameConnectProt.s_user_public[] m_s_user_public;

	private bool m_isScreenDisplay = false;
	/// <summary>
	/// False while a dialog open tween is pending; Update sets it true once the dialog is fully
	/// scaled.
	/// </summary>
	private bool m_isScreenDialog = false;

	/// <summary>
	/// True until the first list is shown. While true, button suspension and the list slide are
	/// skipped, and the screen is revealed through ScreenDisplay instead.
	/// </summary>
	private bool m_firstHideInvalid = true;

	public Vector3 m_titleBoardPos = new Vector3(0, -162, 0);

	private Vector3 m_displayPos = new Vector3(0f, 0f, 0f);
	private Vector3 m_hidePos = new Vector3(1000f, 0f, 0f);

	/// <summary>
	/// Overwritten by CreateList with the number of users returned.
	/// </summary>
	public int m_areaNum = 10;

	public float m_waitTimeScreenDisplay = 0.1f;
	/// <summary>
	/// Index into m_s_user_public of the item last tapped or long-pressed.
	/// </summary>
	private int m_selectID;

	public enum Type
	{
		None,
		Featured,
		Name,
		ID,
	}

	private void Start()
	{
		m_isScreenDisplay = false;
		m_firstHideInvalid = true;

		GameObject createTitleBoard = Instantiate(m_titleBoardPrefab) as GameObject;
		createTitleBoard.transform.parent = m_topRoot;
		createTitleBoard.transform.localPosition = m_titleBoardPos;
		createTitleBoard.transform.localScale = Vector3.one;
		m_titleBoardScript = createTitleBoard.GetComponent<TitleBoard>();
		m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.None, string.Empty);
		m_titleBoardScript.SetTitle("フレンド検索");

		m_friendTopButtons.SelectCB = new FriendTopButtons.CallBack(this.SelectListCB);

		// Selecting tab 1 calls SelectListCB(1) through the callback set above, so the featured
		// search starts as soon as the screen opens.
		m_friendTopButtons.SelectButtonChange(1);
	}

	/// <summary>
	/// While m_isScreenDisplay is set, Update counts time until m_waitTimeScreenDisplay is passed.
	/// With the default 0.1 s and frames of about 0.017 s, that takes roughly seven frames.
	/// Otherwise it watches the dialog tween.
	/// </summary>
	private void Update()
	{
		if (m_isScreenDisplay)
		{
			if (m_currentWTimeScreenDis > m_waitTimeScreenDisplay)
			{
				m_currentWTimeScreenDis = 0f;
				m_isScreenDisplay = false;

				//最初の生成向けてタイトルが1000の位置にあるのでスクロールを更新する必要があるのでここで実行
				m_scrollView.ResetPosition();

				// Later displays slide the list in from m_hidePos and release the buttons in
				// SuspendRelease when the tween ends; only the first display reveals the whole
				// screen instead.
				if (!m_firstHideInvalid)
				{
					ListMoveAnime(true,SuspendRelease);
				}
				else
				{
					ScreenSwitchingDirecting.Ref.ScreenDisplay();

					if (m_firstHideInvalid)
					{
						m_firstHideInvalid = false;
					}
				}
			}
			else
			{
				m_currentWTimeScreenDis += Time.deltaTime;
			}
		}
		else if(!m_isScreenDialog)
		{
			Vector3 scale = m_dialogTw.scale;

			float scaleX = scale.x;
			float scaleY = scale.y;

			// Full scale is reached only when the open tween from SelectListCB cases 2 or 3 ends.
			// Setting m_isScreenDialog stops further checks, so buttons are released once per
			// dialog.
			if (scaleX >= 1f && scaleY >= 1f)
			{
				ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
				m_isScreenDialog = true;
			}
		}
	}

	private void SelectListCB(int num)
	{
		// Cleared so each newly opened dialog starts with empty input.
		m_dialogInput.value = string.Empty;
		switch (num)
		{
		case 1:
			// On the call made from Start the list has never been shown, so there is nothing to
			// slide out and no suspension to release later.
			if (!m_firstHideInvalid)
			{
				ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
			}

			m_currentType = Type.Featured;
			if (!m_firstHideInvalid)
			{
				// The list slides out first; FeaturedSearch runs only when that tween finishes.
				ListMoveAnime(false,FeaturedSearch);
			}
			else
			{
				FeaturedSearch();
			}
			break;
		case 2:
			// Re-arms the check in Update that releases buttons when this open tween completes.
			m_isScreenDialog = false;
			ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);

			m_currentType = Type.Name;
			m_dialogTw.from = new Vector3(0f, 0f, 0f);
			m_dialogTw.to = new Vector3(1f, 1f, 1f);
			m_dialogTw.ResetToBeginning();
			m_dialogTw.enabled = true;
			m_dialogTitle.text = "名前検索";
			m_dialogInput.characterLimit = 10;
			m_dialogInput.validation = UIInput.Validation.None;
			break;
		case 3:
			m_isScreenDialog = false;
			ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);

			m_currentType = Type.ID;
			m_dialogTw.from = new Vector3(0f, 0f, 0f);
			m_dialogTw.to = new Vector3(1f, 1f, 1f);
			m_dialogTw.ResetToBeginning();
			m_dialogTw.enabled = true;
			m_dialogTitle.text = "ID検索";
			// At most nine digits, so any accepted value fits in an int when IDSearch parses it.
			m_dialogInput.characterLimit = 9;
			m_dialogInput.validation = UIInput.Validation.Integer;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 移動
	/// </summary>
	/// <param name="flag"></param>
	private void ListMoveAnime(bool flag, EventDelegate.Callback cb)
	{
		TitleBoard.Ref.TitleMove(flag);

		// Cleared so a callback registered by an earlier call cannot fire again; with a null cb,
		// no callback runs at the end.
		m_listTw.onFinished.Clear();
		m_listTw.duration = ScreenSwitchingDirecting.Ref.m_duration;
		if (flag)
		{
			m_listTw.from = m_hidePos;
			m_listTw.to = m_displayPos;
		}
		else
		{
			m_listTw.from = m_displayPos;
			m_listTw.to = m_hidePos;
		}
		if (cb != null)
		{
			EventDelegate.Set(m_listTw.onFinished, cb);
		}
		m_listTw.enabled = true;
		// Restarts the tween from the new start point rather than from where it last stopped.
		m_listTw.ResetToBeginning();
	}

	private void SuspendRelease()
	{
		ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
	}

	/// <summary>
	/// Rebuilds every list item from m_s_user_public. An empty result gives an empty list, but the
	/// title and delayed display still run.
	/// </summary>
	public void CreateList()
	{
		if (m_listItemObj != null)
		{
			for (int i = 0; i < m_listItemObj.Length; i++)
			{
				Destroy(m_listItemObj[i]);
			}
		}

		m_areaNum = m_s_user_public.Length;

		m_listItemObj = new GameObject[m_areaNum];

		for (int i = 0; i < m_areaNum; i++)
		{
			m_listItemObj[i] = Instantiate(m_listItem) as GameObject;
			m_listItemObj[i].transform.parent = m_listGrid.transform;
			m_listItemObj[i].transform.localScale = Vector3.one;
			// Items are spaced 242 units apart, going down from y = 100: item 0 sits at 100 and
			// item 2 at -384.
			m_listItemObj[i].transform.localPosition = new Vector3(0, (i * -242) + 100, 0);
			FriendListItem listItemScript = m_listItemObj[i].GetComponent<FriendListItem>();

			// The index is passed back by both callbacks and used to look up this entry in
			// m_s_user_public.
			listItemScript.uniqID = i;
			listItemScript.itemSelectCB = this.OnFriendInfoButton;
			listItemScript.LongPressCB = this.OnFriendUnitIconPress;

			listItemScript.IconTextureSet(m_s_user_public[i].ace_ms_mst_id);
			listItemScript.UserNameSet(m_s_user_public[i].nickname);
			listItemScript.LevelSet(m_s_user_public[i].user_level);
			listItemScript.FriendSet(m_s_user_public[i].friend_num, m_s_user_public[i].friend_max_num);
			listItemScript.LastPlaySet(StorageData.LastTimeCheck(m_s_user_public[i].last_login));
			listItemScript.setCustomize(CustomPartsCommon.isCustomPertsEquipment(m_s_user_public[i].ace_ms_equip_cp));
		}

		TitleBoardSetting();
		m_isScreenDisplay = true;
	}

	private void OnFriendInfoButton(int uniqID)
	{
		m_selectID = uniqID;
		// The detail request is sent only after the screen has been hidden.
		ScreenSwitchingDirecting.Ref.ScreenHide(GetUserInfoDetail);
	}

	private void GetUserInfoDetail()
	{
		GssSiteSystem.GameConnectProt.get_user_public_detail_Q sendData = new GssSiteSystem.GameConnectProt.get_user_public_detail_Q();
		sendData.target_user_id = m_s_user_public[m_selectID].user_id;

		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_user_public_detail_R>(sendData, GetUserInfoDetailResponse);
	}

	private void GetUserInfoDetailResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
	{
		GssSiteSystem.GameConnectError error_code = cR._error;
		if (error_code != GssSiteSystem.GameConnectError.NONE)
		{
			//通信失敗時の処理
			return;
		}

		GssSiteSystem.GameConnectProt.get_user_public_detail_R data = (GssSiteSystem.GameConnectProt.get_user_public_detail_R)cR;
		m_user_detail = data;

		ShowUserInfo();
	}

	/// <summary>
	/// Replaces the list and tabs with a new user info panel under m_infoRoot, titled with a back
	/// action that leads to UserInfoBack.
	/// </summary>
	private void ShowUserInfo()
	{
		m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);

		m_titleBoardScript.SetTitle("ユーザー情報", UserInfoBack);
		m_infoRoot.SetActive(true);
		m_listRoot.SetActive(false);
		m_friendTopButtons.gameObject.SetActive(false);

		GameObject createData = Instantiate(m_userInfoPrefab) as GameObject;
		createData.transform.parent = m_infoRoot.transform;
		createData.transform.localScale = Vector3.one;
		createData.transform.localPosition = m_titleBoardPos;
		m_userInfoDataScript = createData.GetComponent<UserInfoData>();
		// Only the first detail entry is read. A friend_status of 0 shows the Search button type;
		// any other value shows none.
		if(m_user_detail.user_public_detail[0].friend_status == 0)
		{
			m_userInfoDataScript.SetButton(UserInfoData.ButtonType.Search,true);
		}
		else
		{
			m_userInfoDataScript.SetButton(UserInfoData.ButtonType.None, true);
		}
		m_userInfoDataScript.TitleBoard = m_titleBoardScript;

		m_userInfoDataScript.SetInfoData(m_s_user_public[m_selectID], m_user_detail, null);

		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}

	/// <summary>
	/// ユーザー情報から戻る
	/// </summary>
	public void UserInfoBack()
	{
		ScreenSwitchingDirecting.Ref.ScreenHide(HideUserInfo);
	}

	private void HideUserInfo()
	{
		Destroy(m_userInfoDataScript.gameObject);

		ReturnFriendSearchScreen();
	}

	/// <summary>
	/// A long press opens a unit info panel as a sibling of m_listRoot, built while the screen is
	/// hidden. If instantiation yields null, the screen is shown again unchanged.
	/// </summary>
	private void OnFriendUnitIconPress(int uniqID)
	{
		m_selectID = uniqID;
		ScreenSwitchingDirecting.Ref.ScreenHide(()=> {

			m_unitInfoObject = Instantiate(m_unitInfoPrefab) as GameObject;
			if (m_unitInfoObject != null)
			{
				m_unitInfoObject.transform.parent = m_listRoot.transform.parent;
				m_unitInfoObject.transform.localScale = Vector3.one;
				m_unitInfoObject.transform.localPosition = new Vector3(0, -20f, 0);
				UnitInfo unitInfo = m_unitInfoObject.GetComponent<UnitInfo>();

				unitInfo.Setup(m_s_user_public[uniqID], HideUnitInfo);

				m_titleBoardScript.SetTitle(UnitInfo.TitleName, HideUnitInfo);
				m_listRoot.SetActive(false);
				m_friendTopButtons.gameObject.SetActive(false);

			}

			ScreenSwitchingDirecting.Ref.ScreenDisplay();
		});
	}

	/// <summary>
	/// Serves both as the panel's own close callback and as the title back action.
	/// </summary>
	private void HideUnitInfo()
	{
		ScreenSwitchingDirecting.Ref.ScreenHide(()=> {
			Destroy(m_unitInfoObject);

			ReturnFriendSearchScreen();
		});
	}

	/// <summary>
	/// Shared return path for both detail views. The title is set again because those views
	/// replaced it.
	/// </summary>
	private void ReturnFriendSearchScreen()
	{
		m_infoRoot.SetActive(false);
		m_listRoot.SetActive(true);
		m_friendTopButtons.gameObject.SetActive(true);

		TitleBoardSetting();

		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}

	/// <summary>
	/// Type.None leaves the title as Start set it.
	/// </summary>
	private void TitleBoardSetting()
	{
		switch (m_currentType)
		{
			case Type.Featured:
				m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
				m_titleBoardScript.SetTitle("おすすめ検索", BackButton);
				break;
			case Type.Name:
				m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
				m_titleBoardScript.SetTitle("名前検索", BackButton);
				break;
			case Type.ID:
				m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
				m_titleBoardScript.SetTitle("ID検索", BackButton);
				break;
		}
	}

	public void BackButton()
	{
		ScreenSwitchingDirecting.Ref.ScreenHide(BacktoFriendList);
	}

	/// <summary>
	/// Opens the friend list scene, then destroys this one.
	/// </summary>
	private void BacktoFriendList()
	{
		SceneManager.Push(SceneNo.FriendList);

		SceneManager.CurrentSceneDestroy();
	}

	#region サーバー通信
	//おすすめ検索通信
	private void FeaturedSearch()
	{
		GssSiteSystem.GameConnectProt.search_friend_level_Q sendData = new GssSiteSystem.GameConnectProt.search_friend_level_Q();
		// The query uses the level from the first player_data entry.
		sendData.level = StorageData.m_userData.player_data[0].user_level;

		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.search_friend_level_R>(sendData, FeaturedSearchResponse);
	}

	//おすすめ検索レスポンス
	private void FeaturedSearchResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
	{
		GssSiteSystem.GameConnectError error_code = cR._error;

		if (error_code != GssSiteSystem.GameConnectError.NONE)
		{
			//通信失敗時の処理
			return;
		}

		GssSiteSystem.GameConnectProt.search_friend_level_R data = (GssSiteSystem.GameConnectProt.search_friend_level_R)cR;

		m_s_user_public = data.user_public_array;

		CreateList();
	}

	//名前検索通信
	private void NameSearch()
	{
		GssSiteSystem.GameConnectProt.search_friend_name_Q sendData = new GssSiteSystem.GameConnectProt.search_friend_name_Q();
		sendData.name = m_dialogInput.value;

		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.search_friend_name_R>(sendData, NameSearchResponse);
	}

	//名前検索レスポンス
	private void NameSearchResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
	{
		GssSiteSystem.GameConnectError error_code = cR._error;

		if (error_code != GssSiteSystem.GameConnectError.NONE)
		{
			//通信失敗時の処理
			return;
		}

		GssSiteSystem.GameConnectProt.search_friend_name_R data = (GssSiteSystem.GameConnectProt.search_friend_name_R)cR;
		m_s_user_public = data.user_public_array;

		CreateList();
	}

	//ID検索通信
	private void IDSearch()
	{
		GssSiteSystem.GameConnectProt.get_user_public_Q sendData = new GssSiteSystem.GameConnectProt.get_user_public_Q();
		sendData.user_id = new int[1];


		int inputID;
		if (m_dialogInput.value != string.Empty && int.TryParse(m_dialogInput.value, out inputID))
		{
			sendData.user_id[0] = inputID;
		}
		else
		{
			sendData.user_id[0] = 0;
		}

		sendData.num = 1;

		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_user_public_R>(sendData, IDSearchResponse);
	}

	//ID検索レスポンス
	private void IDSearchResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
	{
		GssSiteSystem.GameConnectError error_code = cR._error;

		if (error_code != GssSiteSystem.GameConnectError.NONE)
		{
			//通信失敗時の処理
			return;
		}
		GssSiteSystem.GameConnectProt.get_user_public_R data = (GssSiteSystem.GameConnectProt.get_user_public_R)cR;
		m_s_user_public = data.user_public_array;

		CreateList();
	}
	#endregion

	#region ダイアログ

	/// <summary>
	/// Confirms the dialog: it shrinks from scale 1 to 0, and the list slides out. When the slide
	/// ends, the search for m_currentType runs; Featured does nothing further here.
	/// </summary>
	public void SearchStart()
	{
		if(!m_firstHideInvalid)
		{
			ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
		}
		m_dialogTw.from = new Vector3(1f, 1f, 1f);
		m_dialogTw.to = new Vector3(0f, 0f, 0f);
		m_dialogTw.ResetToBeginning();
		m_dialogTw.enabled = true;

		switch (m_currentType)
		{
			case Type.Featured:
				break;
			case Type.Name:
				ListMoveAnime(false, NameSearch);
				break;
			case Type.ID:
				ListMoveAnime(false, IDSearch);
				break;
			default:
				break;
		}
	}

	#endregion
}
