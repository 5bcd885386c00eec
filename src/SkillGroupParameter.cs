/*
 * Plain record of five public fields with no methods or logic.
 */
using UnityEngine;

public class SkillGroupParameter
{
	public int m_no;
	public string m_name;
	public int m_comparisonTarget;
	public int m_comparisonID;
	public int m_conditions;
}
