/*
 * Recomputes the loading icon's local position every frame from m_normalPosition, shifting it on
 * the title scene and in landscape elsewhere.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class Loading_Short : MonoBehaviour {

	public GameObject m_iconObj;

	public float m_titleAddPosY = -60.0f;
	public float m_landscapeAddPosY = 75.0f;

	public Vector3 m_normalPosition = new Vector3(-130, -340, 0);

	void Start () {

	}

	void Update () {

		Vector3 pos = new Vector3(m_normalPosition.x, m_normalPosition.y, m_normalPosition.z);

		// With the defaults, y becomes -400 on the title scene, -265 in landscape, and stays -340
		// in portrait.
		if (SceneManager.currentSceneNo == SceneManager.NO_TITLE_SCENE) {
			pos.y += m_titleAddPosY;
		} else {
			switch(ScreenInformation.orientation) {
				case ScreenInformation.Orientation.Portrait	:
					break;
					
				case ScreenInformation.Orientation.Landscape	:
					pos.y += m_landscapeAddPosY;
					break;
			}
		}
		m_iconObj.transform.localPosition = pos;
	}
}
