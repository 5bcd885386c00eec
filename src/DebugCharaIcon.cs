/*
 * Icon for one pilot, holding the pilot parameter it shows, a loading indicator, a thumbnail
 * loader, a fallback texture and a callback taking a pilot and a level.
 */
using GssSiteSystem.GameConnectProt;

using UnityEngine;
using UnityEngine.UI;


public class DebugCharaIcon : MonoBehaviour
{
	private s_pilot_base_param _param;

	public GameObject loadicon;

	public RawImage image;

	public DebugTextureLoader m_thumbnailLoader;

	public Texture noimage;

	public delegate void Callback(s_pilot_base_param p, int lv);

	public DebugCharaIcon.Callback callback;

	public void setup(s_pilot_base_param p)
	{
	}

	private void loadEnd(Texture texture)
	{
	}

	public void touchCall()
	{
	}
}
