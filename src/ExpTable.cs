/// <summary>
/// Data row pairing a numbered name with a coefficient and a value.
/// </summary>
public class ExpTable
{
	public int m_no;
	public string m_name;
	public float m_coefficient;
	public int m_value;
}
