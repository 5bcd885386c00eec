/*
 * Sizes an orthographic camera to a virtual device each frame: in portrait it shows the virtual
 * height, and in landscape the virtual width, with ScreenInformation.orientation choosing between
 * the two.
 */
using UnityEngine;

public class BgCameraView : MonoBehaviour
{
	private Camera m_camera;
	public float m_virtualDeviceWidth = 640;
	public float m_virtualDeviceHeight = 960;
	
	void Awake()
	{
		m_camera=GetComponent<Camera>();
		if(m_camera==null){
			//エラー.
			Debug.LogError(gameObject.name+": Cameraコンポーネントが見つかりませんでした.");
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		Update();
	}

	// Update is called once per frame
	void Update ()
	{
		Camera camera = gameObject.GetComponent<Camera>();
		if(camera==null){
			return;//カメラのコンポーネントがアタッチされてない.
		}
		
		//インスペクタ側で確認できるようにする.
		InitInspector();
	}
	
	private void InitInspector()
	{
		switch(ScreenInformation.orientation)
		{
		case ScreenInformation.Orientation.Portrait:
			m_camera.orthographicSize = m_virtualDeviceHeight / 2;
			break;
			
		case ScreenInformation.Orientation.Landscape:
			// Half the height that keeps the virtual width on screen: a width of 640 on 1920x1080
			// gives 640*1080/1920/2 = 180.
			m_camera.orthographicSize = m_virtualDeviceWidth * Screen.height / Screen.width / 2;
			break;
		}
	}
}
