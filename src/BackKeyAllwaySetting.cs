/*
 * Sets the shared BackKey.backkey_allway flag to true while this component is started or enabled
 * and to false when it is disabled or destroyed. There is one flag, so disabling any instance
 * clears it, and PushBackKey also clears it after one press.
 */
using UnityEngine;

//派生前ウィンドウでいつでもバックキーを利用する
public class BackKeyAllwaySetting : MonoBehaviour
{

	void Start ()
	{
		Debug.LogWarning ("true");
		BackKey.backkey_allway = true;
	}

	void OnDestroy()
	{
		Debug.LogWarning( "false" );
		BackKey.backkey_allway = false;
	}

	void OnEnable()
	{
		Debug.LogWarning( "true" );
		BackKey.backkey_allway = true;
	}

	void OnDisable()
	{
		Debug.LogWarning( "false" );
		BackKey.backkey_allway = false;
	}
}
