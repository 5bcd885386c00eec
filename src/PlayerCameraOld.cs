/*
 * Debug orbit camera that follows the average position of every CharacterController in the scene.
 * Each frame it places the m_center pivot at that average plus a middle-mouse pan offset, and
 * rotates the pivot with a right-mouse drag. The scroll wheel sets the zoom distance, and the
 * camera then eases toward a point that far behind the pivot. Pressing R clears the pan and the
 * pivot rotation. When time scale is zero the easing uses a fixed frame time, so the camera still
 * moves while the game is paused.
 */
using UnityEngine;

public class PlayerCameraOld : MonoBehaviour {

	public GameObject m_center;
	private Vector3 m_centerPos;

    private Vector3 m_startPos;
    private Vector3 m_parallelPos;
    private Vector3 m_startParallelPos;

    public float m_cameraMoveSpeed = 2;
    public float m_centerNearDetailValue = 1;

	public float m_cameraDistance = 10;
	public float m_cameraDistanceMin = 2;
	public float m_cameraDistanceMax = 15;
	public float m_distanceSpeed = 10;

	public float m_parallelSpeedMax = 0.03f;
	public float m_rotateSpeedMax = 5;

    public float m_stopTimeTmp = 0.016f;

	void Start () {
		m_centerPos = new Vector3 ();
		m_startPos = new Vector3 ();
		m_parallelPos = new Vector3 ();
		m_startParallelPos = new Vector3 ();
	}

	void Update () {
		
		// The position is rebuilt from scratch each frame. With no controllers found, the pivot
		// base stays at the origin.
		m_centerPos = Vector3.zero;
		{
			CharacterController[] _players = FindObjectsOfType(typeof(CharacterController)) as CharacterController[];
			foreach( var _player in _players ) {
				m_centerPos += _player.transform.position;
			}
			int _mcnt = _players.Length;
			if(_mcnt > 0) {
				m_centerPos /= _mcnt;
			} else {
				m_centerPos = Vector3.zero;
			}
		}
		if(Input.GetKeyDown(KeyCode.R)) {
			m_parallelPos = Vector3.zero;
			m_center.transform.rotation = Quaternion.identity;
		}
		if(Input.GetMouseButtonDown(2)) {
			m_startParallelPos = Input.mousePosition;
		}
		if(Input.GetMouseButton(2)) {
			Vector3 _pos = Input.mousePosition;
			// The per-frame mouse delta is clamped to ±m_parallelSpeedMax, so with the default of
			// 0.03 even a 100-pixel drag pans only 0.03 units along the pivot's right axis.
			float _px = Mathf.Clamp(m_startParallelPos.x - _pos.x, -m_parallelSpeedMax, m_parallelSpeedMax);
			float _py = Mathf.Clamp(m_startParallelPos.y - _pos.y, -m_parallelSpeedMax, m_parallelSpeedMax);
			m_parallelPos += m_center.transform.right * _px;
			m_parallelPos += m_center.transform.up * _py;
			// The start point moves every frame, so each delta is measured from the previous frame
			// rather than from where the button was pressed.
			m_startParallelPos = _pos;
		}
		m_center.transform.position = m_centerPos + m_parallelPos;

		if(Input.GetMouseButtonDown(1))  {
			m_startPos = Input.mousePosition;
		}
		if(Input.GetMouseButton(1)) {
			Vector3 _pos = Input.mousePosition;
			float _px = Mathf.Clamp(m_startPos.x - _pos.x, -m_rotateSpeedMax, m_rotateSpeedMax);
			float _py = Mathf.Clamp(m_startPos.y - _pos.y, -m_rotateSpeedMax, m_rotateSpeedMax);
			m_center.transform.localEulerAngles += new Vector3( _py, -_px, 0 );
			// Any roll that builds up from the pitch and yaw change is removed, keeping z at zero.
			if(m_center.transform.localEulerAngles.z > 0) {
				m_center.transform.localEulerAngles -= new Vector3( 0, 0, m_center.transform.localEulerAngles.z );
			}
			m_startPos = _pos;
		}

		// LookAt runs before the camera moves, so the camera faces the pivot from the position it
		// had at the end of the previous frame.
		transform.LookAt(m_center.transform.position);

		m_cameraDistance -= Input.GetAxis("Mouse ScrollWheel") * m_distanceSpeed;
		m_cameraDistance = Mathf.Clamp(m_cameraDistance, m_cameraDistanceMin, m_cameraDistanceMax);
		
		{
			// The target sits m_cameraDistance behind the pivot along its forward axis, and _size
			// is the offset from that target to the camera.
			var _pos = m_center.transform.position + m_center.transform.forward * -m_cameraDistance;
			var _sx  = transform.position.x - _pos.x;
			var _sy  = transform.position.y - _pos.y;
			var _sz  = transform.position.z - _pos.z;
			var _size = new Vector3( _sx, _sy, _sz );
			// Within m_centerNearDetailValue of the target the camera stops moving. This return
			// also ends Update for the frame.
			if(_size.magnitude < m_centerNearDetailValue) {
				return;
			}
			if(Time.timeScale > 0) {
				// Scaling the offset by deltaTime times speed closes a fixed fraction of the gap
				// each frame. With speed 2 at 60 fps, that is about 3.3% of the remaining
				// distance.
				_size *= Time.deltaTime * m_cameraMoveSpeed;
			} else {
				_size *= m_stopTimeTmp * m_cameraMoveSpeed;
			}
            transform.position -= _size;
		}
	}
}
