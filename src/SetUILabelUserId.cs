using UnityEngine;

public class SetUILabelUserId : MonoBehaviour
{
	UILabel m_label;

	// Use this for initialization
	void Start() {
		m_label = GetComponent<UILabel>();
	}

	// Update is called once per frame
	void Update() {
		if( m_label == null ) return;
		// Refreshed every frame, so it shows the user id once it is assigned.
		m_label.text = "UserId= "+ StorageData.MyUserId;
	}
}
