/// <summary>
/// Data row holding timings and a move speed for one damage reaction.
/// </summary>
public class DamageActionParameter
{
	public int m_no;
	public string m_name;
	public float m_damagaAnimationTime;
	public float m_moveSpeed;
	public float m_downTime;
	public float m_matchlessTime;
}
