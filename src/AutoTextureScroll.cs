using UnityEngine;

[RequireComponent(typeof(TextureOffset))]
public class AutoTextureScroll : MonoBehaviour {

	public Vector2 m_scrollSpeed;

	private TextureOffset m_textureOffsetClass;

	// Use this for initialization
	void Start () {
		m_textureOffsetClass = transform.GetComponent<TextureOffset>();
	}
	
	// Update is called once per frame
	void Update () {
		if (m_textureOffsetClass != null) {
			// The offset grows without bound; TextureOffset decides how it is applied.
			m_textureOffsetClass.m_offset += m_scrollSpeed * Time.deltaTime;
		}
	}
}
