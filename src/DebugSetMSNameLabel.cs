/*
 * Shows the unit name of the chosen battle member, resolving its m_msmId to a unit csvb number
 * every frame but rewriting the label only when that number changes.
 */
using UnityEngine;

public class DebugSetMSNameLabel : MonoBehaviour
{
	public StorageData.TeamMember m_dispMember = StorageData.TeamMember.Wing1;
	int m_unitId;

	UILabel m_label;

	// Use this for initialization
	void Start()
	{
		m_label = GetComponent<UILabel>();
	}

	// Update is called once per frame
	void Update()
	{
		var tm = (int)m_dispMember;
		var info = StorageData.BattleMember(tm);
		if (info == null)
		{
			return;
		}
		var us = CsvbManager.GetUnitCsvbNo( info.m_msmId );
		if (us != m_unitId)
		{
			m_unitId = us;
			m_label.text = CsvbManager.UnitParam[m_unitId].m_name;
		}
	}
}
