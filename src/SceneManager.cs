/*
 * Runs the app's single scene switcher: requested scene numbers go onto a shared stack, and each
 * frame Update pops one whenever no scene object exists, loads the "<SceneNo>Scene" prefab and
 * instantiates it under the manager. GetResource looks in Resources first and then in the
 * asset-bundle cache. If neither has the prefab but a bundle exists, the scene is built in the
 * download callback. Callers switch scenes by destroying the current scene (CurrentSceneDestroy)
 * and calling Push; the stack state and scene numbers are static. RebootApplication fades out,
 * saves, destroys every object and reloads the boot scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class SceneManager : SceneModuleScript
{
// staticメンバ変数
	static GameObject m_currentSceneObject	= null;
	/// <summary>
	/// Destroyed and cleared in OnDestroy together with the current scene object.
	/// </summary>
	public static GameObject	m_mainButtonObject	= null;

	/// <summary>
	/// Set by Update when a request is popped, before the prefab exists, so during an asset-bundle
	/// download it already names the scene being loaded.
	/// </summary>
	public static SceneNo		m_currentSceneNo= SceneNo.Invalid;
	public static SceneNo		m_nextSceneNo	= SceneNo.Invalid;

	/// <summary>
	/// Each construction of an instance resets both shared scene numbers to Invalid.
	/// </summary>
	private SceneManager ()
	{
		m_currentSceneNo = SceneNo.Invalid;
		m_nextSceneNo = SceneNo.Invalid;
	}
	/// <summary>
	/// Pending scene requests; being a stack, if several are pushed before Update runs, the last
	/// pushed scene is built first.
	/// </summary>
	static Stack<SceneNo>	m_sceneStack	= new Stack<SceneNo>();

// パブリックメンバ変数
	public SceneNo	m_startSceneNo			= SceneNo.Invalid;	// Boot対応

// プライベートメンバ変数
	static SceneManager	m_instance			= null;				// 自身のインスタンス参照
	/// <summary>
	/// Read once by OnFadeoutOfReboot and then set back to false.
	/// </summary>
	bool m_cacheClear2			= false;							// リブート時、キャッシュクリア2を行うならtrue
	/// <summary>
	/// Recorded in Awake; RebootApplication does nothing while it is null or empty.
	/// </summary>
	string m_bootSceneName		= null;								// 起動時シーン名

// パブリックプロパティ
	public static SceneManager Ref
	{
		get { return m_instance; }
	}

	public static SceneNo	currentSceneNo
	{
		get { return m_currentSceneNo; }
	}

	public static SceneNo	nextSceneNo
	{
		get	{ return m_nextSceneNo; }
		set	{ m_nextSceneNo = value; }
	}

	public static GameObject	currentSceneObject
	{
		get { return m_currentSceneObject; }
	}

	// 次シーン予約
	public static void		Push( SceneNo sceneNo )
	{
		// Update only acts on the request once m_currentSceneObject is null, so callers normally
		// destroy the current scene first.
		m_nextSceneNo = sceneNo;
		m_sceneStack.Push( sceneNo );
	}

	//Stackのクリア;
	public static void		Clear()
	{
		m_sceneStack.Clear();
	}

	// 現在のシーンの破棄
	public static void		CurrentSceneDestroy()
	{
		// Unity destroys the object at the end of the frame and the field is not nulled, but
		// Unity's == null check is true for a destroyed object, so a later Update sees no scene
		// and pops the next request.
		if ( m_currentSceneObject != null )
		{
			// オブジェクトを壊す
			Destroy( m_currentSceneObject );
			UIDrawCall.resetMaterialScene();
			Resources.UnloadUnusedAssets();
		}
	}

public static void clearCash_GameAndAssetBundle()
{
	// Empties Unity's download cache after all bundles are unloaded.
	AssetBundleManagerScript.UnLoadAll( true );
	Caching.CleanCache();
}
	
	//--------------------------------------------------------------------------------
	// currentSceneObjectからSceneModuleScriptを継承しているモジュールを取り出し
	// Pauseを有効、または無効にする
	//--------------------------------------------------------------------------------
	public static void	CurrentScenePause( bool isPause )
	{
		// Forwards the flag to the SceneModuleScript on the scene's root object, if it has one.
		if ( m_currentSceneObject != null && m_currentSceneObject.GetComponent<SceneModuleScript>() != null ) {
			m_currentSceneObject.GetComponent<SceneModuleScript>().Pause( isPause );
		}
	}

	//--------------------------------------------------------------------------------
	// ブートシーンからやりなおす
	//--------------------------------------------------------------------------------
	public void RebootApplication( bool cacheClear2 = false )
	{
		// Pending requests are thrown away so that Update cannot start a scene while the fade-out
		// is running.
		if ( string.IsNullOrEmpty( m_bootSceneName ) == false ) {
			if ( m_sceneStack.Count > 0 ) {
				Debug.LogWarning("シーン遷移リクエスト中のようですが(" + m_sceneStack.ToArray()[0] + ")、リブートをかけるのでリクエストは破棄します。" );
				Clear ();
			}
			// 全UIをクリックできなくする
			UICamera[]	uiList = ( UICamera[] )GameObject.FindObjectsOfType( typeof( UICamera ) );
			foreach ( UICamera ui in uiList ) {
				// A zero mask stops every UICamera from delivering events, so nothing can be
				// tapped during the fade.
				ui.eventReceiverMask = 0;
			}
			m_cacheClear2 = cacheClear2;
			// After one second the fade calls OnFadeoutOfReboot on this object by name.
			ScreenEffectScript.FadeOutBegin( 1.0f, this.gameObject, "OnFadeoutOfReboot" );
		}
	}
	/// <summary>
	/// Saves before anything is destroyed. Because the boot scene name is copied to a local first,
	/// it is still at hand after this manager's own object is destroyed in the loop.
	/// </summary>
	void OnFadeoutOfReboot()
	{
		// セーブを行う
		StorageData.Save();
		Debug.Log( "＊＊＊セーブ完了" );
		// 起動時シーン名を取得
		string name = m_bootSceneName;
		// シーン上の破棄しないGameObjectを全部破棄
		GameObject[] list = ( GameObject[] )GameObject.FindObjectsOfType( typeof( GameObject ) );
		// FindObjectsOfType includes this manager's own object, so its OnDestroy runs too and
		// clears m_instance and the current scene.
		foreach ( GameObject obj in list ) {
			// Photon.MonoBehaviourに引っ掛かる名前は壊さない
			if ( obj.name == "PhotonMono" ) {
				continue;
			}
			Debug.Log( obj.name + "を破棄！" );
			Destroy( obj );
		}
		Debug.Log( "＊＊＊＊すべてのObjectを破棄しました" );
		// もし、設定されていたら、キャッシュクリア2を実行
		if ( m_cacheClear2 ) {
			AppMainScript.ClearCache2();
			// キャッシュクリア2は１度しか起動できない
			m_cacheClear2 = false;
		}
		// ガベージコレクトを実行
		Debug.Log( "＊＊＊ガベージコレクト実行" );
		// systemMemorySize is in MB; for example 2048 gives totalmem 2,048,000,000, and 51,200,000
		// bytes allocated gives a rate of 2.5%.
		long totalmem = SystemInfo.systemMemorySize * 1000000L;
		int allocmem = (int)GC.GetTotalMemory( false );
		float	rate = (float)allocmem * 100 / totalmem;
		string msg = string.Format("MEM: {0:f} / {1:d}MB ({2:f}%)", (allocmem / 1000000.0f).ToString("0.0"), (totalmem / 1000000.0f).ToString("0"), rate.ToString("0.00") );
		Debug.Log( msg );
		GC.Collect();
		allocmem = (int)GC.GetTotalMemory( false );
		rate = (float)allocmem * 100 / totalmem;
		msg = string.Format("MEM: {0:f} / {1:d}MB ({2:f}%)", (allocmem / 1000000.0f).ToString("0.0"), (totalmem / 1000000.0f).ToString("0"), rate.ToString("0.00") );
		Debug.Log( msg );
		// シーンをロードする（リセット行う）
		Debug.Log( "＊＊＊リブートします" );
		// Loads the scene whose name Awake recorded.
		Application.LoadLevel( name );
		// ここには帰ってこない
	}
	
	// 初期化
	void Awake()
	{
		// A second instance destroys its own object; OnDestroy then returns early because
		// m_instance is not that instance.
		if ( m_instance != null ) {
			Debug.LogError( "シングルトンを多重に生成しました!" );
			Destroy( this.gameObject );
			return;
		}

		m_instance = this;
		// Unity起動時のシーン名を取得（リブート用の保管）
		m_bootSceneName	= Application.loadedLevelName;

		Input.multiTouchEnabled	= false;	// マルチタッチ禁止

		// The manager and its child scene survive level loads; only the reboot path tears them
		// down.
		DontDestroyOnLoad( this.gameObject );
	}

	void Start()
	{
		// An Inspector-set start scene is queued here and built by the first Update.
		if ( m_startSceneNo != SceneNo.Invalid ) {
			Push( m_startSceneNo );
		}
	}

	override protected void Update()
	{
		// スレッド処理
		Zip.UpdateManager();
		WWWFileLoad.UpdateManager();
		// WebViewが表示されている場合はそちらを外す
		if ( Input.GetKeyDown( KeyCode.Escape ) && UIWebViewScript.IsDisp ) {
			UIWebViewScript.BackKey();
			// While a web view is shown, Escape only closes it, and the rest of Update (back key
			// and scene creation) is skipped for that frame.
			return;
		}

		// The general back key works only while no scene request is pending and no hint message is
		// shown.
		if ( m_sceneStack.Count <= 0 && Input.GetKeyDown( KeyCode.Escape ) && HintMessage.Ref.IsHintMessage == false ) {
			BackKey.PushBackKey();
		}

		// The previous scene number is stored before it is overwritten, so
		// StorageData.m_beforeSceneNo and the crash-report extra data show "before→current".
		if ( m_currentSceneObject == null && m_sceneStack.Count > 0 ) {
			SceneNo sceneNo = m_sceneStack.Pop();
			StorageData.m_beforeSceneNo = m_currentSceneNo;			// 現在シーンを保存してから、写す
			m_currentSceneNo = sceneNo;

			SmartBeat.SmartBeat.addExtraData("Scene", StorageData.m_beforeSceneNo + "→" + m_currentSceneNo);

			// For example, SceneNo.QuestSelection becomes "QuestSelectionScene", which GetResource
			// loads as "Scene/QuestSelectionScene".
			string sceneName = sceneNo.ToString() + "Scene";

			// シーンを生成してから、currentへ代入
			GameObject scenePrefab = GetResource( sceneName );
			// With no prefab, the scene is built from the download callback if a bundle of that
			// name exists; otherwise a system error dialog with code 75 is shown.
			if ( scenePrefab == null ) {
				if ( AssetBundleManagerScript.IsExist( sceneName ) ) {
					Debug.Log( "リソース<" + sceneName + ">が見つからないのでアセットバンドルロードしてみます" );
					AssetBundleManagerScript.StartDownLoad( sceneName, () => {
						// The callback is ignored if another scene has been popped or a scene
						// object exists by the time the download finishes.
						if ( m_currentSceneNo != sceneNo || m_currentSceneObject != null ) {
							return;
						}
						scenePrefab = GetResource( sceneName );
						CreateScene( ref scenePrefab, sceneName );
					}, true );
				} else {
					CommonMessageDialogScript.Ref.OpenSystemErrorDialog( 75, sceneName );
				}
			} else {
				CreateScene( ref scenePrefab, sceneName );
			}

		}
	}

	/// <summary>
	/// Parents the instance to the manager with an identity local transform, so it also survives
	/// level loads. A null prefab opens the same error dialog as a missing bundle.
	/// </summary>
	private void CreateScene( ref GameObject scenePrefab, string sceneName )
	{
		if ( scenePrefab == null ) {
			CommonMessageDialogScript.Ref.OpenSystemErrorDialog( 75, sceneName );
			return;
		}

		m_currentSceneObject = Instantiate( scenePrefab ) as GameObject;
		m_currentSceneObject.transform.parent = transform;
		m_currentSceneObject.transform.localPosition = Vector3.zero;
		m_currentSceneObject.transform.localRotation = Quaternion.identity;
		m_currentSceneObject.transform.localScale = Vector3.one;
		
		// These four scenes keep whatever background colour is set; every other scene resets it to
		// blue.
		switch ( currentSceneNo ) {
		case SceneNo.OfflineAction:
		case SceneNo.QuestSelection:
		case SceneNo.SortieConfirmation:
		case SceneNo.MissionResult:
			// シーンで背景色を指定する
			break;
		default:
			// デフォルトは青色
			GlobalBackGroundManager.setColorType( GlobalBackGroundManager.ColorType.Blue );
			break;
		}
	}
	
	//--------------------------------------------------------------------------------
	// GameMainScriptにぶら下がってるCurrentSceneObjectを消去する
	//--------------------------------------------------------------------------------
	private void OnDestroy()
	{
		// Only the registered instance cleans up, so a duplicate destroyed in Awake leaves the
		// real scene alone.
		if ( m_instance != this ) {
			return;
		}
		if ( m_currentSceneObject != null ) {
			Destroy( m_currentSceneObject );
			m_currentSceneObject		= null;
		}
		if ( m_mainButtonObject != null ) {
			Destroy( m_mainButtonObject );
			m_mainButtonObject		= null;
		}
		UIDrawCall.resetMaterial();
		m_instance = null;
	}

	//--------------------------------------------------------------------------------
	// リソースプレハブを取得
	//--------------------------------------------------------------------------------
	public static GameObject	GetResource( string sceneName )
	{
		if ( string.IsNullOrEmpty( sceneName ) ) {
			return null;
		}

		// Resources are searched under "Scene/"; the asset-bundle cache is searched by the bare
		// scene name. An error is logged when both miss.
		string resourceURL	= "Scene/"+sceneName;
		GameObject prefab	= ( GameObject )Resources.Load( resourceURL, typeof( GameObject ) );
		if ( prefab == null ) {
			prefab = AssetBundleManagerScript.GetAssetFromCache<GameObject>( sceneName );
		}
		if ( prefab == null ) {
			Debug.LogError( "シーンプレハブがみつかりませんでした<"+m_currentSceneNo.ToString()+" : " + resourceURL + ">" );
		}
		return prefab;
	}

	//--------------------------------------------------------------------------------
	// 次シーンの先行ロード開始
	//--------------------------------------------------------------------------------
	public static void StartLoadScene( string sceneName, EventDelegate.Callback onFinishedCallback )
	{
		// When no bundle exists, the callback runs at once, inside this call; otherwise it runs
		// when the download finishes. Callers can handle both cases the same way.
		if ( AssetBundleManagerScript.IsExist( sceneName ) == false ) {
			if ( onFinishedCallback != null ) {
				onFinishedCallback();
			}
			return;
		}
		Debug.Log( "アセットバンドルから"+sceneName+"をロードします" );
		AssetBundleManagerScript.StartDownLoad( sceneName, () => {
			if ( onFinishedCallback != null ) {
				onFinishedCallback();
			}
		}, true );
	}
}
