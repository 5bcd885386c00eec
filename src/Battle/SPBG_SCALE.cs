using UnityEngine;

/// <summary>
/// The background of the SP cut-in: its two cameras (background and speed lines) and the two
/// background planes that show the unit's background textures.
/// </summary>
public class SPBG_SCALE : MonoBehaviour
{
	public Camera m_spBGCamera;
	public Camera m_lineCamera;
	public Renderer m_bg0;
	public Renderer m_bg1;

	public void SetBGTexture(Texture bg0, Texture bg1)
	{
		if (bg0 != null) {
			m_bg0.material.mainTexture = bg0;
		}
		if (bg1 != null) {
			m_bg1.material.mainTexture = bg1;
		}
	}
}
