using UnityEngine;

/// <summary>
/// メイク用動的フィルム
/// </summary>
public class FilmPicture : MonoBehaviour {
	public UITexture m_mainTexture;
	public UITexture m_sepiaTexture;
	public TweenAlpha m_sepiaTwAlpha;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// 作成開始時に呼び出し
	/// セピアFadeOut
	/// </summary>
	public void SepiaFadeOut(float duration){
		// ResetToBeginning after setting from/to makes the tween restart from the new start value
		// even if it ran before.
		m_sepiaTwAlpha.from = 1f;
		m_sepiaTwAlpha.to = 0f;
		m_sepiaTwAlpha.duration = duration;
		m_sepiaTwAlpha.enabled=true;
		m_sepiaTwAlpha.ResetToBeginning();
	}

	/// <summary>
	/// 作成終了時に呼び出し
	/// セピアFadeIn
	/// </summary>
	public void SepiaFadeIn(float duration){
		// Mirror of SepiaFadeOut, taking the sepia layer from transparent to opaque.
		m_sepiaTwAlpha.from = 0f;
		m_sepiaTwAlpha.to = 1f;
		m_sepiaTwAlpha.duration = duration;
		m_sepiaTwAlpha.enabled=true;
		m_sepiaTwAlpha.ResetToBeginning();
	}

}
