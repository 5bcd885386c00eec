/*
 * Places its own object at a random offset, roll and size in front of the main camera, and moves
 * it along the stage's scroll direction every frame. Each time its animation finishes, the clip is
 * replayed and the object is re-placed relative to the camera's current pose.
 */
using UnityEngine;
[AddComponentMenu("Script/Action/Beam Background (光線背景)")]
public class BeamBg : MonoBehaviour {

	//----------------------------------
	// LOCAL MEMBER VALIABLE
	//----------------------------------
	Transform						m_child;
	Transform						m_parent;
	float							m_dest = 160.0f;
	int								m_randomPositionSize = 20;
	float							m_destWidth = 20;	// -20 ～ 20
	Animator						m_animator;
	float							m_animeLength;
	float							m_animeTime;

	// Use this for initialization
	private void Start ()
	{
		m_animator = GetComponent<Animator>();
		if( m_animator != null ) {
			m_animator.Play("Take 001");
			m_animeLength = UtilityScript.AnimatorGetLength(m_animator);
			// The first restart waits a full clip plus a random extra of 0–2 s.
			m_animeTime = m_animeLength + Random.Range(0, 2.0f);
		}

		m_parent = transform.parent;
		m_child = transform;
		SyncCamera();
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// ワープエフェクト
		if( m_child != null ) {
			// The scroll runs every frame, even while a direction camera is playing.
			m_child.position -= PhotonStageManager.Ref.m_spaceScrollForward*PhotonStageManager.Ref.m_spaceScrollEffectSpeed;
		}
		// カメラ演出中は何もしない
		if( PlayerCamera.IsPlayingDirectionCamera() ) { return; }

		if( m_animator != null ) {
			// Counts down with Unity's deltaTime, not the game speed factor.
			m_animeTime -= Time.deltaTime;
			if( m_animeTime <= 0 ) {
				UtilityScript.AnimatorReplay(m_animator);
				m_animeTime = m_animeLength;
				SyncCamera();
			}
		}
	}
	private void SyncCamera() {
		Transform cameraTransform = Camera.main.transform;
		// The parent takes the camera's pose, so the child's local offset is relative to the view.
		if( m_parent.position != cameraTransform.position){
			m_parent.position = cameraTransform.position;
		}
		if( m_parent.rotation != cameraTransform.rotation ) {
			m_parent.rotation = cameraTransform.rotation;
		}
		if( m_child != null ) {
			float random;
			// The int overload of Random.Range gives whole numbers from -20 to 19 for x and y; z
			// is a float from 140 to 180.
			m_child.localPosition = new Vector3(Random.Range(-m_randomPositionSize,m_randomPositionSize)
			                                    ,Random.Range(-m_randomPositionSize,m_randomPositionSize)
			                                    ,m_dest + Random.Range(-m_destWidth,m_destWidth));
			m_child.localRotation = Quaternion.Euler(0f,0f,Random.Range(0.0f, 360.0f));

			random = Random.Range(0.4f,0.7f);	// 大きさはランダムで
			m_child.localScale = new Vector3(random
			                                 ,random
			                                 ,1);
		}
	}
}
