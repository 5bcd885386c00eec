/*
 * Letterboxes a camera to a virtual device size. Each Update shrinks the camera viewport along the
 * screen side that exceeds the virtual aspect and places it by m_anchor. It then publishes the
 * matching UI area in static fields, so the last instance to update wins. InitInspector, also run
 * from OnDrawGizmos, sets either the orthographic size or an NGUI UIRoot's fixed height from the
 * virtual height.
 */
using UnityEngine;

public class CameraViewScript : MonoBehaviour
{
	//アスペクト比で調整.
	public enum LetterBoxAnchor
	{
		CENTER_CENTER,
		CENTER_BOTTOM,
		CENTER_TOP,
		RIGHT_CENTER,
		RIGHT_BOTTOM,
		RIGHT_TOP,
		LEFT_CENTER,
		LEFT_BOTTOM,
		LEFT_TOP
	}
	
	public LetterBoxAnchor m_anchor;
	public bool m_isAdjustOrthographicSize = false;
	
	//カメラのコンポーネント.
	private Camera m_camera;
	
	//インスペクタに設定してもらう.
	public float m_virtualDeviceWidth = 640;
	public float m_virtualDeviceHeight = 960;
	//--外部参照パラメータ.
	public static Rect m_dispRectRate = new Rect();
	public static Vector2 m_leftTop = new Vector2();
	public static Vector2 m_centorOffset = new Vector2();
	public static Vector2 m_size = new Vector2();
	public static Vector2 m_sizeRateFromBase = new Vector2();
	
	//カメラが表示している座標のワールド位置を返す.
	public Vector3 GetWorldTouchPosition()
	{
		// Uses NGUI's current touch; a z of 0 is the distance from the camera, so the point lies
		// in the camera's own plane.
		Vector2 touchPos = new Vector2(UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y);
		Vector3 worldPos = m_camera.ScreenToWorldPoint(new Vector3(touchPos.x,touchPos.y,0));

		return worldPos;
	}
	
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
		
		//表示領域柄、上下だけど幅はデバイスにそえるようにする.
		float targetAspect = m_virtualDeviceWidth / m_virtualDeviceHeight;//"2/3 = 0.666667" "3/2 = 1.5" "1/1 = 1"
		
		// 結果を入れる変数.
		Rect rect = new Rect(0f, 0f, 1f, 1f);
		
		float orsThAspect = m_virtualDeviceHeight / m_virtualDeviceWidth;
		
		//スクリーンの縦横比.
		float screnAspect = (float)Screen.height / (float)Screen.width;
		
		float resultHeight;
		Vector2 uiLeftTop = new Vector2();
		Vector2 uiSize = new Vector2(1f,1f);
		
