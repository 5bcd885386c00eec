/*
 * Runs the pre-sortie sequence of a mission as a frame-driven state machine kept in m_progress.
 * Update waits for the mission to reach its chronicle or action state, then starts the opening
 * chronicle effect, whose end is recorded through a callback. PreparationStart pauses all
 * characters and shows the conditions window with the pilot's name and sortie line. When that
 * window object is gone, the confirmation panel is spawned. Once the panel hides and the mission
 * manager allows the sortie, the characters are released and the sequence ends.
 */
using UnityEngine;
using GcLobbySys;
using GcAccountLinkSys;

public class StartProcess : MonoBehaviour {

	public enum Progress{
		None,

		Start,						// オフ
		ChronicleEffect,			// 演出
		ConditionsPresented,		// 出撃条件表示
		ChronicleEffectEnd,			// 演出終了
		MissionStartPanel,			// 出撃確認
		MissionStartPanelEnd,		// 出撃確認終わり

		End							// 終わり
	};

	public enum Type{
		Normal,					// 通常
		Target,					// 討伐
	}

	//-----------------------------------------------------------
	// Public 変数
	//-----------------------------------------------------------
	public Transform		m_anchorTop;

	public GameObject		m_anchorBottomRight;
	public GameObject		m_conditionsPresented;
	public GameObject		m_missionStartPanel;

	public string			m_targetTexturePath		= "UnitTexture/";

	public Vector3			m_pilotWordOffSet		= new Vector3(-260f,270f,0.0f);

	/// <summary>
	/// Current step; Update resets it to Start on every frame while the room is not in the Game
	/// state.
	/// </summary>
	public Progress			m_progress;

	public UIPanel			m_panel;
	public float			m_offset;

	// シングルトンのインスタンスを保持
	private static StartProcess m_instance;
	// シングルトンの参照用プロパティ
	public static StartProcess Ref {
		get { return m_instance; }
	}
	//-----------------------------------------------------------
	// Private 変数
	//-----------------------------------------------------------
	// 開始ポジション
	private float			m_startPanelPos		= 0.0f;

	// 出撃説明、出撃説明
	private GameObject		m_conditionsObject;

	// 出撃スイッチオブジェクト
	private GameObject		m_missionStartObject;

	// 出撃スイッチスクリプト
	private MissionStartPanel	m_missionStartScript;

	private Type			m_missionType;

	/// <summary>
	/// Tracks whether the short loading icon is on, so isDispLoadingIcon enables or disables it
	/// only when the state changes.
	/// </summary>
	private bool			m_isDispLoadingIcon;

	// UI
	[System.NonSerialized]
	public ConditionsPresented	m_condPre;


	// 初期化
	private void Initialize() {
		m_progress = Progress.Start;
	}

	private void Awake() {
		//シングルトンはas用法が使えない
		if( m_instance != null ) {
			Debug.LogError( "シングルトンを多重に生成しました!" );
			Destroy(gameObject);
			return ;
		}
		m_instance = this;
	}

	private void Start() {
		m_isDispLoadingIcon = false;
		Initialize();
	}

	// Update is called once per frame
	void Update() {
		PhotonRoomManager.RoomState roomState = PhotonRoomManager.roomState;
		// Any room state other than Game keeps restarting the sequence, so it begins anew once the
		// game state returns.
		if( roomState != PhotonRoomManager.RoomState.Game) {
			Initialize();
			return ;
		}

		// ゲーム画面が動いた
		if( (m_missionStartObject != null) &&
			(m_startPanelPos != ((m_panel.height * 0.25f))) ){
			// Recomputed only when the panel height changes; with a height of 800 and m_offset 20,
			// the start panel moves to y = 200 + 20 = 220.
			m_startPanelPos = m_panel.height * 0.25f;
			m_missionStartObject.transform.localPosition	= new Vector3( 0,m_startPanelPos+m_offset,0);
		}

		switch( m_progress ) {
		case Progress.Start:
			// Only ChronicleStart or Action starts the opening effect; in other mission states
			// progress stays at Start.
			switch(MissionManager.Ref.missionState){
			case MissionManager.MissionState.ChronicleStart:
			case MissionManager.MissionState.Action:
				// 次へ
				m_progress = Progress.ChronicleEffect;

				// 開始演出
				ChronicleManager.Ref.ChronicleEffectStart( PhotonStageManager.Ref.m_questData.m_no, ChronicleManager.Timing.Beginning, ChronicleEffectEnd );
				break;
			}
			break;

		// Waits for the ChronicleEffectEnd callback; Update never moves on from ChronicleEffectEnd
		// itself, and PreparationStart is what sets ConditionsPresented.
		case Progress.ChronicleEffect:
			break;

		case Progress.ConditionsPresented:
			// A destroyed conditions window compares equal to null in Unity, and that is what
			// spawns the confirmation panel.
			if( m_conditionsObject == null) {
				MissionStartPanelStart();
			}
			break;

		case Progress.MissionStartPanel:
			// Waits as long as the confirmation panel is still showing its UI.
			if((m_missionStartScript != null) && (!m_missionStartScript.IsUiHide)){
				break;
			}
			bool	sortieStart = true;
			// Until the mission manager allows the sortie, the loading icon is shown and this
			// check repeats every frame.
			if(!MissionManager.Ref.isSortieStart()){
				isDispLoadingIcon(true);
	            sortieStart = false;
		        break;
			}
			if(sortieStart){
				isDispLoadingIcon(false);
				// Releases the characters that PreparationStart paused.
				SpecialPause.Ref.Pause(false);
				m_progress = Progress.End;
			}
			//出撃表示確認オブジェクトを消していたら終了
			if(m_missionStartObject == null){
				// Checked after End is set, so a removed confirmation object leaves progress at
				// MissionStartPanelEnd instead.
				m_progress = Progress.MissionStartPanelEnd;
			}
			break;

		case Progress.ChronicleEffectEnd:
			break;

		case Progress.MissionStartPanelEnd:
			break;

		case Progress.End:
			break;
		}

	}

