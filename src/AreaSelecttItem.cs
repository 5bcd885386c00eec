/*
 * List item that shows an area texture with a "new" mark. It sets its widgets' draw depths
 * relative to a base value and gives the texture a fixed size once an image has been assigned.
 */
using UnityEngine;

public class AreaSelecttItem : UICustomListItemScript {

	public UISprite[] m_newSprite;
	public UILabel m_newLabel;
	
	public UITexture m_texture;
	public UISprite m_backGround;

	public AssetBundleTexture m_assetbundleTexture;

	bool m_isTextureLoaded;


	public bool NewMarkEnable
	{
		set
		{
			foreach( var i in m_newSprite )
				i.enabled = value;
			m_newLabel.enabled = value;
		}
	}

	public void SetDepth( int val )
	{
		// Depths are offsets from val; the third new sprite sits at val itself, below the texture.
		// All three sprites must exist.
		m_texture.depth = val + 1;
		m_backGround.depth = val + 2;
		m_label.depth = val + 3;
		m_newSprite[ 0 ].depth = val + 6;
		m_newSprite[ 1 ].depth = val + 7;
		m_newSprite[ 2 ].depth = val;
		m_newLabel.depth = val + 7;
	}

	void Update()
	{
		if( m_texture.mainTexture != null )
		{
			// The fixed size is applied once, on the first frame a texture is present. The flag is
			// never cleared here, so a later texture keeps that size.
			if( m_isTextureLoaded == false )
			{
				m_texture.width = 428;
				m_texture.height = 224;
				m_isTextureLoaded = true;
			}
		}
	}

}
