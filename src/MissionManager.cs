using UnityEngine;
using System;
using System.Collections.Generic;
//--
using GssSiteSystem;
using GssSiteSystem.GameConnectProt;
//--
//using PilotPlayer = Pilot.Controller;
//--
using SmartBeat;

/// <summary>
//   ミッションを管理するクラスです
/// </summary>
public class MissionManager : MonoBehaviour
{
	// メンバ変数
	// デバッグ用
	// プレイヤーチーム変数100000
	public bool m_debugPlayerTeam100000 = false;
	// プレイヤー変数100000
	public bool m_debugPlayer100000 = false;
	// デバッグ用なくす
	public bool m_debugUI = true;
	[SerializeField]
	public bool m_debugPhotoPause = false;
	[SerializeField]
	public bool m_debugSPSKillLog = false;
	// デバッグ用出撃させる機体・キャラのオーバーライド
	public List<UnitSelect.PilotStatus.SenseParam>[] m_debugSenseParam;
	public PilotParameter[] m_debugPilotParam;

	/// <summary>
	///   ミッションの状態を表示するラベル
	/// </summary>
	public UILabel m_stateLabel;
	/// <summary>
	///   ネットワークの接続状態を表示するラベル
	/// </summary>
	public UILabel m_networkMessageLabel;
	/// <summary>
	///   チーム名ラベル配列 0:自分のチーム、1:敵のチーム、2:協力するチーム
	/// </summary>
	private UILabel[] m_teamMSName = new UILabel[3];
	/// <summary>
	///   キャラクターマネージャーオブジェクト
	/// </summary>
	public GameObject m_characterManagerObject;
	/// <summary>
	///   エントリオブジェクト
	/// </summary>
	public GameObject m_EntryObject;
	/// <summary>
	///   ここらへんにマップ選択オブジェクトを入れてください
	/// </summary>
	public GameObject m_fieldSelect;
	/// <summary>
	///   退出ボタンオブジェクト
	/// </summary>
	public GameObject m_LeavingObject;
	/// <summary>
	///   ロビー画面オブジェクト
	/// </summary>
	public GameObject m_lobbyObject;
	/// <summary>
	///   ルーム作成オブジェクト
	/// </summary>
	public GameObject m_CreateRoomObject;
	/// <summary>
	///   ルーム名ラベル
	/// </summary>
	public UILabel m_roomNameLabel;
	/// <summary>
	//   ルームの人数制限ラベル
	/// </summary>
	public UILabel m_roomNumLabel;
	/// <summary>
	//   プレイヤー名ラベル（ログイン画面で使用）
	/// </summary>
	public UILabel m_playerNameLabel;
	/// <summary>
	//   メンバリストラベル
	/// </summary>
	public UILabel m_menberListLabel;
	/// <summary>
	//   スポーン位置配列 チーム0、0番号、チーム0、１番号、チーム１、０番号、チーム１、パターン１番号
	/// </summary>
	public Transform[] m_spornPositionArray;
	/// <summary>
	//   ゲーム開始待機用演出まち数
	/// </summary>
	private int m_gameStartWait = 10;
	/// <summary>
	//   スクロールメニュー
	/// </summary>
	public ScrollMenu m_scrollMenu;
	/// <summary>
	//   マップ選択リスト検索ワード入力
	/// </summary>
	public UIInput m_findWord;
	/// <summary>
	//   カスタムリストのプレハブ
	/// </summary>
	public GameObject m_customListItemPrefab;
	/// <summary>
	//   リストパネル
	/// </summary>
	public GameObject m_listPanelObject;
	private UIGrid m_listGrid;
	/// <summary>
	//   現在ステージで進行中のルーム番号
	/// </summary>
	private int m_nowStageProgressRoomNo = -1;
	/// <summary>
	//   特殊ボス出現エフェクトのルートオブジェクト
	/// </summary>
	public GameObject m_raidBossAppearedRoot;
	/// <summary>
	//   特殊ボス出現エフェクトのプレハブ
	/// </summary>
	public GameObject m_raidBossAppearedPrefab;
	/// <summary>
	//   特殊ボス出現エフェクトオブジェクト
	/// </summary>
	private GameObject m_raidBossAppearedObject;
	/// <summary>
	//   クエストデータリスト
	/// </summary>
	private static QuestManager m_questManager = null;

	private static int m_selectTeam;
	private int m_buttoncount;

	private int m_charabuttoncount;

	/// <summary>
	//   ドロップアイテムデバッグ生成用のタイプ
	/// </summary>
	private DropItem.ITEM_TYPE m_debugDropItemType = DropItem.ITEM_TYPE.ATK;
	/// <summary>
	//   輸送隊補給データ用
	/// </summary>
	private List<DropItem>		m_supplyItem = new List<DropItem>();

    /// <summary>
    //   入力されているルーム名
    /// </summary>
	private string m_roomName;
    /// <summary>
    //   ルームの人数制限数
    /// </summary>
	private int m_roomMaxPlayer;
    /// <summary>
    //   ルーム作成フラグ
    /// </summary>
	private bool m_roomCreateFlag;
	
//--	----------------------------

    /// <summary>
    //   本人のID
    /// </summary>
	private int m_myID;

	/// <summary>
	//   演出待ちタイマー
	/// </summary>
	private float m_gameOverTimer;
	/// <summary>
	//   ステート用タイマー
	/// </summary>
	private float m_timer;
	/// <summary>
	//   マルチプレイ待ち時間
	/// </summary>
	private float m_multiWaitTime;
	/// <summary>
	//   マルチプレイ待ちタイムアウト
	/// </summary>
	public bool m_multiWaitTimeUp;
	/// <summary>
	//   出撃メンバー数
	/// </summary>
	public int m_npcPartnerNum;
	/// <summary>
	//   出撃メンバーの同期状態
	/// </summary>
	private List<SortieMember> m_sortieMember;
	/// <summary>
	//   フェード中フラグ
	/// </summary>
	private bool m_fadeFlag;
	/// <summary>
	//   フェード終了時のコールバック
	/// </summary>
	private FadeCallback m_fadeCallback;
	/// <summary>
	//   表示切替するUIのまとまり
	/// </summary>
	public ContainerSet m_containerSet;
	/// <summary>
	//   アニメーション同期送信済みフラグ
	/// </summary>
	private bool isSendSyncAnimState;
	/// <summary>
	//   前回の検索ワード
	/// </summary>
	private string m_findWordSave = string.Empty;
	private bool oneOpen = true;
	/// <summary>
	//   デバッグ選択中のメンバー番号
	/// </summary>
	private int m_selectMember = 1;
	/// <summary>
	//   同期するRPCメソッド
	/// </summary>
	private RPCSyncMethod m_SyncMethodId = RPCSyncMethod.None;
    

	//-- ミッション管理ステート --------
	public enum MissionState {
		Nop,					// 操作無しの状態
		Initialize,				// ミッションの初期化処理
		WaitStabilize,			// ロード完了、ミッション開始待ち
		/* ミッション開始演出 ----- ここから */
		PhotonSync,				// Photonの通信が全員とれたのを確認する
		PhotonSyncEnd,			// Photonの通信確認完了
		WaitFadeIn,				// ミッション開始演出のフェード待ち
		/* ミッション開始演出 ----- ここまで */
		ChronicleStart,			// クロニクル演出開始処理
		ChronicleStartFadeOut,	// クロニクル演出後フェードアウト待ち
		PlayerAppear,			// 自軍出撃開始
		StartInfo,				// 出撃演出のメッセージ表示待機
		StartWait,				// 出撃演出のメッセージ表示終了待機
		Action,					// アクション中
		SPSkill,				// SPスキル演出中
		StrikersBurst,			// ストライカーズバースト演出
		TargetAppear,			// ターゲット出現メッセージ終了待ち
		TargetAppearChronicle,	// ターゲット出現クロニクル演出終了待ち
		RareTargetDestroy,		// クロニクル無しターゲット撃破メッセージ終了待ち
		RareTargetDestroyChronicle,// クロニクルありターゲット撃破メッセージ終了待ち
		RareTargetEscape,		// クロニクル無しターゲット逃げられたメッセージ終了待ち
		RareTargetEscapeChronicle,// クロニクルありターゲット逃げられたメッセージ終了待ち
		RareTargetChronicle2,	// ターゲット出現クロニクルフェード演出終了待ち
		ExBossAppear,			// Exボス出現
		ExBossCrash,			// Exボス撃破
		ClearChronicle,			// ミッションクリアクロニクル演出終了待ち
		Success,				// ミッションクリア演出終了待ち
		PhotonRpcSyncStart,		// SendMissionResult内のRPC処理の開始時点
		PhotonRpcSyncWait,		// SendMissionResult内のRPC処理の待ち
		PhotonRpcSyncEnd,		// SendMissionResult内のRPC処理を終了時点
		SuccessBefore,			// ミッションクリア 結果送信
		SuccessInfo,			// クリアポップアップ
		FailureBefore,			// クエストリトライ 結果送信
		FailureInfo,			// クエストリトライ 送信
		Continue,				// コンティニュー
		Release, FadeOut					// ミッション終了
	}
    
	/// <summary>
	/// ミッション管理ステート
	/// </summary>
	public MissionState missionState {
		get { return m_missionState; }
	}

    /// <summary>
    //   現在のミッションの状態
    /// </summary>
	private MissionState			m_missionState = MissionState.Nop;
    
	/// <summary>
	// クロニクル演出後に遷移する分岐先
	/// </summary>
	private MissionState			m_retMissionState = MissionState.Nop; 

    /// <summary>
    //   ターゲット出現したキャラ
    /// </summary>
	private ActionControllerScript	m_targetAc = null;
    
	/// <summary>
	//   ターゲットAC
	/// </summary>
	public ActionControllerScript	TargetAC {
		get { return m_targetAc; }
	}

    /// <summary>
    //   メンバーミッションステート毎の演出処理
    /// </summary>
	public Dictionary<int,MissionState> m_memberMissionState = new Dictionary<int, MissionState>();

	/// <summary>
	//   ボス・レアターゲットを撃破したチェック
	/// </summary>
	private bool m_destroyTargetFlag = false;
    
	/// <summary>
	//   クロニクルイベントの再生チェック
	/// </summary>
	private bool m_chronicleFlag = false;
	
    /// <summary>
    //   ミッション最大ロード進捗
    /// </summary>
	private int m_loadProgressMax = 0; 
    /// <summary>
    //   ミッション現在ロード進捗
    /// </summary>
	private int m_loadProgressNow = 0; 
    
    /// <summary>
	//   SPゲージを常に最大させるかのチェック
    /// </summary>
	public bool m_isAlwaysSpFull = false;
    
	/// <summary>
	//   輸送隊補給物資のデータ確定しているかのチェック
	/// </summary>
	private bool m_supplyTroopsItemsSet = false;

    /// <summary>
    //   開始待ちチェックの段階
    /// </summary>
	private int oneCheckMode = 0;

    /// <summary>
    //   ミッションロード終わったかのチェック
    /// </summary>
	private bool m_missionLoadEnd = false;

    /// <summary>
    //   通信エラー状態
    /// </summary>
	private bool errormode = false;
    
	/// <summary>
	//   SPスキル文字 Prefab
	/// </summary>
	public GameObject m_spEffectPrefab;
    
	/// <summary>
	//   SPスキル文字 親オブジェクト
	/// </summary>
	public Transform m_spEffectRoot;
    
	/// <summary>
	//   SPスキル文字 オブジェクト
	/// </summary>
	private GameObject m_spEffectObj;

	/// <summary>
	//   ストライカーズ・バーストカットイン中チェック
	/// </summary>
	private StrikersBurst m_StrikersBurst;

	/// <summary>
	//   再生中のBGM名
	/// </summary>
	private string m_playBgmName;

	/// <summary>
	//   デバッグ用ログ処理
	/// </summary>
	/// <param name="mes">Mes.</param>
	public void DebugLogSpSkill( string mes ){
#if DEBUG
		if( this.m_debugSPSKillLog ){
			Debug.Log( mes );
		}
#endif
	}		// end DebugLogSpSkill.

	/// <summary>
	//   デバッグ用ログ処理
	/// </summary>
	/// <param name="mes">Mes.</param>
	public void DebugLogWarningSpSkill( string mes ){
#if DEBUG
		if( this.m_debugSPSKillLog ){
			Debug.LogWarning( mes );
		}
#endif
	}	// end DebugLogWarningSpSkill.

	/// <summary>
	//   デバッグ用ログ処理
	/// </summary>
	/// <param name="mes">Mes.</param>
	public void DebugLogErrorSpSkill( string mes ){
#if DEBUG
		if( this.m_debugSPSKillLog ){
			Debug.LogError( mes );
		}
#endif
	}	// end DebugLogErrorSpSkill.

	public struct SortieMember
	{
		public string userId;
		public bool isSortie;
		public bool isRpcSync;
	}

	public List<SortieMember> GetSortieMember
	{
		get { return m_sortieMember; }
	}

	//-- フェード関連 ----------
	public delegate void FadeCallback();

	public void StartFadeIn(int depth, float sec) {
		StartFadeIn(depth, sec, null);
	}

	public void StartFadeIn(int depth, float sec, FadeCallback cb) {
		if (this.gameObject == null) {
			FinishFade();
			return;
		}
		m_fadeFlag = true;
		m_fadeCallback = cb;
		ScreenEffectScript.CameraDepth(depth);
		ScreenEffectScript.FadeInBegin(sec, this.gameObject, "FinishFade");
	}

	public void StartFadeOut(int depth, float sec) {
		StartFadeOut(depth, sec, null);
	}

	public void StartFadeOut(int depth, float sec, FadeCallback cb) {
		if (this.gameObject == null) {
			FinishFade();
			return;
		}
		m_fadeFlag = true;
		m_fadeCallback = cb;
		ScreenEffectScript.CameraDepth(depth);
		ScreenEffectScript.FadeOutBegin(sec, this.gameObject, "FinishFade");
	}

	public bool IsFading {
		get { return m_fadeFlag; }
	}

	private void FinishFade() {
		m_fadeFlag = false;
		if (m_fadeCallback != null) {
			m_fadeCallback();
		}
	}
	//-------------------------------

	/// <summary>
	//   可動域内で実体化しているプレイヤー機とコントロールスクリプトのリスト
	/// </summary>
	private List<ActionControllerScript>	m_playersList		= new List<ActionControllerScript>();

	/// <summary>
	//   可動域内で実体化している敵機とコントロールスクリプトのリスト
	/// </summary>
	private List<ActionControllerScript>	m_enemysList		= new List<ActionControllerScript>();

    /// <summary>
    //   チームタイプ
    /// </summary>
	public enum TeamId
	{
		Npc = 0,
		Players1 = 1,
		Players2 = 2,
		Players3 = 3,
		Players4 = 4,
		Enemy = 5
	}

    /// <summary>
    //   初期化処理
    /// </summary>
	private void Awake()
	{
		// インスタンスのポインタチェック
		if (m_singleton != null) {
			Debug.LogError("シングルトンを多重生成しました");
			Destroy(gameObject);
			return;
		}
		
		// 生成したインスタンスのポインタを格納
		m_singleton = this;

		//-- デバッグ用
		m_debugSenseParam = new List<UnitSelect.PilotStatus.SenseParam>[ 3 ];
		m_debugPilotParam = new PilotParameter[ 3 ];
	}

	/// <summary>
	//   シングルトン取得
	/// </summary>
	/// <returns></returns>
	public static MissionManager Ref {
		get { return m_singleton; }
	}

    /// <summary>
    //   シングルトンなインスタンス
    /// </summary>
	private static MissionManager m_singleton;

	private void Reset()
	{
		m_gameOverTimer		= 0f;
		m_npcPartnerNum		= 0;
		m_targetAc			= null;

		m_playersList.Clear();
		m_enemysList.Clear();

		MissionProgressInit();

		ActionControllerScript.SetSpActionPauseModeForEnemy(false);

		SetDropItemContainer();
	}
    
	/// <summary>
	/// プレイヤ君チーム実態リスト
	/// </summary>
	public List<ActionControllerScript> PlayersList
	{
		get {
			if (m_playersList.Count <= 0 && m_characterManagerObject != null) {
				ActionControllerScript[] acScripts = m_characterManagerObject.GetComponentsInChildren<ActionControllerScript>();
				foreach(ActionControllerScript acScript in acScripts){
					if (acScript.m_playerTeam == (int)TeamId.Players1) {
						m_playersList.Add(acScript);
					}
				}
				if (!PhotonNetwork.offlineMode) {
					m_playersList.Sort( (ActionControllerScript pl1, ActionControllerScript pl2) => {
						PhotonPlayerSet ps1 = pl1.GetPhotonSet as PhotonPlayerSet;
						PhotonPlayerSet ps2 = pl2.GetPhotonSet as PhotonPlayerSet;
						if( ps1 == null ){
							ps1 = pl1.transform.parent.GetComponent<PhotonPlayerSet>();
						}
						if( ps2 == null ){
							ps2 = pl2.transform.parent.GetComponent<PhotonPlayerSet>();
						}
						return ps1.m_memberOffset - ps2.m_memberOffset;
					} );
				}
			}
			return m_playersList;
		}
	}

	/// <summary>
	/// 敵さんリスト
	/// </summary>
	public List<ActionControllerScript> EnemysList
	{
		get {
			if (m_enemysList.Count <= 0 && m_characterManagerObject != null) {
				ActionControllerScript[] acScripts = m_characterManagerObject.GetComponentsInChildren<ActionControllerScript>();
				foreach (ActionControllerScript acScript in acScripts) {
					if (acScript.m_playerTeam != (int)TeamId.Players1) {
						m_enemysList.Add(acScript);
					}
				}
			}
			return m_enemysList;
		}
	}

	/// <summary>
	//   プレイヤーのゲームオブジェクト
	/// </summary>
	public GameObject PlayerObject {
		get {
			PilotPlayer player = PlayerController;
			if (player == null) {
				return null;
			}
			return player.gameObject;
		}
	}

	public PilotPlayer PlayerController {
		get { return PilotPlayer.PlayerController; }
	}

	//-- Start メニュー --------
	void Start()
	{
		m_memberMissionState = new Dictionary<int, MissionState>();

		ScreenEffectScript.FadeSetColor(new Color32(0, 0, 0, 0xff));
		m_missionState = MissionState.Nop;
		m_StrikersBurst = transform.GetComponentInChildren<StrikersBurst>();

		//-- ミッション進行データリセット
		MissionProgressInit();

		// エントリ画面を非表示
		if (m_EntryObject) {
			m_EntryObject.SetActive(false);
		}
		if (m_fieldSelect != null) {
			m_fieldSelect.SetActive(false);	// とりあえずマップ選択非表示
		}

		PhotonNetwork.automaticallySyncScene = true;	// これオンにしたら最初だけ

		//-- 以下デバッグ用
		Application.targetFrameRate = TitleMenu.m_frameRate;
		Debug.LogWarning("Application.targetFrameRate:" + Application.targetFrameRate);
		if( SceneManager.Ref.m_startSceneNo == SceneNo.Invalid ){
			m_debugUI = true;
		}else{
			// ゲーム中はミッション準備画面出さない
			m_debugUI = false;
		}

		if (m_debugUI) {
			// CSVBのオンメモロード
			StorageData.saveData.m_appData.m_enableOnMemoryAllAssetBundle = true;
			StorageData.saveData.m_appData.m_enableOnMemorySound = true;
			StorageData.saveData.m_appData.m_enableOnMemoryCsvb = true;

			StorageData.saveData.m_appData.m_tutorialFlag = 99;
			
			StorageData.m_missionZeroClear = true;
			CsvbManager.SetupOnMemory();
			
			StorageData.m_nouseDBTeam = true;
			PhotonNetwork.offlineMode = true;
		
			for( int i = 0 ; i < m_debugSenseParam.Length ; i++ ){
				m_debugSenseParam[i] = new List<UnitSelect.PilotStatus.SenseParam>();
			}
			
		}

		OnJoinedLobby();

		//-- ミッション中は非利用ボタンを無効
		PauseSwitch.Ref.m_stopButton.SetActive( false );
		MSChangeScript.m_disp = false;
		SPButton.m_disp = false;
		if( ControlSwitch.Ref != null ){
			ControlSwitch.Ref.m_disp = false;
		}
		DispOff();
		// ボス出現演出を初期化生成
		if( m_raidBossAppearedObject == null ){
			m_raidBossAppearedObject = Instantiate( m_raidBossAppearedPrefab ) as GameObject;
			m_raidBossAppearedObject.transform.parent = m_raidBossAppearedRoot.transform;
			m_raidBossAppearedObject.transform.position = Vector3.zero;
			m_raidBossAppearedObject.transform.rotation = Quaternion.identity;
			m_raidBossAppearedObject.transform.localScale = Vector3.one;
			m_raidBossAppearedObject.SetActive(false);
		}

		//-- 退出プレイヤー名前リストクリア
		if(StorageData.m_leavingPlayerList != null ){
			StorageData.m_leavingPlayerList.Clear();
		}
		StorageData.m_leavingPlayerList = new List<StorageData.LeavingPlayerData>();

		// マルチ出撃準備
		if( PhotonNetwork.offlineMode == false && RoomData.Ref != null ){
			RoomData.Ref.sendInitEnd( PhotonNetwork.player.ID );
		}

		ChangeLoadingIconRoot();
	}	// end Start.

