/*
 * Shows the icons of a multi-item gacha result with a count label, and long-pressing an icon opens
 * GashaResultInfo for that item. On the first entry, while the static m_isSaveGashaResult is
 * false, Start notes which item types were drawn and refreshes only those lists through the
 * chained UpdateSaveData steps. After that it shows the bonus dialog and loads the icons.
 * Returning from the detail scene finds the flag set and loads the icons directly. OnDestroy
 * clears StorageData.m_gashaResult and re-enables shortcut keys, except when the detail scene was
 * the next scene.
 */
using UnityEngine;

public class GashaResultTen : MonoBehaviour {
	
	public GameObject m_titleBoardPrefab;
	public Transform  m_topRoot;
	public Transform  m_centerRoot;
	public Vector3    m_titleBoardPos = new Vector3(0f, -162f, 0f);

	public delegate void PressCB( int icon_no );

	private TitleBoard m_titleBoardScript;

	private float m_currentWaitTime = 0.0f;
	public  float m_waitTime = 0.1f;

	private bool m_screenAnimePlay = false;
	
	/// <summary>
	/// Per-slot arrays. Slot i shows m_items[i] and uses the same index in each array.
	/// </summary>
	public UITexture[]              m_getGashaIconTextureList;
	public AssetBundleTexture[]     m_getGashaIconABtextureList;
	public UIButton[]               m_getGashaIconButton;
	public LongPressDelegate[]      m_getGashaIconLongPress;
	public OnPressEvent[]           m_getGashaIconOnPress;
	public GameObject[]				m_gatGashaIconEffect;
	public UILabel                  m_getNumLabel;
	
	/// <summary>
	/// Static, so it survives the round trip to GashaResultInfo and prevents a second save-data
	/// refresh.
	/// </summary>
	public static bool m_isSaveGashaResult = false;
	
	/// <summary>
	/// Set by LongPressCB so that OnDestroy keeps the result data for the detail scene.
	/// </summary>
	private bool m_isNextSceneGashaInfo = false;
	
	#region [.bg]
	
	private int m_updateSaveDataProgress = 0;

	/// <summary>
	/// Filled in Start from the drawn item types. Each one decides whether its UpdateSaveData step
	/// sends a request.
	/// </summary>
	private bool m_isGetMs = false;
	private bool m_isGetPilot = false;
	private bool m_isGetPart = false;
	
	#endregion
	
	private void Start() {
		
		// TitleBoard .
		GameObject go = Instantiate(m_titleBoardPrefab) as GameObject;
		go.transform.parent           = m_topRoot;
		go.transform.localPosition    = m_titleBoardPos;
		go.transform.localScale       = Vector3.one;
		
		m_titleBoardScript = go.GetComponent<TitleBoard>();
		m_titleBoardScript.SetButtonType( TitleBoard.ButtonType.NoItemAndNoBack, string.Empty );
		
		m_titleBoardScript.m_boardObj.SetActive( false );
		m_titleBoardScript.SetTitle( "ガシャ獲得", null );
		
		ResidentUIManager.Ref.ShortcutKeyActiveSwitch( false, false );
		TitleBoard.Ref.ItemButtonSuspend( true );
		
		// Joins two localized strings with a full-width space, then replaces {0} with
		// m_gashaDataNum. For example, 10 items give a label ending in the localized count with 10
		// in place of {0}.
		m_getNumLabel.text = LanguageManager.getText( "獲得個数" ) + "　" + LanguageManager.getText( "{0}個" );
		m_getNumLabel.text = m_getNumLabel.text.Replace( "{0}", StorageData.m_gashaResult.m_gashaDataNum.ToString() );

		for (int i = 0; i < m_getGashaIconOnPress.Length; i++) {
			// Copies i so each closure captures its own slot index. The lambda needs its own copy
			// because a for-loop variable is shared across iterations.
			int no = i;
			EventDelegate.Set (m_getGashaIconOnPress [i].onPress, delegate () {LongPressCB (no);});
		}
		
		if( m_isSaveGashaResult == false ){
			
			// One pass over all items. Several items of the same type still cause only one
			// request.
			for( int i = 0 ; i < StorageData.m_gashaResult.m_items.Length ; i++ ){
				if( StorageData.m_gashaResult.m_items[i].m_type == StorageData.ItemType.Msm ){
					m_isGetMs = true;
				}
				else if( StorageData.m_gashaResult.m_items[i].m_type == StorageData.ItemType.Pilot ){
					m_isGetPilot = true;
				}
				else if( StorageData.m_gashaResult.m_items[i].m_type == StorageData.ItemType.DevelopParts ){
					m_isGetPart = true;
				}
			}
			
			UpdateSaveData();
			
			// Set right after the requests start, not after they complete.
			m_isSaveGashaResult = true;
			
			StorageData.OnResponseAutoTeamSetting responseCb = delegate() {};
			StorageData.CheckTeamAutoWingSet(responseCb);
			
		}else{
			
			GetGashaResultInfo();
		}
	}
	
