// ロケール
public class LocaleList
{
	/// <summary>
	/// Each row pairs a numeric locale id with a name and its translation.
	/// </summary>
	public int		m_id;
	public string	m_name;
	public string	m_translation;
}
