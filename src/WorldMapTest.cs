/*
 * Runs a task chain on this object's own animation. Init hides the second node, then a tap plays
 * WorldMapBigOpen, and afterwards the second node is shown. From then on, press drags scroll the
 * first child horizontally, and its x wraps to stay between −10.24 and 0. OnTap and OnPress set
 * the touch state, which Update clears after each task.
 */
using UnityEngine;

public class WorldMapTest : MonoBehaviour {

	private delegate void Task();

	private enum TouchState
	{
		None = 0,
		Tap = 1,
		Press = 2,
		Flick = 3,
	}

	public Transform[] m_nodes;

	private int m_leftNodeIdx;

	private bool m_zoomFlag;

	private Vector2 m_pressPos;
	private Vector2 m_pressMove;
	private Transform m_node;
	private Vector3 m_startScale;

	private TouchState m_touchState;
	private Task m_task;
	private bool m_scrollWarp;

	/// <summary>
	/// A tap is recorded only when no press has been set yet, so a press in the same frame takes
	/// priority.
	/// </summary>
	void OnTap(TapCollider.HitInfo hitInfo)
	{
		if( m_touchState == TouchState.None ) {
			m_touchState = TouchState.Tap;
		}
	}

	void OnPress(TapCollider.HitInfo hitInfo)
	{
		m_touchState = TouchState.Press;

		var lossyScale = m_node.lossyScale;
		// Divides the move by the node's world scale to turn it into local units; for example,
		// moveVec.x 2 with lossyScale.x 0.5 gives a local move of 4.
		var moveDistanceX = 1.0f / lossyScale.x;
		var moveDistanceY = 1.0f / lossyScale.y;

		m_pressMove.x = hitInfo.m_moveVec.x * moveDistanceX;
		m_pressMove.y = hitInfo.m_moveVec.y * moveDistanceY;
	}

	void Awake()
	{
		if( m_nodes.Length < 2 ) {
			Debug.LogError("インスペクター設定不足.NodesのSize=2に.");
		}
		foreach( Transform node in m_nodes ) {
			if( node == null ) {
				Debug.LogError("インスペクター設定不足.");
			}
		}

		m_zoomFlag = false;

		//--------------------------
		m_node = transform.GetChild(0);
		if( m_node == null ) {
			Debug.LogError("Nodeコントロール用の子Objectが必要です.");
		}
		Debug.Log(m_node.name);
		m_node.localPosition = Vector3.zero;
	}


	// Use this for initialization
	void Start()
	{
		m_task = TaskInit;
	}
	
	// Update is called once per frame
	void Update()
	{
		m_task();

		m_touchState = TouchState.None;
	}


	void TaskInit()
	{
		m_leftNodeIdx = 0;

		m_nodes[1].gameObject.SetActive(false);

		m_task = TaskMiniMap;
	}

	void TaskMiniMap()
	{
		if( animation.isPlaying ) {
			return;
		}

		m_task = TaskMiniMapLoop;
	}

	void TaskMiniMapLoop()
	{
		switch( m_touchState )
		{
			case TouchState.Tap:
				animation.Play("WorldMapBigOpen");

				m_task = TaskWorldMap;
				break;
			default:
				break;
		}
	}

	void TaskWorldMap()
	{
		if( animation.isPlaying ) {
			return;
		}
		
		m_nodes[1].gameObject.SetActive(true);
		
		m_task = TaskWorldMapLoop;
	}

	void TaskWorldMapLoop()
	{
		if( m_pressMove.x != 0.0f ) {
			Debug.Log("..." + m_pressMove.x);
		}


		// After a wrap, the whole next frame is skipped, including any press movement in it.
		if( m_scrollWarp ) {
			m_scrollWarp = false;
			return;
		}
		m_scrollWarp = false;

		var moveWidth = 10.24f;
		var position = m_node.localPosition;

		switch( m_touchState )
		{
			case TouchState.Press:
				m_node.localPosition = new Vector3(position.x + m_pressMove.x, 0.0f, 0.0f);

				position = m_node.localPosition;
				// For example, x = −0.3 plus a move of +0.5 gives 0.2, which is above 0, so x
				// wraps to 0.2 − 10.24 = −10.04.
				if( position.x > 0.0f ) {
					position.x -= moveWidth;
					m_node.localPosition = new Vector3(position.x, 0.0f, 0.0f);

					m_scrollWarp = true;

				} else if( position.x < -moveWidth ) {
					position.x += moveWidth;
					m_node.localPosition = new Vector3(position.x, 0.0f, 0.0f);

					m_scrollWarp = true;

				}
				break;
		}
	}

	void TaskWorldMapClose()
	{
		if( animation.isPlaying ) {
			return;
		}
		
		m_task = TaskMiniMap;
	}
}