	private void Update() {
		
		if( m_screenAnimePlay == true ){
			if( m_currentWaitTime > m_waitTime ){
				ScreenSwitchingDirecting.Ref.ScreenDisplay();
				m_screenAnimePlay = false;
			}else{
				m_currentWaitTime = m_currentWaitTime + Time.deltaTime;
			}
		}
	}

	void OnDestroy(){

		if( m_isNextSceneGashaInfo == false ){
			
			StorageData.m_gashaResult = null;
			ResidentUIManager.Ref.ShortcutkeySuspend( false );
		}
	}

	private void UpdateSaveData() {
		// Same step order as the single-result scene, but driven by the flags. Example with a
		// mobile suit and a part: step 0 requests, the response moves to 1, which skips to 2,
		// which requests, and that response moves to 3.
		switch (m_updateSaveDataProgress) {
		case 0:
			if (m_isGetMs == false) {
				m_updateSaveDataProgress += 1;
				UpdateSaveData ();
				break;
			}
			GssSiteSystem.GameConnectProt.load_all_ms_list_Q lamlq = new GssSiteSystem.GameConnectProt.load_all_ms_list_Q();
			GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_all_ms_list_R>(lamlq, new GssSiteServer.OnResponseFunc(ResponseLoadMsList));
			break;
		case 1:
			if (m_isGetPilot == false) {
				m_updateSaveDataProgress += 1;
				UpdateSaveData ();
				break;
			}
			GssSiteSystem.GameConnectProt.load_all_pilot_list_Q lapql = new GssSiteSystem.GameConnectProt.load_all_pilot_list_Q();
			GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_all_pilot_list_R>(lapql, new GssSiteServer.OnResponseFunc(ResponseLoadPilotList));
			break;
		case 2:
			if (m_isGetPart == false) {
				m_updateSaveDataProgress += 1;
				UpdateSaveData ();
				break;
			}
			GssSiteSystem.GameConnectProt.load_all_part_list_Q lalq = new GssSiteSystem.GameConnectProt.load_all_part_list_Q();
			GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_all_part_list_R>(lalq, new GssSiteServer.OnResponseFunc(ResponseLoadPartList));
			break;
		case 3:
			gashaTenOmakeExistsDispDialog();

			GetGashaResultInfo();
			break;
		}
	}
	
	private void ResponseLoadMsList(GssSiteSystem.GameConnect.GssProtocolBase cR)
	{
		global::GssSiteSystem.GameConnectError error = cR._error;
		
		// An error stops the chain at the current step, so the icons are not loaded through this
		// path.
		if(error != GssSiteSystem.GameConnectError.NONE)
		{
			return ;
		}
		
		GssSiteSystem.GameConnectProt.load_all_ms_list_R body = (GssSiteSystem.GameConnectProt.load_all_ms_list_R) cR;
		// Only result 1 replaces the list, and the step advances either way.
		if (body.result == 1) {
			StorageData.m_msSaveDataList = new System.Collections.Generic.List<GssSiteSystem.GameConnectProt.s_ms_save_data>( body.ms_array );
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
			StorageData.m_pilotSaveDataList = new System.Collections.Generic.List<GssSiteSystem.GameConnectProt.s_pilot_save_data>( body.pilot_array );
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
			StorageData.m_partSaveDataList = new System.Collections.Generic.List<GssSiteSystem.GameConnectProt.s_part_save_data>( body.part_array );
		}

		m_updateSaveDataProgress += 1;
		UpdateSaveData();
	}
	
