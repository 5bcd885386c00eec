/*
 * Shows a message as a two-stage slide of a label tween: in from m_TwPos[0] to m_TwPos[1] along
 * m_curves[0], then, after m_waitTime, out to m_TwPos[2] along m_curves[1]. The first instance
 * becomes the shared Ref, and later ones destroy themselves. Messages sent while one is showing
 * are queued and played in order, and IsFinished becomes true only after a slide-out with an empty
 * queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenericMessage : MonoBehaviour 
{
	public Vector3[] m_TwPos;
	public float m_duration = 1.0f;
	public float m_waitTime = 3.0f;
	public UISprite m_bgSprite;
	public UILabel m_label;

	public TweenPosition m_twLabelPos;

	public AnimationCurve[] m_curves;

	private List<string> m_messagePool;

	private bool m_mesPoolFlag;

	private static GenericMessage m_instance;
	public static GenericMessage Ref { get { return m_instance; } }
	private bool m_hideFlag = false;
	private bool m_finishFlag = false;

	void Awake()
	{
		if( m_instance != null )
		{
			Destroy( this.gameObject );
			return;
		}
		m_instance = this;
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void MessageAnimeStart(string message)
	{
		if(m_messagePool == null)
		{
			m_messagePool = new List<string>();
		}
		// While a message is showing, the new one is queued; TweenPosEnd plays it later.
		if(m_mesPoolFlag)
		{
			m_messagePool.Add(message);
			return;
		}
		else
		{
			m_mesPoolFlag = true;
		}
		m_bgSprite.enabled = true;
		m_label.enabled = true;
		m_hideFlag = false;
		m_label.text = message;
		m_twLabelPos.from = m_TwPos[0];
		m_twLabelPos.to = m_TwPos[1];
		m_twLabelPos.duration = m_duration;
		m_twLabelPos.animationCurve = m_curves[0];
		m_twLabelPos.delay = 0;
		m_twLabelPos.enabled = true;
		m_twLabelPos.ResetToBeginning();
		// Cleared before adding so repeated starts don't stack callbacks; this one callback fires
		// after both the slide-in and the slide-out.
		m_twLabelPos.onFinished.Clear();
		m_finishFlag = false;
		m_twLabelPos.onFinished.Add(new EventDelegate(() =>
		{
			TweenPosEnd();
		}));
	}

	public bool IsFinished
	{
		get { return m_finishFlag; }
	}

	public void TweenPosEnd()
	{
		if(m_hideFlag == false)
		{
			m_twLabelPos.from = m_TwPos[1];
			m_twLabelPos.to = m_TwPos[2];
			m_twLabelPos.duration = m_duration;
			m_twLabelPos.animationCurve = m_curves[1];
			m_twLabelPos.delay = m_waitTime;
			m_twLabelPos.enabled = true;
			m_twLabelPos.ResetToBeginning();
			m_hideFlag = true;
			return;
		}
		else
		{
			// Cleared first so the MessageAnimeStart call below starts the next message instead of
			// queuing it again.
			m_mesPoolFlag = false;
			if(m_messagePool.Count > 0)
			{
				MessageAnimeStart(m_messagePool[0]);
				m_messagePool.RemoveAt(0);
				return;
			}
			else
			{
				m_bgSprite.enabled = false;
				m_label.enabled = false;
			}
		}
		// The slide-out has finished with the queue empty.
		m_finishFlag = true;
	}
}
