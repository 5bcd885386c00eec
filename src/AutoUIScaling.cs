/*
 * Each frame sets the sibling UIRoot's fixed manual height by orientation: the portrait height, or
 * in landscape that height scaled by screen height over width.
 */
using UnityEngine;

public class AutoUIScaling : MonoBehaviour 
{
	public int m_landscapeHeight;
	UIRoot m_UIRoot;

	public int m_portraitHeight = 640;

	// Use this for initialization
	void Start () 
	{
		m_UIRoot = GetComponent<UIRoot>();
		m_UIRoot.scalingStyle = UIRoot.Scaling.FixedSize;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Integer math, multiplied before dividing: 640 on a 1920x1080 screen gives 640*1080/1920
		// = 360, and any remainder is dropped.
		m_landscapeHeight = m_portraitHeight * Screen.height / Screen.width;

		switch(ScreenInformation.orientation)
		{
		case ScreenInformation.Orientation.Portrait:
			m_UIRoot.manualHeight = m_portraitHeight;
			break;

		case ScreenInformation.Orientation.Landscape:
			m_UIRoot.manualHeight = m_landscapeHeight;
			break;

		}
	}
}
