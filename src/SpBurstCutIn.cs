/*
 * Sets up two cut-in text labels when the object wakes. Each label present gets the skill-name
 * font and a localised string looked up from constant entry 324 or 325. The label is then squeezed
 * horizontally by its length.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class SpBurstCutIn : MonoBehaviour
{

    #region パラメータ

    //--------------
    //Public変数
    //--------------
    public Text m_burstCutInUpperText;
    public Text m_burstCutInBottomText;
	#endregion

	#region MonoBehaviour func

	void Awake()
	{
		if (null != m_burstCutInUpperText)
		{
			//file control
			m_burstCutInUpperText.font = CsvbManager.m_spSkillNameFont;

			//row control
			string nameKey324 = m_burstCutInUpperText.text;
			// When the entry is missing, the label's existing text is used as the lookup key
			// instead.
			if (null != CsvbManager.ActionConstData[324])
			{
				nameKey324 = CsvbManager.ActionConstData[324].m_valueS;
			}
			m_burstCutInUpperText.text = LanguageManager.getText(nameKey324);

			//column control
			m_burstCutInUpperText.transform.localScale = this.processingBurstName(m_burstCutInUpperText.text);
		}

		if (null != m_burstCutInBottomText)
		{
			//file control
			m_burstCutInBottomText.font = CsvbManager.m_spSkillNameFont;

			//row control
			string nameKey325 = m_burstCutInBottomText.text;
			if (null != CsvbManager.ActionConstData[325])
			{
				nameKey325 = CsvbManager.ActionConstData[325].m_valueS;
			}
			m_burstCutInBottomText.text = LanguageManager.getText(nameKey325);

			//column control
			m_burstCutInBottomText.transform.localScale = this.processingBurstName(m_burstCutInBottomText.text);
		}
	}

	void Start()
	{
	}
	#endregion

	#region Public func
	private Vector3 processingBurstName(string burstName)
	{
		// An empty name returns a zero scale, which collapses the label.
		Vector3 nowBurstScaleV3 = Vector3.zero;
		if(String.IsNullOrEmpty(burstName))
        {
			return nowBurstScaleV3;
		}

		//length check
		int length = burstName.Length;
		
		//replaceToFaceEmoji control
		string replaceByFaceEmoji = burstName;
		// length was taken before this call, so the scale reflects the unprocessed text.
		burstName = MissionManager.Ref.GetProcessingSpName(replaceByFaceEmoji);

		//local scale setting
		float scale = 1f;
		if (length > 8)
		{
			// Each character beyond 8 removes 0.05 from the x scale: 12 characters give 0.8, and
			// 28 or more reach zero and are clamped to 0.01.
			scale = ((length - 8) * -(5 * 0.01f)) + scale;

			if(scale <= 0)
            {
				scale = 0.01f;
			}
		}

		nowBurstScaleV3 = new Vector3(scale, 1f, 1f);
		return nowBurstScaleV3;
	}
    #endregion
}
