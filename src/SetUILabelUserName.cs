using UnityEngine;

public class SetUILabelUserName : MonoBehaviour
{

	UILabel m_label;

	// Use this for initialization
	void Start() {
		m_label = GetComponent<UILabel>();
	}

	// Update is called once per frame
	void Update() {
		if( m_label == null ) return;
		// The label shows the user name plus the caption for the erase-save button.
		m_label.text = StorageData.MyUserName;
		m_label.text += "\nセーブデータ削除\n(NewGame)";
	}
}
