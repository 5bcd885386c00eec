// Stand-in for the Xft.XWeaponTrail asset-store weapon-trail effect: keeps whether it is on; draws nothing.
using UnityEngine;

namespace Xft
{
	public class XWeaponTrail : MonoBehaviour
	{
		bool m_active;

		public void Activate() { m_active = true; }
		public void Deactivate() { m_active = false; }
	}
}
