/*
 * Copies another camera's field of view onto this object's camera every frame.
 */
using UnityEngine;

public class SyncFov : MonoBehaviour
{
	public Camera m_camera;			// 同期対象FOV

	private Camera	m_myCamera;		// FOVを持つカメラ

	//--------------------------------------------------------------------------------
	// Use this for initialization
	//--------------------------------------------------------------------------------
	void Start ()
	{
		// With no Camera on this object, Update does nothing.
		m_myCamera = camera;
	}
	
	//--------------------------------------------------------------------------------
	// Update is called once per frame
	//--------------------------------------------------------------------------------
	void Update ()
	{
		if ( m_camera == null || m_myCamera == null ) {
			return;
		}
		m_myCamera.fieldOfView = m_camera.fieldOfView;
	}
}
