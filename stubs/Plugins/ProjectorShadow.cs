// Stand-in for the projector-shadow asset-store plugin (GlobalProjectorManager, ShadowReceiver): components that keep their switches and draw nothing.
using UnityEngine;

public class GlobalProjectorManager : MonoBehaviour
{
	static GlobalProjectorManager s_instance;

	public static GlobalProjectorManager Get() { return s_instance; }

	void Awake() { s_instance = this; }
}

public class ShadowReceiver : MonoBehaviour { }
