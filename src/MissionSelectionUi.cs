/*
 * Drives the mission selection info panel: SetChronicleId fills the chronicle title and banner,
 * and SetMissionInfo reads the selected mission from StorageData and shows its name, difficulty,
 * special-clear count and rewards. Opening and closing the details view goes through the
 * screen-switching object: ScreenHide runs first, its callback swaps the panel and the
 * instantiated details prefab, and a flag makes Update call ScreenDisplay after a short delay.
 * Update also hides or restores the panel, camera depth and colliders while a hint message or the
 * shortcut menu is showing. Widget colours recorded in Awake are written back each time Display
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;
using GssSiteSystem.GameConnectProt;

public class MissionSelectionUi : MonoBehaviour {

	/// <summary>
	/// Filled lazily by Ref and stays null until Ref finds an instance in the scene.
	/// </summary>
	private static MissionSelectionUi m_instance = null;

	public static MissionSelectionUi Ref
	{
		get{
			// The scene is searched only while nothing is cached, so later calls reuse the first
			// result; Ref yields null when no instance exists.
			if (m_instance == null) {
				m_instance = Object.FindObjectOfType<MissionSelectionUi>();
			}
			return m_instance;
		}
	}

	public GameObject m_missionDetailsPrefab;
	public Camera m_uiCamera;
	public Transform m_centerRoot;
	public GameObject m_infoRoot;
	public GameObject m_chronicleTopRoot;
	public SubScreenSwitchingDirecting m_screenSwitching;

	/// <summary>
	/// Seconds accumulated by Update since m_screenAnimePlay was set, compared against m_waitTime
	/// before ScreenDisplay is called.
	/// </summary>
	private float m_currentWaitTime = 0.0f;
	public float m_waitTime = 0.1f;

	/// <summary>
	/// Set by GotoMissionDetail and Display to request a delayed ScreenDisplay; Update clears it
	/// once the delay has passed.
	/// </summary>
	private bool m_screenAnimePlay = false;

	public UILabel m_chronicleTitleLabel;
	public UILabel m_missionNameLabel;
	public UILabel m_missionDifficultLabel;
	public UILabel m_missionSpClearNumLabel;
	public RewardIcon m_rewardIcon01;
	public RewardIcon m_rewardIcon02;
	public GameObject[] m_missionInfoUi;
	public AssetBundleTexture m_screenshotTexture;
	public GameObject m_closeMissionUi;
	public GameObject m_closeStoryUi;
	public UISprite m_missionInfoBgSprite;

	private GameObject m_detailsObject = null;
	private int m_chronicleId;
	private EventDelegate.Callback m_dispDetailCB = null;
	private EventDelegate.Callback m_hideDetailCB = null;
	 
	public bool IsDisp{
		set{m_infoRoot.SetActive(value);}
	}

	/// <summary>
	/// True only when, in chronicle quest mode, the selected mission belongs to another chronicle
	/// and is not closed; every SetMissionInfo call recomputes it.
	/// </summary>
	private bool m_isCurrentMissionNextStory = false;
	private bool m_isScreenSwitchingLock = false;
	public bool IsScreenSwitchingLock
	{
		set{ m_isScreenSwitchingLock = value;}
	}
	/// <summary>
	/// Gathered once in Start from the child colliders, so colliders added later are not toggled by
	/// ColliderEnable.
	/// </summary>
	private Collider[] m_colliders = null;

	/// <summary>
	/// Remembers that a hint message was handled, so the restore branch in Update runs once after
	/// the hint closes.
	/// </summary>
	private bool isHintDisped = false;
	/// <summary>
	/// Set when the shortcut menu hid the info root; Update clears it when it shows the root again.
	/// </summary>
	private bool isMenuOpenedAndDetail = false;
	/// <summary>
	/// Set when the shortcut menu deactivated the details object; Update clears it when the menu
	/// closes.
	/// </summary>
	private bool isMenuOpenedAndMissionUi = false;

	/// <summary>
	/// Colour of each child widget captured in Awake; RefreshColorWidgets writes these values back.
	/// </summary>
	private Dictionary<UIWidget, Color> m_widgetColorDict = null;

	public GameObject[] m_initActiveFalseObjects = null;

	public bool IsDispDetail
	{
		get{ return m_detailsObject != null;}
	}

	public bool IsCurrentMissionNextStory
	{
		get{ return m_isCurrentMissionNextStory; }
	}

	public EventDelegate.Callback DispDetailCB
	{
		set{ m_dispDetailCB = value;}
	}

	public EventDelegate.Callback HideDetailCB
	{
		set{ m_hideDetailCB = value;}
	}

	// chronicleId(楽曲や、クエスト一覧で選択されたクロニクル画面のId) を受け取り、そのクロニクルの情報をラベルに表示する
	public void SetChronicleId(int chronicle_id)
	{
		m_chronicleId = chronicle_id;
		// Story data is looked up with the chronicle id minus 200000, so chronicle 200012 reads
		// story 12; when nothing is found, the labels, banner and switching array are left as they
		// were.
		GssSiteSystem.GameConnectProt.s_story_base_param param = StorageData.GetStoryData (m_chronicleId - 200000);

		if (param != null) 
		{
			m_chronicleTitleLabel.text = param.name;
			// The banner bundle name is the fixed prefix followed by the area id, passed through
			// the localising file-name lookup.
			string bundle_name = "M_QUEST" + param.area_id;

			//ボタンイメージの描画準備
			m_screenshotTexture.StartLoad (StorageData.LocalizeBannerFileName (bundle_name));
			
			// Replaces the switching object's array with a new array holding the same GameObject
			// references in the same order.
			GameObject[] twObject = m_screenSwitching.m_twObject;
			m_screenSwitching.m_twObject = new GameObject[twObject.Length];
			for (int i = 0; i < m_screenSwitching.m_twObject.Length; i++) {
				m_screenSwitching.m_twObject [i] = twObject [i];
			}
		}
	}

	public void ChangeChronicleTopObject()
	{
		if (m_chronicleTopRoot.activeSelf) {
			m_chronicleTopRoot.SetActive (false);
		} else {
			m_chronicleTopRoot.SetActive (true);
		}
	}

	public void SetMissionInfo()
	{
		s_mission_base_param mission_base = StorageData.m_missionBase;
		s_mission_save_data mission_save = StorageData.m_missionSave;

		bool is_not_selected = false;
		// A closed mission blanks the name, hides the info widgets and shows the closed marker,
		// but it still goes through the chronicle check below before returning.
		if (mission_save.mission_status == StorageData.M_MISSION_STATUS_CLOSE) {
			is_not_selected = true;
			m_missionNameLabel.text = string.Empty;;
			DispMissionInfoUi = false;
			m_closeMissionUi.SetActive (true);
		} else {
			DispMissionInfoUi = true;
			m_closeMissionUi.SetActive (false);
		}

		// Reset first so the next-story state, closed-story marker and hidden background from a
		// previous call do not carry over.
		m_isCurrentMissionNextStory = false;
		m_closeStoryUi.SetActive(false);
		m_missionInfoBgSprite.enabled = true;
		bool is_chronicle_quest_mode = StorageData.IsChronicleQuestMode (mission_base.mission_id);
		// Integer division drops the last two digits: mission 20001203 gives 200012, which must
		// equal m_chronicleId for the mission to count as part of this chronicle.
		bool is_current_chronicle_quest = (mission_base.mission_id/100) == m_chronicleId;
		// A mission from another chronicle in quest mode hides everything, including the closed
		// marker and background, and sets the next-story flag only when the mission is open.
		if(is_chronicle_quest_mode && is_current_chronicle_quest == false)
		{
			m_missionNameLabel.text = string.Empty;;
			DispMissionInfoUi = false;
			m_closeMissionUi.SetActive (false);
			m_missionInfoBgSprite.enabled = false;
			if(is_not_selected == false)
			{
				m_isCurrentMissionNextStory = true;
			}
			return;
		}

		if (is_not_selected) {
			return;
		}
		// view status部
		m_missionNameLabel.text = mission_base.name;
		// A save level of zero or less shows the base star rating, for example ★3; otherwise the
		// saved level is shown, for example Lv. 5.
		if (mission_save.mission_level <= 0) {
			m_missionDifficultLabel.text = "★"+mission_base.mission_level;
		} else {
			m_missionDifficultLabel.text = "Lv. "+ mission_save.mission_level;
		}

		// Only distinct condition ids are counted: ids {4, 4, 7} give 2, so the label reads
		// sp_condition_num/2.
		List<int> clear_array = new List<int> ();
		for (int i = 0; i < mission_base.sp_reward_condition_id.Length; ++i) {
			int condition_id = mission_base.sp_reward_condition_id [i];
			
			if (clear_array.Contains (condition_id)) {
				continue;
			}
			
			clear_array.Add (condition_id);
		}
		m_missionSpClearNumLabel.text = mission_save.sp_condition_num + "/" + clear_array.Count;
		
		//サーバー側から、ミッションの報酬情報(長さは必ず2、格納される要素はnullか、報酬アイテム情報)
		if (mission_base.clear_reward_data.Length > 0 &&
		   mission_base.clear_reward_data[0] != null) {
			m_rewardIcon01.SetIcon (0, mission_base.clear_reward_data [0], 0, false, false);
		} else {
			m_rewardIcon01.SetIcon (0, null, 0, false, false);
		}

		// The second entry is passed as it is, so a null reward in that slot also clears the icon.
		if (mission_base.clear_reward_data.Length > 1) {
			m_rewardIcon02.SetIcon (1, mission_base.clear_reward_data [1], 0, false, false);
		} else {
			m_rewardIcon02.SetIcon (1, null, 0, false, false);
		}
	}

	public void DetailButtonCB()
	{
		// While tutorialFlag is below 99, BackKeySuspend gets false on the way into the details
		// view and true again in HideDetail.
		if (StorageData.tutorialFlag < 99) {
			ResidentUIManager.Ref.BackKeySuspend (false);
		}
		// The details view is built only after ScreenHide finishes, in GotoMissionDetail.
		m_screenSwitching.ScreenHide (GotoMissionDetail);
	}

	private void GotoMissionDetail()
	{
		// The display callback runs before the new details object is created.
		if (m_dispDetailCB != null) {
			m_dispDetailCB.Invoke ();
		}
		//詳細情報
		m_detailsObject = Instantiate (m_missionDetailsPrefab) as GameObject;
		m_detailsObject.transform.parent = m_centerRoot;
		m_detailsObject.transform.localPosition = Vector3.zero;
		m_detailsObject.transform.localScale = Vector3.one;
		
		// Moves the whole details hierarchy onto the same layer as this object.
		UtilityScript.ChangeLayersRecursively (m_detailsObject.transform, LayerMask.LayerToName (gameObject.layer));
		IsDisp = false;
		
		// Update calls ScreenDisplay once m_waitTime has passed, revealing the details view.
		m_screenAnimePlay = true;
	}

	public void HideDetail()
	{
		if (StorageData.tutorialFlag < 99) {
			ResidentUIManager.Ref.BackKeySuspend (true);
		}
		// The details view is torn down in HideDetailToDisplay once the screen is hidden.
		m_screenSwitching.ScreenHide (HideDetailToDisplay);
	}

	private void HideDetailToDisplay()
	{
		if (m_hideDetailCB != null) {
			m_hideDetailCB.Invoke ();
		}
		IsDisp = true;
		// Display destroys the details object and schedules the delayed ScreenDisplay.
		Display ();
	}

	public void Display()
	{
		if (m_detailsObject != null) {
			GameObject.Destroy (m_detailsObject);
		}

		// 登録時のウィジェットの色に戻す
		RefreshColorWidgets ();

		m_screenAnimePlay = true;
	}

	public void Hide(SubScreenSwitchingDirecting.CallBack finished_cb = null)
	{
		// The wrapper lets callers omit the callback while ScreenHide is always given a non-null
		// delegate.
		m_screenSwitching.ScreenHide (() => {
			if (finished_cb != null)
			{
				finished_cb.Invoke ();
			}
		});
	}

	void Awake()
	{
		// Colours are captured in Awake, giving the baseline that RefreshColorWidgets restores.
		RegistWidgetColor ();
	}

	void Start()
	{
		m_colliders = this.GetComponentsInChildren<Collider> ();
	}

	void Update () 
	{
		if (m_screenAnimePlay) 
		{
			// Once more than m_waitTime seconds have accumulated, the timer is reset so that the
			// next request waits the full delay again.
			if (m_currentWaitTime > m_waitTime) 
			{
				m_currentWaitTime = 0.0f;
				m_screenSwitching.ScreenDisplay ();
				m_screenAnimePlay = false;
			}
			else
			{
				m_currentWaitTime += Time.deltaTime;
			}
		}

		// While a hint is shown, the panel stays visible but drops to camera depth 9 with its
		// colliders off; after the hint closes, depth 11 and the colliders come back.
		if (HintMessage.Ref.IsHintMessage) {
			if (m_infoRoot.activeSelf) {
				isHintDisped = true;
				IsDisp = true;
				m_uiCamera.depth = 9.0f;
				ColliderEnable = false;
			}
		} else {
			if (isHintDisped) {
				isHintDisped = false;
				IsDisp = true;
				m_uiCamera.depth = 11.0f;
				ColliderEnable = true;
				// ScreenDisplay is run again only when the centre root sits at x 10000 or beyond
				// and switching is not locked through IsScreenSwitchingLock.
				if(m_centerRoot.localPosition.x >= 10000.0f && !m_isScreenSwitchingLock){
					m_screenSwitching.ScreenDisplay ();
				}
			}
		}

		// The shortcut menu hides the info root and the details object, and each flag remembers
		// which one to show again when the menu closes.
		if (ShortCutKeys.Ref.IsMenuOpened) {
			if (m_infoRoot.activeSelf) {
				isMenuOpenedAndDetail = true;
				IsDisp = false;
			}
			if (m_detailsObject != null) {
				isMenuOpenedAndMissionUi = true;
				m_detailsObject.SetActive (false);
			}
		} else {
			if (isMenuOpenedAndDetail) {
				isMenuOpenedAndDetail = false;
				IsDisp = true;
			}
			if (isMenuOpenedAndMissionUi) {
				isMenuOpenedAndMissionUi = false;
				// The details object may have been destroyed while the menu was open, so it is
				// checked again before reactivating.
				if (m_detailsObject != null) {
					m_detailsObject.SetActive (true);
				}
			}
		}
	}


	/// <summary>
	/// Write-only switch applied to every object in m_missionInfoUi.
	/// </summary>
	private bool DispMissionInfoUi
	{
		set{
			for (int i = 0; i < m_missionInfoUi.Length; ++i) {
				m_missionInfoUi [i].SetActive (value);
			}
		}
	}

	/// <summary>
	/// Toggles the colliders cached in Start.
	/// </summary>
	private bool ColliderEnable
	{
		set{
			for (int i = 0; i < m_colliders.Length; ++i) {
				m_colliders [i].enabled = value;
			}
		}
	}

	private void RegistWidgetColor()
	{
		UIWidget[] widgets = this.gameObject.GetComponentsInChildren<UIWidget> ();
		
		m_widgetColorDict = new Dictionary<UIWidget, Color> ();
		foreach (UIWidget widget in widgets) {
			m_widgetColorDict.Add (widget, widget.color);
		}
	}
	
	private void RefreshColorWidgets()
	{
		// Nothing is restored if Awake has not built the dictionary yet.
		if (m_widgetColorDict == null) {
			return;
		}
		
		foreach (var pair in m_widgetColorDict) {
			pair.Key.color = pair.Value;
		}
	}
}
