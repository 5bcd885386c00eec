using UnityEngine;
using GssSiteSystem.GameConnect;
using GssSiteSystem;

public class SetUILabelServerURL : MonoBehaviour
{

	UILabel m_label;

	// Use this for initialization
	void Start() {
		m_label = GetComponent<UILabel>();
	}

	// Update is called once per frame
	void Update() {
		if( m_label == null ) return;
		// The label is refreshed every frame so it follows URL changes made on the debug screen.
		m_label.text =  GameConnectDef.Base_URL + "\n変更";
	}
}
