/*
 * Detects a long press on an NGUI widget. OnPress starts timing from the press point, and Update
 * fires the onPress delegates once the hold exceeds 0.5 seconds, or cancels when the pointer moves
 * more than 20 pixels. An optional gauge prefab is spawned at the touch point and fed the hold
 * progress. onRelease fires on every release, whether or not the long press fired, and with a
 * UIButtonScale present the child widgets are raised 10 in depth while pressed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 長押し判定を付与する
/// </summary>
public class OnPressEvent : MonoBehaviour {

	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public GameObject m_gaugePrefab;
	public bool m_gaugeCreate;
	
	float m_pressTime = 0.5f;
	float m_currentPressTime;
	float m_limitDistance = 20.0f;
	bool m_isEnable;
	
	Vector3 m_startMousePos;
	
	GameObject m_gaugeObject;
	PressGauge m_pressGauge;
	
	Camera m_nguiCamera;
	private bool m_isDepth;
	private UIButtonScale m_buttonScale;
	UIWidget[] m_widList;
	private int m_depthValue = 10;
	private Vector3 m_defaultScale;
	
	//--------------------------------------------------------------------------------
	//	プロパティ
	//--------------------------------------------------------------------------------
	public bool isPressEnable {
		set {
			m_isEnable = value;
		}
		get {
			return m_isEnable;
		}
	}

	// Use this for initialization
	void Start () {
		if(m_nguiCamera == null){
			m_nguiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
		}
		m_isEnable = false;
		m_isDepth = false;
		m_buttonScale = GetComponent<UIButtonScale>();
		m_defaultScale = this.transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		if( m_isEnable ) {
			// Drifting more than 20 screen pixels from the press point ends the press without
			// firing onPress.
			if( m_limitDistance < Vector3.Distance( m_startMousePos, Input.mousePosition ) ) {
				if( m_gaugeObject != null ) {
					Destroy(m_gaugeObject);
				}
				m_isEnable = false;
			}
		
			// Time is added from the frame after the press onward, so the delegates fire on the
			// first frame past 0.5 seconds, and only once per press because m_isEnable is cleared.
			if( m_currentPressTime > m_pressTime ) {
				if( m_gaugeObject != null ) {
					Destroy(m_gaugeObject);
				}
				m_isEnable = false;
				m_currentPressTime = 0.0f;
				//押した時に終了時の処理
				EventDelegate.Execute(onPress);
			}else{
				m_currentPressTime += Time.deltaTime;
			}
			
			if( m_pressGauge != null ) {
				// This is the progress ratio: holding for 0.25 seconds gives 0.5.
				m_pressGauge.SetGauge( m_currentPressTime / m_pressTime );
			}
		}else {
			if(m_widList != null){
				if(m_isEnable != m_isDepth){
					// Depth is lowered only after the button's scale has returned to its starting
					// value, so the widgets stay on top while it shrinks back; the list stored at
					// the press is reused, which keeps the +10 and the -10 balanced.
					if(m_defaultScale == this.transform.localScale){
						for(int i = 0; i < m_widList.Length; i++){
							m_widList[i].depth -= m_depthValue;
						}
						m_isDepth = m_isEnable;
					}
				}
			}
		}
	}
	/// <summary>
	/// 指を押した時・離した時
	/// </summary>
	/// <param name='pressed'>「trueだとDOWN」「falseだとUP」</param>
	void OnPress(bool pressed) {
		m_isEnable = pressed;
		m_startMousePos = Input.mousePosition;
		
		//指を離したらゲージを消す
		if(!m_isEnable ){
			if( m_gaugeObject != null ) {
				Destroy(m_gaugeObject);
			}
			m_currentPressTime = 0.0f;
			//離した時に終了時の処理
			EventDelegate.Execute(onRelease);
		}
		else { 
			if( m_gaugeObject != null ) {
				Destroy(m_gaugeObject);
			}
			
			if(m_gaugeCreate){
				Vector3 mouseWorldPos = m_nguiCamera.ScreenToWorldPoint(Input.mousePosition);
				// The gauge is parented next to this button, so the touch point is converted into
				// the parent's local space.
				Vector3 mouseLocalPos = this.transform.parent.InverseTransformPoint(mouseWorldPos);
       			m_gaugeObject = Instantiate(m_gaugePrefab) as GameObject;
				m_gaugeObject.transform.parent = this.transform.parent;
				m_gaugeObject.transform.localPosition = mouseLocalPos;
				m_gaugeObject.transform.localScale = Vector3.one;
				m_pressGauge = m_gaugeObject.GetComponent<PressGauge>();
			}
		}
		
		//深度を変化させる
		if(m_isEnable != m_isDepth){
			if(m_buttonScale != null){
				if(m_isEnable){
					// The raise happens only on press and only with UIButtonScale, and m_isDepth
					// records it so that a repeated press does not add 10 twice.
					m_widList = this.gameObject.GetComponentsInChildren<UIWidget>();
					for(int i = 0; i < m_widList.Length; i++){
						m_widList[i].depth += m_depthValue;
					}
					m_isDepth = m_isEnable;
				}
			}
		}
	}
	
}
