using UnityEngine;

public class AmbientLight : MonoBehaviour {

	//Editer Value
	public Color m_ambientColor;

	// Use this for initialization
	void Start () {
		// Set once at start; later edits to the colour have no effect.
		RenderSettings.ambientLight = m_ambientColor;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
