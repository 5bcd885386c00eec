using UnityEngine;

/// <summary>
/// Debug panel with buttons that open and close the loading screen.
/// </summary>
public class NowLoadingTestScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnGUI()
	{
		if(GUILayout.Button("NowLoading Open"))
		{
			UINowLoadingScript.Open();
		}
		
		if(GUILayout.Button("NowLoading Close"))
		{
			UINowLoadingScript.Close();
		}
	}
}
