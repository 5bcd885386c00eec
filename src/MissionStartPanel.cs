/*
 * Runs the mission-start window. Start plays the start sound and sets the open tween's duration.
 * After OpenWindowFinish, Update waits m_ringStartDelay seconds and then activates the ring and
 * title animation. WindowFadeOut sends the leader's user id to all clients over Photon when
 * online, marks the UI hidden and shows the quest guide. It then reuses the same TweenScale to
 * enlarge the window from 1 to m_windowScaleRatio over m_winScaleDuration while the child alpha
 * tweens run. When the scale tween finishes, the panel destroys itself.
 */
using UnityEngine;

public class MissionStartPanel : MonoBehaviour 
{
    /// <summary>Window拡大時の拡大率.</summary>
	public float m_windowScaleRatio = 2.0f;

    /// <summary>Windowオープンにかかる時間.</summary>
	public float m_winOpenDuration = 0.5f;

    /// <summary>Window拡大にかかる時間.</summary>
	public float m_winScaleDuration = 1.0f;

    /// <summary>Window開始からリングエフェクト開始までのディレイタイム.</summary>
	public float m_ringStartDelay = 0.2f;


	/// <summary>リングのオブジェクト.</summary>
	public GameObject	m_ringObj;

    /// <summary>チーム名テキストのアニメーション.</summary>
    public GameObject m_titleAnime;

    public TweenScale m_windowScale;

    // 現在の待ち時間
	private float m_currentDelayTime;

	// リング表示待ちフラグ
	private bool m_ringStandBy;

	// UI非表示中
	private bool m_isUiHide;
	public bool IsUiHide {get { return m_isUiHide; }}
	
	/// <summary>初期化.</summary>
	private void Start()
	{	
		m_isUiHide = false;
		m_windowScale.duration = m_winOpenDuration;
        
        CriSoundManager.PlayCommonSe("SE_SYS_MISSION_START");
        //ゲーム開始時にSEを再生する。
	}

	private void Update()
	{
		if (m_ringStandBy)
		{
			// The delay uses unscaled deltaTime and is never reset. A second OpenWindowFinish
			// therefore activates the objects on the next frame.
			if (m_currentDelayTime > m_ringStartDelay )
			{
				m_ringStandBy = false;
				m_ringObj.SetActive(true);
                m_titleAnime.SetActive(true);
            }
			else
			{
				m_currentDelayTime += Time.deltaTime;
			}
		}
	}

    public void OpenWindowFinish()
    {
	    m_ringStandBy = true;
    }

	public void WindowFadeOut ()
	{
		string user_ms_Id;
		if(!PhotonNetwork.offlineMode && PhotonStageManager.Ref != null)
		{
			user_ms_Id = StorageData.BattleMember(StorageData.TeamMember.Leader).m_user_ms_Id;
			PhotonStageManager.Ref.photonView.RPC("setSortieMember", PhotonTargets.All, user_ms_Id);
		}
		
		m_isUiHide = true;
		QuestGuide.Ref.ShowWindow();
        m_windowScale.from = new Vector3(1.0f, 1.0f, 1.0f);
        // Only x and y grow, and z stays at 1.
        m_windowScale.to = new Vector3(m_windowScaleRatio, m_windowScaleRatio, 1.0f);
        m_windowScale.duration = m_winScaleDuration;
        // EventDelegate.Set replaces any existing finish handlers, so AnimeEnd is the only one
        // called.
        EventDelegate.Set(m_windowScale.onFinished, AnimeEnd);
        m_windowScale.enabled = true;
        // The reset restarts the tween from the newly assigned from value instead of its current
        // progress.
        m_windowScale.ResetToBeginning();
		TweenAlpha[] tweens = m_windowScale.gameObject.GetComponentsInChildren<TweenAlpha>();
		foreach(TweenAlpha tw in tweens)
		{
	        tw.enabled = true;
		}
	}
	
	/// <summary>アニメーション終了時のイベント.</summary>
	public void AnimeEnd()
    {
        Destroy(gameObject);
    }

}
