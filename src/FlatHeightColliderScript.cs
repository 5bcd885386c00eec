/*
 * Each frame, copies the parent's rotation and its position with y forced to 0, so the object
 * stays on the ground plane under a moving parent.
 */
using UnityEngine;

public class FlatHeightColliderScript : MonoBehaviour {

	private Transform			m_parent;
	private ActionControllerScript m_actionController;
	private Vector3 poolPos;
	private Transform _transform;

	public Transform Parent
	{
		set
		{
			m_parent = value;
		}
		get
		{
			return m_parent;
		}
	}

	public ActionControllerScript TopHierarchyActionController
	{
		set
		{
			m_actionController = value;
		}
		get
		{
			return m_actionController;
		}
	}

	// Use this for initialization
	void Start () 
	{
		_transform = transform;
	}
	// Update is called once per frame
	void Update () 
	{
		// Parent must be assigned before the first Update.
		transform.rotation = m_parent.rotation;
		
		poolPos = m_parent.position;
		poolPos.y = 0;
		
		transform.position = poolPos;
	}
}
