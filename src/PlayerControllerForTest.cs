/*
 * Test controller for a rifle-carrying character driven by a CharacterController and an Animator.
 * Update toggles pause with Q and reads grounded movement, jump and run modifiers, turning the
 * character toward the input direction. While firing, it raycasts the cursor onto the "Hill
 * Obstacle" layer to compute an aim angle, and a hold flag with an interval counter decides when
 * firing ends after release. LateUpdate bends the spine by that angle after animation is applied.
 * During pause, LateUpdate reapplies the stored spine rotation so the pose holds.
 */
using UnityEngine;

public class PlayerControllerForTest : MonoBehaviour {

    public Transform m_spine;
	public Transform m_rifle;
	public Transform m_sholder;

	private Animator m_animator;
	private CharacterController m_controller;

	private Vector3 m_moveDirection = Vector3.zero;
    public float m_transitionTime = 0.1f;
	public float m_moveSpeed = 2.0f;

    public float m_jumpSpeed = 15.0f;
    public float m_gravity = 20.0f;

    public float m_interval = 0.2f;
	private bool m_isFire;
	private bool m_isRun;
	private float m_intervalCnt;
	private bool m_isHold;
	private float m_shotDeg;

    //ポーズ用
    private float m_tmpTimeScale = 0;
    private Quaternion m_tmpSpineRota;
    private bool m_animatorNone = false;

	// Use this for initialization
	void Start () {
		m_controller = GetComponent<CharacterController> ();
		m_animator = GetComponent<Animator> ();
        // Layer 1 gets full weight when present. Update later reads the "Hold" transition from
        // layer 1.
        if( m_animator.layerCount >= 2 ) {
            m_animator.SetLayerWeight(1, 1);
        }
        // Without a runtime controller the character runs in animator-less mode, where holding is
        // forced from the fire state instead of from a transition.
        if(m_animator.runtimeAnimatorController == null) {
            m_animatorNone = true;
        }
		m_intervalCnt = m_interval;
    }

    void Update() {

        // The time scale in effect before pausing is saved and restored on the next Q press. While
        // paused, the rest of Update is skipped.
        if(Input.GetKeyDown(KeyCode.Q)) {
            if(Time.timeScale > 0) {
                m_tmpTimeScale = Time.timeScale;
                Time.timeScale = 0;
            } else {
                Time.timeScale = m_tmpTimeScale;
            }
        }
        if(Time.timeScale <= 0) {
            return;
        }

        float _speedCap = 1.0f;

		// Input is read only while grounded. In the air m_moveDirection keeps its last value, and
		// only gravity changes it.
		if( m_controller.isGrounded ) {
			
			m_moveDirection = Vector3.zero;

			// Shift doubles the speed and marks running, Control gives 1.5 times without running,
			// and anything else gives 1.
			if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
				m_isRun = true;
				_speedCap = 2.0f;
			} else if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
				m_isRun = false;
				_speedCap = 1.5f;
			} else {
				m_isRun = false;
				_speedCap = 1.0f;
			}

            if ( Input.GetButton("Jump")) {
				m_animator.SetBool("Jump", true);
				m_moveDirection.y = m_jumpSpeed;
			} else {
				m_animator.SetBool("Jump", false);
			}

			float _xx = Input.GetAxis("Horizontal");
			float _yy = Input.GetAxis("Vertical");
			float _hSpeed = _xx * _speedCap;
            float _vSpeed = _yy * _speedCap;
			
			// Input magnitude is scaled by the speed cap. For example, full diagonal input (1,1)
			// with Shift gives about 2.83.
			float _speed = (Mathf.Sqrt(_xx*_xx+_yy*_yy))*_speedCap;
				
            m_animator.SetFloat("zSpeed",_speed, m_transitionTime, Time.deltaTime);
			m_animator.SetFloat("Speed",_speed, m_transitionTime, Time.deltaTime);

