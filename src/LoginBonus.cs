/*
 * Shows a login-bonus stamp card for a regular or special response. SetResponse stores the
 * response, SetBG unloads any earlier background bundle and downloads a new one, and
 * OnFinishedLoginBGLoad instantiates it and calls SetIcon, which lays out one icon per card day
 * and then slides the screen in. Today's icon plays a stamp animation and then calls DialogCreate
 * to open a reward dialog; closing it through DiaLogOKButtonCB enables the OK button, whose press
 * calls the caller's callback. ScreenHide slides everything out and HideFinish unloads the bundle
 * and destroys this object.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class LoginBonus : MonoBehaviour {

	/// <summary>
	/// Signature of the callback that OnOKButton invokes.
	/// </summary>
	public delegate void CallBack();

	//****************************************
	//	Serialize fields
	//****************************************

	public GameObject m_iconPrefab;
	public Transform m_iconRoot;

	public Transform m_loginBGRoot;
	public TweenAlpha m_bgTw;

	/// <summary>
	/// Objects whose position tweens slide the screen in (group 0) and out (group 1).
	/// </summary>
	public GameObject[] m_twObject;

	public TweenScale m_dialogTw;
	public TweenScale m_spDialogTw;
	public UIButtonControllerScript	m_bonusOKButton;

	public UITexture m_dialogThum;
	public UITexture m_spDialogThum;
	public GameObject[] m_regularThum;

	public UILabel m_dialogLabel;
	public UILabel m_spDialogLabel;
	public UILabel[] m_regularLabel;

	//****************************************
	//	Private Field
	//****************************************

	private bool m_firstCallBack = false;
	private LoginBonusIconItem[] m_iconItemList;

	private update_login_bonus_R m_loginBonusResponse;
	private update_special_login_bonus_R m_spLoginBonusResponse;

	private int m_img_id;
	/// <summary>
	/// Number of days on the stamp card, which is also the number of icons laid out.
	/// </summary>
	private int m_pattern;
	private int m_stamp_total;
	private s_result_data[]	m_stamp_ItemData;
	private CallBack m_callBack;
	private GameObject m_loginBGObject;
	private GameObject m_loginBGLoadObject;
	/// <summary>
	/// Name of the loaded background bundle; while it is empty SetBG skips the unload.
	/// </summary>
	private string m_loginBGName = string.Empty;
	private bool m_spDialog = false;

	/// <summary>
	/// Most icons placed on one row.
	/// </summary>
	private int m_lineMAXNum = 4;

	void Start () {
		// The OK button stays disabled until the reward dialog is closed via DiaLogOKButtonCB.
		m_bonusOKButton.suspend = true;
		m_bonusOKButton.isEnabled = false;
		
		m_dialogTw.gameObject.SetActive(false);
		m_spDialogTw.gameObject.SetActive(false);
	}

	void Update () {

	}

	//****************************************
	//	Public Functions
	//****************************************

	public void SetResponse (update_login_bonus_R response, CallBack cb) {

		// DialogCreate, DiaLogOKButtonCB and ItemSearchAndSet read this flag to choose the regular
		// or special dialog.
		m_spDialog = false;

		m_loginBonusResponse = response;

		m_img_id			= m_loginBonusResponse.stamp_img_id;
		m_pattern			= m_loginBonusResponse.stamp_pattern;
		m_stamp_total		= m_loginBonusResponse.stamp_total;
		m_stamp_ItemData	= m_loginBonusResponse.stamp_bonus_item_data;

		// Only the regular response carries quest_en, which is copied into player save data.
		StorageData.playerSaveData.quest_en = response.quest_en;

		m_callBack = cb;

		SetBG ();
	}


	public void SetResponse (update_special_login_bonus_R response, CallBack cb) {
		
		m_spDialog = true;

		m_spLoginBonusResponse = response;
		
		m_img_id			= m_spLoginBonusResponse.img_id;
		m_pattern			= m_spLoginBonusResponse.stamp_pattern;
		m_stamp_total		= m_spLoginBonusResponse.stamp_total;
		m_stamp_ItemData	= m_spLoginBonusResponse.stamp_bonus_item_data;
		
		m_callBack = cb;
		
		SetBG ();
	}

	void SetBG () {

		if (m_loginBGName != string.Empty) {
			// Unloads the background of an earlier response before loading a new one.
			AssetBundleManagerScript.UnLoad (m_loginBGName, true);
		}

		// Hides the regular dialog and activates the special dialog object; the bundle name built
		// below pads the image id to four digits, so id 7 gives LoginBG0007.
		m_dialogTw.gameObject.SetActive(false);
		m_spDialogTw.gameObject.SetActive(true);

		// BGAssetBundle名作成
		m_loginBGName  = "LoginBG"	+ string.Format("{0:D4}", m_img_id);

		// ショートロード表示
		GssSiteServer.ForceDispShortLoadingIcon( true );

		// BGのダウンロード
		AssetBundleManagerScript.StartDownLoad(m_loginBGName, this.gameObject, "OnFinishedLoginBGLoad", true);
	}

	/// <summary>
	/// Called by name when the download ends; if the asset is not in the cache, no background,
	/// icons or slide-in appear.
	/// </summary>
	void OnFinishedLoginBGLoad () {
		
		// ショートロード非表示
		GssSiteServer.ForceDispShortLoadingIcon( false );

		// キャッシュから取得
		m_loginBGLoadObject = AssetBundleManagerScript.GetAssetFromCache<GameObject>(m_loginBGName);
		if (m_loginBGLoadObject != null) {
			
			// bg生成
			m_loginBGObject = Instantiate(m_loginBGLoadObject) as GameObject;
			// Parented under the background root with an identity local transform so it fits that
			// root.
			m_loginBGObject.transform.parent		= m_loginBGRoot;
			m_loginBGObject.transform.localPosition	= Vector3.zero;
			m_loginBGObject.transform.localRotation	= Quaternion.identity;
			m_loginBGObject.transform.localScale	= Vector3.one;
			
			SetIcon ();
		}
	}


	//------------------
	//	アイコン設定
	void SetIcon () {

		// アイコン設定
		m_iconItemList = new LoginBonusIconItem[31];

		// Row and column of the next icon being placed.
		int lineNumber	= 0;
		int iconNum		= 0;

		int[]	iconNumPerLine		= new int[2];
		float	firstPositionY		= 0.0f;
		float[]	firstPositionXList	= new float[2];


		// Row count is days divided by four, rounded up: 7 days give 2 rows.
		iconNumPerLine		= new int[Mathf.CeilToInt((float)m_pattern / (float)m_lineMAXNum)];
		firstPositionXList	= new float[Mathf.CeilToInt((float)m_pattern / (float)m_lineMAXNum)];

		// Days are spread evenly and the first remainNum rows take one extra: 7 days over 2 rows
		// give 4 and 3.
		int remainNum = m_pattern % iconNumPerLine.Length;
		
		// Each row's start offset is half its width minus half a 105-wide cell: 4 icons give
		// 157.5, so x runs -157.5, -52.5, 52.5, 157.5; 3 icons give 105, so -105, 0, 105.
		for(int i = 0; i < iconNumPerLine.Length; i++){

			// iconを配置する数を設定
			if (i < remainNum) {
				iconNumPerLine[i] = (m_pattern / iconNumPerLine.Length) + 1;
			} else {
				iconNumPerLine[i] = m_pattern / iconNumPerLine.Length;
			}

			// 行の初めのポジションを設定
			firstPositionXList[i] = 105 * iconNumPerLine[i] / 2.0f - 52.5f;
		}

		// 一番上のアイコンの高さを設定
		firstPositionY = (firstPositionXList.Length - 1) * 127 * 0.5f;

		// 最新のスタンプ位置を設定
		int stampPos = m_stamp_total % m_pattern;
		// The stamp position is the total modulo days: total 10 on a 7-day card gives 3; a
		// remainder of 0 means the last day, so total 14 gives 7.
		if (stampPos == 0) {
			stampPos = m_pattern;
		}
		
		// Icons go left to right from the top row at y (rows-1)*63.5, each next row 111 lower:
		// with 2 rows, y is 63.5 then -47.5.
		for (int i = 0; i < m_pattern; i++) {
			// アイコンを生成
			GameObject obj = Instantiate( m_iconPrefab ) as GameObject;
			obj.transform.parent = m_iconRoot;
			obj.transform.localScale		= Vector3.one;
			obj.transform.localRotation		= Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));

			// アイコンの座標を設定
			obj.transform.localPosition	= new Vector3((-firstPositionXList[lineNumber] + iconNum * 105.0f), firstPositionY - (lineNumber * 111), 0);
			
			m_iconItemList[i] = obj.GetComponent<LoginBonusIconItem>();
			m_iconItemList[i].m_uniqID = i;
			// The icon calls DialogCreate with its m_uniqID after its stamp animation and a short
			// wait, which opens the reward dialog.
			m_iconItemList[i].GetItemCB = DialogCreate;

			float fukidashi_posX = 0.0f;
			// Offsets the popup for icons beyond ±127.5 so that icon x plus the offset stays at
			// ±127.5: an icon at 157.5 gets -30.
			if (obj.transform.localPosition.x >= 127.5f) {
				fukidashi_posX = 127.5f - obj.transform.localPosition.x;
			} else if (obj.transform.localPosition.x <= -127.5f) {
				fukidashi_posX = -127.5f - obj.transform.localPosition.x;
			}
			
			m_iconItemList[i].SetFukidashiPositionX(fukidashi_posX);
			
			// Days after stampPos are unstamped, day stampPos plays the stamp animation, and
			// earlier days show as already stamped.
			if (stampPos < i + 1) {
				// まだ獲得していない
				m_iconItemList[i].SetIcon(m_stamp_ItemData[i], false, i+1);
			} else if (stampPos == i + 1) {
				// 今回獲得したスタンプ
				m_iconItemList[i].SetIcon(m_stamp_ItemData[i], false, i+1);
				m_iconItemList[i].SetStamp();
			} else {
				// 既に獲得している
				m_iconItemList[i].SetIcon(m_stamp_ItemData[i], true, i+1);				
			}

			iconNum++;
			// Moves to the next row once this row has its share of icons.
			if (iconNum >= iconNumPerLine[lineNumber]) {
				iconNum = 0;
				lineNumber++;
			}
		}

		ScreenDisplay();
	}


	//****************************************
	//	Event Handler
	//****************************************

	public void OnOKButton () {
		if (m_callBack != null) {
			m_callBack();
		}
	}

	//****************************************
	//	Window Functions
	//****************************************

	public void	ScreenDisplay () {

		// 背景
		m_bgTw.from = 0.0f;
		// Fades the background in from transparent.
		m_bgTw.to = 1.0f;
		m_bgTw.ResetToBeginning();
		m_bgTw.enabled = true;

		foreach (GameObject obj in m_twObject) {
			TweenPosition[] tws = obj.GetComponents<TweenPosition>();
			foreach (TweenPosition tw in tws) {
				if (tw.tweenGroup == 0) {
					// Every slide tween uses the shared screen-switch duration.
					tw.duration = ScreenSwitchingDirecting.Ref.m_duration;
					tw.enabled = true;
					tw.ResetToBeginning();
				}
			}
		}
	}
	
	public void	ScreenHide () {

		// bg
		if (m_bgTw != null) {
			m_bgTw.from = 1.0f;
			m_bgTw.to = 0.0f;
			m_bgTw.ResetToBeginning();
			m_bgTw.enabled = true;
		}

		// Set before the loop so only the first group-1 tween found gets HideFinish;
		// EventDelegate.Set replaces that tween's callbacks.
		m_firstCallBack = true;
		
		foreach (GameObject obj in m_twObject) {
			TweenPosition[] tws = obj.GetComponents<TweenPosition>();
			foreach (TweenPosition tw in tws) {
				if (tw.tweenGroup == 1) {
					tw.duration = ScreenSwitchingDirecting.Ref.m_duration;
					tw.enabled = true;
					tw.ResetToBeginning();

					// コールバック
					if (m_firstCallBack) {
						EventDelegate.Set(tw.onFinished, HideFinish);
						m_firstCallBack = false;
					}
				}
			}
		}
	}
	
	public void HideFinish () {

		// Releases the background bundle, then removes this whole object.
		AssetBundleManagerScript.UnLoad(m_loginBGName, true);

		// 自分自身を削除
		Destroy(gameObject);
	}


	//****************************************
	//	アイコンタッチコールバック
	//****************************************
	// 引数（アイコンの通し番号）
	private void DialogCreate (int nuiqID) {
		
		if (!m_spDialog) {
			// サムネイルの読み込み
			StorageData.ItemLoadThumbnail( m_stamp_ItemData[nuiqID], m_dialogThum.gameObject );
			ItemSearchAndSet (m_stamp_ItemData[nuiqID]);
			
			// Regular bonus items fill the m_regularThum and m_regularLabel slots in order, one
			// per regular_bonus_num.
			for(int i = 0; i < m_loginBonusResponse.regular_bonus_num; i++){
				RegularSearchAndSet (m_loginBonusResponse.regular_bonus_item_data[i], m_regularThum[i], m_regularLabel[i]);
			}
			
			m_dialogTw.gameObject.SetActive(true);
			
			// ダイアログデジャンアニメ
			m_dialogTw.from	= new Vector3(0.0f, 0.0f, 1.0f);
			m_dialogTw.to	= new Vector3(1.0f, 1.0f, 1.0f);
			m_dialogTw.ResetToBeginning();
			m_dialogTw.enabled = true;
			// Clears callbacks so the OKButtonEnable attached on closing does not fire again on
			// opening.
			m_dialogTw.onFinished.Clear ();
		} else {
			// サムネイルの読み込み
			StorageData.ItemLoadThumbnail( m_stamp_ItemData[nuiqID], m_spDialogThum.gameObject );
			// The special dialog shows only the stamp item, with no regular items.
			ItemSearchAndSet (m_stamp_ItemData[nuiqID]);

			m_spDialogTw.gameObject.SetActive(true);
			
			// ダイアログデジャンアニメ
			m_spDialogTw.from	= new Vector3(0.0f, 0.0f, 1.0f);
			m_spDialogTw.to	= new Vector3(1.0f, 1.0f, 1.0f);
			m_spDialogTw.ResetToBeginning();
			m_spDialogTw.enabled = true;
			m_spDialogTw.onFinished.Clear ();
		}

		CriSoundManager.PlayCommonSe("SE_SYS_LEVEL_UP_PLAYER");
	}

	public void DiaLogOKButtonCB () {

		if (!m_spDialog) {
			// ダイアログデジャンアニメ
			m_dialogTw.from	= new Vector3(1.0f, 1.0f, 1.0f);
			m_dialogTw.to	= new Vector3(0.0f, 0.0f, 1.0f);
			m_dialogTw.ResetToBeginning();
			m_dialogTw.enabled = true;
			// The OK button is enabled only after the dialog has shrunk away.
			EventDelegate.Set(m_dialogTw.onFinished, OKButtonEnable);
		} else {
			// ダイアログデジャンアニメ
			m_spDialogTw.from	= new Vector3(1.0f, 1.0f, 1.0f);
			m_spDialogTw.to		= new Vector3(0.0f, 0.0f, 1.0f);
			m_spDialogTw.ResetToBeginning();
			m_spDialogTw.enabled = true;
			EventDelegate.Set(m_spDialogTw.onFinished, OKButtonEnable);
		}
	}

	// OKボタンを有効化
	private void OKButtonEnable () {
		m_bonusOKButton.isEnabled = true;
		m_bonusOKButton.suspend = false;
	}

	
	//------------------
	//	定期アイテム名検索関数
	private void RegularSearchAndSet (GssSiteSystem.GameConnectProt.s_result_data result, GameObject setThumObj, UILabel setLabel)
	{
		// サムネイルの読み込み
		StorageData.ItemLoadThumbnail(result, setThumObj);

		string[] get_item_name = StorageData.GetItemName (result); // 返値は0.獲得場所で1.アイテム名で返されます

		// Only the item name, index 1, is shown.
		setLabel.text = get_item_name [1];
	}


	//------------------
	//	獲得ポップ検索関数
	private void ItemSearchAndSet (GssSiteSystem.GameConnectProt.s_result_data result) {
		string[] get_item_name = StorageData.GetItemName (result); // 返値は0.獲得場所で1.アイテム名で返されます
		
		// ポップセット
		string setText = LanguageManager.Format ("{0}\n{1} GET！", get_item_name [0], get_item_name [1]);

		// The text has the place on the first line and the item name followed by GET！ on the
		// second.
		if (!m_spDialog) {
			// ポップセット
			m_dialogLabel.text = setText;
		} else {
			// ポップセット
			m_spDialogLabel.text = setText;
		}

	}
}
