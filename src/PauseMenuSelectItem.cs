/*
 * Shows the prebuilt text object whose title matches and hides the plain label. With no match,
 * every text object is hidden and the label is enabled.
 */
using UnityEngine;

public class PauseMenuSelectItem : UICustomListItemScript {
	
	[System.Serializable]
	public class TextTextureInfo{
		public string m_titleName;
		public GameObject m_textObj;
	}
	
	public TextTextureInfo[] m_textTextureInfo;
	
	public void setTextTexture(string titleName){
		bool isOn = true;
		foreach(TextTextureInfo info in m_textTextureInfo){
			if(info.m_titleName == titleName){
				info.m_textObj.SetActive(true);
				m_label.enabled = false;
				isOn = false;
			}else{
				info.m_textObj.SetActive(false);
			}
		}
		if(isOn)
			m_label.enabled = true;
	}
}
