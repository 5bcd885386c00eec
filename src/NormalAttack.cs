/*
 * Fires the local player's weapon from a press-and-hold button: once on press, then repeatedly
 * while held. Each shot is throttled by a minimum interval, which differs for taps and long holds.
 * Update only runs during a game that is not paused, and it advances both timers by scaled game
 * time.
 */
using UnityEngine;

public class NormalAttack : MonoBehaviour
{
	private GameObject m_player = null;
	private PlayerCamera m_playerCamera;
	private PilotPlayer m_astarPlayerController = null;
	private bool m_isPressed = false;
	private float m_nextTime = 0;

	//射撃開始前のタイムラグ
	float m_intervalAction = 0.2f;

	static NormalAttack m_instance = null;
	
	// プロパティ
	public static NormalAttack Ref
	{
		get {
			// Falls back to a scene search when Ref is read before Start has registered this
			// instance.
			if (NormalAttack.m_instance == null) {
				
				NormalAttack.m_instance = GameObject.FindObjectOfType<NormalAttack>();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// 射撃間隔
	/// </summary>
	float m_tapShotIntervalTime = 0;
	/// <summary>
	/// 前回射撃からの経過時間
	/// </summary>
	float m_shotIntervalCurrentTime = 0;

	void Start () 
	{
		NormalAttack.m_instance = this;

		// PlayerCameraを検索して取得する
		m_playerCamera = PlayerCamera.GetComponent ();

		this.gameObject.SetActive (StorageData.m_dispAttackButton);

	}

	// Update is called once per frame
	void Update () 
	{
		// ゲーム中のみ処理
		if ( PhotonRoomManager.roomState != PhotonRoomManager.RoomState.Game )
			return;

		if (GlobalGameTimeManager.Instance.IsPause)
			return;

		//毎フレーム確認することもないが、シーン間を移動してもプレイヤーを認識できるように保険で毎フレームチェック
		if (m_astarPlayerController == null || m_astarPlayerController.PlayerMode != PilotPlayer.InugamiMode.PILOT) {
			m_player = m_playerCamera.m_player;
			if (m_player) {
				m_astarPlayerController = m_player.GetComponent<PilotPlayer>();
			}
		}
		
		if (m_isPressed) {
			// After a 0.2 s hold, the long-tap interval replaces the tap interval and a shot is
			// tried; m_nextTime then restarts, so further tries come about every 0.2 s of held
			// time.
			if (m_nextTime > m_intervalAction) {
				m_tapShotIntervalTime = m_astarPlayerController.m_longtapManualFireRapidSpeed;
				m_nextTime = 0;
				AttackStart ();
			} else {
				m_nextTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			}
		}

		m_shotIntervalCurrentTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
	}

	public void AttackStart()
	{
		if ( GlobalGameTimeManager.Instance.IsPause ) return;

		// 射撃間隔未満なら処理しない
		if (m_shotIntervalCurrentTime < m_tapShotIntervalTime) {
			return;
		}

		m_shotIntervalCurrentTime = 0;

		if (m_astarPlayerController) {
			// Aims at a point 100 units straight ahead of the player.
			m_astarPlayerController.m_actionController.Fire (m_player.transform.position + m_player.transform.forward * 100);
		}
	}

	void OnPress(bool pressed)
	{
		// Pause blocks only a new press, so a release still clears m_isPressed.
		if ( pressed && GlobalGameTimeManager.Instance.IsPause ) return;

		m_isPressed = pressed;
		if (m_isPressed) {
			m_tapShotIntervalTime = m_astarPlayerController.m_tapManualFireRapidSpeed;
			this.AttackStart ();
		} else {
			m_nextTime = 0;
		}
	}
}
