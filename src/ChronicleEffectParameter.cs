/// <summary>
/// Plain data row describing one chronicle effect: textures with switching flags, text and window,
/// timing, camera, BGM, sound effect and voice cue names, with no behaviour.
/// </summary>
public class ChronicleEffectParameter
{
	public int		m_no;
	public string	m_name;
	public string	m_textureName;
	public int		m_texSwitching;
	public string	m_word;
	public string	m_windowName;
	public int		m_scenarioID;
	public string	m_onePieceTex;
	public int		m_oneTexSwitching;
	public int		m_timing;
	public int		m_timingParam;
	public int		m_gameControls;
	public int		m_cameraHot;
	public string	m_enemyName;
	public string	m_cameraAnimeName;
	public string	m_bgmName;
	public string	m_seName;
	public string	m_voiceAcb;
	public string	m_voiceCue;
}
