/*
 * Wraps a pair of arrow buttons, index 0 and 1. Start binds their clicks to two handlers, and
 * ButtonSetting later supplies tween targets, positions, collider sizes, callbacks and optionally
 * drag scrolling. Every array is read at index 0 and 1, so each needs at least two entries.
 */
using UnityEngine;

public class ArrowButton : MonoBehaviour
{
	public delegate void CallBack();

	public BoxCollider[] m_buttonBoxCol;
	public UIButton[] m_button;
	public UIButtonControllerScript[] m_buttonCont;
	public UISprite[] m_dummySprite;

	private CallBack[] m_callBack;

	// Use this for initialization
	void Start ()
	{
		// The click handlers are bound here, but they do nothing until ButtonSetting has stored
		// callbacks.
		EventDelegate.Set( m_button[0].onClick, PushButton1 );
		EventDelegate.Set( m_button[1].onClick, PushButton2 );
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void ButtonSetting( GameObject[] tweenTarget, Vector3[] b_pos, Vector2[] b_size, CallBack[] cb, UIScrollView scrollView = null  )
	{
		m_button[0].tweenTarget = tweenTarget[0];
		m_button[1].tweenTarget = tweenTarget[1];
		//ミッションスクロールの色に変化をつけない処理
		m_button[0].defaultColor = tweenTarget[0].GetComponent<UISprite>().color;
		m_button[1].defaultColor = tweenTarget[1].GetComponent<UISprite>().color;

		if( scrollView != null )
		{
			// Dragging on an arrow then scrolls the given view; each call adds another
			// UIDragScrollView component.
			m_button[0].gameObject.AddComponent<UIDragScrollView>().scrollView = scrollView;
			m_button[1].gameObject.AddComponent<UIDragScrollView>().scrollView = scrollView;
		}

		m_button[0].enabled = true;
		m_button[1].enabled = true;

		m_button[0].transform.localPosition = b_pos[0];
		m_button[1].transform.localPosition = b_pos[1];

		// The collider depth is fixed at 1; only width and height come from b_size.
		m_buttonBoxCol[0].size = new Vector3( b_size[0].x, b_size[0].y, 1.0f );
		m_buttonBoxCol[1].size = new Vector3( b_size[1].x, b_size[1].y, 1.0f );

		m_callBack = new CallBack[2];

		m_callBack[0] = cb[0];
		m_callBack[1] = cb[1];
	}

	public void DepthSet( int depth0, int depth1 )
	{
		m_dummySprite[0].depth = depth0;
		m_dummySprite[1].depth = depth1;
	}

	public void ButtonSuspend( int index, bool flag )
	{
		// When suspending, suspend is set before disabling; when resuming, the button is enabled
		// before suspend is cleared.
		if( flag )
		{
			m_buttonCont[index].suspend = flag;
			m_buttonCont[index].isEnabled = !flag;
		}
		else
		{
			m_buttonCont[index].isEnabled = !flag;
			m_buttonCont[index].suspend = flag;
		}
	}

	private void PushButton1()
	{
		if( m_callBack != null && m_callBack[0] != null )
		{
			m_callBack[0]();
		}
	}

	private void PushButton2()
	{
		if( m_callBack != null && m_callBack[1] != null )
		{
			m_callBack[1]();
		}
	}
}
