/*
 * Runs a speech-window sequence: a window and a pilot image fade and tween in, stay on screen for
 * a set time, then fade and tween out. A caller opens it with one of the LeaderWordsMoveStart
 * overloads. These look up and cache the tween components under child objects, set the text and
 * image, and play the group-0 (show) tweens. When LeaderWordsMoveEnd is called, it starts the stay
 * timer and plays any stored voice cue. Update advances that timer and calls LeaderWordsHideStart,
 * which plays the group-1 (hide) tweens; LeaderWordsHideEnd then clears the thumbnail. m_progress
 * records each phase so outside code can read it through ProgressState.
 */
using UnityEngine;

public class PilotAndWords : MonoBehaviour {

	/// <summary>
	/// Phases are set in order: LeaderWordsStart by both start overloads, LeaderWordsEnd by
	/// LeaderWordsMoveEnd, and the two hide phases by LeaderWordsHideStart and LeaderWordsHideEnd.
	/// </summary>
	public enum Progress
	{
		None,				// なし.
		LeaderWordsStart,	// はじめ.
		LeaderWordsEnd,		// 終わり.
		LeaderWordsHideStart,	// ウィンドウ閉じ始め
		LeaderWordsHideEnd,		// ウィンドウ閉じ終わり
		End,				// 合図.
	};	// 演出フェーズ.


	public GameObject m_leaderWords;
	public GameObject m_thumbnailObj;
	public UITexture m_pilotTexture;
	public UILabel m_pilotName;
	public UILabel m_pilotWords;
	public UISprite m_windowTexture;
	public UITexture m_thumbnailTex;
	private Progress m_progress = Progress.None;

	public float m_duration = 0.3f;
	/// <summary>
	/// Seconds the window stays up after LeaderWordsMoveEnd; a value of -1 turns off the automatic
	/// hide, so LeaderWordsHideStart must then be called from outside.
	/// </summary>
	public float m_watchingTime = 2.0f;
	/// <summary>
	/// Prefix for Resources.Load paths, so a texture name "abc" is loaded from "PilotTexture/abc".
	/// </summary>
	public string m_resourcesLoad = "PilotTexture/";

	private float m_currentTime = 0.0f;
	private bool m_timerStart = false;

	private TweenAlpha[] m_pilotAlphaArray = null;
	/// <summary>
	/// Filled once, from either the "Picture" or the "Pilot" child, by whichever start path runs
	/// first; later calls reuse that first lookup.
	/// </summary>
	private TweenTransform[] m_pilotTweenTrans = null;

	private TweenAlpha[] m_windowAlphaArray = null;
	private TweenTransform[] m_windowTweenTrans = null;

	/// <summary>
	/// True when the last start call got three empty strings; it picks the closing sound in
	/// LeaderWordsHideStart.
	/// </summary>
	private bool m_isHint = false;
	private string m_voiceCueName = string.Empty;

