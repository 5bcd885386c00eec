/*
 * Sets a sprite's height every frame to fit the number of lines in a label's text.
 */
using UnityEngine;

public class FlexWindowScaler : MonoBehaviour {

	public UILabel	m_UILabel;
	private UISprite	m_UISprite;

	public float		m_heightRate = 1.69f;

	public float		m_heightOffset = 10;
	
	// Use this for initialization
	void Awake () {

		m_UISprite = GetComponent<UISprite> ();
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		CalcScale ();
	}

	void CalcScale () {

		if (m_UILabel == null) {

			return;
		}

		if (m_UISprite == null) {

			return;
		}

		string message = m_UILabel.text;

		int lines = 0,
			currentLine = 0,
			lastLine = 0;

		foreach (char letter in message) {
			
			if (letter == '\n') {
				lines++;
				lastLine = Mathf.Max (lastLine, currentLine);
				currentLine = 0;
			}
			else {
				currentLine++;
			}
		}
		
		if (currentLine > 0) {
			lastLine = Mathf.Max (lastLine, currentLine);
			lines++;
		}

		// Each newline ends a line, and trailing text counts as one more, so "ab\ncd" gives 2
		// lines. With a font size of 20 and a spacing of 2, the height is (int)(1.69*2*22+10) =
		// 84. Empty text gives just the offset.
		m_UISprite.height = (int)(m_heightRate * lines * (m_UILabel.fontSize + m_UILabel.spacingY) + m_heightOffset);
	}
}
