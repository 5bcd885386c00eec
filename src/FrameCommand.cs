/// <summary>
/// Data row that schedules one effect at a start time on a named node, with position, rotation and
/// scale offsets, a playback speed ratio and parameter numbers.
/// </summary>
public class FrameCommand
{
	public string m_name;
	public float m_startTime;
	public string m_effectName;
	public string m_nodeName;
	public float m_offsetPosX;
	public float m_offsetPosY;
	public float m_offsetPosZ;
	public float m_offsetRotaX;
	public float m_offsetRotaY;
	public float m_offsetRotaZ;
	public float m_offsetScaleX;
	public float m_offsetScaleY;
	public float m_offsetScaleZ;
	public float m_animSpeedRatio;
	public int m_isStay;
	public int m_unitParamNo;
	public int m_sp1ParamNo;
	public int m_sp2ParamNo;

}