	// 準備開始
	public void PreparationStart() {

		Texture tex = null;

		// ミッションのタイプを見てターゲットか判定
		switch( StorageData.GetMissionClearCondition() ) {
		case QuestData.MissionClearCondition.DestroyTargetBase:
		case QuestData.MissionClearCondition.DestroyTarget:
		case QuestData.MissionClearCondition.DestroyTargetOrDamage:
			m_missionType	= Type.Target;
			// The target id is zero-padded to six digits, so with the default path an id of 1234
			// loads UnitTexture/pic_MSM001234.
			tex = Resources.Load (m_targetTexturePath + "pic_MSM" + PhotonStageManager.Ref.GetTargetMsmId().ToString("000000")) as Texture;
			break;
		case QuestData.MissionClearCondition.DestroyAll:
		case QuestData.MissionClearCondition.TimeClear:
		default:
			m_missionType	= Type.Normal;
			break;
		}

		// 操作止める
		SpecialPause.Ref.Pause( true );

		// 出撃説明
		m_conditionsObject		= Instantiate( m_conditionsPresented ) as GameObject;
		// 親を付ける
		m_conditionsObject.transform.parent		= transform.parent;
		// The window is placed at the origin of this object's parent, with unit scale.
		m_conditionsObject.transform.localPosition		= new Vector3( 0,0,0);
		m_conditionsObject.transform.localScale = Vector3.one;

		// ミッション説明のUIを指定
		m_condPre		= m_conditionsObject.GetComponent<ConditionsPresented>();

		// 位置を指定
		m_condPre.SetPilotWordAnchor( m_anchorBottomRight.transform, m_pilotWordOffSet );

		if(m_missionType == Type.Target) {
			m_condPre.TargetWindowMode( PhotonStageManager.Ref.GetTargetMsmId() );
		}

		m_condPre.m_failed.SetActive(false);

		string		pilotNmae		= string.Empty;
		int			pilotNo			= 0;

		// A first team slot of "0" falls back to the first debug pilot when the debug UI is on,
		// and otherwise to a default number and name.
		if(StorageData.BattleTeam.user_pilot_ids[0] != "0"){
			GssSiteSystem.GameConnectProt.s_pilot_base_param masterPiloprm		= StorageData.GetMasterDataPilot( StorageData.BattleTeam.user_pilot_ids[0] );
			pilotNo = masterPiloprm.pilot_mst_id;
			pilotNmae = masterPiloprm.name;
		}else if(MissionManager.Ref.m_debugUI  && MissionManager.Ref.m_debugPilotParam[0] != null) {
			pilotNo		= MissionManager.Ref.m_debugPilotParam[0].m_no;
			pilotNmae	= MissionManager.Ref.m_debugPilotParam[0].m_name;
		}else{
			pilotNo		= 100000;
			pilotNmae	= "一般兵";
		}

		// チュートリアルだった場合の選択PILOT処理
		if(StorageData.CheckMissionZero()){
			// In mission zero the chosen pilot overrides everything above; a negative id falls
			// back to the same default as an empty slot.
			pilotNo = StorageData.GetPilotIdMissionZero(0);
			if(pilotNo >= 0){
				pilotNmae		= CsvbManager.PilotParameter[pilotNo].m_name;
			}else{
				pilotNo		= 100000;
				pilotNmae	= "一般兵";
			}
		}

		string		pilotSortieWord		= string.Empty;
		// The sortie line is looked up with the final pilot number, after every override.
		pilotSortieWord		= StorageData.PilotSortieWord(pilotNo);

		m_condPre.SetPilotInfo( "ch000002",pilotNmae, pilotSortieWord,pilotNo);
		// Moving to ConditionsPresented makes Update wait for this window to be destroyed.
		m_progress = Progress.ConditionsPresented;

	}

	public void isDispLoadingIcon(bool isDisp){
		if(isDisp){
			if(!m_isDispLoadingIcon){
				m_isDispLoadingIcon = true;
				LoadingManager.Ref.ShortTypeEnable();
			}
		}else{
			if(m_isDispLoadingIcon){
				m_isDispLoadingIcon = false;
				LoadingManager.Ref.ShortTypeDisable();
			}
		}
	}

	// 出撃、確認
	public void MissionStartPanelStart() {

		// 出発ボタン
		m_missionStartObject		= Instantiate( m_missionStartPanel ) as GameObject;
		m_missionStartScript		= m_missionStartObject.GetComponent<MissionStartPanel>();
		// 親
		m_missionStartObject.transform.parent	= transform.parent;
		// m_startPanelPos is tracked only while a panel exists, so a first panel appears at y =
		// m_offset, and the next Update moves it to a quarter of the panel height if that differs.
		m_missionStartObject.transform.localPosition	= new Vector3( 0,m_startPanelPos+m_offset,0);
		m_missionStartObject.transform.localScale = Vector3.one;

		m_progress = Progress.MissionStartPanel;

	}

	// 開始終わり通知
	private void ChronicleEffectEnd() {
		// Callback handed to ChronicleEffectStart from Update.
		m_progress = Progress.ChronicleEffectEnd;
	}
}
