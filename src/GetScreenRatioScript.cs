/*
 * Writes the current screen width and height, in pixels, into the UILabel on this GameObject every
 * frame.
 */
using UnityEngine;

public class GetScreenRatioScript : MonoBehaviour
{
    private UILabel m_ratioLabel;   // 比率テキスト

	void Start()
	{
		// インスタンスを取得
        m_ratioLabel = GetComponent<UILabel>();
    }

	void Update()
	{
        int width = Screen.width;
        int height = Screen.height;
        m_ratioLabel.text = "Screen Width : " + width + "\nScreen Height : " + height;
    }
}
