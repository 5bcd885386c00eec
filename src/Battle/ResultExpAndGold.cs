/*
 * Counts four values (funds, experience, unit experience, pilot experience) from zero to their
 * targets over m_countTime, and shows each bonus beside its value only once the count is complete.
 * CountUpSetting stores the targets and resets the state, then CountUpStart begins the count.
 * Update drives the count and sets m_countEnd, then waits CountFinishedAfterWaitTime more before
 * calling FinishedCB once. IsFinished reports the end of the count, not the end of the wait.
 */
using UnityEngine;

/// <summary>
/// The mission result's funds and experience: counts the values up from zero, shows the board bonus
/// rates, and calls FinishedCB a moment after the count ends.
/// </summary>
public class ResultExpAndGold : MonoBehaviour
{
	public delegate void CallBack();

	public UILabel m_value;				// 資金
	public UILabel m_expValue;			// 経験値
	public UILabel m_msExpValue;		// ユニット経験値
	public UILabel m_pilotExpValue;		// パイロット経験値
	public GameObject m_fund;			// 資金ボーナス表示
	public GameObject m_exp;			// 経験値ボーナス表示
	public UILabel m_fundIncLabel;
	public UILabel m_expIncLabel;
	public UILabel m_msIncLabel;
	public UILabel m_pilotIncLabel;
	public float m_countTime = 1.0f;	// カウントアップにかける時間

	public CallBack FinishedCB;
	public float CountFinishedAfterWaitTime;

	/// <summary>
	/// Index 0 is funds, 1 experience, 2 unit experience and 3 pilot experience, matching the label
	/// order in Disp.
	/// </summary>
	private int[] m_to = new int[4];
	private int[] m_bonus = new int[4];
	private float m_time;
	private bool m_counting;
	private bool m_countEnd;
	private bool m_finished;

	public void SetIncLabel(float gold_pro, float exp_pro, float ms_pro, float pilot_pro)
	{
		m_fund.SetActive(gold_pro > 0f);
		m_exp.SetActive(exp_pro > 0f);
		SetRate(m_fundIncLabel, gold_pro);
		SetRate(m_expIncLabel, exp_pro);
		SetRate(m_msIncLabel, ms_pro);
		SetRate(m_pilotIncLabel, pilot_pro);
	}

	private static void SetRate(UILabel label, float pro)
	{
		if (label != null) {
			// Rates print with up to two decimals, so 1.5 shows as x1.5 and 2 as x2. Zero or a
			// negative rate clears the label.
			label.text = (pro > 0f) ? "x" + pro.ToString("0.##") : string.Empty;
		}
	}

	public void CountUpSetting(int gold, int gold_bonus, int exp, int exp_bonus, int ms_exp, int ms_exp_bonus, int pilot_exp, int pilot_exp_bonus)
	{
		m_to[0] = gold;
		m_to[1] = exp;
		m_to[2] = ms_exp;
		m_to[3] = pilot_exp;
		m_bonus[0] = gold_bonus;
		m_bonus[1] = exp_bonus;
		m_bonus[2] = ms_exp_bonus;
		m_bonus[3] = pilot_exp_bonus;
		m_time = 0f;
		m_counting = false;
		m_countEnd = false;
		m_finished = false;
		// Shows zeros at once so that earlier values don't stay visible before counting starts.
		Disp(0f);
	}

	public void CountUpStart()
	{
		m_time = 0f;
		m_counting = true;
	}

	public bool IsFinished()
	{
		return m_countEnd;
	}

	/// <summary>
	/// Shows the final values at once; FinishedCB still follows after the wait.
	/// </summary>
	public void ForceFinish()
	{
		if (m_countEnd) {
			return;
		}
		// Setting m_counting lets Update run the wait and the callback even when CountUpStart was
		// never called.
		m_counting = true;
		m_time = m_countTime;
		Disp(1f);
		m_countEnd = true;
		// Restarts the clock so that the wait before FinishedCB is measured from this moment.
		m_time = 0f;
	}

	void Update()
	{
		if (!m_counting || m_finished) {
			return;
		}
		m_time += Time.deltaTime;
		if (!m_countEnd) {
			float rate = (m_countTime > 0f) ? Mathf.Clamp01(m_time / m_countTime) : 1f;
			Disp(rate);
			if (rate >= 1f) {
				m_countEnd = true;
				m_time = 0f;
			}
			return;
		}
		// m_finished stops Update after this, so the callback fires only once per CountUpSetting.
		if (m_time >= CountFinishedAfterWaitTime) {
			m_finished = true;
			if (FinishedCB != null) {
				FinishedCB();
			}
		}
	}

	private void Disp(float rate)
	{
		UILabel[] labels = { m_value, m_expValue, m_msExpValue, m_pilotExpValue };
		string[] units = { "G", "EXP", "EXP", "EXP" };
		for (int i = 0; i < labels.Length; i++) {
			if (labels[i] == null) {
				continue;
			}
			// The cast truncates toward zero: a target of 1000 at rate 0.5 shows 500G, and 999 at
			// rate 0.5 shows 499G.
			int value = (int)(m_to[i] * rate);
			string text = value + units[i];
			if (rate >= 1f && m_bonus[i] > 0) {
				text = value + "(+" + m_bonus[i] + ")" + units[i];
			}
			labels[i].text = text;
		}
	}
}
