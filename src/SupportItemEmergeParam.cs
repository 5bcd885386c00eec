/*
 * Plain record of five item slots, A to E, each paired with an int drop rate, plus an EmergeCase
 * enum whose members run from None = 0 to DestroyGeneratorEnemy = 4.
 */
using UnityEngine;

public class SupportItemEmergeParam
{
	public enum EmergeCase
	{
		None = 0,
		ElapsedTimeSecond,
		AttackHitNum,
		RestHpRate,
		DestroyGeneratorEnemy,
	}

	public int m_no;
	public int m_case;
	public float m_caseValue;
	public float m_caseRate;
	public int m_emergeItemA;
	public int m_emergeItemB;
	public int m_emergeItemC;
	public int m_emergeItemD;
	public int m_emergeItemE;
	public int m_dropRateA;
	public int m_dropRateB;
	public int m_dropRateC;
	public int m_dropRateD;
	public int m_dropRateE;
	public int m_emergeNum;
	public int m_sameTimeNum;
}