	private void ChangeLoadingIconRoot()
	{
		Camera[] cameraArray = Camera.allCameras;
		foreach( Camera one in cameraArray ){
			if( one.gameObject.layer != LayerMask.NameToLayer( "Loading" ) ){
				continue;
			}
			UIPanel panel = one.transform.GetComponentInChildren<UIPanel>();
			if( panel.gameObject.name != "Panel(Loading)" ){
				continue;
			}
			LoadingManager.Ref.LoadingRootObj = panel.transform;
			break;
		}
	}

	private void CloseDialogAndLoadIconOff()
	{
		if( CommonMessageDialogScript.Ref.isOpened ){
			CommonMessageDialogScript.Ref.CloseDialog();
		}
		GssSiteServer.ForceDispShortLoadingIcon( false );
	}

	public void userDisconnect()
	{
		if (PhotonNetwork.offlineMode || RoomData.Ref == null) {
			return;
		}
		if (m_missionLoadEnd) {
			return;
		}

		CloseDialogAndLoadIconOff();
		PhotonStageManager.Ref.photonView.RPC( "LoadWaitUserLogout", PhotonTargets.All );
		
	}	// end userDisconnect.
    
    /// <summary>
    /// マルチプレイエラーチェック
    /// </summary>
    /// <returns>Bool.</returns>
	private bool onlineErrorCheck() {
		if (errormode) {
			return true;
		}
		if (RoomData.Ref != null) {
			
			if (PhotonNetwork.playerList == null) {
				errormode = true;
			}
			if (PhotonNetwork.playerList.Length == 1 || PhotonNetwork.playerList.Length == 0) {
				errormode = true;
			}

			if (errormode) {
				CloseDialogAndLoadIconOff();

				CommonMessageDialogScript.Ref.OpenDialog( "通信環境が不安定です\nクエスト画面へ戻ります\n（チケットは消費されません）", "OK", true,
				                                 ()=>{Ref.LeavingButtonOfPauseCB();}
				                               );
				m_multiWaitTimeUp = true;
				return true;
			}
		}

		return false;
	}

	//-- Update メニュー --------
	void Update()
	{
		switch( oneCheckMode ){
			case 0:
			if( PhotonNetwork.offlineMode == false && RoomData.Ref != null ){
				if( RoomData.Ref.isAllWaitEnd() == false ){
					if( CommonMessageDialogScript.Ref.isOpened == false ){
						m_multiWaitTime = 0f;
						CommonMessageDialogScript.DialogSetting ds = new CommonMessageDialogScript.DialogSetting();
						ds.SetMessage( "\n\n\n全員の準備開始を待っています\nしばらくお待ちください" );
						ds.SetButtonOff();
						CommonMessageDialogScript.Ref.OpenDialog( ds );
						GssSiteServer.ForceDispShortLoadingIcon( true );
					}
					oneCheckMode = 1;
				}else{
					oneCheckMode = 2;
				}
			}else{
				oneCheckMode = 2;
			}
			return;

			case 1:
			// エラーチェック
			if( onlineErrorCheck() ){
				if( m_missionState == MissionState.Release ){
					oneCheckMode = 3;
				}else{
					return;
				}
			}
			if( RoomData.Ref.isAllWaitEnd() == true ){
				oneCheckMode = 2;
			}else{
				if( RoomData.Ref.isWaitEndTime() == true ){
					m_multiWaitTimeUp = true;

					CloseDialogAndLoadIconOff();
					PhotonStageManager.Ref.photonView.RPC( "LoadWaitTimeUP", PhotonTargets.All );
					
					oneCheckMode = 3;
				}

			}
			return;

			case 2:
			// オフライン時か、全員の準備開始が終わった時
			CloseDialogAndLoadIconOff();

			oneCheckMode = 3;
			break;

			case 3:
			break;
		}

		if (m_debugUI) {
			// スクロールのメニューをＵＩインプットから検索して絞る
			List<UICustomListItemScript> itemList = m_scrollMenu.ItemComponent;
			if (itemList.Count > 0) {
				string word = m_findWord.label.text;
				if ( string.IsNullOrEmpty(word) || word == m_findWord.defaultText ) {
					word = string.Empty;
				}
				if (m_findWordSave != word) {
					m_findWordSave = word;
					UICustomListItemScript itemFirst = null;
					int itemIndex = 0;
					foreach (UICustomListItemScript item in itemList) {
						UILabel label = item.GetComponentInChildren<UILabel>();
						if (label == null) {
							continue;
						}
						if (word == string.Empty || label.text.IndexOf(word) >= 0) {
							item.transform.localPosition = new Vector3( 0f, 250f - (120f * m_scrollMenu.m_scale) * itemIndex, 1f );
							if (itemIndex == 0) {
								itemFirst = item;
							}
							++itemIndex;
						}
					}
					foreach (UICustomListItemScript item in itemList) {
						UILabel label = item.GetComponentInChildren<UILabel>();
						if (label == null) {
							continue;
						}
						if (word == string.Empty || label.text.IndexOf(word) >= 0) {
							continue;
						}
						item.transform.localPosition = new Vector3( 0f, 250f - (120f * m_scrollMenu.m_scale) * itemIndex, 1f );
						++itemIndex;
					}
					if (itemFirst != null) {
						UICenterOnChild item = m_scrollMenu.transform.GetComponentInChildren<UICenterOnChild>();
						if (item != null) {
							item.CenterOn(itemFirst.transform);
						}
					}
				}
			}
		}

		UpdateQuestState();
	}// end Update.

	public bool SendSyncAnimState{
		set{ isSendSyncAnimState = value; }
	}

	public void syncAnimSkip( int animState ) {

		if (isSendSyncAnimState) {
			return;
		}

		// プレイヤーいなかったら
		if( PilotPlayer.PlayerController == null ){
			return;
		}
		if( PilotPlayer.PlayerController.m_actionController == null ){
			return;
		}
		if( PilotPlayer.PlayerController.m_actionController.MyPhotonView != null ){
			isSendSyncAnimState = true;
			PilotPlayer.PlayerController.m_actionController.MyPhotonView.RPC( "SyncAnimationManagerState", PhotonTargets.Others );
		}
	}

	private void OnJoinedLobby() {
		// チームID
		m_selectTeam = (int)TeamId.Players1;
		if (m_debugUI ) {
			if (m_CreateRoomObject != null) {
				m_CreateRoomObject.SetActive(false);
			}
			m_lobbyObject.SetActive(true);
			if (m_LeavingObject != null) {
				m_LeavingObject.SetActive(false);
			}
			m_lobbyObject.GetComponent<ShowLobbyScript>().m_photonManager = PhotonRoomManager.Ref;
			m_lobbyObject.GetComponent<ShowLobbyScript>().SetRoomInfo(PhotonNetwork.GetRoomList());
			StartFadeOut(5, 0.0f);
		} else {
			m_gameStartWait = 5;
			StartFadeOut(20, 0.0f);
			PhotonRoomManager.Ref.OnJoinedRoom();
		}
	}

	private void OnPhotonRandomJoinFailed()
	{
		m_networkMessageLabel.text =  "ルームへの参加に失敗しました";
		m_CreateRoomObject.SetActive(false);
		m_lobbyObject.SetActive(true);
		if (m_LeavingObject != null) {
			m_LeavingObject.SetActive(false);
		}
		m_lobbyObject.GetComponent<ShowLobbyScript>().SetRoomInfo(PhotonNetwork.GetRoomList());
	}

	private void OnReceivedRoomListUpdate() {
		if (m_lobbyObject == null) {
			return;
		}
		if (m_lobbyObject.activeSelf) {
			m_lobbyObject.GetComponent<ShowLobbyScript>().SetRoomInfo(PhotonNetwork.GetRoomList());
		}
	}

	private void OnJoinedRoom() {
		PhotonRoomManager.Ref.OnJoinedRoom();
		// クエスト選択
		if (PhotonNetwork.isMasterClient) {
			CreateSelectQuest();
		}
	}

	/// <summary>
	/// [デバッグ用]自機選択が押されたときに呼ばれる関数
	/// </summary>
	public void OnPushSitem() {
		List<UICustomListItemScript> items = m_scrollMenu.Create(CsvbManager.UnitParam, OnPushMSSelectMenu);
		for( int i=0; i<items.Count; ++i ) {
			items[i].LabelText = string.Format(CsvbManager.UnitParam[i].m_prefabName + "\n" + CsvbManager.UnitParam[i].m_name);
		}
		switch( UIButton.current.name ){
		case "Change1" : m_selectMember = 1; break;
		case "Change2" : m_selectMember = 2; break;
		case "Change3" : m_selectMember = 3; break;
		default:
			break;
		}
	}

	/// <summary>
	/// 機体変更が押されたときに呼ばれる関数
	/// </summary>
	public void OnPushChangeMS() {
		if (!StorageData.saveData.m_appData.m_enableMsmSelect) {
			return;
		}
		m_findWordSave = string.Empty;
		List<UICustomListItemScript> items = m_scrollMenu.Create(CsvbManager.UnitParam, OnPushMSSelectMenu);
		for( int i=0; i<items.Count; ++i ) {
			items[i].LabelText = string.Format(CsvbManager.UnitParam[i].m_prefabName + "\n" + CsvbManager.UnitParam[i].m_name);
		}
		switch( UIButton.current.name ){
		case "Change1" : m_selectMember = 1; break;
		case "Change2" : m_selectMember = 2; break;
		case "Change3" : m_selectMember = 3; break;
		default:
			break;
		}
		
	}

	public void OnPushMSSelectMenu(int uniqId)
	{
		StorageData.BattleMember(m_selectMember-1).m_msmId = CsvbManager.GetMsmId( uniqId );
		m_scrollMenu.Release();
		m_selectMember = 0;
	}

	/// <summary>
	/// [デバッグ用]センスパラメータボタンが押されたときに呼ばれる関数
	/// </summary>
	public void OnPushSenseMenu()
	{
		Debug.Log( "--- " );
		if (!StorageData.saveData.m_appData.m_enableMsmSelect) {
			return;
		}
		List<UICustomListItemScript> items = m_scrollMenu.Create( (CsvbManager.SenseParameter), OnPushSenseSelectMenu );
		for(int i=0; i<items.Count; ++i ){
			items[i].LabelText = string.Format( CsvbManager.SenseParameter[i].m_id + "\n"+ CsvbManager.SenseParameter[i].m_name );
		}
		switch( UIButton.current.name ){
		case "Sense1" : m_selectMember = 1; break;
		case "Sense2" : m_selectMember = 2; break;
		case "Sense3" : m_selectMember = 3; break;
		default:
			break;
		}
	}

	//センスパラメータ ボタン押下
	public void OnPushSenseSelectMenu(int uniqId)
	{
		if( uniqId <= 0 ){
			Debug.Log( "Debug用センスパラメータをすべて削除しました" );
			m_debugSenseParam[m_selectMember-1].Clear();
		}else{
			SenseParameter senseParam = CsvbManager.SenseParameter[ uniqId ];
			if( senseParam != null ){
				Debug.Log( "Debug用センス[" + senseParam.m_id + "] " + senseParam.m_name + " を追加します" );
			}
			UnitSelect.PilotStatus.SenseParam item = new UnitSelect.PilotStatus.SenseParam();
			item.m_id = senseParam.m_id;
			item.m_openLevel = 1;
			item.m_valid = true;
			m_debugSenseParam[m_selectMember-1].Add( item );
		}
		m_scrollMenu.Release();
		m_selectMember = 0;
	}

	/// <summary>
	/// [デバッグ用]キャラ差し替えボタンが押されたときに呼ばれる関数
	/// </summary>
	public void OnPushCharaMenu()
	{
		Debug.Log( "--- " );
		if (!StorageData.saveData.m_appData.m_enableMsmSelect) {
			return;
		}
		List<UICustomListItemScript> items = m_scrollMenu.Create( (CsvbManager.PilotParameter), OnPushCharaSelectMenu );
		for(int i=0; i<items.Count; ++i ){
			items[i].LabelText = string.Format( CsvbManager.PilotParameter[i].m_no + "\n"+ CsvbManager.PilotParameter[i].m_name );
		}
		switch( UIButton.current.name ){
		case "Chara1" : m_selectMember = 1; break;
		case "Chara2" : m_selectMember = 2; break;
		case "Chara3" : m_selectMember = 3; break;
		default:
			break;
		}
	}

	public void OnPushCharaSelectMenu(int uniqId)
	{
		if( uniqId <= 0 ){
			Debug.Log( "Debug用キャラパラメータをすべて削除しました" );
			m_debugPilotParam[m_selectMember-1] = null;
		}else{
			PilotParameter pilotParam = CsvbManager.PilotParameter[ uniqId ];
			if( pilotParam != null ){
				Debug.Log( "Debug用キャラ[" + pilotParam.m_no + "] " + pilotParam.m_name + " を追加します" );
			}
			m_debugPilotParam[m_selectMember-1] = pilotParam;
		}
		m_scrollMenu.Release();
		m_selectMember = 0;
	}

	private void CreateSelectQuest() {
		m_questManager = CsvbManager.m_questManager;

		DeBugQuestList script = DeBugQuestList.Ref;
		if (script != null) {
			script.m_listPanelObject = m_listPanelObject;
			script.m_customListItemPrefab = m_customListItemPrefab;
			script.m_questData = m_questManager.QuestData;
			script.ListOpen( ListQuestSelectCB );
			m_listGrid = script.m_listGrid;
			m_fieldSelect.SetActive(true);
		}

	}

	private void ListQuestSelectCB( QuestData data ) {
		ReleaseSelectMap();
		if (data.m_no == 0) {
			LeavingButtonCB();
			return;
		}
		
		UpdateMenberList( PhotonNetwork.playerList );
		PhotonStageManager ins = PhotonStageManager.Ref;
		// マップの情報を読み込み中
		ins.m_mapPrefabName = ( data.m_mapType == "PrefabName" ) ? data.m_mapPrefab : data.m_mapType;
		ins.m_MapSettingInfo.m_roomMaxNumX = data.m_roomX;
		ins.m_MapSettingInfo.m_roomMaxNumY = data.m_roomY;
		ins.m_MapSettingInfo.m_roomRndMin = data.m_roomRndMin;
		ins.m_MapSettingInfo.m_roomRndMax = data.m_roomRndMax;
		ins.m_MapSettingInfo.m_initRoomSizeX = ins.m_MapSettingInfo.m_initRoomSizeY = data.m_roomSize;	// 部屋の大きさ
		ins.m_MapSettingInfo.m_roomSizeFix = ( data.m_roomSizeFix == 0 ) ? false : true;	// 部屋の大きさ
		ins.m_MapSettingInfo.m_makeType = (MapSettingInfo.MakeType)data.m_mapStyle;
		ins.m_MapSettingInfo.m_objectPercentage = (int)data.m_objectRate;

		switch (ins.m_MapSettingInfo.m_makeType) {
		case MapSettingInfo.MakeType.LargeRoom:
			ins.m_MapSettingInfo.m_obstacleOffInRoom0 = false;
			ins.m_MapSettingInfo.m_room0SizeMin = false;
			break;
		default:
			ins.m_MapSettingInfo.m_obstacleOffInRoom0 = true;
			ins.m_MapSettingInfo.m_room0SizeMin = true;
			break;
		}

		// 検索マップ情報にクエストデータへのポインタを格納
		ins.m_questData = data;

		//-- 出撃できないクエストは出撃しない
		PauseMenu.Ref.SetCondition();

		// マップ生成開始
		Debug.Log( "---------------------------- CreateMap Start -----------------------------------" );
		CreateMap();
		Debug.Log( "---------------------------- CreateMap End -----------------------------------" );
	}

	/// <summary>
	/// マップ選択を表示する処理だが、今は吸着が悪いので通らない
	/// </summary>
	/// <returns></returns>
	private bool CreateSelectMap() {
		if (m_customListItemPrefab == null) {
			return false;
		}
		if (m_listPanelObject == null) {
			return false;
		}
		UIGrid grid = m_listPanelObject.transform.GetComponentInChildren<UIGrid>();
		if (grid == null) {
			return false;
		}
		m_listGrid = grid;

		PhotonStageManager ins = PhotonStageManager.Ref;
		int itemTotalNum = 0;   // マップの総数
		if( itemTotalNum <= 0 ){
			Debug.LogError( "マップがひとつも登録されていません" );
		}

		const float ListItemScale = 0.5f;
		for (int i = 0; i < itemTotalNum; ++i) {
			// アイテム生成して、サイズとか位置を調整
			GameObject one = (GameObject)Instantiate(m_customListItemPrefab);
			one.layer = m_listGrid.gameObject.layer;
			one.transform.parent = m_listGrid.transform;
			one.transform.localPosition = new Vector3( 0f, 250f - (120f * ListItemScale) * i, 1f );
			one.transform.localRotation = Quaternion.identity;
			one.transform.localScale = Vector3.one * ListItemScale;
			one.GetComponent<UIDragScrollView>().scrollView = m_listPanelObject.GetComponent<UIScrollView>();
			// リストの中身の情報
			one.GetComponent<UICustomListItemScript>().LabelText = string.Format( ins.m_usedMapChip.name, i );
			one.GetComponent<UICustomListItemScript>().uniqID = i;
			// リストの中身がクリックされたらこさせる処理
			one.GetComponent<UICustomListItemScript>().itemSelectCB = ListItemSelectCB;
		}
		return true;
	}

	private void ReleaseSelectMap() {
		m_fieldSelect.SetActive(false);	// 選択画面をけす
		if( m_listGrid == null ){
			return;
		}
		for (int i = 0; i < m_listGrid.transform.childCount; ++i) {
			Transform child = m_listGrid.transform.GetChild(i);
			BoxCollider boxcol = child.GetComponent<BoxCollider>();
			boxcol.enabled = false;
			// 0.5秒後にアイテムを消す
			Destroy(child.gameObject, 0.5f);
		}
	}


	private void ListItemSelectCB( int uniqId ) {
		// リストを消す
		ReleaseSelectMap();
		// メンバーリスト更新
		UpdateMenberList( PhotonNetwork.playerList );

		// マップ生成開始
		CreateMap();
	}

