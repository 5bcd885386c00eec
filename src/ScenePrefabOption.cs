/*
 * Applies per-scene settings on Start and again every frame. It sets multi-touch, whether the
 * UIRootMenu under SceneManager is shown, which loading panel LoadingManager uses, the camera for
 * UI anchors, and screen rotation. The first instance is kept as a static reference. Because
 * CalcOption runs every frame, changes made elsewhere to these settings are overwritten on the
 * next frame, except while m_isFixDisp is set.
 */
using UnityEngine;

public class ScenePrefabOption : UnityEngine.MonoBehaviour
{
	public bool m_multiTouch;
	public bool m_screenRotation;
	public bool m_enableUIRootMenu = true;
	
	private UnityEngine.Transform m_UIRootMenu;
	private UnityEngine.Camera m_uiCamera;
	private bool m_anchorSetTry;
	private UnityEngine.Transform m_loadingRoot = null;
	
	/// <summary>
	/// Start resets it to false. While it is true, CalcOption turns off all auto-rotation and skips
	/// the orientation setup below.
	/// </summary>
	public static bool m_isFixDisp = false;

	public static ScenePrefabOption m_instance = null;

	public Transform UIRootMenu { get { return m_UIRootMenu; } }
	public static ScenePrefabOption Ref {
		get {
			return m_instance;
		}
	}
	
	void CalcOption()
	{
		// Nothing is applied until SceneManager exists, and then not even multi-touch.
		if (SceneManager.Ref == null) return;
		
		UnityEngine.Input.multiTouchEnabled = m_multiTouch;
		
		m_UIRootMenu = SceneManager.Ref.transform.FindChild("UIRootMenu");
		if (m_UIRootMenu == null) {
			return;
		}

		// After the menu is re-enabled, this retries each frame until a camera for this object's
		// layer is found, and then fills only anchors that have no camera.
		if (m_anchorSetTry && m_uiCamera == null) {
			m_uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
			if (m_uiCamera != null) {
				UIAnchor[] uiAnchor = m_UIRootMenu.GetComponentsInChildren<UIAnchor>();
				foreach (UIAnchor anchor in uiAnchor) {
					if (anchor.uiCamera == null) {anchor.uiCamera = m_uiCamera;}
				}
				m_anchorSetTry = false;
			}
		}

		// The loading panel is searched for by path until found and then cached. The path depends
		// on which UI root is in use.
		if (m_loadingRoot == null) {
			UnityEngine.GameObject loadingRootObj;
			if (m_enableUIRootMenu) {
				loadingRootObj = UnityEngine.GameObject.Find("UIRootMenu/Camera/Anchor/Panel(Loading)");
			} else {
				loadingRootObj = UnityEngine.GameObject.Find("UIRoot/Camera/Anchor/Panel(Loading)");
			}
			
			if (loadingRootObj != null) {
				m_loadingRoot = loadingRootObj.transform;
			}
		}

		if (m_UIRootMenu.gameObject.activeSelf) {
			// When the menu is hidden, LoadingManager gets the other root's loading panel, even if
			// that panel is null.
			if (m_enableUIRootMenu == false) {
				m_UIRootMenu.gameObject.SetActive(false);
				
				if (LoadingManager.Ref != null) {
					LoadingManager.Ref.LoadingRootObj = m_loadingRoot;
				}
			}
		} else {
			if (m_enableUIRootMenu) {
				m_UIRootMenu.gameObject.SetActive(true);
				
				if (m_loadingRoot != null && LoadingManager.Ref != null) {
					// LoadingManager.Ref is null-checked on this branch, like the others.
					LoadingManager.Ref.LoadingRootObj = m_loadingRoot;
				}
				m_anchorSetTry = true;
			}
		}
		
		// A fallback in case LoadingManager came up after the branches above. When the menu is
		// disabled the panel is assigned even if null; when enabled, only once it is found.
		if (LoadingManager.Ref != null && LoadingManager.Ref.LoadingRootObj == null) {
			if (m_enableUIRootMenu == false) {
				LoadingManager.Ref.LoadingRootObj = m_loadingRoot;
			} else if (m_loadingRoot != null) {
				LoadingManager.Ref.LoadingRootObj = m_loadingRoot;
			}
		}

		if( m_isFixDisp == true ) {
			setCurDisplayFixRotate();
			return;
		}
		// With rotation allowed, all four orientations are enabled; otherwise the screen is locked
		// to portrait.
		if(m_screenRotation){
			UnityEngine.Screen.autorotateToPortrait = true;
			UnityEngine.Screen.autorotateToPortraitUpsideDown = true;
			UnityEngine.Screen.autorotateToLandscapeRight = true;
			UnityEngine.Screen.autorotateToLandscapeLeft = true;
			UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.AutoRotation;
		} else {
			UnityEngine.Screen.autorotateToPortrait = true;
			UnityEngine.Screen.autorotateToPortraitUpsideDown = false;
			UnityEngine.Screen.autorotateToLandscapeRight = false;
			UnityEngine.Screen.autorotateToLandscapeLeft = false;
			UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.Portrait;
		}
	}

	// 画面の自動回転をすべて無効にする
	void setCurDisplayFixRotate()
	{
		UnityEngine.Screen.autorotateToPortrait = false;
		UnityEngine.Screen.autorotateToPortraitUpsideDown = false;
		UnityEngine.Screen.autorotateToLandscapeRight = false;
		UnityEngine.Screen.autorotateToLandscapeLeft = false;
	}

	void Awake() 
	{
		// The first instance wins; later ones don't replace it.
		if (m_instance == null) {m_instance = this;}
		
		//CriSE コンポーネント自動アタッチ
		CriSeAutoSetting.Setup( this.gameObject );
	}

	void Start()
	{
		m_isFixDisp = false;
		CalcOption();

		//CriSE コンポーネント自動アタッチ
		CriSeAutoSetting.Setup( this.gameObject );
	}

	void Update()
	{
		CalcOption();
	}
}
