/*
 * Reports whether the screen is wider than tall. Update compares this each frame with the previous
 * frame and sets a shared flag for the frame in which the orientation changed.
 */
using UnityEngine;

public class ScreenInformation : MonoBehaviour
{
	//--------------------------------------------------------------------------------
	// スクリーンの向きプロパティ
	//--------------------------------------------------------------------------------
	public enum Orientation
	{
		Portrait,
		Landscape,
	};
	/// <summary>
	/// Filled when the type is first used and refreshed in Start, so the first Update has a
	/// baseline to compare with.
	/// </summary>
	static Orientation m_screenOrientation	= orientation;
	
	//--------------------------------------------------------------------------------
	// スクリーンの向きを取得
	//--------------------------------------------------------------------------------
	public static Orientation orientation
	{
		get
		{
			// A square screen counts as Portrait.
			if ( Screen.width > Screen.height ) {
				return Orientation.Landscape;
			}
			return Orientation.Portrait;
		}
	}

	//--------------------------------------------------------------------------------
	// 起動後に向きがかわったかどうか
	//--------------------------------------------------------------------------------
	private static bool m_changeOrientation = false;
	public static bool	ChangeOrientation
	{
		get { return m_changeOrientation; }
	}

	//--------------------------------------------------------------------------------
	// Use this for initialization
	//--------------------------------------------------------------------------------
	void Start ()
	{
		m_screenOrientation = orientation;
	}
	
	//--------------------------------------------------------------------------------
	// Update
	//--------------------------------------------------------------------------------
	void Update ()
	{
		// The flag is cleared each frame, so it stays true for only one Update after a change,
		// such as 1280×720 becoming 720×1280.
		m_changeOrientation = false;
		Orientation now = orientation;
		if ( m_screenOrientation != now ) {
			m_changeOrientation = true;
		}
		m_screenOrientation = now;
	}

}
