/// <summary>
/// Data row pairing a needed point count with a value.
/// </summary>
public class HaroNadeGameParameter
{
	public int m_no;
	public string m_name;
	public int m_needPoint;
	public int m_value;
}
