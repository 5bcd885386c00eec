/*
 * Debug launcher screen shown before the title. Its toggles write flags into the save data or into
 * static switches of other classes. A panel lets the game server be picked from GssSiteServer's
 * URL list, and the start button leaves for a chosen scene. Awake runs Initialize, which builds
 * the URL list and sets each toggle from stored state or forces it off; after that, each toggle
 * callback copies UIToggle.current into its matching flag. OnPushStart may first reset the
 * tutorial through the server, and every path that leaves the screen goes through GotoTitle.
 */
using UnityEngine;
using GameDataEditor;
using GssSiteSystem;
using GssSiteSystem.GameConnectProt;
using GssSiteSystem.GameConnect;
using CsvbDef;

/// <summary>
/// Title起動前にDebug設定を行うスクリプト
/// </summary>
public class DebugGameStartScene : MonoBehaviour
{
	/// <summary>
	/// Pushed by GotoTitle and also stored as SceneManager's start scene number, which SoundTest
	/// compares with SceneNo.Invalid.
	/// </summary>
	public SceneNo m_startScene;	// Saveボタンをおして移行するシーン

	// ServerURLListPanel
	public GameObject	m_urlListItemPrefab;
	/// <summary>
	/// Shown by OnSelectServerURL and hidden again by SetServerURL and Initialize; the list items
	/// themselves are parented under m_urlListPanel.
	/// </summary>
	public GameObject	m_urlListRoot;
	public GameObject	m_urlListPanel;

	// debug select
	public UIToggle		m_toggleOnMemoryModel;
	public UIToggle		m_toggleOnMemoryCsvb;
	public UIToggle		m_toggleOnMemorySound;
	public UIToggle		m_toggleHaroDownload;
	public UIToggle		m_toggleMissionZero;
	public UIToggle		m_toggleRetryMissionZero;
	public UIToggle		m_toggleEnableHintReset;
	public UIToggle		m_toggleEnable3MinAccess;
	public UIToggle		m_toggleEnablePauseMenuOff;
	public UIToggle		m_toggleLocaleCheck;
	public UIToggle		m_toggleBillingErrorMode;
	public UIToggle		m_togglePhotonCloudMode;
	public UIToggle		m_toggleResource000002;
	public UIToggle		m_toggleWWMode;
	public UIToggle		m_toggleGpuRenderFlag;
	public UIToggle		m_toggleEnableFreeBurst;

