using UnityEngine;

/// <summary>
/// Hands the trigger contacts of its collider to the owner's callbacks.
/// </summary>
public class ColliderCallBackScript : MonoBehaviour
{
	public delegate void TriCallBack( Collider col );

	public TriCallBack TriggerEnterCB;
	public TriCallBack TriggerExitCB;

	void OnTriggerEnter( Collider col )
	{
		if( TriggerEnterCB != null )
		{
			TriggerEnterCB( col );
		}
	}

	void OnTriggerExit( Collider col )
	{
		if( TriggerExitCB != null )
		{
			TriggerExitCB( col );
		}
	}
}
