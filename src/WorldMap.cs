/*
 * Drives a space mini map and a world mini map through a task state machine. Update runs the
 * current Task delegate and then resets the tap status, so a tap set by OnTapSpaceMini or
 * OnTapWorldMini is handled by one task run and then dropped. After an intro animation, the
 * mini-map loop waits for a tap, opens the tapped map big, and returns to the mini-map state once
 * a tap on the other map closes it. Every step toggles the four icon and map objects and waits for
 * m_animations to stop playing before moving on.
 */
using UnityEngine;

public class WorldMap : MonoBehaviour {

	private enum TapStatus
	{
		None = 0,
		SpaceMap = 1,
		WorldMap = 2,
	}

	/// <summary>
	/// Each task runs once per Update and moves the machine on by assigning m_task.
	/// </summary>
	private delegate void Task();

	public Animation m_animations;

	public UIScrollView m_scrollViewSpace;
	public UIPanel m_panelSpace;

	public Transform m_scrollNodeWorld;
	public CameraViewScript m_cameraViewScript;

	public HitCheckCollider m_areasNodeWorld;

	public GameObject m_activeNodeIconSpace;
	public GameObject m_activeNodeIconWorld;
	public GameObject m_activeNodeMapSpace;
	public GameObject m_activeNodeMapWorld;

	/// <summary>
	/// Written by the tap handlers and reset to None at the end of every Update, so a tap is acted
	/// on at most once.
	/// </summary>
	private TapStatus m_tapStatus;
	private Task m_task;
	private Vector3 m_tapPositionOfWorldMap;
	private Vector3 spacePos;

	private void OnTapSpaceMini()
	{
		Debug.Log("タップ１");

		m_tapStatus = TapStatus.SpaceMap;
	}

	private void OnTapWorldMini()
	{
		Debug.Log("タップ2");

		m_tapStatus = TapStatus.WorldMap;

		var worldTouchPos = m_cameraViewScript.GetWorldTouchPosition();
		// Stores the touch point in the world scroll node's local space.
		m_tapPositionOfWorldMap = m_scrollNodeWorld.InverseTransformPoint(worldTouchPos);
		Debug.Log("             -> " + m_tapPositionOfWorldMap.x + "," + m_tapPositionOfWorldMap.y + "," + m_tapPositionOfWorldMap.z);

		var touchPos = new Vector3(UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y, 0.0f);
		var ray = m_cameraViewScript.camera.ScreenPointToRay(touchPos);

		if( m_areasNodeWorld ) {
			RaycastHit hitInfo;
			m_areasNodeWorld.Raycast(out hitInfo, ray);
		}
	}

	private bool FixScrollSpace(bool onOff)
	{
		if( onOff ) {
			// With Movement.Custom set in Start, a vector of (0,0) blocks dragging and (1,0)
			// allows horizontal dragging only.
			m_scrollViewSpace.customMovement.Set(0.0f, 0.0f);
		} else {
			m_scrollViewSpace.customMovement.Set(1.0f, 0.0f);
		}
		return true;
	}

	private bool FixScrollWorld(bool onOff)
	{
		return true;
	}

	private void MoveZeroScrollSpace()
	{
		if( m_scrollViewSpace.transform.position.x > 0.0f ) {
			// For example, x = 1.0 gives rate 0.4, which the clamp leaves unchanged, so time
			// becomes 50/60 − 0.4 ≈ 0.43. A larger offset starts the clip earlier and plays more
			// of it; from |x| of about 2.08 upward it plays from time 0. An x of exactly 0 plays
			// nothing.
			var rate = Mathf.Abs(m_scrollViewSpace.transform.position.x) * 0.4f;
			rate = Mathf.Clamp(rate, 2.0f / 60.0f, 50.0f / 60.0f);
			rate = 50.0f / 60.0f - rate;

			m_animations["SpaceMapCenteringPlus"].time = rate;
			m_animations.Blend("SpaceMapCenteringPlus");
		} else if( m_scrollViewSpace.transform.position.x < -0.0f ) {
			var rate = Mathf.Abs(m_scrollViewSpace.transform.position.x) * 0.4f;
			rate = Mathf.Clamp(rate, 2.0f / 60.0f, 50.0f / 60.0f);
			rate = 50.0f / 60.0f - rate;

			m_animations["SpaceMapCenteringMinus"].time = rate;
			m_animations.Blend("SpaceMapCenteringMinus");
		}
	}

	private void MoveZeroScrollWorld()
	{
	}

	// Use this for initialization
	void Start()
	{
		//--------------
		if( m_animations == null ) {
			Debug.LogError("インスペクター設定不足です.");
		}
		if( m_scrollViewSpace == null ) {
			Debug.LogError ("インスペクター設定不足です.");
		}
		if( m_panelSpace == null ) {
			Debug.LogError("インスペクター設定不足です.");
		}

		// Locks the space scroll view until TaskSpaceMap calls FixScrollSpace(false).
		m_scrollViewSpace.movement = UIScrollView.Movement.Custom;
		m_scrollViewSpace.customMovement.Set(0.0f, 0.0f);

		//--------------
		m_tapStatus = TapStatus.None;

		//--------------
		m_task = TaskInit;
	}
	
