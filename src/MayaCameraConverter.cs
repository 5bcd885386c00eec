/*
 * Copies this object's local scale onto a child camera every LateUpdate: x*0.1 becomes the near
 * plane, y*0.1 the far plane, and z the field of view in degrees. For example, a scale of (1,
 * 10000, 60) gives near 0.1, far 1000 and FOV 60.
 */
using UnityEngine;

public class MayaCameraConverter : MonoBehaviour {
    private Camera m_camera;

	// Use this for initialization
	void Start () {
    }

    void Awake() {
        m_camera = GetComponentInChildren<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        if(m_camera == null) {
            // The camera lookup is retried every frame until a child camera exists.
            m_camera = GetComponentInChildren<Camera>();
        }
    }

    void LateUpdate()
    {
        if (m_camera) {
            m_camera.nearClipPlane = transform.localScale.x * 0.1f;
            m_camera.farClipPlane = transform.localScale.y * 0.1f;
            m_camera.fieldOfView = transform.localScale.z; 
        }
    }
}
