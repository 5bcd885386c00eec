/*
 * Shows a detail panel for one gacha result item and sends the OK button back to the calling scene
 * or on to MyPage. Mobile suit items get a UnitInfo panel and other types get a PilotInfo panel,
 * with each looked up in master-data dictionaries that Start builds. When the stored result holds
 * exactly one item, Start first refreshes the matching owned-item list from the server through the
 * chained UpdateSaveData steps, and only then shows the bonus dialog and builds the panel.
 * Otherwise it builds the panel straight away from the item that a caller stored through the
 * static GashaResultItem setter. Update calls ScreenDisplay once, a short wait after the panel is
 * built.
 */
using UnityEngine;
using System.Collections.Generic;

public class GashaResultInfo : MonoBehaviour {
	
	/// <summary>
	/// Static so that another scene can set it before pushing this one. Invalid means no caller
	/// scene was given, and OkButtonCB then opens the result webview and goes to MyPage.
	/// </summary>
	private static SceneNo m_beforeSceneNo = SceneNo.Invalid;
	public static SceneNo BeforeSceneNo{
		set{ m_beforeSceneNo = value; }
	}
	
	public GameObject m_titleBoardPrefab;
	public Transform  m_topRoot;
	public Transform  m_centerRoot;
	public Vector3    m_titleBoardPos = new Vector3(0f, -162f, 0f);
	
	private TitleBoard m_titleBoardScript;

	/// <summary>
	/// Static, so a value set before the scene loads is still here in Start. For a single-item
	/// result, Start overwrites it with m_items[0].
	/// </summary>
	private static StorageData.GashaResultItem m_gashaResultItem;
	public static StorageData.GashaResultItem GashaResultItem{
		set{ m_gashaResultItem = value; }
	}
	
	/// <summary>
	/// Adds up Time.deltaTime in Update until it exceeds m_waitTime.
	/// </summary>
	private float m_currentWaitTime = 0.0f;
	public  float m_waitTime = 0.1f;

	/// <summary>
	/// Set by GetGashaResultInfo. Update clears it after it calls ScreenDisplay once.
	/// </summary>
	private bool m_screenAnimePlay = false;
	
	public GameObject m_unitInfoPrefab;
	public GameObject m_pilotInfoPrefab;

	/// <summary>
	/// Master data keyed by ms_mst_id and pilot_mst_id. Both are filled in Start before any panel
	/// is built.
	/// </summary>
	private Dictionary<int, GssSiteSystem.GameConnectProt.s_ms_base_param> m_msDic;
	private Dictionary<int, GssSiteSystem.GameConnectProt.s_pilot_base_param> m_piDic;

	/// <summary>
	/// Set by OkButtonCB when going back to GashaResultTen, so that OnDestroy skips re-enabling
	/// shortcut keys.
	/// </summary>
	private bool m_isNextSceneGashaTen = false;

	#region [.bg]

	/// <summary>
	/// Current step of UpdateSaveData: 0 is mobile suit list, 1 is pilot list, 2 is parts list, and
	/// 3 shows the dialog and the panel.
	/// </summary>
	private int m_updateSaveDataProgress = 0;

	#endregion 

	private void Start() {
		
		// TitleBoard .
		GameObject go = Instantiate(m_titleBoardPrefab) as GameObject;
		go.transform.parent           = m_topRoot;
		go.transform.localPosition    = m_titleBoardPos;
		go.transform.localScale       = Vector3.one;
		
		m_titleBoardScript = go.GetComponent<TitleBoard>();
		// The board itself is hidden, and only the title and button setup are applied.
		m_titleBoardScript.SetButtonType( TitleBoard.ButtonType.NoItemAndNoBack, string.Empty );
		
		m_titleBoardScript.m_boardObj.SetActive( false );
		m_titleBoardScript.SetTitle( "ガシャ獲得", null );
		
		// Shortcut keys and the item button stay off while the result is shown. OnDestroy turns
		// shortcut keys back on.
		ResidentUIManager.Ref.ShortcutKeyActiveSwitch( false, false );
		TitleBoard.Ref.ItemButtonSuspend( true );
		
		m_msDic = new Dictionary<int, GssSiteSystem.GameConnectProt.s_ms_base_param>();
		foreach (GssSiteSystem.GameConnectProt.s_ms_base_param param in StorageData.saveData.m_masterDataMsm) {
			// Dictionary.Add throws ArgumentException if two master entries share an id.
			m_msDic.Add (param.ms_mst_id, param);
		}
		
		m_piDic = new Dictionary<int, GssSiteSystem.GameConnectProt.s_pilot_base_param> ();
		foreach (GssSiteSystem.GameConnectProt.s_pilot_base_param param in StorageData.saveData.m_masterDataPilot) {
			m_piDic.Add (param.pilot_mst_id, param);
		}

		// A single draw refreshes save data and runs the auto team check here. The panel is built
		// later, by UpdateSaveData step 3.
		if (StorageData.m_gashaResult.m_gashaDataNum == 1) {
			m_gashaResultItem = StorageData.m_gashaResult.m_items[0];

			UpdateSaveData();

			StorageData.OnResponseAutoTeamSetting responseCb = delegate() {};
			StorageData.CheckTeamAutoWingSet(responseCb);
		} else {
			GetGashaResultInfo();
		}
	}
	
