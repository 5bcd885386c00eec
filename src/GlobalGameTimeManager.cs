/*
 * Holds a game speed factor that other scripts multiply into their timing, separate from Unity's
 * time scale. It is reached through the static Instance, which the first component to run Start
 * sets and which is null before then. A speed change can carry a timer; Update counts it down and
 * restores speed 1 when it runs out.
 */
using UnityEngine;

/// <summary>
/// ゲーム全体のスピード
/// </summary>
public class GlobalGameTimeManager : MonoBehaviour {
	private static GlobalGameTimeManager m_globalGameTimeManager;

	public float m_setOneSecondTime = 0.0f;
	public float m_timeScale = 1.0f;

	public static GlobalGameTimeManager Instance {
		get { return m_globalGameTimeManager; }
	}
	/// <summary>
	/// ゲームのスピードを取得
	/// </summary>
	public float TimeScale {
		get { return m_timeScale; }
	}
	/// <summary>
	/// ゲーム全体の動きが止まっているか
	/// </summary>
	public bool IsPause {
		get {
			return m_timeScale == 0;
		}
	}
	/// <summary>
	/// ゲームを停止
	/// </summary>
	public void Pause() {
		ChagneGameSpeed(0.0f);
	}
	/// <summary>
	/// ゲーム再開
	/// </summary>
	public void Restart() {
		ChagneGameSpeed(1.0f);
	}
	/// <summary>
	/// ゲームのスピードを変更
	/// </summary>
	/// <param name="speed"></param>
	public void ChagneGameSpeed(float speed) {
		ChagneGameSpeedWithTimer(speed, 0);
	}
	/// <summary>
	/// ゲームのスピード制御(時間付き)
	/// </summary>
	/// <param name="speed"></param>
	/// <param name="time"></param>
	public void ChagneGameSpeedWithTimer(float speed, float time) {
		// Negative speeds clamp to 0, which IsPause reads as paused; a time of 0 means no
		// automatic restore.
		if( speed < 0 ) { speed = 0; }
		m_timeScale = speed;
		if( time < 0 ) { time = 0; }
		m_setOneSecondTime = time;
	}

	void Start () {
		if( m_globalGameTimeManager == null ) {
			m_globalGameTimeManager = this;
		}
	}
	void Update () {
		if( m_globalGameTimeManager.m_setOneSecondTime > 0 ) {
			// Counts down with Time.deltaTime, which this factor does not slow, so a timed pause
			// at speed 0 still runs out.
			m_globalGameTimeManager.m_setOneSecondTime -= Time.deltaTime;
			if( m_globalGameTimeManager.m_setOneSecondTime <= 0 ) {
				m_globalGameTimeManager.ChagneGameSpeed(1);
			}
		}
	}
}
