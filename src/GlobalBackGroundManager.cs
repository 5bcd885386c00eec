/*
 * Holds one scene-wide background whose overlay widget a tween fades in or out, reached through
 * the static Ref that Awake sets and OnDestroy clears. The static wrappers do nothing while Ref is
 * null. setColorType starts a fade, and immediatelyColorSetup snaps the overlay to the end state
 * of the current type. setTexture and resetTexture swap the shown texture and toggle the effect
 * root.
 */
using UnityEngine;

/// <summary>
/// 多用途に使用できるグローバルな背景管理
/// </summary>
public class GlobalBackGroundManager : MonoBehaviour 
{
	public static GlobalBackGroundManager Ref;

	public enum ColorType
	{
		Blue,
		Rad,
	}
	public enum FadeType
	{
		Normal,
		Close,
	}

	public TweenAlpha
		m_tweenAlpha;
	public ColorType
		m_currentType;
	public UIWidget
		m_uiTexture;

	/// <summary>
	/// バックアップ用テクスチャ
	/// </summary>
	public Texture2D  
		m_backupTexture;
	/// <summary>
	/// 表示テクスチャ
	/// </summary>
	public UITexture m_texture;

	void Awake(){
		Ref = this;
		if(m_uiTexture!=null){
			// Alpha starts at 0, which is the state _immediatelyColorSetup gives Blue.
			m_uiTexture.color = new Color (m_uiTexture.color.r, m_uiTexture.color.g,m_uiTexture.color.b, 0f);
		}
	}
	void OnDestroy ()
	{
		Ref = null;
	}

	void _setColorType(ColorType t){
		if (m_currentType == t)
			return;
		if (m_tweenAlpha != null) {
			if(t == ColorType.Blue){
				m_tweenAlpha.from = 1f;
				m_tweenAlpha.to = 0f;
				// Set replaces any earlier finish handler, so switching to Rad mid-fade drops the
				// handler that would disable the texture.
				EventDelegate.Set (m_tweenAlpha.onFinished, delegate() {
					m_tweenAlpha.enabled = false;
					m_uiTexture.enabled = false;
				});
				m_tweenAlpha.enabled=true;
			}else{
				m_tweenAlpha.from = 0f;
				m_tweenAlpha.to = 1f;
				EventDelegate.Set (m_tweenAlpha.onFinished, delegate() {
				});
				m_uiTexture.enabled = true;
				m_tweenAlpha.enabled=true;
			}
			m_tweenAlpha.ResetToBeginning();
		}
		
		m_currentType = t;
		// An inactive object does not run the tween, so the end alpha is applied at once.
		if (!this.gameObject.GetActive ()) {
			immediatelyColorSetup();
		}
	}
	void _immediatelyColorSetup(){
		m_tweenAlpha.enabled = false;
		if (m_currentType==ColorType.Blue) {
			m_uiTexture.enabled = false;
			m_uiTexture.color = new Color (m_uiTexture.color.r, m_uiTexture.color.g, m_uiTexture.color.b, 0f);
		}else{
			m_uiTexture.enabled = true;
			m_uiTexture.color = new Color (m_uiTexture.color.r, m_uiTexture.color.g, m_uiTexture.color.b, 1f);
		}
	}

	public void setTexture(Texture2D texture){
		m_texture.mainTexture=texture;
		m_effectRoot.SetActive(false);
	}

	public void resetTexture(){
		m_texture.mainTexture=m_backupTexture;
		m_effectRoot.SetActive(true);
	}

	static public void setColorType(ColorType t){
		if (Ref == null)
			return;
		Ref._setColorType (t);
	}
	static public void immediatelyColorSetup(){
		if (Ref == null)
			return;
		Ref._immediatelyColorSetup ();
	}
	public GameObject m_effectRoot;

}
