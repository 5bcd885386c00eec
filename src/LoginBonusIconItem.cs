/*
 * Shows one day of a stamp card: a day label, the item thumbnail, and a popup with place and item
 * name that appears while pressed. SetIcon picks the stamped or unstamped look; for today's day
 * SetStamp plays a delayed fade and scale, StampAnimeEnd starts a timer, and Update invokes
 * m_getItemCB with m_uniqID once it runs out.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class LoginBonusIconItem : MonoBehaviour {

	public GameObject m_thumbnailObj;
	public UITexture m_bonusIcon;

	public UISprite m_stamp;
	public TweenAlpha m_stampTw_Alpha;
	public TweenScale m_stampTw_Scale;

	public UISprite m_stampMark2;
	public GameObject m_getMark;
	public int	m_uniqID;
	public UILabel m_fukidashiLabel;
	public GameObject[] m_fukidashiObj;
	public Color m_alreadyWonColor;
	public float m_animeDelay = 0.8f;
	public TweenRotation360 m_stampTw_Rot;
	
	public UILabel m_dayLabel;

	private bool m_animeEndInterval = false;
	// スタンプのアニメーション終了からダイアログを開くまでの待機時間
	private float m_intervalTime = 0.0f;
	/// <summary>
	/// Wait after the stamp animation before the callback fires.
	/// </summary>
	private float m_intervalMAXTime = 0.5f;
	
	protected System.Action<int> m_getItemCB;

	public System.Action<int> GetItemCB {
		set{m_getItemCB = value;}
	}

	void Start () {
		m_fukidashiObj [0].SetActive (false);
		m_fukidashiObj [1].SetActive (false);
	}

	void Update () {
		if (m_animeEndInterval) {
			// Counts down from 0.5 s; at zero the timer is reset and the flag cleared, so the
			// callback fires once per stamp animation.
			if (m_intervalTime <= 0.0f) {
				m_intervalTime = m_intervalMAXTime;
				m_animeEndInterval = false;
				// ダイアログ作成が行われるコール
				if (m_getItemCB != null) {
					m_getItemCB.Invoke (m_uniqID);
				}
			} else {
				m_intervalTime -= Time.deltaTime;
			}
		}
	}


	//****************************************
	//	Public Functions
	//****************************************
	//------------------
	//	ふきだしのポジション調整
	public void SetFukidashiPositionX (float posX) {

		// Only the first popup object is moved; y and z keep their values.
		Vector3 loc_pos = m_fukidashiObj[0].transform.localPosition;
		loc_pos.x = posX;
		m_fukidashiObj[0].transform.localPosition = loc_pos;
	}
	
	//------------------
	//	Stampアニメの開始
	public void SetStamp () {
		
		m_stamp.gameObject.SetActive(true);
		CriSoundManager.PlayCommonSe("SE_SYSTEM07");
		// Starts invisible so nothing shows before the tweens begin after m_animeDelay, 0.8 s by
		// default.
		m_stamp.alpha=0;
		m_stampTw_Alpha.delay = m_animeDelay;
		m_stampTw_Scale.delay = m_animeDelay;
		m_stampTw_Alpha.enabled = true;
		m_stampTw_Scale.enabled = true;
		// The end of the scale tween, not the alpha one, starts the wait before the callback.
		EventDelegate.Set(m_stampTw_Scale.onFinished, StampAnimeEnd);
	}
	
	//------------------
	//	アイコンのセットアップ
	public void SetIcon (s_result_data result, bool stampflag, int dayNum) {

		// The day number fills the localized text, so dayNum 3 goes into the "{0}日目" slot.
		m_dayLabel.text = string.Format(LanguageManager.getText("{0}日目"), dayNum);
		
		LoadThumbnail (result);
		
		m_stamp.gameObject.SetActive(stampflag);
		if (stampflag) {

			// Already-stamped days show a static stamp: rotation tweens off, get mark hidden, and
			// the second mark tinted.
			TweenRotation[] trs = m_stamp.GetComponentsInChildren<TweenRotation>();
			foreach(TweenRotation tr in trs){
				tr.enabled = false;
			}
			m_getMark.SetActive(false);
			m_stampMark2.color = m_alreadyWonColor;
		} else {
			m_stampTw_Rot.m_isEnabled = true;
		}
	}


	//------------------
	// サムネイル読み込み

	public void LoadThumbnail (s_result_data result) {

		string[] get_item_name = StorageData.GetItemName (result); // 返値は0.獲得場所で1.アイテム名で返されます
		
		// サムネイルの読み込み
		StorageData.ItemLoadThumbnail( result, m_thumbnailObj );
		
		// The popup shows the place on line one and the item name on line two.
		m_fukidashiLabel.text = get_item_name[0] + "\n" + get_item_name[1];
		
	}


	//****************************************
	//	Private Functions
	//****************************************

	//------------------
	//	スタンプアニメ終了時


	private void StampAnimeEnd () {
		m_intervalTime = m_intervalMAXTime;
		m_animeEndInterval = true;
	}

	//****************************************
	//	PunchButtonScript
	//****************************************
	
	public void OnPress () {
		// Both popup objects show while the button is pressed and hide on release.
		m_fukidashiObj [0].SetActive (true);
		m_fukidashiObj [1].SetActive (true);
	}
	
	public void OnRelease () {
		m_fukidashiObj [0].SetActive (false);
		m_fukidashiObj [1].SetActive (false);
	}
}
