/// <summary>
/// A customize part's ability entry. Where a list item wants a tap callback, the entry gives its own.
/// </summary>
public class AbilityItem
{
	public EventDelegate.Callback m_callback;

	public static implicit operator EventDelegate.Callback(AbilityItem item)
	{
		return (item == null) ? null : item.m_callback;
	}
}
