/*
 * Runs the unit customization screen as a per-frame state machine in m_mode: 0 waits for shop
 * data, 1 builds the title board, dock and per-shop unit slots, 2 refreshes the timer and operator
 * text each frame, and 3 then 4 play the completion animation before showing the result dialog.
 * m_targetlist is static and holds one save-data slot per entry of
 * CustomPartsCommon.m_masterDataCustomShop, so it and m_index survive a scene reload unless Start
 * clears them. Each shop entry's status (0, 1 or 2) decides which buttons, tweens and labels
 * setupDockInfo and customizeCheck show. Unit models load asynchronously through LoadModel and
 * loadResponce and are kept in m_loadBuf, which updateMSObj prunes whenever the selected slot
 * changes. End and stop requests go to the server and their responses either start the completion
 * animation or reset the slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomizeScene : MonoBehaviour {

	/// <summary>
	/// Set in Start and cleared in OnDestroy, so Ref is null while no customize scene is alive.
	/// </summary>
	private static CustomizeScene s_instance = null;

	public static CustomizeScene Ref {
		get {
			return s_instance;
		}
	}

	/// <summary>
	/// Switches the shown shop entry behind a screen fade. The mask blocks input, and m_mode -1
	/// matches no branch in Update, so no per-frame refresh runs until the new entry is set up and
	/// the screen is shown again.
	/// </summary>
	public void setIndex( int index ){
		int back_index = m_index;
		if( back_index != index ){
			maskActive( true );
			m_mode = -1;
			m_SSS.ScreenHide( delegate() {
				m_index = index;
				// The part ids are captured here so the completion dialog in Update lists this
				// entry's parts.
				m_customize_ids = CustomPartsCommon.m_masterDataCustomShop[m_index].custom_parts_mst_id_array;

				// 不正防止
				if( CustomPartsCommon.m_masterDataCustomShop[back_index].status == 0 )
					m_targetlist[ back_index ] = null;
				
				// A status other than 0, 1 or 2 leaves isCustomize as it was. setupDockInfo sets
				// it again for statuses 0 to 2 in any case.
				if( CustomPartsCommon.m_masterDataCustomShop[m_index].status == 0 )
					m_partslist.isCustomize = false;
				else if( CustomPartsCommon.m_masterDataCustomShop[m_index].status == 1 )
					m_partslist.isCustomize = true;
				else if( CustomPartsCommon.m_masterDataCustomShop[m_index].status == 2 )
					m_partslist.isCustomize = true;

				setupDockInfo();
				m_dock.UpdateColor( m_index );
				m_mode = 2;
				m_SSS.ScreenDisplay( delegate() {
					maskActive( false );
				});
			});
		}
	}
	/// <summary>
	/// Static, so the selected shop entry survives a scene reload when noDelete is set before Start
	/// runs.
	/// </summary>
	private static int m_index = 0;
	public static bool m_cancel = false;

	/// <summary>
	/// One slot per shop entry; null means no unit is placed there. It is rebuilt at the shop count
	/// in Update mode 1 whenever it is null.
	/// </summary>
	public static List<GssSiteSystem.GameConnectProt.s_ms_save_data> m_targetlist = null;

	public GameObject m_titleBoardPrefab = null;
	private TitleBoard m_titleBoardScript;
	public Vector3 m_titleBoardPos = new Vector3 (0, -162f, 0);

	public Transform m_topRoot;
	public CustomizeDockList m_dock = null;

	public GameObject m_unitPoint = null;
	public GameObject m_unitSelectButton;
	public GameObject m_unitReSelectButton;
	public GameObject m_loadmsObj = null;
	public GameObject m_unitListPrefab = null;
	private SelectListTypeB m_unitList = null;
	public GameObject m_loadIcon;

	private int m_loadmst_id;

	/// <summary>
	/// Unit models that have finished loading, each tagged with the unit id and shop index it was
	/// loaded for.
	/// </summary>
	private List<LoadBuffer> m_loadBuf = new List<LoadBuffer>();

	public CustomizeStatus m_status = null;

	public CustomPartsList m_partslist;

	public TweenPosition m_unitStatusTween;
	public TweenPosition m_customTimeTween;
	public TweenPosition m_customPartsListTween;

	public GameObject m_customizeButton = null;
	public UILabel m_customizeButtonLabel;
	public GameObject m_customizeStopButton = null;

	public CustomizeShortening m_shortening = null;
	public GameObject m_shorteningTemp;

	public UILabel m_timeLabel = null;

	public float m_waitTime = 0.1f;

	public CustomizeOperator m_operator;
	
	/// <summary>
	/// -1 while setIndex is switching entries, 0 while waiting for shop data, 1 for one frame of
	/// setup, 2 when idle, 3 and 4 during the completion animation.
	/// </summary>
	private int m_mode = 0;

	public Texture2D m_bgTexture = null;

	/// <summary>
	/// One-shot flag. When set, Start skips the server load and goes straight to setup.
	/// </summary>
	public static bool no_connect = false;

	public float m_time;

	public GameObject m_shadow = null;

	public GameObject m_customizeAnim;
	public TweenScale m_scale;

	public Animator m_anim;
	public Animator m_customizeRingAnim;

	public GameObject m_mask;
	public BoxCollider m_maskColider;
	public ScreenSwitchingSystem m_SSS;

	public static SceneNo m_backSceneNo = SceneNo.Invalid;

	/// <summary>
	/// One-shot flag that keeps m_index and the slots across the next Start.
	/// </summary>
	public static bool noDelete = false;

	/// <summary>
	/// The part ids named in the completion dialog. Set by setIndex, shorteningButton and
	/// stopCustomize.
	/// </summary>
	private int[] m_customize_ids;
	
	public List<float> m_customizeTime = new List<float>();

	/// <summary>
	/// True when getOpenCutomPerts returns no entries; the screen then only shows the matching
	/// operator text and the dock is disabled.
	/// </summary>
	private bool m_noCustomPerts = false;

	public GameObject m_dialogRoot = null;

	void Start () {

		s_instance = this;

		// The slots are nulled in place rather than dropped, so the list keeps its length for the
		// shop count.
		if (!noDelete) {
			m_index = 0;

			if( m_targetlist!= null ){
				for( int i = 0;i < m_targetlist.Count;i++ ){
					m_targetlist[i] = null;
				}
			}
		} else {
			noDelete = false;
		}

		// Both paths end at m_mode 1. On a failed load, the dialog's OK leaves the scene through
		// OnBackButton.
		if (no_connect) {
			no_connect = false;

			m_mode = 1;
		} else {
			CustomPartsCommon.LoadCustomizeShopDataFormServer( delegate
	         {
				m_mode = 1;
			} , delegate() {
				CommonMessageDialogScript.Ref.OpenDialog(LanguageManager.Format( "カスタマイズ状態が取得できませんでした" ), "OK", true, delegate() {
					OnBackButton();
				} );
			} );
		}
		// This runs in Start, right after the load request is sent.
		if (CustomPartsCommon.getOpenCutomPerts().Length <= 0) {
			m_noCustomPerts = true;
			m_unitSelectButton.SetActive (false);
		}
	}

	/// <summary>
	/// Swaps the shared background texture; OnDestroy resets it.
	/// </summary>
	void Awake()
	{
		// use "null check".
		if (GlobalBackGroundManager.Ref != null){
			GlobalBackGroundManager.Ref.setTexture(m_bgTexture);
		}
	}

	/// <summary>
	/// Destroys every loaded model instance and clears the asset cache once for each unit id
	/// recorded by loadResponce.
	/// </summary>
	void OnDestroy()
	{
		s_instance = null;

		if (GlobalBackGroundManager.Ref != null){
			GlobalBackGroundManager.Ref.resetTexture();
		}

		for (int i = 0; i < m_loadBuf.Count; i++) {
			GameObject.Destroy( m_loadBuf[i].loadObject );
		}

		for (int i = 0; i < loadResouceNumber.Count; i++) {
			AssetBundleMsmPrefab.ClearCache (loadResouceNumber [i]);
		}
	}

	
	/// <summary>
	/// Clearing the static index and slots makes the next visit start from shop 0 and rebuild the
	/// list.
	/// </summary>
	void OnBackButton()
	{
		m_index = 0;
		m_targetlist = null;
		SceneManager.Push(SceneNo.MyPage);
		ScreenSwitchingDirecting.Ref.ScreenHide(CurrentDestroy);
	}

	private  void CurrentDestroy()
	{
		SceneManager.CurrentSceneDestroy();
	}


	void Update () {
		updateMSObj ();

		if (m_mode == 0) {
			
		}else if( m_mode == 1){
			// The list is sized to the shop count before any slot is written, since later code
			// indexes it by shop index.
			if( m_targetlist == null ){
				m_targetlist = new List<GssSiteSystem.GameConnectProt.s_ms_save_data>();
				for( int i = 0;i < CustomPartsCommon.m_masterDataCustomShop.Length;i++ ){
					m_targetlist.Add( null );
				}
			}

			GameObject obj = Instantiate (m_titleBoardPrefab) as GameObject;
			obj.transform.parent = m_topRoot;
			obj.transform.localPosition = m_titleBoardPos;
			obj.transform.localScale = Vector3.one;
			m_titleBoardScript = obj.GetComponent<TitleBoard> ();
			m_titleBoardScript.SetButtonType (TitleBoard.ButtonType.NoItem, string.Empty);
			m_titleBoardScript.SetTitle (LanguageManager.getText ("カスタマイズ"), OnBackButton);

			m_dock.setup(m_index);
			// Only entries with a status other than 0 get their unit from storage; the others keep
			// whatever the slot already holds.
			for( int i = 0;i < CustomPartsCommon.m_masterDataCustomShop.Length;i++ ){
				if( CustomPartsCommon.m_masterDataCustomShop[i].status != 0 ){
					m_targetlist[i] = StorageData.GetSaveDataMsm( CustomPartsCommon.m_masterDataCustomShop[i].user_ms_id );
				}
			}
			setupDockInfo();

			ScreenSwitchingDirecting.Ref.ScreenDisplay();
			m_mode = 2;
		}else if( m_mode == 2 ){
			// Runs every frame in the idle mode, so remaining time, finished timers and operator
			// text stay current.
			m_time = CustomPartsCommon.getDevelopmentTime( m_index );
			customizeCheck();
			textUpdate();
		}else if (m_mode == 3) {
			// Restarts the animator's current state from normalized time 0, so the completion
			// animation plays from the start each time.
			m_anim.gameObject.SetActive( true );
			AnimatorStateInfo current = m_anim.GetCurrentAnimatorStateInfo(0);
			m_anim.Play( current.nameHash,0,0.0f);
			CriSoundManager.PlayCommonSe( "SE_SYSTEM17" );
			CriSoundManager.PlayCommonSe( "SE_SYS_LEVEL_UP_CARD" );
			m_mode = 4;
		}
		else if (m_mode == 4 && isAnimetionEnd()) {
			// Reached once isAnimetionEnd reports the state finished. Part ids with no matching
			// parameter are skipped, and every name is put on its own line after the message.
			m_mode = 2;
			m_anim.gameObject.SetActive( false );
			string str = string.Empty;
			for( int i = 0;i < m_customize_ids.Length;i++ ){
				GssSiteSystem.GameConnectProt.s_custom_parts_base_param param = CustomPartsCommon.GetCustomPertsToID( m_customize_ids[i] );
				if( param == null )
					continue;
				str += System.Environment.NewLine;
				str += param.name;
			}

			// The mask stays on from the end request until this dialog's OK; Reset(true) then
			// reloads the slots from the updated save data.
			CommonMessageDialogScript.Ref.OpenDialog(LanguageManager.Format( "カスタマイズが完了しました")+str, "OK", true,delegate() {
				Reset(true);
				Ref.maskActive( false );
			});
		}
	}

	/// <summary>
	/// Moves every running entry (status 1) whose development time has reached 0 or less to status
	/// 2, for all shops and not only the shown one. It then refreshes the timer, stop button and
	/// ring animation for the shown entry.
	/// </summary>
	public void customizeCheck(){
		bool isCheck = false;
		for( int i = 0;i < CustomPartsCommon.m_masterDataCustomShop.Length;i++ ){;
			int index = i;
			if( CustomPartsCommon.m_masterDataCustomShop[index].status == 1 ){
				if( CustomPartsCommon.getDevelopmentTime( index ) <= 0f ){
					isCheck = true;
					CustomPartsCommon.m_masterDataCustomShop[index].status = 2;
					// Only the shown entry gets the sound and the finished label. It then falls
					// into the status-2 branch below in the same call.
					if( m_index == i ){
						if (m_customizeStopButton.GetActive()) {
							m_customizeStopButton.SetActive(false);
						}
						m_timeLabel.text = CustomPartsCommon.getTimeStringFromFloat_Second( 0f );
						CriSoundManager.PlayCommonSe( "SE_SYSTEM15" );

						m_customizeButtonLabel.text  = LanguageManager.getText("カスタマイズ完了");
					}
				}
			}
		}
		// While the shown entry is running, isCheck is set on every call, so the dock colour is
		// refreshed each frame.
		if( CustomPartsCommon.m_masterDataCustomShop[m_index].status == 1 ){
			m_timeLabel.text = CustomPartsCommon.getTimeStringFromFloat_Second( CustomPartsCommon.getDevelopmentTime( m_index ) );
			if (!m_customizeStopButton.GetActive()) {
				m_customizeStopButton.SetActive(true);
			}
			if( !m_customizeAnim.GetActive() ){
				int layer = LayerMask.NameToLayer( "Character" );
				LayerSetAll( m_customizeAnim.transform,layer );
				m_customizeRingAnim.Play( m_customizeRingAnim.GetCurrentAnimatorStateInfo(0).nameHash,0,0f );
				m_customizeAnim.SetActive( true );
				m_scale.enabled = true;
				m_scale.ResetToBeginning();
				m_scale.PlayForward();
			}
			isCheck = true;
		}
		else if( CustomPartsCommon.m_masterDataCustomShop[m_index].status == 2 ){
			m_timeLabel.text = CustomPartsCommon.getTimeStringFromFloat_Second( 0f );
			if( m_customizeAnim.GetActive() ){
				m_customizeAnim.SetActive( false );
			}
		}else{
			if( m_customizeAnim.GetActive() ){
				m_customizeAnim.SetActive( false );
			}
			if (m_customizeStopButton.GetActive()) {
				m_customizeStopButton.SetActive(false);
			}
		}
		if( isCheck ){
			m_dock.UpdateColor( m_index );
		}
	}


	/// <summary>
	/// Destroys model instances that no longer match the selected slot's unit id or shop index.
	/// When the slot is empty, all models are destroyed.
	/// </summary>
	void updateMSObj(){
		if (m_targetlist == null)
			return;
		if(  m_targetlist[m_index] == null ){
			for( int i = 0;i < m_loadBuf.Count;i++ ){
				GameObject.Destroy( m_loadBuf[i].loadObject );
			}
			m_loadBuf.Clear();
			return;
		}
		// After RemoveAt the next item moves into position i, so i is stepped back to check it
		// too.
		for (int i = 0; i < m_loadBuf.Count; i++) {
			if( m_loadBuf[i].mstid != m_targetlist[m_index].ms_mst_id || m_index != m_loadBuf[i].index ){
				GameObject.Destroy( m_loadBuf[i].loadObject );
				m_loadBuf.RemoveAt( i );
				i--;
			}
		}
	}

	/// <summary>
	/// Builds the right-hand panels for the selected slot, then sets the shop buttons and timer
	/// tween from the entry's status. It finishes by running customizeCheck and updateMSObj so the
	/// timer and loaded model match the new state.
	/// </summary>
	private void setupDockInfo(){
		if( m_targetlist[m_index] != null ){
			LoadModel( m_targetlist[m_index].ms_mst_id );
			m_unitSelectButton.SetActive( false );
			// A unit already in customization cannot be reselected and shows the ring animation at
			// once.
			if( CustomPartsCommon.isCustomize( m_targetlist[m_index] ) ){
				m_unitReSelectButton.SetActive( false );
				int layer = LayerMask.NameToLayer( "Character" );
				LayerSetAll( m_customizeAnim.transform,layer );
				m_customizeRingAnim.Play( m_customizeRingAnim.GetCurrentAnimatorStateInfo(0).nameHash,0,0f );
				m_customizeAnim.SetActive( true );
				m_scale.enabled = true;
				m_scale.ResetToBeginning();
				m_scale.PlayForward();
			}else{
				m_unitReSelectButton.SetActive( true );
			}
			if (CustomPartsCommon.isCutomizeEnd (m_index)) {
				m_customizeButtonLabel.text = LanguageManager.getText("カスタマイズ完了");
			}
			m_status.setup( m_targetlist[m_index] );

			m_partslist.isUnit = true;
			m_unitStatusTween.gameObject.SetActive( true );
			m_customPartsListTween.gameObject.SetActive( true );
			m_customPartsListTween.ResetToBeginning();
			m_unitStatusTween.ResetToBeginning();
			m_customPartsListTween.enabled = true;
			m_unitStatusTween.enabled = true;
			// Both tweens are reset to their start position so the panels slide in again on each
			// call.
			m_customPartsListTween.transform.localPosition = m_customPartsListTween.from;
			m_unitStatusTween.transform.localPosition = m_unitStatusTween.from;
			int[] add = null;
			// The added part ids are passed only when this shop entry is not idle; otherwise add
			// stays null.
			bool development = CustomPartsCommon.m_masterDataCustomShop[ m_index ].status != 0 ;
			if( development ){
				add = CustomPartsCommon.m_masterDataCustomShop[ m_index ].custom_parts_mst_id_array;
			}
			m_partslist.setup( m_targetlist[m_index] , m_index, ( CustomPartsCommon.getUnitCustomPertsCost( m_targetlist[m_index] ) ) ,CustomPartsCommon.isAddUnitCustomPertsCost( m_targetlist[m_index] ) , m_targetlist[m_index].equip_cp_ids , m_targetlist[m_index].equip_cp_position ,  development , add);
			string str = CustomPartsCommon.getCustomPertsEffectText( m_targetlist[m_index] );

			// Added effects are prefixed in yellow ([FFFF00]) and the colour is set back to white
			// ([FFFFFF]) before the unit's existing effects.
			if( CustomPartsCommon.isCustomize( m_targetlist[m_index] ) ){
				string addEffectText= CustomPartsCommon.getCustomPertsEffectText( add );
				str = "[FFFF00]" + addEffectText + "[FFFFFF]" + str;
			}
			m_status.setText( str );
		}else{
			m_partslist.isUnit = false;
			m_status.clearSetup();
			m_unitStatusTween.gameObject.SetActive( false );
			m_customPartsListTween.gameObject.SetActive( false );
			m_customPartsListTween.enabled = false;
			m_unitStatusTween.enabled = false;
			m_customPartsListTween.transform.localPosition = m_customPartsListTween.from;
			m_unitStatusTween.transform.localPosition = m_unitStatusTween.from;
			m_unitSelectButton.SetActive( true );
			m_unitReSelectButton.SetActive( false );
			m_loadIcon.SetActive( false );
			m_status.setText( string.Empty );
			m_shadow.SetActive( false );
		}
		// Status 1 shows the shorten label and the stop button; status 2 shows the button without
		// the stop button; status 0 hides both.
		if( CustomPartsCommon.m_masterDataCustomShop[m_index].status == 1 ){
			m_customizeButton.SetActive( true );
			m_partslist.isCustomize = true;
			m_customTimeTween.gameObject.SetActive( true );
			m_customTimeTween.enabled = true;
			m_customTimeTween.ResetToBeginning();
			m_customTimeTween.PlayForward();
			m_customizeButtonLabel.text = LanguageManager.getText("短縮");
			m_customizeStopButton.SetActive(true);
		}
		else if( CustomPartsCommon.m_masterDataCustomShop[m_index].status == 0 ){
			m_customizeButton.SetActive( false );
			m_partslist.isCustomize = false;
			m_customTimeTween.gameObject.SetActive( false );
			m_customTimeTween.enabled = false;
			m_customizeStopButton.SetActive(false);
		}
		else if( CustomPartsCommon.m_masterDataCustomShop[m_index].status == 2 ){
			m_customizeButton.SetActive( true );
			m_partslist.isCustomize = true;
			m_customTimeTween.gameObject.SetActive( true );
			m_customTimeTween.enabled = true;
			m_customTimeTween.ResetToBeginning();
			m_customTimeTween.PlayForward();
			m_customizeStopButton.SetActive(false);
		}
		customizeCheck();
		updateMSObj();
		// Without open parts, the select button is hidden again even if the branch above showed
		// it.
		if (m_noCustomPerts) {
			m_unitSelectButton.SetActive (false);
			textUpdate ();
			m_dock.setSystemActive( false );
		}
	}

	/// <summary>
	/// Reloads every slot from storage. With backup, the shown slot reloads its own unit by its
	/// user_ms_id, so it keeps its unit even when the shop entry is idle.
	/// </summary>
	public void Reset( bool backup = false ){
		for (int i = 0; i < CustomPartsCommon.m_masterDataCustomShop.Length; i++) {
			if( backup && m_index == i ){
				if( m_targetlist[i] != null ){
					m_targetlist[i] = StorageData.GetSaveDataMsm( m_targetlist[i].user_ms_id );
				}
			}else if( CustomPartsCommon.m_masterDataCustomShop[i].status != 0  ){
				m_targetlist[i] = StorageData.GetSaveDataMsm( CustomPartsCommon.m_masterDataCustomShop[i].user_ms_id );
			}else{
				m_targetlist[i] = null;
			}
		}
		m_dock.setup( m_index );
		setupDockInfo ();
	}

	/// <summary>
	/// Starts an asynchronous model load for the unit. The holder object for the asset loader is
	/// created once and reused.
	/// </summary>
	public void LoadModel( int ms_mstid ){
		m_loadIcon.SetActive( true );
		m_loadmst_id = ms_mstid;
		int csvbNo = CsvbManager.GetUnitCsvbNo (ms_mstid);
		if (m_loadmsObj == null) {
			m_loadmsObj = new GameObject ("LoadMSObj");
			m_loadmsObj.AddComponent<AssetBundleMsmPrefab> ();
		}
		var param = CsvbManager.UnitParam [csvbNo] as UnitParameter;
		// The shop index is captured at request time, so loadResponce can drop a result that
		// arrives after the user has switched entries.
		int index_temp = m_index;
		string loadName = param.GetModelName ();
		AssetBundleMsmPrefab.LoadStart (m_loadmsObj, loadName, delegate() {
			loadResponce( ms_mstid,index_temp );
		},true);
	}

	/// <summary>
	/// One loaded model: its scene instance, unit id, model name, source asset and the shop index
	/// it was loaded for.
	/// </summary>
	public class LoadBuffer{
		public GameObject loadObject;
		public int mstid;
		public string loadName;
		public GameObject resouce;
		public int index;
	}

	private List<string> loadResouce = new List<string>();
	/// <summary>
	/// Unit ids whose assets were loaded, each recorded once, so OnDestroy clears each cache entry
	/// once.
	/// </summary>
	private List<int> loadResouceNumber = new List<int>();
	
	/// <summary>
	/// Drops a stale result when the shown index, the slot or the slot's unit has changed since the
	/// request. Otherwise it places the model under m_unitPoint and records it in m_loadBuf.
	/// </summary>
	public void loadResponce( int ms_mstid , int index ){
		int csvbNo = CsvbManager.GetUnitCsvbNo (ms_mstid);
		UnitParameter param = CsvbManager.UnitParam [csvbNo] as UnitParameter;
		if (m_index != index ) {
			return;
		}
		if( m_targetlist[ index ] == null ){
			return;
		}
		if( m_targetlist[ index ].ms_mst_id  != ms_mstid ){
			return;
		}
		m_loadIcon.SetActive( false );

		GameObject g2 = AssetBundleMsmPrefab.GetResource (param.GetModelName ());
		m_partslist.isUnit = true;

		// FindIndex returns -1 when the id is not in the list yet, so each unit id is added only
		// once.
		if (loadResouceNumber.FindIndex(mst=> mst == ms_mstid) == -1) {
				loadResouceNumber.Add (ms_mstid);
		}

		LoadBuffer buf = new LoadBuffer ();
		buf.loadName = param.GetModelName ();
		buf.resouce = g2;
		buf.mstid = ms_mstid;
		buf.index = index;
		// When the asset is missing, the buffer is still added but with a null loadObject, and the
		// shadow stays as it was.
		if (g2 != null) {
			GameObject obj = (GameObject)Instantiate (g2);
			obj.transform.parent = m_unitPoint.transform;
			obj.transform.localScale = CustomPartsCommon.getUnitScalseParam(CustomPartsCommon.getUnitScalse(obj),new Vector3(3f,3f,6f));
			obj.transform.localRotation = new Quaternion();
			obj.transform.localPosition = new Vector3 (0f, 0f, 0f);

			LayerSetAll( m_shadow.transform , LayerMask.NameToLayer("Character") );
			m_shadow.SetActive (true);

			buf.loadObject = obj;
		}
		m_loadBuf.Add( buf );
	}

	/// <summary>
	/// Sets the static return targets before pushing the unit list scene, then destroys this scene
	/// once the screen is hidden.
	/// </summary>
	public void selectUnit()
	{
		SelectListTypeB.m_nextSceneNo = SceneNo.Customize;
		EnhanceBaseList.m_backSceneNo = SceneNo.Customize;
		CustomizeBaseList.m_useType = SelectListTypeB.UseType.CustomizeBase;
		
		SceneManager.Push(SceneNo.CustomizeBaseList);
		var ssd = ScreenSwitchingDirecting.Ref;
		ssd.ScreenHide( delegate() {
			SceneManager.CurrentSceneDestroy();
		} );
	}

	/// <summary>
	/// One button with two jobs: on a finished entry it sends the end request; on a running one it
	/// opens the shortening panel.
	/// </summary>
	public void shorteningButton(){
		m_customize_ids = CustomPartsCommon.m_masterDataCustomShop[m_index].custom_parts_mst_id_array;
		// A running entry whose time has already run out counts as finished, because
		// customizeCheck may not have moved it to status 2 yet.
		if (CustomPartsCommon.m_masterDataCustomShop [m_index].status == 2 || 
		    ( CustomPartsCommon.m_masterDataCustomShop [m_index].status == 1 && 
		 	 CustomPartsCommon.getDevelopmentTime( m_index ) <= 0.0f ) ) {
			endCustomizeEnd (m_index);
			return;
		}
		if (CustomPartsCommon.m_masterDataCustomShop [m_index].status != 1) {
			return;
		}
		// Only one shortening panel is created while m_shorteningTemp holds a reference.
		if (m_shorteningTemp != null) {
			return;
		}
		float time = CustomPartsCommon.getDevelopmentTime (m_index );
		m_customize_ids = CustomPartsCommon.m_masterDataCustomShop[m_index].custom_parts_mst_id_array;
		// The panel is set up with the first part id of this entry, the remaining time and the
		// shop index.
		m_shorteningTemp = createAndParentSetting (m_shortening.gameObject);
		m_shorteningTemp.GetComponent<CustomizeShortening>().Setup( CustomPartsCommon.GetCustomPertsToID(CustomPartsCommon.m_masterDataCustomShop [m_index].custom_parts_mst_id_array[0]), time , m_index );
	}

	/// <summary>
	/// An idle or finished entry only gets a refresh. A running one gets a confirmation dialog with
	/// OK (red) and cancel (blue), and cancel does nothing.
	/// </summary>
	public void stopCustomize(){
		if( CustomPartsCommon.m_masterDataCustomShop [m_index].status == 0 ){
			customizeCheck();
			return;
		}
		m_customize_ids = CustomPartsCommon.m_masterDataCustomShop[m_index].custom_parts_mst_id_array;

		if (CustomPartsCommon.m_masterDataCustomShop [m_index].status == 2 || 
		    ( CustomPartsCommon.m_masterDataCustomShop [m_index].status == 1 && 
		 	CustomPartsCommon.getDevelopmentTime( m_index ) <= 0.0f ) ) {
			customizeCheck();
			return;
		}

		CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting ();
		setting.SetMessage (LanguageManager.Format("カスタマイズを中断します、よろしいですか？" + System.Environment.NewLine +
			"(使用した素材及び資金は戻ってきません)"));

		string[] strs = new string[] { "OK", "キャンセル" };
		CommonMessageDialogScript.DialogSetting.ButtonColor[] colors = new CommonMessageDialogScript.DialogSetting.ButtonColor[]{
			CommonMessageDialogScript.DialogSetting.ButtonColor.Red,
			CommonMessageDialogScript.DialogSetting.ButtonColor.Blue,
		};
		EventDelegate.Callback[] funcs = new EventDelegate.Callback[] {
			delegate() {

				// The finish check is repeated when OK is pressed, since the timer may have run
				// out while the dialog was open.
				if (CustomPartsCommon.m_masterDataCustomShop [m_index].status == 2 || 
				    ( CustomPartsCommon.m_masterDataCustomShop [m_index].status == 1 && 
				 	CustomPartsCommon.getDevelopmentTime( m_index ) <= 0.0f ) ) {
					CommonMessageDialogScript.Ref.OpenDialog (LanguageManager.Format( "カスタマイズが完了しているため、中断できませんでした"), "OK", true, delegate() {
						customizeCheck();
					});
				}else{
					endCustomizeStop(m_index);
				}
			}, delegate() {
			}
		};

		setting.SetButton (2, strs, colors, funcs);
		CommonMessageDialogScript.Ref.OpenDialog (setting);
	}

	/// <summary>
	/// The collider is always enabled; only the mask object's active state follows f.
	/// </summary>
	public void maskActive( bool f ){
		m_maskColider.enabled = true;
		m_mask.SetActive( f );
	}

	/// <summary>
	/// Picks the operator comment in priority order: no open parts, no unit, customization
	/// finished, customization running, no unit flag, zero cost, no remaining cost, new parts, and
	/// otherwise part selection.
	/// </summary>
	public void textUpdate(){
		if( m_targetlist == null ){
			return;
		}
		if(m_noCustomPerts){
			m_operator.setText( CustomizeOperator.CommentMode.NOCustomPerts,m_time );
			return;
		}
		if( m_targetlist[ m_index ] == null ){
			m_operator.setText( CustomizeOperator.CommentMode.UnitSelect,m_time );
			return;
		}
		if (m_targetlist [m_index] != null) {
			if (CustomPartsCommon.isCutomizeEnd (m_index)) {
				m_operator.setText (CustomizeOperator.CommentMode.EndCustomize, m_time);
				return;
			} else if (CustomPartsCommon.isCustomize (m_targetlist [m_index])) {
				m_operator.setText (CustomizeOperator.CommentMode.WaitTime, m_time);
				return;
			}
		}
		if( !m_partslist.isUnit ){
			m_operator.setText( CustomizeOperator.CommentMode.UnitSelect,m_time );
			return;
		}

		if( CustomPartsCommon.getUnitCustomPertsCost(m_targetlist[ m_index ]) == 0 ){
			m_operator.setText( CustomizeOperator.CommentMode.CostNULL,m_time );
			return;
		}
		if( CustomPartsCommon.getUnitCustomPertsCostRemainder(m_targetlist[ m_index ]) <= 0 ){
			m_operator.setText( CustomizeOperator.CommentMode.PertsMax,m_time );
			return;
		}
		if( CustomPartsCommon.isNewCustomParts() ){
			m_operator.setText( CustomizeOperator.CommentMode.NewPerts,m_time );
			return;
		}
		m_operator.setText( CustomizeOperator.CommentMode.PertsSelect,m_time );
		return;
	}

	/// <summary>
	/// A looping state counts as ended at once; a non-looping state counts as ended once
	/// normalizedTime reaches 1. With no animator it always returns true.
	/// </summary>
	public bool isAnimetionEnd(){
		if (m_anim != null) {
			var current = m_anim.GetCurrentAnimatorStateInfo(0); 
			if( current.loop == true )
				return true;
			if( current.normalizedTime >= 1.0f )
				return true;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Sets the layer on the object and on all its descendants, depth first.
	/// </summary>
	public void LayerSetAll( Transform obj , int layer ){
		if( obj == null )
			return;
		obj.gameObject.layer = layer;
		for( int i = 0;i < obj.childCount;i++ ){
			LayerSetAll( obj.GetChild(i),layer );
		}
	}

	/// <summary>
	/// Sends the end request with status 1 for the given shop. The shortening component stays
	/// disabled and the mask stays on until the response arrives.
	/// </summary>
	public void endCustomizeEnd( int index ){
		m_shortening.enabled = false;
		GssSiteSystem.GameConnectProt.customize_ms_end_Q param = new GssSiteSystem.GameConnectProt.customize_ms_end_Q ();
		// The shop index is sent as a byte.
		param.shop_number = (byte)index;
		param.user_id = StorageData.MyUserId;
		param.status = (byte)1;
		Ref.maskActive (true);
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.get_customize_shop_data_Q> ( param  , endCustomizeEndResponse );
	}
	/// <summary>
	/// Same request as endCustomizeEnd but with status 2, and the shortening component is left as
	/// it is.
	/// </summary>
	public void endCustomizeStop( int index ){
		GssSiteSystem.GameConnectProt.customize_ms_end_Q param = new GssSiteSystem.GameConnectProt.customize_ms_end_Q ();
		param.shop_number = (byte)index;
		param.user_id = StorageData.MyUserId;
		param.status = (byte)2;
		Ref.maskActive (true);
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.get_customize_shop_data_Q> ( param  , endCustomizeStopResponse );
	}

	/// <summary>
	/// On success with result 1, the first unit and first shop records from the response update
	/// storage, and m_mode 3 starts the completion animation. The mask is left on for Update to
	/// clear.
	/// </summary>
	public void endCustomizeEndResponse( GssSiteSystem.GameConnect.GssProtocolBase cR ){
		//通信が成功してるか
		GssSiteSystem.GameConnectError prm_error = (GssSiteSystem.GameConnectError)cR._error;
		// On a failed connection or a result other than 1 only the mask and the shortening are
		// given back.
		if (prm_error != GssSiteSystem.GameConnectError.NONE)	
		{
			m_shortening.enabled = true;
			maskActive( false );
		}else{
			GssSiteSystem.GameConnectProt.customize_ms_end_R param = (GssSiteSystem.GameConnectProt.customize_ms_end_R)cR;
			if( param.result == 1 ){
				StorageData.UpdataSaveDataMsm( param.unit_data[0] );
				CustomPartsCommon.setMasterDataCustomShop( param.shop_data[0] );
				m_mode = 3;
				m_shortening.enabled = true;
				m_shortening.gameObject.SetActive( false );
			}else{
				m_shortening.enabled = true;
				maskActive( false );
			}
		}
	}

	/// <summary>
	/// On success with result 1, the shop entry and unit save data are updated, and the dialog's OK
	/// reloads the slots and releases the mask.
	/// </summary>
	public void endCustomizeStopResponse( GssSiteSystem.GameConnect.GssProtocolBase cR ){
		//通信が成功してるか
		GssSiteSystem.GameConnectError prm_error = (GssSiteSystem.GameConnectError)cR._error;
		if (prm_error != GssSiteSystem.GameConnectError.NONE)	
		{
			maskActive( false );
		}else{
			GssSiteSystem.GameConnectProt.customize_ms_end_R param = (GssSiteSystem.GameConnectProt.customize_ms_end_R)cR;
			if( param.result == 1 ){
				CustomPartsCommon.setMasterDataCustomShop( param.shop_data[0] );
				StorageData.UpdataSaveDataMsm( param.unit_data[0] );
				CommonMessageDialogScript.Ref.OpenDialog (LanguageManager.Format("カスタマイズを中断しました"), "OK", true, delegate() {
					Ref.Reset( true );
					Ref.maskActive( false );
				});
			}else{
				maskActive( false );
			}
		}
	}

	/// <summary>
	/// Starts the completion animation on the next Update.
	/// </summary>
	public void setEndMode(){
		m_mode = 3;
	}

	/// <summary>
	/// Static, so a value can be written into the slot of the current shop index even while no
	/// scene instance exists.
	/// </summary>
	public static void setData( GssSiteSystem.GameConnectProt.s_ms_save_data s ){
		if (m_index != -1) {
			m_targetlist[m_index] = s;
		}
		
	}

	/// <summary>
	/// Instantiates the prefab under m_dialogRoot with unit scale, identity rotation and zero local
	/// position.
	/// </summary>
	public GameObject createAndParentSetting( GameObject b )
	{
		GameObject a = (GameObject)Instantiate(b);
		a.transform.parent = m_dialogRoot.transform;
		a.transform.localScale = new Vector3( 1f,1f,1f );
		a.transform.localRotation = new Quaternion();
		a.transform.localPosition = new Vector3(0f,0f,0f);
		return a;
	}
}