	// マップ選択を上にスクロールさせる処理
	public void OnPushButtonMapListUp() {
		m_scrollMenu.Scroll(-10);
	}
	// マップ選択を下にスクロールさせる処理
	public void OnPushButtonMapListDown() {
		m_scrollMenu.Scroll(10);
	}
	// マップ選択の一番上に移動する処理
	public void OnPushButtonMapListTop() {
		m_scrollMenu.ScrollTop();
	}
	// マップ選択の一番下に移動する処理
	public void OnPushButtonMapListBottom() {
		m_scrollMenu.ScrollBottom();
	}

    /// <summary>
    //   リソースロード
    /// </summary>
	private void ResourcesLoad()
	{
		// クロニクルイベントの事前読込
		ChronicleManager.Ref.PreReadStart( PhotonStageManager.Ref.m_questData.m_no );
		HintMessage.Ref.PreReadStart( PhotonStageManager.Ref.m_questData.m_no );

		// 自軍チームロード
        ResourcesLoadPlayerTeam();

		// 敵機ロード
        ResourcesLoadEnemy();

		// 援護リンクのロード
		LinkAid.ResourceLoad();

		// RPC処理系の受け取り処理開始
        PhotonRoomManager.Ref.ResourcesLoad();

		// カメラ初期化
		PlayerCamera.ResourcesLoad();
	}
    
	/// <summary>
	/// careも同時に行っているので、あとで分ける。
	/// </summary>
	private void ResourcesLoadPlayerTeam()
	{
		// 固定で３にして、後はパイロットを引数に渡して、
		// パイロットがnullならnpcにしちゃう。
		if (StorageData.m_missionStartInfo != null && StorageData.m_missionStartInfo.ms_list != null ) {
			m_npcPartnerNum = StorageData.m_missionStartInfo.ms_list.Length;
		}
		else{
			m_npcPartnerNum = 3;
		}
		CutinCamera.AssetBundleBeforeLoad();

		// オンライン時もオフライン時も関係なく、
        // ロードすべき機体のIDを渡してロードしてもらいましょう。

		for (int i = 0; i < m_npcPartnerNum; ++i ) {
			bool loadMissonStartInfo = false;    // クエスト開始時パラメタ使用
			bool useAceUnitFlag = false;         // エースパイロット時を使用したか
			bool voiceLimitLevel = false;        // ボイスが出る限界レベルを超えている
			//キャラの生成処理
			
			int msm_id = 0;
			int pirot_id = 0;
			if( m_debugUI && m_debugPilotParam[i] != null ){
				StorageData.BattleMember(i).m_pirotId = m_debugPilotParam[i].m_no;
			}

			if( StorageData.saveData.m_appData.m_tutorialFlag < 20 ){
				// ミッション0
				msm_id = StorageData.GetMsmIdMissionZero( i );
				pirot_id = StorageData.GetPilotIdMissionZero( i );
			}else{
				// 出撃に使われない機体を参照しに行っているせいで、IDが異常になるのを防止
				if( i >= 1 && StorageData.BattleMember(i).m_enable == false ){
					if( m_debugUI == true ){
						continue; // リザーブメンバーは生成しない
					}else{
						if( StorageData.m_rentalUnitInfo != null &&  i == StorageData.m_rentalUnitInfo.m_index ){
							// レンタル機として生成する特別枠
						}else{
							if( PhotonNetwork.offlineMode == false && StorageData.m_missionStartInfo != null ){
								// --出撃機種情報がある場合は、
								// 出た情報に基づいてバグ修正しておく
								// (管理してくれているのがサーバという建前なので)
								if( ( StorageData.m_missionStartInfo.ms_list.Length <= i ) ){
																continue; // リザーブメンバーは生成しない
								} else if( StorageData.m_missionStartInfo.ms_list[ i ] == null ) {
																continue; // リザーブメンバーは生成しない
								}
							}
						}
					}
				}
				
				msm_id = StorageData.BattleMember(i).m_msmId;
				pirot_id = StorageData.BattleMember(i).m_pirotId;

				// 通信なら
				if (StorageData.m_missionStartInfo != null && StorageData.m_missionStartInfo.m_mission_multiplay_start_R != null ){
					loadMissonStartInfo = true;
					
					if ( StorageData.m_missionStartInfo.ms_list != null ) {
						if ( StorageData.m_missionStartInfo.ms_list[i] != null ) {
							if (StorageData.m_missionStartInfo.ms_list[i].ms_mst_id != msm_id) {
								msm_id = StorageData.m_missionStartInfo.ms_list[i].ms_mst_id;
							}
						}
					}
					if ( StorageData.m_missionStartInfo.pilot_list != null ) {
						if ( StorageData.m_missionStartInfo.pilot_list[i] != null ) {
							if (StorageData.m_missionStartInfo.pilot_list[i].pilot_mst_id != pirot_id) {
								pirot_id = StorageData.m_missionStartInfo.pilot_list[i].pilot_mst_id;
							}
						}
					}
				}
				if (!Ref.m_debugUI) {
				    // ボイスリミットチェック
				    if (StorageData.m_pilotBaseParamDict.ContainsKey(pirot_id) && StorageData.m_missionStartInfo.pilot_list[i] != null)
				    {
				        int n = StorageData.GetLevelBreakNum(StorageData.m_pilotBaseParamDict[pirot_id], StorageData.m_missionStartInfo.pilot_list[i]);
				        PilotParameter p_param = CsvbManager.GetPilotParameter(pirot_id);
				        Debug.Log("n >= p_param.m_voiceLimitLevel " + n + " : " + p_param.m_voiceLimitLevel);
				        if (n >= p_param.m_voiceLimitLevel) {
				            voiceLimitLevel = true;
				        }
				    }
				}
				if( StorageData.m_rentalUnitInfo != null &&  i == StorageData.m_rentalUnitInfo.m_index ){
					msm_id = StorageData.m_rentalUnitInfo.m_unitStatus.m_baseParam.ms_mst_id;
					if( StorageData.m_rentalUnitInfo.m_pilotStatus != null ){
						pirot_id = StorageData.m_rentalUnitInfo.m_pilotStatus.m_baseParam.pilot_mst_id;
						if (StorageData.m_pilotBaseParamDict.ContainsKey(pirot_id)){
							int n = StorageData.GetLevelBreakNum( StorageData.m_pilotBaseParamDict[pirot_id], StorageData.m_rentalUnitInfo.m_pilotStatus.m_saveData );
							PilotParameter p_param = CsvbManager.GetPilotParameter( pirot_id );
							if (n >= p_param.m_voiceLimitLevel) {
								voiceLimitLevel = true;
							}
						}
					}
					useAceUnitFlag = true;
				}
			}

			if (msm_id <= 0) {
				continue;
			}

			int createMST = CsvbManager.GetUnitCsvbNo( msm_id );
			if (PhotonNetwork.offlineMode == false && StorageData.m_onlinememberIndex[i] != StorageData.MyUserId ) {
				CutinCamera.AssetBundleLoad( createMST );
				ActionControllerScript.UnitEffectResourcesLoad( createMST );
			} else {
				GameObject player = PhotonNetwork.Instantiate("Prefabs/Action/PhotonPlayerSet", m_spornPositionArray[m_selectTeam-1].position, m_spornPositionArray[m_selectTeam-1].rotation, 0);
				// 生成が失敗したら
				if (player == null) {
					continue;
				}
				player.transform.parent = m_characterManagerObject.transform;
				PhotonPlayerSet ps = player.GetComponent<PhotonPlayerSet>();
				ps.SetCreateMsId( createMST );
				ps.m_playerTeam = 1;		// プレイヤー１チーム目にしておく
				ps.m_memberOffset = i;
				if( StorageData.saveData.m_appData.m_tutorialFlag < 20 ){
					ps.SetPilotMasterId( pirot_id, true );
					// ミッション0の部分はミッション０専用の人が初期化
					StorageData.SetupPhotonPlayerSetForMissionZero( ref ps, i );
				}else{
					if( loadMissonStartInfo == false ){
						// レンタル機ならクエスト開始時のリセットを行わない
						if( StorageData.m_rentalUnitInfo != null &&  i == StorageData.m_rentalUnitInfo.m_index ){
						}else{
							pirot_id = StorageData.BattleMember(i).m_pirotId;
						}
					}
					if( m_debugUI ){
						ps.SetPilotMasterId( pirot_id, true );
						ps.m_senseParam = m_debugSenseParam[i];
					}else{
						if( pirot_id > 0 ){
							ps.SetPilotMasterId( pirot_id, voiceLimitLevel );
							ps.m_senseParam = StorageData.m_missionStartInfo.m_pilotStatus[i].m_senseParams;
						}else{
							ps.SetPilotMasterId( 0, false );
							ps.m_senseParam = null;
						}
					}
					if ( StorageData.m_nouseDBTeam == false && StorageData.m_missionStartInfo != null && StorageData.m_missionStartInfo.ms_list[ i ] != null) {
						ps.m_userId = StorageData.m_missionStartInfo.ms_list[ i ].user_ms_id;
						ps.m_masterId = StorageData.m_missionStartInfo.ms_list[ i ].ms_mst_id;
						ps.m_maxHp = CalcurateStatus( "MAX_HP", ps.m_masterId, StorageData.m_missionStartInfo.param_list[ i ].max_hp );
						ps.m_atk = CalcurateStatus( "ATK", ps.m_masterId, StorageData.m_missionStartInfo.param_list[ i ].attack );
						ps.m_def = CalcurateStatus( "DEF", ps.m_masterId, StorageData.m_missionStartInfo.param_list[ i ].defense );
						if( useAceUnitFlag == false ){	// ＨＰ持続の場合しかないので、こうしている。
							ps.m_currentHp = (int)( (float)ps.m_maxHp * (float)StorageData.m_missionStartInfo.param_list[i].now_hp / StorageData.m_missionStartInfo.param_list[i].max_hp );
							if( StorageData.m_missionStartInfo.ms_list[ i ].equip_cp_num > 0 ){
								ps.m_equipCpIds = StorageData.m_missionStartInfo.ms_list[ i ].equip_cp_ids;
							} else {
								ps.m_equipCpIds = null;
							}
						} else {
							if( StorageData.m_rentalUnitInfo.m_rentalUserInfo.ace_ms_cp_num > 0 ){
								ps.m_equipCpIds = StorageData.m_rentalUnitInfo.m_rentalUserInfo.ace_ms_equip_cp;
							} else {
								ps.m_equipCpIds = null;
							}
							ps.m_currentHp = ps.m_maxHp;	// レンタル機はHP持続しない
						}

						if (ps.m_currentHp <= 0) {
							ps.m_currentHp = 1;
						} else if (ps.m_currentHp > ps.m_maxHp) {
							ps.m_currentHp = ps.m_maxHp;
						}
					}
				}

				// ボイスのアセットバンドルロード
				ps.DownloadAssetBundleVoice();

				// カットインテクスチャのリソースをロード
				CutinCamera.AssetBundleLoad(createMST);
				// 機体が使用するエフェクト関係のロード
				ActionControllerScript.UnitEffectResourcesLoad(createMST);

				UnitParameter csvbUP = CsvbManager.UnitParam[createMST];
				string msModelName = csvbUP.GetModelName();
				if (csvbUP.m_onMemory == 0) {
					AssetBundleMsmPrefab.LoadStart(player, msModelName, true);
					int iconId = msm_id;
					bool onMemory = true;
					if( IsExistIngameUnitIcon( iconId ) == false ){
						iconId = 423;	// 自機の強制読み込みを行わない
					}
					AssetBundleManagerScript.StartDownLoad( 
						StorageData.GetMsmIngameIconName( iconId ),
						gameObject, null, onMemory );
				}
				
			}
		}
        
        CutinCamera.AssetBundleAfterLoad();

		// ｽﾄﾗｲｶｰｽﾞ・ﾊﾞｰｽﾄ必要な素材ﾛｰﾄﾞ
		StrikersBurst.ResourcesLoad();

		// --必須ではないクエスト開始時のパラメータ初期化
		StorageData.m_specialMissionData = new StorageData.SpecialMissionData();

		// BGMのセット
		SetPlayBgm();
	}	// end ResourcesLoadPlayerTeam.

	/// <summary>
	/// UI更新のｵﾌﾗｲﾝ・マルチプレイ時の共通処理にしてしまったが、
	/// 実際は、マルチプレイでしか参照する箇所はない。
	/// </summary>
	public bool IsExistIngameUnitIcon( int mst_id, bool isDispMessageAnime = false ) {
		bool result = false;
		if ( Ref.m_debugUI== false && Debug.isDebugBuild == false ) {
			result=true;
			return result;
		}

		Dictionary<string, AssetBundleItemScript> items = AssetBundleManagerScript.assetBundleItemDictionary;
		string key = StorageData.GetMsmIngameIconName( mst_id ).ToLower();
		if ( items.ContainsKey( key ) == false ) {
			if ( Debug.isDebugBuild ) {
				if( isDispMessageAnime ){
					GenericMessage.Ref.MessageAnimeStart( "【業務連絡】画像 " + key + " が用意されていません！" );	//「P_ICON_MS_01_L」＝xlsxにある「画像ﾌｧｲﾙ名」列
				}
			}
			Debug.LogError( key + "のアイコンが見つかりません" );
			return result;
		} else {
			result = true;
			return result;
		}		
	}	// end IsExistIngameUnitIcon.
    
    
	/// <summary>
	/// 敵のリソースロードします。
	/// </summary>
	private void ResourcesLoadEnemy()
	{
		NPCInstancePool.Allocate();
	}

	private void CreateMap() {
		PhotonRoomManager.Ref.CreateMap();
		m_gameStartWait = 2;
	}
	
	/// <summary>
	/// 出撃メンバーが部屋を作成する
	/// </summary>
	public void MemberCreateMap() {
		PhotonRoomManager.Ref.CreateMap();
		m_gameStartWait = 2;
	}


	private void SetDropItemContainer() {
		
		if ( StorageData.m_missionStartInfo == null 
			|| StorageData.m_missionStartInfo.m_mission_start_R.reward_container_num == 0
			|| StorageData.m_missionStartInfo.m_mission_start_R.reward_container_type_array.Length == 0
			|| QuestSetting.GeneratorCount == 0
			) {
			return;
		}

		int[] useContainerTypes = new int[ QuestSetting.GeneratorCount ];
		byte[] sortieContainerTypeArray = StorageData.m_missionStartInfo.m_mission_start_R.reward_container_type_array;
		for (int i = 0; i < useContainerTypes.Length; ++i) {
			if (sortieContainerTypeArray.Length <= i) {
				break;
			}
			useContainerTypes[i] = sortieContainerTypeArray[ i ];
		}

		// --個数縮小対応--
		for( int i = 0 ; i < 5 ; i++ ){
			if( useContainerTypes.Length <= 1  ){
				break;
			}
			// シャッフル
			int a = UnityEngine.Random.Range( 0, useContainerTypes.Length );
			int b = 0;
			do{
				b = UnityEngine.Random.Range( 0, useContainerTypes.Length );
			}while( a == b );
			int c = useContainerTypes[ a ];
			useContainerTypes[ a ] = useContainerTypes[ b ];
			useContainerTypes[ b ] = c;
		}

		for (int i = 0; i < useContainerTypes.Length; ++i) {
			if (useContainerTypes[i] == 0) {
				continue;
			}
			DropItemManager.Ref.SetContainer( useContainerTypes[i], i + 1, useContainerTypes.Length );
		}
	}	// end SetDropItemContainer.

	public int CalcurateStatus( string status_name, int mst_id, int param ) {

		UnitParameter unitParam;

		switch ( status_name ) {
		case "ATK":
			unitParam = CsvbManager.UnitParam[ CsvbManager.GetUnitCsvbNo( mst_id ) ];
			return (int)( (float)unitParam.m_damage * (float)param / StorageData.m_msBaseParamDict[mst_id].atk[0] );
		case "DEF":
			unitParam = CsvbManager.UnitParam[ CsvbManager.GetUnitCsvbNo( mst_id ) ];
			return (int)( (float)unitParam.m_armor * (float)param / StorageData.m_msBaseParamDict[mst_id].def[0] );
		case "MAX_HP":
			unitParam = CsvbManager.UnitParam[ CsvbManager.GetUnitCsvbNo( mst_id ) ];
			return (int)( (float)unitParam.m_maxHp * (float)param / StorageData.m_msBaseParamDict[mst_id].hp[0]);
		default:
			break;
		}

		return 0;
	}


    /// <summary>
    //   ゲームが始まりました
    /// </summary>
	private void StartGame()
	{
		// 状態更新
		PhotonRoomManager.Ref.StartGame();

		// リストを初期化
		m_playersList.Clear();
		m_enemysList.Clear();

		// 自軍チームの作成
		CreatePlayerTeam();

		// 支援機の初期化
		SupportAttack.Ref.Init();
		
		PlayerCamera.GetComponent().DirectionModeOff();
	}

    /// <summary>
    //   自軍チーム作成
    /// </summary>
	private void CreatePlayerTeam()
	{
		PhotonPlayerSet[] playerSetArray = m_characterManagerObject.GetComponentsInChildren<PhotonPlayerSet>();
		foreach(PhotonPlayerSet playerSet in playerSetArray){
			if(playerSet.photonView.isMine){
				int msId = playerSet.GetMsId();
				playerSet.GetComponent<PhotonView>().RPC("CharacterSet",PhotonTargets.All, 
				                                         playerSet.GetComponent<PhotonView>().viewID,		// 出撃機の同期子の番号
				                                         m_selectTeam,										// チーム
				                                         msId,												// 出撃ＭＳ
				                                         playerSet.m_memberOffset,							// m_memberOffset,
				                                         playerSet.m_equipCpIds								// 装備CP
				                                         );
			}
		}
	}

    /// <summary>
    //   キャラ選択メニュー
    /// </summary>
	private void UpdateMenberList(PhotonPlayer[] playerList)
	{
		m_menberListLabel.text = "参加メンバー\n";
		foreach(PhotonPlayer p in playerList) {
			if (PhotonNetwork.player.ID == p.ID) {
				m_menberListLabel.text += "[00FF00]" + p.name + "\n";
			} else {
				m_menberListLabel.text += "[FFFFFF]" + p.name + "\n";
			}
		}
	}
	
	/// <summary>
	//   ログイン関数
	/// </summary>
	public void Login()
	{
		if (PhotonNetwork.connectionStateDetailed == PeerState.Joined) {
			return;
		}
		
		// ユーザー名登録
		PhotonNetwork.playerName = m_playerNameLabel.text;
		m_EntryObject.SetActive(false);
		m_fieldSelect.SetActive(false);	// とりあえずマップ選択非表示
		// 入室処理
		if (m_roomCreateFlag) {
			m_roomCreateFlag = false;
			// 部屋作成
			RoomOptions ro = new RoomOptions();
			TypedLobby tl = new TypedLobby();
			ro.maxPlayers = (byte)m_roomMaxPlayer;
			PhotonNetwork.CreateRoom( m_roomName,ro,tl );
		} else {
			PhotonNetwork.JoinRoom(m_roomName);
		}
	}

	/// <summary>
	//   POP‐UP中のリセットﾎﾞﾀﾝが押た時の処理
	/// </summary>
	public void LeavingButtonOfPauseCB()
	{
		if (ChronicleManager.Ref != null) {
			ChronicleManager.Ref.ChronicleReset();
			PauseMenu.Ref.SetListActive( false );
		}

		// 取得アイテムの特別処理
		if ( StorageData.SortieItemId < 0 ) {
			StorageData.SortieItemId *= -1;
		}
		// ドロップアイテム取得メッセージＯＦＦ
		DropItemManager.Ref.OnContinue();

		// 画面をだんだんと青白くしてフェードアウトさせる
		StartFadeOut(20, 0.7f);
		// ステージワイプ音
		CriSoundManager.PlayCommonSe( "SE_SYS_STAGE_WIPE" );
		// BGMの再生を完全に停止させる
		CriSoundManager.StopMainBgm();

		// ミッションを終わります
		m_missionState = MissionState.Release;
	}

