/*
 * Pins a UI button with a label, a resizable frame and a badge over a 3D object by projecting that
 * object's position from a 3D camera into the UI camera's space. SetText stores the target, the
 * offset and the cameras, sizes the frame around the text, places the button and badge once and
 * sets the badge. After that, Update repeats the same placement and sizing every frame, so the
 * button keeps following the object. SetBadge chooses between a number, a "new" mark and an
 * "update" mark.
 */
using UnityEngine;

public class Button3DIcon : MonoBehaviour {
	public UILabel m_text;
	public UISprite m_textFrame;
	public UIPanel m_panel;	
	public int m_defaultSizeY = 10;
	public int m_defaultSizeX = 30;
	
	public GameObject m_badgeRoot;
	public GameObject m_badgeNumRoot;
	public UILabel m_badgeNumText;
	public UISprite m_badgeSprite;
	public GameObject m_badgeNew;
	public GameObject m_badgeUpdate;
	public UILabel m_badgeText;
	private Camera m_camera;
	private Camera m_3dCamera;
	private GameObject m_targetIconObj;
	private Vector3 m_offsetPos;
	public float m_badgeOffSetX;
	public float m_badgeOffSetY = 10f;
	
    // Use this for initialization
    void Start (){
    }
	
	
    // Update is called once per frame
    void Update (){
		// Both cameras are only known after SetText has run, so until then the button stays where
		// it is.
		if (m_camera != null && m_3dCamera != null) {
			Vector3 iconPointPos; 
			// The world point becomes screen pixels through the 3D camera, then a world point
			// again through the UI camera; z is set to 0 so it lies in the UI plane, and the
			// offset is added in local space afterwards.
			iconPointPos = m_3dCamera.WorldToScreenPoint(m_targetIconObj.transform.position);
			iconPointPos = m_camera.ScreenToWorldPoint (iconPointPos);
			iconPointPos.z = 0f;
			transform.position = iconPointPos;
			transform.localPosition += m_offsetPos;
			
			// The frame grows with the text: with m_defaultSizeX 30 and a text 100 wide, the frame
			// is 130 wide.
			m_textFrame.width = m_defaultSizeX + m_text.width;
			m_textFrame.height = m_defaultSizeY + m_text.lineHeight;
			
			Vector3 badgeRootPos = m_badgeRoot.transform.localPosition;
			// The badge sits at the frame's top-right corner plus the offsets, e.g. a 130x40 frame
			// with offsets 0 and 10 puts it at (65, 30).
			badgeRootPos.x = m_textFrame.width * 0.5f + m_badgeOffSetX;
			badgeRootPos.y = m_textFrame.height * 0.5f + m_badgeOffSetY;
			m_badgeRoot.transform.localPosition = badgeRootPos;
		}
    }
	
	/// <summary>
	/// ボタンのテキスト、およびバッジを設定する
	/// </summary>
	/// <param name='setText'>Set text.</param>
	/// <param name='targetIconObj'>目印となる3Dオブジェクト</param>
	/// <param name='camera3d'>このボタンを追従させる3Dのカメラ</param>
	/// <param name='badgeFlag'>バッジを表示するかどうか</param>
	/// <param name='badgeNum'>バッジに表示する数値：MYmsと支援枠を使い分ける</param>
	public void SetText(string setText,GameObject targetIconObj, Camera camera3d,bool badgeFlag,int badgeNum,Vector3 offSet,bool isNormal = true){
		m_offsetPos = offSet;
		m_targetIconObj = targetIconObj;
		// The UI camera is looked up once by this object's layer, and only the first 3D camera
		// passed in is kept; later calls reuse it.
		if(m_camera == null){
			m_camera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
		if(m_3dCamera == null){
			m_3dCamera = camera3d;
		}
		m_text.text = setText;
		
		m_textFrame.width = m_defaultSizeX + m_text.width;
		m_textFrame.height = m_defaultSizeY + m_text.lineHeight;
		
		Vector3 iconPointPos; 
		iconPointPos = m_3dCamera.WorldToScreenPoint(m_targetIconObj.transform.position);
        if(m_camera != null ){
			iconPointPos = m_camera.ScreenToWorldPoint (iconPointPos);
			iconPointPos.z = 0f;
			transform.position = iconPointPos;
		}
		// The offset is added even when no UI camera was found, and in that case it adds onto the
		// current position.
		transform.localPosition += m_offsetPos;

		
		Vector3 badgeRootPos = m_badgeRoot.transform.localPosition;
		badgeRootPos.x = m_textFrame.width * 0.5f + m_badgeOffSetX;
		badgeRootPos.y = m_textFrame.height * 0.5f + m_badgeOffSetY;
		m_badgeRoot.transform.localPosition = badgeRootPos;
		// isNewMark is passed as false here, so a negative badgeNum shows the update mark.
		SetBadge(badgeFlag,badgeNum,false);
		// A non-normal button hides the child "Normal" and shows the child "Quest"; a true
		// isNormal leaves both as they are.
		if (!isNormal) {
			Transform normal = this.transform.FindChild("Normal");
			if(normal != null)
			{
				normal.gameObject.SetActive(false);
			}
			Transform quest = this.gameObject.transform.FindChild("Quest");
			if(quest != null)
			{
				quest.gameObject.SetActive(true);
			}
		}
	}
	
	
	public void SetBadge(bool badgeFlag,int badgeNum,bool isNewMark)
	{
		// The number is hidden first in every case. A number of 0 or more then shows the count and
		// hides both marks, a negative number shows the new or update mark according to isNewMark,
		// and a false badgeFlag hides both marks.
		m_badgeNumRoot.SetActive(false);
		if(badgeFlag){
			if(badgeNum >= 0){
				m_badgeNew.SetActive(false);
				m_badgeUpdate.SetActive(false);
				m_badgeNumRoot.SetActive(true);
				m_badgeNumText.text = badgeNum.ToString();
			}else{
				if(isNewMark){
					m_badgeNew.SetActive(true);
				}else{
					m_badgeUpdate.SetActive(true);
				}
			}
		}else{
			m_badgeNew.SetActive(false);
			m_badgeUpdate.SetActive(false);
		}
	}
	
}
