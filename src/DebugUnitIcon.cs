/*
 * Icon for one unit, holding the unit parameter it shows, a loading indicator, a thumbnail loader,
 * a fallback texture and a unit-and-level callback; getParam returns the stored parameter.
 */
using GssSiteSystem.GameConnectProt;

using UnityEngine;

using UnityEngine.UI;

public class DebugUnitIcon : MonoBehaviour
{
	public delegate void Callback(s_ms_base_param p, int lv);

	private s_ms_base_param _param;

	public GameObject loadicon;

	public RawImage Drawimage;

	public DebugTextureLoader m_thumbnailLoader;

	public Texture noimage;

	public DebugUnitIcon.Callback callback;

	public void setup(s_ms_base_param p)
	{
	}

	public void loadEnd(Texture texture)
	{
	}

	public void touchCall()
	{
	}

	public s_ms_base_param getParam()
	{
		return this._param;
	}
}
