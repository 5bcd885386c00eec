using UnityEngine;


/// <summary>
/// Holds the Moba_Camera on the same object but does not use it yet.
/// </summary>
public class EditorCamera : MonoBehaviour {

	Moba_Camera m_mobaCamera;
	// Use this for initialization
	void Start () {

        m_mobaCamera = GetComponent<Moba_Camera> ();

	}
	
	// Update is called once per frame
	void Update () {

        if (m_mobaCamera != null)
        {
        }


    }
}
