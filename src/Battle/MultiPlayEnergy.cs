using UnityEngine;

/// <summary>
/// The player's energy for multiplayer missions on the quest screen, as "now/max" with a gauge.
/// </summary>
public class MultiPlayEnergy : MonoBehaviour
{
	public UILabel m_energyLabel;
	public UISlider m_gauge;
	private int m_energy;

	/// <summary>
	/// max 0 shows the value alone.
	/// </summary>
	public void SetEnergy(int type, int max, int energy)
	{
		m_energy = energy;
		m_energyLabel.text = (max > 0) ? energy + "/" + max : energy.ToString();
		if (m_gauge != null) {
			m_gauge.value = (max > 0) ? Mathf.Clamp01((float)energy / max) : 1f;
		}
	}

	public bool IsEnough(int consumption)
	{
		return m_energy >= consumption;
	}
}