	// Update is called once per frame
	void Update()
	{
		//--------------
		m_task();

		//--------------
		m_tapStatus = TapStatus.None;
	}
	
	void TaskInit()
	{
		m_activeNodeIconSpace.SetActive(false);
		m_activeNodeIconWorld.SetActive(false);
		m_activeNodeMapSpace.SetActive(true);
		m_activeNodeMapWorld.SetActive(true);

		m_animations.Play("WorldMapMiniInit");

		//--------------
		m_task = TaskMiniMap;
	}

	void TaskMiniMap()
	{
		// Keeps scrolling locked on every frame of the wait. Once the intro or close animation
		// stops, it shows both maps and hides both icons.
		FixScrollSpace(true);
		FixScrollWorld(true);

		//animationが再生し終わるまで待つ
		if( m_animations.isPlaying ) {
			return;
		}

		m_activeNodeIconSpace.SetActive(false);
		m_activeNodeIconWorld.SetActive(false);
		m_activeNodeMapSpace.SetActive(true);
		m_activeNodeMapWorld.SetActive(true);

		//--------------
		m_task = TaskMiniMapLoop;
	}

	/// <summary>
	/// Only a tap on one of the mini maps leaves this state; the next task opens that map.
	/// </summary>
	void TaskMiniMapLoop()
	{
		switch( m_tapStatus )
		{
			case TapStatus.SpaceMap:
				m_activeNodeIconSpace.SetActive(false);
				m_activeNodeIconWorld.SetActive(true);
				m_activeNodeMapSpace.SetActive(true);
				m_activeNodeMapWorld.SetActive(true);

				m_task = TaskSpaceMap;
				break;
			case TapStatus.WorldMap:
				m_activeNodeIconSpace.SetActive(true);
				m_activeNodeIconWorld.SetActive(false);
				m_activeNodeMapSpace.SetActive(true);
				m_activeNodeMapWorld.SetActive(true);

				m_task = TaskWorldMap;
				break;
			default:
				break;
		}
	}

	//==============================================================

	void TaskSpaceMap()
	{
		m_activeNodeIconSpace.SetActive(false);
		m_activeNodeIconWorld.SetActive(true);
		m_activeNodeMapSpace.SetActive(true);
		m_activeNodeMapWorld.SetActive(false);

		FixScrollSpace(false);

		m_animations.Play("SpaceMapBigOpen");

		//--------------
		m_task = TaskSpaceMapLoop;
	}

	/// <summary>
	/// Closes only on a world-map tap that arrives after the open animation has ended; any other
	/// tap is dropped.
	/// </summary>
	void TaskSpaceMapLoop()
	{
		//animationが再生し終わるまで待つ
		if( m_animations.isPlaying ) {
			return;
		}

		switch( m_tapStatus )
		{
			case TapStatus.WorldMap:
			{
				m_animations.Play("SpaceMapBigClose");
				// Blends the centering clip in alongside the close clip, so the space scroll view
				// returns toward x = 0.
				MoveZeroScrollSpace();

				m_task = TaskSpaceMapClose;
				break;
			}
		}
	}
	
	void TaskSpaceMapClose()
	{
		//animationが再生し終わるまで待つ
		if( m_animations.isPlaying ) {
			return;
		}
		
		m_activeNodeIconSpace.SetActive(false);
		m_activeNodeIconWorld.SetActive(true);
		m_activeNodeMapSpace.SetActive(true);
		m_activeNodeMapWorld.SetActive(true);
		
		m_task = TaskMiniMap;
	}

	//==============================================================

	void TaskWorldMap()
	{
		m_activeNodeIconSpace.SetActive(true);
		m_activeNodeIconWorld.SetActive(false);
		m_activeNodeMapSpace.SetActive(false);
		m_activeNodeMapWorld.SetActive(true);

		FixScrollWorld(false);

		m_animations.Play("WorldMapBigOpen");

		//--------------
		m_task = TaskWorldMapLoop;
	}

	void TaskWorldMapLoop()
	{
		//animationが再生し終わるまで待つ
		if( m_animations.isPlaying ) {
			return;
		}

		// Mirrors the space loop: only a space-map tap, after the open animation ends, closes the
		// world map.
		switch( m_tapStatus )
		{
			case TapStatus.SpaceMap:
				m_animations.Play("WorldMapBigClose");
				MoveZeroScrollWorld();

				m_task = TaskWorldMapClose;
				break;
			default:
				break;
		}
	}

	void TaskWorldMapClose()
	{
		//animationが再生し終わるまで待つ
		if( m_animations.isPlaying ) {
			return;
		}
		
		m_activeNodeIconSpace.SetActive(true);
		m_activeNodeIconWorld.SetActive(false);
		m_activeNodeMapSpace.SetActive(true);
		m_activeNodeMapWorld.SetActive(true);

		m_task = TaskMiniMap;
	}
}
