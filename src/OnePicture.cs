/*
 * Shows one photo that fades in or out through a single alpha tween covering the whole picture;
 * fading out destroys the object at the end, and fading in calls a caller-supplied callback at the
 * end.
 */
using UnityEngine;

/// <summary>
/// 写真1枚分を表現するクラス
/// </summary>
public class OnePicture : FilmPicture {
	public GameObject m_loadIcon;
	public TweenAlpha m_allTwAlpha;
	
	public delegate void CallBack();
	private CallBack m_fadeInEndCB; 
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake(){
		// Both textures start hidden so that nothing shows before FadeIn.
		m_mainTexture.enabled		= false;
		m_sepiaTexture.enabled		= false;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// フェードアウトによる消滅
	/// </summary>
	/// <param name='duration'>演出にかかる時間</param>
	public void FadeOut( float duration ) {
		m_allTwAlpha.from = 1.0f;
		m_allTwAlpha.to = 0.0f;
		m_allTwAlpha.duration = duration;
		m_allTwAlpha.enabled = true;
		m_allTwAlpha.ResetToBeginning();
		
		m_loadIcon.SetActive( false );
		
		// EventDelegate.Set replaces the tween's earlier finish handler, so only the most recent
		// fade decides what happens on completion.
		EventDelegate.Set(m_allTwAlpha.onFinished, new EventDelegate.Callback(this.FadeOutFinish));
	}
	
	private void FadeOutFinish() {
		Destroy(gameObject);
	}
	
	/// <summary>
	/// フェードインによる出現
	/// </summary>
	/// <param name='duration'>演出にかかる時間</param>
	public void FadeIn( float duration, CallBack callback ) {
		m_mainTexture.enabled = true;		
		
		m_allTwAlpha.from = 0.0f;
		m_allTwAlpha.to = 1.0f;
		m_allTwAlpha.duration = duration;
		m_allTwAlpha.enabled = true;
		m_allTwAlpha.ResetToBeginning();
		
		// While no texture is assigned yet, the loading icon is shown during the fade.
		if( m_mainTexture.mainTexture == null ) {
			m_loadIcon.SetActive(true);
		}else{
			m_loadIcon.SetActive(false);
		}
		
		m_fadeInEndCB = callback;
		EventDelegate.Set(m_allTwAlpha.onFinished, new EventDelegate.Callback(this.FadeInFinish));
		
	}
	
	private void FadeInFinish() {
		// Runs the callback stored by the most recent FadeIn.
		m_fadeInEndCB();
	}

}