			var _vec = new Vector3( _xx, 0, _yy );
			// Input below 0.1 magnitude leaves the facing unchanged and adds no horizontal
			// movement.
			if(_vec.magnitude > 0.1f) {
				transform.rotation = Quaternion.LookRotation( _vec );
				m_moveDirection += transform.forward * m_moveSpeed * _speedCap;
			}
			
			if(_speed <= 0) {
				m_isRun = false;
			}

			if(Input.GetMouseButtonDown(0)) {
	        	m_isFire = true;
	        	m_animator.SetBool("Fire", true);
	        }
	        if(Input.GetMouseButtonUp(0)) {
	            m_isFire = false;
	            m_isHold = false;
	        	m_animator.SetBool("Fire", false);
	        }
	        if(m_isFire) {
		    	Vector3 _p = Vector3.zero;
		        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				// Only the "Hill Obstacle" layer is hit. With no hit, _p stays at the origin and
				// the aim is computed toward it.
				int layerMask = (1 << LayerMask.NameToLayer("Hill Obstacle"));
		        RaycastHit hit;
		        if(Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask)) {
		            _p = hit.point;
		        }

				float x = transform.localPosition.x - _p.x;
				float z = transform.localPosition.z - _p.z;
		        // Angle in degrees of the vector from the hit point to the character in the XZ
		        // plane.
		        float rad = Mathf.Atan2(z,x);
		        float deg = rad*Mathf.Rad2Deg;

		        float rotY = transform.eulerAngles.y;
		        // subDeg is always non-negative before the modulo, so it falls in 0..360. Between
		        // 90 and 270, deg is shifted by how far it passes 90 or 270. For example, subDeg
		        // 120 adds 30 and subDeg 250 adds -20.
		        float subDeg = (360-deg-90+(360-rotY)) % 360;
		        if(subDeg > 90 && subDeg < 270) {
					deg += (subDeg < 180) ? (subDeg - 90) : (subDeg - 270);
		        }
		        
		        m_shotDeg = deg + 90;
            }
		}
		
		AnimatorTransitionInfo _animInfo = m_animator.GetAnimatorTransitionInfo (1);
		// Holding starts when layer 1 is in a transition named "Hold".
		bool _isChange = _animInfo.IsUserName ("Hold");
		if (_isChange) {
			m_isHold = true;
        }
        else if( m_animatorNone && m_isFire ) {
            //Animatorがない場合は強制的に持つ判定にしてしまう
            m_isHold = true;
        }

        // When the counter runs out while holding, it restarts at m_interval and firing ends if
        // the button is up. The release is therefore checked once every m_interval seconds, which
        // is 0.2 by default.
        if (m_isHold && m_intervalCnt <= 0){
		    m_intervalCnt = m_interval;
	        if(!Input.GetMouseButton(0)) {
	        	m_intervalCnt = m_interval;
	            m_isFire = false;
                if( !m_animatorNone ) {
	        	    m_animator.SetBool("Fire", false);
                }
	        }
	    }
	    if (m_isHold && m_intervalCnt > 0) {
			m_intervalCnt -= Time.deltaTime;
	    }

		// Gravity applies every frame. Because m_moveDirection is zeroed while grounded, the
		// downward speed restarts from zero each grounded frame.
		m_moveDirection.y -= m_gravity * Time.deltaTime;
		m_controller.Move (m_moveDirection * Time.deltaTime);
	}

	private void LateUpdate() {

        if(Time.timeScale <= 0) {
            if(m_isFire) {
                // Paused frames reapply the spine rotation saved on the last unpaused firing
                // frame, overriding the animated pose.
                m_spine.rotation = m_tmpSpineRota;
            }
            return;
        }

        if(m_isFire && m_spine != null) {
            if(m_isRun) {
                m_spine.Rotate(Vector3.forward, 20.0f);
            }
            // The spine pitches about its right axis by the aim angle plus the body's yaw plus 30
            // degrees. While running, a 20-degree roll is applied first.
            m_spine.Rotate(Vector3.right, m_shotDeg + (transform.localRotation.eulerAngles.y+30));
            m_tmpSpineRota = m_spine.rotation;
        }
	}
}