	/// <summary>
	/// Saveボタンをおして移行するシーンを設定
	/// </summary>
	public void OnPushStart()
	{
		// The server check only runs when the retry toggle is on and the stored tutorial flag is
		// at least 30; otherwise the scene changes at once.
		if ( m_toggleRetryMissionZero.value && StorageData.saveData.m_appData.m_tutorialFlag >= 30 )
		{
			// 初回チュートリアル 最後まで終了していたら
			var param = new user_check_Q();
			GssSiteServer.Connect<user_check_R>( param,
				( cR ) => {
					// On a connection error the callback returns without calling GotoTitle, so the
					// debug screen stays open and Start can be pressed again.
					if ( cR._error != GameConnectError.NONE ) return;

					var R = cR as user_check_R;
					// When flag is above zero, the tutorial flag is set to 0 before
					// ConnectTutorialUpdate, and the old value is kept so the failure callback can
					// put it back.
					if ( R.flag > 0 )
					{
						// 倉庫データがあるのならやり直せない
						int saveTutorialFlag = StorageData.saveData.m_appData.m_tutorialFlag;
						StorageData.saveData.m_appData.m_tutorialFlag = 0;
						StorageData.ConnectTutorialUpdate(
							// 成功時
							new EventDelegate.
							Callback( () => {
								// 戻ったら保存（倉庫は空にしておく）
								StorageData.SaveApp();
								// Cleared only after the save, so the mission zero toggle's
								// setting does not carry into the restarted tutorial.
								StorageData.m_missionZeroClear = false;
								GotoTitle();
							} ),
							// 失敗時
							new EventDelegate.
							Callback( () => {
								// もとに戻して戻る
								StorageData.saveData.m_appData.m_tutorialFlag =
									saveTutorialFlag;
								GotoTitle();
							} ) );
						return;
					}

					// Reached when the server reports a flag of zero or less, leaving the tutorial
					// state as it is.
					GotoTitle();
				} );
		}
		else
		{
			GotoTitle();
			return;
		}
	}
	/// <summary>
	/// シーン移行
	/// </summary>
	void GotoTitle()
	{
		// Destroy takes effect at the end of the frame, so the two lines below still run on this
		// component.
		Destroy( gameObject );
		SceneManager.Ref.m_startSceneNo = m_startScene;
		SceneManager.Push( m_startScene );
	}
	/// <summary>
	/// オンメモリチェックを設定
	/// </summary>
	public void OnCheckOnmemoryModel()
	{
		// Comparing first means a toggle event carrying the already stored value leaves the asset
		// cache alone; only a real change clears it through AppMainScript.ClearCache.
		if( StorageData.saveData.m_appData.m_enableOnMemoryAllAssetBundle != UIToggle.current.value ){
			StorageData.saveData.m_appData.m_enableOnMemoryAllAssetBundle = UIToggle.current.value;
			AppMainScript.ClearCache();
		}
	}
	/// <summary>
	/// DB(csvb)オンメモリチェックを設定
	/// </summary>
	public void OnCheckDBAccess()
	{
		StorageData.saveData.m_appData.m_enableOnMemoryCsvb = UIToggle.current.value;
	}
	/// <summary>
	/// SE BGMのオンメモリを設定
	/// </summary>
	public void OnCheckOnmemorySound()
	{
		StorageData.saveData.m_appData.m_enableOnMemorySound = UIToggle.current.value;
	}
	/// <summary>
	/// ローディングシーンの省略を設定
	/// </summary>
	public void OnCheckLoading()
	{
		StorageData.m_haroDownLoad = UIToggle.current.value;
	}
	/// <summary>
	/// ミッション０をクリアさせるか
	/// </summary>
	public void OnCheckMissionZero()
	{
		StorageData.m_missionZeroClear = UIToggle.current.value;
	}
	/// <summary>
	/// セーブデータを消す
	/// </summary>
	public void OnCheckEraseSave()
	{
		// Initialize runs again after the save data is removed, so the toggles that read save data
		// show the fresh values.
		StorageData.RemoveSaveData();
		Initialize();
	}
	/// <summary>
	/// HINTをリセットする
	/// </summary>
	public void OnCheckEnableHintReset()
	{
		// Reads this screen's own toggle rather than UIToggle.current, so the result is the same
		// whichever toggle fired.
		Title.m_enableHintReset = m_toggleEnableHintReset.value;
	}
	/// <summary>
	/// 定期接続3分間を有効にする
	/// </summary>
	public void OnCheckEnable3MinAccess()
	{
		RegularUpdateAccess.m_regularTime3Min = UIToggle.current.value;
	}
	/// <summary>
	/// ポーズメニューを消す
	/// </summary>
	public void OnCheckPauseMenuOff()
	{
		StorageData.m_pauseMenuOff = UIToggle.current.value;
	}
	public void OnLocaleCheck()
	{
		LanguageManager.m_debugAddCheckCode = UIToggle.current.value;
	}
	/// <summary>
	/// BillingでのErrorになる
	/// </summary>
	public void OnBillingErrorMode()
	{
		StorageData.m_billingErrorMode = UIToggle.current.value;
	}
	/// <summary>
	/// ネット対戦のテスト用多言語対応のプレイヤー名の時に表示がずれる対応の為
	/// </summary>
	public void OnCheckPhotonCloudMode()
	{
		StorageData.m_photonCloudMode = UIToggle.current.value;
	}
	public void OnResource000002Mode()
	{
		return;
	}
	public void OnWWMode()
	{
		return;
	}
	/// <summary>
	/// ネット対戦のテスト用
	/// レア敵が出る様に設定する
	/// </summary>
	public void OnCheckRareEnemy()
	{
		PhotonStageManager.IsRareEnemy = UIToggle.current.value;
	}
	/// <summary>
	/// WebViewのGPUレンダリングを設定しない
	/// </summary>
	public void OnDontSetGpuRenderFlag()
	{
		UIWebViewScript.m_DontSetGpuRendererFlag = UIToggle.current.value;
	}
	/// <summary>
	/// 無限バースト
	/// </summary>
	public void OnEnableFreeBurst()
	{
		StorageData.m_enableFreeBurst = UIToggle.current.value;
	}

