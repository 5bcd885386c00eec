/*
 * Runs one revive button's countdown and shows it in one of two layouts. StartCountDown sets up
 * the offline layout (capsule count and whole-second timer) with a duration from entry 285;
 * StartCountDownOnline sets up the online gauge with a given time that is also kept as the gauge
 * maximum. Update ticks only during Action, outside special pause, scaled by the global time scale
 * and m_LinkAidTimeRate, and calls the stored callback when time runs out. Online, if the timer
 * stays at zero, the callback is retried on a timer; when the retries are used up, the client
 * disconnects and switches to offline mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickRepairCapsuleButton : MonoBehaviour
{
	public Text	m_timerLabel;
	public Text	m_capsuleNumLabel;
	
	public float		m_countDownTimer;

	public float		m_retryCountDownTimer;
	public int			m_retryCountDownMax;
	
	EventDelegate.Callback	m_onCountDownZero = null;
	
	public UnityEngine.UI.Image m_repairImage;
	public UnityEngine.UI.Image m_rebornGauge;
	public UnityEngine.UI.Image m_rebornGaugeAdd;
	public UnityEngine.UI.Image m_respownTextPlate;

	public uGUITweenAlpha[] m_gaugeAddTwAlpha;

	float m_maxRebornTime;

	/// <summary>
	/// Multiplies the countdown speed; 1 means normal speed.
	/// </summary>
	float m_LinkAidTimeRate = 1f;

	public float SetLinkAidTimeRate {
		set { m_LinkAidTimeRate = value; }
	}
	
	//オフラインのカウントダウンスタート
	public void StartCountDown( EventDelegate.Callback callback = null )
	{
		OnlineSetting(false);

		m_onCountDownZero = callback;

		if( CsvbManager.ActionConstData.Length > 285 && CsvbManager.ActionConstData[285] != null )
		{
			// Starting just under the whole value makes the first shown number one lower: 10
			// becomes 9.999, which is displayed as "9".
			m_countDownTimer = CsvbManager.ActionConstData[285].m_valueF - 0.001f;
		}
		else
		{
			m_countDownTimer = 9.999f;
		}
	}

	//オンラインスタート
	public void StartCountDownOnline( EventDelegate.Callback callback = null , float rebornTime = 0)
	{
		OnlineSetting(true);

		//時間補正有りで上書き
		m_onCountDownZero = callback;
		m_countDownTimer = rebornTime;
		// Kept as the denominator for SetRebornGauge.
		m_maxRebornTime = m_countDownTimer;

		m_retryCountDownTimer = CsvbManager.ActionConstData[286].m_valueF;
		m_retryCountDownMax   = CsvbManager.ActionConstData[287].m_valueI;
	}


	public void SetCapsuleNum( int num )
	{
		m_capsuleNumLabel.text = num.ToString();
	}
	public void SetCapsuleNum(string num)
	{
		m_capsuleNumLabel.text = num;
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // ミッションMissionState
	    switch( MissionManager.Ref.missionState )
	    {
		    // アクションシーン中
	    	case MissionManager.MissionState.Action:
	    	{
	    		break;
	    	}
	    	
			default:
		    {
		    	return;
		    }
	    }

	    if(StorageData.CheckMissionZero())
	    {
	    	return;
	    }
	
		if( SpecialPause.Ref.IsPause ) return;

		if( base.gameObject.activeSelf == false ) return;

		if( m_timerLabel == null ) return;
		
		//オンラインかどうか判断
		if(m_countDownTimer <= 0 && PhotonNetwork.offlineMode == false)
		{
			// 非表示の場合はカウントストップ
			if(base.gameObject.GetActive() == false)
			{
				m_retryCountDownTimer = 0.0f;
				return;
			}

			//カウントダウンMax以下になったので強制切断
			if(m_retryCountDownMax < 0)
			{
				if(PhotonNetwork.offlineMode == true)	return;
				PhotonNetwork.Disconnect();
				PhotonNetwork.offlineMode = true;
				ActionScenePhotonCallBack.dispUnstableCommunicationMsg();
				
				return;
			}

			//カウントオーバーだが通信完了していないのでリトライした
			m_retryCountDownTimer -= (Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale);
			if(m_retryCountDownTimer <= 0)
			{
				if(m_onCountDownZero != null)
				{
					m_retryCountDownMax--;
					// Each retry waits entry 286 seconds again before calling the callback.
					m_retryCountDownTimer = m_retryCountDownTimer = CsvbManager.ActionConstData[286].m_valueF;
					m_onCountDownZero();
				}
			}
		}
		else
		{
			//カウントダウン
			m_countDownTimer -= (Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale) * m_LinkAidTimeRate;
			if (PhotonNetwork.offlineMode == false)
				SetRebornGauge (m_countDownTimer, m_maxRebornTime);
			
			//カウント終わったならばイベントを実行
			if(m_countDownTimer <= 0)
			{
				if(m_onCountDownZero != null)
				{
					m_onCountDownZero();
				}
				return;
			}

			//表示
			m_timerLabel.text = string.Empty + (int)m_countDownTimer;
		}
	}
	
	public void OnlineSetting(bool flag)
	{
		// The offline parts and the online gauge parts are shown exclusively; the add-gauge starts
		// invisible.
		m_repairImage.enabled = !flag;
		m_timerLabel.enabled = !flag;
		m_capsuleNumLabel.enabled = !flag;

		m_rebornGauge.enabled = flag;
		m_rebornGaugeAdd.enabled = flag;
		Color color = m_rebornGaugeAdd.color;
		color.a = 0f;
		m_rebornGaugeAdd.color = color;
		m_respownTextPlate.enabled = flag;
	}

	public void SetRebornGauge( float current, float max )
	{
		// Both gauges show the remaining fraction: 6 of 24 seconds gives 0.25.
		m_rebornGauge.fillAmount = current / max;
		m_rebornGaugeAdd.fillAmount = current / max;
	}

	public void CountDownShorting(float shortTime)
	{
		// Skipped once the countdown has already ended, so the callback is not run a second time
		// here.
		if( m_countDownTimer <= 0 ) return;

		m_countDownTimer -= shortTime;
		
		//短縮完了
		if(m_countDownTimer <= 0)
		{
			if(m_onCountDownZero != null)
			{
				m_onCountDownZero();
			}
		}
		else
		{
			// When time is still left, the add-gauge flash restarts from its first tween.
			m_gaugeAddTwAlpha[0].reset();
			m_gaugeAddTwAlpha[0].enabled = true;
			m_gaugeAddTwAlpha[1].enabled = false;
		}
	}
	public void GaugeAddTweenAlphaEnd()
	{
		m_gaugeAddTwAlpha[1].reset();
		m_gaugeAddTwAlpha[1].enabled = true;
	}
}
