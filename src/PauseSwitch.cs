/*
 * Toggles pause for a mission. ButtonPress checks room and mission state before ButtonPressForce
 * flips m_isPause, suspends other UI buttons and, in single missions, pauses game time and music.
 * ChangeButton then swaps the stop and play buttons and shows or hides the PauseMenu list. In
 * debug photo-pause mode, holding input starts slow playback by lowering Time.timeScale, and
 * release ends it.
 */
using UnityEngine;

public class PauseSwitch : MonoBehaviour {

	public GameObject m_stopButton;
	public GameObject m_playButton;

	private bool m_isPause;
	private float m_slowPlaySpeed;
	private float m_slowStartCount;
	private float m_slowStartDelay = 0.8f;

	//-----------------------------------------------
	private static PauseSwitch m_instance = null;
	public static PauseSwitch Ref{
		get{
			if(m_instance == null){
				m_instance = FindObjectOfType<PauseSwitch>();
			}
			return m_instance;
		}
	}

	public bool IsPause{
		get{ return m_isPause; }
	}

	// Use this for initialization
	void Start () {
		ChangeButton();
	}

	// Update is called once per frame
	void Update () {
		// Leaving the Game room state forces an unpause, so a pause never carries over.
		if( PhotonRoomManager.roomState != PhotonRoomManager.RoomState.Game ){
			if( IsPause ){
				ButtonPressForce();
			}
			return;
		}

		if(Debug.isDebugBuild && MissionManager.Ref.m_debugPhotoPause)
		{
			if( Input.GetMouseButton(0) )
			{
				if( IsPause && m_slowStartCount <= m_slowStartDelay ){
					// Adds 1/60 per held frame rather than real time, so the 0.8 threshold takes
					// about 48 frames. Reaching it unpauses through ButtonPressForce, sets the
					// photo-pause flag again after ButtonPressForce clears it, and plays at 0.1
					// speed.
					m_slowStartCount += 1.0f / 60.0f;
					Debug.Log("<------ "+ m_slowStartCount);
					if( m_slowStartCount >= m_slowStartDelay ){
						ButtonPressForce();
						MissionManager.Ref.m_debugPhotoPause = true;
						m_slowPlaySpeed = 0.1f;
						Time.timeScale = m_slowPlaySpeed;
					}
				}
			}else
			{
				// On release after slow play, marks the game paused and pauses game time, but
				// restores a timeScale of 1 and resets both counters.
				if(!IsPause && m_slowPlaySpeed > 0.0f)
				{
					m_isPause = !m_isPause;
					GlobalGameTimeManager.Instance.Pause();
					Time.timeScale = 1.0f;
					Debug.Log(",,,,,,      Touch Release .....");
					m_slowPlaySpeed = 0.0f;
					m_slowStartCount = 0.0f;
				}
			}
		}
	}

	//-----------------------------------------------
	public void ButtonPress(){
		PhotonRoomManager.RoomState nowRoomState = PhotonRoomManager.roomState;

		if( nowRoomState != PhotonRoomManager.RoomState.Game ){
			return;
		}
		if( MissionManager.Ref == null ){
			return;
		}

		switch( MissionManager.Ref.missionState )
		{
			// Pausing is allowed only during Action, plus SuccessInfo in debug builds.
			case MissionManager.MissionState.SuccessInfo:
			if( !Debug.isDebugBuild ) {
				return;
			}
			break;
			case MissionManager.MissionState.Action:
			break;
			default:
				return;
		}

		PilotPlayer.PlayerController.InitPad();

		// While debug slow playback runs, the pad is still reset but the pause state is left
		// alone.
		if( Debug.isDebugBuild && m_slowPlaySpeed > 0.0f ){
			return;
		}

		ButtonPressForce();
	}

	//-----------------------------------------------
	public void ButtonPressForce(){
		m_isPause = !m_isPause;
		if(!m_isPause){
			if( PauseMenu.Ref.IsLayoutMode ) {
				PauseMenu.Ref.ButtonLayout();
			}
			MissionManager.Ref.m_debugPhotoPause = false;
		}

		// Suspends every UI button controller that is not under a PauseSwitch, so the pause button
		// itself stays usable. This is skipped when the pause menu is off.
		if(!StorageData.m_pauseMenuOff) {
			UIButtonControllerScript[] buttons = FindObjectsOfType<UIButtonControllerScript>();
			for(int i=0; i  < buttons.Length; i++) {
				if(buttons[i].GetComponentInParent<PauseSwitch>() == null) {
					buttons[i].suspend = m_isPause;
				}
			}
		}

		// Multi missions keep game time and music running. Time.timeScale changes only when the
		// pause menu is off.
		if(!StorageData.isMultiMission()){
			if( m_isPause ) { 
				GlobalGameTimeManager.Instance.Pause();
				CriSoundManager.PauseMainBgm(true);
				if( StorageData.m_pauseMenuOff ) {
					Time.timeScale = 0;
				}
			}
			else{
				GlobalGameTimeManager.Instance.Restart();
				CriSoundManager.PauseMainBgm(false);
				if( StorageData.m_pauseMenuOff ) {
					Time.timeScale = 1;
				}
			}
		}

		ChangeButton();
	}

	//-----------------------------------------------
	public void ChangeButton(){
		// With the pause menu off, only the stop button shows and the list stays hidden. Otherwise
		// the play button shows while paused and the stop button while running.
		if( StorageData.m_pauseMenuOff ) {
			m_playButton.SetActive( false );
			m_stopButton.SetActive( true );
			PauseMenu.Ref.ListVisible(false);
		}else {
			if( !m_isPause ) {
				m_playButton.SetActive( m_isPause );
				m_stopButton.SetActive(! m_isPause );
			}
			else {
				m_stopButton.SetActive(! m_isPause );
				m_playButton.SetActive( m_isPause );
			}
			if(PauseMenu.Ref) {
				PauseMenu.Ref.ListVisible ( m_isPause );
			}
		}
	}


	/// <summary>
	/// Each call adds 1/60, so slow playback at 0.04 speed starts after about 48 calls.
	/// OnReleaseSwitch then sets Time.timeScale to 0 and resets the counter.
	/// </summary>
	public void OnPressSwitch(){
		if( MissionManager.Ref.m_debugPhotoPause && m_slowPlaySpeed <= 0.0f ){
			if( m_slowStartCount <= m_slowStartDelay ) {
				m_slowStartCount += 1.0f / 60.0f;
				Debug.Log("<------ "+ m_slowStartCount);
				if( m_slowStartCount >= m_slowStartDelay ) {
					m_slowPlaySpeed = 0.04f;
					Time.timeScale = m_slowPlaySpeed;
				}
			}
		}
	}

	public void OnReleaseSwitch(){
		if( MissionManager.Ref.m_debugPhotoPause && m_slowPlaySpeed > 0.0f ){
			m_slowPlaySpeed = 0.0f;
			m_slowStartCount = 0.0f;
			Time.timeScale = m_slowPlaySpeed;
		}
	}
}
