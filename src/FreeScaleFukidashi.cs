/*
 * Sizes a speech-bubble sprite around its label text and keeps the bubble inside the panel's
 * width. When the bubble would cross an edge, it shifts sideways and its tail moves the opposite
 * way by the same amount.
 */
using UnityEngine;

public class FreeScaleFukidashi : MonoBehaviour {

	public int m_defaultSizeY = 10;	// 元となる縦幅
	public int m_defaultSizeX = 30;	// 元となる横幅

	public UILabel m_text;
	public UISprite m_fukidashi_toge;
	public UISprite m_fukidashi;
	public UIPanel m_panel;

	private Camera m_camera;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetText(string setText) {
		if(m_camera == null) {
			// The camera that draws this object's layer is looked up on the first call only.
			m_camera = NGUITools.FindCameraForLayer(this.gameObject.layer);
		}

		m_text.text = setText;

		Vector3 pos = m_fukidashi.transform.localPosition;
		// The x offsets are reset first so shifts from earlier calls don't add up.
		pos.x = 0;
		m_fukidashi.transform.localPosition = pos;
		
		pos = m_fukidashi_toge.transform.localPosition;
		pos.x = 0;
		m_fukidashi_toge.transform.localPosition = pos;

		// Padding is added to the text size; the height uses one line height.
		m_fukidashi.width = m_defaultSizeX + m_text.width;
		m_fukidashi.height = m_defaultSizeY + m_text.lineHeight;

		// キャラクターの世界座標を、カメラから見た場合の座標に変換
		Vector3 cameraPos = m_camera.transform.InverseTransformPoint(this.transform.position);

		// 画面横幅の半分
		float screenWidthHalf = m_panel.width * 0.5f;
		float fukidashiLeftPos = m_fukidashi.width * 0.5f;

		// Left edge: with a panel 800 wide (half 400), a bubble 200 wide (half 100) and x = -350,
		// -450 is past -400, so the bubble moves to x = 450 - 400 = 50 and the tail to -50.
		if(-screenWidthHalf >= cameraPos.x + -fukidashiLeftPos) {
			pos =  m_fukidashi.transform.localPosition;
			pos.x = (-cameraPos.x + fukidashiLeftPos) - screenWidthHalf;
			m_fukidashi.transform.localPosition=pos;

			pos = m_fukidashi_toge.transform.localPosition;
			pos.x = -m_fukidashi.transform.localPosition.x;
			m_fukidashi_toge.transform.localPosition=pos;
		} else if(screenWidthHalf <= cameraPos.x + fukidashiLeftPos) {
			pos = m_fukidashi.transform.localPosition;
			pos.x = screenWidthHalf - (cameraPos.x + fukidashiLeftPos);
			m_fukidashi.transform.localPosition = pos;

			pos = m_fukidashi_toge.transform.localPosition;
			pos.x = -m_fukidashi.transform.localPosition.x;
			m_fukidashi_toge.transform.localPosition = pos;
		}
	}
}
