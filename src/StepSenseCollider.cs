/*
 * Creates a short-lived trigger capsule around a character that reports each bullet entering it to
 * the owner through SenseStep. Create must be used to spawn it, since it sets the collider, its
 * size and the owner that Update and OnTriggerEnter rely on.
 */
using UnityEngine;
using System.Collections.Generic;

public class StepSenseCollider : MonoBehaviour {

	private List<PhotonBullet> m_bullets = new List<PhotonBullet>();

	/// <summary>
	/// The prefab is loaded once and shared by all later Create calls.
	/// </summary>
	private static GameObject m_resource;

	public ActionControllerScript m_ac;
	private float m_timer;
	private CapsuleCollider m_collider;

	public static void Create(ActionControllerScript ac)
	{
		if (m_resource == null) {
			m_resource = Resources.Load ("Prefabs/Action/StepSenseCollider") as GameObject;
		}
		GameObject collider_obj = Instantiate (m_resource) as GameObject;
		collider_obj.transform.position = ac.transform.position;
		collider_obj.transform.localScale = ac.transform.lossyScale;
		StepSenseCollider com = collider_obj.GetComponent<StepSenseCollider>();
		com.m_collider = collider_obj.GetComponentInChildren<CapsuleCollider>();
		CharacterController character_controller = ac.gameObject.GetComponent<CharacterController>();
		com.m_collider.center = character_controller.center;
		// A character radius of 0.5 and height of 2 give a capsule of radius 0.6 and height 4.
		com.m_collider.radius = character_controller.radius*1.2f;
		com.m_collider.height = character_controller.height*2f;
		com.m_ac = ac;
	}

	void OnTriggerEnter(Collider col) {
		if (col.tag != "Bullet") {
			return;
		}

		PhotonBullet bullet = col.transform.GetComponentInParent<PhotonBullet>();
		// Bullets are compared by GameObject instance ID, so several colliders of one bullet are
		// reported once.
		foreach(PhotonBullet node in m_bullets)
		{
			if(node != null && node.gameObject.GetInstanceID() == bullet.gameObject.GetInstanceID())
			{
				return;
			}
		}

		m_bullets.Add (bullet);
		m_ac.SenseStep (bullet);
	}

	// Use this for initialization
	void Start () 
	{

		// Lifetime of 0.9 seconds of game time scaled by GlobalGameTimeManager.
		m_timer = 0.9f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (m_ac.CurrentMoveState != ActionControllerScript.MOVE_STATE.STEP) {
			// Zeroing the timer makes it negative after the subtraction below, so the object is
			// destroyed in this same frame.
			m_timer = 0f;
		}

		if (m_ac.CurrentHitPoint <= 0f) {
			m_timer = 0f;
		}

		m_timer -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		if (m_timer <= 0f) {
			m_collider.enabled = false;
			Destroy (gameObject);
		}
	}
}
