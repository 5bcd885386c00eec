/*
 * One entry in a home background list, with a title label and a decide button whose click passes
 * this item to the callback set through DecideCB, and does nothing when no callback is set.
 */
using UnityEngine;

public class HomeBgListItem : MonoBehaviour {

	public UITexture m_homeBgTexture;
	public UIButton  m_decideButton;
	public UILabel   m_titleLabel;

	public delegate void CallBack( HomeBgListItem item );
	private CallBack m_cb = null;
	public  CallBack DecideCB{
		set{ m_cb = value; }
	}

	public string Title {
		get { return m_titleLabel.text; }
		set { m_titleLabel.text = value; }
	}

	private void Start() {

		EventDelegate.Set(m_decideButton.onClick, delegate(){ DecideButtonCB(); });
	}
	
	public void DecideButtonCB() {
		
		if( m_cb != null ){
			m_cb( this );
		}
	}
}
