/*
 * Plain record with four public fields and an Option enum numbered 0 to 2.
 */
using UnityEngine;

public class TipsParameter
{
    public enum Option
    {
        All = 0,            //すべて
        Download,           //受信時
        Battle,             //戦闘時
    }

	public int m_no;
	public string m_title;
	public int m_option;
	public string m_word;
}
