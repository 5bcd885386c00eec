// Stand-in for UnityEngine.Events' UnityEvent and UnityAction: a listener list invoked in order.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> m_Calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void Invoke() { foreach (UnityAction a in m_Calls.ToArray()) a(); }
	}
}
