/*
 * Writes the current frame's FPS to a label each frame, together with the minimum and integer
 * average from the last completed 120-frame window.
 */
using UnityEngine;

/// <summary>
/// FPS情報を表示するスクリプト.
/// </summary>
public class MessageScript : MonoBehaviour {

  	/// <summary>FPS情報.</summary>
	public UILabel m_fpsLabel;

    /// <summary>FPS最小値ディスプレイ.</summary>
    private float m_fpsMinDisp;

    /// <summary>FPSカウント（120フレーム単位）.</summary>
    private int m_fpsCount;

    /// <summary>FPS平均値.</summary>
    private int m_fpsAverage;

    /// <summary>FPS合計値.</summary>
    private int m_fpsTotal;

    /// <summary>FPS最小値.</summary>
    /// <remarks>PC用の数値が入力されているので適正な値ではない可能性がある.</remarks>
    private float m_fpsMin = 100000.0f;
  	
	void Update()
	{
        // FPS値を計算(毎フレーム値).
		float fpsval = 1.0f / Time.deltaTime;
        
        // FPS最小値を計算(120フレーム毎の最小値).
        m_fpsMin = Mathf.Min(fpsval, m_fpsMin);

        // FPS平均値用に加算.
        m_fpsTotal += (int)fpsval;

        // フレーム計算.
        if (++m_fpsCount >= 120)
        {
            // 算出結果を代入.
            m_fpsMinDisp = m_fpsMin;
            m_fpsMin = 100000.0f;
            // Until the first 120 frames complete, Min and Ave show 0.
            m_fpsAverage = m_fpsTotal / m_fpsCount;
            m_fpsTotal = 0;
            m_fpsCount = 0;
        }
        
        // 表示フレーム値を更新
        m_fpsLabel.text = string.Format("FPS: {0:f1}(Min {1:d}  Ave {2:d})",
			fpsval.ToString("0.0"),
			m_fpsMinDisp.ToString("0"),
            m_fpsAverage);
	}
}
