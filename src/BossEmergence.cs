/*
 * Runs a two-phase show/hide effect for a boss appearance on this object and a second object,
 * m_scaleTweenObj. Start caches the tweens on this object, every UISprite under it, and the
 * sprites and tweens under m_scaleTweenObj, then hides that second object's parts. StartEffect
 * turns the sprites on and replays the group-0 tweens; StartEffectFinish turns on the
 * m_scaleTweenObj parts. EndEffect hides those parts again and replays the group-1 tweens;
 * EndEffectFinish turns the sprites off. Ref finds the single instance lazily and caches it.
 */
using UnityEngine;

public class BossEmergence : MonoBehaviour {

	public GameObject			m_scaleTweenObj;	

	private TweenScale[]		m_twScales;
	private TweenAlpha[]		m_twAlphas;

	private UISprite[] 			m_spriteArray;
	private UISprite[]			m_scaleTweensprite;

	private TweenScale[] 		m_scaleTweenScales;
	private TweenAlpha[] 		m_scaleTweenAlphas;

	private static BossEmergence m_instance = null;

	public static BossEmergence Ref
	{
		get
		{
			if( m_instance == null )
			{
				// Lookup happens once; later reads return the cached instance unless it has been
				// destroyed.
				m_instance = FindObjectOfType<BossEmergence>();
			}

			return m_instance;
		}
	}

	public float m_duration = 0.5f;

	void Start () {
		m_twScales = this.gameObject.GetComponents<TweenScale>();
		m_twAlphas = this.gameObject.GetComponents<TweenAlpha>();
		m_spriteArray = this.gameObject.GetComponentsInChildren<UISprite>();

		m_scaleTweensprite = m_scaleTweenObj.GetComponentsInChildren<UISprite>();
		m_scaleTweenScales = m_scaleTweenObj.GetComponentsInChildren<TweenScale>();
		m_scaleTweenAlphas = m_scaleTweenObj.GetComponentsInChildren<TweenAlpha>();
		ScaleTweenObjEnable( false );
	}

	void Update () {
	}

	public void StartEffect()
	{
		// These arrays are fetched again here so StartEffect still works if it runs before Start;
		// the m_scaleTween* arrays have no such fallback, so the other methods need Start to have
		// run.
		if( m_twScales == null )
		{
			m_twScales = this.gameObject.GetComponents<TweenScale>();
		}
		if( m_twAlphas == null )
		{
			m_twAlphas = this.gameObject.GetComponents<TweenAlpha>();
		}
		if( m_spriteArray == null )
		{
			m_spriteArray = this.gameObject.GetComponentsInChildren<UISprite>();
		}
		foreach( UISprite sprite in m_spriteArray )
		{
			sprite.enabled = true;
		}

		foreach( TweenScale tw in m_twScales )
		{
			// Group 0 holds the appearing tweens and group 1 the leaving ones, so one component
			// can hold both sets.
			if( tw.tweenGroup == 0 )
			{
				tw.duration = m_duration;
				tw.enabled = true;
				// Resetting after enabling replays the tween from its start values, even if it
				// already ran.
				tw.ResetToBeginning();
			}
		}

		foreach( TweenAlpha tw in m_twAlphas )
		{
			if( tw.tweenGroup == 0 )
			{
				tw.duration = m_duration;
				tw.enabled = true;
				tw.ResetToBeginning();
			}
		}
	}

	public void EndEffect()
	{
		// The extra object is hidden before the leaving tweens start, so it never plays alongside
		// them.
		ScaleTweenObjEnable( false );

		foreach( TweenScale tw in m_twScales )
		{
			if( tw.tweenGroup == 1 )
			{
				tw.duration = m_duration;
				tw.enabled = true;
				tw.ResetToBeginning();
			}
		}

		foreach( TweenAlpha tw in m_twAlphas )
		{
			if( tw.tweenGroup == 1 )
			{
				tw.duration = m_duration;
				tw.enabled = true;
				tw.ResetToBeginning();
			}
		}
	}

	public void StartEffectFinish()
	{
		ScaleTweenObjEnable( true );
	}

	public void EndEffectFinish()
	{
		foreach( UISprite sprite in m_spriteArray )
		{
			sprite.enabled = false;
		}
	}
	private void ScaleTweenObjEnable(bool flag){
		foreach( TweenScale tw in m_scaleTweenScales )
		{
			tw.enabled = flag;
		}
		foreach( TweenAlpha tw in m_scaleTweenAlphas )
		{
			tw.enabled = flag;
		}
		foreach( UISprite sprite in m_scaleTweensprite )
		{
			sprite.enabled = flag;
		}
	}
}