	/// <summary>
	//   退室ボタンを押した時の処理
	/// </summary>
	public void LeavingButtonCB()
	{
		// 演出カメラを終了
		PlayerCamera.GetComponent().DirectionModeOff();
		if ( QuestGuide.Ref.IsShowed ) {
			QuestGuide.Ref.HideWindow();
		}

		if ( m_LeavingObject != null ) {
			m_LeavingObject.SetActive( false );
		}

		PhotonNetwork.LeaveRoom();
		ReleaseSelectMap();
		PhotonRoomManager.Ref.LeavingButtonCB();
		QuickRepairCapsule.Ref.Release();

		ActionControllerScript.DecrimentCurrentPos();
		IngamePlayerIcon.UnloadAssetBundle();

		if (StorageData.saveData.m_appData.m_optionQuestCacheLevel < 3) {
			AssetBundleManagerScript.UnLoadStartWith("msm", true);
		}
		if (StorageData.saveData.m_appData.m_optionQuestCacheLevel < 2) {
			PhotonStageManager.Ref.UnloadAssetBundle();
		}	

		StrikersBurst.Release();

		if (PhotonNetwork.offlineMode) {
			if (m_debugUI) {
				if ( PhotonNetwork.isMasterClient ) {
					PhotonNetwork.DestroyAll();
				}
				OnJoinedLobby();
				StartFadeIn(20, 0.7f);
			} else {
				if ( PhotonNetwork.isMasterClient ) {
					PhotonNetwork.DestroyAll();
				}

				AppMainScript.nonActiveLoading( "OfflineActionScene(Clone)/UIRoot","LoadingCamera" );

				switch (StorageData.m_missionResult) {
				case StorageData.MissionResult.Success:
					AppMainScript.terminalOrientationCheck( () => {
						SceneManager.CurrentSceneDestroy();
						SceneManager.Push( SceneNo.MissionResult );
						StartFadeIn( 20, 0.7f );
					} );
					break;
				case StorageData.MissionResult.Failure:
				case StorageData.MissionResult.TimeOver:
					AppMainScript.terminalOrientationCheck( () => {
						SceneManager.CurrentSceneDestroy();
						SceneManager.Push( SceneNo.MissionResult );
						StartFadeIn( 20, 0.7f );
					} );
					break;
				default:
					string friendId = string.Empty;
					if( UrlScheme.Check( false, "userPage", "friend_id", out friendId ) == true ){
						SceneManager.Push( SceneNo.MyPage );
					} else {
						AppMainScript.terminalOrientationCheck( () => {
							SceneManager.CurrentSceneDestroy();
							if( MissionSelection.SelectMissionId > 0 ){
								MissionSelection.SetStart( MissionSelection.SelectMissionId,0 );
								SceneManager.Push( SceneNo.MissionSelection );
							}else{
								SceneManager.Push( SceneNo.QuestSelection );
							}
							StartFadeIn( 20, 0.7f );
						} );
					}
					break;
				}
			}
		} else {
			if ( PhotonNetwork.isMasterClient ) {
				PhotonNetwork.DestroyAll();
			}

			AppMainScript.nonActiveLoading( "OfflineActionScene(Clone)/UIRoot","LoadingCamera" );

			switch ( StorageData.m_missionResult ) {
			case StorageData.MissionResult.Success:
				AppMainScript.terminalOrientationCheck( () => {
					SceneManager.CurrentSceneDestroy();
					SceneManager.Push( SceneNo.MissionResult );
					StartFadeIn( 20, 0.7f );
				} );
				break;
			case StorageData.MissionResult.Failure:
			case StorageData.MissionResult.TimeOver:
				AppMainScript.terminalOrientationCheck( () => {
					SceneManager.CurrentSceneDestroy();
					SceneManager.Push( SceneNo.MissionResult );
					StartFadeIn( 20, 0.7f );
				} );
				break;
			default:
				string friendId = string.Empty;
				if( UrlScheme.Check( false, "userPage", "friend_id", out friendId ) == true ){
					SceneManager.Push( SceneNo.MyPage );
				} else {
					AppMainScript.terminalOrientationCheck( () => {
												SceneManager.CurrentSceneDestroy();
												if( MissionSelection.SelectMissionId > 0 ){
													MissionSelection.SetStart( MissionSelection.SelectMissionId,0 );
													SceneManager.Push( SceneNo.MissionSelection );
												}else{
													SceneManager.Push( SceneNo.QuestSelection );
												}
												StartFadeIn( 20, 0.7f );
										   } );
				}
				break;
			}
		}
		// 一部停止中のロードは確実に中断(とはいえ、ゲーム終了ボタンなどを連打したらやばいだろうが・・)
		RoomData.QuestEnd();

	}

	/// <summary>
	/// 新しいルーム作成モードに移行する
	/// </summary>
	public void NewRoomCreate() {
		m_lobbyObject.SetActive(false);
		if (!PhotonNetwork.offlineMode) {
			m_CreateRoomObject.SetActive(true);
		}else{
			CreateRoomEntry();
		}
	}

	/// <summary>
	/// 新しいルーム作成キャンセル
	/// </summary>
	public void CancelCreate() {
		m_CreateRoomObject.SetActive(false);
		m_lobbyObject.SetActive(true);
		m_lobbyObject.GetComponent<ShowLobbyScript>().SetRoomInfo(PhotonNetwork.GetRoomList());
	}

    //ステージチェンジ
	public void ChangeStage()
	{
		if (Application.loadedLevelName == string.Empty || Application.loadedLevelName == "MecanimTest") {
			Application.LoadLevel ("MecanimTest2");
		} else if( Application.loadedLevelName == "MUSOUmodeTest" ) {
			Application.LoadLevel( "MecanimTest" );
		} else if( Application.loadedLevelName == "MecanimTest2" ) {
			Application.LoadLevel( "MUSOUmodeTest" );
			
		}
	}

	public void CreateRoomEntry() {
		m_roomName = m_roomNameLabel.text;
		m_roomMaxPlayer = int.Parse(m_roomNumLabel.text);
		if (!PhotonNetwork.offlineMode) {
			m_roomCreateFlag=true;
		}
		m_CreateRoomObject.SetActive(false);
		m_EntryObject.SetActive(true);
		m_fieldSelect.SetActive(false);
		if (m_LeavingObject != null) {
			m_LeavingObject.SetActive(false);
		}
	}

	public void JoinRoomEntry(string roomName) {
		m_roomName = roomName;
		m_lobbyObject.SetActive(false);
		m_CreateRoomObject.SetActive(false);
		m_EntryObject.SetActive(true);
		m_fieldSelect.SetActive(false);
		if (m_LeavingObject != null) {
			m_LeavingObject.SetActive(false);
		}
	}

    ///////////////////////////////////
	// SP発動処理
    ///////////////////////////////////
	public void StartSpSkill() {
		switch (Ref.missionState) {
		case MissionState.Action:
			break;
		default:
			return;
		}
		DispOff();
		m_missionState = MissionState.SPSkill;
	}

	public void EndSpSkill() {
		switch (m_missionState) {
		case MissionState.SPSkill:
			break;
		default:
			return;
		}
		m_missionState = MissionState.Action;
		SpecialPause.Ref.Pause( false );
		DispOn();
	}

	// ストライカーズ・バースト
	public StrikersBurst StrikersBurst {
		get { return m_StrikersBurst; }
	}
	
	public void StartStrikersBurst(int playerViewID, int targetViewID) {
		switch (Ref.missionState) {
		case MissionState.Action:
		case MissionState.SPSkill:
			break;
		default:
			Debug.LogError("ストライカーズバーストが発動できませんでした(2) (MissionManager.Ref.missionState=" + Ref.missionState + ")");
			return;
		}
		
		foreach (ActionControllerScript ac in Ref.PlayersList) {
			if (ac == null) {
				continue;
			}
			ac.PhotonSPSkillEndForce();
		}
		StrikersBurst.Play(playerViewID, targetViewID);
		SPAttackInfoManager.Ref.useBurstEnableParam();
		m_missionState = MissionState.StrikersBurst;
	}

	public void UpdateStrikersBurst() {
		// ストライカーズ・バーストカットイン終了チェック
		if (StrikersBurst.IsFinished()) {
			EndStrikersBurst();
		}
	}
	
	public void EndStrikersBurst() {
		switch (m_missionState) {
		case MissionState.StrikersBurst:
			break;
		default:
			return;
		}
		
		m_missionState = MissionState.Action;
		SpecialPause.Ref.Pause( false );
		DispOn();
		
		foreach (ActionControllerScript ac in Ref.PlayersList) {
			if (ac == null) {
				continue;
			}
			// 援護リンクで上書きされているバースト用の無敵状態を無効にする
			ac.ForceMatchless(false);
		}
	}

    // 各アクション共通演出用処理
	/// <summary>
	//   デモ用の強制演出：クラッシュイベントボス
	/// </summary>
	public void StartDemoCrashExBoss() {
		Ref.SPResetAllPlayersAndEnemys( false );	// 発動中に止まってアニメーション再生しているので、強制終了する
		switch (m_missionState) {
		case MissionState.StrikersBurst:
			break;
		default:
			return;
		}
		
		StrikersBurst.EndForce();
		
		m_missionState = MissionState.Action;
		DispOn();
	}

	/// <summary>
	/// SPカメラ演出再生
	/// </summary>
	/// <param name="ac">SPスキルを発動したACS</param>
	public void PlaySpSkillCamera(ActionControllerScript ac) {
		if (ac == null) {
			return;
		}
		int msmId = ac.MsMstId;
		int pilotId = ac.PilotMasterId;
		
		if (m_spEffectObj != null) {
			Debug.LogWarning("SPカメラを多重に生成しようとしています！\nAcctionCOntroller.SPSkillUpdate()処理中に、m_currentMoveStateを上書きされている疑いがあります!");
			return;
		}
		
		// オブジェクト生成
		m_spEffectObj = Instantiate(m_spEffectPrefab) as GameObject;
		m_spEffectObj.transform.parent = m_spEffectRoot;
		m_spEffectObj.transform.localScale = Vector3.one;
		m_spEffectObj.transform.localPosition = new Vector3(0, -480, 0);
        
		// 表示テキスト設定
		SPEffect effect = m_spEffectObj.GetComponent<SPEffect>();
		string typeWord, pilotName;
		float rndValue = UnityEngine.Random.Range(0F, 100F);
		typeWord = "";
		pilotName = "";
		string spPilotWordStr = "";
		int pilotMasterId = 0;
		if (pilotId == 0) {
			pilotName = "一般兵";
			pilotMasterId = 100000;
		} else {
			if ( ( StorageData.m_pilotBaseParamDict == null ) 
			    || !StorageData.m_pilotBaseParamDict.ContainsKey( pilotId ) ) {
				pilotName = "バナージ・リンクス";
			} else {
				pilotName = StorageData.m_pilotBaseParamDict[pilotId].name;
			}
			pilotMasterId = pilotId;
		}
		spPilotWordStr = StorageData.PilotSPWord(pilotMasterId);
		
		string spName = "";
		if (msmId > 0) {
			s_sp_skill_base_param spSkillParam = StorageData.GetSpSkillMaster(msmId, 0);
			if (spSkillParam != null) {
				spName = spSkillParam.name;
			}
		}
		// command 機体タイプ、機体サイズ、ライドのタイプ、出てくる時間位置
		effect.SPSetting(typeWord, pilotName, spPilotWordStr, spName, "bg_2", "bg_2",pilotMasterId);
	}

	/// <summary>
	//   スキップ可能カメラ作動
	/// </summary>
	/// <param name="in_ac">action controller</param>
	public void setSkipCameraDirect(ActionControllerScript in_ac){
		if( in_ac == null ){
			return;
		}
		if( in_ac.UnitParameterEx == null ){		// DBを使った場合がないのでないはず
			return;
		}

		float skipTime = in_ac.UnitParameterEx.m_skipPossibleTime;
		AnimationManager.GetInstance.setAnimSkipTime( skipTime );
		AnimationManager.GetInstance.setAnimState( AnimationManager.AnimState.ANIM_PLAY, "" );
	}

   	private bool IsPlayerAnnihilation() {
		bool isAnnihilation = true;
		List<ActionControllerScript> players = PlayersList;
		foreach( ActionControllerScript acs in players ){
			if ( acs.CurrentHitPoint > 0 ) {
				isAnnihilation = false;
				break;
			}
			// 自動修理アイテム装備時は全滅扱いにしない
			if ( acs.IsPlayer ) {
				switch( (StorageData.SortieItemIdType)StorageData.SortieItemId ){
					case StorageData.SortieItemIdType.AutoFullRepair:
					case StorageData.SortieItemIdType.AutoRepair:
					isAnnihilation = false;
					break;
				}
			}
			if (acs.m_failedWait) {
				isAnnihilation = false;
			}
		}
		return isAnnihilation;
	}

	private void SetPlayBgm() {
		// ミッションのデフォルトBGMを保持
		m_playBgmName = PhotonStageManager.Ref.m_questData.m_bgmName;
		if( StorageData.isMultiMission() ){
			if( StorageData.m_multiPlayInfo.player != null ){
				foreach( StorageData.MissionResultInfo.MultiPlay.Player one in StorageData.m_multiPlayInfo.player ){
					if( one == null ){
						continue;
					}
					if( SetUnitBgm( one.unit_mst_id ) ){
						break;	// どの機体もSP付きになるわけではないため、最初の機体であたりをつける
					} 
				}
			}
		}else{
			for( int i = 0 ; i < m_npcPartnerNum ; i++ ){
				if( SetUnitBgm( StorageData.BattleMember(i).m_msmId ) ){
					break;	// どの機体もSP付きになるわけではないため、最初の機体であたりをつける
				}
			}
		}
	}
	private bool SetUnitBgm( int unitMasterId ) {
		// 参照失敗
		if ( unitMasterId <= 0 ) {
			return false;
		}
		UnitParameter unitParam = CsvbManager.UnitParam[ CsvbManager.GetUnitCsvbNo( unitMasterId ) ];
		// BGMが設定されていない機体
		string bgm = unitParam.m_sortieBgm;
		if ( string.IsNullOrEmpty( bgm ) ) {
			return false;
		}
		// BGM再生条件クエスト
		if ( string.IsNullOrEmpty( unitParam.m_sortieBgmQuestIds ) == false ) {
			int[] bgmQuestArray = GetSplitStringToQuestIds( unitParam.m_sortieBgmQuestIds );
			if ( IsCurrentQuest( bgmQuestArray ) == false ) {
				return false;
			}
		}
		m_playBgmName = bgm;
		return true;
	}	// end SetUnitBgm.
	private int[] GetSplitStringToQuestIds( string str ) {
		if ( string.IsNullOrEmpty( str ) ) {
			return null;
		}
		string[] strArray = str.Split( new char[]{ ',' } );
		if ( strArray == null || strArray.Length == 0 ) {
			return null;
		}
		int[] intArray = new int[ strArray.Length ];
		for ( int i=0; i<strArray.Length; i++ ) { 
			intArray[i] = int.Parse( strArray[i] );
		}
		return intArray;
	}
	private bool IsCurrentQuest( int[] ids ) {
		int nowQuestId = PhotonStageManager.Ref.m_questData.m_no;
		if ( StorageData.m_missionBase != null ) {
			nowQuestId = StorageData.m_missionBase.mission_id;
		}
		if ( StorageData.m_missionBase != null ) {
			for ( int i=0; i<ids.Length; i++ ) {
				if ( ids[i] == nowQuestId ) {
					return true;
				}
			}
		}
		return false;
	}	// end IsCurrentQuest.
	
	public void SetForceAllLinkAidDispFlg( bool isDisp ) {
		if ( GlobalReferenceManager.GetPilotPlayerList == null ) {
			return;
		}

		for ( int i=0; i<GlobalReferenceManager.GetPilotPlayerList.Count; i++ ) {
			PilotPlayer player = GlobalReferenceManager.GetPilotPlayerList[i];
			if ( player == null ) {
				continue;
			}

			PhotonPlayerSet set = player.transform.parent.GetComponent<PhotonPlayerSet>();
			if ( set == null ) {
				continue;
			}

			set.LinkAidForceDisp( false );
		}	// for.

	}	// end SetForceAllLinkAidDispFlg.
	
	public string GetProcessingSpName( string spName ) {
		string result = string.Empty;
		if ( string.IsNullOrEmpty( spName ) ) {
			return result;
		}
		
		int lvIndex = spName.IndexOf( "Lv." );
		if ( lvIndex == -1 ) {
			return spName;
		}
		// 「Lv.」の文字の前が空じゃないなら、空挿入
		if ( 1 <= lvIndex && spName[ lvIndex - 1 ] != ' ' ) {
			spName = spName.Insert( lvIndex, " " );
			// 見栄えの為、カットイン位置を整える
			if ( lvIndex <= 6 ) {
				spName = spName.Insert( 0, "  " );
				spName = spName.Insert( spName.Length, "  " );
			}
		}
		
		result = spName;
		return result;
	}	// end GetProcessingSpName.

	public int GetSpLvIdx( string spName ) {
		int lvIdnex = spName.IndexOf( "Lv." );
		// 改行なしの場合、一番最後に改行追加
		if ( lvIdnex == -1 ) {
			lvIdnex = spName.Length;
		}
		return lvIdnex;
	}

	//自分の全てのアクション型２のパラメータ送信
	public void PhotonAllSyncParam() {
		List<ActionControllerScript> playersList = PlayersList;
		foreach ( ActionControllerScript acs in playersList ) {
			if ( acs == null ) {
				continue;
			}
			if ( acs.MyPhotonView == null ) {
				continue;
			}
			if ( acs.MyPhotonView.isMine == false ) {
				continue;
			}
			acs.AllSendSyncroData();
		}
		List<ActionControllerScript> enemysList = EnemysList;
		foreach ( ActionControllerScript acs in enemysList ) {
			if ( acs == null ) {
				continue;
			}
			if ( acs.MyPhotonView == null ) {
				continue;
			}
			if ( acs.MyPhotonView.isMine == false ) {
				continue;
			}
			acs.AllSendSyncroData();
		}
	}
	


	public void initialSortieMember()
	{
		if ( m_sortieMember != null ) {
			return;
		}

		if ( PhotonNetwork.offlineMode == false && StorageData.m_missionStartInfo != null && StorageData.m_missionStartInfo.ms_list.Length > 1 ) {
			m_sortieMember = new List<SortieMember>();
			for ( int i=0; i<StorageData.m_missionStartInfo.ms_list.Length; i++ ) {
				string userId = StorageData.m_missionStartInfo.ms_list[i].user_ms_id;
				if( string.IsNullOrEmpty( userId ) ){
					continue;
				}
				int userId2 = -1;
				bool isConvert = int.TryParse( userId, out userId2 );
				if ( !isConvert ) {
					continue;
				}
				if ( userId2 <= 0 ) {
					continue;
				}
				SortieMember item = new SortieMember();
				item.userId = StorageData.m_missionStartInfo.ms_list[i].user_ms_id;
				item.isSortie = false;
				item.isRpcSync = false;
				m_sortieMember.Add( item );
			}
		}
	}

	public void setSortieMember(string user_ms_id){

		initialSortieMember();

		if ( m_sortieMember == null) {
			return;
		}

		for( int i = 0 ; i < m_sortieMember.Count ; i++ ){
			if ( m_sortieMember[i].userId == user_ms_id) {
				SortieMember value = m_sortieMember[i];
				value.isSortie = true;
				m_sortieMember[i] = value;
				break;
			}
		}
	}

