using UnityEngine;

/// <summary>
/// Waits until every player in the room has reached the same point (a sync id). Each player marks the
/// id in its own player properties; the wait ends when all players carry the mark, or on the time-out.
/// </summary>
public class PhotonSync
{
	public delegate void CallBack();

	private int m_id;
	private CallBack m_endCB;
	private CallBack m_timeOutCB;
	private float m_timeOut = -1f;
	private float m_time;
	private Runner m_runner;

	// Drives the wait once a frame.
	private class Runner : MonoBehaviour
	{
		public PhotonSync m_sync;

		void Update()
		{
			m_sync.Update();
		}
	}

	private static string Key(int id)
	{
		return "sync" + id;
	}

	/// <summary>
	/// Marks this player as having reached id, and calls end_cb once all players have.
	/// </summary>
	public static PhotonSync Start(int id, CallBack end_cb, CallBack time_out_cb)
	{
		ExitGames.Client.Photon.Hashtable ht = new ExitGames.Client.Photon.Hashtable();
		ht[Key(id)] = true;
		PhotonNetwork.player.SetCustomProperties(ht);

		PhotonSync sync = new PhotonSync();
		sync.m_id = id;
		sync.m_endCB = end_cb;
		sync.m_timeOutCB = time_out_cb;
		sync.m_runner = new GameObject("PhotonSync" + id).AddComponent<Runner>();
		sync.m_runner.m_sync = sync;
		return sync;
	}

	public void SetTimeOut(float sec)
	{
		m_timeOut = sec;
		m_time = 0f;
	}

	/// <summary>
	/// True when every player in the room has reached id.
	/// </summary>
	public static bool CheckEnd(int id)
	{
		string key = Key(id);
		foreach (PhotonPlayer player in PhotonNetwork.playerList) {
			if (!player.customProperties.ContainsKey(key) || !(player.customProperties[key] is bool) || !(bool)player.customProperties[key]) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Takes this player's mark off id, so the id can be waited on again.
	/// </summary>
	public static void ReleaseId(int id)
	{
		ExitGames.Client.Photon.Hashtable ht = new ExitGames.Client.Photon.Hashtable();
		ht[Key(id)] = false;
		PhotonNetwork.player.SetCustomProperties(ht);
	}

	private void Update()
	{
		if (CheckEnd(m_id)) {
			Finish(m_endCB);
			return;
		}
		if (m_timeOut >= 0f) {
			m_time += Time.deltaTime;
			if (m_time >= m_timeOut) {
				Finish(m_timeOutCB);
			}
		}
	}

	private void Finish(CallBack cb)
	{
		m_endCB = null;
		m_timeOutCB = null;
		m_runner.enabled = false;
		Object.Destroy(m_runner.gameObject);
		if (cb != null) {
			cb();
		}
	}
}
