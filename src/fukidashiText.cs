/*
 * Lays out a speech bubble: SetPosition places the object and slides the tail sprite along local
 * x, while SetText fills the label, sets the bubble height to the base size plus one label line
 * height, and resets the label's y.
 */
using UnityEngine;

public class fukidashiText : MonoBehaviour
{
	public UILabel m_text;

	public UISprite m_fukidashi_toge;

	public UISprite m_fukidashi;

	public int m_defaultSize = 16;

	public float m_textPosY = 13f;


	// Use this for initialization
	private void Start()
	{
	}
	
	// Update is called once per frame
	private void Update()
	{
	}

	public void SetPosition(Vector3 pos,float togePos)
	{
		//convart fukidashi_toge pos local
		var _transform = m_fukidashi_toge.transform.localPosition;
		// Only x changes; the tail keeps its local y and z.
		_transform.x = togePos;
		m_fukidashi_toge.transform.localPosition = _transform;

		transform.localPosition = pos;
	}

	public void SetText(string setText)
	{
		m_text.text = setText;
		string _text = m_text.processedText;
		m_fukidashi.height = m_defaultSize+ m_text.lineHeight;

		var _pos = m_text.transform.localPosition;
		_pos.y = m_textPosY;
		m_text.transform.localPosition = _pos;
	}
}