	public bool isSortieStart()
	{
		bool result = true;
		if ( m_sortieMember == null ) {
			return result;
		}
		int count = 0;
		foreach ( SortieMember sm in m_sortieMember ) {
			foreach ( StorageData.LeavingPlayerData leavData in StorageData.m_leavingPlayerList ) {
				if ( leavData == null ) {
					continue;
				}
				if ( sm.isSortie == false && sm.userId == leavData.user_unit_Id ) {
					SortieMember value = m_sortieMember[count];
					value.isSortie = true;
					m_sortieMember[count] = value;
				}
			}

			if ( sm.isSortie == false ) {
				result = false;
				break;
			}
			++count;
		}
		return result;
	}

	public void setSortieRpcSync(string user_ms_id, int methodID, params object[] parameters ){

		if ( m_sortieMember == null ) {
			return;
		}
		execRpcSyncMethod( methodID, parameters );

		for ( int i = 0; i < m_sortieMember.Count; i++ ) {
			if ( m_sortieMember[i].userId == user_ms_id ) {
				SortieMember value = m_sortieMember[i];
				value.isRpcSync = true;
				m_sortieMember[i] = value;
				break;
			}
		}
	}
	
	public bool isSortieRpcSyncWait()
	{
		bool result = true;
		if ( m_sortieMember == null ) {
			return result;
		}
		int count = 0;
		foreach ( SortieMember sm in m_sortieMember ) {
			foreach ( StorageData.LeavingPlayerData leavData in StorageData.m_leavingPlayerList ) {
				if ( leavData == null ) {
					continue;
				}
				if ( sm.isRpcSync == false && sm.userId == leavData.user_unit_Id ) {
					SortieMember value = m_sortieMember[count];
					value.isRpcSync = true;
					m_sortieMember[count] = value;
				}
			}

			if ( sm.isRpcSync == false ) {
				result = false;
				break;
			}
			++count;
		}
		return result;
	}
	
	public void sortieRpcSyncClear(bool isSync){
		if ( m_sortieMember == null ) {
			return;
		}
		for( int i = 0 ; i < m_sortieMember.Count ; i++ ){
			SortieMember value = m_sortieMember[i];
			value.isRpcSync = isSync;
			m_sortieMember[i] = value;
		}
	}

	public enum RPCSyncMethod
	{
		None = -1,  // メソッドが未指定のとき.

		SyncMissionResultSuccessData = 0,
		SyncMissionResultFailedData = 1
	}

	// 同じ同期データを使うメソッドは一つの関数でさばく
	private void execRpcSyncMethod(int methodID, params object[] parameters) {

		switch( methodID ){
		case (int)RPCSyncMethod.SyncMissionResultSuccessData:
		case (int)RPCSyncMethod.SyncMissionResultFailedData:
			if ( parameters != null){
				StorageData.m_specialMissionData.totalEnemyDown			= (short)parameters[0];
				StorageData.m_specialMissionData.enemyDownLastTime		= (float)parameters[1];
				StorageData.m_specialMissionData.playerDamageNum		= (short)parameters[2];
				StorageData.m_specialMissionData.totalTeamDown			= (short)parameters[3];
				StorageData.m_specialMissionData.partDestoryCount		= (int)parameters[4];
				StorageData.m_specialMissionData.partDestoryIds			= (int[])parameters[5];
				StorageData.m_specialMissionData.totalTeamDamage		= (int)parameters[6];
				StorageData.m_specialMissionData.totalTeamDamageNum		= (int)parameters[7];
				StorageData.m_specialMissionData.totalEnemyDamage		= (int)parameters[8];
				StorageData.m_specialMissionData.totalEnemyDamageNum	= (int)parameters[9];
				StorageData.m_specialMissionData.isTargetDestroyUseSp	= (bool)parameters[10];
				StorageData.m_specialMissionData.totalTeamUseSpCount	= (int)parameters[11];
				StorageData.m_specialMissionData.getItemCount			= (int)parameters[12];
				StorageData.m_specialMissionData.spDestroyEnemyCount	= (int)parameters[13];
				StorageData.m_specialMissionData.totalTeamTypeDestroyEnemyCount = (int)parameters[14];
				StorageData.m_specialMissionData.getContainerB			= (int)parameters[15];
				StorageData.m_specialMissionData.getContainerS			= (int)parameters[16];
				StorageData.m_specialMissionData.getContainerG			= (int)parameters[17];
				int[] ids = (int[])parameters[18];
				if ( ids != null ) {
					StorageData.m_specialMissionData.destroyRareEnemyList = new List<int>();
					StorageData.m_specialMissionData.destroyRareEnemyList.AddRange( ids );
				}
			}
			break;
		}//end switch

	}

	/// <summary>
	//   ターゲット出現演出
	/// </summary>
	/// <param name="targetAc">出現したターゲット</param>
	public void MessageAppearTarget( ActionControllerScript targetAc ) {
		if ( targetAc == null ) {
			return;
		}
		if ( PhotonRoomManager.roomState != PhotonRoomManager.RoomState.Game ) {
			return;
		}
		if ( m_missionState != MissionState.Action ) {
			return;
		}

		if ( targetAc.isExBoss ) {
			// Exボス出現
			m_missionState = MissionState.ExBossAppear;
			SpecialPause.Ref.Pause( true );
			DispOff();
			PlayerCamera.PushPlayer();
			PlayerCamera.SetPlayer( targetAc.gameObject );
			if ( StorageData.isMultiMission() ) {
				ForceVanishAllPlayer( true );
			}
			setSkipCameraDirect( targetAc );
			string exBossAnimName = "AppearExBoss";
			switch ( targetAc.UnitSize ) {
			case UnitParameter.Size.SS:
			case UnitParameter.Size.S:
				exBossAnimName += "S";
				break;
			case UnitParameter.Size.M:
				exBossAnimName += "M";
				break;
			case UnitParameter.Size.L:
				exBossAnimName += "L";
				break;
			case UnitParameter.Size.LL:
				exBossAnimName += "LL";
				break;
			}
			PlayerCamera.GetComponent().DirectionModeOn( exBossAnimName, targetAc.gameObject );
			m_raidBossAppearedObject.SetActive( true );
			RandomMapMaker.RoomInfo exBossRoom = PhotonStageManager.Ref.GetRoomInfo( targetAc.transform.position );
			if ( exBossRoom != null ) {
				targetAc.transform.position = PhotonStageManager.Ref.ChipToWorldPositoin( exBossRoom.m_center );
			}
			m_targetAc = targetAc;
		} else if ( targetAc.isBoss ) {
			// ボス出現
			m_missionState = MissionState.TargetAppear;
			SpecialPause.Ref.Pause( true );
			DispOff();
			PlayerCamera.PushPlayer();
			PlayerCamera.SetPlayer( targetAc.gameObject );
			string bossAnimName = "AppearTarget";
			if ( PhotonStageManager.Ref.IsSpace ) {
				bossAnimName += "InSpace";
			} else {
				bossAnimName += "InGround";
			}
			switch ( targetAc.UnitSize ) {
			case UnitParameter.Size.SS:
			case UnitParameter.Size.S:
				bossAnimName += "S";
				break;
			case UnitParameter.Size.M:
				bossAnimName += "M";
				break;
			case UnitParameter.Size.L:
				bossAnimName += "L";
				break;
			case UnitParameter.Size.LL:
				bossAnimName += "LL";
				break;
			}
			PlayerCamera.GetComponent().DirectionModeOn( bossAnimName, targetAc.gameObject );
			GenericMessage.Ref.MessageAnimeStart( "ターゲット出現！" );
			RandomMapMaker.RoomInfo bossRoom = PhotonStageManager.Ref.GetRoomInfo( targetAc.transform.position );
			if ( bossRoom != null ) {
				targetAc.transform.position = PhotonStageManager.Ref.ChipToWorldPositoin( bossRoom.m_center );
			}
			m_targetAc = targetAc;
		} else if ( targetAc.isRareEnemy ) {
			// レアターゲット出現
			m_missionState = MissionState.TargetAppear;
			SpecialPause.Ref.Pause( true );
			DispOff();
			PlayerCamera.PushPlayer();
			PlayerCamera.SetPlayer( targetAc.gameObject );
			PlayerCamera.SetEnableLookatOnly( true );
			GenericMessage.Ref.MessageAnimeStart( "特殊クリア報酬ターゲット出現！" );
			RandomMapMaker.RoomInfo rareRoom = PhotonStageManager.Ref.GetRoomInfo( targetAc.transform.position );
			if ( rareRoom != null ) {
				targetAc.transform.position = PhotonStageManager.Ref.ChipToWorldPositoin( rareRoom.m_center );
			}
		}
	}

	/// <summary>
	//   ターゲット撃破演出
	/// </summary>
	public void MessageDestroyTarget() {
		if ( PhotonRoomManager.roomState != PhotonRoomManager.RoomState.Game ) {
			return;
		}
		switch ( m_missionState ) {
		case MissionState.Action:
		case MissionState.SPSkill:
		case MissionState.StrikersBurst:
			if ( TargetAC != null ) {
				m_destroyTargetFlag = true;
				m_targetAc = null;
				DispOff();
			} else {
				DispOff();
				SPEndForceAllPlayersAndSPResetAllEnemys();
				SpecialPause.Ref.Pause( true );
				if ( ChronicleEffectCheck( ChronicleManager.Timing.RareTargetEnd ) ) {
					m_missionState = MissionState.RareTargetDestroy;
					m_gameOverTimer = 3f;
				} else {
					ChronicleManager.Ref.PlayEffectList();
					m_gameOverTimer = 3f;
					m_missionState = MissionState.RareTargetDestroy;
				}
			}
			break;
		}
	}

	/// <summary>
	//   レアターゲット逃走演出
	/// </summary>
	public void MessageEscapeRareTarget() {
		if ( PhotonRoomManager.roomState != PhotonRoomManager.RoomState.Game ) {
			return;
		}
		switch ( m_missionState ) {
		case MissionState.Action:
		case MissionState.SPSkill:
		case MissionState.StrikersBurst:
			if ( TargetAC == null ) {
				DispOff();
				SPResetAllPlayersAndEnemys( false );
				SpecialPause.Ref.Pause( true );
				if ( ChronicleEffectCheck( ChronicleManager.Timing.RareTargetEscape ) ) {
					m_missionState = MissionState.RareTargetEscape;
					m_gameOverTimer = 3f;
				} else {
					ChronicleManager.Ref.PlayEffectList();
					m_gameOverTimer = 0f;
					m_missionState = MissionState.RareTargetEscape;
				}
			}
			break;
		}
	}

	public bool IsDestroyTargetFlg {
		get { return m_destroyTargetFlag; }
	}

	/// <summary>
	//   クロニクル演出があるかのチェック
	/// </summary>
	public bool ChronicleEffectCheck( ChronicleManager.Timing timing ) {
		return ChronicleManager.Ref.ChronicleEffectSearch( PhotonStageManager.Ref.m_questData.m_no, timing );
	}

	/// <summary>
	//   クロニクル演出開始
	/// </summary>
	public void ChronicleEffectStart( ChronicleManager.Timing timing ) {
		m_chronicleFlag = false;
		ChronicleManager.Ref.ChronicleEffectStart( PhotonStageManager.Ref.m_questData.m_no, timing, OnFinishedChronicle );
	}

	public bool CheckFinishedChronicle() {
		return m_chronicleFlag;
	}

	public void OnFinishedChronicle() {
		m_chronicleFlag = true;
	}

	private QuestData GetQuestData( int quest_id ) {
		return CsvbManager.GetQuestData( quest_id );
	}

