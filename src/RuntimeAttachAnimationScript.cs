/*
 * Loads animator controllers by name from Resources under "Anim/", instantiates a copy and caches
 * it in a static dictionary, so later requests for the same name return that same object. Awake
 * creates the cache and OnDestroy empties it, so GetAnimation needs an instance that has woken
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuntimeAttachAnimationScript : MonoBehaviour
{
	private static string resourcesPath = "Anim/";
	private static Dictionary<string,RuntimeAnimatorController> m_animatorDict;

	// Use this for initialization
	void Awake()
	{
		m_animatorDict = new Dictionary<string,RuntimeAnimatorController>();
	}

	void OnDestroy()
	{
		m_animatorDict.Clear();
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Gets the animation.
	/// </summary>
	/// <returns>The animation.</returns>
	/// <param name="animatorName">Animator name.</param>
	public static RuntimeAnimatorController GetAnimation( string animatorName )
	{
		if( m_animatorDict.ContainsKey( animatorName ) ) 
		{
			return( m_animatorDict[ animatorName ] );
		}

		RuntimeAnimatorController animator = null;

		try
		{
			animator = (RuntimeAnimatorController) Instantiate( Resources.Load( resourcesPath+animatorName ) );
		}
		catch( System.ArgumentException )
		{
			// Instantiate throws ArgumentException when Resources.Load finds nothing; the error is
			// logged, null is returned and nothing is cached, so the next call tries the load
			// again.
			Debug.LogError("Nothing AnimatorController");
		}

		if( animator != null )
		{
			m_animatorDict.Add( animatorName, animator );
		}

		return animator;
	}
}