	/// <summary>
	/// サーバURLの選択リストを開く
	/// </summary>
	public void OnSelectServerURL()
	{
		m_urlListRoot.SetActive( true );
	}
	/// <summary>
	/// サーバURLの選択メニュー
	/// </summary>
	void SetServerURL( int uniqID )
	{
		// uniqID is the list index given to each item in Initialize, so ServerURLList[uniqID] is
		// the URL shown on the chosen item.
		Debug.Log( "SetServerURL:"+GssSiteServer.ServerURLList[uniqID] );
		GssSiteServer.SetURL( uniqID );
		m_urlListRoot.SetActive( false );
		// The cache is cleared after every server switch, the same call used when the on-memory
		// asset setting changes.
		AppMainScript.ClearCache();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Initialize()
	{
		m_urlListRoot.SetActive(false);
		// One list item per server URL, stacked 100 units apart downward: index 0 sits at y 0,
		// index 2 at y -200.
		for (int i = 0; i < GssSiteServer.ServerURLList.Length; ++i){
			var item = Instantiate( m_urlListItemPrefab ) as GameObject;
			item.transform.parent = m_urlListPanel.transform;
			item.transform.localPosition = new Vector3( 0f, -i*100, 0f );
			item.transform.localScale = Vector3.one;
			var script = item.GetComponent<UICustomListItemScript>();
			script.uniqID = i;
			script.m_label.text = GssSiteServer.ServerURLList[i];
			// The item reports its uniqID back through this callback, which is how SetServerURL
			// receives the index.
			script.itemSelectCB = SetServerURL;
		}
		// On smartphones the on-memory toggles and the two DLC toggles are hidden, but their
		// values are still set below.
		if( AppMainScript.isSmartPhone ){
			// スマートフォンでは、それぞれ実の指定が出来ない
			m_toggleOnMemoryModel.gameObject.SetActive( false );
			m_toggleOnMemoryCsvb.gameObject.SetActive( false );
			m_toggleOnMemorySound.gameObject.SetActive( false );
			m_toggleResource000002.gameObject.SetActive( false );
			m_toggleWWMode.gameObject.SetActive( false );
		}
		// dlcは最初はオフにしておく
		m_toggleResource000002.value = false;
		m_toggleWWMode.value = false;
		m_toggleOnMemoryModel.value = StorageData.saveData.m_appData.m_enableOnMemoryAllAssetBundle;
		m_toggleOnMemoryCsvb.value = StorageData.saveData.m_appData.m_enableOnMemoryCsvb;
		m_toggleOnMemorySound.value = StorageData.saveData.m_appData.m_enableOnMemorySound;
		m_toggleHaroDownload.value = StorageData.m_haroDownLoad;
		m_toggleMissionZero.value = StorageData.m_missionZeroClear;
		// These chained assignments force both the toggle and the static switch off, so hint
		// reset, three-minute access, pause-menu-off and the WebView GPU flag are cleared each
		// time Initialize runs; the other toggles mirror their stored values.
		m_toggleEnableHintReset.value = Title.m_enableHintReset = false;
		m_toggleEnable3MinAccess.value = RegularUpdateAccess.m_regularTime3Min = false;
		m_toggleEnablePauseMenuOff.value = StorageData.m_pauseMenuOff = false;
		m_toggleBillingErrorMode.value = false;
		m_togglePhotonCloudMode.value = StorageData.m_photonCloudMode;
		m_toggleGpuRenderFlag.value = UIWebViewScript.m_DontSetGpuRendererFlag = false;
		m_toggleEnableFreeBurst.value = StorageData.m_enableFreeBurst;
		
	}
	// Use this for initialization
	void Awake()
	{
		// Running in Awake sets every toggle before any Start, so the screen opens showing the
		// current state.
		Initialize();
	}
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
