/*
 * Builds and runs the in-mission pause menu. Once quest data exists, Update calls CreateList,
 * which filters m_menuInfo by build type and mission, creates one row per kept entry, and wires
 * each row's select and checkbox callbacks back to ListItemSelectCB and ListItemCheckBoxCB.
 * PauseSwitch shows and hides the menu through ListVisible, which also caches the background
 * sprite and collider that Update, ChangeDepth and layout mode rely on. ButtonLayout toggles a
 * layout-edit mode across the scene's FreeLayoutScript, FreeLayoutPad and FreeLayoutButtons
 * objects and raises their widget depths above the background. Panel positions follow the screen
 * orientation, and SetCondition fills the success and failure labels from constant-table text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
	public GameObject	m_menuItem;
	public GameObject	m_listObj;
	public GameObject	m_listGrid;
	public GameObject	m_background;
	public BackKey		m_bg_BackKey;
	public GameObject	m_layoutMsg;
	public PauseMenuUseItem m_pauseMenuUseItem;

	/// <summary>
	/// Pairs a title with the Destination that picks its behavior; the title is shown on the row
	/// and is also used for title-based filtering.
	/// </summary>
	[System.Serializable]
	public class MenuInfo{
		public string m_menuTitle;
		public Destination m_destination;
	}

	public MenuInfo[] m_menuInfo;

	/// <summary>
	/// Holds one slot per m_menuInfo entry, at the same index; slots for filtered-out entries stay
	/// null.
	/// </summary>
	private GameObject[] m_listItems;

	/// <summary>
	/// True while layout-edit mode is on; only ButtonLayout flips it.
	/// </summary>
	private bool		 m_isLayout;
    private bool         m_isFirstUpdate;
	private UISprite	m_backgroundSprite;
	private BoxCollider	m_backgroundCollider;

	public float m_layoutTopLimit = 120.0f;

	public GameObject m_list;
	public GameObject m_success;
	public GameObject m_failure;
	public GameObject m_useItem;

	/// <summary>
	/// In Update, index 0 of each position array is used for portrait and index 1 for landscape.
	/// </summary>
	public Vector3[] m_listPos;
	public Vector3[] m_successPos;
	public Vector3[] m_failurePos;
	public Vector3[] m_useItemPos;
	
	/// <summary>
	/// The last orientation applied; Update repositions the panels only when ScreenInformation
	/// reports a different one.
	/// </summary>
	private ScreenInformation.Orientation m_currentOrientation;
	
	public UILabel m_successLabel;
	public UILabel m_failureLabel;

    public GameObject   m_playersInformationRoot;

	/// <summary>
	/// Rows store these values as ints in uniqID, and the callbacks cast them back. Unity also
	/// serializes enum fields as ints, so reordering members changes what existing m_menuInfo
	/// entries map to.
	/// </summary>
	public enum Destination{
		KeepAiming,
		CameraCentering,
		ScreenOrientation,
		Layout,
		LayoutReset,
		Abort,
		PlayerTeam100000,
		NoDamagePlayerTeam,
		OneDamagePlayerTeam,
		DestroyPlayerTeam,
		Player100000,
		DestroyPlayer,
		DyingPlayer,
		DestroyEnemys,
		NoDamageEnemys,
		OneDamageEnemys,
		AlwaysSPFullCharge,
		SPFullCharge,
		SP0,
		QuestTimerPause,
		QuestTimerRest5min,
		QuestTimerRest1min,
		QuickClear,
		DropItem,
		StunPlayer,
		ButtonOff,
		DispAIParam,
		DisableEnemyMove,
		DisableEnemyAttack,
		PhotoPauseMode,
		StopPartner,
		DispPilotParam,
		AutoQuestPlay,
		EnableFreeBurst,
		BurstUnlimitedUse
	}

	// Use this for initialization
	void Start(){
		m_pauseMenuUseItem.SetUseItem(StorageData.SortieItemId);
	}
	
	//-----------------------------------------------
	private static PauseMenu m_instance = null;
	/// <summary>
	/// Finds the scene's PauseMenu on first use and caches it. If the cached object is destroyed,
	/// Unity's null comparison makes this search again.
	/// </summary>
	public static PauseMenu Ref{
		get{
			if( m_instance == null ){
				m_instance = FindObjectOfType<PauseMenu>();
			}
			return m_instance;
		}
	}

	//-------------------------------------------
	public bool IsLayoutMode{
		get{ return m_isLayout;	}
	}

	public bool IsPadFixedMode{
		get{ return StorageData.m_isPadFixed; }
	}

	// Update is called once per frame
	void Update(){
		// CreateList runs once, on the first frame in which PhotonStageManager and its quest data
		// exist; m_isFirstUpdate keeps it from running again.
		if(!m_isFirstUpdate &&
			PhotonStageManager.Ref != null &&
			PhotonStageManager.Ref.m_questData != null){
			m_isFirstUpdate = true;
			CreateList();
		}

		// Keeps the background BoxCollider the same width and height as its sprite. The sprite and
		// collider are cached by ListVisible, so ListVisible must have run before this point.
		if(m_backgroundSprite.width != m_backgroundCollider.size.x ||
			m_backgroundSprite.height != m_backgroundCollider.size.y)
		{
			m_backgroundCollider.size = new Vector3( m_backgroundSprite.width, m_backgroundSprite.height, m_backgroundCollider.size.z);
		}

		// Moves the list, success, failure and item panels only when the orientation changes;
		// orientation values other than these two leave them where they are.
		if(m_currentOrientation != ScreenInformation.orientation)
		{
			m_currentOrientation = ScreenInformation.orientation;

			switch(m_currentOrientation)
			{
				case ScreenInformation.Orientation.Portrait:
					m_list.transform.localPosition = m_listPos[0];
					m_success.transform.localPosition = m_successPos[0];
					m_failure.transform.localPosition = m_failurePos[0];
					m_useItem.transform.localPosition = m_useItemPos[0];
				break;
				case ScreenInformation.Orientation.Landscape:
					m_list.transform.localPosition = m_listPos[1];
					m_success.transform.localPosition = m_successPos[1];
					m_failure.transform.localPosition = m_failurePos[1];
					m_useItem.transform.localPosition = m_useItemPos[1];
				break;
			}
		}
	}


	//-------------------------------------------
	private void CreateList(){
		// cnt counts only the rows actually created, so rows stay evenly spaced even when entries
		// are skipped.
		int cnt = 0;
		m_listItems = new GameObject[ m_menuInfo.Length ];
		for( int i = 0; i < m_menuInfo.Length; i++){
			// Release builds keep only the ScreenOrientation, Layout, LayoutReset and Abort
			// entries.
			if(!Debug.isDebugBuild)
			{
				switch( m_menuInfo[i].m_destination )
				{
				case Destination.ScreenOrientation:
				case Destination.Layout:
				case Destination.LayoutReset:
				case Destination.Abort:
					break;
				default:
					continue;
				}
			}

			if(Debug.isDebugBuild)
			{
				// Debug builds that are online or in a multi mission keep only the entries listed
				// here; offline single missions in debug builds keep every entry.
				if(!PhotonNetwork.offlineMode || StorageData.isMultiMission())
				{
					switch( m_menuInfo[i].m_destination ) {
						case Destination.Layout:
						case Destination.LayoutReset:
						case Destination.Abort:
						case Destination.NoDamagePlayerTeam:
						case Destination.OneDamagePlayerTeam:
						case Destination.DestroyPlayerTeam:
						case Destination.Player100000:
						case Destination.DestroyPlayer:
						case Destination.DestroyEnemys:
						case Destination.NoDamageEnemys:
						case Destination.OneDamageEnemys:
						case Destination.SPFullCharge:
						case Destination.QuestTimerPause:
						case Destination.QuestTimerRest5min:
						case Destination.QuestTimerRest1min:
						case Destination.DropItem:
						case Destination.StunPlayer:
						case Destination.ButtonOff:
						case Destination.DispAIParam:
						case Destination.DisableEnemyMove:
						case Destination.DisableEnemyAttack:
						case Destination.DispPilotParam:
						case Destination.BurstUnlimitedUse:
							break;
						default:
							continue;
					}
				}
			}

			// Without the mission manager's debug UI, and when StorageData.CheckMissionZero holds,
			// two kinds of entry are dropped: the one whose title equals the first string and any
			// whose title starts with the second. Matching here is by title text, not by
			// Destination.
			if(!MissionManager.Ref.m_debugUI && StorageData.CheckMissionZero() &&
				(	m_menuInfo[i].m_menuTitle == "あきらめる" ||
					m_menuInfo[i].m_menuTitle.StartsWith("ボタンレイアウト") )){
				continue;
			}

			m_listItems[ i ] = Instantiate( m_menuItem ) as GameObject;
			m_listItems[ i ].transform.parent = m_listGrid.transform;
			m_listItems[ i ].transform.localScale = new Vector3( 1, 1, 1 );
			m_listItems[ i ].transform.localRotation = Quaternion.Euler( Vector3.zero );
			// Rows stack downward, 92 units apart, starting from y = 152. For example, the third
			// created row (cnt = 2) sits at 152 - 184 = -32.
			m_listItems[ i ].transform.localPosition = new Vector3( 0, 152 + cnt * (-92), 0 );
			// The row shows its title through a text texture or its label. uniqID carries the
			// Destination back into both callbacks.
			PauseMenuSelectItem item = m_listItems[ i ].GetComponent<PauseMenuSelectItem>();
			item.setTextTexture(m_menuInfo[i].m_menuTitle);
			item.LabelText = m_menuInfo[i].m_menuTitle;
			item.uniqID = (int)m_menuInfo[i].m_destination;
			item.itemSelectCB = ListItemSelectCB;
			item.itemCheckBoxCB = ListItemCheckBoxCB;
			cnt++;
		}
		// Once the list exists, pushes the saved orientation option to ScenePrefabOption.
		SetScreenOrientation();

		// With auto quest play on, turns on the quest timer's debug pause if it is not already on.
		if(StorageData.AutoQuestPlay && !QuestGuide.Ref.m_isDebugTimePause ){
			QuestGuide.Ref.ChangeDebugTimePause();
		}
    }

    public void SetListActive(bool isActive){
	    if(m_listObj != null) {
		    m_listObj.SetActive(isActive);
	    }
    }
    
	public void SetCondition(){
		int questId = StorageData.m_sortieMissionId;
		if(questId <= 0){
			questId = PhotonStageManager.Ref.m_questData.m_no;
		}
		// Success text comes from ActionConstData row 192 + condition - 1 and failure text from
		// row 210 + condition - 1. For example, condition 3 reads rows 194 and 212.
		int clearCondition = (int)StorageData.GetMissionClearCondition();
		int param = StorageData.GetMissionClearConditionParam();
		string cond = CsvbManager.ActionConstData[192 + clearCondition - 1].m_valueS;
		// A positive limit time in the mission start info adds a prefix to the success text,
		// except for the TimeClear condition. The prefix is added before LanguageManager.getText,
		// so getText receives the prefixed string.
		if(StorageData.m_missionStartInfo != null && StorageData.m_missionStartInfo.limit_time > 0 && (QuestData.MissionClearCondition)clearCondition != QuestData.MissionClearCondition.TimeClear){
			cond = "制限時間内に" + cond;
		}
		cond = LanguageManager.getText(cond);
		// After localization, the clear-condition parameter is substituted into both texts by the
		// two UtilityScript calls.
		cond = UtilityScript.CustomMessageSetInt(cond, param);
		cond = UtilityScript.CustomMessageSetMsmName(cond, param);
		m_successLabel.text = cond;
		
		string fail = CsvbManager.ActionConstData[210 + clearCondition - 1].m_valueS;
		fail = LanguageManager.getText(fail);
		fail = UtilityScript.CustomMessageSetInt(fail, param);
		fail = UtilityScript.CustomMessageSetMsmName(fail, param);
		m_failureLabel.text = fail;
	}

	/// <summary>
	/// Destinations without a case here do nothing when selected. KeepAiming toggles only in debug
	/// builds.
	/// </summary>
	private void ListItemSelectCB(int uniqId){
		switch( (Destination)uniqId ){
		case Destination.Layout:
			ButtonLayout();
			break;
		case Destination.LayoutReset:
			ButtonLayoutReset();
			break;
		case Destination.KeepAiming:
			if( Debug.isDebugBuild ) {
				StorageData.m_keepAiming = !StorageData.m_keepAiming;
			}
			break;

		// Flips the saved orientation option, writes the app save, then applies the option to
		// ScenePrefabOption.
		case Destination.ScreenOrientation:
			StorageData.saveData.m_appData.m_optionEnableScreenOrientation = 
				!StorageData.saveData.m_appData.m_optionEnableScreenOrientation;
			StorageData.SaveApp();
			SetScreenOrientation();
			break;

		case Destination.Abort:
			// Abort is ignored until the tutorial flag reaches FINAL_TUTORIAL_STEP. With the debug
			// UI on it leaves at once; otherwise GiveUpDiaLog asks for confirmation first.
			if(StorageData.saveData.m_appData.m_tutorialFlag < StorageData.FINAL_TUTORIAL_STEP){
				return;
			}
			if(MissionManager.Ref.m_debugUI)
			{
				MissionManager.Ref.LeavingButtonOfPauseCB();
			}else
			{
				GiveUpDiaLog();
			}
			break;

		case Destination.PhotoPauseMode:
			// Photo pause mode is entered only here and hides the menu; PauseSwitch clears the
			// flag when the game resumes.
			if( !MissionManager.Ref.m_debugPhotoPause ) {
				MissionManager.Ref.m_debugPhotoPause = true;
				ListVisible(false);
			}
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Reports whether a row's checkbox shows as on. It starts false, so any Destination without a
	/// case, and any debug-only case in a release build, reports off.
	/// </summary>
	private void ListItemCheckBoxCB(int uniqId, out bool checkBox){
		checkBox = false;

		switch( (Destination)uniqId ){
		case Destination.Layout:
			break;
		case Destination.LayoutReset:
			break;
		case Destination.KeepAiming:
			if( Debug.isDebugBuild ) {
				checkBox = StorageData.m_keepAiming;
			}
			break;

		case Destination.ScreenOrientation:
			checkBox = StorageData.saveData.m_appData.m_optionEnableScreenOrientation;
			break;
		
		case Destination.Abort:
			break;
			
		case Destination.PlayerTeam100000:
			if( Debug.isDebugBuild ) {
				checkBox = MissionManager.Ref.m_debugPlayerTeam100000;
			}
			break;
		case Destination.NoDamagePlayerTeam:
			if( Debug.isDebugBuild ) {
				// The NoDamage and OneDamage rows share one StorageData value: 0 marks the
				// no-damage row and 1 the one-damage row, so at most one of the pair shows as on.
				checkBox = ( StorageData.m_enablePlayersNoDamage == 0 );
			}
			break;
		case Destination.OneDamagePlayerTeam:
			if( Debug.isDebugBuild ) {
				checkBox = ( StorageData.m_enablePlayersNoDamage == 1 );
			}
			break;
		case Destination.DestroyPlayerTeam:
			break;
		case Destination.Player100000:
			if( Debug.isDebugBuild ) {
				checkBox = MissionManager.Ref.m_debugPlayer100000;
			}
			break;
		case Destination.DestroyPlayer:
			break;
		case Destination.DyingPlayer:
			break;
		case Destination.DestroyEnemys:
			break;
		case Destination.NoDamageEnemys:
			if( Debug.isDebugBuild ) {
				checkBox = ( StorageData.m_enableEnemysNoDamage == 0 );
			}
			break;
		case Destination.OneDamageEnemys:
			if( Debug.isDebugBuild ) {
				checkBox = ( StorageData.m_enableEnemysNoDamage == 1 );
			}
			break;
		case Destination.AlwaysSPFullCharge:
			if( Debug.isDebugBuild ) {
				checkBox = MissionManager.Ref.m_isAlwaysSpFull;
			}
			break;
		case Destination.SPFullCharge:
			break;
		case Destination.SP0:
			break;
		case Destination.QuestTimerPause:
			if( Debug.isDebugBuild ) {
				checkBox = QuestGuide.Ref.m_isDebugTimePause;
			}
			break;
		case Destination.QuestTimerRest5min:
			break;
		case Destination.QuestTimerRest1min:
			break;
		case Destination.QuickClear:
			break;
		case Destination.DropItem:
			break;
		case Destination.StunPlayer:
			break;
		case Destination.CameraCentering:
			if( Debug.isDebugBuild ) {
				checkBox = StorageData.m_cameraCentering;
			}
			break;
		case Destination.ButtonOff:
			// ButtonOff reads its flag in every build type, unlike the debug-gated cases around
			// it.
			checkBox = StorageData.m_dispPlayButton;
			break;
		case Destination.DispAIParam:
			if( Debug.isDebugBuild ) {
				checkBox = SimpleInformation.GetDispEnemyParam();
			}
			break;
		case Destination.DisableEnemyMove:
			// These three rows read inverted flags from a SingleMissionManager found among this
			// object's parents; if none is found they report off.
			SingleMissionManager missionManager1 = GetComponentInParent<SingleMissionManager>();
			if( missionManager1 != null ){
				checkBox = !missionManager1.m_enableMoveEnemys;
			}
			break;
		case Destination.DisableEnemyAttack:
			SingleMissionManager missionManager2 = GetComponentInParent<SingleMissionManager>();
			if( missionManager2 != null ){
				checkBox = !missionManager2.m_enableShotEnemys;
			}
			break;
		case Destination.StopPartner:
			SingleMissionManager missionManager3 = GetComponentInParent<SingleMissionManager>();
			if( missionManager3 != null ){
				checkBox = !missionManager3.m_enableAttackPatners;
			}
			break;
		case Destination.DispPilotParam:
			if( Debug.isDebugBuild ) {
				checkBox = SimpleInformation.GetDispPilotParam();
			}
			break;
		case Destination.AutoQuestPlay:
			if( Debug.isDebugBuild ) {
				checkBox = StorageData.AutoQuestPlay;
			}
			break;
		case Destination.EnableFreeBurst:
			if( Debug.isDebugBuild ) {
				checkBox = StorageData.EnableFreeBurst;
			}
			break;
		case Destination.BurstUnlimitedUse:
			if( Debug.isDebugBuild ) {
				checkBox = StorageData.BurstUnlimiteeUse;
			}
			break;
		}
	}

	/// <summary>
	/// Leaves layout mode first, so layout editing never outlives the menu. Caches the background
	/// sprite and collider if they are not cached yet. Buttons under m_playersInformationRoot are
	/// disabled while the menu shows and re-enabled when it hides.
	/// </summary>
	public void ListVisible( bool flag ){
        if( m_isLayout ){
			ButtonLayout();
		}
		m_listObj.SetActive( flag );
		m_background.SetActive( flag );

		if(m_backgroundCollider == null ||
			m_backgroundSprite == null)
		{
			m_backgroundSprite = m_background.GetComponent<UISprite>();
			m_backgroundCollider = m_background.GetComponent<BoxCollider>();
		}

        Button[] buttons = m_playersInformationRoot.GetComponentsInChildren<Button>();

        if(buttons != null && buttons.Length > 0)
        {
            foreach(Button button in buttons)
            {
                button.enabled = !flag;
            }
        }
	}

	private void VirtualPadFixed(){
		StorageData.m_isPadFixed = !StorageData.m_isPadFixed;
	}

	/// <summary>
	/// Toggles layout mode: shows the layout message and hides the list, or the reverse. m_isLayout
	/// must flip before ChangeDepth runs, because ChangeDepth reads it to decide whether to raise
	/// or lower depths. The back key on the background is enabled only in layout mode.
	/// </summary>
	public void ButtonLayout(){
		FreeLayoutScript[] layouts = FindObjectsOfType<FreeLayoutScript>();
		m_isLayout = !m_isLayout;
		m_layoutMsg.SetActive( m_isLayout );
		m_listObj.SetActive( !m_isLayout );

		if(!m_isLayout)
		{
			// Leaving layout mode sets the stored UI layout string in the app save data to
			// string.Empty.
			StorageData.saveData.m_appData.m_uiLayout = string.Empty;
		}

		for( int i = 0; i < layouts.Length; i++ ){
			layouts[i].ChangeMode( m_isLayout );
			ChangeDepth<FreeLayoutScript,UISprite>(layouts[i]);
			ChangeDepth<FreeLayoutScript,UILabel>(layouts[i]);
		}

		FreeLayoutPad[] layoutsPad = FindObjectsOfType<FreeLayoutPad>();
		for( int i = 0; i < layoutsPad.Length; i++ ){
			layoutsPad[i].ChangeMode( m_isLayout );
			ChangeDepth<FreeLayoutPad,UISprite>(layoutsPad[i]);
			ChangeDepth<FreeLayoutPad,UILabel>(layoutsPad[i]);
		}

		FreeLayoutButtons[] layoutButtons = FindObjectsOfType<FreeLayoutButtons>();
		for( int i = 0; i < layoutButtons.Length; i++ ){
			layoutButtons[i].ChangeMode( m_isLayout );
			ChangeDepth<FreeLayoutButtons,UISprite>(layoutButtons[i]);
			ChangeDepth<FreeLayoutButtons,UILabel>(layoutButtons[i]);
		}
		m_bg_BackKey.enabled = m_isLayout;
	}

	/// <summary>
	/// Shifts every T widget under the layout object by background depth + 1: up when entering
	/// layout mode, down when leaving. For example, with background depth 5 a widget at 2 goes to 8
	/// and back to 2, provided the background depth does not change in between. Leaving also resets
	/// widget color to white on objects that carry a PauseSwitch.
	/// </summary>
	private void ChangeDepth<LayoutScriptT, T>(LayoutScriptT Layout) where LayoutScriptT:MonoBehaviour where T:UIWidget{
		T[] widgets = Layout.GetComponentsInChildren<T>();
		for(int j=0; j < widgets.Length; j++)
		{
			if(m_isLayout)
			{
				widgets[j].depth += m_backgroundSprite.depth + 1;
			}else
			{
				widgets[j].depth -= m_backgroundSprite.depth + 1;
				if(Layout.GetComponent<PauseSwitch>() != null && widgets[j] != null)
				{
					widgets[j].color = Color.white;
				}
			}
		}
	}

	/// <summary>
	/// Resets the saved UI layout to its initial values, then has each FreeLayoutScript reload
	/// through Load2; pads and button groups are not reloaded here.
	/// </summary>
	public void ButtonLayoutReset(){
		StorageData.saveData.m_appData.InitializeUILayout();
		FreeLayoutScript[] layouts = FindObjectsOfType<FreeLayoutScript>();
		for( int i = 0; i < layouts.Length; i++ ){
			layouts[i].Load2();
		}
	}

	/// <summary>
	/// Flips the play-button display flag and copies it to MSChangeScript, SPButton and
	/// ControlSwitch.
	/// </summary>
	private void PlayButtonEnable(){
		StorageData.m_dispPlayButton = !StorageData.m_dispPlayButton;
		MSChangeScript.m_disp = StorageData.m_dispPlayButton;
		SPButton.m_disp = StorageData.m_dispPlayButton;
		ControlSwitch.Ref.m_disp = StorageData.m_dispPlayButton;

	}

	/// <summary>
	/// Flips the attack-button flag and shows or hides NormalAttack; if the game is paused, its
	/// controller is also suspended.
	/// </summary>
	private void AttackButtonEnable(){
		StorageData.m_dispAttackButton = !StorageData.m_dispAttackButton;
		NormalAttack.Ref.gameObject.SetActive( StorageData.m_dispAttackButton );
		if( GlobalGameTimeManager.Instance.IsPause ) {
			NormalAttack.Ref.GetComponent<UIButtonControllerScript>().suspend = true;
		}
	}

	/// <summary>
	/// Exits layout mode if it is on and does nothing otherwise.
	/// </summary>
	public void LayoutFinish(){
		if( m_isLayout ){
			ButtonLayout();
		}
	}
	
	public void UseSortieItem(){
		m_pauseMenuUseItem.UseItem();
	}

	//------------------------------------------------------
	private void DelMenuInfo(string delname ){
		List<MenuInfo> list = new List<MenuInfo>(m_menuInfo);
		for( int i=0; i < list.Count; i++ ){
			if( delname == list[i].m_menuTitle ){
				list.RemoveAt( i );
				break;
			}
		}
		m_menuInfo = list.ToArray();
	}

	//-------------------------------------------
	private void GiveUpDiaLog(){
		CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
		setting.SetMessage( "現在のクエストをあきらめ、\nクエスト選択画面に戻ります\nよろしいですか？\n[FF6464]※クエスト開始前の状態に戻ります\n※使用したアイテムは戻りません" );
		
		string[] buttons = { "OK", "CANCEL" };
		CommonMessageDialogScript.DialogSetting.ButtonColor[] colors = new CommonMessageDialogScript.DialogSetting.ButtonColor[]{
			CommonMessageDialogScript.DialogSetting.ButtonColor.Red,
			CommonMessageDialogScript.DialogSetting.ButtonColor.Blue
		};
		EventDelegate.Callback[] callbacks = new EventDelegate.Callback[]{
			() => {
				QuickRepairCapsule.initRepairHistory();
				MissionManager.Ref.LeavingButtonOfPauseCB();
			},
			() => {}
		};
		
		setting.SetButton(2, buttons, colors, callbacks);
		CommonMessageDialogScript.Ref.OpenDialog(setting);
	}
	
	//--------------------------------------------------------------
	private void SetScreenOrientation()
	{
		// If the scene has no ScenePrefabOption, the saved orientation option is not applied.
		if( ScenePrefabOption.Ref == null ){
			return;
		}
		ScenePrefabOption.Ref.m_screenRotation = StorageData.saveData.m_appData.m_optionEnableScreenOrientation;
	}
}
