/*
 * Runs the mission-clear sequence as a scene singleton reached through Ref. WaitStart cancels the
 * local player's slash, pauses play and starts the ClearJustBefore chronicle effect; that effect's
 * completion callback arms a countdown in Update, which then calls ClearProcessStart.
 * ClearProcessStart plays the clear camera work, music and voice, warps the local player, ghosts
 * every other unit, spawns the clear panel and starts the escape countdown. When the countdown
 * ends or the mouse is released, the panel tweens run in reverse, the Ending chronicle effect
 * plays, the screen fades out and FadeOutFinish sets NextProcess. While the room is not in the
 * Game state, Update resets the flags every frame.
 */
using UnityEngine;

public class ClearProcess : MonoBehaviour
{
	public float m_waitTime = 3.0f;
	public float m_escapeTime = 16.0f;
	private const float m_clearWaitTime = 3.5f;


	public GameObject m_anchorTop;		// 画面位置基準点
	public GameObject m_missionClearPanel;		// 挿入オブジェクト
	public GameObject m_clearInfoAndSkipPrefab;		// 挿入オブジェクト
		
	//タイマー用
	private float m_currentTime;
	/// <summary>
	/// Counts down in game-scaled seconds before ClearProcessStart runs.
	/// </summary>
	private float m_currentWait;
	/// <summary>
	/// True means no countdown is running. Only ChronicleEffectEnd sets it false, so the countdown
	/// waits for that callback.
	/// </summary>
	private bool m_waitEnd = true;
	public bool m_isSetWaitTime = false;


	/// <summary>
	/// Cached quarter of the panel height, so the clear panel is moved only when the panel height
	/// changes.
	/// </summary>
	private float				m_clearPanelPos;
	public UIPanel				m_panel;
	/// <summary>
	/// Added to the quarter height. With a 720-unit panel and an offset of 20, the panel sits at y
	/// = 180 + 20 = 200.
	/// </summary>
	public float				m_offset;
	private GameObject			m_missionClearObject;		// 挿入オブジェクト
	private GameObject			m_clearInfoAndSkipObject;		// 挿入オブジェクト
	private Transform			m_bottomRightTrans;
	private UILabel				m_escapeTimeLabel;
	private UIButton			m_skipButton;

	/// <summary>
	/// Set while the escape countdown runs. It also blocks new calls to ClearProcessStart and
	/// WaitStart.
	/// </summary>
	private bool				m_countStart;
	/// <summary>
	/// Set true by FadeOutFinish once the whole clear sequence has finished.
	/// </summary>
	private bool				m_nextProcess;
	private bool				m_fadeStart;

	private TweenScale			m_clearPanelScale;
	/// <summary>
	/// Not null while the reversed scale tween is still playing. updateClearPanelHide polls it each
	/// frame and runs it once.
	/// </summary>
	private EventDelegate.Callback		m_ClearPanelHideCB;

	private static ClearProcess m_instance = null;


	public float ClearWaitTime{
		get{ return m_clearWaitTime;}
	}

	public static ClearProcess Ref{
		get{ return m_instance;}
	}

	public bool NextProcess{
		get{ return m_nextProcess;}
		set{ m_nextProcess = value;}
	}

	/// <summary>
	/// Resets only the flags and the wait. It leaves m_currentTime, the spawned panel and the
	/// pending hide callback as they are.
	/// </summary>
	private void Initialize(){
		m_waitEnd = true;
		m_currentWait = 0;
		m_countStart = false;
		m_nextProcess = false;
		m_fadeStart = false;
	}

	// Use this for initialization
	void Awake() {
		// The first instance stays registered and any later duplicate destroys itself.
		if(m_instance != null){
			Debug.LogError("シングルトンを多重に生成しました!");
			Destroy(gameObject);
			return;
		}
		
		m_instance = this;
	}