	private void Update() {
		
		if( m_screenAnimePlay == true ){
			// Example: with m_waitTime 0.1 and deltaTime 0.03, the total reaches 0.12 after four
			// frames, so the fifth Update calls ScreenDisplay.
			if( m_currentWaitTime > m_waitTime ){
				ScreenSwitchingDirecting.Ref.ScreenDisplay();
				m_screenAnimePlay = false;
			}else{
				m_currentWaitTime = m_currentWaitTime + Time.deltaTime;
			}
		}
	}

	void OnDestroy(){
		
		// Reset so that a later entry without a caller defaults to the MyPage route.
		m_beforeSceneNo = SceneNo.Invalid;

		// Only a single draw clears the shared result here. A multi-item result is left in place
		// for GashaResultTen.
		if( StorageData.m_gashaResult.m_gashaDataNum == 1 ){
			StorageData.m_gashaResult = null;
			ResidentUIManager.Ref.ShortcutkeySuspend( false );
		}else if( m_isNextSceneGashaTen == false ){
			ResidentUIManager.Ref.ShortcutkeySuspend( false );
		}
	}

	private void GetGashaResultInfo() {
		// Starts the Update wait before ScreenDisplay.
		m_screenAnimePlay = true;

		// Msm items take the unit panel. Every other type takes the pilot panel.
		if (m_gashaResultItem.m_type == StorageData.ItemType.Msm) {
			CreateGashaResultMsInfo();
		} else {
			CreateGashaResultPilotInfo();
		}
	}

	/// <summary>
	/// Places the panel under m_centerRoot at 40 units below center. The dictionary indexer throws
	/// KeyNotFoundException if the item id has no master entry.
	/// </summary>
	private void CreateGashaResultMsInfo() {
		GameObject go = Instantiate(m_unitInfoPrefab) as GameObject;
		go.transform.parent           = m_centerRoot;
		go.transform.localScale       = Vector3.one;
		go.transform.localRotation    = Quaternion.identity;
		go.transform.localPosition	  = new Vector3(0.0f, -40f, 0.0f);
		
		TickerUpdate ticker = go.GetComponent<TickerUpdate> ();
		// Calls ManualDelete on the panel's TickerUpdate and turns off its m_autoAdd.
		ticker.ManualDelete ();
		ticker.m_autoAdd = false;

		UnitInfo script = go.GetComponent<UnitInfo> ();
		script.EnableSpSkill (true);
		script.SetParameter( m_msDic[ m_gashaResultItem.m_id ], 1 );
		
	}

	private void CreateGashaResultPilotInfo() {
		GameObject go = Instantiate(m_pilotInfoPrefab) as GameObject;
		go.transform.parent           = m_centerRoot;
		go.transform.localScale       = Vector3.one;
		go.transform.localRotation    = Quaternion.identity;
		go.transform.localPosition	  = new Vector3(0.0f, -40f, 0.0f);
		
		TickerUpdate ticker = go.GetComponent<TickerUpdate> ();
		ticker.ManualDelete ();
		ticker.m_autoAdd = false;

		PilotInfo script = go.GetComponent<PilotInfo> ();
		script.EnableSpSkill (true);
		script.EnableSense (true);
		script.SetParameter( m_piDic[ m_gashaResultItem.m_id ] );
	}
	
	// OK.
	public void OkButtonCB() {
		
		// With no caller scene, the result webview is opened if a URL exists, then MyPage is
		// pushed. ScreenHide calls NextScene to destroy this scene once hiding finishes.
		if( m_beforeSceneNo == SceneNo.Invalid ){
			
			CBwv_GashaTop();
			SceneManager.Push( SceneNo.MyPage );
			ScreenSwitchingDirecting.Ref.ScreenHide( NextScene );
		}else{
			
			// Going back to the list keeps m_gashaResult alive, and OnDestroy reads this flag.
			if( m_beforeSceneNo == SceneNo.GashaResultTen ){
				m_isNextSceneGashaTen = true;
			}
			SceneManager.Push( m_beforeSceneNo );
			ScreenSwitchingDirecting.Ref.ScreenHide( NextScene );
		}
	}

	/// <summary>
	/// Builds the page address from the result's m_url plus the user id and auth key. A null m_url
	/// opens nothing.
	/// </summary>
	private void CBwv_GashaTop() {

		if (StorageData.m_gashaResult.m_url == null) {
			return ;
		}

		GssSiteSystem.GameConnectUrlmake makeURL = new GssSiteSystem.GameConnectUrlmake();
		string url = makeURL.makeURI(StorageData.m_gashaResult.m_url, StorageData.MyUserId, StorageData.MyUserAuthKey);
		WebviewDispOn(url);
		
		makeURL = null;
	}

	// webview.
	private void WebviewDispOn(string url)
	{
		// Null or empty URLs are ignored, and a webview that is already shown is not reopened.
		if(!string.IsNullOrEmpty(url))
		{
			DispLog.D("Webview URL opened", true);
			if (!UIWebViewScript.IsDisp)
			{
				UIWebViewScript.OpenWebView(url, true);
			}
		}
	}

