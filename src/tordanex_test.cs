using UnityEngine;

/// <summary>
/// An empty behaviour with no effect on play.
/// </summary>
public class tordanex_test : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
