/*
 * Turns the shadow object on or off through ShadowEnable; Start and Update are empty.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class MideaIcon : MonoBehaviour {

	public GameObject m_shadowObj;


	void Start () {}

	void Update () {}

	//****************************************
	//	Public Functions
	//****************************************

	public void ShadowEnable (bool flag) {
		m_shadowObj.SetActive (flag);
	}
}