	/// <summary>
	//   ルーム状態とミッション状態の更新
	/// </summary>
	private void UpdateQuestState()
	{
		ActionControllerScript ac = null;
		switch ( PhotonRoomManager.roomState ) {
		case PhotonRoomManager.RoomState.In:
			StorageData.m_battleCount++;
			SmartBeat.SmartBeat.addExtraData( "BattleCount", string.Empty + StorageData.m_battleCount );
			SmartBeat.SmartBeat.addExtraData( "QuestId", string.Empty + StorageData.m_sortieMissionId );
			SmartBeat.SmartBeat.addExtraData( "Team",
				"<" + StorageData.BattleMember( StorageData.TeamMember.Leader ).m_msmId + " : " + StorageData.BattleMember( StorageData.TeamMember.Leader ).m_pirotId +
				">, <" + StorageData.BattleMember( StorageData.TeamMember.Wing1 ).m_msmId + " : " + StorageData.BattleMember( StorageData.TeamMember.Wing1 ).m_pirotId +
				">, <" + StorageData.BattleMember( StorageData.TeamMember.Wing2 ).m_msmId + " : " + StorageData.BattleMember( StorageData.TeamMember.Wing2 ).m_pirotId + ">" );
			if ( !m_debugUI ) {
				if ( --m_gameStartWait <= 0 ) {
					Debug.Log( "一旦　s_* l_* m_* などの名前のアセットバンドルを全部破棄......開始" );
					AssetBundleManagerScript.DebugLogAllCache();
					AssetBundleManagerScript.UnLoadStartWith( "s_", false );
					AssetBundleManagerScript.UnLoadStartWith( "l_", false );
					AssetBundleManagerScript.UnLoadStartWith( "m_", false );
					AssetBundleManagerScript.UnLoadStartWith( "webview", false );
					AssetBundleManagerScript.UnLoadStartWith( "url", false );
					AssetBundleManagerScript.UnLoadStartWith( "shop", false );
					AssetBundleManagerScript.UnLoadStartWith( "mission", false );
					AssetBundleManagerScript.UnLoadStartWith( "harocoin", false );
					AssetBundleManagerScript.UnLoadStartWith( "quest", false );
					AssetBundleManagerScript.UnLoadStartWith( "ui_qus_mission_map", false );
					if ( StorageData.saveData.m_appData.m_optionQuestCacheLevel < 1 ) {
						AssetBundleManagerScript.UnLoadStartWith( "minimap", false );
					}
					HintMessage.Ref.UnloadPictures();
					AssetBundleManagerScript.DebugLogAllCache();
					Debug.Log( "一旦　s_* l_* m_* などの名前のアセットバンドルを全部破棄......完了" );
					LoadingManager.Ref.LoadingEnable( LoadingManager.LOADTYPE.Action );
					Login();
					if ( StorageData.CheckMissionZero() ) {
						CsvbManager.Setup( null );
					}
					QuestData questData = GetQuestData( StorageData.m_sortieMissionId );
					if ( questData == null ) {
						Debug.LogError( "指定されたクエストIDからクエストデータが見つかりません！ QUEST_ID:" + StorageData.m_sortieMissionId );
					}
					ListQuestSelectCB( questData );
				}
			}
			break;

		case PhotonRoomManager.RoomState.CreateMap:
			if ( AssetBundleManagerScript.IsLoading ) {
				break;
			}
			if ( --m_gameStartWait <= 0 ) {
				ResourcesLoad();
				m_loadProgressMax = AssetBundleManagerScript.LoadQueueNum();
				m_loadProgressNow = 0;
				LoadingManager.Ref.LoadingProgress( m_loadProgressNow, m_loadProgressMax );
				m_gameStartWait = 10;
			}
			break;

		case PhotonRoomManager.RoomState.ResourcesLoad:
			if ( AssetBundleManagerScript.IsLoading ) {
				m_loadProgressNow = m_loadProgressMax - AssetBundleManagerScript.LoadQueueNum();
				LoadingManager.Ref.LoadingProgress( m_loadProgressNow, m_loadProgressMax );
				m_gameStartWait = 10;
			} else if ( --m_gameStartWait <= 0 ) {
				Debug.Log( "---------------All AssetBundleResources is Finished Load!!---------------------" );
				LoadingManager.Ref.LoadingProgress( m_loadProgressMax, m_loadProgressMax );
				PhotonRoomManager.Ref.ResourcesLoadWait();
			}
			break;

		case PhotonRoomManager.RoomState.ResourcesLoadWait:
			if ( LoadingManager.Ref.LoadingFinish() ) {
				LoadingManager.Ref.LoadingDisable();
				StartGame();
			}
			break;

		case PhotonRoomManager.RoomState.Game:
			if ( AnimationManager.GetInstance != null ) {
				AnimationManager.GetInstance.Update<Animator>( PlayerCamera.GetCameraAnimetor != null ? PlayerCamera.GetCameraAnimetor : null );
			}
			switch ( m_missionState ) {
			case MissionState.Nop:
				m_missionState = MissionState.Initialize;
				StorageData.m_missionResult = StorageData.MissionResult.None;
				bool enableStopButton = true;
				if ( StorageData.isMultiMission() && !Debug.isDebugBuild ) {
					enableStopButton = false;
				}
				ControlSwitch.Ref.gameObject.SetActive( PhotonStageManager.Ref.m_questData.m_autoModeOnoff == 1 );
				if ( enableStopButton && !PauseSwitch.Ref.m_stopButton.activeSelf ) {
					PauseSwitch.Ref.m_stopButton.SetActive( true );
				}
				if ( !MSChangeScript.m_disp ) {
					MSChangeScript.m_disp = true;
				}
				if ( !SPButton.m_disp ) {
					SPButton.m_disp = true;
				}
				if ( ControlSwitch.Ref != null && !ControlSwitch.Ref.m_disp ) {
					ControlSwitch.Ref.m_disp = true;
				}
				DispOn();
				break;

			case MissionState.Initialize:
				Reset();
				RandomMapMaker.RoomInfo startRoom = PhotonStageManager.Ref.GetRoomInfo( 0 );
				if ( startRoom != null ) {
					Vector3 startCenter = PhotonStageManager.Ref.ChipToWorldPositoin( startRoom.m_center );
					PlayerCamera.GetComponent().DirectionModeOn( "MissionInitialize", startCenter );
				}
				if ( m_multiWaitTimeUp ) {
					break;
				}
				SpecialPause.Ref.Pause( true );
				m_timer = 20f;
				m_missionState = MissionState.WaitStabilize;
				break;

			case MissionState.WaitStabilize:
				m_timer--;
				if ( m_timer > 0f ) {
					break;
				}
				if ( !PhotonNetwork.offlineMode ) {
					m_multiWaitTimeUp = false;
					PhotonSync sync = PhotonSync.Start( 1, () => { }, () => {
						m_multiWaitTimeUp = true;
						CloseDialogAndLoadIconOff();
						PhotonStageManager.Ref.photonView.RPC( "LoadWaitTimeUP", PhotonTargets.All );
					} );
					if ( sync != null ) {
						sync.SetTimeOut( CsvbManager.ActionConstData[ 304 ].m_valueF );
					}
				} else {
					SpecialPause.Ref.Pause( true );
				}
				m_missionState = MissionState.PhotonSync;
				break;

			case MissionState.PhotonSync:
				if ( !PhotonNetwork.offlineMode ) {
					if ( !m_multiWaitTimeUp ) {
						// 誰かが抜けていたらクエスト画面へ戻る
						if ( StorageData.m_multiPlayInfo != null && StorageData.m_multiPlayInfo.PlayersCount > PhotonNetwork.playerList.Length ) {
							CloseDialogAndLoadIconOff();
							CommonMessageDialogScript.Ref.OpenDialog( "通信環境が不安定です\nクエスト画面へ戻ります\n（チケットは消費されません）", "OK", true,
							                                 ()=>{Ref.LeavingButtonOfPauseCB();}
							                               );
							m_multiWaitTimeUp = true;
							break;
						}
						if ( !PhotonSync.CheckEnd( 1 ) ) {
							if ( !CommonMessageDialogScript.Ref.isOpened ) {
								m_multiWaitTime = 0f;
								CommonMessageDialogScript.DialogSetting waitDialog = new CommonMessageDialogScript.DialogSetting();
								waitDialog.SetMessage( "\n\n\n全員の準備完了を待っています\nしばらくお待ちください" );
								waitDialog.SetButtonOff();
								CommonMessageDialogScript.Ref.OpenDialog( waitDialog );
								GssSiteServer.ForceDispShortLoadingIcon( true );
							}
							break;
						}
						m_missionState = MissionState.PhotonSyncEnd;
					}
				} else {
					m_missionState = MissionState.PhotonSyncEnd;
				}
				break;

			case MissionState.PhotonSyncEnd:
				StartFadeIn( 5, 0.7f );
				CloseDialogAndLoadIconOff();
				SpecialPause.Ref.Pause( true );
				m_missionState = MissionState.WaitFadeIn;
				m_missionLoadEnd = true;
				if ( ChronicleManager.Ref.GetChronicleEffectCount( PhotonStageManager.Ref.m_questData.m_no ) <= 0 ) {
					OnFinishedChronicle();
				}
				CriSoundManager.PlayMainBgm( m_playBgmName );
				break;

			case MissionState.WaitFadeIn:
				if ( !IsFading ) {
					if ( ChronicleManager.Ref.ChronicleEffectSearch( PhotonStageManager.Ref.m_questData.m_no, ChronicleManager.Timing.Beginning ) ) {
						m_missionState = MissionState.ChronicleStart;
					} else {
						m_missionState = MissionState.ChronicleStartFadeOut;
					}
				}
				break;

			case MissionState.ChronicleStart:
				if ( StartProcess.Ref.m_progress == StartProcess.Progress.ChronicleEffectEnd ) {
					m_missionState = MissionState.ChronicleStartFadeOut;
				}
				break;

			case MissionState.ChronicleStartFadeOut:
				if ( !IsFading ) {
					StartProcess.Ref.PreparationStart();
					m_timer = 0.7f;
					m_missionState = MissionState.PlayerAppear;
				}
				break;

			case MissionState.PlayerAppear:
				m_timer -= Time.deltaTime;
				if ( m_timer <= 0f ) {
					RespawnPlayerTeam();
					string startAnimName = "MissionStart";
					switch ( PilotPlayer.PlayerController.m_actionController.UnitSize ) {
					case UnitParameter.Size.SS:
					case UnitParameter.Size.S:
						startAnimName += "S";
						break;
					case UnitParameter.Size.M:
						startAnimName += "M";
						break;
					case UnitParameter.Size.L:
					case UnitParameter.Size.LL:
						startAnimName += "L";
						break;
					}
					if ( PlayerObject != null ) {
						ac = PlayerObject.transform.GetComponent<ActionControllerScript>();
					}
					GameObject startTarget = null;
					if ( ac != null ) {
						startTarget = ac.gameObject;
					}
					PlayerCamera.GetComponent().DirectionModeOn( startAnimName, startTarget );
					m_missionState = MissionState.StartInfo;
				}
				break;

			case MissionState.StartInfo:
				if ( PlayerObject != null ) {
					ac = PlayerObject.transform.GetComponent<ActionControllerScript>();
				}
				if ( ac != null && ac.CurrentMoveState == ActionControllerScript.MOVE_STATE.STAY && ac.IsGrounded && !SpecialPause.Ref.IsPause ) {
					if ( !PhotonNetwork.offlineMode ) {
						// 退出したプレイヤーを通知
						string leaveNames = string.Empty;
						if ( StorageData.m_leavingPlayerList != null ) {
							int restCount = StorageData.m_leavingPlayerList.Count;
							string separator = ",";
							foreach ( StorageData.LeavingPlayerData one in StorageData.m_leavingPlayerList ) {
								restCount--;
								leaveNames += one.playerName;
								if ( restCount > 0 ) {
									leaveNames += separator;
								}
							}
							if ( !string.IsNullOrEmpty( leaveNames ) ) {
								string leaveMessage = string.Format( LanguageManager.getText( "{0}さんが退出しました" ), leaveNames );
								GenericMessage.Ref.MessageAnimeStart( leaveMessage );
							}
						}
					}
					PlayerCamera.GetComponent().DirectionModeOff();
					m_missionState = MissionState.StartWait;
				}
				break;

			case MissionState.StartWait:
				switch ( StartProcess.Ref.m_progress ) {
				case StartProcess.Progress.MissionStartPanelEnd:
				case StartProcess.Progress.End:
					m_timer = 1f;
					SupplyTroopsItems();
					StrikersBurst.CutInReset();
					BattleField.Initialize();
					m_missionState = MissionState.Action;
					break;
				}
				break;

			case MissionState.Action:
				if ( GlobalGameTimeManager.Instance.IsPause ) {
					break;
				}
				// 補給物資が全て無くなったらオート抑止を解除
				if ( m_supplyTroopsItemsSet ) {
					int lostCount = 0;
					for ( int i = 0; i < m_supplyItem.Count; i++ ) {
						if ( m_supplyItem[i] == null ) {
							lostCount++;
						}
					}
					if ( lostCount == m_supplyItem.Count ) {
						m_supplyItem.Clear();
					}
					if ( m_supplyItem.Count <= 0 ) {
						if ( PlayersList != null ) {
							for ( int i = 0; i < PlayersList.Count; i++ ) {
								if ( PlayersList[i].GetPilotPlayer != null ) {
									PlayersList[i].GetPilotPlayer.m_autoModeDeterrence = false;
								}
							}
						}
						m_supplyTroopsItemsSet = false;
					}
				}
				if ( !PhotonNetwork.offlineMode && !PhotonNetwork.isMasterClient ) {
					MissionProgressCheck();
					switch ( StorageData.m_missionResult ) {
					case StorageData.MissionResult.Success:
						RequestMissionClear();
						break;
					case StorageData.MissionResult.TimeOver:
						RequestMissionTimeOver();
						break;
					case StorageData.MissionResult.Failure:
						RequestMissionFailure();
						break;
					}
				} else {
					if ( IsPlayerAnnihilation() ) {
						RequestMissionFailure();
					} else if ( MissionProgressCheck() ) {
						RequestMissionClear();
					} else if ( QuestGuide.Ref.CurrentTime <= 0f && !IsPlayerAnnihilation() ) {
						RequestMissionTimeOver();
					} else if ( m_timer > 0f ) {
						m_timer -= GlobalGameTimeManager.Instance.TimeScale * Time.deltaTime;
						if ( m_timer <= 0f ) {
							HintMessage.Ref.ActionSceneHintStart( 0 );
						}
					}
				}
				break;

			case MissionState.SPSkill:
				break;

			case MissionState.StrikersBurst:
				UpdateStrikersBurst();
				break;

			case MissionState.TargetAppear:
				if ( GenericMessage.Ref.IsFinished ) {
					if ( TargetAC != null ) {
						ChronicleEffectStart( ChronicleManager.Timing.BossBegin );
					} else {
						ChronicleEffectStart( ChronicleManager.Timing.RareTargetBegin );
					}
					m_missionState = MissionState.TargetAppearChronicle;
				}
				break;

			case MissionState.TargetAppearChronicle:
				if ( CheckFinishedChronicle() ) {
					SpecialPause.Ref.Pause( false );
					PlayerCamera.PullPlayer();
					PlayerCamera.GetComponent().DirectionModeOff();
					PlayerCamera.SetEnableLookatOnly( false );
					m_missionState = MissionState.Action;
					DispOn();
				}
				break;

			case MissionState.RareTargetDestroy:
				if ( GenericMessage.Ref.IsFinished ) {
					if ( TargetAC == null ) {
						ChronicleEffectStart( ChronicleManager.Timing.RareTargetEnd );
					}
					m_missionState = MissionState.RareTargetDestroyChronicle;
				}
				break;

			case MissionState.RareTargetDestroyChronicle:
				if ( CheckFinishedChronicle() ) {
					m_missionState = MissionState.RareTargetChronicle2;
				}
				break;

			case MissionState.RareTargetEscape:
				if ( GenericMessage.Ref.IsFinished ) {
					if ( TargetAC == null ) {
						ChronicleEffectStart( ChronicleManager.Timing.RareTargetEscape );
						// 逃げるレアターゲットにカメラを向ける
						foreach ( ActionControllerScript enemy in EnemysList ) {
							if ( !enemy.isRareEnemy ) {
								continue;
							}
							if ( enemy.CurrentHitPoint <= 0 ) {
								continue;
							}
							if ( enemy.IsGhost ) {
								continue;
							}
							PlayerCamera.PushPlayer();
							PlayerCamera.SetPlayer( enemy.gameObject );
							break;
						}
					}
					m_missionState = MissionState.RareTargetEscapeChronicle;
				}
				break;

			case MissionState.RareTargetEscapeChronicle:
				if ( CheckFinishedChronicle() ) {
					foreach ( ActionControllerScript enemy in EnemysList ) {
						if ( !enemy.isRareEnemy ) {
							continue;
						}
						if ( enemy.CurrentHitPoint <= 0 ) {
							continue;
						}
						if ( enemy.IsGhost ) {
							continue;
						}
						enemy.SetRetreat();
					}
					GenericMessage.Ref.MessageAnimeStart( "特殊クリア報酬ターゲットに逃げられた！" );
					m_missionState = MissionState.RareTargetChronicle2;
				}
				break;

			case MissionState.RareTargetChronicle2:
				if ( m_gameOverTimer > 0f ) {
					m_gameOverTimer -= Time.deltaTime;
				} else {
					SpecialPause.Ref.Pause( false );
					PlayerCamera.PullPlayer();
					PlayerCamera.GetComponent().DirectionModeOff();
					PlayerCamera.SetEnableLookatOnly( false );
					m_missionState = MissionState.Action;
					DispOn();
				}
				break;

			case MissionState.ExBossAppear:
				if ( PlayerCamera.IsPlayAnime() ) {
					break;
				}
				if ( StorageData.isMultiMission() ) {
					ForceVanishAllPlayer( false );
				}
				m_missionState = MissionState.Action;
				PlayerCamera.PullPlayer();
				PlayerCamera.GetComponent().DirectionModeOff();
				m_raidBossAppearedObject.GetComponent<PlaySeList>().Stop_SE_SYS_BOSS_WARNING();
				m_raidBossAppearedObject.SetActive( false );
				SpecialPause.Ref.Pause( false );
				DispOn();
				break;

			case MissionState.ExBossCrash:
				break;

			case MissionState.FailureBefore:
				SendMissionResult( false );
				m_missionState = MissionState.FailureInfo;
				break;

			case MissionState.FailureInfo:
				if ( StorageData.m_missionResult == StorageData.MissionResult.Failure && !FailedProcess.Ref.ContinueProcedure ) {
					for ( int i = 0; i < m_playersList.Count; i++ ) {
						if ( !m_playersList[i].IsGhost && m_playersList[i].CurrentMoveState != ActionControllerScript.MOVE_STATE.DAMAGE ) {
							m_playersList[i].ForceGhost();
						}
					}
				}
				if ( FailedProcess.Ref.ContinueProcedure ) {
					m_gameOverTimer -= Time.deltaTime;
					if ( m_gameOverTimer <= 0f ) {
						// コンティニュー
						RespawnPlayerTeam();
						PlayerTeamFullCharge();
						SpecialPause.Ref.Pause( false );
						QuestData.MissionContinueKitAvailability availability = QuestData.MissionContinueKitAvailability.Continue_Available_TimerReset;
						if ( PhotonStageManager.Ref != null && PhotonStageManager.Ref.m_questData != null ) {
							availability = (QuestData.MissionContinueKitAvailability)PhotonStageManager.Ref.m_questData.m_continueKitAvailability;
						}
						if ( availability == QuestData.MissionContinueKitAvailability.Continue_Available_TimerReset ) {
							QuestGuide.Ref.TimeLimit = StorageData.m_missionBase.time_limit;
							QuestGuide.Ref.Reset();
						}
						CriSoundManager.PlayMainBgm( m_playBgmName );
						m_missionState = MissionState.Continue;
						s_team_save_data team = StorageData.BattleTeam;
						if ( team != null ) {
							for ( int i = 0; i < team.user_ms_ids.Length; i++ ) {
								if ( StorageData.m_rentalUnitInfo != null && StorageData.m_rentalUnitInfo.m_index == i ) {
									continue;
								}
								s_ms_save_data msSaveData = StorageData.GetSaveDataMsm( team.user_ms_ids[i] );
								if ( msSaveData != null ) {
									msSaveData.hp = msSaveData.max_hp;
								}
							}
						}
						break;
					}
				}
				if ( FailedProcess.Ref.GiveUpProcedure ) {
					FailedProcess.Ref.GiveUpProcedure = false;
					StartFadeOut( 20, 0.7f );
					CriSoundManager.PlayCommonSe( "SE_SYS_STAGE_WIPE" );
					m_missionState = MissionState.Release;
				}
				break;

			case MissionState.Continue:
				if ( ScreenEffectScript.IsActive ) {
					break;
				}
				DispOn();
				m_missionState = MissionState.Action;
				break;

			case MissionState.ClearChronicle:
				m_gameOverTimer -= Time.deltaTime;
				if ( m_gameOverTimer <= 0f || PlayerCamera.IsFinishDirectionCameraAnimation() ) {
					ChronicleEffectStart( ChronicleManager.Timing.Clear );
					m_missionState = MissionState.Success;
				}
				break;

			case MissionState.Success:
				if ( CheckFinishedChronicle() && !HintMessage.Ref.IsHintMessage ) {
					m_missionState = MissionState.PhotonRpcSyncStart;
					m_SyncMethodId = RPCSyncMethod.SyncMissionResultSuccessData;
					m_retMissionState = MissionState.SuccessBefore;
				}
				break;

			case MissionState.PhotonRpcSyncStart:
				if ( !PhotonNetwork.offlineMode ) {
					string leaderMsId = StorageData.BattleMember( StorageData.TeamMember.Leader ).m_user_ms_Id;
					object[] syncParams = null;
					switch ( m_SyncMethodId ) {
					case RPCSyncMethod.SyncMissionResultSuccessData:
					case RPCSyncMethod.SyncMissionResultFailedData:
						// マスターの集計結果を全員に配る
						if ( PhotonNetwork.isMasterClient ) {
							int[] rareIds = null;
							if ( StorageData.m_specialMissionData.destroyRareEnemyList != null ) {
								rareIds = StorageData.m_specialMissionData.destroyRareEnemyList.ToArray();
							}
							syncParams = new object[]{
								StorageData.m_specialMissionData.totalEnemyDown,
								StorageData.m_specialMissionData.enemyDownLastTime,
								StorageData.m_specialMissionData.playerDamageNum,
								StorageData.m_specialMissionData.totalTeamDown,
								StorageData.m_specialMissionData.partDestoryCount,
								StorageData.m_specialMissionData.partDestoryIds,
								StorageData.m_specialMissionData.totalTeamDamage,
								StorageData.m_specialMissionData.totalTeamDamageNum,
								StorageData.m_specialMissionData.totalEnemyDamage,
								StorageData.m_specialMissionData.totalEnemyDamageNum,
								StorageData.m_specialMissionData.isTargetDestroyUseSp,
								StorageData.m_specialMissionData.totalTeamUseSpCount,
								StorageData.m_specialMissionData.getItemCount,
								StorageData.m_specialMissionData.spDestroyEnemyCount,
								StorageData.m_specialMissionData.totalTeamTypeDestroyEnemyCount,
								StorageData.m_specialMissionData.getContainerB,
								StorageData.m_specialMissionData.getContainerS,
								StorageData.m_specialMissionData.getContainerG,
								rareIds
							};
						}
						break;
					}
					StartProcess.Ref.isDispLoadingIcon( true );
					PhotonStageManager.Ref.photonView.RPC( "setSortieRpcSync", PhotonTargets.All, new object[]{ leaderMsId, (int)m_SyncMethodId, syncParams } );
					m_missionState = MissionState.PhotonRpcSyncWait;
				} else {
					m_missionState = m_retMissionState;
					m_retMissionState = MissionState.Nop;
				}
				break;

			case MissionState.PhotonRpcSyncWait:
				if ( !isSortieRpcSyncWait() ) {
					break;
				}
				StartProcess.Ref.isDispLoadingIcon( false );
				m_missionState = MissionState.PhotonRpcSyncEnd;
				break;

			case MissionState.PhotonRpcSyncEnd:
				sortieRpcSyncClear( false );
				m_missionState = m_retMissionState;
				m_retMissionState = MissionState.Nop;
				m_SyncMethodId = RPCSyncMethod.None;
				break;

			case MissionState.SuccessBefore:
				DropItemManager.Ref.AllItemClear();
				DispOff();
				SendMissionResult( true );
				switch ( StorageData.GetMissionClearCondition() ) {
				case QuestData.MissionClearCondition.DestroyAllCount:
				case QuestData.MissionClearCondition.DestroyAll:
				case QuestData.MissionClearCondition.TimeClear:
				case QuestData.MissionClearCondition.DestroyAllBattleField:
					ClearProcess.Ref.WaitStart();
					break;
				case QuestData.MissionClearCondition.DestroyTargetBase:
				case QuestData.MissionClearCondition.DestroyTarget:
				case QuestData.MissionClearCondition.DestroyTargetOrDamage:
					if ( ChronicleManager.Ref.targetUnitUndeadForClear ) {
						ClearProcess.Ref.WaitStart();
					}
					break;
				}
				DispSpecialClearLog();
				m_missionState = MissionState.SuccessInfo;
				break;

			case MissionState.SuccessInfo:
				if ( ClearProcess.Ref.NextProcess ) {
					string bgmName = CriSoundManager.CurrentMainBgmName();
					switch ( bgmName ) {
					case "BGM_CLEAR":
					case "BGM_RESULT":
					case "BGM_FAILURE":
					case "BGM_CONTINUE":
						m_missionState = MissionState.Release;
						break;
					default:
						DropItemManager.Ref.OnContinue();
						if ( SceneManager.currentSceneObject != null ) {
							LeavingButtonOfPauseCB();
						} else {
							if ( ChronicleManager.Ref != null ) {
								ChronicleManager.Ref.ChronicleReset();
							}
							Ref.LeavingButtonCB();
						}
						break;
					}
				}
				break;

			case MissionState.Release:
				if ( !IsFading ) {
					DropItemManager.Ref.OnContinue();
					Ref.LeavingButtonCB();
					m_missionState = MissionState.Nop;
					if ( m_debugUI ) {
						CriSoundManager.StopMainBgm();
						if ( ChronicleManager.Ref != null ) {
							ChronicleManager.Ref.ChronicleReset();
						}
					} else {
						StorageData.saveData.m_appData.SaveOption( null );
						AssetBundleManagerScript.UnLoadStartWith( "s_", false );
						AssetBundleManagerScript.UnLoadStartWith( "l_", false );
						HintMessage.Ref.UnloadPictures();
					}
					CriSoundManager.PauseMainBgm( false );
				}
				break;
			}
			break;

		default:
			m_missionState = MissionState.Nop;
			return;
		}
	}	// end UpdateQuestState.