	private void GetGashaResultInfo(){
		
		// Starts the Update wait before ScreenDisplay.
		m_screenAnimePlay = true;
		
		for( int i = 0 ; i < StorageData.m_gashaResult.m_items.Length ; i++ ){
			// Items past the length of the icon array get no icon. Types other than the three
			// listed leave their slot unchanged.
			if( m_getGashaIconABtextureList.Length > i ){
				if( StorageData.m_gashaResult.m_items[i].m_type == StorageData.ItemType.Msm ){
					m_getGashaIconABtextureList[i].StartLoadMsmThumbnail( StorageData.m_gashaResult.m_items[i].m_id );
					// The effect object is active only when SR_RarityCheck accepts the item's
					// rarity. A missing id in the base-param dictionary throws
					// KeyNotFoundException.
					m_gatGashaIconEffect[i].SetActive( StorageData.SR_RarityCheck( StorageData.m_msBaseParamDict[ StorageData.m_gashaResult.m_items[i].m_id ].rarity ) );
				}else if( StorageData.m_gashaResult.m_items[i].m_type == StorageData.ItemType.Pilot ){
					m_getGashaIconABtextureList[i].StartLoadPilotThumbnail( StorageData.m_gashaResult.m_items[i].m_id );
					m_gatGashaIconEffect[i].SetActive( StorageData.SR_RarityCheck( StorageData.m_pilotBaseParamDict[ StorageData.m_gashaResult.m_items[i].m_id ].rarity ) );
				}else if( StorageData.m_gashaResult.m_items[i].m_type == StorageData.ItemType.DevelopParts ){
					m_getGashaIconABtextureList[i].StartLoadDevpsThumbnail( StorageData.m_gashaResult.m_items[i].m_id );
					m_gatGashaIconEffect[i].SetActive( StorageData.SR_RarityCheck( StorageData.m_partBaseParamDict[ StorageData.m_gashaResult.m_items[i].m_id ].rarity ) );
				}
			}
		}
	}

	public void IconButtonCB() {
		UIButton button = UIButton.current;
		int icon_no = -1;
		// Finds the index of UIButton.current among the icon buttons, and stays -1 when it is not
		// one of them.
		for (int i = 0; i < m_getGashaIconButton.Length; i++) {
			if (button == m_getGashaIconButton [i]) {
				icon_no = i;
				break;
			}
		}
		if (icon_no != -1) {

		}
	}

	public void LongPressCB( int icon_no ){

		int no = icon_no;
		if( no != -1 ){

			// icon_no indexes m_items directly. BeforeSceneNo makes the detail scene's OK button
			// come back here.
			GashaResultInfo.GashaResultItem = StorageData.m_gashaResult.m_items[no];
			GashaResultInfo.BeforeSceneNo = SceneNo.GashaResultTen;
			SceneManager.Push( SceneNo.GashaResultInfo );
			ScreenSwitchingDirecting.Ref.ScreenHide( NextScene );
			
			m_isNextSceneGashaInfo = true;
		}
	}
	
	// OK.
	public void OkButtonCB() {

		// OK always leads to MyPage, after opening the result webview if a URL exists.
		CBwv_GashaTop();
		SceneManager.Push( SceneNo.MyPage );
		ScreenSwitchingDirecting.Ref.ScreenHide( NextScene );
	}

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

	private void gashaTenOmakeExistsDispDialog() {
		
		int omakeNum = StorageData.m_gashaResult.m_addition_num;
		// The dialog appears only when m_addition_num is positive.
		if ( omakeNum > 0) {
			CommonMessageDialogScript.Ref.OpenDialog ( "ガシャのおまけが\nプレゼントボックスに送られました", "OK", false, delegate () {} );
		}
	}

	#endregion 
}
