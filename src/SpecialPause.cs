/*
 * Keeps one shared pause controller for the player and enemy pilots found under the
 * CharacterManager object, which is looked up once in Awake. Pause disables those pilot
 * components, stops their movement, sets their forced matchless state and switches the buttons and
 * guide windows. PauseOnly stops pilots and switches buttons without the matchless or window
 * steps, and SwichInvincibility changes only the matchless state. The PlayerStop and NpcStop flags
 * choose which side those three methods affect.
 */
using UnityEngine;


public class SpecialPause : MonoBehaviour {
	// Publicに設定することでインスペクタから設定できるようになる

	//-----------------------------------------------------------
	// Private 変数
	//-----------------------------------------------------------
	// シングルトンのインスタンスを保持
	private static SpecialPause m_instance;

	/// <summary>
	/// Written by Pause, PauseOnly, ThisPlayerPause and ThisNPCPause alike, so a one-character
	/// pause also changes what the repeat check in Pause sees.
	/// </summary>
	private bool		m_isPause;

	// 非表示かサスペンドか
	public	bool		m_buttonHide		= true;

	private GameObject		m_characterManagerObj;    // ゲーム中にキャラクターが入って処理が行われます。
	private PilotPlayer[]		m_playerControllers;
	private PilotEnemy[]		m_characterControllers;

	private bool	m_playerStop	= true;
	private bool	m_npcStop		= true;

	public static SpecialPause Ref {
		get { return m_instance; }
	}

	public bool IsPause {
		get { return m_isPause; }
	}

	// npcストップ中か
	public bool NpcStop {
		get { return m_npcStop; }
		set { m_npcStop = value; }
	}

	// PlayerStop中か
	public bool PlayerStop {
		get { return m_playerStop; }
		set { m_playerStop = value; }
	}

	// Use this for initialization
	void Awake () {
		//シングルトンはas用法が使えない
		if( m_instance != null ) {
			Debug.LogError( "シングルトンを多重に生成しました!" );
			Destroy(gameObject);
			return ;
		}
		// If no object named CharacterManager exists at this point, Pause later skips all
		// character and button work.
		m_instance = this;

		// キャラクター達
		m_characterManagerObj = GameObject.Find("CharacterManager");

	}


	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
	}


	/// <summary>
	/// Movement is stopped before the forced matchless flag is applied, so resuming also calls
	/// StopMove.
	/// </summary>
	void ActionControllerPause( ActionControllerScript ac, bool flag ) {

		ac.StopMove();
		ac.ForceMatchless( flag );
	}

	// 自分以外を止める。
	public void Pause( bool flag ) {

		if( m_characterManagerObj ) {
			// Repeating the current state returns from the whole method, so the guide and mission
			// windows below are left untouched as well.
			if( m_isPause == flag) {
				return ;
			}
			m_isPause	= flag;

			if( m_playerStop ) {
				m_playerControllers = m_characterManagerObj.GetComponentsInChildren<PilotPlayer>();

				foreach( PilotPlayer playerController in m_playerControllers ) {
					// Both pads are hidden on pause and on resume alike; on resume, InitPad at the
					// end of this method resets the player's pad.
					playerController.SetDispVirtualPad(false);
					playerController.SetDispAttackPad(false);
					playerController.enabled = ! flag;
					ActionControllerPause( playerController.m_actionController, flag );
				}
				// 弾1だったら、敵もポーズを優先させる
				if(StorageData.CheckMissionZero() && ActionControllerScript.SpActionPauseModeForEnemy){
					foreach( PilotPlayer playerController in m_playerControllers ) {
						if(!playerController.m_actionController.IsGhost){
							ActionControllerPause( playerController.m_actionController, false);
						}
					}
				}
			}

			if( m_npcStop ) {
				m_characterControllers = m_characterManagerObj.GetComponentsInChildren<PilotEnemy>();

				   foreach( PilotEnemy characterController in m_characterControllers ) {
					characterController.enabled = ! flag;
					ActionControllerPause ( characterController.m_actionController, flag );
				}
			}

			// m_buttonHide chooses between hiding and suspending the buttons; either call receives
			// the new pause state.
			if(m_buttonHide){
				SPButton.Ref.ButtonHide(m_isPause);
			}else{
				SPButton.Ref.ButtonSuspend(m_isPause);
			}
		}

		// This part runs even when CharacterManager was not found; MissionManager is checked for
		// null here, while QuestGuide is not.
		if( flag ) {
			QuestGuide.Ref.HideWindow();
			if( MissionManager.Ref != null ) {
				MissionManager.Ref.DispOff();
			}
		} else {
			QuestGuide.Ref.ShowWindow();
			if( MissionManager.Ref != null ) {
				MissionManager.Ref.DispOn();
			}
			PilotPlayer.PlayerController.InitPad();
		}
	}

	public void ThisPlayerPause(bool flag, PilotPlayer playerController ){
		// Freezes one player without the repeat check, button change or window change that Pause
		// performs.
		m_isPause	= flag;
		playerController.enabled = ! flag;
		ActionControllerPause( playerController.m_actionController, flag );
	}

	public void ThisNPCPause(bool flag, PilotEnemy character ){
		m_isPause	= flag;
		character.enabled = ! flag;
		ActionControllerPause( character.m_actionController, flag );
	}

	// 自分以外を無敵にする
	public void SwichInvincibility( bool flag ) {

		// Only the forced matchless state changes; components stay enabled and movement is not
		// stopped.
		if( m_playerStop ) {
			m_playerControllers = m_characterManagerObj.GetComponentsInChildren<PilotPlayer>();
			foreach( PilotPlayer playerController in m_playerControllers ) {
				playerController.m_actionController.ForceMatchless( flag );
			}
		}
		if( m_npcStop ) {
			m_characterControllers = m_characterManagerObj.GetComponentsInChildren<PilotEnemy>();
			foreach( PilotEnemy characterController in m_characterControllers ) {
				characterController.m_actionController.ForceMatchless( flag );
			}
		}
	}

	// 停める。
	public void PauseOnly( bool flag ) {

		// Unlike Pause, there is no repeat check and no matchless or window change.
		m_isPause	= flag;

		if( m_playerStop ) {
			m_playerControllers = m_characterManagerObj.GetComponentsInChildren<PilotPlayer>();
			foreach( PilotPlayer playerController in m_playerControllers ) {
				playerController.enabled = ! flag;
				playerController.m_actionController.StopMove();
			}
		}

		if( m_npcStop ) {
			m_characterControllers = m_characterManagerObj.GetComponentsInChildren<PilotEnemy>();
			foreach( PilotEnemy characterController in m_characterControllers ) {
				characterController.enabled = ! flag;
				characterController.m_actionController.StopMove();
			}
		}
		if(m_buttonHide){
			SPButton.Ref.ButtonHide(m_isPause);
		}else{
			SPButton.Ref.ButtonSuspend(m_isPause);
		}
	}

}
