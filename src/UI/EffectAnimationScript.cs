using UnityEngine;

/// <summary>
/// Plays a 2D effect by its time sheet: each sheet holds the position and scale for its time,
/// one after another in game time, then the callback runs.
/// </summary>
public class EffectAnimationScript : MonoBehaviour
{
	[System.Serializable]
	public class TimeSheet
	{
		public float	time = 0.1f;	// この状態でいる秒数
		public Vector3	position;
		public Vector2	scale = Vector2.one;
	}

	public TimeSheet[] timeSheetTable = new TimeSheet[0];

	public delegate void CallBack();
	public CallBack callBackFunc;

	private int		m_index;
	private float	m_time;
	private bool	m_finished;

	void Update()
	{
		if( m_finished )
		{
			return;
		}
		if( m_index >= timeSheetTable.Length )
		{
			m_finished = true;
			if( callBackFunc != null )
			{
				callBackFunc();
			}
			return;
		}
		TimeSheet sheet = timeSheetTable[ m_index ];
		transform.localPosition = sheet.position;
		transform.localScale = new Vector3( sheet.scale.x, sheet.scale.y, 1f );
		m_time += Time.deltaTime;
		if( m_time < sheet.time )
		{
			return;
		}
		m_time -= sheet.time;
		m_index++;
	}
}
