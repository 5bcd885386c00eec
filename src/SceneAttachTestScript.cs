/*
 * Loads a model prefab by name from Resources, places it near the origin at a tenth of its size
 * and turned 180 degrees, and gives it an animator controller from RuntimeAttachAnimationScript
 * and a PlayerControllerForTest, rebuilding the model when a new controller name is applied.
 */
using UnityEngine;

public class SceneAttachTestScript : MonoBehaviour
{
	private static string m_resouresPath = "Prefab(MS)/";
	private GameObject m_ms;
	public string m_msName = "GundamOS3";
	public string m_animatorName = "GroundAnimator";

	void OnDestroy()
	{
		Destroy( m_ms );
		m_ms = null;
		Resources.UnloadUnusedAssets();
	}
	
	// Use this for initialization
	void Start()
	{
		Resources.UnloadUnusedAssets();

		m_ms = (GameObject) Instantiate( Resources.Load( m_resouresPath+m_msName ) );
		m_ms.transform.position = new Vector3( 0, 0.1f, 0 );
		m_ms.transform.rotation = Quaternion.AngleAxis( 180, Vector3.up );
		m_ms.transform.localScale = Vector3.one * 0.1f;
		
		m_ms.GetComponent<Animator>().runtimeAnimatorController = RuntimeAttachAnimationScript.GetAnimation( m_animatorName );
		m_ms.AddComponent<PlayerControllerForTest>();
	}
	
	public void ChangeAnimatorNameCB()
	{
		// Stores the text of the UI input that invoked the callback, for ChangeAnimatorCB to use.
		m_animatorName = UIInput.current.value;
	}
	
	public void ChangeAnimatorCB()
	{
		RuntimeAnimatorController animator = RuntimeAttachAnimationScript.GetAnimation( m_animatorName );
		// An unknown name leaves the current model alone; a known one replaces it with a fresh
		// copy, spawned at height 5 rather than 0.1.
		if( animator == null )
		{
			return;
		}

		Destroy( m_ms );
		m_ms = (GameObject) Instantiate( Resources.Load( m_resouresPath+m_msName ) );
		m_ms.transform.position = new Vector3( 0, 5, 0 );
		m_ms.transform.rotation = Quaternion.AngleAxis( 180, Vector3.up );
		m_ms.transform.localScale = Vector3.one * 0.1f;
		m_ms.GetComponent<Animator>().runtimeAnimatorController = animator;
		m_ms.AddComponent<PlayerControllerForTest>();
	}
}
