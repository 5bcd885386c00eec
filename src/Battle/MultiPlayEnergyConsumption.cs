using UnityEngine;

/// <summary>
/// The energy a multiplayer mission costs, on its list item.
/// </summary>
public class MultiPlayEnergyConsumption : MonoBehaviour
{
	public UILabel m_numLabel;
	private int m_num;

	public int Num {
		get { return m_num; }
		set {
			m_num = value;
			m_numLabel.text = value.ToString();
		}
	}
}
