/*
 * Singleton that shows a time-over banner. TimeOverProcessStart creates the banner once, places it
 * a quarter of the panel height up plus m_offset, fades it in, plays a sound and starts a
 * countdown from m_escapeTime. Update keeps the position in step with the panel height. When the
 * countdown ends or the mouse button is released, Update starts the hide, which plays the scale
 * and alpha tweens backwards and destroys the banner when the scale tween ends.
 */
using UnityEngine;

public class TimeOverProcess : MonoBehaviour {

	private static TimeOverProcess m_instance;
	
	
	public UIPanel m_panel;
	public float m_offset;

	public GameObject m_timeOverPanel;
	private bool m_countStart;
	private float m_currentTime;
	private GameObject m_timeOverObject;
	private float m_timeOverPanelPos;
	public float m_escapeTime = 3;

	public static TimeOverProcess Ref
	{
		get
		{
			return m_instance;
		}
	}

	public bool isPanelOpen
	{
		get
		{
			// True from the banner's creation until it is destroyed.
			if( m_timeOverObject == null )
			{
				return false;
			}
			return true;
		}
	}

	// Use this for initialization
	void Awake () 
	{
		// A second instance destroys its own GameObject and leaves the first one as Ref.
		if (m_instance != null)
		{
			Debug.LogError("シングルトンを多重に生成しました!");
			Destroy(this.gameObject);
			return;
		}
		
		//シングルトンでは自分を入れるだけ
		m_instance = this;
	}

	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		#region タイムオーバーパネルの位置調整
		if( m_timeOverObject != null )
		{
			// Moves the banner only when the panel height changes. With height 800 and m_offset
			// 20, it sits at y 220.
			if( m_timeOverPanelPos != m_panel.height * 0.25f )
			{
				m_timeOverPanelPos = m_panel.height * 0.25f;
				m_timeOverObject.transform.localPosition = new Vector3( 0, m_timeOverPanelPos + m_offset,0);
			}
		}
		#endregion タイムオーバーパネルの位置調整
		#region タイムオーバーパネルの時間計測
		if( m_countStart )
		{
			if( m_currentTime <= 0 || Input.GetMouseButtonUp(0)==true )
			{
				m_currentTime = 0;
				m_countStart = false;
			
				TimeOverPanelHideStart();
			}
			else
			{
				m_currentTime -= Time.deltaTime;
			}
		}
		#endregion タイムオーバーパネルの時間計測
	}

	public void TimeOverProcessStart()
	{
		// Ignored while a banner exists, so the countdown is not restarted.
		if( m_timeOverObject == null )
		{
			m_timeOverObject = Instantiate(m_timeOverPanel) as GameObject;
			m_timeOverObject.transform.parent = transform.parent;
			
			m_timeOverPanelPos = m_panel.height * 0.25f;
			m_timeOverObject.transform.localPosition = new Vector3( 0, m_timeOverPanelPos + m_offset,0);
			
			
			m_timeOverObject.transform.localScale = Vector3.one;
		
			TweenAlpha[] tmptw = m_timeOverObject.GetComponentsInChildren<TweenAlpha>();
			
			foreach( TweenAlpha org in tmptw )
			{
				org.enabled = true;
			}
			
			m_currentTime = m_escapeTime;
			CriSoundManager.PlayCommonSe("SE_SYS_COUNT_TIME_OUT");
			m_countStart = true;
		}
	}

	void TimeOverPanelHideStart()
	{
		TweenScale ts = m_timeOverObject.GetComponentInChildren<TweenScale>();

		// Swapping from and to makes the tween play back toward its start values. ResetToBeginning
		// then starts it from the new from.
		Vector3 tmp = ts.from;
		ts.from = ts.to;
		ts.to = tmp;

		ts.enabled = true;

		EventDelegate.Set(ts.onFinished, TimeOverPanelHideFinish);
		ts.ResetToBeginning();
		
		TweenAlpha[] ta = m_timeOverObject.GetComponentsInChildren<TweenAlpha>();

		foreach( TweenAlpha org in ta )
		{
			float alpha = org.from;

			org.from = org.to;
			org.to = alpha;

			org.enabled = true;
			
			org.ResetToBeginning();
		}

	}
	
	public void TimeOverPanelHideFinish()
	{
		Destroy(m_timeOverObject);
	}
}
