/*
 * Keeps a UI element over a point in the world. The point goes through the main camera to the
 * screen and back out through the UI camera, and this is repeated each frame once StartSetting has
 * supplied both cameras.
 */
using UnityEngine;

public class DamageCounter : MonoBehaviour {
	
	private Camera m_mainCamera;
	private Camera m_screenCamera;
	
	private Vector3 m_worldPos;
	private Vector3 m_adjustPos;
			
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(m_mainCamera !=null && m_screenCamera !=null){
			SetDamageNumDispPos(m_worldPos);				
		}
	}
	
	public void StartSetting(Camera main, Camera screen, Vector3 world_pos,Vector3 adjust_pos){
		m_mainCamera = main;
		m_screenCamera = screen;
		m_worldPos = world_pos;
		m_adjustPos = adjust_pos;
		
		SetDamageNumDispPos(m_worldPos);
	}
	
	private void SetDamageNumDispPos(Vector3 world_pos){

		// The point is raised by 2% of its distance from the main camera, so a point 50 units away
		// is lifted 1 unit. The final z is set to 0.
		float dist = Vector3.Distance(world_pos, m_mainCamera.transform.position);
		dist *= 0.02f;

		Vector3 t_worldpos = new Vector3(world_pos.x,world_pos.y+dist,world_pos.z);
		
		Vector3 screen_pos = m_mainCamera.WorldToScreenPoint( t_worldpos);
		Vector3 world_pos_ = m_screenCamera.ScreenToWorldPoint( screen_pos );
		world_pos_ += m_adjustPos;
		
		transform.position = new Vector3(world_pos_.x,world_pos_.y,0);
	}	
}
