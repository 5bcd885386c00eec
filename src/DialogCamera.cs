/*
 * Keeps one static instance and its child "Camera" so that other code can set that camera's depth
 * through the static CameraDepth method.
 */
using UnityEngine;

public class DialogCamera : MonoBehaviour
{
    public UIPanel m_panel;			//パネルの位置


    //クラス変数
    private static DialogCamera m_instance;
    private static Camera		m_camera;


	//depth
	public static void CameraDepth( float val )
	{
		m_camera.depth = val;
	}
	


	public static DialogCamera Ref
	{
		get
		{
			return m_instance;
		}
	}
	private void Awake()
	{
		// Any later copy destroys its own GameObject, so the first instance and its camera stay
		// registered.
		if (m_instance != null) {
			Destroy (gameObject);
			return;
		}
		
		m_instance = this;

		m_camera = transform.FindChild ("Camera").gameObject.GetComponent<Camera> ();
	}

	
	private void Start ()
	{
	}
	
	private void Update ()
	{
	}
}
