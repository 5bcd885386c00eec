//
// DropItemの設定を記述したlistのデータクラス
//
public class DropItemParameter
{
	public int		m_no;
	public string	m_name;
	public int		m_calculation;		//  0:加算、1：乗算
	public float	m_addValue;
	public float	m_time;

	//
	//算出方法を表すenumクラス
	//calculation
	//
	public enum Calculation
	{
		/// <summary>
		/// Add is 0 and Rate is 1, matching the m_calculation codes, so keep this order.
		/// </summary>
		Add, Addition = Add,		// 加算
		Rate,		// 乗算
	};
}
