/*
 * Each frame, sets a square reference resolution on the CanvasScaler fetched in Start, chosen by
 * the orientation ScreenInformation reports: portrait uses the fixed height, landscape a height
 * scaled by screen aspect.
 */
using UnityEngine;

//自動でUIのサイズを調整する人
public class AutoUIScalinguGUI : MonoBehaviour {

	public int m_landscapeHeight;
	public int m_portraitHeight = 640;
	private UnityEngine.UI.CanvasScaler m_UIRoot;

	// Use this for initialization
	void Start () {
		m_UIRoot = GetComponent<UnityEngine.UI.CanvasScaler>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Integer math, multiplying first: 640 * 1080 / 1920 gives 360.
		m_landscapeHeight = m_portraitHeight * Screen.height / Screen.width;

		switch (ScreenInformation.orientation) 
		{
		case ScreenInformation.Orientation.Portrait:
			
			m_UIRoot.referenceResolution = new Vector2(m_portraitHeight, m_portraitHeight);
			break;
		case ScreenInformation.Orientation.Landscape:
			m_UIRoot.referenceResolution = new Vector2(m_landscapeHeight, m_landscapeHeight);
			break;
		}
	}
}
