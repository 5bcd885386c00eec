/*
 * On start, reads the saved language and activates only the sprite whose array index equals the
 * language's numeric value, deactivating the rest. Language values outside 0 to 3 leave every
 * sprite unchanged, and null entries are skipped.
 */
using UnityEngine;

public class UILocalizeSpriteAutoSelector : MonoBehaviour
{
	// === 各言語対応画像集合 ===
	public UISprite[] m_localizeSpritesJTHE;
	
	// === 生存期間 ===
	private void Start()
	{	
		var language = StorageData.saveData.m_appData.m_language;
		var index = (int)language;
		if((index >= 0) && (index < 4))
		{
			for(int i=0; i<m_localizeSpritesJTHE.Length; i++)
			{
				var localizeSprite = m_localizeSpritesJTHE[i];
				if(localizeSprite == null)
					continue;
				
				if(i == index)
				{
					if(localizeSprite.gameObject.activeSelf == false)
					{
						localizeSprite.gameObject.SetActive(true);
					}
				}
				else
				{
					if(localizeSprite.gameObject.activeSelf == true)
					{
						localizeSprite.gameObject.SetActive (false);
					}
				}
			}
		}
	}
}