	public bool IsHint { get { return m_isHint; } }
	public Progress ProgressState { get { return m_progress; } }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if( m_timerStart && m_watchingTime != -1.0f )
		{
			// The comparison is strict, so with 2.0 seconds at a steady 0.5 s per frame the hide
			// starts on the frame after time reaches 2.0.
			if( m_watchingTime < m_currentTime )
			{
				// LeaderWordsHideStart clears m_timerStart, so the hide fires only once per show.
				LeaderWordsHideStart();
			}
			else
			{
				m_currentTime += Time.deltaTime;
			}
		}
		if (m_pilotTweenTrans != null)
		{
			// Each frame copies the scale of the first picture tween's start transform onto the
			// thumbnail, so that array needs at least one element.
			m_thumbnailObj.transform.localScale = m_pilotTweenTrans[0].from.localScale;
		}
	}

	/// <summary>
	/// Chooses the thumbnail by master ID: -1 hides the thumbnail, 0 loads ID 100000, and any other
	/// value loads that ID.
	/// </summary>
	public void LeaderWordsMoveStart( string textureName, string pilotName, string pilotWords , int mstID, string voiceCueName = "" )
	{
		// If any string is non-empty, the window sound plays and this is a normal message; if all
		// are empty, the point sound plays and the window counts as a hint.
		if( string.IsNullOrEmpty( textureName ) == false ||
			string.IsNullOrEmpty( pilotName ) == false ||
			string.IsNullOrEmpty( pilotWords ) == false )
		{
			CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");
			m_isHint = false;
		}
		else
		{
			CriSoundManager.PlayCommonSe("SE_SYS_POINT");
			m_isHint = true;
		}

		// Kept until LeaderWordsMoveEnd plays it.
		m_voiceCueName = voiceCueName;

		// The component lookup under "Window" runs only on the first call and is cached after
		// that.
		if( m_windowAlphaArray == null )
		{
			m_windowAlphaArray = m_leaderWords.transform.FindChild("Window").GetComponentsInChildren<TweenAlpha>();
		}

		if( m_windowTweenTrans == null )
		{
			m_windowTweenTrans = m_leaderWords.transform.FindChild("Window").GetComponentsInChildren<TweenTransform>();
		}

		m_progress = Progress.LeaderWordsStart;



		//マスタIDに合ったサムネイルを表示.
		if (mstID != -1)
		{
			if (m_pilotAlphaArray == null)
			{
				m_pilotAlphaArray = m_leaderWords.transform.FindChild("Picture").GetComponentsInChildren<TweenAlpha>();
			}
			if (m_pilotTweenTrans == null)
			{
				m_pilotTweenTrans = m_leaderWords.transform.FindChild("Picture").GetComponentsInChildren<TweenTransform>();
			}
			m_thumbnailObj.GetComponent<UITexture>().enabled = true;
			if (mstID == 0)
			{
				AssetBundleTexture.StartLoadPilotPicture(100000, m_thumbnailObj);
			}
			else
			{
				AssetBundleTexture.StartLoadPilotPicture(mstID, m_thumbnailObj);
			}
			
		}
		else
		{
			m_thumbnailObj.GetComponent<UITexture>().enabled = false;
		}

		if( textureName != string.Empty )
		{
			if (m_pilotAlphaArray == null)
			{
				m_pilotAlphaArray = m_leaderWords.transform.FindChild("Pilot").GetComponentsInChildren<TweenAlpha>();
			}
			if (m_pilotTweenTrans == null)
			{
				m_pilotTweenTrans = m_leaderWords.transform.FindChild("Pilot").GetComponentsInChildren<TweenTransform>();
			}
			m_pilotTexture.enabled = true;
			// Shows the texture from Resources beside the thumbnail; WordsUpdate later checks
			// m_pilotTexture.enabled to choose this path.
			Texture texture = Resources.Load( m_resourcesLoad + textureName ) as Texture;
			m_pilotTexture.mainTexture = texture;
		}
		else
		{
			m_pilotTexture.enabled = false;
		}
		m_pilotName.text = pilotName;
		m_pilotWords.text = pilotWords;

		// For each group-0 window tween, every window alpha is restarted from 0 to 1 over
		// m_duration, so the fade-in matches the movement.
		foreach ( TweenTransform tween in m_windowTweenTrans ) {

			//  常にグループ0番
			if( tween.tweenGroup == 0 )
			{
				tween.duration = m_duration;
				tween.enabled = true;
				tween.ResetToBeginning();

				foreach ( TweenAlpha alpha in m_windowAlphaArray ) {
					
					alpha.from = 0.0f;
					alpha.to = 1.0f;
					alpha.duration = m_duration;
					alpha.ResetToBeginning();
					alpha.Play();
				}
			}
		}

		// The pilot image repeats the window's show sequence, using the pilot tween and alpha
		// arrays.
		foreach ( TweenTransform tween in m_pilotTweenTrans ) {
			
			//  常にグループ0番
			if( tween.tweenGroup == 0 )
			{
				tween.duration = m_duration;
				tween.enabled = true;
				tween.ResetToBeginning();

				foreach ( TweenAlpha alpha in m_pilotAlphaArray ) {
					
					alpha.from = 0.0f;
					alpha.to = 1.0f;
					alpha.duration = m_duration;
					alpha.ResetToBeginning();
					alpha.Play();
				}
			}
		}
	}
	
	
