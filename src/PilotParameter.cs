/*
 * Plain pilot record: eight public fields and no methods or logic.
 */
using UnityEngine;

public class PilotParameter
{
	public int m_no;
	public string m_name;
	public int m_ai;
	public float m_abilityParam;
	public string m_sortieword;
	public string m_spword;
	public int m_playerVoice;
	public int m_voiceLimitLevel;
}