		// Screen taller than the virtual aspect: 640x960 on 1080x1920 gives 1920*0.667 = 1280 >
		// 1080, so the height is 1080/1280 = 0.84375.
		if (Screen.height * targetAspect > Screen.width) {
			// デバイスがタテ長→最大横幅にあわせ、余裕のあるオーバーレイのエリアは縦を小さく.
			// デバイスのアスペクト比 / 目標のアスペクト比　で現在のRectサイズを出す.
			float resultVelue = (Screen.width) / (targetAspect * Screen.height);
			rect.height = resultVelue;
			
			//"1"なら上下はピッタリで、"0.5"なら真ん中余り、"0"なら下。
			switch(m_anchor)
			{
			//中央.
			case LetterBoxAnchor.CENTER_CENTER:
			case LetterBoxAnchor.RIGHT_CENTER:
			case LetterBoxAnchor.LEFT_CENTER:
				rect.y = (1 - resultVelue) / 2;
				break;
			//下側から余り.
			case LetterBoxAnchor.CENTER_TOP:
			case LetterBoxAnchor.RIGHT_TOP:
			case LetterBoxAnchor.LEFT_TOP:
				// Top anchors push the band to the top edge, while bottom anchors match no case
				// and keep y at 0.
				rect.y = 1-resultVelue;
				break;
			}
			//デバイスのRect基準の画面領域に対して、UIがあたってほしいピクセル比を計算.
			resultHeight = orsThAspect/screnAspect;
			// The UI area is centred whatever the anchor: 1.5/1.778 = 0.84375 high, starting at
			// 0.078.
			uiLeftTop.Set(0f,(1-resultHeight)*0.5f);
			uiSize.Set(1f,resultHeight);
		}
		else if (Screen.height * targetAspect < Screen.width) {
			// デバイスがヨコ長→上下が削れるから、左右の余白を小さく調整.
			float resultVelue = (Screen.height * targetAspect) / (Screen.width);
			
			// 横幅は目的の値にして、座標は中央に.
			rect.width = resultVelue;
			
			//横幅を狭くした時に左右どちらを基準に表示をあわせるか.
			switch(m_anchor)
			{
			//中央.
			case LetterBoxAnchor.CENTER_CENTER:
			case LetterBoxAnchor.CENTER_BOTTOM:
			case LetterBoxAnchor.CENTER_TOP:
				rect.x = (1 - resultVelue) / 2;
				break;
			//右側.
			case LetterBoxAnchor.RIGHT_CENTER:
			case LetterBoxAnchor.RIGHT_BOTTOM:
			case LetterBoxAnchor.RIGHT_TOP:
				// Left anchors match no case and keep x at 0. For example, 640x960 on 1920x1080
				// gives a width of 1080*0.667/1920 = 0.375, which is centred at x 0.3125.
				rect.x = 1-resultVelue;
				break;
			}
			//デバイスのRect基準の画面領域に対して、UIがあたってほしいピクセル比を計算
			resultHeight = screnAspect/orsThAspect;
			uiLeftTop.Set((1-resultHeight)*0.5f,0f);
			uiSize.Set(resultHeight,1f);
		}
		// When the aspect matches exactly, neither branch runs, so the rect covers the full screen
		// and the UI area covers it as well.
		camera.rect = rect;
		
		InitInspector();
		
		//外部参照用に値を保持.
		m_dispRectRate.Set(uiLeftTop.x,uiLeftTop.y,uiSize.x,uiSize.y);
		m_size.Set(Screen.width * uiSize.x,Screen.height * uiSize.y);
		m_leftTop.Set(Screen.width * uiLeftTop.x,Screen.height * uiLeftTop.y);
		m_centorOffset.Set( (Screen.width * 0.5f-m_leftTop.x) , (Screen.height * 0.5f-m_leftTop.y) );
		// A 0.375 width on 1920x1080 gives a UI area of 720x1080 pixels, so both rates are 1.125
		// against 640x960.
		m_sizeRateFromBase.Set(m_size.x/m_virtualDeviceWidth, m_size.y/m_virtualDeviceHeight);

	}

	//インスペクターの値を更新した時に呼ばれる.
	void OnDrawGizmos()
	{
		InitInspector();
	}

	private void InitInspector()
	{
		//このスクリプタから見たカメラオブジェクトを取得.
		if(m_isAdjustOrthographicSize)
		{
			camera.orthographicSize = m_virtualDeviceHeight / 2;
		}else{
			//こちらはNGUIの場合のみ.
			//NGUIのUIRootを見つける.
			UIRoot uiRoot = gameObject.transform.GetComponentInParent<UIRoot>();
			if( (bool)uiRoot )
			{
				uiRoot.scalingStyle = UIRoot.Scaling.FixedSize;
				//デバイスの解像度の影響を受けないゲーム内設定の固定解像度.
				uiRoot.manualHeight = (int)m_virtualDeviceHeight;
				
				//guiRootの値がデフォだと致命的な値なので、プロジェクトのサイズでいいように更新しとく.
				uiRoot.minimumHeight = Mathf.Min(uiRoot.manualHeight,uiRoot.minimumHeight);
				uiRoot.maximumHeight = Mathf.Max(uiRoot.manualHeight,uiRoot.maximumHeight);
			}

		}
	}
}
