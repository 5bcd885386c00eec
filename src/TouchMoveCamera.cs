/*
 * Scrolls a camera sideways with horizontal mouse or touch drags and keeps it gliding after
 * release. Each frame, the pointer's x movement since the previous frame becomes m_distance; while
 * not dragging, that value decays by m_kansei per frame. The camera moves opposite to the drag,
 * scaled by m_moveRate and clamped to the min/max range, and RightLimit and LeftLimit report which
 * edge was hit.
 */
using UnityEngine;
/// <summary>
/// ユニットスクロールのカメラ移動を管理 将来的なものも見据えて　スクリプト名称もバラバラ
/// </summary>
public class TouchMoveCamera : MonoBehaviour {
	///現在座標
	private float m_startX = 0f;
	///距離
	private float m_distance = 0f;
	[Header("カメラの移動範囲")]
	///最大値
	public float m_moveDistanceMax = 30f;
	///最小値
	public float m_moveDistanceMin = -30f;
	[Header("カメラの移動量の割合")]
	///移動量に対する比率
	public float m_moveRate = 0.02f;
	///カメラを動かすためのCamera
	public Camera m_targetCamera = null;
	///親UIパネル
	public UIPanel m_rootPanel;
	/// <summary>
	/// 基準レートを算出するためのタテ解像度
	/// </summary>
	private float m_baseHeight = 1136f;
	/// <summary>
	/// 基準レートを算出するためのヨコ解像度
	/// </summary>
	private float m_baseWidth = 640f;
	///基準レート
	private float m_baseRate = 0f;
	///端末のヨコ解像度
	private float m_screenWidth = 0f;
	///端末のタテ解像度
	private float m_screenHeight = 0f;
	///基準レートに対する端末の解像度の比率
	private float m_screenRate = 0f;
	///カメラの移動量に対する慣性
	[Header("慣性")]
	public float m_kansei = 0.9f;
	///カメラのスクロールを許可するかどうか
	private bool m_cameraMoveEnable = true;
	///右側への移動制限が働いているかどうか
	private bool m_rightLimit = false;
	///左側への移動制限が働いているかどうか
	private bool m_leftLimit = false;
	///カメラのスクロールを許可するかどうか
	public bool CameraMoveEnable{
		set{ m_cameraMoveEnable = value; }
		get{ return m_cameraMoveEnable;  }
	}
	///右側への移動制限が働いているかどうか
	public bool RightLimit{
		get{ return m_rightLimit; }
	}
	///左側への移動制限が働いているかどうか
	public bool LeftLimit{
		get{ return m_leftLimit; }
	}
	
	// Use this for initialization
	void Start () {
		if(m_targetCamera == null){
			m_targetCamera = GetComponent<Camera>();
		}
		if(m_rootPanel == null){
			m_rootPanel = GetComponentInParent<UIPanel>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(m_targetCamera == null){
			return;
		}
		if(m_rootPanel != null){
			
		}
		
		bool isMovePermission = false;
		if(m_cameraMoveEnable){
			// On the first frame of a press only the start is recorded, so any leftover glide
			// keeps decaying during that frame.
			if(Input.GetMouseButtonDown(0)){
				m_startX = Input.mousePosition.x;
			}else if(Input.GetMouseButton(0)){
				// Distance is the per-frame movement, because m_startX is moved to the current
				// position every frame.
				m_distance = Input.mousePosition.x - m_startX;
				m_startX = Input.mousePosition.x;
				isMovePermission = true;
			}
		}
		
		if(!isMovePermission)
		{
			// 指を離したら、距離減衰
	       	m_distance *= m_kansei;
			
			// 十分移動が遅くなったら移動を完全に止める
			if(Mathf.Abs(m_distance) < 0.001f){
				m_distance = 0f;
			}
		}

		// 距離が０でなかったら（指が触れた瞬間や離した瞬間以外）
		if(m_distance != 0f){
			// カメラを動かす
			Vector3 newPos = m_targetCamera.gameObject.transform.position;
			// Dragging 50 pixels right in one frame moves the camera 50 × 0.02 = 1 unit left.
			newPos.x -= m_distance * m_moveRate;
			// At an edge the position is clamped and the matching flag set; the flags are cleared
			// only when the camera moves within the range, and they keep their value while
			// m_distance is 0.
			if(newPos.x < m_moveDistanceMin){
				m_leftLimit = true;
				newPos.x = m_moveDistanceMin;
			}else if(newPos.x > m_moveDistanceMax){
				m_rightLimit = true;
				newPos.x = m_moveDistanceMax;
			}else{
				m_leftLimit = false;
				m_rightLimit = false;
			}
			m_targetCamera.gameObject.transform.position = newPos;
		}
	}
}
