/*
 * Button1CB starts a coroutine that sends one GET request with WWW, waits for it to finish, and
 * logs only whether error was set. The response body is never read.
 */
using UnityEngine;
using System.Collections;

public class netTest01 : MonoBehaviour {

	public void Button1CB()
	{
		Debug.Log("onClickButton()");
		StartCoroutine(Download());
	}

	IEnumerator Download()
	{
		WWW www = new WWW("http://test-server.example/proto/if/user_entry.php?p=PLACEHOLDER_TOKEN");
		yield return www;

		if( www.error != null ) {
			Debug.Log("Error!");
		} else {
			Debug.Log("Success");
			
		}
	}



	private UIButton _button;

	// Use this for initialization
	void Awake () 
	{
	}

	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
