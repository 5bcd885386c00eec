using UnityEngine;

public class DispFloatFromSlider : MonoBehaviour {

	public	UISlider	m_UISlider;

	private UILabel		m_label;

	// Use this for initialization
	void Awake () {

		m_label = GetComponent<UILabel> ();
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (m_label && m_UISlider) {
			
			// Shows the slider value with two decimals, e.g. 0.5 becomes "Scale 0.50".
			m_label.text = "Scale " + m_UISlider.value.ToString("F2");
		}
	}
}