	// Use this for initialization
	void Start () {
		Initialize();

		// Takes the first BottomRight anchor under the grandparent. If there is none, the field
		// stays null.
		UIAnchor[] temp = transform.parent.parent.GetComponentsInChildren<UIAnchor>();
		foreach(UIAnchor anchor in temp){
			if(anchor.side == UIAnchor.Side.BottomRight){
				m_bottomRightTrans = anchor.transform;
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {

		// 非プレイ時
		if(PhotonRoomManager.roomState != PhotonRoomManager.RoomState.Game){
			// 変数を初期化する
			Initialize();
			// A pending wait or a running escape countdown is dropped as soon as the game state is
			// left.
			return;
		}

		if(!m_waitEnd){
			if(m_currentWait <= 0){
				m_waitEnd = true;
				ClearProcessStart();
				return;
			}else{
				// Scaled by the global game time scale, unlike the escape countdown, which uses
				// plain Time.deltaTime.
				m_currentWait -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			}
		}

		if(m_countStart){
			// Follows panel height changes, such as a resolution change, while the panel is shown.
			if(m_clearPanelPos != m_panel.height * 0.25f){
				m_clearPanelPos = m_panel.height * 0.25f;
				m_missionClearObject.transform.localPosition = new Vector3(0f,m_clearPanelPos + m_offset,0f);
			}

			// Releasing the mouse button skips the remaining time. Clearing m_countStart makes the
			// hide start only once.
			if(m_currentTime <= 0 || Input.GetMouseButtonUp(0)){
				m_currentTime = 0;
				m_countStart = false;
				ClearPanelHideStart();
			}else{
				m_currentTime -= Time.deltaTime;
				if(m_escapeTimeLabel){
					// The number is truncated, so 15.7 seconds left shows as 15.
					m_escapeTimeLabel.text = "あと" + 
						(int)m_currentTime + "秒で帰投します・・・";
				}
			}
		}
		// Runs even after the countdown stops, because the reversed tween finishes on later
		// frames.
		updateClearPanelHide();
	}

	public void ClearProcessStart(){
		if(m_countStart){return;}

		PilotPlayer player = PilotPlayer.PlayerController;

		// クリアアニメーション
		if(player != null){
			ActionControllerScript actCon;

			// The size suffix maps SS and S to "S" and both L and LL to "L", so "MissionClear"
			// becomes, for example, "MissionClearM". A size not in the switch leaves the bare
			// name.
			string	animeName = "MissionClear";
			actCon = player.GetComponent<ActionControllerScript>();
			if( actCon != null ){
				actCon.MissionClearAnime(1);

				// MissionClearSの場合、アニメーションが１つになってしまうので取りこぼしにケア
				switch(actCon.UnitSize){
				case UnitParameter.Size.SS:
				case UnitParameter.Size.S: animeName += "S"; break;
				case UnitParameter.Size.M: animeName += "M"; break;
				case UnitParameter.Size.L: animeName += "L"; break;
				case UnitParameter.Size.LL: animeName += "L"; break;

				
				}
				
			}
			// The callback captures animeName, so the second phase plays the sized name plus "2",
			// for example "MissionClearM2".
			PlayerCamera.GetComponent().DirectionModeOn(
					animeName,
					player.gameObject,
					true,
					()=>{
						//アニメ切り分け
						animeName = animeName + "2";
						
						PlayerCamera.GetComponent().DirectionModeOn(
							animeName,
							player.gameObject
						);
						
						ActionControllerScript playerActCon = player.GetComponent<ActionControllerScript>();
						if( playerActCon != null ){
							playerActCon.MissionClearAnime(2);
						}
					}
			);
			
			//ミッションクリアBGM追加
			CriSoundManager.PlayMainBgm("BGM_CLEAR");

			//クリア音声追加
			PhotonSet photonSet = player.gameObject.transform.GetComponentInParent<PhotonSet>();
			if( photonSet != null ){
				photonSet.PlayVoice("CL");
			}
		}

		// プレイヤー、
		foreach(ActionControllerScript actionPlayer in MissionManager.Ref.PlayersList){
			// Without a local player, every listed player takes the ghost branch.
			if(player != null && player.gameObject.gameObject.GetInstanceID() == actionPlayer.gameObject.gameObject.GetInstanceID()){
				// プレイヤーが遠隔だった場合、ステージ中心点にワープさせる
				int roomID = MissionManager.Ref.NowStageProgressRoomNo;
				// A negative room number skips the warp and leaves the player where they stand.
				if(roomID >= 0){
					var info = PhotonStageManager.Ref.GetRoomInfo (roomID);
					if (info != null) {
						Vector3 pos = PhotonStageManager.Ref.ChipToWorldPositoin(info.m_center);
						pos.y = 10.0f;
						// The ray starts at y = 10 and reaches 100 units down, so it covers ground
						// from y = 10 down to y = -90 on the Hill Obstacle layer only.
						int hitLayer = (1 << LayerMask.NameToLayer("Hill Obstacle"));
						RaycastHit hit;
						if (Physics.Raycast (pos, Vector3.down, out hit, 100.0f, hitLayer)) {
							Vector3 hitPoint = hit.point;
							pos.y = hitPoint.y + 0.1f;
							//当たった場合は、当たった位置の少し上に配置する
						}else{
							//当たらなかった場合は、現在の高さと同じにする
							pos.y = player.transform.position.y + 1.0f;
						}
						player.transform.position = pos;
					}
				}
			}else{
				// プレイヤーがステータスに反映しない場合は
				// ゴースト状態にする
				actionPlayer.ForceGhost();
			}
		}
		
		// エネミーの挙動と更新停止
		foreach(ActionControllerScript actionEnemy in MissionManager.Ref.EnemysList){
			actionEnemy.ForceGhost();
		}
		
		// 挿入オブジェクト生成
		m_missionClearObject = Instantiate(m_missionClearPanel) as GameObject;
		// The panel is parented next to this object and placed at a quarter of the panel height
		// plus m_offset.
		m_missionClearObject.transform.parent = transform.parent;
		m_clearPanelPos = m_panel.height * 0.25f;
		m_missionClearObject.transform.localPosition = new Vector3(0f,m_clearPanelPos + m_offset,0f);
		m_missionClearObject.transform.localScale = Vector3.one;

		
		// 全項目開始
		TweenAlpha[]	tweenList = m_missionClearObject.GetComponentsInChildren<TweenAlpha>();
		// Enabling the TweenAlpha components starts the panel's fade-in from each tween's current
		// settings.
		foreach(TweenAlpha value in tweenList){
			value.enabled = true;
		}

		// The escape countdown starts at m_escapeTime, which is 16 seconds by default.
		m_currentTime = m_escapeTime;
		m_countStart = true;

		QuestGuide.Ref.HideWindow();
	}

	public void WaitStart(){
		WaitStart(m_waitTime);
	}

	public void WaitStart(float waitTime){
		// Ignored while a wait is still counting down or the escape countdown is running.
		if(m_currentWait > 0 || m_countStart){return;}

		///////////////////////////////
		// 斬撃処理キャンセル
		///////////////////////////////

		// プレイヤーの斬撃キャンセル処理
		PilotPlayer player = PilotPlayer.PlayerController;
		if( player != null){
			ActionAiming actionAim = player.m_actionController.GetComponent<ActionAiming>();
			actionAim.SlashAttackTypeAHeadClear();
		}

		m_nextProcess = false;
		// Gameplay stays paused from here until the clear sequence moves on.
		SpecialPause.Ref.Pause(true);

		m_isSetWaitTime = false;
		m_currentWait = waitTime;

		///////////////////////////////////////////////
		// 演出前用の演出を再生する場合は再生終了にCallされるようにしている

		if( ChronicleManager.Ref.ChronicleEffectSearch(PhotonStageManager.Ref.m_questData.m_no, ChronicleManager.Timing.ClearJustBefore)){
			m_currentWait = 0;
		}
		if( ChronicleManager.Ref.ChronicleEffectSearch(PhotonStageManager.Ref.m_questData.m_no, ChronicleManager.Timing.Clear) ){
			m_currentWait = 0;
		}
		// ChronicleEffectEnd is the only place that arms the countdown. Until it is called,
		// nothing in Update moves the clear sequence forward.
		ChronicleManager.Ref.ChronicleEffectStart(
			PhotonStageManager.Ref.m_questData.m_no,
			ChronicleManager.Timing.ClearJustBefore,
			ChronicleEffectEnd
		);
	}

	private void ChronicleEffectEnd(){
		m_waitEnd = false;
	}


	/// <summary>
	/// Restarts the escape countdown flag from outside, for example from a tween's finish callback.
	/// </summary>
	public void InfoAndSkipTweenEnd(){
		m_countStart = true;
	}

	/// <summary>
	/// Zeroing the time makes the next Update start hiding the panel.
	/// </summary>
	public void EscapeTimeSkip(){
		// あと、◯秒で撤退します。の関数を0にする

		if(m_currentTime > 0){
			m_currentTime = 0;
		}
	}

	private void PanelRiseCompletion(){
		ScreenEffectScript.CameraDepth(0.0f);
		// Tints the screen with black at alpha 160 over one second.
		ScreenEffectScript.ToColorBegin( new Color32(0,0,0,160), 1f, gameObject, string.Empty);
	}

	/// <summary>
	/// Reverses each tween by swapping its from and to values, then replaying it from the start.
	/// The swap stays on the spawned panel.
	/// </summary>
	private void ClearPanelHideStart(){
		// Tweenを反転して再生する
		// Scale
		m_clearPanelScale = m_missionClearObject.GetComponentInChildren<TweenScale>();
		Vector3	temp = m_clearPanelScale.from;
		m_clearPanelScale.from = m_clearPanelScale.to;
		m_clearPanelScale.to = temp;
		m_clearPanelScale.enabled = true;
		m_ClearPanelHideCB = ClearPanelHideFinish;
		m_clearPanelScale.ResetToBeginning();

		// Alpha
		TweenAlpha[]		tweenList = m_missionClearObject.GetComponentsInChildren<TweenAlpha>();
		foreach(TweenAlpha value in tweenList){
			float alpha = value.from;
			value.from = value.to;
			value.to = alpha;
			value.enabled = true;
			value.ResetToBeginning();
		}
	}

	/// <summary>
	/// This name is passed as a string to FadeOutBegin, so renaming the method means changing that
	/// string as well.
	/// </summary>
	public void FadeOutFinish(){
		ScreenEffectScript.CameraDepth(80.0f);
		
		m_nextProcess = true;
		// The spawned objects are destroyed here only when no current scene object exists.
		if(SceneManager.currentSceneObject == null){
			Destroy(m_missionClearObject);
			Destroy(m_clearInfoAndSkipObject);
		}
	}

	/// <summary>
	/// Plays the Ending chronicle effect. When it ends, the fade-out leads to FadeOutFinish.
	/// </summary>
	public void ClearPanelHideFinish(){
		ChronicleManager.Ref.ChronicleEffectStart(
			PhotonStageManager.Ref.m_questData.m_no,
			ChronicleManager.Timing.Ending,
			ChronicleEffectEnd_ClearVer
		);
	}

	private void ChronicleEffectEnd_ClearVer(){
		ScreenEffectScript.CameraDepth(0.0f);
		ScreenEffectScript.FadeOutBegin( 1f, gameObject, "FadeOutFinish");
	}

	private void updateClearPanelHide(){
		if(m_ClearPanelHideCB == null){return;}

		// Tweenが終了したかチェックする
		if(m_clearPanelScale.transform.localScale.y == m_clearPanelScale.to.y){
			m_ClearPanelHideCB();
			m_ClearPanelHideCB = null;
		}
	}

}