	// webview.
	private void WebviewDispOff()
	{
		if (UIWebViewScript.IsDisp)
		{
			UIWebViewScript.CloseWebView();
		}
	}
	
	private void NextScene() {
		SceneManager.CurrentSceneDestroy();
	}

	#region [.bg]
	
	/// <summary>
	/// Each step either sends one server request and resumes from its response handler, or skips
	/// synchronously when the item type does not match. Example for a Pilot item: step 0 skips to
	/// 1, which sends the pilot request; the response moves to 2, which skips to 3, and step 3
	/// shows the dialog and builds the panel.
	/// </summary>
	private void UpdateSaveData() {
		switch (m_updateSaveDataProgress) {
		case 0:
			if ( m_gashaResultItem.m_type != StorageData.ItemType.Msm ) {
				m_updateSaveDataProgress += 1;
				UpdateSaveData ();
				break;
			}
			GssSiteSystem.GameConnectProt.load_all_ms_list_Q lamlq = new GssSiteSystem.GameConnectProt.load_all_ms_list_Q();
			GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_all_ms_list_R>(lamlq, new GssSiteServer.OnResponseFunc(ResponseLoadMsList));
			break;
		case 1:
			if ( m_gashaResultItem.m_type != StorageData.ItemType.Pilot ) {
				m_updateSaveDataProgress += 1;
				UpdateSaveData ();
				break;
			}
			GssSiteSystem.GameConnectProt.load_all_pilot_list_Q lapql = new GssSiteSystem.GameConnectProt.load_all_pilot_list_Q();
			GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_all_pilot_list_R>(lapql, new GssSiteServer.OnResponseFunc(ResponseLoadPilotList));
			break;
		case 2:
			if ( m_gashaResultItem.m_type != StorageData.ItemType.DevelopParts ) {
				m_updateSaveDataProgress += 1;
				UpdateSaveData ();
				break;
			}
			GssSiteSystem.GameConnectProt.load_all_part_list_Q lalq = new GssSiteSystem.GameConnectProt.load_all_part_list_Q();
			GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_all_part_list_R>(lalq, new GssSiteServer.OnResponseFunc(ResponseLoadPartList));
			break;
		case 3:
			gashaOmakeExistsDispDialog();

			GetGashaResultInfo();
			break;
		}
	}
	
	private void ResponseLoadMsList(GssSiteSystem.GameConnect.GssProtocolBase cR)
	{
		global::GssSiteSystem.GameConnectError error = cR._error;
		
		// On a connection error the step is not advanced, so the chain does not reach step 3
		// through this response.
		if(error != GssSiteSystem.GameConnectError.NONE)
		{
			return ;
		}
		
		GssSiteSystem.GameConnectProt.load_all_ms_list_R body = (GssSiteSystem.GameConnectProt.load_all_ms_list_R) cR;
		// Only result 1 replaces the stored list. Other values keep the old list but still advance
		// the step.
		if (body.result == 1) {
			StorageData.m_msSaveDataList = new List<GssSiteSystem.GameConnectProt.s_ms_save_data>( body.ms_array );
		}

		m_updateSaveDataProgress += 1;
		UpdateSaveData();
	}
	
	private void ResponseLoadPilotList(GssSiteSystem.GameConnect.GssProtocolBase cR)
	{
		global::GssSiteSystem.GameConnectError error = cR._error;
		
		if(error != GssSiteSystem.GameConnectError.NONE)
		{
			return ;
		}
		
		GssSiteSystem.GameConnectProt.load_all_pilot_list_R body = (GssSiteSystem.GameConnectProt.load_all_pilot_list_R) cR;
		if (body.result == 1) {
			StorageData.m_pilotSaveDataList = new List<GssSiteSystem.GameConnectProt.s_pilot_save_data>( body.pilot_array );
		}

		m_updateSaveDataProgress += 1;
		UpdateSaveData();
	}
	
	private void ResponseLoadPartList(GssSiteSystem.GameConnect.GssProtocolBase cR)
	{
		global::GssSiteSystem.GameConnectError error = cR._error;
		
		if(error != GssSiteSystem.GameConnectError.NONE)
		{
			return ;
		}
		
		GssSiteSystem.GameConnectProt.load_all_part_list_R body = (GssSiteSystem.GameConnectProt.load_all_part_list_R) cR;
		if (body.result == 1) {
			StorageData.m_partSaveDataList = new List<GssSiteSystem.GameConnectProt.s_part_save_data>( body.part_array );
		}

		m_updateSaveDataProgress += 1;
		UpdateSaveData();
	}

	private void gashaOmakeExistsDispDialog() {

		int omakeNum = StorageData.m_gashaResult.m_addition_num;
		// The dialog appears only when m_addition_num is positive. Its close callback does
		// nothing.
		if ( omakeNum > 0) {
			CommonMessageDialogScript.Ref.OpenDialog ( "ガシャのおまけが\nプレゼントボックスに送られました", "OK", false, delegate () {} );
		}
	}
	
	#endregion 
}