	/// <summary>
	/// スコア撮影用表示ON/OFF
	/// </summary>
	public void DispOn() {
		m_containerSet.Disp( true );
	}
	public void DispOff() {
		m_containerSet.Disp( false );
	}
	// 特別クリア条件データをデバッグクエストログに記述する（クエスト終了時に呼ぶ）
	private void DispSpecialClearLog() {
		Debug.Log( "===== 特殊クリア条件カウンター =====" );
		Debug.Log( "クリアまでにかかった時間 : " + (short)(QuestGuide.Ref.TimeLimit - QuestGuide.Ref.CurrentTime ) );
		Debug.Log( "残り時間             : " + (short)(QuestGuide.Ref.CurrentTime ) );
		Debug.Log( "撃破数              : " + StorageData.m_specialMissionData.totalEnemyDown ); 
		Debug.Log( "最後に撃破したユニットの時間 : " + (short)(QuestGuide.Ref.TimeLimit - StorageData.m_specialMissionData.enemyDownLastTime) );
		Debug.Log( "敵総合ダメージ回数    : " + StorageData.m_specialMissionData.totalEnemyDamageNum );
		Debug.Log( "敵総合ダメージ        : " + StorageData.m_specialMissionData.totalEnemyDamage );
		Debug.Log( "チーム総合ダメージ回数 : " + StorageData.m_specialMissionData.totalTeamDamageNum );
		Debug.Log( "チーム総合ダメージ    : " + StorageData.m_specialMissionData.totalTeamDamage );
		Debug.Log( "味方撃破回数         : " + StorageData.m_specialMissionData.totalTeamDown );
		Debug.Log( "ターゲットSPスキル撃破: " + StorageData.m_specialMissionData.isTargetDestroyUseSp );
		Debug.Log( "チームSPスキル使用数  : " + StorageData.m_specialMissionData.totalTeamUseSpCount );
		Debug.Log( "アイテムGET数        : " + StorageData.m_specialMissionData.getItemCount );
		Debug.Log( "SPスキル敵撃破数     : " + StorageData.m_specialMissionData.spDestroyEnemyCount );
		Debug.Log( "属性勝ち撃破数       : " + StorageData.m_specialMissionData.totalTeamTypeDestroyEnemyCount );
		Debug.Log( "部位総数            : " + StorageData.m_specialMissionData.partDestoryCount );
		int partsDestroy = 0;
		if (StorageData.m_specialMissionData.partDestoryCount > 0) {	// 壊した部位を取得する
			for (int i = 0; i < StorageData.m_specialMissionData.partDestoryIds.Length; i++) {
				if( StorageData.m_specialMissionData.partDestoryIds[ i ] != 0 ) {
					partsDestroy++;
				}
			}
		}
		Debug.Log( "部位破壊数           : " + partsDestroy ); 
		Debug.Log( "=================================" );
	}

	/// <summary>
	/// 外部によるミッションクリアのリクエスト
	/// </summary>
	public void RequestMissionClear() {
		DispOff();
		SPResetAllPlayersAndEnemys( false );	// クリア時に発動中のスキルがあると止まってアニメーション再生しているので、強制終了する
		// 全員のスキルエフェクトの停止
		SpecialPause.Ref.Pause(true);
		if (ChronicleEffectCheck(ChronicleManager.Timing.Clear)) {
			m_missionState = MissionState.ClearChronicle;
			m_gameOverTimer = 2f;
			
		} else {
			if (!ChronicleManager.Ref.PlayEffectList()) {
				HintMessage.Ref.ActionSceneHintStart( 99 );
			}
			m_missionState = MissionState.Success;
		}
		StorageData.m_missionResult = StorageData.MissionResult.Success;
	}
	
	public void RequestMissionFailure() {
		DispOff();
		SPResetAllPlayersAndEnemys( false );	// 失敗時に発動中のスキルがあると止まってアニメーション再生しているので、強制終了する
		SpecialPause.Ref.Pause(true);
		m_missionState = MissionState.PhotonRpcSyncStart;
		m_SyncMethodId = RPCSyncMethod.SyncMissionResultFailedData;
		m_retMissionState = MissionState.FailureBefore;
		StorageData.m_missionResult = StorageData.MissionResult.Failure;
		FailedProcess.Ref.FailedProcessStart();
		m_gameOverTimer = 2.5f;
	}
	
	public void RequestMissionTimeOver() {
		DispOff();
		SPResetAllPlayersAndEnemys( false );	// タイムオーバー時に発動中のスキルがあると止まってアニメーション再生しているので、強制終了する
		SpecialPause.Ref.Pause(true);
		m_missionState = MissionState.PhotonRpcSyncStart;
		m_SyncMethodId = RPCSyncMethod.SyncMissionResultFailedData;
		m_retMissionState = MissionState.FailureBefore;
		StorageData.m_missionResult = StorageData.MissionResult.TimeOver;
		FailedProcess.Ref.FailedProcessStart();
		m_gameOverTimer = 2.5f;
	}

	/// <summary>
	/// 終了時にサーバーにミッション結果送信するための関数
	/// </summary>
	/// <param name="clearFlag"></param>
	public void SendMissionResult( bool clearFlag ) {
		SetForceAllLinkAidDispFlg( false );	// 強制援護表示用処理の無効化

		//quest_log_damage.csv
		int[] totalArray = new int[3];
		int[] numArray = new int[3];
		if ( StorageData.m_nouseDBTeam == false ) {
			if ( StorageData.tutorialFlag >= 99 ) {
				for ( int i=0; i<GlobalReferenceManager.GetPilotPlayerList.Count; i++ ) {
					PilotPlayer player = GlobalReferenceManager.GetPilotPlayerList[i];
					PhotonPlayerSet playerSet = player.transform.parent.GetComponent<PhotonPlayerSet>();
					for ( int j=0; j<StorageData.m_missionStartInfo.ms_list.Length; j++ ) {
						if ( StorageData.m_missionStartInfo.ms_list[j].user_ms_id == playerSet.m_userId ) {
							totalArray[j] = player.m_actionController.m_total_damage_value;
							numArray[j] = player.m_actionController.m_total_damage_num;
						}
					}	// for j
				}	// for i
			}	// if
		}	// if

		// 包みジャン
		int[] containerArray = null;
		int containerNum = 0;
		if ( StorageData.m_specialMissionData.getContainerB > 0 ||
		     StorageData.m_specialMissionData.getContainerS > 0 ||
		     StorageData.m_specialMissionData.getContainerG > 0 ) {
			containerNum = StorageData.m_specialMissionData.getContainerB + StorageData.m_specialMissionData.getContainerS + StorageData.m_specialMissionData.getContainerG;
			containerArray = new int[ containerNum ];
			int saveIdx = 0;
			for ( int i=0; i<StorageData.m_specialMissionData.getContainerB; i++ ) {
				containerArray[ saveIdx ] = 1;
				saveIdx++;
			}
			for ( int i=0; i<StorageData.m_specialMissionData.getContainerS; i++ ) {
				containerArray[ saveIdx ] = 2;
				saveIdx++;
			}
			for ( int i=0; i<StorageData.m_specialMissionData.getContainerG; i++ ) {
				containerArray[ saveIdx ] = 3;
				saveIdx++;
			}
		}

		// エネミーレア
		short destroyRareEnemyCount = 0;
		int[] destroyRareIds = new int[0];
		if ( StorageData.m_specialMissionData.destroyRareEnemyList != null ) {
			destroyRareEnemyCount = (short)StorageData.m_specialMissionData.destroyRareEnemyList.Count;
			destroyRareIds = StorageData.m_specialMissionData.destroyRareEnemyList.ToArray();
		}

		// 結果送信
		// damage 系はサーバ通信完了前に参照してしまうので、通信前に計算する
		SetMissionResultInfo( clearFlag,
				(short)( QuestGuide.Ref.TimeLimit - QuestGuide.Ref.CurrentTime ),
				StorageData.m_specialMissionData.totalEnemyDown,
				(short)( QuestGuide.Ref.TimeLimit - StorageData.m_specialMissionData.enemyDownLastTime ),
				StorageData.m_specialMissionData.totalEnemyDamage,
				StorageData.m_specialMissionData.totalEnemyDamageNum,
				(byte)containerNum,
				containerArray,
				(byte)StorageData.m_specialMissionData.partDestoryCount,
				StorageData.m_specialMissionData.partDestoryIds,
				(short)QuestGuide.Ref.CurrentTime,
				StorageData.m_specialMissionData.totalTeamDown,
				(short)StorageData.m_specialMissionData.totalTeamUseSpCount,
				( StorageData.m_specialMissionData.isTargetDestroyUseSp == false ? (short)0 : (short)1 ),
				StorageData.m_specialMissionData.totalTeamDamage,
				StorageData.m_specialMissionData.totalTeamDamageNum,
				totalArray,
				numArray,
				destroyRareEnemyCount,
				destroyRareIds,
				(int)( ( QuestGuide.Ref.TimeLimit - QuestGuide.Ref.CurrentTime ) * 100f),
				StorageData.m_specialMissionData.burstFinish,
				StorageData.m_specialMissionData.destoryEnemy,
				StorageData.m_specialMissionData.targetDamege
				);
	}

	/// <summary>
	/// サーバーに送るミッション結果情報を作成する
	/// </summary>
	private void SetMissionResultInfo( bool isClear, short time, short break_num, short break_time, int total_damage, int damage_num,
	                                   byte container_num, int[] container_id, byte destroy_parts_num, int[] destroy_parts_id,
	                                   short time_left, short ally_crushing_num, short sp_skill_use_num, short sp_skill_destroy_num,
	                                   int team_total_damage, int team_total_damage_num, int[] unit_damage, int[] unit_damage_num,
	                                   short destroy_rare_enemy_num, int[] destroy_rare_enemy_ids, int decimaltime,
	                                   byte burst, short[] destroy_enemys, int[] target_damege ) {
		if ( StorageData.tutorialFlag < 99 ) {
			return;
		}
		if ( StorageData.m_nouseDBTeam ) {
			return;
		}

		StorageData.MissionResultInfo info = new StorageData.MissionResultInfo();
		StorageData.m_missionResultInfo = info;
		info.clear = isClear ? (byte)1 : (byte)0;
		info.time = time;
		info.break_num = break_num;
		info.break_time = break_time;
		info.damage = total_damage;
		info.damage_num = damage_num;
		info.container_num = container_num;
		info.container_index = new int[ container_num ];
		if ( container_id != null ) {
			for ( int i = 0; i < container_num; i++ ) {
				info.container_index[i] = container_id[i];
			}
		}
		info.destroy_num = destroy_parts_num;
		info.destroy_ids = new int[ destroy_parts_num ];
		if ( destroy_parts_id != null ) {
			for ( int i = 0; i < destroy_parts_num; i++ ) {
				info.destroy_ids[i] = destroy_parts_id[i];
			}
		}
		info.time_left = time_left;
		info.ally_crushing_num = ally_crushing_num;
		info.sp_skill_use_num = sp_skill_use_num;
		info.sp_skill_destroy_num = sp_skill_destroy_num;
		info.team_total_damage = team_total_damage;
		info.team_total_damage_num = team_total_damage_num;
		info.unit_damage = new int[3];
		info.unit_damage_num = new int[3];
		if ( unit_damage != null ) {
			info.unit_damage = unit_damage;
			info.unit_damage_num = unit_damage_num;
		}

		// 残りHPを出撃時の最大HPに換算して格納
		info.hp_list = new int[3];
		for ( int i = 0; i < GlobalReferenceManager.GetPilotPlayerList.Count; i++ ) {
			PilotPlayer player = GlobalReferenceManager.GetPilotPlayerList[i];
			PhotonPlayerSet playerSet = player.transform.parent.GetComponent<PhotonPlayerSet>();
			int currentHp = player.m_actionController.CurrentHitPoint;
			for ( int j = 0; j < StorageData.m_missionStartInfo.ms_list.Length; j++ ) {
				if ( StorageData.m_missionStartInfo.ms_list[j].user_ms_id == playerSet.m_userId ) {
					int restHp = currentHp <= 0 ? 0 : currentHp;
					info.hp_list[j] = (int)( (float)StorageData.m_missionStartInfo.param_list[j].max_hp * (float)restHp / playerSet.m_maxHp );
				}
			}
		}

		string repairHistory = QuickRepairCapsule.GetRepairHistory();
		info.use_hp_potion_num = repairHistory.Length;
		info.use_hp_potion_unit_array = QuickRepairCapsule.GetRepairCount();
		info.destroy_rare_enemy_num = destroy_rare_enemy_num;
		info.destroy_rare_enemy_ids = destroy_rare_enemy_ids;
		info.burst_finish = burst;
		info.destroy_enemy = destroy_enemys;
		info.target_damage = target_damege;
		info.decimaltime = decimaltime;
		Debug.Log( ComvertSystem.serialize( info ) );

		// マルチプレイ情報
		if ( StorageData.m_multiPlayInfo != null ) {
			info.multiplay_info = StorageData.m_multiPlayInfo;
			for ( int i = 0; i < info.multiplay_info.player.Length; i++ ) {
				info.multiplay_info.player[i].damage = 0;
				info.multiplay_info.player[i].damege_num = 0;
				info.multiplay_info.player[i].good_num = 0;
				info.multiplay_info.player[i].stunned_num = 0;
			}

			int exUnitNo = 0;
			int targetMsmId = PhotonStageManager.Ref.GetTargetMsmId();
			if ( targetMsmId > 0 ) {
				exUnitNo = CsvbManager.GetExUnitCsvbNo( CsvbManager.GetMsmName( CsvbManager.GetUnitCsvbNo( targetMsmId ) ) );
			}
			if ( exUnitNo <= 0 ) {
				info.multiplay_info.hp_gauge_max = 0;
				info.multiplay_info.break_hp_gauge_num = 0;
			} else {
				// ボスのHPゲージ本数と削った本数
				int gaugeHp = CsvbManager.UnitParamEx[ exUnitNo ].m_bossHpFixedValue;
				int gaugeMax = StorageData.m_bossHPMAX / gaugeHp;
				info.multiplay_info.hp_gauge_max = (byte)gaugeMax;
				Debug.Log( "MAXHPゲージ：" + gaugeMax );
				int damageHp = StorageData.m_bossHPMAX - StorageData.m_bossHPCurrent;
				if ( damageHp <= 0 ) {
					info.multiplay_info.break_hp_gauge_num = 0;
				} else {
					int breakGauge = damageHp / gaugeHp;
					info.multiplay_info.break_hp_gauge_num = (byte)breakGauge;
					Debug.Log( "削ったHPゲージ：" + breakGauge );
				}
			}

			info.multiplay_info.traffic = PhotonNetwork.networkingPeer.TrafficStatsIncoming.TotalCommandCount + PhotonNetwork.networkingPeer.TrafficStatsOutgoing.TotalPacketCount;
			PhotonNetwork.networkingPeer.TrafficStatsReset();
			PhotonNetwork.networkingPeer.TrafficStatsEnabled = false;
		}
	}	// end SetMissionResultInfo.

	public int NowStageProgressRoomNo {
		get { return m_nowStageProgressRoomNo; }
	}

	public PhotonEnemyGenerator GetNextRoomInfo {
		get {
			int nextRoom = QuestSetting.GetNextRoomIndex( m_nowStageProgressRoomNo );
			List<PhotonEnemyGenerator> generators = PhotonStageManager.Ref.GeneratorList( nextRoom );
			PhotonEnemyGenerator info = null;
			if ( generators != null ) {
				info = generators[0];
			}
			return info;
		}
	}

	private void MissionProgressInit() {
		m_nowStageProgressRoomNo = -1;
		StorageData.m_missionResult = StorageData.MissionResult.None;
		m_destroyTargetFlag = false;
	}

	public bool MissionProgressCheck() {
		if (ChronicleManager.Ref.IsPlaying()) {
			return false;
		}
		GameObject player = PlayerObject;
		if (player == null) {
			return false;
		}
						
		if (PhotonStageManager.Ref.IsFixedOrSpace) {
			bool enableNextRoom = true;
			bool progressOn = false;
			
			int nextRoom = QuestSetting.GetNextRoomIndex( m_nowStageProgressRoomNo );
			if ( !QuestSetting.IsNonRootType ) {
				List<PhotonEnemyGenerator> generators = PhotonStageManager.Ref.GeneratorList( nextRoom );
				if (generators == null) {
					Debug.LogWarning( "GeneratorのroomNoと、Routeに設置されたGanaratorのIndexが一致していません(NextRoom=" + nextRoom + ")");
					return false;
				}
				m_nowStageProgressRoomNo = nextRoom;	// プログレスを、次の部屋に

				foreach ( PhotonEnemyGenerator p in generators ) {
					if ( p.IsCrash ) {															// 壊れてたら
						continue;
					}
					enableNextRoom = false;
					if ( p.IsActive ) {														// 機能してたら
						progressOn = true;
					}
				}
			}

			List<PhotonEnemyGenerator> playerRouteActiveEnemy = PhotonStageManager.Ref.GetActiveOutRouteGeneratorList();

			if( playerRouteActiveEnemy != null && playerRouteActiveEnemy.Count > 0 ){
				enableNextRoom = false;
				progressOn = true;
			}

			BattleField battleField = PhotonStageManager.Ref.GetBattleField;
			if (battleField != null) {
				if (enableNextRoom) {
					if (battleField.isDisp) {
						ChronicleManager.Timing timing = ChronicleManager.Timing.BattleField1 + battleField.GetBattleFieldNo() - 1;
						if (ChronicleEffectCheck(timing)) {
							ChronicleManager.Ref.ChronicleEffectStart(PhotonStageManager.Ref.m_questData.m_no, timing, null);
						}
					}
					battleField.DispOff();
				} else if (!progressOn) {
					if (battleField.isDisp) {
						ChronicleManager.Timing timing = ChronicleManager.Timing.BattleField1 + battleField.GetBattleFieldNo() - 1;
						if (ChronicleEffectCheck(timing)) {
							ChronicleManager.Ref.ChronicleEffectStart(PhotonStageManager.Ref.m_questData.m_no, timing, null);
						}
					}
					battleField.DispOff();
				}
			}

			switch (StorageData.GetMissionClearCondition()) {
			case QuestData.MissionClearCondition.DestroyAll:
				if ( MissionProgressCheckInLastRoom() ) {
					if (enableNextRoom) {
						if (battleField != null) {
							battleField.DispOff();
							DispOff();
						}
						return true;
					}
				}
				break;
			case QuestData.MissionClearCondition.DestroyAllBattleField:
				if(PhotonStageManager.Ref.GetAllRestRoomEnemyCount() == 0){
					if (battleField != null) {
						battleField.DispOff();
						DispOff();
					}
					return true;
				}
				break;
			case QuestData.MissionClearCondition.DestroyAllCount:
				if ( StorageData.m_specialMissionData.totalEnemyDown >= StorageData.GetMissionClearConditionParam() ) {
					// ミッションクリア処理
					DispOff();
					return true;
				}
				break;
			case QuestData.MissionClearCondition.DestroyTargetBase:
			case QuestData.MissionClearCondition.DestroyTarget:
			case QuestData.MissionClearCondition.DestroyTargetOrDamage:
				if( m_destroyTargetFlag ){
					if (battleField != null) {
						battleField.DispOff();
						DispOff();
					}
					return true;
				}
				break;
			case QuestData.MissionClearCondition.TimeClear:
				if(PhotonStageManager.Ref.GetAllRestRoomEnemyCount() == 0){
					if (battleField != null) {
						battleField.DispOff();
						DispOff();
					}
					if(ClearProcess.Ref.m_isSetWaitTime){
						return true;
					}
					GenericMessage.Ref.MessageAnimeStart( "敵を殲滅！" );
					ClearProcess.Ref.m_isSetWaitTime = true;
					ClearProcess.Ref.m_waitTime = ClearProcess.Ref.ClearWaitTime;
					return true;
				}
				else{
					if(QuestGuide.Ref.CurrentTime <= 0f)
					{
						switch (Ref.missionState) {
						case MissionManager.MissionState.Action:
						case MissionManager.MissionState.SPSkill:
						case MissionManager.MissionState.StrikersBurst:
							break;
						default:
							return false;
						}
						bool isSufferAttack = IsPlayerAnnihilation();
						if ( isSufferAttack ) {
							return false;
						}
						// タイムアップ時に生存していればクリア
						if(!ClearProcess.Ref.m_isSetWaitTime){
							GenericMessage.Ref.MessageAnimeStart( "タイムアップ！" );
							ClearProcess.Ref.m_isSetWaitTime = true;
							ClearProcess.Ref.m_waitTime = ClearProcess.Ref.ClearWaitTime;
						}
						
						if (battleField != null) {
							battleField.DispOff();
							DispOff();
						}
						return true;
					}
				}
				break;
			case QuestData.MissionClearCondition.DestoryTimeZeroMiddle:
				// サーバー側で処理がされているので何もしないでおｋ
				break;
			case QuestData.MissionClearCondition.DestoryTimeOneMiddle:
				// サーバー側で処理がされているので何もしないでおｋ
				break;
			default:
				
				break;
			}
			if ( !QuestSetting.IsNonRootType ) {
				if (enableNextRoom) {
					m_nowStageProgressRoomNo = nextRoom + 1;
				} else if (progressOn) {
					m_nowStageProgressRoomNo = nextRoom;
				}
			}
			return false;
		} else {
			RandomMapMaker.RoomInfo info = PhotonStageManager.Ref.GetRoomInfo(player.transform.position);
			if (info == null) {
				return false;
			}
			if (info.m_no > m_nowStageProgressRoomNo) {
				m_nowStageProgressRoomNo = info.m_no;
				if( !PhotonStageManager.Ref.CheckDestroyRoomGenerator( m_nowStageProgressRoomNo ) ){
					ForceGhostAllEnemys();
				}
			}
			
			switch (StorageData.GetMissionClearCondition()) {
			case QuestData.MissionClearCondition.DestroyAllCount:
			case QuestData.MissionClearCondition.DestroyAll:
				if (MissionProgressCheckInLastRoom() && PhotonStageManager.Ref.CheckDestroyRoomGenerator(m_nowStageProgressRoomNo)) {
					return true;
				}
				break;
			case QuestData.MissionClearCondition.DestroyTargetBase:
			case QuestData.MissionClearCondition.DestroyTarget:
				if (m_destroyTargetFlag) {
					return true;
				}
				break;
			default:
				
				break;
			}

		}
		return false;
	}

