/*
 * Rolls an object about one local axis so it follows the camera's yaw. Start creates a helper node
 * under the same parent, one unit along m_refNodeAxis with no local rotation, so its world yaw
 * tracks the parent's. Update turns this object by the negative yaw gap between the camera and the
 * node, and OnDestroy removes the node.
 */
using UnityEngine;

public class BillboardYawOnly : MonoBehaviour
{
	//Include
	public enum RotateAxis
	{
		X,
		Y,
		Z,
	}
	//--EndInclude
	
	//inspector parameter
	public Camera m_camera;
	public RotateAxis m_rotateAxis = RotateAxis.Z;
	public RotateAxis m_refNodeAxis = RotateAxis.Z;
	//--end inspector parameter
	
	private Transform _transform;
	private Transform _cameraTransform;
	private GameObject m_nodeZ;
	
	private Vector3 m_localEulerAngles = new Vector3();
	
	void Start ()
	{
		_transform = transform;
		_transform.localEulerAngles = m_localEulerAngles;
		
		if(m_camera == null) {
			m_camera = Camera.main;
		}
		_cameraTransform = m_camera.transform;
		
		m_nodeZ = new GameObject("_billBoardNodeZ");
		m_nodeZ.transform.parent = _transform.parent;
		switch(m_refNodeAxis)
		{
		case RotateAxis.X:
			m_nodeZ.transform.localPosition = new Vector3(1, 0, 0);
			break;
		case RotateAxis.Y:
			m_nodeZ.transform.localPosition = new Vector3(0, 1, 0);
			break;
		case RotateAxis.Z:
			m_nodeZ.transform.localPosition = new Vector3(0, 0, 1);
			break;
		}
		m_nodeZ.transform.localRotation = Quaternion.identity;
	}
	
	void OnDestroy()
	{
		UtilityScript.SafeDestroy(ref m_nodeZ);
	}
	
	void Update ()
	{
		
		float axisY = _cameraTransform.eulerAngles.y;
		// Despite its name, this is the node's world yaw, its Y Euler angle.
		float axisZ = m_nodeZ.transform.eulerAngles.y;
		// Signed shortest difference: a node yaw of 350 and a camera yaw of 10 give 20, which is
		// applied as -20.
		float delta = Mathf.DeltaAngle( axisZ, axisY );
		switch(m_rotateAxis)
		{
		case RotateAxis.X:
			m_localEulerAngles.Set(-delta, 0, 0);
			break;
		case RotateAxis.Y:
			m_localEulerAngles.Set(0, -delta, 0);
			break;
		case RotateAxis.Z:
			m_localEulerAngles.Set(0, 0, -delta);
			break;
		}
		
		_transform.localEulerAngles = m_localEulerAngles;
	}
}
