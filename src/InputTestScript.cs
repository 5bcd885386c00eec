using UnityEngine;

/// <summary>
/// 入力検証用。
/// </summary>
public class InputTestScript : MonoBehaviour {
    /// <summary>
    /// Inspector slot for the object under test; Start and Update are empty, so nothing reads it
    /// yet.
    /// </summary>
    public GameObject m_inputObject;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
    void Update()
    {
    }
}
