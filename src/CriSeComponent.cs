/*
 * Wraps one CriAtomSource per GameObject and keeps a looping cue alive only while it keeps being
 * requested. A cue whose play length from CriSoundManager is negative counts as a loop: Play
 * stores its name and raises m_seLoopFlag. LateUpdate stops that loop on the first frame the flag
 * was not raised again, so a loop must be played every frame to keep sounding.
 */
using UnityEngine;

public class CriSeComponent : MonoBehaviour
{
	public CriAtomSource m_seSource = null;		// CriSeCShelterで保存していたcueSheetの取得
	public string m_seLoopName;	// ループ再生
	public bool m_seLoopFlag = false;	// ループ再生

	/// <summary>
	/// CueSheetの変更
	/// </summary>
	/// <param name="cueSheetName">cueSheet名</param>
	public void SetCueSheet(string cueSheetName)
	{
		ResetLoopParameter();
		
		m_seSource = CriSoundManager.AddComponentActionSeSource(this.gameObject, cueSheetName);
	}

	/// <summary>
	/// 再生処理の呼び分け
	/// </summary>
	/// <param name="cueName">cueSheetに登録されているcue名</param>
	public void Play(string cueName)
	{
		if (string.IsNullOrEmpty(cueName)) {
			return;
		}

		if (m_seSource == null) {return;}

		// Asking for a different cue clears the flag and stops the previous loop at once, before
		// the new cue starts.
		if (!string.IsNullOrEmpty(m_seLoopName) && m_seLoopName != cueName) {
			m_seLoopFlag = false;
			LateUpdateSE();
		}

		long cueLength = CriSoundManager.GetCuePlayLength(m_seSource, cueName);
		if (cueLength < 0) {
			m_seLoopFlag = true;
			
			// Repeating a loop that is still playing only refreshes the flag and returns without
			// restarting it.
			if (((m_seSource.status == CriAtomSource.Status.Playing)) && m_seLoopName == cueName) {return;}
			m_seLoopName = cueName;
		} else {
			m_seLoopName = string.Empty;
		}

		m_seSource.Play(cueName);
	}
	
	public long GetLength(string cueName)
	{
		return CriSoundManager.GetCuePlayLength(m_seSource, cueName);
	}

	/// <summary>
	/// Se再生番号リセット
	/// </summary>
	private void ResetLoopParameter()
	{
		m_seSource = null;
		m_seLoopName = string.Empty;
		m_seLoopFlag = false;
	}
	
	/// <summary>
	/// SE終了メソッド
	/// </summary>
	private void LateUpdateSE()
	{
		// ループ幅がゼロ以下の場合はループ処理へ
		if (!string.IsNullOrEmpty(m_seLoopName) && CriSoundManager.GetCuePlayLength(m_seSource, m_seLoopName) < 0 && m_seLoopFlag == false) {
			//再生停止
			m_seSource.Stop(  );
			m_seLoopName = string.Empty;
		}
		
		m_seLoopFlag = false;
	}

	void Awake()
	{
		ResetLoopParameter();
	}

	void LateUpdate()
	{
		LateUpdateSE();
	}
}
