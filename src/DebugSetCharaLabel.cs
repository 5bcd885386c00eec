/*
 * Each frame rewrites its UILabel with "[no] name" from MissionManager's debug pilot entry at
 * m_memberIndex; indices outside 0 to 2 leave the label untouched, and a null entry leaves it
 * empty.
 */
using UnityEngine;

public class DebugSetCharaLabel : MonoBehaviour
{
	public int m_memberIndex = 0;

	UILabel m_label;

	// Use this for initialization
	void Start()
	{
		m_label = GetComponent<UILabel>();
	}

	// Update is called once per frame
	void Update()
	{
		if (m_memberIndex < 0)
		{
			return;
		}
		if (m_memberIndex >= 3)
		{
			return;
		}
		var pp = MissionManager.Ref.m_debugPilotParam[m_memberIndex];
		m_label.text = "キャラ";
		m_label.text = string.Empty;
		string k = string.Empty;
		if (pp == null)
		{
			return;
		}
		{
			m_label.text += k + "[" + pp.m_no + "] " + pp.m_name;
			k = "\n";
		}
	}
}
