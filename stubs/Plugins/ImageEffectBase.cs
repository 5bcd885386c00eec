// Stand-in for the Standard Assets ImageEffectBase: holds its shader and the material made from it; renders nothing.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	Material m_material;

	protected Material material { get { return m_material ?? (m_material = new Material(shader)); } }
}
