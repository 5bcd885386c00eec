/*
 * Keeps a single screen colour, m_color, and fades it. Begin takes the current colour as the
 * start, and Update blends towards the target by elapsed game time. At the end, Update clears its
 * state, sends the named message and calls the code callback. Starting a new fade while one runs
 * replaces its target and callbacks, so the earlier ones are never called.
 */
using UnityEngine;

/// <summary>
/// Full-screen fades. A fade moves the screen colour from its current value to the target over
/// the given seconds of game time, then sends the named message to the given object.
/// </summary>
public class ScreenEffectScript : MonoBehaviour
{
	private static ScreenEffectScript m_instance;

	public Camera	m_camera;				// 演出用カメラ
	public Color	m_color = new Color( 0f, 0f, 0f, 0f );	// 現在の画面色

	private Color		m_from;
	private Color		m_to;
	private float		m_duration;
	private float		m_time;
	private bool		m_active;
	private GameObject	m_target;
	private string		m_method;
	private System.Action	m_finished;

	private static ScreenEffectScript Ref
	{
		get
		{
			if( m_instance == null )
			{
				m_instance = GameObject.FindObjectOfType<ScreenEffectScript>();
			}
			return m_instance;
		}
	}

	void Awake()
	{
		m_instance = this;
		if( m_camera == null )
		{
			// A Camera is added when none is set, so CameraDepth has one to change.
			m_camera = gameObject.AddComponent<Camera>();
		}
	}

	void OnDestroy()
	{
		if( m_instance == this )
		{
			m_instance = null;
		}
	}

	// 演出中か
	public static bool IsActive
	{
		// Reads m_instance directly, so it reports false rather than searching the scene when no
		// instance exists.
		get { return m_instance != null && m_instance.m_active; }
	}

	// 黒にフェードアウト
	public static void FadeOutBegin( float time, GameObject target, string method )
	{
		Color c = Ref.m_color;
		Ref.Begin( new Color( c.r, c.g, c.b, 1f ), time, target, method, null );
	}

	// フェードイン
	public static void FadeInBegin( float time, GameObject target, string method = null )
	{
		Color c = Ref.m_color;
		Ref.Begin( new Color( c.r, c.g, c.b, 0f ), time, target, method, null );
	}

	public static void WhiteOutBegin( float time, GameObject target, string method )
	{
		// The colour turns white first with its alpha kept, so the fade only changes opacity
		// instead of passing through grey.
		Ref.m_color = new Color( 1f, 1f, 1f, Ref.m_color.a );
		Ref.Begin( Color.white, time, target, method, null );
	}

	public static void WhiteInBegin( float time, GameObject target, string method )
	{
		Ref.Begin( new Color( 1f, 1f, 1f, 0f ), time, target, method, null );
	}

	// 指定色へ変化
	public static void ToColorBegin( Color color, float time, GameObject target, string method )
	{
		Ref.Begin( color, time, target, method, null );
	}

	// 画面色を即時に設定
	public static void FadeSetColor( Color color )
	{
		Ref.m_color = color;
	}

	// 演出カメラの深度
	public static void CameraDepth( float depth )
	{
		Ref.m_camera.depth = depth;
	}

	// 黒へフェードアウトして終わりにコードのコールバックを呼ぶ(ScreenSwitch用)
	internal static void FadeOutBegin( float time, System.Action finished )
	{
		Color c = Ref.m_color;
		Ref.Begin( new Color( c.r, c.g, c.b, 1f ), time, null, null, finished );
	}

	private void Begin( Color to, float time, GameObject target, string method, System.Action finished )
	{
		m_from		= m_color;
		m_to		= to;
		m_duration	= time;
		m_time		= 0f;
		m_target	= target;
		m_method	= method;
		m_finished	= finished;
		m_active	= true;
	}

	void Update()
	{
		if( !m_active )
		{
			return;
		}
		m_time += Time.deltaTime;
		// With a duration of 0.5 and 0.1 seconds a frame, rate goes 0.2, 0.4 and so on, reaching 1
		// on the fifth frame; a duration of 0 or less finishes on the next Update.
		float rate = ( m_duration <= 0f ) ? 1f : Mathf.Clamp01( m_time / m_duration );
		m_color = Color.Lerp( m_from, m_to, rate );
		if( rate < 1f )
		{
			return;
		}
		m_active = false;
		GameObject target = m_target;
		string method = m_method;
		System.Action finished = m_finished;
		// State is cleared before the callbacks so that a callback can start a new fade without
		// its settings being wiped.
		m_target = null;
		m_finished = null;
		if( target != null && !string.IsNullOrEmpty( method ) )
		{
			target.SendMessage( method, SendMessageOptions.DontRequireReceiver );
		}
		if( finished != null )
		{
			finished();
		}
	}
}
