/*
 * Turns each object to face along the main camera's view direction once per frame. Ancestor
 * Billboards, collected root first in Awake, are brought up to date before this one. m_calcFlag,
 * cleared in LateUpdate, stops repeat work within a frame.
 */
using UnityEngine;
using System.Collections.Generic;		//リストを使う場合に必要

public class Billboard : MonoBehaviour
{
	public enum RotateAxis
	{
		ALL = 0,
		X,
		Y,
		Z,
	}

	public Camera m_camera;
	public RotateAxis m_rotateAxis = RotateAxis.ALL;

	private Transform _transform;
	private Transform _cameraTransform;
	protected bool m_calcFlag = false;
    private List<Billboard> m_list = new List<Billboard>();

	void Setup()
	{
		if(m_camera == null) { m_camera = Camera.main; }

		_cameraTransform = m_camera.transform;
		m_calcFlag = false;
	}

    void Awake()
    {
    	_transform = transform;

        Billboard current = this;
        for (; ; )
        {
            if (current.transform.parent == null) { break; }
            // Searching from the parent finds the nearest Billboard above the current one, and
            // inserting at the front leaves the list ordered root first.
            current = current.transform.parent.GetComponentInParent<Billboard>();
            if (current == null) { break; }
            m_list.Insert(0, current);
        }
    	Setup();
    }

	void Start ()
	{
		_transform = transform;
		Setup();
	}

	void Update()
	{
		if(m_calcFlag) { return; }
		if(_transform == null) { return; }
		if(_cameraTransform == null) { return; }

		// カメラオブジェクトが無効か、カメラのインスタンスが違うならSetup.
		if(!m_camera.enabled || m_camera.GetInstanceID() != Camera.main.GetInstanceID())
		{
			m_camera = null;
			Setup();
		}

		bool _first = false;

		foreach (var b in m_list)
		{
			if (b != null)
			{
				// Once an ancestor has been recomputed, every Billboard after it in the list is
				// forced to recompute against its new rotation.
				if (_first)
				{
					b.m_calcFlag = false;
				}

				if (!b.m_calcFlag)
				{
					b.Update();
					_first = true;
				}
			}
		}

		Vector3 _axis = new Vector3(
			_cameraTransform.forward.x, _cameraTransform.forward.y, _cameraTransform.forward.z
		);

		switch(m_rotateAxis)
		{
		// For one axis, that component comes from the camera's world position, not from its
		// forward vector.
		case RotateAxis.X:
			_axis.x = _cameraTransform.position.x;
			break;
		case RotateAxis.Y:
			_axis.y = _cameraTransform.position.y;
			break;
		case RotateAxis.Z:
			_axis.z = _cameraTransform.position.z;
			break;
		}

		_transform.forward = _axis;
		m_calcFlag = true;
	}

	void LateUpdate()
	{
		m_calcFlag = false;
	}
}
