// Stand-in for the Moba_Camera asset-store camera rig: keeps its settings and places its transform around the pivot from the lock target, rotation and zoom.
using System;
using UnityEngine;

[Serializable]
public class Moba_Camera_Requirements
{
	public Transform pivot;
}

[Serializable]
public class Moba_Camera_Settings
{
	[Serializable] public class Movement { public float lockTransitionRate = 0.1f; }
	[Serializable] public class Rotation { public Vector2 defualtRotation = new Vector2(-45f, 0f); }
	[Serializable] public class Zoom { public float minZoom = 5f, maxZoom = 30f, zoomRate = 1f; }

	public Movement movement = new Movement();
	public Rotation rotation = new Rotation();
	public Zoom zoom = new Zoom();
	public Transform lockTargetTransform;
	public bool cameraLocked;
}

public class Moba_Camera : MonoBehaviour
{
	public Moba_Camera_Requirements requirements = new Moba_Camera_Requirements();
	public Moba_Camera_Settings settings = new Moba_Camera_Settings();
	float m_zoom = -1f;
	Vector2 m_rotation;
	bool m_rotationSet;

	public float currentZoomAmount { get { return m_zoom < 0f ? settings.zoom.minZoom : m_zoom; } }

	public void SetCameraZoom(float amount) { m_zoom = Mathf.Clamp(amount, settings.zoom.minZoom, settings.zoom.maxZoom); }

	// x: pitch (negative looks down on the pivot), y: yaw, in degrees.
	public void SetCameraRotation(float x, float y) { m_rotation = new Vector2(x, y); m_rotationSet = true; }

	// Without a pivot set, the rig makes one beside the camera.
	void Awake()
	{
		if (requirements.pivot != null) return;
		requirements.pivot = new GameObject(name + " Pivot").transform;
		requirements.pivot.SetParent(transform.parent, false);
		requirements.pivot.position = transform.position;
	}

	// The pivot moves toward the lock target by lockTransitionRate each frame; the camera sits zoom units back from it, looking at it.
	void LateUpdate()
	{
		if (requirements.pivot == null) Awake();
		Transform pivot = requirements.pivot;
		if (settings.cameraLocked && settings.lockTargetTransform != null)
			pivot.position = Vector3.Lerp(pivot.position, settings.lockTargetTransform.position, settings.movement.lockTransitionRate);
		Vector2 r = m_rotationSet ? m_rotation : settings.rotation.defualtRotation;
		Quaternion look = Quaternion.Euler(-r.x, r.y, 0f);
		transform.rotation = look;
		transform.position = pivot.position - look * Vector3.forward * currentZoomAmount;
	}
}
