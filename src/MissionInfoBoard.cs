/*
 * Fills a mission info panel from one mission list entry: name, zero-padded number, difficulty,
 * time and clear mark.
 */
using UnityEngine;

public class MissionInfoBoard : MonoBehaviour
{
	public		UILabel		m_title;
	public		UILabel		m_noText;
	public		UILabel		m_mainText;
	public		UILabel		m_locationText;
	public		string		m_enHeader;
	public		string		m_difficultyHeader;
	public		string		m_timeHeader;
	public		GameObject	m_clearMark;		// クリアマーク

	void		Start()
	{
	}

	void		Update()
	{
	}

	public void	SetMainText( QuestSelection.MissionListData missionData )
	{
		// 左側
		m_title.text    = missionData.m_missionName;
		// The number is padded to three digits, so 7 gives "MISSION007".
		m_noText.text   = "MISSION" + missionData.m_missionNum.ToString( "000" );
		// 右側
		string work  = m_difficultyHeader + missionData.m_difficult.ToString() + "\n";
		// m_time is split at 60 and the fractional remainder is dropped: 125.5 gives 2 and 5,
		// shown as "02:05".
		int hour     = Mathf.FloorToInt( missionData.m_time / 60.0f );
		int minute   = Mathf.FloorToInt( missionData.m_time - hour * 60 );
		string work2 = m_timeHeader + string.Format( "{0:D2}:{1:D2}", hour, minute );
		m_mainText.text = work + work2;
		// クリアマーク
		m_clearMark.SetActive( missionData.m_isClear );
	}
}
