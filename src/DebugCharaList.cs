/*
 * Paged pilot list, holding an icon template, a page offset, width and height defaulting to 6 and
 * 8, the created icons, a state-panel prefab, a return object and a pilot-and-level callback.
 */
using GssSiteSystem.GameConnectProt;

using UnityEngine;

using UnityEngine.UI;

using System.Collections.Generic;



public class DebugCharaList : MonoBehaviour
{
	public delegate void CallbackUnit(GssSiteSystem.GameConnectProt.s_pilot_base_param p, int lv);

	public GameObject iconObject;

	private int offset;

	public GameObject returnActiveObject;

	public DebugBattleMenu menu;

	public int width = 6;

	public int height = 8;

	public List<GameObject> list = new List<GameObject>();

	public DebugCharaList.CallbackUnit callback;

	public GameObject createStatePrefub;

	public GameObject current;

	private void Start()
	{
	}

	public void createPage(int offset)
	{
	}

	public void next()
	{
	}

	public void back()
	{
	}

	public void Return()
	{
	}
}
