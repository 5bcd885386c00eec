using UnityEngine;
using GssSiteSystem.GameConnectProt;

/// <summary>
/// After a multiplayer mission: the friend points got from one partner, with the partner's name and
/// level, and a button to ask the partner for friendship. Closing calls the callback and removes the dialog.
/// </summary>
public class MultiPlayFriendPointScript : MonoBehaviour
{
	public delegate void CallBack();

	public UILabel m_friendPointLabel;
	public UILabel m_nameLabel;
	public UILabel m_levelLabel;
	public UILabel m_unitNameLabel;
	public UILabel m_pilotNameLabel;
	public GameObject m_offerButton;

	private int m_userId;
	private CallBack m_closeCB;

	public void Open(int friend_point, int user_id, int user_lv, string nick_name, s_ms_save_data ms, s_pilot_save_data pilot, CallBack close_cb)
	{
		m_userId = user_id;
		m_closeCB = close_cb;
		m_friendPointLabel.text = LanguageManager.Format("フレンドポイント +{0}", friend_point);
		m_nameLabel.text = nick_name;
		m_levelLabel.text = "Lv." + user_lv;
		m_unitNameLabel.text = (ms != null) ? StorageData.GetMsmName(ms.ms_mst_id) : string.Empty;
		m_pilotNameLabel.text = (pilot != null) ? StorageData.GetPilotName(pilot.pilot_mst_id) : string.Empty;
		m_offerButton.SetActive(user_id != StorageData.MyUserId);
		gameObject.SetActive(true);
	}

	// フレンド申請
	public void OnFriendOffer()
	{
		m_offerButton.SetActive(false);
		friend_offer_Q param = new friend_offer_Q();
		param.friend_id = m_userId;
		GssSiteServer.ConnectWithTicket<friend_offer_R>(param, delegate(GssSiteSystem.GameConnect.GssProtocolBase cR) {
			if (cR._error != GssSiteSystem.GameConnectError.NONE) {
				m_offerButton.SetActive(true);
			}
		});
	}

	// 閉じる
	public void OnClose()
	{
		CallBack cb = m_closeCB;
		m_closeCB = null;
		Destroy(gameObject);
		if (cb != null) {
			cb();
		}
	}
}
