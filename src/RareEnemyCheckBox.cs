/*
 * Keeps the first instance to start as the static Ref and mirrors its checkbox into IsCheck by
 * registering Check as that checkbox's callback; instances that start later do neither.
 */
using UnityEngine;

public class RareEnemyCheckBox : MonoBehaviour {
	////////////////////////////////////////////////
	// Singleton

	private static RareEnemyCheckBox m_instance;

	public static RareEnemyCheckBox Ref {
		get { return m_instance; }
	}
	//
	////////////////////////////////////////////////

	public CheckBoxMarkScript m_checkBox;
	private bool m_isCheck;

	public bool IsCheck {
		get { return m_isCheck; }
	}

	void Start () {
		if (m_instance == null) {
			m_instance = this;
			m_checkBox.m_callBack = Check;
		}
	}

	private void Check(bool enabled){
		m_isCheck = enabled;
	}
}
