/*
 * Writes m_offset to the main texture offset of this object's material every frame.
 */
using UnityEngine;

public class TextureOffset : MonoBehaviour
{
	public Vector2 m_offset;
	private Material m_material;

	void Start()
	{
		m_material = gameObject.renderer.material;
	}

	// Update is called once per frame
	void Update()
	{
		if (m_material != null)
		{
			m_material.SetTextureOffset("_MainTex", m_offset);
		}
	}
}
