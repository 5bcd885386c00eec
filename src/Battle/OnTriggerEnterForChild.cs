using UnityEngine;

/// <summary>
/// Sits on a wall piece of the battle field and hands what enters its trigger to the field that made it.
/// </summary>
public class OnTriggerEnterForChild : MonoBehaviour
{
	private GameObject m_parent;
	private BattleField m_field;

	public void SetupTriggerEnterObject(GameObject parent, BattleField field)
	{
		m_parent = parent;
		m_field = field;
	}

	void OnTriggerEnter(Collider col)
	{
		if (m_parent == null || m_field == null) {
			return;
		}
		m_field.HitPhotonBullet(col);
	}
}
