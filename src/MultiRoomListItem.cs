using UnityEngine;

/// <summary>
/// マルチ、ルーム一覧のアイテムに関するスクリプト
/// </summary>
public class MultiRoomListItem : MonoBehaviour {

	/// <summary>
	/// ユーザ名
	/// </summary>
	public UILabel m_userName;

	/// <summary>
	/// ユーザレベル
	/// </summary>
	public UILabel m_userLv;

	/// <summary>
	/// プレイヤー数(MAX)
	/// </summary>
	public UILabel m_playerNum;

	/// <summary>
	/// ユニットレベル
	/// </summary>
	public UILabel m_unitLv;

	/// <summary>
	/// パイロットレベル
	/// </summary>
	public UILabel m_pilotLv;

	/// <summary>
	/// スキルの有無
	/// </summary>
	public GameObject m_skillIcon;
	
	/// <summary>
	/// ユニットの画像
	/// </summary>
	public AssetBundleTexture m_unitTex;

	/// <summary>
	/// パイロットの画像
	/// </summary>
	public AssetBundleTexture m_pilotTex;

	public UISprite m_customPertsIcon;

	/// <summary>
	/// タッチした時のコールバック。
	/// </summary>
	public ButtonTouchCallback m_callback; 
	public delegate void ButtonTouchCallback(int i);

    /// <summary>
    /// 登録されているインデックスを保持
    /// </summary>
    private int m_index = -1;

	/// <summary>
	/// 一覧に追加する。
	/// </summary>
	/// <param name="unitID">Unit I.</param>
	/// <param name="unitLv">Unit Lv.</param>
	/// <param name="pilotID">Pilot I.</param>
	/// <param name="pilotLv">Pilot Lv.</param>
	/// <param name="skill">If set to <c>true</c> skill.</param>
	/// <param name="userName">User name.</param>
	/// <param name="playerMax">Player Max.</param>
	/// <param name="playerNum">Player Num.</param>
	/// <param name="index">Index.</param>
	public void setup(
		int unitID, 
		int unitLv, 
		int pilotID, 
		int pilotLv, 
		bool skill, 
		string userName, 
        int userLv, 
		int playerMax, 
		int playerNum,
		int index,
        ButtonTouchCallback c
		,bool cp
	){
		m_userName.text = userName;
        m_userLv.text = LanguageManager.Format ("指揮官レベル {0}",  userLv);
		m_playerNum.text = LanguageManager.Format ("参加人数 {0}/{1}",  playerNum, playerMax);

		// Pilot IDs 100000 and 0 get no pilot level text; the thumbnail load below still runs with
		// that ID.
		if (pilotID == 100000 || pilotID == 0) {
			m_pilotLv.text = string.Empty;
		} else {
			m_pilotLv.text = "Lv:" + pilotLv.ToString ();
		}
		m_unitLv.text = "Lv:" + unitLv.ToString ();

		//アセットバンドル持ってくる。
		m_unitTex.StartLoadMsmThumbnail (unitID);
		m_pilotTex.StartLoadPilotThumbnail (pilotID,null );
		m_skillIcon.SetActive (skill);

        // The stored index is the row position in the room list and is handed back on touch so the
        // list can find the room.
        m_index = index;

        m_customPertsIcon.gameObject.SetActive(cp);

		m_callback = c;
	}

	/// <summary>
	/// コールバック実行
	/// </summary>
	public void callback(){
		// A touch before setup has no callback and is ignored.
		if (m_callback != null) {
			m_callback (m_index);
		}
	} 
}
