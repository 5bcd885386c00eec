/*
 * Mission time-limit panel that slides in and out with an NGUI TweenPosition. During the Action
 * state it counts the remaining time down unless paused or limit-free. A countdown sound plays as
 * the time crosses 10, 9, 8 and lower whole seconds, and the label shows the time as seconds and
 * hundredths. Update shows or hides the child sprites and labels by mission state and the UI-hide
 * flag, and resets the timer during Initialize. ShowWindow chooses the limit from the mission
 * start info. OnApplicationPause subtracts time spent in the background during online play.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class QuestGuide : MonoBehaviour
{
    public GameObject m_background;
    public UILabel m_title;
    public UILabel m_remaining;

    public UILabel m_timeLimitLabel; //制限時間表示
    private float m_currentTime; //制限時間残り表示
    private float m_timeLimit;


    public TweenPosition m_tweenPos;
    public Vector3 m_hidePos;
    public Vector3 m_ShowPos;
    bool m_isShowed;
	bool m_isDisp;

	static private QuestGuide m_instance;
    /// <summary>
    /// The instance is cached after the first successful scene search.
    /// </summary>
    public static QuestGuide Ref
    {
        get
        {
            if (m_instance == null)
                {
                    m_instance = GameObject.FindObjectOfType<QuestGuide>();
                }


            return m_instance;
        }
    }

    
    public bool m_isDebugTimePause = false;
    private bool m_isOffTimeLimit = false;
    /// <summary>
    /// These are filled once in Start, so children added later are not toggled by DispChange.
    /// </summary>
    private UISprite[] _sprites;
    private UILabel[] _labels;

    private DateTime backTime;
    private float m_countDownFlag = 10.0f;

	void Start()
    {
        _sprites = GetComponentsInChildren<UISprite>();
        _labels = GetComponentsInChildren<UILabel>();
		m_isDisp = false;
        Reset();
    }

    void Update()
    {
		//---アクションモード以外ならタイマーとか表示しない------------
		switch (MissionManager.Ref.missionState)
		{
			case MissionManager.MissionState.Action:
				DispChange(true);
			break;
			default:
				DispChange(false);
				break;
		}

		if( ChronicleManager.Ref.IsUIHide() ) {
			DispChange(false);
		}

		switch (MissionManager.Ref.missionState)
        {
            case MissionManager.MissionState.Initialize:
                Reset();//リセット処理
                break;
			case MissionManager.MissionState.Action:
				if (m_isOffTimeLimit)
				{
					break;
				}

                // The countdown stops while the global pause, the special pause or the debug pause
                // is active.
                if (!GlobalGameTimeManager.Instance.IsPause && !SpecialPause.Ref.IsPause && !m_isDebugTimePause)
                {
                    m_currentTime -= Time.deltaTime;
                    // At most one sound plays per frame. For example, time falling from 10.01 to
                    // 9.99 plays once and lowers the flag to 9.
                    if (m_countDownFlag >= m_currentTime)
                    {
                        CriSoundManager.PlayCommonSe("SE_SYS_COUNT_TIME");
                        m_countDownFlag--;
                    }
                }
				break;
		}
        UpdateDispTimeLimit(); //制限時間表示
    }


    #region プロパティ

    public float TimeLimit
    {
		set
		{
			// A non-positive value means no limit: the limit becomes 99 minutes (5940 seconds),
			// the off flag is set and the window is hidden.
			if (value > 0)
			{
				m_timeLimit = value;
				m_currentTime = m_timeLimit;
			}
			else
			{
				m_timeLimit = 99 * 60;
				m_currentTime = m_timeLimit;
				m_isOffTimeLimit = true;
				HideWindow();
			}
		}
        get { return this.m_timeLimit; }
    }
    public float CurrentTime
    {
        get { return this.m_currentTime; }
    }
    public bool IsShowed
    {
        get { return m_isShowed; }
    }

    #endregion プロパティ


    /// <summary>
    /// ウィンドウの開始位置を [表示状態]にする
    /// </summary>
    public void ShowWindow() {

        // Missions flagged by CheckMissionZero, or with limit_time at or below the constant's
        // threshold, get no limit and never slide in. Assigning 5940 here takes the positive
        // branch of the setter.
        if (StorageData.CheckMissionZero() || 
            (StorageData.m_missionStartInfo != null &&
            StorageData.m_missionStartInfo.limit_time <= CsvbManager.ActionConstData[(int)ACTION_CONST.OFF_TIMELIMIT_STAGEID].m_valueI))
        { //タイムリミットを表示しないミッションはここで分岐
            m_isOffTimeLimit = true;
            TimeLimit = 99 * 60;
            return;
        }

        if (!m_isShowed)
        {
                m_isShowed = true;
                m_tweenPos.from = m_hidePos;
                m_tweenPos.to = m_ShowPos;
                m_tweenPos.enabled = true;
            
            TweenPosition.Begin(gameObject, 1.0f, m_ShowPos);

            // The limit is loaded only when none is set or it has run out. It is 99 minutes in
            // alpha builds, 500 seconds without start info, and the mission's limit_time
            // otherwise. The setter also refills m_currentTime.
            if (TimeLimit <= 0 || m_currentTime <= 0)
            {
                if (AppMainScript.isAlphaVersion)
                {
                    TimeLimit = 99 * 60;
                }
                else if (StorageData.m_missionStartInfo == null)
                {
                    TimeLimit = 500;
                }
                else
                {
                    TimeLimit = StorageData.m_missionStartInfo.limit_time;
                }
            }
        }
    }

    /// <summary>
    /// ウィンドウの開始位置を [非表示状態]にする
    /// </summary>
    public void HideWindow() {

        if (m_isShowed)
        {
            m_isShowed = false;
            m_tweenPos.from = m_ShowPos;
            m_tweenPos.to = m_hidePos;
            m_tweenPos.enabled = true;

            m_tweenPos.enabled = true;
            TweenPosition.Begin(this.gameObject, 1.0f, m_hidePos);
        }
    }


    public void TweenEnd()
    {
        
    }
    /// <summary>
    /// 残り時間を秒単位で指定
    /// </summary>
    public void ChangeRestTime(float time)
    {
        // The remaining time is capped at the full limit and is not otherwise clamped.
        if (time > TimeLimit)
        {
            time = TimeLimit;
        }
        m_currentTime = time;
    }
    /// <summary>
    /// リセット処理
    /// </summary>
    public void Reset()
    {
        // Restores the full limit and rearms the countdown sound at 10 seconds.
        ChangeRestTime(TimeLimit);
        m_countDownFlag = 10.0f;
    }

    public void ChangeDebugTimePause()
    {
        m_isDebugTimePause = !m_isDebugTimePause;
    }

    /// <summary>
    /// ゲームがバックグラウンドに移行・復帰した時の挙動を定義
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        // Background time is not counted in offline mode, outside Action, without a limit, or
        // while any pause is active.
        if (PhotonNetwork.offlineMode) return;
        
        if (MissionManager.Ref == null) return;

		switch (MissionManager.Ref.missionState)
		{
			case MissionManager.MissionState.Action:

				break;
			default:
				return;
		}

		if (m_isOffTimeLimit)
		{
			return;
		}

        if (GlobalGameTimeManager.Instance == null || SpecialPause.Ref == null) return;

        if (!GlobalGameTimeManager.Instance.IsPause && !SpecialPause.Ref.IsPause && !m_isDebugTimePause)
        {
            if (pauseStatus)
            {
                Debug.Log("バックグランドに移行したよ");
                backTime = DateTime.Now;
            }
            else
            {
                Debug.Log("バックグランドから復帰したよ");
                // On resume, the wall-clock seconds spent in the background are subtracted, with a
                // floor of 0. For example, 30 seconds away with 100 seconds left leaves 70.
                m_currentTime -= (float)((DateTime.Now - backTime).TotalSeconds);
                if (m_currentTime < 0)
                {
                    m_currentTime = 0;
                }
            }
        }
    }

    private void UpdateDispTimeLimit()
    {
        // The label only updates while the window is shown, and negative time is clamped to 0 only
        // on this path.
        if(m_isShowed == false) return;
        
        if (m_currentTime < 0)
        {
            m_currentTime = 0;
        }
        // For example, 125.678 seconds gives minute 2, second 5 and millisec 67. The label reads
        // "125:67" because minutes are folded back into seconds and millisec holds hundredths.
        var minute = Mathf.FloorToInt(m_currentTime / 60);
        var second = Mathf.FloorToInt(m_currentTime - minute * 60);
        float dd = m_currentTime - (minute * 60 + second);
        var millisec = Mathf.FloorToInt(dd*100);
        m_timeLimitLabel.text = string.Format("{0:000}:{1:00}", second + (minute * 60), millisec);
    }

	private void DispChange( bool onOff )
	{
		m_isDisp = onOff;

		foreach( UISprite item in _sprites ) {
			// Only objects whose active state differs are toggled.
			if( item.gameObject.GetActive() != m_isDisp ) {
                item.gameObject.SetActive( m_isDisp );
            }
        }
		foreach( UILabel item in _labels ) {
			if( item.gameObject.GetActive() != m_isDisp ) {
                item.gameObject.SetActive( m_isDisp );
            }
        }
	}
}
