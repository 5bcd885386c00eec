/*
 * Each frame lists the sense entries of debug member m_memberIndex (0 to 2) as "[id] name" lines.
 * It shows the placeholder センス when the list is null or empty and skips ids with no sense
 * parameter.
 */
using UnityEngine;

public class DebugSetSenseLabel : MonoBehaviour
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
		var senseList = MissionManager.Ref.m_debugSenseParam[m_memberIndex];
		m_label.text = "センス";
		if( senseList == null )
		{
			return;
		}
		if (senseList.Count <= 0)
		{
			return;
		}
		m_label.text = string.Empty;
		string k = string.Empty;
		foreach (var s in senseList)
		{
			var sp = CsvbManager.GetSenseParameter( s.m_id );
			if (sp == null)
			{
				continue;
			}
			{
				m_label.text += k + "[" + s.m_id + "] " + sp.m_name;
				k = "\n";
			}
		}
	}
}