	public bool MissionProgressCheckInLastRoom() {
		if (m_nowStageProgressRoomNo >=0 && m_nowStageProgressRoomNo >= PhotonStageManager.Ref.goalRouteIndex) {
			return true;
		}
		return false;
	}

	public bool CheckClearLastEnemy(){
		switch (StorageData.GetMissionClearCondition()) {
			// 最後の一人に特殊条件を入れる必要があるため、誤出力対策
			case QuestData.MissionClearCondition.DestroyAll:	// 現在のルームが最終ルーム時 - 全滅
				if (MissionProgressCheckInLastRoom() && GetRestRoomEnemyCount() == 0) {
					return true;
				}
				break;
			case QuestData.MissionClearCondition.DestroyAllCount:	// 撃破数が設定数を超えたら - 指定数の撃破
				if(StorageData.m_specialMissionData.totalEnemyDown + 1 >= StorageData.GetMissionClearConditionParam()){
					return true;
				}
				break;
			case QuestData.MissionClearCondition.DestroyAllBattleField:	// 全バトルフィールド残存数がゼロ - バトルフィールド　殲滅
				if(PhotonStageManager.Ref.GetAllRestRoomEnemyCount() == 0){
					return true;
				}
				break;
		}
		return false;
	}

	/// <summary>
	/// 現在のルームの残り敵数を取得(全体)
	/// </summary>
	/// <returns>The room enemy count.</returns>
	public int GetRoomEnemyCount() {
		if (m_nowStageProgressRoomNo < 0) {
			return 0;
		}
		if( PhotonStageManager.Ref.CheckDestroyRoomGenerator( m_nowStageProgressRoomNo ) ){
			return 0;
		}
		return PhotonStageManager.Ref.GetRoomEnemyCount(m_nowStageProgressRoomNo);
	}

	/// <summary>
	/// 現在のビジブルでの敵残り数を取得
	/// </summary>
	/// <returns>The rest room enemy count.</returns>
	public int GetRestRoomEnemyCount() {
		if (m_nowStageProgressRoomNo < 0) {
			return 0;
		}
		return PhotonStageManager.Ref.GetRestRoomEnemyCount(m_nowStageProgressRoomNo);
	}

	/// <summary>
	/// 実体化してる敵の数をカウントして返しす
	/// </summary>
	/// <returns>The active enemy count.</returns>
	public int GetActiveEnemyCount() {
		int count = 0;
		List<ActionControllerScript> enemys = EnemysList;
		if (enemys != null) {
			foreach (ActionControllerScript acs in enemys) {
				if (acs.IsGhost) {
					continue;
				}
				if ( acs.CurrentHitPoint <= 0) {
					continue;
				}
				++count;
			}
			return count;
		}
		return 0;
	}

	public bool IsCheckAllPlayerSPSkillGaugeisFull() {
		bool isFull = true;
		if (Ref.PlayersList.Count < 3) {
			isFull = false;
			return isFull;
		}
		foreach (ActionControllerScript ac in Ref.PlayersList) {
			if (ac == null) {
				isFull = false;
				break;
			}
			if ( !ac.CheckSPSkillGaugeisFull() ) {
				isFull = false;
				break;
			}
		}
		return isFull;
	}

	public void RespawnPlayerTeam() {
        List<ActionControllerScript> playersList = PlayersList;
        foreach (ActionControllerScript acs in playersList)
        {
			if (acs.IsGhost == false) {
				continue;
			}
			PhotonPlayerSet photonPlayerSet = acs.transform.GetComponentInParent<PhotonPlayerSet>();
			if (photonPlayerSet != null) {
				photonPlayerSet.photonView.RPC("RespawnPlayerTeam", PhotonTargets.All);
			}

            if (PhotonNetwork.offlineMode)
            {
                PilotPlayer pp = GlobalReferenceManager.GetPilotPlayerList[0];
                if (pp != null)
                {
                    MSChangeScript.SelectPlayerModeMS(pp);
                }
            }
			
		}
		GlobalGameTimeManager.Instance.Restart();
		StorageData.m_missionResult = StorageData.MissionResult.None;
	}

	public void PlayerTeamFullCharge() {
		List<ActionControllerScript> playersList = PlayersList;
		foreach (ActionControllerScript acs in playersList) {
			if (acs.IsGhost) {
				continue;
			}
			acs.HitPointMax(false);
			acs.SPGaugeFullCharge();
		}
	}
	
	public void PlayerTeam100000() {
		m_debugPlayerTeam100000 = !m_debugPlayerTeam100000;
	}
	
	public void Player100000() {
		m_debugPlayer100000 = !m_debugPlayer100000;
	}
	
	public void NoDamagePlayerTeam() {
		if ( StorageData.m_enablePlayersNoDamage >= 0 ) {
			StorageData.m_enablePlayersNoDamage = -1;
		} else {
			StorageData.m_enablePlayersNoDamage = 0;
		}
	}
	
	public void NoDamageEnemyTeam() {
		if ( StorageData.m_enableEnemysNoDamage >= 0 ) {
			StorageData.m_enableEnemysNoDamage = -1;
		} else {
			StorageData.m_enableEnemysNoDamage = 0;
		}
	}

	public void OneDamagePlayerTeam() {
		if ( StorageData.m_enablePlayersNoDamage >= 0 ) {
			StorageData.m_enablePlayersNoDamage = -1;
		} else {
			StorageData.m_enablePlayersNoDamage = 1;
		}
	}

	public void OneDamageEnemyTeam() {
		if ( StorageData.m_enableEnemysNoDamage >= 0 ) {
			StorageData.m_enableEnemysNoDamage = -1;
		} else {
			StorageData.m_enableEnemysNoDamage = 1;
		}
	}
	
	public void DestroyPlayerTeam() {
		List<ActionControllerScript> playersList = PlayersList;
		foreach (ActionControllerScript acs in playersList) {
			if (acs.IsGhost) {
				continue;
			}
			acs.MyPhotonView.RPC("CallDamage",PhotonTargets.All,
			                               -1, new Vector3(0f,0f,1f), 
			                               acs.m_maxHitPoint*100, 0, -1, 0f, 0f, false, 0f, -1.0f, -1, false, false );
		}
		PauseSwitch.Ref.ButtonPress();
	}	// end DestroyPlayerTeam.

	/// <summary>
	/// 自機を即座に破壊
	/// </summary>
	public void DestroyPlayer() {
		List<ActionControllerScript> playersList = PlayersList;
		foreach(ActionControllerScript acs in playersList){
			if (acs.IsGhost) {
				continue;
			}
			PilotPlayer player = acs.transform.GetComponent<PilotPlayer>();
			if( player != null ){
				Pilot.PLAYER_MODE mode = player.PlayerMode;
				if( mode != Pilot.PLAYER_MODE.PLAYER ){
					continue;
				}
				
				if ( PhotonNetwork.offlineMode == false && acs.MyPhotonView.isMine == false ) {
					continue;
				}
				
				PauseSwitch.Ref.ButtonPress();
				acs.MyPhotonView.RPC("CallDamage",PhotonTargets.All,
				                               -1, new Vector3(0f,0f,1f), 
				                               acs.m_maxHitPoint*100, 0, -1, 0f, 0f, false, 0f, -1.0f, -1, false, false );
				break;
			}
		}
	}	// end DestroyPlayer.

	// 虫の息
	public void DyingPlayer() {
		PilotPlayer player = PilotPlayer.PlayerController;
		if ( player == null ) {
			return;
		}
		ActionControllerScript acs = player.m_actionController;
		if ( acs == null ) {
			return;
		}
		if ( acs.IsGhost ) {
			return;
		}
		acs.SetDyingHitPoint();
	}

	/// <summary>
	/// 敵の強制撃破
	/// </summary>
	public void DestroyEnemys() {
		List<ActionControllerScript> enemysList = EnemysList;
		foreach (ActionControllerScript acs in enemysList) {
			if (acs.IsGhost) {
				continue;
			}
			if (acs.CurrentHitPoint <= 0) {
				continue;
			}
			acs.MyPhotonView.RPC("CallDamage",PhotonTargets.All,
			                               -1, new Vector3(0f,0f,1f), 
			                               acs.m_maxHitPoint*100, 0, -1, 0f, 0f, false, 0f, -1.0f, -1, false, false );
		}
		PauseSwitch.Ref.ButtonPress();
	}
	
	/// <summary>
	/// 敵の強制実体化消滅（やられ演出飛ばすので非推奨）
	/// </summary>
	public void ForceGhostAllEnemys() {
		foreach (ActionControllerScript acs in EnemysList) {
			if (!acs.IsGhost) {
				acs.ForceGhost();
			}
		}
	}
	
	/// <summary>
	/// プレイヤーの強制実体化消滅学習用
	/// </summary>
	/// <param name="isEnable"></param>
	public void ForceVanishAllPlayer(bool isEnable) {
		foreach (ActionControllerScript acs in PlayersList) {
			acs.ForceVanish(isEnable);
		}
	}

	/// <summary>
	/// 常時SP満タンチャージにして、一旦満タンにする
	/// </summary>
	public void AlwaysSPFullChargePlayerTeam() {
		m_isAlwaysSpFull = !m_isAlwaysSpFull;
		SetAlwaysSPFullChargePlayerTeam();
	}

	/// <summary>
	/// 常時SP満タンチャージON/OFFの反映
	/// </summary>
	public void SetAlwaysSPFullChargePlayerTeam() {
		foreach (ActionControllerScript ac in PlayersList) {
			ac.AlwaysSPGaugeFullCharge(m_isAlwaysSpFull);
		}
	}

	/// <summary>
	/// 自軍のSPゲージを満タンにする
	/// </summary>
	public void SPFullChargePlayerTeam() {
		List<ActionControllerScript> playersList = PlayersList;
		foreach (ActionControllerScript acs in playersList) {
			if (acs.IsGhost) {
				continue;
			}
			acs.SPGaugeFullCharge();
		}
	}
	
	public void SPResetAllPlayersAndEnemys( bool isRPC = true ) {

		List<ActionControllerScript> playersList = PlayersList;
		foreach (ActionControllerScript acs in playersList) {
			acs.SPSkillEndForce( isRPC );
			acs.SetSPSkillGauge(0, acs.SPSkillGaugeMax);
		}
		List<ActionControllerScript> enemysList = EnemysList;
		foreach (ActionControllerScript acs in enemysList) {
			acs.SPSkillEndForce( isRPC );
			acs.SetSPSkillGauge(0, acs.SPSkillGaugeMax);
		}
	}
	public void SPEndForceAllPlayersAndSPResetAllEnemys() {
		
		List<ActionControllerScript> playersList = PlayersList;
		foreach (ActionControllerScript acs in playersList) {
			acs.SPSkillEndForce();
		}
		List<ActionControllerScript> enemysList = EnemysList;
		foreach (ActionControllerScript acs in enemysList) {
			acs.SPSkillEndForce();
			acs.SetSPSkillGauge(0, acs.SPSkillGaugeMax);
		}
	}
	public void SPGaugeZeroAllPlayersAndEnemys() {
		List<ActionControllerScript> playersList = PlayersList;
		foreach (ActionControllerScript acs in playersList) {
			acs.SetSPSkillGauge(0, acs.SPSkillGaugeMax);
		}
		List<ActionControllerScript> enemysList = EnemysList;
		foreach (ActionControllerScript acs in enemysList) {
			acs.SetSPSkillGauge(0, acs.SPSkillGaugeMax);
		}
	}
	public void SPEndForceAllPlayersAndEnemys() {
		List<ActionControllerScript> playersList = PlayersList;
		foreach (ActionControllerScript acs in playersList) {
			acs.SPSkillEndForce();
		}
		List<ActionControllerScript> enemysList = EnemysList;
		foreach (ActionControllerScript acs in enemysList) {
			acs.SPSkillEndForce();
		}
	}
	
	public void SPEndForcePlayer() {
		if (PilotPlayer.PlayerController != null) {
			PilotPlayer.PlayerController.m_actionController.SPSkillEndForce();
			PilotPlayer.PlayerController.m_actionController.SetSPSkillGauge(0, PilotPlayer.PlayerController.m_actionController.SPSkillGaugeMax);
		}
	}
	
	public void ForcePlayerStun() {
		List<ActionControllerScript> playersList = PlayersList;
		foreach(ActionControllerScript acs in playersList){
			if (acs.IsGhost) {
				continue;
			}
			PilotPlayer player = acs.transform.GetComponent<PilotPlayer>();
			if( player != null ){
				Pilot.PLAYER_MODE mode = player.PlayerMode;
				if( mode != Pilot.PLAYER_MODE.PLAYER ){
					continue;
				}
				acs.ForceStun();
				break;
			}
		}
	}

	/// <summary>
	/// 強制ミッションクリア
	/// </summary>
	public void ForceMissionClear() {
		PauseSwitch.Ref.ButtonPress();
		RequestMissionClear();
		DropItemManager.Ref.AllItemClear();
		SendMissionResult( true );
		ClearProcess.Ref.WaitStart(0f);
		DispSpecialClearLog();
		m_missionState = MissionState.SuccessInfo;
	}

	/// <summary>
	/// ドロップアイテムをデバッグ生成
	/// </summary>
	public void DebugDropItem() {
		if (PilotPlayer.PlayerController != null) {
			Transform trans = PilotPlayer.PlayerController.transform;
			Vector3 pos = trans.forward.normalized * 3f + trans.position;
			DropItemManager.Ref.CreateDropItem(m_debugDropItemType, pos, 10f);
			int type = (int)m_debugDropItemType;
			++type;
			if (type >= (int)DropItem.ITEM_TYPE.NUM) {
				type = (int)DropItem.ITEM_TYPE.NONE + 1;
			}
			m_debugDropItemType = (DropItem.ITEM_TYPE)type;
		}
	}	// end DebugDropItem.

	public void SupplyTroopsItems() {
		if ( StorageData.m_missionBase == null ) {
			m_supplyTroopsItemsSet = false;
			return;
		}
		if( StorageData.SupplySquadMissionCheck( StorageData.m_missionBase.mission_id ) == true &&
		    m_supplyItem.Count <= 0 && PilotPlayer.PlayerController != null ) {
			for ( int i=0; i < PlayersList.Count; i++ ) {
				if ( PlayersList[i].GetPilotPlayer != null ) {
					PlayersList[i].GetPilotPlayer.m_autoModeDeterrence = true;
				}
			}
			float expiringTime = CsvbManager.ActionConstData[ 228 ].m_valueF;
			Transform trans = PilotPlayer.PlayerController.transform;
			Vector3 mainPos = trans.forward.normalized * 3f + trans.position;
			m_supplyItem.Add( DropItemManager.Ref.CreateDropItem( DropItem.ITEM_TYPE.HP_M_TEAM, mainPos, expiringTime ) );

			List<Vector3> lastPos = new List<Vector3>();
			for ( int i=0; i<StorageData.m_missionStartInfo.m_mission_start_R.supply_container_type_array.Length; i++ ) {
				Vector3 pos = Vector3.zero;
				if ( DropItemManager.Ref.IsCreateItemAroundPlayer( trans, out pos, lastPos ) == false ) {
					pos = mainPos;
				} else {
					lastPos.Add( pos );
				}
				switch ( (StorageData.ContainerType)StorageData.m_missionStartInfo.m_mission_start_R.supply_container_type_array[i] ) {
				case StorageData.ContainerType.Bronze:
					m_supplyItem.Add( DropItemManager.Ref.CreateDropItem( DropItem.ITEM_TYPE.CONTAINER_B, pos, expiringTime ) );
					break;
				case StorageData.ContainerType.Silver:
					m_supplyItem.Add( DropItemManager.Ref.CreateDropItem( DropItem.ITEM_TYPE.CONTAINER_S, pos, expiringTime ) );
					break;
				case StorageData.ContainerType.Gold:
					m_supplyItem.Add( DropItemManager.Ref.CreateDropItem( DropItem.ITEM_TYPE.CONTAINER_G, pos, expiringTime ) );
					break;
				}					
			}
			
			if( m_supplyItem.Count > 0 ){
				m_supplyTroopsItemsSet = true;
				GenericMessage.Ref.MessageAnimeStart( "補給物資到着！" );
			}	
		}	// if.
	}	// end SupplyTroopsItems.

	/// <summary>
	/// 有利不利などの相関を判定する共通関数
	/// </summary>
	public enum MSRangeType {
		None = 0,
		Short = 1,
		Middle = 2,
		Long = 3,
		Special = 4,
	}

	public enum MSRangeTypeJudge {
		Lose = -1,     // 負け
		Draw = 0,      // 引き分け
		Win = +1,      // 勝ち
	}

	public static MSRangeTypeJudge JudgeMsRangeType( UnitParameter gunnerParam, UnitParameter m_csvbUnitParameter ) {
		MSRangeTypeJudge result = MSRangeTypeJudge.Draw;

		switch( (MSRangeType)gunnerParam.m_type ){
		case MSRangeType.Short:
			switch( (MSRangeType)m_csvbUnitParameter.m_type ){
			case MSRangeType.Long:
				result =  MSRangeTypeJudge.Win;
				break;
			case MSRangeType.Middle:
				result =  MSRangeTypeJudge.Lose;
				break;
			}
			break;
			
		case MSRangeType.Middle:
			switch( (MSRangeType)m_csvbUnitParameter.m_type ){
			case MSRangeType.Short:
				result =  MSRangeTypeJudge.Win;
				break;
			case MSRangeType.Long:
				result =  MSRangeTypeJudge.Lose;
				break;
			}
			break;
			
		case MSRangeType.Long:
			switch( (MSRangeType)m_csvbUnitParameter.m_type ){
			case MSRangeType.Middle:
				result =  MSRangeTypeJudge.Win;
				break;
			case MSRangeType.Short:
				result =  MSRangeTypeJudge.Lose;
				break;
			}
			break;
		}
		return result;
	}
}