//	===================テクスチャ名でサムネイルを読み込むタイプ====================



	public void LeaderWordsMoveStart( string textureName, string pilotName, string pilotWords )
	{
		// This overload loads the thumbnail from an asset bundle by texture name and always uses
		// the "Picture" child. When all strings are empty it marks a hint but plays no sound.
		if( string.IsNullOrEmpty( textureName ) == false ||
			string.IsNullOrEmpty( pilotName ) == false ||
			string.IsNullOrEmpty( pilotWords ) == false )
		{
			CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");
			m_isHint = false;
		}
		else
		{
			m_isHint = true;
		}

		if( m_windowAlphaArray == null )
		{
			m_windowAlphaArray = m_leaderWords.transform.FindChild("Window").GetComponentsInChildren<TweenAlpha>();
		}

		if( m_windowTweenTrans == null )
		{
			m_windowTweenTrans = m_leaderWords.transform.FindChild("Window").GetComponentsInChildren<TweenTransform>();
		}
		m_progress = Progress.LeaderWordsStart;

		if( m_pilotAlphaArray == null )
		{
			m_pilotAlphaArray = m_leaderWords.transform.FindChild("Picture").GetComponentsInChildren<TweenAlpha>();
		}

		if( m_pilotTweenTrans == null )
		{
			m_pilotTweenTrans = m_leaderWords.transform.FindChild("Picture").GetComponentsInChildren<TweenTransform>();
		}


		//サムネイル読み込み.
		if( textureName == string.Empty )
		{
			m_thumbnailObj.GetComponent<UITexture>().enabled = false;
		}
		else
		{
			m_thumbnailObj.GetComponent<UITexture>().enabled = true;
			AssetBundleTexture.StartLoadPilotPicture(textureName,m_thumbnailObj);
		}
		// With the Resources texture off, later WordsUpdate calls reload only the thumbnail.
		m_pilotTexture.enabled = false;



		m_pilotName.text = pilotName;
		m_pilotWords.text = pilotWords;

		foreach ( TweenTransform tween in m_windowTweenTrans ) {

			//  常にグループ0番
			if( tween.tweenGroup == 0 )
			{
				tween.duration = m_duration;
				tween.enabled = true;
				tween.ResetToBeginning();

				foreach ( TweenAlpha alpha in m_windowAlphaArray ) {
					
					alpha.from = 0.0f;
					alpha.to = 1.0f;
					alpha.duration = m_duration;
					alpha.ResetToBeginning();
					alpha.Play();
				}
			}
		}

		foreach ( TweenTransform tween in m_pilotTweenTrans ) {
			
			//  常にグループ0番
			if( tween.tweenGroup == 0 )
			{
				tween.duration = m_duration;
				tween.enabled = true;
				tween.ResetToBeginning();

				foreach ( TweenAlpha alpha in m_pilotAlphaArray ) {
					
					alpha.from = 0.0f;
					alpha.to = 1.0f;
					alpha.duration = m_duration;
					alpha.ResetToBeginning();
					alpha.Play();
				}
			}
		}	
	}

	/// <summary>
	/// Swaps the window background to the named sprite of the same UISprite.
	/// </summary>
	public void ChangeWindow( string windowName )
	{
		m_windowTexture.spriteName = windowName;

	}

	/// <summary>
	/// Replaces what an open window shows without replaying tweens or changing m_progress, m_isHint
	/// or the timer.
	/// </summary>
	public void WordsUpdate( string textureName, string pilotName, string pilotWords )
	{
		if ( string.IsNullOrEmpty( textureName ) == false ||
		    string.IsNullOrEmpty( pilotName ) == false ||
		    string.IsNullOrEmpty( pilotWords ) == false )
		{
			CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");
		}
		else
		{
			CriSoundManager.PlayCommonSe("SE_SYSTEM04");
		}

		//サムネイルとテクスチャが両方有効の時は、テクスチャ優先.
		if(m_pilotTexture.enabled == true)
		{
			// When both images are on, the Resources texture is reloaded and the thumbnail is left
			// as it is; otherwise the thumbnail is loaded from the asset bundle.
			Texture texture = Resources.Load( m_resourcesLoad + textureName ) as Texture;
			m_pilotTexture.mainTexture = texture;
		}
		else
		{
			//サムネイル読み込み.
			AssetBundleTexture.StartLoadPilotPicture(textureName,m_thumbnailObj);
		}

		// Only an exactly empty name hides the thumbnail; any other value, null included, leaves
		// it shown.
		if( textureName == string.Empty )
		{
			m_thumbnailObj.GetComponent<UITexture>().enabled = false;
		}
		else
		{
			m_thumbnailObj.GetComponent<UITexture>().enabled = true;
		}


		m_pilotName.text = pilotName;
		m_pilotWords.text = pilotWords;
	}
	
	
	
	//  メッセージウィンドウ表示.

	public void LeaderWordsMoveEnd()
	{

		m_progress = Progress.LeaderWordsEnd;

		// Starts the countdown that Update checks against m_watchingTime.
		m_timerStart = true;

		// The cue is cleared after this block, so a second call does not play it again.
		if (string.IsNullOrEmpty(m_voiceCueName) == false)
		{
			PilotPlayer player = PilotPlayer.PlayerController;
			if (player != null)
			{
				// The voice goes through the PhotonSet found on the player's parents; if there is
				// no player or no PhotonSet, the cue is dropped but still cleared.
				PhotonSet photon = player.GetComponentInParent<PhotonSet>();
				if (photon != null)
				{
					photon.PlayVoice(m_voiceCueName);
				}
			}
			m_voiceCueName = string.Empty;
		}
	}



	public void LeaderWordsHideStart()
	{
		if( m_isHint == false )
		{
			CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");
		}
		else
		{
			CriSoundManager.PlayCommonSe("SE_SYSTEM04");
		}

		m_progress = Progress.LeaderWordsHideStart;
		// Resetting here lets the next show count from zero.
		m_currentTime = 0.0f;
		m_timerStart = false;

		// Runs the show sequence in reverse: group-1 tweens with alpha from 1 to 0. It relies on
		// the arrays a start call filled in.
		foreach ( TweenTransform tween in m_windowTweenTrans ) {
			
			//  常にグループ1番
			if( tween.tweenGroup == 1 )
			{

				tween.duration = m_duration;
				tween.enabled = true;
				tween.ResetToBeginning();

				foreach ( TweenAlpha alpha in m_windowAlphaArray ) {
					
					alpha.from = 1.0f;
					alpha.to = 0.0f;
					alpha.duration = m_duration;
					alpha.ResetToBeginning();
					alpha.Play();
				}
			}
		}

		foreach ( TweenTransform tween in m_pilotTweenTrans ) {
			
			//  常にグループ1番
			if( tween.tweenGroup == 1 )
			{
				
				tween.duration = m_duration;
				tween.enabled = true;
				tween.ResetToBeginning();
				

				foreach ( TweenAlpha alpha in m_pilotAlphaArray ) {
					
					alpha.from = 1.0f;
					alpha.to = 0.0f;
					alpha.duration = m_duration;
					alpha.ResetToBeginning();
					alpha.Play();
				}
			}
		}
	}

	public void LeaderWordsHideEnd()
	{
		// Drops the thumbnail image so the next show does not briefly display the previous one.
		m_thumbnailTex.mainTexture = null;

		m_progress = Progress.LeaderWordsHideEnd;

		// Clears the cue, so a window hidden before LeaderWordsMoveEnd cannot play an old voice
		// later.
		m_voiceCueName = string.Empty;
	}
}
