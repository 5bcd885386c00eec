/*
 * Plain record of a number and a text, with no logic.
 */
using UnityEngine;

public class TickerParameter
{
	public int m_no;
	public string m_word;
}
