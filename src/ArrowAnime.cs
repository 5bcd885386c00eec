/*
 * Runs a delayed, repeatable restart of a set of position tweens. Start arms a timer, Update fires
 * ArrowAnimeStart once the time exceeds m_animeStartTime, and ArrowAnimeEnd arms the timer again
 * from zero.
 */
using UnityEngine;

public class ArrowAnime : MonoBehaviour
{

	public TweenPosition[] m_arrowTween;

	private float m_arrowAnimeInterval = 0.0f;
	public bool m_arrowAnimeCountStart = false;

	public float m_animeStartTime = 1.0f;

	// Use this for initialization
	void Start ()
	{
		m_arrowAnimeCountStart = true;
	}
		
	void Update ()
	{
		if( m_arrowAnimeCountStart )
		{
			if( m_arrowAnimeInterval > m_animeStartTime )
			{
				m_arrowAnimeCountStart = false;
				ArrowAnimeStart();
			}
			else
			{
				m_arrowAnimeInterval += Time.deltaTime;
			}
		}

	}

	private void ArrowAnimeStart()
	{
		foreach( TweenPosition tween in m_arrowTween )
		{
			// Inactive tweens are skipped and left as they are.
			if( tween.gameObject.activeInHierarchy )
			{
				tween.enabled = true;
				tween.ResetToBeginning();
			}
		}
	}

	/// <summary>
	/// Calling this after each run gives a pause-then-play loop, with a gap of about
	/// m_animeStartTime each time.
	/// </summary>
	public void ArrowAnimeEnd()
	{
		m_arrowAnimeCountStart = true;
		m_arrowAnimeInterval = 0;
	}
}
